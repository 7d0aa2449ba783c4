using System.IO;

namespace MainDialog
{
    /// <summary>
    /// State shared by the windows, and the file type rule that decides how a file is played.
    /// </summary>
    public static class StaticTools
    {
        public static bool FullScreen = false;
        public static bool Moving = false;

        /// <summary>
        /// By extension, case-insensitive: the picture and video types of the cover file dialog,
        /// Word, Excel and PowerPoint documents, and PowerPoint shows (Slide).
        /// </summary>
        public static EPlayingFileType GetFileType(string path)
        {
            switch (Path.GetExtension(path).ToLowerInvariant())
            {
                case ".bmp":
                case ".jpg":
                case ".jpeg":
                case ".png":
                    return EPlayingFileType.Image;
                case ".mp3":
                case ".mpg":
                case ".mpeg":
                case ".avi":
                case ".wmv":
                case ".mp4":
                case ".flv":
                case ".mov":
                    return EPlayingFileType.Video;
                case ".doc":
                case ".docx":
                case ".xls":
                case ".xlsx":
                case ".ppt":
                case ".pptx":
                    return EPlayingFileType.Office;
                case ".pps":
                case ".ppsx":
                    return EPlayingFileType.Slide;
                default:
                    return EPlayingFileType.Unknown;
            }
        }
    }
}
