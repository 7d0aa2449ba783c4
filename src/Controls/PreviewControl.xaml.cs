/*
 * Builds a fixed-size preview tile for one file in its constructor. It adds a picture chosen by
 * file type, then a name strip and a white label showing the file name, all appended to
 * StackPanelMain. Slides and videos get the shell's thumbnail, images load from the path itself,
 * and office files get a stock icon picked by extension. The tile keeps the path, name and type
 * for callers, and AfterFocusChange shows or hides a highlight overlay.
 */
namespace MainDialog.Controls
{
    using System;

    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media;
    using System.Windows.Media.Effects;
    using System.Windows.Media.Imaging;

    using Microsoft.WindowsAPICodePack.Shell;

    /// <summary>
    /// PreviewControl.xaml 的互動邏輯
    /// </summary>
    public partial class PreviewControl : UserControl
    {
        /// <summary>
        /// Ratio of the primary screen width to 1536, used to scale the panel size at the end of
        /// the constructor.
        /// </summary>
        private double sc;
        private Uri _source;
        private string _fileName;
        /// <summary>
        /// Only stored and returned here; callers assign and read it.
        /// </summary>
        private double _index;
        private EPlayingFileType _fileType;

        public Uri Source { get { return this._source; } }
        public string FileName { get { return this._fileName; } }
        public double Index
        {
            get { return this._index; }
            set { this._index = value; }
        }
        public EPlayingFileType FileType { get { return this._fileType; } }
        
        /// <summary>
        /// 指定檔案位置與類型(圖片型)，可初始化此控制項
        /// </summary>
        public PreviewControl(String filePath, EPlayingFileType fileType)
        {
            this.InitializeComponent();
            // The focus overlay is loaded once and stays hidden until AfterFocusChange(true) is
            // called.
            BitmapImage bit = new BitmapImage(new Uri("pack://application:,,,../Images/briveria_picture1_press.png"));
            ImageFocus.Source = bit;
            ImageFocus.Visibility = Visibility.Hidden;
            ImageFocus.Stretch = Stretch.Fill;
            // Takes the text after the last backslash, so "C:\docs\plan.ppt" gives "plan.ppt".
            // With no backslash, LastIndexOf returns -1 and the whole path is kept as the name.
            this._fileName = filePath.Substring(filePath.LastIndexOf("\\") + 1, filePath.Length - filePath.LastIndexOf("\\") - 1);

            if (fileType == EPlayingFileType.Slide || fileType == EPlayingFileType.Video)
            {
                Image slidePic = new Image();
                // Specify the file path.
                ShellFile shellFile = ShellFile.FromFilePath(filePath);
                // The shell thumbnail is a System.Drawing bitmap, converted to a WPF image source
                // by loadBitmap. The bitmap and shell file are disposed only after that result has
                // been assigned to the image.
                System.Drawing.Bitmap bitmap = shellFile.Thumbnail.ExtraLargeBitmap;
                slidePic.Source = FastCaptueImageManager.loadBitmap(bitmap);
                bitmap.Dispose();
                shellFile.Dispose();
                bitmap = null;
                this._source = new Uri(filePath, UriKind.RelativeOrAbsolute);
                slidePic.Height = 80;
                slidePic.Margin = new Thickness(5, 5, 5, 5);
                slidePic.Stretch = Stretch.Fill;
                this.StackPanelMain.Children.Add(slidePic);
            }
            else if (fileType == EPlayingFileType.Image)
            {
                Image image = new Image();
                this._source = new Uri(filePath, UriKind.RelativeOrAbsolute);
                image.Source = new BitmapImage(_source);
                image.Height = 80;
                image.Margin = new Thickness(5, 5, 5, 5);
                image.Stretch = Stretch.Fill;
                this.StackPanelMain.Children.Add(image);
            }
            else if (fileType == EPlayingFileType.Office)
            {
                // The suffix keeps its dot and is matched by substring, so ".docx" matches "doc"
                // and ".xlsx" matches "xls".
                String suffix = _fileName.Substring(_fileName.LastIndexOf("."));
                Image office = new Image();
                this._source = new Uri(filePath, UriKind.RelativeOrAbsolute);
                office.Height = 80;
                office.Margin = new Thickness(5, 5, 5, 5);
                if (suffix.Contains("doc"))
                {
                    office.Source = new BitmapImage(new Uri("pack://application:,,,../Images/briveria_doc_n.png"));
                }
                else if (suffix.Contains("ppt"))
                {
                    office.Source = new BitmapImage(new Uri("pack://application:,,,../Images/briveria_ppt_n.png"));
                }
                else if (suffix.Contains("xls"))
                {
                    office.Source = new BitmapImage(new Uri("pack://application:,,,../Images/briveria_xls_n.png"));
                }
                office.Stretch = Stretch.Fill;
                this.StackPanelMain.Children.Add(office);
            }


            // The name strip and label are appended after the preview picture, so they follow it
            // in the panel's child order.
            Image imageName = new Image();
            imageName.Source = new BitmapImage(new Uri("pack://application:,,,../Images/briveria_cover_filename_bg.png"));
            imageName.VerticalAlignment = VerticalAlignment.Bottom;
            imageName.Margin = new Thickness(5,0,5,5);
            StackPanelMain.Children.Add(imageName);

            Label fileNameLabel = new Label();
            fileNameLabel.HorizontalAlignment = HorizontalAlignment.Center;
            fileNameLabel.Content = this._fileName;
            fileNameLabel.Foreground = Brushes.White;
            fileNameLabel.VerticalAlignment = VerticalAlignment.Bottom;
            fileNameLabel.Margin = new Thickness(5, 0, 5, 5);
            this.StackPanelMain.Children.Add(fileNameLabel);

            this._fileType = fileType;

            // On a 1920-pixel-wide primary screen sc is 1.25, making the panel 111.25 high and
            // 167.5 wide; on a 1536-pixel screen it stays 89 by 134.
            sc = SystemParameters.PrimaryScreenWidth / 1536;

            StackPanelMain.Height = 89 * sc;
            StackPanelMain.Width = 134 * sc;
            
        }

        /// <summary>
        /// Called when this tile gains or loses focus. True shows the overlay loaded in the
        /// constructor; false hides it while keeping its layout space.
        /// </summary>
        public void AfterFocusChange(bool getFocus)
        {
            if (getFocus)
            {
                this.ImageFocus.Visibility = Visibility.Visible;
            }
            else
            {
                this.ImageFocus.Visibility = Visibility.Hidden;
            }
        }
    }
}
