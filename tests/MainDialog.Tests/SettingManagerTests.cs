/*
 * Checks that SettingManager keeps its values through a save and a load of a JSON file, and that
 * loading from a path with no file gives default values. xUnit makes a new instance for each test
 * and calls Dispose after it, so each test gets its own folder name under the temp directory,
 * built from a fresh Guid.
 */
using System;
using System.IO;
using MainDialog;
using Xunit;

namespace MainDialog.Tests
{
    public class SettingManagerTests : IDisposable
    {
        private readonly string _folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());

        public void Dispose()
        {
            // The missing-file test never writes anything, so its folder may not exist, and
            // Directory.Delete throws on a missing folder.
            if (Directory.Exists(_folder))
                Directory.Delete(_folder, true);
        }

        [Fact]
        public void SavedSettingsLoadAgain()
        {
            string path = Path.Combine(_folder, "Setting.json");
            SettingManager saved = new SettingManager();
            saved.AutoPlay = true;
            saved.AutoPlaySec = 5;
            saved.AnimatedSecond = 3;
            saved.OpenLidAnimated = true;
            saved.AnimatedPath = @"C:\covers\b.mp4";
            // The null entry checks that a null in the list comes back as null in its place rather
            // than being dropped.
            saved.AnimatedPathList.AddRange(new[] { @"C:\covers\a.png", @"C:\covers\b.mp4", null });
            saved.Save(path);

            SettingManager loaded = SettingManager.Load(path);

            Assert.True(loaded.AutoPlay);
            Assert.Equal(5, loaded.AutoPlaySec);
            Assert.Equal(3, loaded.AnimatedSecond);
            Assert.True(loaded.OpenLidAnimated);
            Assert.Equal(@"C:\covers\b.mp4", loaded.AnimatedPath);
            Assert.Equal(new[] { @"C:\covers\a.png", @"C:\covers\b.mp4", null }, loaded.AnimatedPathList);
        }

        [Fact]
        public void MissingFileGivesTheDefaults()
        {
            SettingManager loaded = SettingManager.Load(Path.Combine(_folder, "none.json"));

            Assert.False(loaded.AutoPlay);
            Assert.Equal(0, loaded.AutoPlaySec);
            Assert.Null(loaded.AnimatedPath);
            // SettingDialog.AfterChange clears and refills this list, so it is never null.
            Assert.Empty(loaded.AnimatedPathList);
        }
    }
}
