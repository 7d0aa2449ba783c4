/*
 * A WPF settings panel with two tabs, slide show and animated cover, each backed by a child
 * content control. Assigning MainSettingManager pushes the stored values into both children.
 * AfterChange pulls values back from the children into the manager and raises SettingChangeEvent,
 * so the manager must be assigned before AfterChange runs. Cancel reloads the children from the
 * manager, while Save only raises the close event. Sizes, fonts and margins are scaled by the
 * primary screen width relative to 1536 pixels.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace MainDialog.Controls
{
    /// <summary>
    /// SettingDialog.xaml 的互動邏輯
    /// </summary>
    public partial class SettingDialog : UserControl
    {
        //改變設定事件
        public delegate void SettingChangeHandler();
        /// <summary>
        /// Raised after AfterChange has copied every value into the manager, and after cancel has
        /// restored the children.
        /// </summary>
        public event SettingChangeHandler SettingChangeEvent;
        // SettingDialog 關閉事件
        public delegate void SettingDialogCloseHandler();
        public event SettingDialogCloseHandler SettingDialogCloseEvent;
        public delegate void AnimatedCoverChangeFileHandler();
        /// <summary>
        /// Raised only through AnimatedCoverChangeFileCallBack, which null-checks it, so raising it
        /// with no subscribers does nothing.
        /// </summary>
        public event AnimatedCoverChangeFileHandler AnimatedCoverChangeFileEvent;

        //目前設定
        private SettingManager _mainSettingManager;
        /// <summary>
        /// Scale factor taken from a 1536-pixel-wide design; for example, a 1920-pixel screen gives
        /// 1.25, so the 370 title width becomes 462.5.
        /// </summary>
        private double sc;
        private int WSliderShowTBK;
        private int WAnimatedCoverTBK;
        public SettingManager MainSettingManager
        {
            // Write-only: assigning a manager immediately reloads both children from it through
            // InitialSetting.
            set
            {
                _mainSettingManager = value;
                InitialSetting();
            }
        }
        private cls_lang m_lang = new cls_lang();
        public SettingDialog()
        {
            InitializeComponent();
            SlideShowContentControl.RootSettingDialog = this;
            // Called with null arguments to select the slide show tab at start; the handler never
            // reads them. It must run after InitializeComponent, because it touches named
            // elements.
            SliderShow_MouseDown_1(null, null);
            AnimatedSettingContentControl.RootSettingDialog = this;

            SettingTitle.Content = m_lang.m_lan_str.m_Settings;
            SliderShowTBK.Text = m_lang.m_lan_str.m_SlideShow;
            AnimatedCoverTBK.Text = m_lang.m_lan_str.m_AnimatedCover;


            SliderShowTBK.Loaded += SliderShowTBK_Loaded;


            // Every size below is a design value multiplied by sc.
            sc = SystemParameters.PrimaryScreenWidth / 1536;
            GTitle.Height = 43.7 * sc;
            GTitle.Width = 370 * sc;
            GTitle.Margin = new Thickness(0 * sc, 10 * sc, 0 * sc, 17 * sc);
            GTitle2.Height = 40 * sc;
            GTitle2.Width = 370 * sc;

            //XAML const
            SettingTitleBtn.Height = 28 * sc;
            SettingTitleBtn.Width = 28 * sc;
            SettingTitleBtn.Margin = new Thickness(25 * sc, 0 * sc, 0 * sc, 0 * sc);
            SettingTitle.FontSize = 30 * sc;
            SettingTitle.Height = 48 * sc;
            SettingTitle.Margin = new Thickness(60 * sc, -5 * sc, 0 * sc, 0 * sc);

            SliderShowTBK.FontSize = 18 * sc;
            SliderShowTBK.Height = 23 * sc;
            // this.Width / 4 * 2 is half the control's own Width, which is then scaled again by
            // sc.
            SliderShowTBK.Margin = new Thickness(0, 0 * sc, this.Width / 4 * 2 * sc, 0 * sc);

            AnimatedCoverTBK.FontSize = 18 * sc;
            AnimatedCoverTBK.Height = 23 * sc;
            AnimatedCoverTBK.Margin = new Thickness(this.Width / 4 * 2 * sc, 0 * sc, 0 * sc, 0 * sc);

            GTitle3.Margin = new Thickness(0 * sc, 30 * sc, 0 * sc, 0 * sc);
            SlideShowContentControl.Height = 385 * sc;
            SlideShowContentControl.Width = 300 * sc;
            SlideShowContentControl.Margin = new Thickness(25 * sc, 0 * sc, 0 * sc, 0 * sc);

            AnimatedSettingContentControl.Width = 355 * sc;
        }

        public void AnimatedCoverChangeFileCallBack()
        {
            if (AnimatedCoverChangeFileEvent != null)
                AnimatedCoverChangeFileEvent();
        }

        public void SliderShowTBK_Loaded(object sender, RoutedEventArgs e)
        {

            // Records the text block's Width after it loads, truncated to an int.
            WSliderShowTBK = (int)SliderShowTBK.Width;
        }
        //由目前時面的設定轉換為 MainSettingManager 儲存到設定檔的格式
        public void AfterChange()
        {
            // Copies the child values into the manager's storage fields.
            _mainSettingManager.AutoPlaySec = SlideShowContentControl.AutoPlaySec;
            _mainSettingManager.AutoPlay = SlideShowContentControl.AutoPlay;
            _mainSettingManager.AnimatedSecond = AnimatedSettingContentControl.AnimatedTimerSec;
            _mainSettingManager.OpenLidAnimated = AnimatedSettingContentControl.OpenLidAnimated;
            // The list is cleared before it is refilled, so the manager holds exactly the child's
            // entries and no leftovers from an earlier call.
            _mainSettingManager.AnimatedPathList.Clear();
            _mainSettingManager.AnimatedPathList.AddRange(AnimatedSettingContentControl.AnimatedPathList());
            _mainSettingManager.AnimatedPath = AnimatedSettingContentControl.AnimatedPath;

            // Raised only after every field is copied, so handlers see a complete set.
            if (SettingChangeEvent != null)
                SettingChangeEvent();
        }

        //按下取消時，回復上次設定
        public void InitialSetting()
        {
            // Reverts both children to the manager's stored values; the path list is loaded before
            // the focused path is set.
            SlideShowContentControl.SetAutoSec(_mainSettingManager.AutoPlaySec);
            SlideShowContentControl.SetAutoPlay(_mainSettingManager.AutoPlay);
            AnimatedSettingContentControl.SetAnimatedTimerSec(_mainSettingManager.AnimatedSecond);
            AnimatedSettingContentControl.SetOpenLidAnimated(_mainSettingManager.OpenLidAnimated);
            AnimatedSettingContentControl.SetAnimatedList(_mainSettingManager.AnimatedPathList);
            AnimatedSettingContentControl.SetFocusAnimatedPath(_mainSettingManager.AnimatedPath);
        }


        /// <summary>
        /// Closing does not copy values; they reach the manager only through AfterChange.
        /// </summary>
        void btnSave_Click_1(object sender, RoutedEventArgs e)
        {
            // 關閉 Setting 對話窗
            if (SettingDialogCloseEvent != null)
                SettingDialogCloseEvent();
        }

        void btnCancel_Click_1(object sender, RoutedEventArgs e)
        {
            // 回復取消前設定
            InitialSetting();

            // The manager itself is unchanged here; only the children were reverted, and listeners
            // are told to re-read.
            if (SettingChangeEvent != null)
                SettingChangeEvent();
        }

        private void SliderShow_MouseDown_1(object sender, MouseButtonEventArgs e)
        {
            AnimatedCoverTBK.Foreground = Brushes.Black;
            // The active tab's text gets RGB(0, 135, 198) and the other turns black; Hidden keeps
            // the unused panel's layout space.
            SliderShowTBK.Foreground = new SolidColorBrush(Color.FromRgb(0, 135, 198));
            SlideShowContentControl.Visibility = Visibility.Visible;
            AnimatedSettingContentControl.Visibility = Visibility.Hidden;
        }
        private void AnimatedCover_MouseDown_1(object sender, MouseButtonEventArgs e)
        {
            SliderShowTBK.Foreground = Brushes.Black;
            AnimatedCoverTBK.Foreground = new SolidColorBrush(Color.FromRgb(0, 135, 198));
            SlideShowContentControl.Visibility = Visibility.Hidden;
            AnimatedSettingContentControl.Visibility = Visibility.Visible;
        }

    }
}
