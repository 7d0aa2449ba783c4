using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Media.Imaging;

namespace MainDialog
{
    /// <summary>
    /// Copies screen regions and the cursor through GDI, for the live picture of the target screen.
    /// </summary>
    public static class CaptureWindowHelper
    {
        public static class User32
        {
            [StructLayout(LayoutKind.Sequential)]
            public struct CURSORINFO
            {
                public int cbSize;
                public int flags;
                public IntPtr hCursor;
                public DwmManager.PSIZE ptScreenPos;
            }

            [StructLayout(LayoutKind.Sequential)]
            public struct ICONINFO
            {
                public bool fIcon;
                public int xHotspot;
                public int yHotspot;
                public IntPtr hbmMask;
                public IntPtr hbmColor;
            }

            public const int CURSOR_SHOWING = 0x00000001;

            [DllImport("user32.dll")]
            public static extern bool SetForegroundWindow(IntPtr hWnd);
            [DllImport("user32.dll")]
            public static extern IntPtr GetDesktopWindow();
            [DllImport("user32.dll")]
            public static extern IntPtr GetWindowDC(IntPtr hWnd);
            [DllImport("user32.dll")]
            public static extern int ReleaseDC(IntPtr hWnd, IntPtr hDC);
            [DllImport("user32.dll")]
            public static extern bool GetCursorInfo(ref CURSORINFO pci);
            [DllImport("user32.dll")]
            public static extern IntPtr CopyIcon(IntPtr hIcon);
            [DllImport("user32.dll")]
            public static extern bool GetIconInfo(IntPtr hIcon, out ICONINFO piconinfo);
            [DllImport("user32.dll")]
            public static extern bool DestroyIcon(IntPtr hIcon);
        }

        [DllImport("gdi32.dll")]
        static extern bool BitBlt(IntPtr hdcDest, int xDest, int yDest, int width, int height, IntPtr hdcSrc, int xSrc, int ySrc, int rop);
        [DllImport("gdi32.dll")]
        static extern bool DeleteObject(IntPtr hObject);
        const int SRCCOPY = 0x00CC0020;
        const int CAPTUREBLT = 0x40000000;

        public static IntPtr GetDesktopWindow()
        {
            return User32.GetDesktopWindow();
        }

        private static User32.CURSORINFO GetCursorInfo()
        {
            User32.CURSORINFO info = new User32.CURSORINFO();
            info.cbSize = Marshal.SizeOf(typeof(User32.CURSORINFO));
            User32.GetCursorInfo(ref info);
            return info;
        }

        /// <summary>
        /// The cursor as it is shown now, with x and y the screen pixel of its top-left corner
        /// (the position less the hot spot); null when no cursor is shown.
        /// </summary>
        public static Bitmap CaptureCursor(ref int x, ref int y)
        {
            User32.CURSORINFO info = GetCursorInfo();
            if (info.flags != User32.CURSOR_SHOWING)
                return null;
            IntPtr icon = User32.CopyIcon(info.hCursor);
            User32.ICONINFO iconInfo;
            if (icon == IntPtr.Zero || !User32.GetIconInfo(icon, out iconInfo))
                return null;
            x = info.ptScreenPos.x - iconInfo.xHotspot;
            y = info.ptScreenPos.y - iconInfo.yHotspot;
            Bitmap cursor;
            using (Icon ic = Icon.FromHandle(icon))
            {
                cursor = ic.ToBitmap();
            }
            User32.DestroyIcon(icon);
            DeleteObject(iconInfo.hbmMask);
            DeleteObject(iconInfo.hbmColor);
            return cursor;
        }

        /// <summary>
        /// Whether a shown cursor lies past the primary screen, on the target screen.
        /// </summary>
        public static bool CursorinAScreen(double widthPercent)
        {
            User32.CURSORINFO info = GetCursorInfo();
            return info.flags == User32.CURSOR_SHOWING && info.ptScreenPos.x > SystemParameters.PrimaryScreenWidth * widthPercent;
        }

        public static Bitmap CopyFromScreen(IntPtr hwnd, int x, int y, int width, int height)
        {
            Bitmap bitmap = new Bitmap(width, height, System.Drawing.Imaging.PixelFormat.Format32bppRgb);
            CaptureRegionWithCursorUsingBmpBuffer(bitmap, null, 0, 0, hwnd, x, y, width, height);
            return bitmap;
        }

        /// <summary>
        /// Copies the region of the window's device context into buffer and draws the cursor
        /// image, when one is given, at (cursorX, cursorY) of the buffer.
        /// </summary>
        public static void CaptureRegionWithCursorUsingBmpBuffer(Bitmap buffer, Bitmap cursor, int cursorX, int cursorY, IntPtr hwnd, int x, int y, int width, int height)
        {
            IntPtr source = User32.GetWindowDC(hwnd);
            using (Graphics g = Graphics.FromImage(buffer))
            {
                IntPtr dest = g.GetHdc();
                BitBlt(dest, 0, 0, width, height, source, x, y, SRCCOPY | CAPTUREBLT);
                g.ReleaseHdc(dest);
                if (cursor != null)
                    g.DrawImage(cursor, cursorX, cursorY, cursor.Width, cursor.Height);
            }
            User32.ReleaseDC(hwnd, source);
        }

        /// <summary>
        /// The same capture, with the cursor drawn only when drawCursor is set, returned as a
        /// frozen BitmapSource.
        /// </summary>
        public static BitmapSource CaptureRegionUsingBmpBuffer(Bitmap buffer, Bitmap cursor, int cursorX, int cursorY, IntPtr hwnd, int x, int y, int width, int height, bool drawCursor)
        {
            CaptureRegionWithCursorUsingBmpBuffer(buffer, drawCursor ? cursor : null, cursorX, cursorY, hwnd, x, y, width, height);
            return FastCaptueImageManager.loadBitmap(buffer);
        }
    }
}
