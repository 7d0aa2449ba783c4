/*
 * Declares the dwmapi thumbnail functions and the structs they take. A thumbnail is registered
 * from a source window onto a destination window, its properties are set through
 * DWM_THUMBNAIL_PROPERTIES, and it is unregistered by its handle. Each function returns an HRESULT
 * as an int, which is 0 on success.
 */
using System;
using System.Runtime.InteropServices;

namespace MainDialog
{
    /// <summary>
    /// dwmapi's thumbnail calls, by which one window shows another window's live picture.
    /// </summary>
    public class DwmManager
    {
        [DllImport("dwmapi.dll")]
        public static extern int DwmRegisterThumbnail(IntPtr dest, IntPtr src, out IntPtr thumb);
        [DllImport("dwmapi.dll")]
        public static extern int DwmUnregisterThumbnail(IntPtr thumb);
        [DllImport("dwmapi.dll")]
        public static extern int DwmQueryThumbnailSourceSize(IntPtr thumb, out PSIZE size);
        [DllImport("dwmapi.dll")]
        public static extern int DwmUpdateThumbnailProperties(IntPtr thumb, ref DWM_THUMBNAIL_PROPERTIES props);

        /// <summary>
        /// Flags for dwFlags that say which members of DWM_THUMBNAIL_PROPERTIES an update applies;
        /// they can be combined with |.
        /// </summary>
        public const int DWM_TNP_RECTDESTINATION = 0x00000001;
        public const int DWM_TNP_OPACITY = 0x00000004;
        public const int DWM_TNP_VISIBLE = 0x00000008;

        [StructLayout(LayoutKind.Sequential)]
        public struct PSIZE
        {
            public int x;
            public int y;
        }

        /// <summary>
        /// Right and Bottom are edges, not sizes: an area 200 pixels wide starting at x 100 is
        /// Rect(100, top, 300, bottom).
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct Rect
        {
            public int Left;
            public int Top;
            public int Right;
            public int Bottom;

            public Rect(int left, int top, int right, int bottom)
            {
                Left = left;
                Top = top;
                Right = right;
                Bottom = bottom;
            }
        }

        [StructLayout(LayoutKind.Sequential)]
        public struct DWM_THUMBNAIL_PROPERTIES
        {
            public int dwFlags;
            public Rect rcDestination;
            public Rect rcSource;
            public byte opacity;
            public bool fVisible;
            public bool fSourceClientAreaOnly;
        }
    }
}
