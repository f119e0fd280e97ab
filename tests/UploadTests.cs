using System.Collections.Generic;
using Newtonsoft.Json;
using Norrano.ConnectBot;
using Norrano.ConnectBot.Computer;
using Norrano.ConnectBot.Net.FreeGeoIp;
using Norrano.ConnectBot.PelraRa;
using Xunit;

namespace Tests
{
    public class UploadTests
    {
        public UploadTests()
        {
            Support.StartServer();
        }

        [Fact]
        public void AltaVoUploadIsListedAndDeleted()
        {
            Support.Machine(new { Wmi = new { Win32_ComputerSystemProduct = AltaVoTests.Board("UUID-UP") } });
            new ConnectBotPreferences().AcceptPrivacyPolicy(true);

            string output = Support.Run("AltaVo.exe", "--UploadData");

            Assert.Contains("Upload successful", output);
            Assert.Contains("status: ok", output);
            var found = new List<ComputerSystemSummary>();
            Assert.True(new PelraRaWebRequest().GetData("UUID-UP", 1, 5, ref found));
            Assert.Equal("NX-1", Assert.Single(found).Motherboard.Model);
            DeleteUploadDataResult result;
            Assert.True(new PelraRaWebRequest().DeleteUploadData("UUID-UP", out result));
            Assert.True(result.HardwareDataIsUpdateOfExisting);
            Assert.False(result.SensorDataIsUpdateOfExisting);
            Assert.True(new PelraRaWebRequest().GetData("UUID-UP", 0, 0, ref found));
            Assert.Empty(found);
        }

        [Fact]
        public void AltaVoRefusesToUploadUntilThePolicyIsAccepted()
        {
            Support.Machine(new { Wmi = new { Win32_ComputerSystemProduct = AltaVoTests.Board("UUID-NO") } });
            new ConnectBotPreferences().AcceptPrivacyPolicy(false);

            string output = Support.Run("AltaVo.exe", "--UploadData");

            Assert.Contains("Privacy Statement is not accept by user.", output);
            Assert.Contains("status: failed", output);
        }

        [Fact]
        public void GalraRixUploadIsListed()
        {
            GalraRixTests.Machine("Running", "UUID-SENSOR");
            new ConnectBotPreferences().AcceptPrivacyPolicy(true);

            Assert.Contains("Upload successful", Support.Run("GalraRix.exe", "--UploadData"));

            var found = new List<HardwareMonitorSummary>();
            Assert.True(new PelraRaWebRequest().GetData("UUID-SENSOR", 0, 0, ref found));
            Assert.Equal(40, Assert.Single(found).CPU.Usage);
        }

        [Theory]
        [InlineData("U", 0UL, 0UL, "/hardwareData/find?UUID=U")]
        [InlineData("", 2UL, 0UL, "/hardwareData/find?days=2")]
        [InlineData(" ", 0UL, 3UL, "/hardwareData/find?limit=3")]
        [InlineData("U", 2UL, 3UL, "/hardwareData/find?UUID=U&days=2&limit=3")]
        public void QueryAddressJoinsTheGivenFilters(string uuid, ulong days, ulong limit, string expectedEnd)
        {
            Assert.EndsWith(expectedEnd, PelraRaLinks.GetUri4QueryHardwareInfo(uuid, days, limit));
        }

        [Fact]
        public void GeoIpCoordinatesKeepTheirFractions()
        {
            var response = JsonConvert.DeserializeObject<GeoIpResponse>("{\"ip\": \"203.0.113.10\", \"latitude\": 25.0478, \"longitude\": -121.5319}");

            Assert.Equal(25.0478, response.Latitude);
            Assert.Equal(-121.5319, response.Longitude);
        }
    }
}
