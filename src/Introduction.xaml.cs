/*
 * Shows a maximized introduction window that closes when its image is clicked, and offers a static
 * display count query backed by a native library.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;
using System.Runtime.InteropServices;

namespace MainDialog
{
    /// <summary>
    /// Introduction.xaml 
    /// </summary>
    public partial class Introduction : Window
    {
        [DllImport("CUIProcX64.dll")]
        static extern int current_screen_count();

        public Introduction()
        {
            InitializeComponent();
            this.WindowState = WindowState.Maximized;
        }
        /// <summary>
        /// Calls current_screen_count up to ten times and stops at the first positive result. If
        /// none is positive, it returns the last value, which may be zero or negative.
        /// </summary>
        public static int GetDisplayCount()
        {
            int tempCount = 0;
            for (int i = 0; i < 10; i++)
            {
                tempCount = current_screen_count();
                if (tempCount > 0)
                {
                    break;
                }
            }
            return tempCount;
        }
        private void Image_MouseDown(object sender, MouseButtonEventArgs e)
        {
            this.Close();
        }
        [DllImport("user32.dll")]
        private extern static bool SetForegroundWindow(IntPtr hWnd);
    }
}
