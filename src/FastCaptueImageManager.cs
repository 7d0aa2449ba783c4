/*
 * Mirrors a region of the desktop into a WPF Image from a background thread. The constructor
 * starts a worker that loops in Run. Whenever PauseThread is false, the worker calls EachRun about
 * every 50 ms; while it is true, the worker blocks on a ManualResetEvent. Each pass captures the
 * region described by the slave image info and draws the cursor onto it when CursorinAScreen
 * reports it. The frame then goes to the UI thread through the dispatcher, where WritePixels makes
 * it the Image source. When the region info reports a change, or no source exists yet, a new
 * WriteableBitmap is first built on the UI thread; the static helpers convert GDI+ bitmaps to
 * frozen BitmapSources and resize them.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Threading;
using System.Windows.Threading;
using System.Runtime.InteropServices;



using System.Windows.Forms;

using System.IO;
using Microsoft.Win32;

using System.Windows.Interop;
using System.Drawing.Imaging;
using System.Drawing;

namespace MainDialog
{
    public class FastCaptueImageManager
    {
        public delegate void ScreenChangeHandler();
        /// <summary>
        /// Raised from the capture thread inside EachRun, not on the UI thread, so handlers that
        /// touch WPF objects must dispatch the work themselves.
        /// </summary>
        public event ScreenChangeHandler ScreenChangeEvent;
        private int _splitCount = 1;
        private double _widthPercent = 1.0;
        /// <summary>
        /// Gates the worker thread: it is reset while paused so Run blocks in WaitOne, and set when
        /// PauseThread becomes false.
        /// </summary>
        private ManualResetEvent _resetEvent = new ManualResetEvent(false);
        /// <summary>
        /// Chooses the path in EachRun and WritePixels; while it is true, each frame is a new
        /// Bitmap handed whole to the UI thread.
        /// </summary>
        private bool _useClone = true;
        /// <summary>
        /// Setting false signals the event before the flag flips. Because a ManualResetEvent stays
        /// signalled, a worker that wakes early just loops with 50 ms sleeps until it sees the flag
        /// false. Setting true resets the event, so the next paused pass blocks.
        /// </summary>
        public bool PauseThread
        {
            get
            {
                return _pauseThread;
            }
            set
            {
                if (value == false)
                {
                    _resetEvent.Set();
                }
                else
                {
                    _resetEvent.Reset();
                }
                _pauseThread = value;
            }
        }

        /// <summary>
        /// The WriteableBitmap currently shown; null means EachRun must build one before capturing.
        /// </summary>
        private WriteableBitmap _curSource;
        /// <summary>
        /// Bitmap behind the frame currently shown; only WritePixels reads or replaces it, always
        /// on the UI thread.
        /// </summary>
        private Bitmap _shownFrame;
        /// <summary>
        /// Reads image_Show.Source, so it must run on the thread that owns image_Show. The worker
        /// starts paused: _pauseThread is set directly and the event starts unsignalled, so nothing
        /// is captured until PauseThread is set to false.
        /// </summary>
        public FastCaptueImageManager(System.Windows.Controls.Image image_Show, MainWindow.SlaveImageInfo slaveImageInfo, Dispatcher dispatcher,double widthPercent)
        {
            _pauseThread = true;

            _image_Show = image_Show;
            _curSource = image_Show.Source as WriteableBitmap;
            _slaveImageInfo = slaveImageInfo;
            _dispatcher = dispatcher;
            _widthPercent = widthPercent;
            runThread = new Thread(Run);
            runThread.IsBackground = true;
            runThread.Start();
        }
        private MainWindow.SlaveImageInfo _slaveImageInfo;
        private System.Windows.Threading.Dispatcher _dispatcher;
        private bool _pauseThread;
        private System.Windows.Controls.Image _image_Show;


        private Thread runThread;
        /// <summary>
        /// Never returns; the thread is a background thread, so it ends with the process. The 50 ms
        /// sleep runs after every pass, paused or not, which keeps captures under 20 per second.
        /// </summary>
        private void Run()
        {
            while (true)
            {
                if (_pauseThread == false)
                {
                    EachRun(0, 0);
                }
                else
                {
                    if (_resetEvent != null)
                    {
                        _resetEvent.WaitOne();
                    }

                }
                Thread.Sleep(50);
            }
        }
        /// <summary>
        /// Runs on the UI thread through Dispatcher.Invoke, and its argument is ignored. It
        /// captures the whole extended region into a temporary 32bpp buffer, wraps the result in a
        /// new WriteableBitmap, sets that as the Image source and remembers it in _curSource.
        /// </summary>
        private void SetWriteableBitmap(object input)
        {
            System.Drawing.Bitmap constBuffer = new System.Drawing.Bitmap(_slaveImageInfo.ExtendWidth, _slaveImageInfo.ExtendHeight, System.Drawing.Imaging.PixelFormat.Format32bppRgb);
            var bitmapSource = CaptureWindowHelper.CaptureRegionUsingBmpBuffer(constBuffer, null, 0, 0,
            _slaveImageInfo.DestTopWindow, _slaveImageInfo.ExtendLeft,
            _slaveImageInfo.ExtendTop, _slaveImageInfo.ExtendWidth,
            _slaveImageInfo.ExtendHeight, true);
            WriteableBitmap destBitmap = new WriteableBitmap(bitmapSource);
            constBuffer.Dispose();

            _image_Show.Source = destBitmap;
            _curSource = destBitmap;
        }
        private void EachRun(int rowIndex, int columnIndex)
        {
            // ResetSlaveImageInfo is called on every pass, because || evaluates it before the null
            // check.
            if (_slaveImageInfo.ResetSlaveImageInfo(false) || _curSource == null)
            {
                if (_curSource != null)
                {
                    // Fires only when a source already existed, so building the very first bitmap
                    // does not count as a screen change.
                    if (ScreenChangeEvent != null)
                    {
                        ScreenChangeEvent();
                    }
                }
                // Synchronous at Send priority, so _curSource is set before the capture below
                // proceeds.
                _dispatcher.Invoke(DispatcherPriority.Send,
                           new Action<object>(SetWriteableBitmap),
                           null
                           );
            }

            // Run always passes 0, 0 for the row and column, and the clone path ignores them.
            int imageWidth = _slaveImageInfo.ExtendWidth;
            int imageHeight = _slaveImageInfo.ExtendHeight;

            if (_useClone)
            {
                System.Drawing.Bitmap bitmapScreen;
                bitmapScreen = CaptureWindowHelper.CopyFromScreen(_slaveImageInfo.DestTopWindow, _slaveImageInfo.ExtendLeft, _slaveImageInfo.ExtendTop, imageWidth, imageHeight);
                if (CaptureWindowHelper.CursorinAScreen(_widthPercent))
                {
                    int tempX = -1;
                    int tempY = -1;

                    var tempBmp = CaptureWindowHelper.CaptureCursor(ref tempX, ref tempY);
                    // The cursor x from CaptureCursor is shifted left by the scaled primary screen
                    // width. With a 1920 pixel primary screen, _widthPercent 1.0 and cursor x
                    // 2000, the cursor is drawn at x 80 in the captured bitmap; y is used as is.
                    Rectangle tempRect = new Rectangle((int)(tempX - SystemParameters.PrimaryScreenWidth * _widthPercent), tempY, tempBmp.Width, tempBmp.Height);
                    // The Graphics and the cursor bitmap are disposed right after drawing, while
                    // bitmapScreen lives on as the displayed frame.
                    Graphics temp_g = Graphics.FromImage(bitmapScreen);

                    temp_g.DrawImage(tempBmp, tempRect);
                    temp_g.Flush();

                    temp_g.Dispose();
                    tempBmp.Dispose();
                    tempBmp = null;
                }



                Object[] objs = new object[]
                               {
                                   bitmapScreen
                               };
                // Synchronous, so the frame has been handed to the UI thread before the next
                // capture starts. The bitmap is not disposed here, because the source built in
                // WritePixels still references it. WritePixels disposes it when the next frame
                // replaces it.
                _dispatcher.Invoke(DispatcherPriority.DataBind,
                               new Action<object>(WritePixels),
                               objs
                               );
                bitmapScreen = null;


                return;
            }


            System.Drawing.Bitmap bitmapScreen2 = CaptureWindowHelper.CopyFromScreen(_slaveImageInfo.DestTopWindow, _slaveImageInfo.ExtendLeft + imageWidth * columnIndex, _slaveImageInfo.ExtendTop + imageHeight * rowIndex, imageWidth, imageHeight);

            if (CaptureWindowHelper.CursorinAScreen(_widthPercent))
            {
                int tempX = -1;
                int tempY = -1;

                var tempBmp = CaptureWindowHelper.CaptureCursor(ref tempX, ref tempY);
                Rectangle tempRect = new Rectangle((int)(tempX - SystemParameters.PrimaryScreenWidth * _widthPercent), tempY, tempBmp.Width, tempBmp.Height);
                Graphics temp_g = Graphics.FromImage(bitmapScreen2);

                temp_g.DrawImage(tempBmp, tempRect);
                temp_g.Flush();

                temp_g.Dispose();
                tempBmp.Dispose();
                tempBmp = null;
            }

            /*write data to unsafe area*/
            System.Drawing.Imaging.BitmapData data = null;
            data = bitmapScreen2.LockBits(new System.Drawing.Rectangle(0, 0, bitmapScreen2.Width, bitmapScreen2.Height),
System.Drawing.Imaging.ImageLockMode.ReadOnly, System.Drawing.Imaging.PixelFormat.Format32bppArgb);

            var pixelObjs = new object[]{
                imageWidth * columnIndex,imageHeight*rowIndex,imageWidth,imageHeight,data.Scan0,
                data.Stride,
                bitmapScreen2,
                data
            };

            _dispatcher.BeginInvoke(DispatcherPriority.DataBind,
               new Action<object>(WritePixels)
               , pixelObjs
               );

            bitmapScreen2 = null;
        }
        /// <summary>
        /// Runs on the UI thread. In the clone path, the argument is an array whose first element
        /// is the captured Bitmap.
        /// </summary>
        private void WritePixels(object inputObj)
        {
            if (_useClone)
            {
                object[] objs = inputObj as object[];

                var bitmap = objs[0] as Bitmap;

                var source = new AliasedBitmapSource(bitmap);
                _image_Show.Source = source;
                // The new source is assigned before the previous frame is disposed, so the Image
                // never points at a released bitmap.
                if (_shownFrame != null)
                {
                    _shownFrame.Dispose();
                }
                _shownFrame = bitmap;
                return;
            }
            try
            {

                object[] objs = inputObj as object[];
                int dirtyRectX = (int)objs[0];
                int dirtyRectY = (int)objs[1];
                int dirtyRectWidth = (int)objs[2];
                int dirtyRectHeight = (int)objs[3];
                IntPtr data = (IntPtr)objs[4];
                int stri = (int)objs[5];
                Bitmap bitmap = (Bitmap)objs[6];
                BitmapData dataBmp = (BitmapData)objs[7];

                _curSource.WritePixels(
                    new Int32Rect(dirtyRectX, dirtyRectY, dirtyRectWidth, dirtyRectHeight),
                    data, 4 * dirtyRectWidth * dirtyRectHeight, stri);
                if (dataBmp != null)
                {
                    bitmap.UnlockBits(dataBmp);
                }

                bitmap.Dispose();
                bitmap = null;
                return;
            }
            catch
            {
            }
        }
        /*convert Bitmap to BitmapSource*/
        public static BitmapSource loadBitmap(System.Drawing.Bitmap source)
        {
            IntPtr ip = IntPtr.Zero;
            BitmapSource bs = null;
            try
            {
                // GetHbitmap creates a GDI bitmap handle that GDI+ does not manage. The finally
                // block releases it with DeleteObject even when the conversion throws.
                ip = source.GetHbitmap();
                bs = System.Windows.Interop.Imaging.CreateBitmapSourceFromHBitmap(ip,
                    IntPtr.Zero,
                    Int32Rect.Empty,
                    BitmapSizeOptions.FromEmptyOptions());
                // Frozen so the result can be used from threads other than the one that created
                // it.
                bs.Freeze();
            }
            finally
            {
                DeleteObject(ip);
                ip = IntPtr.Zero;
            }
            return bs;
        }

        /// <summary>
        /// Converts by encoding the bitmap to PNG in memory and decoding it again. A failure while
        /// saving or decoding returns null instead of throwing, but a null bitmap still throws
        /// ArgumentNullException before the try.
        /// </summary>
        public static BitmapSource CreateBitmapSourceFromBitmap(System.Drawing.Bitmap bitmap)
        {
            if (bitmap == null)
            {
                throw new ArgumentNullException("bitmap");
            }
            try
            {
                using (System.IO.MemoryStream memoryStream = new System.IO.MemoryStream())
                {
                    bitmap.Save(memoryStream, System.Drawing.Imaging.ImageFormat.Png);
                    // Rewinds the stream, since the decoder reads from the current position and
                    // Save left it at the end.
                    memoryStream.Seek(0, System.IO.SeekOrigin.Begin);

                    return CreateBitmapSourceFromBitmap(memoryStream);
                }
            }
            catch (Exception)
            {
                return null;
            }
        }
        private static bool InvokeRequired
        {
            get
            {
                return Dispatcher.CurrentDispatcher != System.Windows.Application.Current.Dispatcher;
            }
        }
        private static BitmapSource CreateBitmapSourceFromBitmap(Stream stream)
        {
            // OnLoad reads every pixel now, so the caller may dispose the stream as soon as this
            // returns.
            BitmapDecoder bitmapDecoder = BitmapDecoder.Create(stream, BitmapCreateOptions.PreservePixelFormat, BitmapCacheOption.OnLoad);

            // Single throws unless the decoded image has exactly one frame, as a PNG written by
            // Save has; the caller catches that exception and returns null.
            WriteableBitmap writeableBitmap = new WriteableBitmap(bitmapDecoder.Frames.Single());

            writeableBitmap.Freeze();

            return writeableBitmap;
        }
        /// <summary>
        /// resize
        /// </summary>
        /// <param name="originImage"></param>
        /// <param name="times"></param>
        /// <returns></returns>
        public static Bitmap Resize(Bitmap originImage, double times)
        {
            // Convert.ToInt32 rounds half to even. A 101 pixel width at times 0.5 gives 50.5,
            // which becomes 50, while 103 × 0.5 gives 51.5, which becomes 52.
            int width = Convert.ToInt32(originImage.Width * times);
            int height = Convert.ToInt32(originImage.Height * times);
            return Process(originImage, originImage.Width, originImage.Height, width, height);
        }
        /// <summary>
        /// resize to specific size (pixel)
        /// </summary>
        /// <param name="originImage">origin</param>
        /// <param name="width">width</param>
        /// <param name="height">height</param>
        /// <returns>scale img</returns>
        public static Bitmap Resize(Bitmap originImage, int width, int height)
        {
            return Process(originImage, originImage.Width, originImage.Height, width, height);
        }


        /// <summary>
        /// process im
        /// </summary>
        /// <param name="originImage"></param>
        /// <param name="oriwidth"></param>
        /// <param name="oriheight"></param>
        /// <param name="width"></param>
        /// <param name="height"></param>
        /// <returns></returns>
        private static Bitmap Process(Bitmap originImage, int oriwidth, int oriheight, int width, int height)
        {
            // Scales the whole source into a new bitmap of width by height, and the caller owns
            // and must dispose the result. A zero or negative size makes the Bitmap constructor
            // throw.
            Bitmap resizedbitmap = new Bitmap(width, height);
            Graphics g = Graphics.FromImage(resizedbitmap);
            g.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Default;
            g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.Default;

            //transparent
            g.Clear(System.Drawing.Color.Transparent);
            // Maps the full source rectangle onto the full destination rectangle, stretching or
            // shrinking as needed.
            g.DrawImage(originImage, new System.Drawing.Rectangle(0, 0, width, height), new System.Drawing.Rectangle(0, 0, oriwidth, oriheight), System.Drawing.GraphicsUnit.Pixel);
            g.Flush();
            g.Dispose();
            return resizedbitmap;
        }

        /// <summary>
        /// Releases the handle returned by GetHbitmap in loadBitmap.
        /// </summary>
        [DllImport("gdi32")]
        private static extern int DeleteObject(IntPtr o);


    }
}
