/*
 * Sends appbar messages to the shell for the taskbar window, which it finds by the class name
 * Shell_TrayWnd. Both public methods go through AppBarMessage, which fills APPBARDATA with its
 * size, that window, and the state in lParam.
 */
using System;
using System.Runtime.InteropServices;

namespace MainDialog
{
    /// <summary>
    /// Reads and sets the taskbar's auto-hide and always-on-top state.
    /// </summary>
    public class SetTaskbarManager
    {
        /// <summary>
        /// These are bit flags: a state of 3 means auto-hide and always on top together.
        /// </summary>
        public enum AppBarStates
        {
            AutoHide = 0x01,
            AlwaysOnTop = 0x02
        }

        [StructLayout(LayoutKind.Sequential)]
        struct APPBARDATA
        {
            public int cbSize;
            public IntPtr hWnd;
            public int uCallbackMessage;
            public int uEdge;
            public DwmManager.Rect rc;
            public IntPtr lParam;
        }

        const int ABM_GETSTATE = 0x00000004;
        const int ABM_SETSTATE = 0x0000000A;

        [DllImport("shell32.dll")]
        static extern IntPtr SHAppBarMessage(int dwMessage, ref APPBARDATA pData);
        [DllImport("user32.dll")]
        static extern IntPtr FindWindow(string lpClassName, string lpWindowName);

        private static IntPtr AppBarMessage(int message, AppBarStates state)
        {
            APPBARDATA data = new APPBARDATA();
            data.cbSize = Marshal.SizeOf(typeof(APPBARDATA));
            // If no taskbar window is found, FindWindow gives IntPtr.Zero and the message is still
            // sent.
            data.hWnd = FindWindow("Shell_TrayWnd", null);
            data.lParam = (IntPtr)state;
            return SHAppBarMessage(message, ref data);
        }

        public static AppBarStates GetTaskbarStatus()
        {
            // The message's return value holds the state bits, which are cast back to the enum.
            return (AppBarStates)AppBarMessage(ABM_GETSTATE, 0).ToInt32();
        }

        public static void SetHidden(AppBarStates state)
        {
            AppBarMessage(ABM_SETSTATE, state);
        }
    }
}
