/*
 * Tests saving, renaming, deleting and applying scene presets against a preset XML file kept in a
 * fresh temporary folder for each test instance. Each test saves the current view model settings
 * as a preset, then calls Reload so the preset key is taken from what was written to disk. The
 * applying tests then change the settings, open the file-backed device and apply the preset. They
 * check both the restored values and the commands written to the device.
 */
using Seeker.Configuration;
using Seeker.Views.MainViewMode;
using System.IO;
using System.Linq;
using Xunit;

namespace Seeker.Tests
{
    public class SceneConfigurationTests : TestDevice
    {
        /// <summary>
        /// Each test instance gets its own random folder, so presets left by one test never appear
        /// in another's preset file.
        /// </summary>
        private readonly string folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName())).FullName;

        public override void Dispose()
        {
            base.Dispose();
            // Deleting recursively also removes the preset XML file the test created inside the
            // folder.
            Directory.Delete(folder, true);
        }

        /// <summary>
        /// The static list is cleared before loading, so it holds only what is on disk.
        /// SingleOrDefault returns null when no preset is left and throws if more than one exists.
        /// </summary>
        private string Reload()
        {
            SceneConfiguration.SceneInfoList.Clear();
            SceneConfiguration.GetSceneInfolist();
            return SceneConfiguration.SceneInfoList.Keys.SingleOrDefault();
        }

        [Fact]
        public void PresetsAreSavedRenamedAndDeleted()
        {
            SceneConfiguration.PathUrl = Path.Combine(folder, "SceneConfig.xml");
            Reload();
            MainViewMode.GainValue = 12;
            SceneConfiguration.AddSceneConfig("Studio");

            string key = Reload();
            Assert.Equal("12", SceneConfiguration.SceneInfoList[key]["GainValue"].InnerText);
            Assert.True(SceneConfiguration.IsHaveSceneName("Studio"));
            // The name lookup is case-sensitive.
            Assert.False(SceneConfiguration.IsHaveSceneName("studio"));

            SceneConfiguration.ModifySceneName(key, "Live");
            Reload();
            Assert.Equal("Live", SceneConfiguration.SceneInfoList[key]["PresetName"].InnerText);

            SceneConfiguration.DeleteSceneConfig(key);
            Assert.Null(Reload());
        }

        [Fact]
        public void AppliedPresetRestoresSettingsAndCustomEq()
        {
            SceneConfiguration.PathUrl = Path.Combine(folder, "SceneConfig.xml");
            Reload();
            MainViewMode.DspMode = 1;
            MainViewMode.MixerValue = 25;
            var band = MainViewMode.Equalizer_s[3].EQFilter[6];
            band.Freq.Value = 15000;
            band.Gain.Value = -60;
            band.QValue.Value = 141;
            SceneConfiguration.AddSceneConfig("Voice");
            string key = Reload();

            MainViewMode.MixerValue = 5;
            band.Freq.Value = 100;
            band.Gain.Value = 0;
            band.QValue.Value = 250;
            // The device is opened only after setup, so Sent reports just the commands that
            // applying the preset wrote.
            OpenDevice();
            SceneConfiguration.DownLoadFile(key);

            Assert.Equal(25, MainViewMode.MixerValue);
            Assert.Equal(new[] { 15000, -60, 141 }, new[] { (int)band.Freq.Value, band.Gain.Value, band.QValue.Value });
            Assert.Contains("setBlock 00 25", Sent());
        }

        [Fact]
        public void AppliedPresetKeepsLimiterAndDuckerOff()
        {
            SceneConfiguration.PathUrl = Path.Combine(folder, "SceneConfig.xml");
            Reload();
            MainViewMode.DspMode = 1;
            MainViewMode.InitLimiter();
            MainViewMode.InitDucker();
            SceneConfiguration.AddSceneConfig("Quiet");
            string key = Reload();

            MainViewMode.LimiterThreshold = -12;
            MainViewMode.DuckerGain = 35;
            OpenDevice();
            SceneConfiguration.DownLoadFile(key);

            Assert.False(MainViewMode.LimByPass);
            Assert.False(MainViewMode.DuckerState);
            // Last is used because more than one command with this prefix may be written. The last
            // one sent decides the final state.
            Assert.Equal("setBlock 01 0", Sent().Last(c => c.StartsWith("setBlock 01 ")));
            Assert.Equal("setBlock 05 0", Sent().Last(c => c.StartsWith("setBlock 05 ")));
        }
    }
}
