/*
 * Shows a GDI+ bitmap to WPF as a BitmapSource in Bgr32 at 96 DPI. When WPF needs pixels it calls
 * one of the CopyPixels overloads. The array overload pins the array and passes it to the pointer
 * overload. That overload locks the requested rectangle of the bitmap and copies it row by row.
 * Clones made through CreateInstanceCore share the same bitmap.
 */
using System;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace MainDialog
{
    /// <summary>
    /// Shows a System.Drawing.Bitmap's own pixels, read from its locked bits when WPF asks for
    /// them, without copying them into a WPF bitmap first. The bitmap must stay undisposed while
    /// this source is shown.
    /// </summary>
    public class AliasedBitmapSource : BitmapSource
    {
        private System.Drawing.Bitmap _bitmap;

        public AliasedBitmapSource(System.Drawing.Bitmap bitmap)
        {
            _bitmap = bitmap;
        }

        public override int PixelWidth { get { return _bitmap.Width; } }
        public override int PixelHeight { get { return _bitmap.Height; } }
        public override double DpiX { get { return 96; } }
        public override double DpiY { get { return 96; } }
        public override System.Windows.Media.PixelFormat Format { get { return PixelFormats.Bgr32; } }
        public override BitmapPalette Palette { get { return null; } }

        public override void CopyPixels(Int32Rect sourceRect, Array pixels, int stride, int offset)
        {
            GCHandle handle = GCHandle.Alloc(pixels, GCHandleType.Pinned);
            try
            {
                // The copy starts offset bytes into the pinned array, so only the bytes past
                // offset count as room.
                CopyPixels(sourceRect, handle.AddrOfPinnedObject() + offset, Buffer.ByteLength(pixels) - offset, stride);
            }
            finally
            {
                handle.Free();
            }
        }

        public override void CopyPixels(Int32Rect sourceRect, IntPtr buffer, int bufferSize, int stride)
        {
            if (sourceRect.IsEmpty)
                sourceRect = new Int32Rect(0, 0, _bitmap.Width, _bitmap.Height);
            BitmapData data = _bitmap.LockBits(sourceRect.ToRectangle(), ImageLockMode.ReadOnly, System.Drawing.Imaging.PixelFormat.Format32bppRgb);
            try
            {
                // Each row is 4 bytes per pixel, and the GDI+ and WPF strides may differ. So each
                // row is read at data.Stride, goes through this buffer, and is written at stride.
                // For a rectangle 100 pixels wide, each row copies 400 bytes.
                byte[] row = new byte[sourceRect.Width * 4];
                for (int i = 0; i < sourceRect.Height; i++)
                {
                    Marshal.Copy(data.Scan0 + i * data.Stride, row, 0, row.Length);
                    Marshal.Copy(row, 0, buffer + i * stride, row.Length);
                }
            }
            finally
            {
                _bitmap.UnlockBits(data);
            }
        }

        protected override Freezable CreateInstanceCore()
        {
            return new AliasedBitmapSource(_bitmap);
        }
    }
}
