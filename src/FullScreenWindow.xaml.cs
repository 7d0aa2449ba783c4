/*
 * Shows the monitor named by Resource.STRING_TARGET_MONITOR full screen, either by polling
 * captures or through a DWM thumbnail. A DispatcherTimer calls get_slave_image every 100 ms on the
 * UI thread. Each call captures the part of the virtual desktop right of the primary screen, or
 * the primary screen itself when there is only one, and draws the cursor when it lies there. The
 * pixels go into a WriteableBitmap shown in image_Show. SetThumbnail stops the timer and lets DWM
 * draw a MediaPlayWindow into this window instead, and ReleaseThumbnail restarts the timer; Start
 * saves and auto-hides the taskbar, and clicking the image restores it and returns to the parent
 * window.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using System.Windows.Interop;
using System.Windows.Media.Animation;


using System.Drawing;
using System.Drawing.Imaging;


namespace MainDialog
{
    /// <summary>
    /// FullScreenWindow.xaml 
    /// </summary>
    public partial class FullScreenWindow : Window
    {
        /// <summary>
        /// Drives polling; it is stopped while a DWM thumbnail is shown and when the window closes.
        /// </summary>
        DispatcherTimer timer_;
        MainWindow parent_;
        private object lockObj_ = new object();
        public MainWindow Parent
        {
            get { return parent_; }
            set { parent_ = value; }
        }
        private double _heightPercent = 1.0;
        private double _widthPercent = 1.0;
        /// <summary>
        /// The two percents scale both the captured region and the thumbnail's destination
        /// rectangle; 1.0 means full size.
        /// </summary>
        public FullScreenWindow(double heightPercent, double widthPercent)
        {
            InitializeComponent();
            _heightPercent = heightPercent;
            this._widthPercent = widthPercent;

            timer_ = new DispatcherTimer();
            try
            {
                timer_.Tick += new EventHandler(updateScreenImageTick);
                // An interval of 100 ms allows at most ten captures per second, and ticks run on
                // the UI thread.
                timer_.Interval = new TimeSpan(0, 0, 0, 0, 100);
                timer_.IsEnabled = true;
            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message);
            }
        }
        /// <summary>
        /// Set while a capture runs, so a tick that arrives during it returns at once instead of
        /// waiting on the lock.
        /// </summary>
        private bool isEnterLock_ = false;
        private MediaPlayWindow _AScreenMediaPlayWindow;
        /// <summary>
        /// A null window leaves everything unchanged. Any previous thumbnail is unregistered before
        /// the new one is registered, so thumb holds at most one.
        /// </summary>
        public void SetThumbnail(MediaPlayWindow _AScreenMediaPlayWindow)
        {
            if (_AScreenMediaPlayWindow != null)
            {
                timer_.Stop();

                IntPtr sourceHwnd = new WindowInteropHelper(_AScreenMediaPlayWindow).Handle;
                IntPtr destHwnd = new WindowInteropHelper(this).Handle;

                if (thumb != IntPtr.Zero)
                {
                    DwmManager.DwmUnregisterThumbnail(thumb);
                }
                // Zero means success, and only then is the destination set and image_Show hidden.
                // On failure the timer stays stopped.
                int result = DwmManager.DwmRegisterThumbnail(destHwnd, sourceHwnd, out thumb);
                if (result == 0)
                {
                    UpdateThumb();
                }

                // Runs whether or not registration succeeded.
                CaptureWindowHelper.User32.SetForegroundWindow(destHwnd);
            }
        }
        IntPtr thumb = IntPtr.Zero;
        /// <summary>
        /// Restarts polling and shows image_Show again. With no thumbnail registered, only the
        /// timer and the visibility change.
        /// </summary>
        public void ReleaseThumbnail()
        {
            timer_.Start();
            if (thumb != IntPtr.Zero)
            {
                DwmManager.DwmUnregisterThumbnail(thumb);
                thumb = IntPtr.Zero;
            }
            image_Show.Visibility = Visibility.Visible;
        }
        /// <summary>
        /// Hides the captured image and tells DWM to draw the source opaquely into a rectangle
        /// anchored at the top left. The queried source size is not used for that rectangle.
        /// </summary>
        private void UpdateThumb()
        {
            if (thumb != IntPtr.Zero)
            {
                image_Show.Visibility = Visibility.Hidden;
                DwmManager.PSIZE size;
                DwmManager.DwmQueryThumbnailSourceSize(thumb, out size);

                DwmManager.DWM_THUMBNAIL_PROPERTIES props = new DwmManager.DWM_THUMBNAIL_PROPERTIES();
                props.fVisible = true;
                props.dwFlags = DwmManager.DWM_TNP_VISIBLE | DwmManager.DWM_TNP_RECTDESTINATION | DwmManager.DWM_TNP_OPACITY;
                props.opacity = 255;
                int marginLeft = 0;
                int marginTop = 0;
                // With a 1920 by 1080 window, _widthPercent 0.5 and _heightPercent 1.0, the
                // thumbnail fills 0,0 to 960,1080.
                int right = (int)(this.ActualWidth * _widthPercent);
                int bottom = (int)(this.ActualHeight * _heightPercent);

                props.rcDestination = new DwmManager.Rect(marginLeft, marginTop, right, bottom);
                DwmManager.DwmUpdateThumbnailProperties(thumb, ref props);
            }
        }
        private void UpdateThumb2()
        {
            if (thumb != IntPtr.Zero)
            {
                image_Show.Visibility = Visibility.Hidden;
                DwmManager.PSIZE size;
                DwmManager.DwmQueryThumbnailSourceSize(thumb, out size);

                DwmManager.DWM_THUMBNAIL_PROPERTIES props = new DwmManager.DWM_THUMBNAIL_PROPERTIES();
                props.fVisible = true;
                props.dwFlags = DwmManager.DWM_TNP_VISIBLE | DwmManager.DWM_TNP_RECTDESTINATION | DwmManager.DWM_TNP_OPACITY;
                props.opacity = 255;
                int marginLeft = 0;
                int marginTop = 0;
                int right = (int)(this.ActualWidth * _widthPercent);
                int bottom = (int)(this.ActualHeight * _heightPercent);

                props.rcDestination = new DwmManager.Rect(marginLeft, marginTop, right, bottom);
                DwmManager.DwmUpdateThumbnailProperties(thumb, ref props);
            }
        }
        /// <summary>
        /// Stops polling and unregisters the thumbnail, so DWM stops drawing into the closed
        /// window.
        /// </summary>
        protected override void OnClosed(EventArgs e)
        {
            timer_.Stop();
            if (thumb != IntPtr.Zero)
            {
                DwmManager.DwmUnregisterThumbnail(thumb);
                thumb = IntPtr.Zero;
            }
            base.OnClosed(e);
        }
        /// <summary>
        /// Taskbar state saved by Start and restored when the image is clicked.
        /// </summary>
        private SetTaskbarManager.AppBarStates _curStatus = SetTaskbarManager.AppBarStates.AlwaysOnTop;



        /// <summary>
        /// Must run before image_click; otherwise the click restores the AlwaysOnTop default
        /// instead of a saved state.
        /// </summary>
        public void Start()
        {
            _curStatus = SetTaskbarManager.GetTaskbarStatus();
            SetTaskbarManager.SetHidden(SetTaskbarManager.AppBarStates.AutoHide);
        }

        private void updateScreenImageTick(object sender, EventArgs e)
        {
            get_slave_image();
        }
        private void get_slave_image()
        {
            // Skips the tick while a capture is in progress, when no screen is reported, or while
            // the window is hidden.
            if (isEnterLock_ || System.Windows.Forms.Screen.AllScreens.Length < 1 || this.IsVisible == false)
            {
                return;
            }


            System.Console.WriteLine("gogo");

            // Proceeds only when a screen with the configured device name is attached.
            var result =
            System.Array.Find<System.Windows.Forms.Screen>(System.Windows.Forms.Screen.AllScreens, (System.Windows.Forms.Screen x) =>
             {
                 return (x.DeviceName == Resource.STRING_TARGET_MONITOR);
             });
            if (result == null)
            {
                return;
            }





            System.Drawing.Bitmap temp_cloneImage = null;
            System.Drawing.Imaging.BitmapData data = null;
            lock (lockObj_)
            {
                isEnterLock_ = true;


                // With one monitor the virtual width equals the primary width, and capture starts
                // at x 0. Otherwise it starts at the primary screen's right edge: a primary width
                // of 1920 and a virtual width of 3840 give X 1920 at _widthPercent 1.0, or 960 at
                // 0.5.
                int X = SystemParameters.VirtualScreenWidth == SystemParameters.PrimaryScreenWidth ? 0 : (int)SystemParameters.PrimaryScreenWidth;
                X = (int)(X * _widthPercent);
                int Y = 0;
                // With one monitor this is the primary width; otherwise it is the rest of the
                // virtual desktop, 3840 − 1920 = 1920 in the example above, before scaling.
                int imageWidth = SystemParameters.VirtualScreenWidth == SystemParameters.PrimaryScreenWidth ? (int)SystemParameters.PrimaryScreenWidth : (int)(SystemParameters.VirtualScreenWidth - SystemParameters.PrimaryScreenWidth);
                imageWidth = (int)(imageWidth * _widthPercent);
                // With one monitor this is the virtual height scaled by _heightPercent; otherwise
                // it is the target screen's full height, unscaled.
                int imageHeight = SystemParameters.VirtualScreenWidth == SystemParameters.PrimaryScreenWidth ? (int)(SystemParameters.VirtualScreenHeight * _heightPercent) : result.Bounds.Height;
                try
                {
                    // The buffer is reused while its size stays the same. A new size replaces it
                    // and clears imageBmp_, so a WriteableBitmap of the new size is built below.
                    if (buffer_ == null)
                    {
                        buffer_ = new Bitmap(imageWidth, imageHeight, System.Drawing.Imaging.PixelFormat.Format32bppRgb);
                        imageBmp_ = null;
                    }
                    else if (buffer_.Width != imageWidth || buffer_.Height != imageHeight)
                    {
                        if (buffer_ != null)
                        {
                            buffer_.Dispose();
                            buffer_ = null;
                        }
                        buffer_ = new Bitmap(imageWidth, imageHeight, System.Drawing.Imaging.PixelFormat.Format32bppRgb);
                        imageBmp_ = null;
                    }

                    int curX = -1;
                    int curY = -1;

                    temp_cloneImage = CaptureWindowHelper.CaptureCursor(ref curX, ref curY);
                    // Cursor x is divided by _widthPercent before comparing; at 0.5, a reported x
                    // of 1000 becomes 2000.
                    curX = (int)(curX / _widthPercent);
                    // A cursor at or left of the primary screen's right edge is not drawn: its
                    // bitmap is disposed and null is passed to the capture.
                    if (curX <= SystemParameters.PrimaryScreenWidth)
                    {
                        if (temp_cloneImage != null)
                        {
                            temp_cloneImage.Dispose();
                            temp_cloneImage = null;
                        }
                    }
                    if (imageBmp_ == null)
                    {
                        // When the cursor lies beyond the primary width, its x is made relative to
                        // the captured region by subtracting that width, so x 2100 with a 1920
                        // primary width is drawn at 180.
                        BitmapSource bitmapSource = CaptureWindowHelper.CaptureRegionUsingBmpBuffer(buffer_, temp_cloneImage,
    (int)(curX > SystemParameters.PrimaryScreenWidth ? curX - SystemParameters.PrimaryScreenWidth : curX), curY,
    CaptureWindowHelper.GetDesktopWindow(),
X, Y, imageWidth, imageHeight, true);
                        imageBmp_ = new WriteableBitmap(bitmapSource);

                        image_Show.Source = imageBmp_;
                    }
                    else
                    {

                        // Later frames reuse buffer_ and copy its pixels into the existing
                        // WriteableBitmap instead of allocating a new one.
                        CaptureWindowHelper.CaptureRegionWithCursorUsingBmpBuffer(buffer_, temp_cloneImage,
                            (int)(curX > SystemParameters.PrimaryScreenWidth ? curX - SystemParameters.PrimaryScreenWidth : curX), curY,
                            CaptureWindowHelper.GetDesktopWindow(),
                        X, Y, imageWidth, imageHeight);
                        data = buffer_.LockBits(new System.Drawing.Rectangle(0, 0, buffer_.Width, buffer_.Height),
        ImageLockMode.ReadOnly, System.Drawing.Imaging.PixelFormat.Format32bppArgb);

                        // The byte count is four bytes per pixel for the whole buffer, for example
                        // 1920 × 1080 × 4 = 8,294,400; the stride comes from LockBits.
                        imageBmp_.WritePixels(new Int32Rect(0, 0, buffer_.Width, buffer_.Height), data.Scan0,
                            4 * buffer_.Width * buffer_.Height, data.Stride);
                        image_Show.Source = imageBmp_;
                    }
                }
                catch (Exception)
                {
                }
                finally
                {
                    // Runs even if the capture throws: the cursor bitmap is disposed, and buffer_
                    // is unlocked if it was locked.
                    if (temp_cloneImage != null)
                    {
                        temp_cloneImage.Dispose();
                        temp_cloneImage = null;
                    }
                    if (data != null)
                    {
                        buffer_.UnlockBits(data);
                    }
                }

                // Cleared after a try that catches every exception, so a failed capture does not
                // block later ticks.
                isEnterLock_ = false;
            }


        }
        /// <summary>
        /// image click event
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void image_click(object sender, RoutedEventArgs e)
        {
            // Restores the taskbar state saved by Start, hides this window and shows the parent;
            // exceptions are swallowed.
            lock (this)
            {
                try
                {
                    SetTaskbarManager.SetHidden(_curStatus);
                    this.Hide();

                    if (parent_ != null)
                    {
                        parent_.Show();
                        // Lets pending Windows Forms messages be processed after Show and before
                        // the parent positions its video controls.
                        System.Windows.Forms.Application.DoEvents();
                        parent_.SetVideoPlaySettingControlPos();
                    }

                }
                catch
                {
                }
            }
        }


        /// <summary>
        /// Capture buffer reused across ticks and recreated only when the region size changes.
        /// </summary>
        private Bitmap buffer_ = null;
        /// <summary>
        /// Bitmap currently shown; null makes the next tick build it from a fresh capture.
        /// </summary>
        private WriteableBitmap imageBmp_ = null;
    }
}
