/*
 * Sizes three cover tiles to the screen width, fills them with image or video previews, and tracks
 * which tile is highlighted as the chosen cover. SetAnimatedList loads tiles by list position, and
 * SetFocusAnimatedPath moves the highlight background and records the chosen path. Picking a file
 * for tile three goes through RunOpenFileDialog, loads a preview and then selects that tile. Every
 * focus change after the first calls back into the owning SettingDialog, so RootSettingDialog must
 * be set before then. The timer seconds and open-lid flag are only stored and read back.
 */
using Microsoft.WindowsAPICodePack.Shell;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace MainDialog.Controls
{
    /// <summary>
    /// AnimatedSettingContent.xaml 的互動邏輯
    /// </summary>
    public partial class AnimatedSettingContent : UserControl
    {
        /// <summary>
        /// 控制縮放比例
        /// </summary>
        private double sc;

        private SettingDialog _rootSettingDialog;

        private bool _openLidAnimated;

        private int _animatedTimerSec;

        private cls_lang m_lang = new cls_lang();

        private Button _focusButtom = null;

        private Grid _focusGrid;

        private string _focusPath;

        public SettingDialog RootSettingDialog
        {
            set
            {
                _rootSettingDialog = value;
            }
        }

        public AnimatedSettingContent()
        {
            InitializeComponent();

            CoverOptionsContent.Content = m_lang.m_lan_str.m_CoverOptions;

            // The design width of 1536 pixels gives a factor of 1. For example, a 1920-pixel-wide
            // primary screen gives sc = 1.25, so each tile becomes 356.25 by 87.5.
            sc = SystemParameters.PrimaryScreenWidth / 1536d;

            GridPreview.Margin = new Thickness(25 * sc, 0 * sc, 13 * sc, 0 * sc);
            CoverOptionsContent.FontSize = 16 * sc;

            // grid scale
            Cover1Grid.Height = 70 * sc;
            Cover1Grid.Width = 285 * sc;
            Cover2Grid.Height = 70 * sc;
            Cover2Grid.Width = 285 * sc;
            Cover3Grid.Height = 70 * sc;
            Cover3Grid.Width = 285 * sc;

            // image scale
            Cover1Image.Height = 70 * sc;
            Cover1Image.Width = 285 * sc;
            Cover2Image.Height = 70 * sc;
            Cover2Image.Width = 285 * sc;
            Cover3Image.Height = 70 * sc;
            Cover3Image.Width = 285 * sc;
        }

        public bool OpenLidAnimated
        {
            get
            {
                return _openLidAnimated;
            }
        }

        public int AnimatedTimerSec
        {
            get
            {
                return _animatedTimerSec;
            }
        }

        public string AnimatedPath
        {
            get
            {
                return _focusPath;
            }
        }

        public List<string> AnimatedPathList()
        {
            // The order matches the indices SetAnimatedList uses, so this list can be passed back
            // to it. A tile that was never loaded contributes whatever OriPath it already held.
            return new List<string> { Cover1Image.OriPath, Cover2Image.OriPath, Cover3Image.OriPath };
        }

        public void SetAnimatedTimerSec(int sec)
        {
            _animatedTimerSec = sec;
        }

        public void SetOpenLidAnimated(bool autoPlay)
        {
            _openLidAnimated = autoPlay;
        }

        public void SetAnimatedList(List<string> animatedList)
        {
            AnimatedImage img = null;
            // Index 0 maps to tile one and index 1 to tile two. Every index from 2 upward maps to
            // tile three, so with five entries the last valid one wins. Entries that are empty or
            // missing on disk are skipped, and that tile keeps its current content.
            for (int i=0; i< animatedList.Count; i++)
            {
                if (!string.IsNullOrEmpty(animatedList[i]) && System.IO.File.Exists(animatedList[i]))
                {
                    if (i == 0)
                    {
                        img = Cover1Image;
                    }
                    else if (i == 1)
                    {
                        img = Cover2Image;
                    }
                    else
                    {
                        img = Cover3Image;
                    }

                    // The file type only decides how the preview is built. A type that is neither
                    // image nor video leaves Source unchanged but still records OriPath.
                    EPlayingFileType contentType = StaticTools.GetFileType(animatedList[i]);

                    if (contentType == EPlayingFileType.Image)
                    {
                        img.Source = new BitmapImage(new Uri(animatedList[i]));
                    }
                    else if (contentType == EPlayingFileType.Video)
                    {
                        // Update image thumb node.
                        // Videos show the shell's extra-large thumbnail instead of a frame of
                        // their own.
                        ShellFile shellFile = ShellFile.FromFilePath(animatedList[i]);
                        System.Drawing.Bitmap fileThumb = shellFile.Thumbnail.ExtraLargeBitmap;
                        img.Source = FastCaptueImageManager.loadBitmap(fileThumb);
                        // Both the GDI bitmap and the shell file are disposed once loadBitmap has
                        // produced the WPF source.
                        fileThumb.Dispose();
                        shellFile.Dispose();
                    }

                    img.OriPath = animatedList[i];
                }
            }
        }

        public void SetFocusAnimatedPath(string focusPath)
        {
            bool bIsChange = false;

            // The tile that was focused before goes back to the normal background. Having had a
            // focus at all is what marks this call as a user change rather than the initial
            // selection.
            if (_focusGrid != null)
            {
                bIsChange = true;

                string uri = "pack://application:,,,../Images/settings_user selection_n.png";
                ImageBrush ib = new ImageBrush();
                Image img1 = new Image();
                img1.Source = new BitmapImage(new Uri(uri));
                ib.ImageSource = img1.Source;
                _focusGrid.Background = ib;
            }

            Grid newFocusGrid = null;
            // Tiles are matched by path. The first match wins if two tiles share a path, and any
            // path matching neither tile one nor tile two, including an unknown one, highlights
            // tile three.
            if (Cover1Image.OriPath == focusPath)
            {
                newFocusGrid = Cover1Grid;
            }
            else if (Cover2Image.OriPath == focusPath)
            {
                newFocusGrid = Cover2Grid;
            }
            else
            {
                newFocusGrid = Cover3Grid;
            }

            string uri2 = "pack://application:,,,../Images/settings_user selection_hl.png";
            ImageBrush ib2 = new ImageBrush();
            Image img2 = new Image();
            img2.Source = new BitmapImage(new Uri(uri2));
            ib2.ImageSource = img2.Source;
            newFocusGrid.Background = ib2;


            // The new focus is stored before the dialog is notified, so callbacks that read
            // AnimatedPath see the new path.
            _focusGrid = newFocusGrid;
            _focusPath = focusPath;

            if (bIsChange)
            {
                // The first call on a fresh control does not notify, because no tile was focused
                // yet. Every later call dereferences _rootSettingDialog.
                _rootSettingDialog.AfterChange();
                _rootSettingDialog.AnimatedCoverChangeFileCallBack();
            }

        }

        private void ButtonChangeTimeUserDefineClick(object sender, RoutedEventArgs e)
        {
        }

        private void openLidCBX_Click_1(object sender, System.Windows.RoutedEventArgs e)
        {
            // This only reports a change to the dialog. The stored flag changes only through
            // SetOpenLidAnimated.
            _rootSettingDialog.AfterChange();
        }

        private void CoverOptionsGrid_MouseDown_1(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            Grid selectedGrid = sender as Grid;
            // While tile three has no file, it acts as an add button and clicking it opens the
            // picker. If the picker is cancelled, nothing changes and no tile is selected.
            if (selectedGrid == Cover3Grid && string.IsNullOrEmpty(Cover3Image.OriPath))
            {
                string fileName = RunOpenFileDialog();

                if (!string.IsNullOrEmpty(fileName))
                {
                    EPlayingFileType contentType = StaticTools.GetFileType(fileName);

                    if (contentType == EPlayingFileType.Image)
                    {
                        Cover3Image.Source = new BitmapImage(new Uri(fileName));
                    }
                    else if (contentType == EPlayingFileType.Video)
                    {
                        // Update image thumb node.
                        ShellFile shellFile = ShellFile.FromFilePath(fileName);
                        System.Drawing.Bitmap fileThumb = shellFile.Thumbnail.ExtraLargeBitmap;
                        Cover3Image.Source = FastCaptueImageManager.loadBitmap(fileThumb);
                        fileThumb.Dispose();
                        shellFile.Dispose();
                    }

                    Cover3Image.OriPath = fileName;

                    SetFocusAnimatedPath(Cover3Image.OriPath);
                }
            }
            else if (selectedGrid == Cover1Grid)
            {
                SetFocusAnimatedPath(Cover1Image.OriPath);
            }
            else if (selectedGrid == Cover2Grid)
            {
                SetFocusAnimatedPath(Cover2Image.OriPath);
            }
            else
            {
                // This branch covers tile three once it holds a path, and any other sender.
                SetFocusAnimatedPath(Cover3Image.OriPath);
            }
        }

        private string RunOpenFileDialog()
        {
            string fileName = null;

            System.Windows.Forms.OpenFileDialog dialog = new System.Windows.Forms.OpenFileDialog();
            // The picker offers two filter groups, image and video. The method returns null when
            // the user does not confirm with OK.
            dialog.Filter = "Image|*.bmp;*.jpg;*.jpeg;*.png|Video|*.mp3;*.mpg;*.mpeg;*.avi;*.wmv;*.mp4;*.flv;*.mov";

            if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                fileName = dialog.FileName;
            }

            return fileName;
        }

        private void Cover3Btn_Click(object sender, RoutedEventArgs e)
        {
            // Unlike a tile click, this button opens the picker even when tile three already holds
            // a file, replacing it if a new one is chosen.
            Cover3Btn.Focus();

            string fileName = RunOpenFileDialog();

            if (!string.IsNullOrEmpty(fileName))
            {
                EPlayingFileType contentType = StaticTools.GetFileType(fileName);

                if (contentType == EPlayingFileType.Image)
                {
                    Cover3Image.Source = new BitmapImage(new Uri(fileName));
                }
                else if (contentType == EPlayingFileType.Video)
                {
                    // Update image thumb node.
                    ShellFile shellFile = ShellFile.FromFilePath(fileName);
                    System.Drawing.Bitmap fileThumb = shellFile.Thumbnail.ExtraLargeBitmap;
                    Cover3Image.Source = FastCaptueImageManager.loadBitmap(fileThumb);
                    fileThumb.Dispose();
                    shellFile.Dispose();
                }

                Cover3Image.OriPath = fileName;

                // Selecting the new file notifies the dialog only if some tile was already
                // focused.
                SetFocusAnimatedPath(Cover3Image.OriPath);
            }
        }
    }
}
