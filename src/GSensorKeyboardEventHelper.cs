/*
 * Sends keyboard shortcuts by synthesizing key presses with keybd_event. Every method holds the
 * same static lock, so sequences sent from different threads do not interleave. Flag 0 presses a
 * key and flag 0x02 releases it.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace MainDialog
{
    public class GSensorKeyboardEventHelper
    {
        [DllImport("user32.dll")]
        static extern void keybd_event(Byte bVk, Byte bScan, UInt32 dwFlags, UIntPtr dwExtraInfo);

        static object syncRoot_ = new object();


        /// <summary>
        /// Presses and releases the left Windows key on its own.
        /// </summary>
        public static void Click_windowKey()
        {
            lock (syncRoot_)
            {

                keybd_event((byte)Keys.LWin, 0, 0, UIntPtr.Zero);   //Windows key Down 
                keybd_event((byte)Keys.LWin, 0, 0x02, UIntPtr.Zero);  //Windows key up
            }

        }

        /// <summary>
        /// Sends Win+O: both keys go down, then LWin is released before O.
        /// </summary>
        public static void do_window_plus_o()
        {
            lock (syncRoot_)
            {

                keybd_event((byte)Keys.LWin, 0, 0, UIntPtr.Zero);   //Push down Window key
                keybd_event((byte)Keys.O, 0, 0, UIntPtr.Zero);
                keybd_event((byte)Keys.LWin, 0, 0x02, UIntPtr.Zero);
                keybd_event((byte)Keys.O, 0, 0x02, UIntPtr.Zero);
            }
        }

        /// <summary>
        /// Sends Win+P in the same order as Win+O.
        /// </summary>
        public static void do_window_plus_p()
        {
            lock (syncRoot_)
            {

                keybd_event((byte)Keys.LWin, 0, 0, UIntPtr.Zero);   //Push down Window key
                keybd_event((byte)Keys.P, 0, 0, UIntPtr.Zero);
                keybd_event((byte)Keys.LWin, 0, 0x02, UIntPtr.Zero);
                keybd_event((byte)Keys.P, 0, 0x02, UIntPtr.Zero);
            }
        }

        /// <summary>
        /// Sends Ctrl+Alt+Up, where Keys.Menu is the Alt key. Keys are released in the reverse
        /// order of pressing.
        /// </summary>
        public static void do_Ctrl_Alt_Up()
        {
            lock (syncRoot_)
            {

                keybd_event((byte)Keys.ControlKey, 0, 0, UIntPtr.Zero);   //Push down Ctrl key
                keybd_event((byte)Keys.Menu, 0, 0, UIntPtr.Zero);
                keybd_event((byte)Keys.Up, 0, 0, UIntPtr.Zero);
                keybd_event((byte)Keys.Up, 0, 0x02, UIntPtr.Zero);
                keybd_event((byte)Keys.Menu, 0, 0x02, UIntPtr.Zero);
                keybd_event((byte)Keys.ControlKey, 0, 0x02, UIntPtr.Zero);
            }
        }


        /// <summary>
        /// Sends Win+D, the Windows shortcut that shows the desktop; here D is released before
        /// LWin, unlike in the O and P methods.
        /// </summary>
        public static void do_window_plus_D()
        {
            lock (syncRoot_)
            {

                keybd_event((byte)Keys.LWin, 0, 0, UIntPtr.Zero);   //Push down Window key
                keybd_event((byte)Keys.D, 0, 0, UIntPtr.Zero);
                keybd_event((byte)Keys.D, 0, 0x02, UIntPtr.Zero);
                keybd_event((byte)Keys.LWin, 0, 0x02, UIntPtr.Zero);
            }
        }

        /// <summary>
        /// Sends Win+M, the Windows shortcut that minimizes all windows, with the same release
        /// order as Win+D.
        /// </summary>
        public static void do_window_plus_M()
        {
            lock (syncRoot_)
            {

                keybd_event((byte)Keys.LWin, 0, 0, UIntPtr.Zero);   //Push down Window key
                keybd_event((byte)Keys.M, 0, 0, UIntPtr.Zero);
                keybd_event((byte)Keys.M, 0, 0x02, UIntPtr.Zero);
                keybd_event((byte)Keys.LWin, 0, 0x02, UIntPtr.Zero);
            }
        }

    }
}
