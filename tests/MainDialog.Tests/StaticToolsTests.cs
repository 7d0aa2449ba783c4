/*
 * Checks that StaticTools.GetFileType picks a file's type by its extension in any letter case, and
 * that an unlisted extension or a path with none gives Unknown.
 */
using MainDialog;
using Xunit;

namespace MainDialog.Tests
{
    public class StaticToolsTests
    {
        // A dropped file becomes a tile of this type; Unknown files are left out.
        [Theory]
        [InlineData(@"C:\pictures\Beach.JPG", EPlayingFileType.Image)]
        [InlineData(@"C:\videos\clip.Mp4", EPlayingFileType.Video)]
        [InlineData(@"C:\docs\report.docx", EPlayingFileType.Office)]
        [InlineData(@"C:\docs\talk.PPSX", EPlayingFileType.Slide)]
        [InlineData(@"C:\docs\notes.txt", EPlayingFileType.Unknown)]
        [InlineData(@"C:\docs\folder", EPlayingFileType.Unknown)]
        public void GetFileTypeGoesByExtensionWhateverItsCase(string path, EPlayingFileType expected)
        {
            // Each InlineData row runs as a separate test case.
            Assert.Equal(expected, StaticTools.GetFileType(path));
        }
    }
}
