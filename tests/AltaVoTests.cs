using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Tests
{
    public class AltaVoTests
    {
        /// <summary>
        /// Builds the single Win32_ComputerSystemProduct instance whose UUID becomes the summary's
        /// Motherboard UUID.
        /// </summary>
        public static object Board(string uuid)
        {
            return new[] { new { Name = "NX-1", Vendor = "Norrano", UUID = uuid } };
        }

        [Fact]
        public void ExportWritesTheMachineSummary()
        {
            string machine = Support.Machine(new
            {
                Wmi = new Dictionary<string, object>
                {
                    { "Win32_ComputerSystemProduct", Board("UUID-A") },
                    { "Win32_BIOS", new[] { new { Manufacturer = "AMI", SMBIOSBIOSVersion = "F2" } } },
                    { "Win32_VideoController", new[] { new { Name = "V1", AdapterCompatibility = "NVIDIA", VideoProcessor = "X" } } },
                    { "Win32_NetworkAdapter", new[] { new { ProductName = "LAN", PhysicalAdapter = true }, new { ProductName = "Miniport", PhysicalAdapter = false } } },
                    { "Win32_Keyboard", new[] { new { Name = "K1" } } },
                    { "Win32_PointingDevice", new[] { new { Name = "M1" } } },
                    { "WmiMonitorID", new[] { new { UserFriendlyName = new[] { 80, 49, 0, 0 } } } },
                },
            });
            string file = Path.Combine(Support.NewFolder(), "summary.json");

            string output = Support.Run("AltaVo.exe", "--OutputFile " + file, new Dictionary<string, string> { { "NORRANO_MACHINE", machine } });

            Assert.Contains("status: ok", output);
            JObject summary = JObject.Parse(File.ReadAllText(file));
            Assert.Equal("UUID-A", (string)summary["Motherboard"]["UUID"]);
            Assert.Equal("F2", (string)summary["BIOS"]["Version"]);
            Assert.Equal("NVIDIA", (string)summary["VideoControllers"][0]["Manufacturer"]);
            Assert.Equal(new[] { "LAN" }, summary["NetworkAdapters"].Select(a => (string)a["Name"]));
            // Keyboard and Mouse come from Win32_Keyboard and Win32_PointingDevice, and the
            // assertion expects that order.
            Assert.Equal(new[] { "Keyboard", "Mouse" }, summary["InputDevices"].Select(d => (string)d["Type"]));
            Assert.Equal("P1", (string)summary["Monitors"][0]["UserFriendlyName"]);
        }

        [Fact]
        public void RefusesWithoutBoardUuidOrArgument()
        {
            // BIOS data is present but Win32_ComputerSystemProduct is not, so the machine has no
            // board UUID to report.
            string machine = Support.Machine(new { Wmi = new Dictionary<string, object> { { "Win32_BIOS", new[] { new { Manufacturer = "AMI" } } } } });
            string file = Path.Combine(Support.NewFolder(), "summary.json");
            var environment = new Dictionary<string, string> { { "NORRANO_MACHINE", machine } };

            Assert.Contains("status: failed", Support.Run("AltaVo.exe", "--OutputFile " + file, environment));
            // A failed run must leave no summary file behind, not even an empty one.
            Assert.False(File.Exists(file));
            // An empty argument string, which lacks --OutputFile, gives the argument error.
            Assert.Contains("Command Argument is incorrect.", Support.Run("AltaVo.exe", "", environment));
        }
    }
}
