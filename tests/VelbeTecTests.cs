using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using Norrano.ConnectBot;
using Xunit;

namespace Tests
{
    public class VelbeTecTests
    {
        private static ConnectBotConfig ReadBackup(string folder)
        {
            using (var stream = File.OpenRead(Path.Combine(folder, "IxtelioCareBackup.xml")))
            {
                return (ConnectBotConfig)new XmlSerializer(typeof(ConnectBotConfig)).Deserialize(stream);
            }
        }

        [Fact]
        public void SaveThenRestoreBringsBackTheFlags()
        {
            var preferences = new ConnectBotPreferences();
            string temp = Support.NewFolder();
            var environment = new Dictionary<string, string> { { "TMPDIR", temp } };
            preferences.AcceptPrivacyPolicy(true);
            preferences.EnableUploadHardwareSummaryService(false);

            Assert.Contains("status: ok", Support.Run("VelbeTec.exe", "--SaveConfig", environment));
            ConnectBotConfig saved = ReadBackup(temp);
            Assert.Equal(1, saved.PrivacyPolicyAcceptanceStatus);
            Assert.Equal(0, saved.UploadHardwareSummaryServiceActivation);

            preferences.AcceptPrivacyPolicy(false);
            preferences.EnableUploadHardwareSummaryService(true);
            Assert.Contains("status: ok", Support.Run("VelbeTec.exe", "--RestoreConfig", environment));
            Assert.True(preferences.IsAcceptPrivacyPolicy());
            Assert.False(preferences.IsEnableUploadHardwareSummaryService());
        }

        [Fact]
        public void RefusesWithoutBackupOrArgument()
        {
            var environment = new Dictionary<string, string> { { "TMPDIR", Support.NewFolder() } };

            Assert.Contains("status: failed", Support.Run("VelbeTec.exe", "--RestoreConfig", environment));
            string output = Support.Run("VelbeTec.exe", "", environment);
            Assert.Contains("Command Argument is incorrect.", output);
            Assert.Contains("status: failed", output);
        }

        [Fact]
        public void RestoreTurnsOnOnlyExactlyOne()
        {
            var preferences = new ConnectBotPreferences();
            var backup = new ConnectBotConfig { PrivacyPolicyAcceptanceStatus = 2, UploadHardwareSummaryServiceActivation = 1 };
            using (var stream = File.Create(Path.Combine(Path.GetTempPath(), "IxtelioCareBackup.xml")))
            {
                new XmlSerializer(typeof(ConnectBotConfig)).Serialize(stream, backup);
            }

            Assert.True(preferences.RestoreConfig());
            Assert.False(preferences.IsAcceptPrivacyPolicy());
            Assert.True(preferences.IsEnableUploadHardwareSummaryService());
        }
    }
}
