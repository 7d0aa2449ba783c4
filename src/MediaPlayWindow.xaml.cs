/*
 * Shows one media item at a time, either a video in the hosted player control or a picture in the
 * image control, maximized and topmost on the monitor whose device name matches a resource string
 * chosen by which display is main. Owners feed items through MediaItemCallBack and listen to
 * MediaPlayEndEvent. A System.Timers.Timer advances pictures after its interval, and for videos
 * the player's MediaEnded event starts that same timer. Each tick is marshalled to the UI thread
 * and raises MediaPlayEndEvent(true) to ask for the next item. Restoring or closing the window
 * raises it with false. _playingFileType, set by InitialVideo or InitialImage, decides whether
 * PlayPause_Click drives the player or the timer.
 */
using System;
using System.CodeDom.Compiler;
using System.Linq;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Media.Animation;
using System.Windows.Threading;
using MainDialog.Controls;
using System.ComponentModel;
using System.Windows.Forms;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace MainDialog
{
    /// <summary>
    /// MediaPlayWindow.xaml 的互動邏輯
    /// </summary>
    public partial class MediaPlayWindow
    {
        #region delegate
        /// <summary>
        /// Set only around the Normal-then-Maximized step in ToggleFullScreen, so
        /// MediaPlayWindow_StateChanged does not treat that passing Normal state as the user
        /// leaving the window and stop playback.
        /// </summary>
        private bool fullScreenResize = false;
        /// <summary>
        /// playNextOne is true when a timer tick asks for the next item, and false when the window
        /// is restored or closed.
        /// </summary>
        public delegate void MediaPlayEndHandler(bool playNextOne);
        public event MediaPlayEndHandler MediaPlayEndEvent;

        public delegate void MediaPlayFinishLoadHandler(double videoTime);
        public event MediaPlayFinishLoadHandler MediaPlayFinishLoadEvent;

        public delegate void MediaPlayOnClosedHandler();
        public event MediaPlayOnClosedHandler MediaPlayCloseEvent;
        #endregion
        #region property
        public double HeightPercent
        {
            set { _heightPercent = value; }
        }
        /// <summary>
        /// Applies the current StaticTools.FullScreen flag rather than flipping it. When the flag
        /// is clear, it only restores a bordered, resizable window and leaves position and state
        /// alone.
        /// </summary>
        public void ToggleFullScreen()
        {
            if (StaticTools.FullScreen)
            {
                this.WindowStyle = WindowStyle.None;
                this.ResizeMode = ResizeMode.NoResize;

                //「movie」がDisplay1-Slave、Display2-Master、の時
                var display1isMain = DisplayConfigHelper.CheckDevisMainDevice(0);
                var width = HiddenPartWidth;
                // Matches the screen named by the target-monitor resource when display 0 is main,
                // otherwise the display-monitor resource. With no match the method returns after
                // the border was already removed, leaving the window borderless and unmoved.
                System.Predicate<Screen> check = x =>
                {
                    var word = display1isMain ? Resource.STRING_TARGET_MONITOR : Resource.STRING_DISPLAY_MONITOR;
                    return x.DeviceName == word;
                };
                var first = Array.Find(System.Windows.Forms.Screen.AllScreens, check);
                if (first == null)
                    return;
                // Equal virtual and primary widths mean a single monitor, so Left is 0. Otherwise,
                // with primary 1920 and HiddenPartWidth 10, Left is 1910 when display 0 is main.
                // When it is not, with virtual 3840, Left is 1920 - 3840 - 10 = -1930, placing the
                // window on the monitor to the left.
                if (display1isMain)
                {
                    if (SystemParameters.VirtualScreenWidth == SystemParameters.PrimaryScreenWidth)
                        this.Left = 0;
                    else
                        this.Left = SystemParameters.PrimaryScreenWidth - width;
                }
                else
                {
                    if (SystemParameters.VirtualScreenWidth == SystemParameters.PrimaryScreenWidth)
                        this.Left = 0;
                    else
                        this.Left = SystemParameters.PrimaryScreenWidth - SystemParameters.VirtualScreenWidth - width ;

                }
                this.Top = 0;
                this.fullScreenResize = true;
                // Passing through Normal makes the following maximize apply on the monitor under
                // the new Left and Top. A window that is already maximized would not move when
                // only Maximized is set again.
                this.WindowState = System.Windows.WindowState.Normal;
                this.WindowState = System.Windows.WindowState.Maximized;
                this.fullScreenResize = false;
                Topmost = true;
                Focus();
            }
            else
            {
                this.WindowStyle = WindowStyle.SingleBorderWindow;
                this.ResizeMode = ResizeMode.CanResize;
            }
        }
        #endregion

        private EPlayingFileType _playingFileType;
        private System.Timers.Timer _timer;
        double _heightPercent = 1.0;
        private bool _first = true;
        public MediaPlayWindow()
        {
            InitializeComponent();
            // Resets the shared static flag that ToggleFullScreen reads, so each new window starts
            // out non-full-screen.
            StaticTools.FullScreen = false;
            _videoPlayCtl.mediaPlayerControl.MedioPlayingEvent += new WMPControlLibrary.UserControl1.MedioPlayingHandler(mediaPlayerControl_VideoReadyEvent);
            _videoPlayCtl.mediaPlayerControl.MediaEndedEvent += new WMPControlLibrary.UserControl1.MediaEndedHandler(mediaPlayerMain_MediaEnded);
            this.StateChanged += MediaPlayWindow_StateChanged;


            // The timer is enabled at construction with 5000 ms, so it can tick before any item is
            // shown. Its Elapsed handler runs on a thread-pool thread, which is why timer__Elapsed
            // goes through the Dispatcher.
            _timer = new System.Timers.Timer();
            _timer.Interval = 5000;
            _timer.Enabled = true;
            _timer.Elapsed += new System.Timers.ElapsedEventHandler(timer__Elapsed);

            this.Loaded += MediaPlayWindow_Loaded;
            DisplayConfigHelper.CheckDevisMainDevice(0);
            var width = HiddenPartWidth;
        }
        void MediaPlayWindow_Loaded(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// Set AutoPlay Timer(Picture)
        /// </summary>
        /// <param name="sec"></param>
        public void SetAutoPlaySecond(int sec)
        {
            if (_timer != null)
            {
                // Zero or negative values keep the previous interval. For example, sec = 3 gives
                // 3000 ms.
                if (sec > 0)
                {
                    _timer.Interval = sec * 1000;
                }
            }
        }
        public void PauseTimer()
        {
            _timer.Stop();
        }
        /// <summary>
        /// While StaticTools.Moving is set, any non-maximized state is forced back to Maximized.
        /// That re-enters this handler as Maximized, which does nothing. Otherwise, leaving the
        /// maximized state stops the video and reports playNextOne false, unless ToggleFullScreen
        /// is in the middle of its resize.
        /// </summary>
        void MediaPlayWindow_StateChanged(object sender, EventArgs e)
        {

            if (StaticTools.Moving)
            {
                if (this.WindowState != System.Windows.WindowState.Maximized)
                {
                    this.WindowState = System.Windows.WindowState.Maximized;
                    return;
                }
            }
            else
            {
                if (this.WindowState != System.Windows.WindowState.Maximized)
                {
                    if (!fullScreenResize)
                    {
                        this._videoPlayCtl.mediaPlayerControl.Stop();
                        if (this.MediaPlayEndEvent != null)
                            this.MediaPlayEndEvent(false);
                    }
                }
            }
        }

        /// <summary>
        /// A finished video does not advance at once; the next item is requested one timer interval
        /// later.
        /// </summary>
        void mediaPlayerMain_MediaEnded()
        {
            _timer.Start();
        }
        public bool GetMediaPlayMaxTime(ref double maxtime)
        {
            return _videoPlayCtl.mediaPlayerControl.GetMaxTime(ref maxtime);
        }
        /// <summary>
        /// Raised without a null check, so a MediaPlayFinishLoadEvent subscriber must be attached
        /// before any video reports ready.
        /// </summary>
        void mediaPlayerControl_VideoReadyEvent(double maxTime)
        {
            MediaPlayFinishLoadEvent(maxTime);
        }

        protected override void OnClosed(EventArgs e)
        {
            if (_timer != null)
            {

                // The Elapsed handler is detached before the close events, and a tick already
                // running finds _timer null in PlayNextOne, so a closed window does not advance.
                _timer.Stop();
                _timer.Elapsed -= new System.Timers.ElapsedEventHandler(timer__Elapsed);
                _timer = null;
            }
            // Closing always reports playNextOne false first, then raises MediaPlayCloseEvent.
            if (MediaPlayEndEvent != null)
                MediaPlayEndEvent(false);

            if (MediaPlayCloseEvent != null)
                MediaPlayCloseEvent();

            base.OnClosed(e);
        }
        private Uri _currentPlayingObj;
        public Uri CurrentPlayingObj
        {
            get { return _currentPlayingObj; }
            set { _currentPlayingObj = value; }
        }
        /// <summary>
        /// Stop followed by Start restarts the count from zero, so the current item gets a full
        /// interval. This requires _timer, which OnClosed sets to null.
        /// </summary>
        public void InitialTimer()
        {
            _timer.Stop();
            _timer.Start();
        }
        /// <summary>
        /// Stops the video and clears the picture and the current URI. The timer and
        /// _playingFileType are left unchanged.
        /// </summary>
        public void ClearValue()
        {
            if (_videoPlayCtl != null)
            {
                _videoPlayCtl.mediaPlayerControl.Stop();

            }
            if (_imageCtl != null)
            {
                _imageCtl.Source = null;
            }
            _currentPlayingObj = null;
        }
        /// <summary>
        /// Shows the window and records obj before looking for the target screen. If no screen
        /// matches, the window stays visible without loading the item. StaticTools.GetFileType on
        /// the URI path decides the type, and anything that is not Video is loaded as a picture.
        /// </summary>
        public void MediaItemCallBack(Uri obj, MainWindow.SlaveImageInfo slaveImageInfo)
        {
            var display1isMain = DisplayConfigHelper.CheckDevisMainDevice(0);
            var width = HiddenPartWidth;
            this.Show();
            _currentPlayingObj = obj;
            //「movie」がDisplay1-Slave、Display2-Master、の時
            Predicate<Screen> check = x =>
            {
                var word = display1isMain ? Resource.STRING_TARGET_MONITOR : Resource.STRING_DISPLAY_MONITOR;
                return x.DeviceName == word;
            };
            var first = Array.Find(System.Windows.Forms.Screen.AllScreens, check);
            if (first == null)
                return;

            var fileType = StaticTools.GetFileType(obj.AbsolutePath);
            if (fileType == EPlayingFileType.Video)
            {
                InitialVideo(obj);
            }
            else
            {
                // Runs while _playingFileType still holds the previous item's type. After a video
                // it stops the player. After a picture it falls into the timer branch and starts
                // the timer, which InitialImage then restarts.
                PlayPause_Click(EVideoPlayType.Stop);
                InitialImage(obj);
            }
            if (display1isMain)
            {
                if (SystemParameters.VirtualScreenWidth == SystemParameters.PrimaryScreenWidth)
                    this.Left = 0;
                else
                    this.Left = SystemParameters.PrimaryScreenWidth - width;
            }
            else
            {
                if (SystemParameters.VirtualScreenWidth == SystemParameters.PrimaryScreenWidth)
                    this.Left = 0;
                else
                    this.Left = SystemParameters.PrimaryScreenWidth - SystemParameters.VirtualScreenWidth - width ;
            }
            this.Top = 0;
            // Unlike ToggleFullScreen, there is no Normal step here, so an already maximized
            // window is not re-placed.
            this.WindowState = System.Windows.WindowState.Maximized;

            Topmost = true;
            Focus();
        }
        /// <summary>
        /// Picks the first non-primary screen and does nothing when there is none. It switches this
        /// window's render mode to software only, then sizes the passed window to that screen's
        /// working area. A window that is not yet loaded gets a manual startup location so Left and
        /// Top take effect when shown, and only a loaded window is maximized.
        /// </summary>
        public void MaximizeToSecondaryMonitor(Window window)
        {
            var secondaryScreen = Screen.AllScreens.Where(s => !s.Primary).FirstOrDefault();
            if (secondaryScreen != null)
            {
                HwndSource mainWindowSrc = PresentationSource.FromVisual(this) as HwndSource;
                HwndTarget hwndTarget = mainWindowSrc.CompositionTarget;
                hwndTarget.RenderMode = RenderMode.SoftwareOnly;

                if (!window.IsLoaded)
                {
                    window.WindowStartupLocation = WindowStartupLocation.Manual;
                }
                System.Drawing.Rectangle workingRectangle = secondaryScreen.WorkingArea;

                window.Left = workingRectangle.Left;
                window.Top = workingRectangle.Top;
                window.Width = workingRectangle.Width;
                window.Height = workingRectangle.Height;

                if (window.IsLoaded)
                {
                    window.WindowState = System.Windows.WindowState.Maximized;
                }
            }
        }
        /// <summary>
        /// Registers a DWM thumbnail that draws this window into fullScreenWindow. Any earlier
        /// registration is released first, so only one handle is held in thumb. Properties are set
        /// only when registration returns 0. Both windows need real handles, which exist only once
        /// they have been shown.
        /// </summary>
        void CreateShowThumbnail(FullScreenWindow fullScreenWindow)
        {
            IntPtr sourceHwnd = new WindowInteropHelper(this).Handle;
            IntPtr destHwnd = new WindowInteropHelper(fullScreenWindow).Handle;
            if (thumb != IntPtr.Zero)
            {
                DwmManager.DwmUnregisterThumbnail(thumb);
            }
            int returnValue = DwmManager.DwmRegisterThumbnail(destHwnd, sourceHwnd, out thumb);
            if (returnValue == 0)
            {
                UpdateThumb(fullScreenWindow);
            }
        }
        /// <summary>
        /// Zero means no thumbnail is registered, and UpdateThumb then does nothing.
        /// </summary>
        IntPtr thumb = IntPtr.Zero;
        /// <summary>
        /// Makes the thumbnail visible and fully opaque (255), stretched over fullScreenWindow's
        /// whole client area from its top-left corner.
        /// </summary>
        void UpdateThumb(FullScreenWindow fullScreenWindow)
        {
            if (thumb != IntPtr.Zero)
            {
                DwmManager.PSIZE size;
                DwmManager.DwmQueryThumbnailSourceSize(thumb, out size);
                DwmManager.DWM_THUMBNAIL_PROPERTIES props = new DwmManager.DWM_THUMBNAIL_PROPERTIES();
                props.fVisible = true;
                props.dwFlags = DwmManager.DWM_TNP_VISIBLE | DwmManager.DWM_TNP_RECTDESTINATION | DwmManager.DWM_TNP_OPACITY;
                props.opacity = 255;
                // ActualWidth is in device-independent units and the destination rectangle is in
                // pixels. At 125% scaling the transform is 1.25, so 800 becomes 1000.
                var toDevice = PresentationSource.FromVisual(fullScreenWindow).CompositionTarget.TransformToDevice;
                var right = (int)(fullScreenWindow.ActualWidth * toDevice.M11);
                var bottom = (int)(fullScreenWindow.ActualHeight * toDevice.M22);
                props.rcDestination = new DwmManager.Rect(0, 0, right, bottom);
                DwmManager.DwmUpdateThumbnailProperties(thumb, ref props);
            }
        }

        /// <summary>
        /// Read from the window's resource dictionary, and the unboxing cast needs the resource
        /// stored as a double. Subtracted from Left when placing the window.
        /// </summary>
        public double HiddenPartWidth { get { return (double)this.Resources["HiddenPartWidth"]; } }
        /// <summary>
        /// Stopping the timer keeps a picture tick from firing during the video; MediaEnded starts
        /// it again. The player is stopped before SetUri, so the previous media halts before the
        /// source changes.
        /// </summary>
        void InitialVideo(Uri obj)
        {
            _timer.Stop();
            _playingFileType = EPlayingFileType.Video;
            this._imageCtl.Visibility = Visibility.Collapsed;
            _videoPlayCtl.mediaPlayerControl.Stop();
            _videoPlayCtl.mediaPlayerControl.SetUri(obj.OriginalString);
            this._videoPlayCtl.Visibility = Visibility.Visible;
        }
        /// <summary>
        /// The timer restarts after the source is set, so each picture stays for a full interval.
        /// </summary>
        void InitialImage(Uri obj)
        {
            _playingFileType = EPlayingFileType.Image;
            _videoPlayCtl.mediaPlayerControl.Stop();
            this._videoPlayCtl.Visibility = Visibility.Collapsed;
            this._imageCtl.Source = new System.Windows.Media.Imaging.BitmapImage(obj);
            this._imageCtl.Visibility = Visibility.Visible;
            InitialTimer();
        }
        /// <summary>
        /// Stopping the sender first means one tick produces one advance. Nothing ticks again until
        /// InitialTimer, PlayPause_Click or MediaEnded starts the timer. Dispatcher.Invoke blocks
        /// this pool thread until PlayNextOne finishes on the UI thread, and any failure there is
        /// swallowed.
        /// </summary>
        void timer__Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            ((System.Timers.Timer)sender).Stop();
            try
            {
                Action action = new Action(PlayNextOne);
                this.Dispatcher.Invoke(action, null);
            }
            catch (System.ComponentModel.Win32Exception)
            {
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// A subscriber's exception is swallowed here, so it does not travel back through
        /// Dispatcher.Invoke to the timer thread.
        /// </summary>
        void PlayNextOne()
        {
            if (_timer == null)
            {
                return;
            }
            try
            {
                if (this.MediaPlayEndEvent != null)
                    this.MediaPlayEndEvent(true);
            }
            catch
            {
            }
        }
        /// <summary>
        /// Maximizes, then removes the border. Unlike ToggleFullScreen, it does not position the
        /// window, set Topmost or change ResizeMode.
        /// </summary>
        public void fullscreen()
        {
            this.WindowState = System.Windows.WindowState.Maximized;
            this.WindowStyle = WindowStyle.None;
        }
        /// <summary>
        /// For a video, Pause and Stop map to the player calls and any other value plays. For a
        /// picture, Pause stops the timer and every other value, Stop included, starts it, so Stop
        /// on a picture resumes auto-advance.
        /// </summary>
        public void PlayPause_Click(EVideoPlayType nowVideoType)
        {
            if (_playingFileType == EPlayingFileType.Video)
            {
                if (this._videoPlayCtl != null)
                {
                    if (nowVideoType == EVideoPlayType.Pause)
                    {
                        this._videoPlayCtl.mediaPlayerControl.Pause();
                    }
                    else if (nowVideoType == EVideoPlayType.Stop)
                    {
                        this._videoPlayCtl.mediaPlayerControl.Stop();
                    }
                    else
                    {
                        this._videoPlayCtl.mediaPlayerControl.Play();
                    }
                }
            }
            else if (_playingFileType == EPlayingFileType.Image)
            {
                if (_timer != null)
                {
                    if (nowVideoType == EVideoPlayType.Pause)
                    {
                        _timer.Stop();
                    }
                    else
                    {
                        _timer.Start();
                    }
                }
            }
        }
        /// <summary>
        /// Current player position, in the same units that SetValue passes to SetCurrentPosition.
        /// </summary>
        public double GetValue()
        {
            return _videoPlayCtl.mediaPlayerControl.GetCurrentPosition();
        }
        /// <summary>
        /// Next, Previous and Scrolling always pause and then seek, so the video stays still at the
        /// new position whatever playType says. Otherwise Play seeks and then plays, and any other
        /// play type pauses and then seeks.
        /// </summary>
        public void SetValue(double want, EPlaySpeed _playSpeed, EVideoPlayType playType)
        {
            if (_playSpeed == EPlaySpeed.Next || _playSpeed == EPlaySpeed.Previous || _playSpeed == EPlaySpeed.Scrolling)
            {
                this._videoPlayCtl.mediaPlayerControl.Pause();
                this._videoPlayCtl.mediaPlayerControl.SetCurrentPosition(want);
            }
            else
            {
                if (playType == EVideoPlayType.Play)
                {
                    this._videoPlayCtl.mediaPlayerControl.SetCurrentPosition(want);
                    this._videoPlayCtl.mediaPlayerControl.Play();
                }
                else
                {
                    this._videoPlayCtl.mediaPlayerControl.Pause();
                    this._videoPlayCtl.mediaPlayerControl.SetCurrentPosition(want);
                }
            }
        }
    }
}
