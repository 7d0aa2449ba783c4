/*
 * A WPF window acting as a media control bar: play/pause, step-backward/forward and full-screen
 * buttons plus a seek slider, all reported to the host through MediaPlaySettingValueEvent. Slider
 * changes the host did not make pause playback, and 500 ms after the last change the earlier state
 * is restored and the final position is sent. A thumb drag is reported once, on completion.
 * Holding a step button sets _playSpeed, which a background loop polls every 50 ms and turns into
 * step events on the UI thread.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Effects;

namespace MainDialog.Controls
{
    /// <summary>PlaySettingControl.xaml Event logic</summary>
    public partial class PlaySettingControl : Window
    {
        /// <summary>
        /// Scale factor for layout: primary screen width divided by 1536, so a 1920-wide screen
        /// gives 1.25 and the 77-high bar becomes 96.25.
        /// </summary>
        private double sc;

        public PlaySettingControl()
        {
            _playSettingType = EVideoPlayType.Stop;
            _playSpeed = EPlaySpeed.Normal;
            InitializeComponent();
            ScrollBarSeekToMediaPosition.Maximum = 100;
            this.SizeChanged += new SizeChangedEventHandler(PlaySettingControl_SizeChanged);
            this.Loaded += new RoutedEventHandler(PlaySettingControl_Loaded);
            this.SourceInitialized += new EventHandler(PlaySettingControl_SourceInitialized);
            ScrollBarSeekToMediaPosition.ValueChanged += new RoutedPropertyChangedEventHandler<double>(ScrollBarSeekToMediaPosition_ValueChanged);
            btnForeward.IsMouseCapturedChanged += new DependencyPropertyChangedEventHandler(btnForeward_IsMouseCapturedChanged);
            btnBackward.IsMouseCapturedChanged += new DependencyPropertyChangedEventHandler(btnBackward_IsMouseCapturedChanged);
            // The polling thread loops forever; IsBackground keeps it from holding the process
            // open at exit.
            _foreBackWardThread = new System.Threading.Thread(SetForeBackWardEvent);
            _foreBackWardThread.IsBackground = true;
            _foreBackWardThread.Start();
            // Used as a debounce: each slider change restarts it, so the tick fires 500 ms after
            // the last change in a burst.
            _scrollBarTimer.Interval = 500;
            _scrollBarTimer.Tick += new EventHandler(_scrollBarTimer_Tick);
            sc = System.Windows.SystemParameters.PrimaryScreenWidth / 1536;
            gridPlaySettingBar.Height = 77 * sc;
            gridPlaySettingBar.Width = 288 * sc;
            ScrollBarSeekToMediaPosition.Width = 500 * sc;
            ScrollBarSeekToMediaPosition.Margin = new Thickness(0 * sc, 60 * sc, 0, 0);
            btnBackward.Margin = new Thickness(68 * sc, 0, 0, 0);
            btnPlay.Margin = new Thickness(125 * sc, 0, 0, 0);
            btnPause.Margin = new Thickness(125 * sc, 0, 0, 0);
            btnForeward.Margin = new Thickness(179 * sc, 0, 0, 0);
            btnFullScreen.Margin = new Thickness(0, 0, 20 * sc, 0);
        }

        void PlaySettingControl_SourceInitialized(object sender, EventArgs e)
        {
            var hwnd = new System.Windows.Interop.WindowInteropHelper(this).Handle;
            // Writes WS_EX_TOOLWINDOW as the whole extended style, so any other extended style
            // bits are cleared.
            SetWindowLong(hwnd, GWL_EXSTYLE, WS_EX_TOOLWINDOW);
        }

        /// <summary>
        /// Play state captured at the first change of a scrub burst and restored when the debounce
        /// timer fires.
        /// </summary>
        private EVideoPlayType _beforeScrollValueChangeStatus = EVideoPlayType.Stop;
        void _scrollBarTimer_Tick(object sender, EventArgs e)
        {
            // Stopping first makes the tick fire once per burst rather than every 500 ms.
            _scrollBarTimer.Stop();
            this.Dispatcher.Invoke(new Action(this.ScrollBarAfterValueChange));
        }

        private System.Windows.Forms.Timer _scrollBarTimer = new System.Windows.Forms.Timer();
        /// <summary>
        /// One-shot flag: set it to true before changing the slider from outside so that change is
        /// not treated as a user seek; the handler clears it after every change.
        /// </summary>
        public bool OuterChangeValue = false;
        private bool ScrollValueChanging = false;
        void ScrollBarSeekToMediaPosition_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // Changes during a thumb drag are skipped here because DragCompleted reports them.
            if (OuterChangeValue == false && _scrolling == false) //bind from outer
            {
                // Only the first change of a burst records the state, so later changes don't
                // capture the Pause set just below.
                if (ScrollValueChanging == false)
                    _beforeScrollValueChangeStatus = _playSettingType;
                ScrollValueChanging = true;
                if (_playSettingType == EVideoPlayType.Play)
                {
                    _playSettingType = EVideoPlayType.Pause;
                    MediaPlaySettingValueEvent(ScrollBarSeekToMediaPosition.Value, EPlaySpeed.Normal, _playSettingType);
                }
                _scrollBarTimer.Stop();
                _scrollBarTimer.Start();
            }
            OuterChangeValue = false;
        }

        private void ScrollBarAfterValueChange()
        {
            _scrollBarTimer.Stop();
            // Example: while playing, the user scrubs; playback is paused, and 500 ms after the
            // last change the event is raised with Play and the final slider value.
            _playSettingType = _beforeScrollValueChangeStatus;
            MediaPlaySettingValueEvent(ScrollBarSeekToMediaPosition.Value, EPlaySpeed.Normal, _playSettingType);
            ScrollValueChanging = false;
        }

        /// <summary>
        /// The slider shows only for Video; Image and every other type hide it.
        /// </summary>
        public void ReloadPlaySetting(EPlayingFileType fileType)
        {
            if (fileType == EPlayingFileType.Image)
            {
                ScrollBarSeekToMediaPosition.Visibility = System.Windows.Visibility.Hidden;
            }
            else if (fileType == EPlayingFileType.Video)
            {
                ScrollBarSeekToMediaPosition.Visibility = System.Windows.Visibility.Visible;
            }
            else
            {
                ScrollBarSeekToMediaPosition.Visibility = System.Windows.Visibility.Hidden;
            }
        }

        public void SetForeBackWardEvent()
        {
            // While a step button is held, this yields about 20 steps per second;
            // Dispatcher.Invoke blocks the loop until the UI thread has run each step.
            while (true)
            {
                System.Threading.Thread.Sleep(50);
                if (_playSpeed == EPlaySpeed.Normal)
                    continue;
                this.Dispatcher.Invoke(new Action(this.GetForeBackWardEvent));
            }
        }
        public void GetForeBackWardEvent()
        {
            // The slider itself is not moved; only the event carries the value one unit ahead or
            // behind. With Normal speed the current value is sent unchanged.
            double curVal = ScrollBarSeekToMediaPosition.Value;
            if (_playSpeed == EPlaySpeed.Next)
                curVal += 1;
            else if (_playSpeed == EPlaySpeed.Previous)
                curVal -= 1;
            MediaPlaySettingValueEvent(curVal, _playSpeed, _playSettingType);
        }

        void btnForeward_IsMouseCapturedChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Gaining capture starts stepping; losing it stops the loop and sends one last event
            // with Normal speed so the host leaves step mode.
            if ((bool)e.NewValue == true && (bool)e.OldValue == false)
                _playSpeed = EPlaySpeed.Next;
            else
            {
                _playSpeed = EPlaySpeed.Normal;
                this.Dispatcher.Invoke(new Action(this.GetForeBackWardEvent));
            }
        }

        void btnBackward_IsMouseCapturedChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Same as the forward button, stepping backward while captured.
            if ((bool)e.NewValue == true && (bool)e.OldValue == false)
                _playSpeed = EPlaySpeed.Previous;
            else
            {
                _playSpeed = EPlaySpeed.Normal;
                this.Dispatcher.Invoke(new Action(this.GetForeBackWardEvent));
            }
        }
        void PlaySettingControl_Loaded(object sender, RoutedEventArgs e)
        {
            ReSetControls();
        }

        public void SetEnd(double want)
        {
            // Replaces the default maximum of 100 set in the constructor.
            ScrollBarSeekToMediaPosition.Maximum = want;
        }

        public void SetValue(double want)
        {
            // Ignored during a drag so host position updates don't move the thumb out from under
            // the user.
            if (_scrolling == false)
                ScrollBarSeekToMediaPosition.Value = want;
        }

        #region 设置窗体位置
        void PlaySettingControl_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            ReSetControls();
        }

        private void ReSetControls()
        {
        }
        #endregion

        #region dependency boolean for calling media drag
        /// <summary>
        /// True from DragStarted until DragCompleted.
        /// </summary>
        bool _scrolling;
        #endregion

        EPlaySpeed _playSpeed;

        private void MySlider_DragCompleted(object sender, System.Windows.Controls.Primitives.DragCompletedEventArgs e)
        {
            // Reports the drag's final position once, and only if a drag was actually started.
            if (MediaPlaySettingValueEvent != null && _scrolling == true)
                MediaPlaySettingValueEvent(ScrollBarSeekToMediaPosition.Value, EPlaySpeed.Normal, _playSettingType);
            _scrolling = false;
        }

        private void MySlider_DragStarted(object sender, System.Windows.Controls.Primitives.DragStartedEventArgs e)
        {
            _scrolling = true;
        }

        [System.Runtime.InteropServices.DllImport("user32.dll", EntryPoint = "SetWindowLong")]
        public static extern int SetWindowLong(IntPtr hwnd, int nIndex, int dwNewLong);
        const int GWL_EXSTYLE = (-20);
        const int WS_EX_TOOLWINDOW = 0x00000080;

        /// <summary>
        /// Carries the target position, the step mode and the play state the host should apply.
        /// </summary>
        public delegate void MediaPlaySettingValueHandler(double videoTime, EPlaySpeed playSpeed, EVideoPlayType playType);
        public event MediaPlaySettingValueHandler MediaPlaySettingValueEvent;

        public EVideoPlayType PlaySettingType
        {
            get { return _playSettingType; }
            set
            {
                // Stop and Pause show the Play button; any other state shows Pause. Internal
                // changes to _playSettingType during a scrub bypass this setter, so the buttons
                // stay as they were.
                if (value == EVideoPlayType.Stop || value == EVideoPlayType.Pause)
                {
                    btnPlay.Visibility = System.Windows.Visibility.Visible;
                    btnPause.Visibility = System.Windows.Visibility.Hidden;
                }
                else
                {
                    btnPause.Visibility = System.Windows.Visibility.Visible;
                    btnPlay.Visibility = System.Windows.Visibility.Hidden;
                }
                _playSettingType = value;
            }
        }
        private EVideoPlayType _playSettingType;
        private System.Threading.Thread _foreBackWardThread;
    }
}
