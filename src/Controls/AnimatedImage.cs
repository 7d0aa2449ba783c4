using System.Windows.Controls;

namespace MainDialog.Controls
{
    /// <summary>
    /// A cover slot's picture, with the file it shows.
    /// </summary>
    public class AnimatedImage : Image
    {
        public string OriPath { get; set; }
    }
}
