/*
 * Holds the slideshow autoplay setting: an on/off switch and a row of interval buttons for 1, 2,
 * 3, 5 and 10 seconds plus a user-defined one. SetAutoPlay, SetAutoSec and
 * ButtonChangeTimeUserDefineClick call one another to keep the switch images, the highlighted
 * button and _autoPlaySec in step. _focusButtom remembers the highlighted button so its plain
 * image can be restored. Calls made from code pass a null event and stay silent, while real clicks
 * also call AfterChange on the root SettingDialog, which must first be assigned through
 * RootSettingDialog.
 */
namespace MainDialog.Controls
{
    using System;
    using System.Windows;
    using System.Windows.Controls;

    using System.Windows.Media;
    using System.Windows.Media.Imaging;

    /// <summary>
    /// SlideShowContent.xaml 的互動邏輯
    /// </summary>
    public partial class SlideShowContent : UserControl
    {
        /// <summary>
        /// Primary screen width divided by 1536. At 1920 pixels it is 1.25, so each interval button
        /// becomes 121.25 square and the headings size 20.
        /// </summary>
        private double sc;
        private SettingDialog _rootSettingDialog;
        private bool _autoPlay;
        /// <summary>
        /// Seconds between slides; SetAutoPlay(false) resets it to 0, and SetAutoPlay(true) raises
        /// any value of 0 or less to 1.
        /// </summary>
        private int _autoPlaySec;
        /// <summary>
        /// The interval button now showing its highlighted image; null until the first selection.
        /// </summary>
        private Button _focusButtom;
        private int _tmpSec;

        public SettingDialog RootSettingDialog
        {
            set
            {
                this._rootSettingDialog = value;
            }
        }

        private cls_lang m_lang = new cls_lang();

        public bool AutoPlay
        {
            get { return this._autoPlay; }
        }

        public int AutoPlaySec
        {
            get { return this._autoPlaySec; }
        }

        public SlideShowContent()
        {
            this.InitializeComponent();

            AutoPlayContent.Content = m_lang.m_lan_str.m_AutoPlay;
            On.Content              = m_lang.m_lan_str.m_ON;
            Off.Content             = m_lang.m_lan_str.m_OFF;
            TransitionTimeContent.Content  = m_lang.m_lan_str.m_TransitionTime;


            sc = SystemParameters.PrimaryScreenWidth / 1536;

            AutoPlayContent.FontSize = 16 * sc;
            TransitionTimeContent.FontSize = 16 * sc;
            Off.FontSize = 14 * sc;
            On.FontSize = 14 * sc;

            ButtonChangeTimeUserDefine.Height = 97 * sc;
            ButtonChangeTimeUserDefine.Width  = 97 * sc;
            ButtonChangeTime1.Height = 97 * sc;
            ButtonChangeTime1.Width = 97 * sc;
            ButtonChangeTime2.Height = 97 * sc;
            ButtonChangeTime2.Width = 97 * sc;
            ButtonChangeTime3.Height = 97 * sc;
            ButtonChangeTime3.Width = 97 * sc;
            ButtonChangeTime5.Height = 97 * sc;
            ButtonChangeTime5.Width = 97 * sc;
            ButtonChangeTime10.Height = 97 * sc;
            ButtonChangeTime10.Width = 97 * sc;
        }
        /// <summary>
        /// 設定自動播放
        /// </summary>
        public void SetAutoPlay(bool autoPlay)
        {
            // Turning on with no interval goes through SetAutoSec(1), so 1 second is highlighted.
            // Turning off goes through SetAutoSec(0), whose default case highlights the
            // user-defined button. SetAutoSec stores the seconds before calling the handler, so
            // the handler's own SetAutoPlay(true) sees a positive value and does not recurse.
            this._autoPlay = autoPlay;

            if (this._autoPlay)
            {
                ImageAutoPlayBtn.HorizontalAlignment = HorizontalAlignment.Right;
                ImageAutoPlayOn.Visibility = Visibility.Visible;
                ImageAutoPlayOff.Visibility = Visibility.Collapsed;
                if (this._autoPlaySec <= 0)
                {
                    this.SetAutoSec(1);
                }
            }
            else
            {
                ImageAutoPlayBtn.HorizontalAlignment = HorizontalAlignment.Left;
                ImageAutoPlayOn.Visibility = Visibility.Collapsed;
                ImageAutoPlayOff.Visibility = Visibility.Visible;
                this.SetAutoSec(0);
            }
        }
        /// <summary>
        /// A real click on the switch flips the state, then tells the root dialog, so
        /// RootSettingDialog must be set before this runs.
        /// </summary>
        private void AutoPlayBtn_Click_1(Object sender, RoutedEventArgs e)
        {
            this.SetAutoPlay(!this._autoPlay);
            this._rootSettingDialog.AfterChange();
        }
        /// <summary>
        /// 啟動自動播放時，設定播放秒數
        /// </summary>
        public void SetAutoSec(int sec)
        {
            

            // Any value other than 1, 2, 3, 5 or 10, including 0 and negatives, maps to the
            // user-defined button. SetAutoSec(7) highlights it and keeps 7 as the interval,
            // because _tmpSec is 0 at that point.
            Button btn = null;
            switch (sec)
            { 
                case 1:
                    btn = this.ButtonChangeTime1;
                    break;
                case 2:
                    btn = this.ButtonChangeTime2;
                    break;
                case 3:
                    btn = this.ButtonChangeTime3;
                    break;
                case 5:
                    btn = this.ButtonChangeTime5;
                    break;
                case 10:
                    btn = this.ButtonChangeTime10;
                    break;
                default:
                    btn = this.ButtonChangeTimeUserDefine;
                    break;
            }
            // Stored before the handler runs; the preset branches then write the same value again,
            // and the user-defined branch keeps it unless _tmpSec is positive.
            this._autoPlaySec = sec;
            // A null event makes the handler skip AfterChange and, for the user-defined button,
            // leave autoplay as it is.
            this.ButtonChangeTimeUserDefineClick(btn, null);
        }
        /// <summary>
        /// 切換秒數點按事件
        /// </summary>
        private void ButtonChangeTimeUserDefineClick(Object sender, RoutedEventArgs e)
        {

            // Clicking 1 second with autoplay off runs nested: SetAutoPlay(true) sees 0 seconds
            // and calls SetAutoSec(1), which highlights 1 second and sets the focus. Back here the
            // same image and value are applied again, and AfterChange fires once, from this outer
            // call only.
            Button btn = sender as Button;
            // Puts the previously highlighted button back to its plain image before the new one is
            // highlighted.
            if (this._focusButtom != null)
            {
                String src2 = null;
                if (this._focusButtom == this.ButtonChangeTimeUserDefine)
                {
                    src2 = "pack://application:,,,../Images/settings_timed_userdefined.png";
                }
                else if (this._focusButtom == this.ButtonChangeTime1)
                {
                    src2 = "pack://application:,,,../Images/settings_timed_1sec.png";
                }
                else if (this._focusButtom == this.ButtonChangeTime2)
                {
                    src2 = "pack://application:,,,../Images/settings_timed_2sec.png";
                }
                else if (this._focusButtom == this.ButtonChangeTime3)
                {
                    src2 = "pack://application:,,,../Images/settings_timed_3sec.png";
                }
                else if (this._focusButtom == this.ButtonChangeTime5)
                {
                    src2 = "pack://application:,,,../Images/settings_timed_5sec.png";
                }
                else if (this._focusButtom == this.ButtonChangeTime10)
                {
                    src2 = "pack://application:,,,../Images/settings_timed_10sec.png";
                }

                ImageBrush imgb2 = new ImageBrush();
                Image img2 = new Image();
                img2.Source = new BitmapImage(new Uri(src2));
                imgb2.ImageSource = img2.Source;
                this._focusButtom.Background = imgb2;
            }

            String src = null;
            if (btn == this.ButtonChangeTimeUserDefine)
            {
                src = "pack://application:,,,../Images/settings_timed_userdefined_hl.png";
                if (this._tmpSec > 0)
                {
                    this._autoPlaySec = this._tmpSec;
                }

                // A real click here switches autoplay off, which through SetAutoSec(0) sets the
                // interval to 0 and highlights this button in a nested call.
                if (e != null)
                {
                    this.SetAutoPlay(false);
                }
                
            }
            else if (btn == this.ButtonChangeTime1)
            {
                this.SetAutoPlay(true);
                src = "pack://application:,,,../Images/settings_timed_1sec_hl.png";
                this._autoPlaySec = 1;
            }
            else if (btn == this.ButtonChangeTime2)
            {
                // Unlike the 1-second branch, these set the seconds before SetAutoPlay(true), so
                // it finds a positive value and does not call SetAutoSec.
                this._autoPlaySec = 2;
                this.SetAutoPlay(true);
                src = "pack://application:,,,../Images/settings_timed_2sec_hl.png";
            }
            else if (btn == this.ButtonChangeTime3)
            {
                this._autoPlaySec = 3;
                this.SetAutoPlay(true);
                src = "pack://application:,,,../Images/settings_timed_3sec_hl.png";
            }
            else if (btn == this.ButtonChangeTime5)
            {
                this._autoPlaySec = 5;
                this.SetAutoPlay(true);
                src = "pack://application:,,,../Images/settings_timed_5sec_hl.png";
            }
            else if (btn == this.ButtonChangeTime10)
            {
                this._autoPlaySec = 10;
                this.SetAutoPlay(true);
                src = "pack://application:,,,../Images/settings_timed_10sec_hl.png";
            }

            ImageBrush imgb = new ImageBrush();

            Image img = new Image();
            img.Source = new BitmapImage(new Uri(src));
            imgb.ImageSource = img.Source;
            btn.Background = imgb;

            // Remembered so the next selection can restore this button's plain image.
            this._focusButtom = btn;
            
            if (e != null)
            {
                this._rootSettingDialog.AfterChange();
            }
        }

        private void UserDefineSecWindow_UserDefineSecOKEvent(int result)
        {
            // Zero and negative results are ignored. _tmpSec holds the result only while the
            // handler runs, which stores it as the seconds. The handler gets a null e, so
            // autoplay is left as is and the root dialog is not notified.
            if (result > 0)
            {
                this._tmpSec = result;
                ButtonChangeTimeUserDefineClick(this.ButtonChangeTimeUserDefine, null);
                this._tmpSec = 0;
            }
        }

        private void UserDefineSecWindow_UserDefineSecCancelEvent()
        { 
            //do none
        }
    }
}
