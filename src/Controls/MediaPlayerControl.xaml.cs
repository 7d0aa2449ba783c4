/*
 * Hosts a media player user control whose constructor only loads its XAML-defined layout.
 */
using System.Windows.Controls;
using WMPControlLibrary;

namespace MainDialog.Controls
{
    /// <summary>
    /// MediaPlayerControl.xaml 的互動邏輯
    /// </summary>
    public partial class MediaPlayerControl : UserControl
    {
        public MediaPlayerControl()
        {
            InitializeComponent();
        }
    }
}
