/*
 * Writes small machine descriptions through Support.Machine and checks the values that the
 * hardware readers derive from them. The checks cover how a video controller's maker is chosen,
 * how the memory total is summed from the modules, and how monitor text is built from number
 * arrays. A last test checks that summaries and their response forms equal their own clones, and
 * that they stop being equal once a single device value differs.
 */
using System.Collections.Generic;
using GalraRix.Utilities;
using Newtonsoft.Json;
using Norrano.ConnectBot;
using Norrano.ConnectBot.Computer;
using Norrano.ConnectBot.Computer.Monitor;
using Norrano.ConnectBot.Computer.PhysicalMemory;
using Norrano.ConnectBot.Computer.Sensor;
using Norrano.ConnectBot.Computer.VideoController;
using Norrano.EnvironmentControl.Common.CoolingDevice.Fan;
using Norrano.EnvironmentControl.Common.HardwareMonitor;
using Xunit;

namespace Tests
{
    /// <summary>The rules that the hardware summary rests on, read from machine files.</summary>
    public class ComputerReaderTests
    {
        [Fact]
        public void VideoManufacturerComesFromAdapterCompatibilityOrVideoProcessor()
        {
            // Five controllers, one for each rule. AMD appears in AdapterCompatibility, Radeon
            // appears only in VideoProcessor, nvidia is written in lower case, GeForce appears
            // only in VideoProcessor, and the last names neither maker, which must give Unknown.
            Support.Machine(new
            {
                Wmi = new
                {
                    Win32_VideoController = new[]
                    {
                        new { AdapterCompatibility = "Advanced Micro Devices, AMD", VideoProcessor = "X" },
                        new { AdapterCompatibility = "Vendor", VideoProcessor = "AMD Radeon" },
                        new { AdapterCompatibility = "nvidia", VideoProcessor = "X" },
                        new { AdapterCompatibility = "Vendor", VideoProcessor = "GeForce GTX" },
                        new { AdapterCompatibility = "Intel", VideoProcessor = "UHD" },
                    },
                },
            });
            var controllers = new List<VideoControllerSummary>();

            new GraphicsCardManagement().Read(ref controllers);

            // The order of the expected makers must match the order of the controllers, so the
            // reader keeps them in that order.
            Assert.Equal(new[] { "AMD", "AMD", "NVIDIA", "NVIDIA", "Unknown" }, controllers.ConvertAll(c => c.Manufacturer));
        }

        [Fact]
        public void MemoryTotalIsTheModulesInMegabytesAndAvailableComesFromThePerformanceData()
        {
            Support.Machine(new
            {
                Wmi = new
                {
                    Win32_PhysicalMemory = new[] { new { Capacity = 8589934592 }, new { Capacity = 4294967296 } },
                    Win32_PerfFormattedData_PerfOS_Memory = new[] { new { AvailableMBytes = 5000 } },
                },
            });
            var memory = new MemoryPerformanceData();

            PhysicalMemoryResourceMonitor.Read(ref memory);

            // The module capacities are in bytes: 8589934592 and 4294967296 divided by 1048576 are
            // 8192 and 4096 MB, which add up to 12288.
            Assert.Equal(12288UL, memory.TotalMBytes);
            // The available memory is taken as it stands from the performance data, not worked out
            // from the modules.
            Assert.Equal(5000UL, memory.AvailableMBytes);
        }

        [Fact]
        public void MonitorTextComesFromTheUInt16Arrays()
        {
            Support.Machine(new
            {
                Wmi = new
                {
                    WmiMonitorID = new[]
                    {
                        new { ManufacturerName = new[] { 71, 83, 77, 0 }, SerialNumberID = new[] { 32, 49, 50, 0, 0 }, YearOfManufacture = 2022 },
                    },
                },
            });
            var monitors = new List<MonitorSummary>();

            new MonitorManagement().Read(ref monitors);

            // Each number is one character code, and the zeros end the text and are not kept.
            Assert.Equal("GSM", monitors[0].Manufacturer);
            // The serial has three codes before its zeros, and the expected "12" shows that the
            // leading code 32, a space, is trimmed away.
            Assert.Equal("12", monitors[0].SerialNumberID);
            // The year is written as a plain number and read back as an unsigned value.
            Assert.Equal(2022U, monitors[0].YearOfManufacture);
        }

        [Fact]
        public void SummariesEqualTheirClonesAndCopiesUntilADeviceDiffers()
        {
            // One device of each kind, so every list in the summary holds one item for Equals and
            // Clone to compare.
            Support.Machine(new
            {
                Wmi = new Dictionary<string, object>
                {
                    { "Win32_ComputerSystemProduct", AltaVoTests.Board("UUID-EQ") },
                    { "Win32_VideoController", new[] { new { Name = "V1", AdapterCompatibility = "NVIDIA" } } },
                    { "Win32_PhysicalMemory", new[] { new { Capacity = 4294967296 } } },
                    { "Win32_DiskDrive", new[] { new { Model = "D1", Size = 1000 } } },
                    { "Win32_NetworkAdapter", new[] { new { ProductName = "LAN", PhysicalAdapter = true } } },
                    { "Win32_Keyboard", new[] { new { Name = "K1" } } },
                    { "WmiMonitorID", new[] { new { UserFriendlyName = new[] { 80, 49 } } } },
                },
            });
            var summary = new ComputerSystemSummary();
            Assert.True(new ConnectBotBigDataManagement().Read(ref summary));
            // A JSON round trip turns the summary into the response type, so that type's own
            // Equals and Clone are checked on the same data.
            var response = JsonConvert.DeserializeObject<ComputerSystemSummaryResponse>(JsonConvert.SerializeObject(summary));
            var changed = (ComputerSystemSummary)summary.Clone();
            // Only the clone is changed, so the False assertion below holds only if the clone has
            // its own disk drive items; a shared item would change the summary too.
            changed.DiskDrives[0].Size = 2000;

            Assert.True(summary.Equals((ComputerSystemSummary)summary.Clone()));
            Assert.True(response.Equals((ComputerSystemSummaryResponse)response.Clone()));
            Assert.False(summary.Equals(changed));

            var sensors = new HardwareMonitoredDataCollection();
            // The sensor titles match the titles in the fan text, so the converter can pair the
            // SYS_FAN1 control with the PCH temperature input.
            sensors.Add(new HardwareMonitoredData { Type = SensorTypes.Fan, Title = "SYS_FAN1", Value = 700 });
            sensors.Add(new HardwareMonitoredData { Type = SensorTypes.Temperature, Title = "PCH", Value = 44 });
            var texts = new List<GenericFanText> { new GenericFanText { ControlTitle = "SYS_FAN1", TemperatureInputTitle = "PCH" } };
            var gpus = new List<GenericProcessorSensorData> { new GenericProcessorSensorData { Usage = 30 } };
            var monitored = new HardwareMonitorSummary();
            // The converter must report success for one fan config, one fan text and one GPU
            // reading at 30 percent usage.
            Assert.True(ConnectBotDataConverter.To("U", 7, new MemoryPerformanceData(), sensors, new List<SmartFanControlConfig> { new SmartFanControlConfig() }, texts, gpus, ref monitored));
            var monitoredResponse = JsonConvert.DeserializeObject<HardwareMonitorSummaryResponse>(JsonConvert.SerializeObject(monitored));
            var hotter = (HardwareMonitorSummary)monitored.Clone();
            // Only the first system fan's temperature is changed, in the clone alone, which must
            // be enough to make the two summaries unequal.
            hotter.SystemFan[0].Temperature.Value = 45;

            Assert.True(monitored.Equals((HardwareMonitorSummary)monitored.Clone()));
            Assert.True(monitoredResponse.Equals((HardwareMonitorSummaryResponse)monitoredResponse.Clone()));
            Assert.False(monitored.Equals(hotter));
        }
    }
}
