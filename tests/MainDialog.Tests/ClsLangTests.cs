using MainDialog;
using Xunit;

namespace MainDialog.Tests
{
    public class ClsLangTests
    {
        // Off Windows the language call fails, and every label falls back to English.
        [Fact]
        public void FailedLanguageCallGivesEnglishLabels()
        {
            cls_lan_string labels = new cls_lang().m_lan_str;

            Assert.Equal("Drop Files Here", labels.m_DropFileHere);
            Assert.Equal("Show Desktop", labels.m_ShowDesktop);
            Assert.Equal("Settings", labels.m_Settings);
            Assert.Equal("Cover Options", labels.m_CoverOptions);
        }
    }
}
