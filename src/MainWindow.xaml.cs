using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Windows;
using System.Windows.Threading;
using MainDialog.Controls;

namespace MainDialog
{
    /// <summary>
    /// MainWindow.xaml: the dropped files as tiles, the live picture of the target screen and the
    /// settings. Tiles play on the target screen through one MediaPlayWindow at a time.
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// The bounds, in pixels, of the target screen that MediaPlayWindow plays on.
        /// </summary>
        public class SlaveImageInfo
        {
            public int ExtendLeft;
            public int ExtendTop;
            public int ExtendWidth;
            public int ExtendHeight;
            public IntPtr DestTopWindow = CaptureWindowHelper.GetDesktopWindow();

            /// <summary>
            /// Reads the screens again, as MediaPlayWindow picks its screen; the primary screen
            /// where there is no such screen. True when the bounds changed or force is set.
            /// </summary>
            public bool ResetSlaveImageInfo(bool force)
            {
                string word = DisplayConfigHelper.CheckDevisMainDevice(0) ? Resource.STRING_TARGET_MONITOR : Resource.STRING_DISPLAY_MONITOR;
                System.Windows.Forms.Screen screen = Array.Find(System.Windows.Forms.Screen.AllScreens, x => x.DeviceName == word) ?? System.Windows.Forms.Screen.PrimaryScreen;
                System.Drawing.Rectangle bounds = screen.Bounds;
                bool changed = force || bounds != new System.Drawing.Rectangle(ExtendLeft, ExtendTop, ExtendWidth, ExtendHeight);
                ExtendLeft = bounds.Left;
                ExtendTop = bounds.Top;
                ExtendWidth = bounds.Width;
                ExtendHeight = bounds.Height;
                return changed;
            }
        }

        private static readonly string SettingPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "MainDialog", "Setting.json");
        private SettingManager _settingManager = SettingManager.Load(SettingPath);
        private SlaveImageInfo _slaveImageInfo = new SlaveImageInfo();
        private FastCaptueImageManager _captureManager;
        private MediaPlayWindow _mediaPlayWindow;
        private FullScreenWindow _fullScreenWindow;
        private PlaySettingControl _playSettingControl = new PlaySettingControl();
        private DispatcherTimer _positionTimer = new DispatcherTimer();
        private PreviewControl _focusTile;
        private EPlayingFileType _playingFileType;
        private double _widthPercent;
        private double _heightPercent;
        private cls_lang m_lang = new cls_lang();

        public MainWindow()
        {
            InitializeComponent();
            DropFileHere.Content = m_lang.m_lan_str.m_DropFileHere;
            btnShowDesktop.Content = m_lang.m_lan_str.m_ShowDesktop;
            btnSettings.Content = m_lang.m_lan_str.m_Settings;
            PoweredBy.Content = m_lang.m_lan_str.m_PoweredByBRIVERIA;

            // The primary screen's pixels per WPF unit, by which SystemParameters sizes become
            // capture pixels.
            _widthPercent = System.Windows.Forms.Screen.PrimaryScreen.Bounds.Width / SystemParameters.PrimaryScreenWidth;
            _heightPercent = System.Windows.Forms.Screen.PrimaryScreen.Bounds.Height / SystemParameters.PrimaryScreenHeight;
            _slaveImageInfo.ResetSlaveImageInfo(true);
            _captureManager = new FastCaptueImageManager(image_Show, _slaveImageInfo, Dispatcher, _widthPercent);
            IsVisibleChanged += delegate { _captureManager.PauseThread = !IsVisible; };

            settingDialog.MainSettingManager = _settingManager;
            settingDialog.SettingDialogCloseEvent += delegate { settingDialog.Visibility = Visibility.Collapsed; };
            settingDialog.SettingChangeEvent += settingDialog_SettingChangeEvent;
            settingDialog.AnimatedCoverChangeFileEvent += settingDialog_AnimatedCoverChangeFileEvent;

            _playSettingControl.WindowStyle = WindowStyle.None;
            _playSettingControl.ResizeMode = ResizeMode.NoResize;
            _playSettingControl.SizeToContent = SizeToContent.WidthAndHeight;
            _playSettingControl.MediaPlaySettingValueEvent += _playSettingControl_MediaPlaySettingValueEvent;
            _playSettingControl.btnPlay.Click += delegate { PlayPause(EVideoPlayType.Play); };
            _playSettingControl.btnPause.Click += delegate { PlayPause(EVideoPlayType.Pause); };
            _playSettingControl.btnFullScreen.Click += btnVideoFullScreen_Click;

            _positionTimer.Interval = TimeSpan.FromMilliseconds(500);
            _positionTimer.Tick += _positionTimer_Tick;
        }

        protected override void OnSourceInitialized(EventArgs e)
        {
            base.OnSourceInitialized(e);
            _playSettingControl.Owner = this;
        }

        protected override void OnClosing(CancelEventArgs e)
        {
            // Closed first, while the windows that its close events reach are still open.
            if (_mediaPlayWindow != null)
                _mediaPlayWindow.Close();
            base.OnClosing(e);
        }

        private void Window_Drop(object sender, DragEventArgs e)
        {
            string[] files = e.Data.GetData(DataFormats.FileDrop) as string[];
            if (files == null)
                return;
            foreach (string file in files)
            {
                EPlayingFileType fileType = StaticTools.GetFileType(file);
                if (fileType == EPlayingFileType.Unknown)
                    continue;
                PreviewControl tile = new PreviewControl(file, fileType);
                tile.MouseLeftButtonUp += delegate { PlayTile(tile); };
                tilePanel.Children.Add(tile);
            }
        }

        private void PlayTile(PreviewControl tile)
        {
            if (_focusTile != null)
                _focusTile.AfterFocusChange(false);
            tile.AfterFocusChange(true);
            _focusTile = tile;
            // MediaPlayWindow shows pictures and videos; Office files and slide shows open in the
            // program that Windows associates with them.
            if (tile.FileType == EPlayingFileType.Office || tile.FileType == EPlayingFileType.Slide)
                Process.Start(tile.Source.OriginalString);
            else
                PlayOnTarget(tile.Source, tile.FileType);
        }

        private void PlayOnTarget(Uri source, EPlayingFileType fileType)
        {
            if (_mediaPlayWindow == null)
            {
                _mediaPlayWindow = new MediaPlayWindow();
                _mediaPlayWindow.MediaPlayEndEvent += _mediaPlayWindow_MediaPlayEndEvent;
                _mediaPlayWindow.MediaPlayFinishLoadEvent += _mediaPlayWindow_MediaPlayFinishLoadEvent;
                _mediaPlayWindow.MediaPlayCloseEvent += delegate { _mediaPlayWindow = null; };
                _mediaPlayWindow.SetAutoPlaySecond(_settingManager.AutoPlaySec);
            }
            // Restarted by MediaPlayFinishLoadEvent when a video has loaded.
            _positionTimer.Stop();
            _playingFileType = fileType;
            _playSettingControl.ReloadPlaySetting(fileType);
            _mediaPlayWindow.MediaItemCallBack(source, _slaveImageInfo);
            SetVideoPlaySettingControlPos();
            UpdateMirror();
        }

        /// <summary>
        /// true: the picture's time is up or the video has ended; the next tile plays when auto
        /// play is on. false: playing stopped.
        /// </summary>
        void _mediaPlayWindow_MediaPlayEndEvent(bool playNextOne)
        {
            if (!playNextOne)
            {
                _playingFileType = EPlayingFileType.Unknown;
                _positionTimer.Stop();
                SetVideoPlaySettingControlPos();
            }
            else if (_settingManager.AutoPlay && tilePanel.Children.Count > 0)
            {
                // After the last tile, the first.
                int next = (tilePanel.Children.IndexOf(_focusTile) + 1) % tilePanel.Children.Count;
                PlayTile((PreviewControl)tilePanel.Children[next]);
            }
        }

        void _mediaPlayWindow_MediaPlayFinishLoadEvent(double videoTime)
        {
            _playSettingControl.SetEnd(videoTime);
            _playSettingControl.PlaySettingType = EVideoPlayType.Play;
            SetVideoPlaySettingControlPos();
            _positionTimer.Start();
        }

        void _positionTimer_Tick(object sender, EventArgs e)
        {
            // Only while playing: a change made on the slider pauses the video until its seek is
            // sent, and must not be moved back meanwhile.
            if (_mediaPlayWindow == null || _playSettingControl.PlaySettingType != EVideoPlayType.Play)
                return;
            _playSettingControl.OuterChangeValue = true;
            _playSettingControl.SetValue(_mediaPlayWindow.GetValue());
            _playSettingControl.OuterChangeValue = false;
        }

        void _playSettingControl_MediaPlaySettingValueEvent(double videoTime, EPlaySpeed playSpeed, EVideoPlayType playType)
        {
            if (_mediaPlayWindow != null)
                _mediaPlayWindow.SetValue(videoTime, playSpeed, playType);
        }

        private void PlayPause(EVideoPlayType playType)
        {
            _playSettingControl.PlaySettingType = playType;
            if (_mediaPlayWindow != null)
                _mediaPlayWindow.PlayPause_Click(playType);
        }

        private void btnVideoFullScreen_Click(object sender, RoutedEventArgs e)
        {
            // ToggleFullScreen applies the flag as it stands, so it is flipped first.
            StaticTools.FullScreen = !StaticTools.FullScreen;
            if (_mediaPlayWindow != null)
                _mediaPlayWindow.ToggleFullScreen();
        }

        /// <summary>
        /// Puts the play setting bar over the bottom edge of the live picture while the target
        /// screen shows a video, and hides it otherwise.
        /// </summary>
        public void SetVideoPlaySettingControlPos()
        {
            if (_playingFileType != EPlayingFileType.Video || !IsVisible)
            {
                _playSettingControl.Hide();
                return;
            }
            _playSettingControl.Show();
            // PointToScreen gives pixels; Left and Top are in WPF units.
            Point bottomLeft = image_Show.PointToScreen(new Point(0, image_Show.ActualHeight));
            _playSettingControl.Left = bottomLeft.X / _widthPercent + (image_Show.ActualWidth - _playSettingControl.ActualWidth) / 2;
            _playSettingControl.Top = bottomLeft.Y / _heightPercent - _playSettingControl.ActualHeight;
        }

        /// <summary>
        /// The open mirror shows a video through the DWM thumbnail of the MediaPlayWindow, and
        /// anything else through its own capture.
        /// </summary>
        private void UpdateMirror()
        {
            if (_fullScreenWindow == null || !_fullScreenWindow.IsVisible)
                return;
            if (_playingFileType == EPlayingFileType.Video)
                _fullScreenWindow.SetThumbnail(_mediaPlayWindow);
            else
                _fullScreenWindow.ReleaseThumbnail();
        }

        private void btnMirror_Click(object sender, RoutedEventArgs e)
        {
            if (_fullScreenWindow == null)
            {
                _fullScreenWindow = new FullScreenWindow(_heightPercent, _widthPercent);
                _fullScreenWindow.Parent = this;
                _fullScreenWindow.WindowStyle = WindowStyle.None;
            }
            _fullScreenWindow.Start();
            _fullScreenWindow.Show();
            _fullScreenWindow.WindowState = WindowState.Maximized;
            Hide();
            SetVideoPlaySettingControlPos();
            UpdateMirror();
        }

        private void btnSettings_Click(object sender, RoutedEventArgs e)
        {
            settingDialog.Visibility = Visibility.Visible;
        }

        void settingDialog_SettingChangeEvent()
        {
            _settingManager.Save(SettingPath);
            if (_mediaPlayWindow != null)
                _mediaPlayWindow.SetAutoPlaySecond(_settingManager.AutoPlaySec);
        }

        void settingDialog_AnimatedCoverChangeFileEvent()
        {
            string path = _settingManager.AnimatedPath;
            if (!string.IsNullOrEmpty(path))
                PlayOnTarget(new Uri(path), StaticTools.GetFileType(path));
        }

        private void btnShowDesktop_Click(object sender, RoutedEventArgs e)
        {
            GSensorKeyboardEventHelper.do_window_plus_D();
        }
    }
}
