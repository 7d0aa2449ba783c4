// Stand-in for the Windows API Code Pack's shell library, which NuGet does not serve here.
// Only what the program calls: ShellFile.FromFilePath(path).Thumbnail.ExtraLargeBitmap, which
// asks the Windows shell for the file's 256 x 256 thumbnail, and ShellFile.Dispose.
using System;
using System.Drawing;
using System.Runtime.InteropServices;

namespace Microsoft.WindowsAPICodePack.Shell
{
    public class ShellFile : IDisposable
    {
        private readonly string _path;

        private ShellFile(string path)
        {
            _path = path;
        }

        public static ShellFile FromFilePath(string path)
        {
            return new ShellFile(path);
        }

        public ShellThumbnail Thumbnail
        {
            get { return new ShellThumbnail(_path); }
        }

        // The library's ShellFile holds a native shell item until it is disposed; this one opens
        // the shell item only inside ExtraLargeBitmap and releases it there.
        public void Dispose()
        {
        }
    }

    public class ShellThumbnail
    {
        [StructLayout(LayoutKind.Sequential)]
        struct SIZE
        {
            public int cx;
            public int cy;
        }

        [ComImport, Guid("bcc18b79-ba16-442f-80c4-8a59c30c463b"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
        interface IShellItemImageFactory
        {
            void GetImage(SIZE size, int flags, out IntPtr phbm);
        }

        [DllImport("shell32.dll", CharSet = CharSet.Unicode, PreserveSig = false)]
        static extern void SHCreateItemFromParsingName(string pszPath, IntPtr pbc, [In] ref Guid riid, out IShellItemImageFactory ppv);

        [DllImport("gdi32.dll")]
        static extern bool DeleteObject(IntPtr hObject);

        private readonly string _path;

        internal ShellThumbnail(string path)
        {
            _path = path;
        }

        public Bitmap ExtraLargeBitmap
        {
            get
            {
                Guid iid = typeof(IShellItemImageFactory).GUID;
                IShellItemImageFactory factory;
                SHCreateItemFromParsingName(_path, IntPtr.Zero, ref iid, out factory);
                IntPtr hbitmap;
                factory.GetImage(new SIZE { cx = 256, cy = 256 }, 0, out hbitmap);
                try
                {
                    return Image.FromHbitmap(hbitmap);
                }
                finally
                {
                    DeleteObject(hbitmap);
                    Marshal.ReleaseComObject(factory);
                }
            }
        }
    }
}
