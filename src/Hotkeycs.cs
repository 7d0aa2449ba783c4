/*
 * Sends Ctrl+P to the foreground window by synthesizing key presses with keybd_event.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace MainDialog
{
    public class Hotkeycs
    {
         [DllImport("user32.dll")]
        private static extern void keybd_event(Byte bVk, Byte bScan, UInt32 dwFlags, UIntPtr dwExtraInfo);
        

        /// <summary>
        /// Start/Pause（Ctrl + P）
        /// </summary>
        public static void SetPlayPause()
        {
            
            // Ctrl goes down before P and comes up after it, so the target sees a Ctrl+P chord; no
            // lock is taken here.
            keybd_event((byte)Keys.ControlKey, 0, 0, UIntPtr.Zero);    //ctrl 键位码是17

            keybd_event((byte)Keys.P, 0, 0, UIntPtr.Zero);        //P 键位码是80。

            keybd_event((byte)Keys.P, 0, 2, UIntPtr.Zero);        //键抬起

            keybd_event((byte)Keys.ControlKey, 0, 2, UIntPtr.Zero);    //键抬起
        }
    }
}
