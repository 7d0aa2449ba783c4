/*
 * File kinds that decide how a tile plays, and the play state and speed of video commands.
 */
namespace MainDialog
{
    public enum EPlayingFileType
    {
        Unknown,
        Image,
        Video,
        Office,
        Slide
    }

    public enum EVideoPlayType
    {
        Play,
        Pause,
        Stop
    }

    public enum EPlaySpeed
    {
        Normal,
        Next,
        Previous,
        Scrolling
    }
}
