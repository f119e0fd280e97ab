using System.Collections.Generic;
using Norrano.ConnectBot.Computer.Monitor;
using Norrano.ConnectBot.Computer.PhysicalMemory;
using Norrano.ConnectBot.Computer.VideoController;
using Xunit;

namespace Tests
{
    /// <summary>The rules that the hardware summary rests on, read from machine files.</summary>
    public class ComputerReaderTests
    {
        [Fact]
        public void VideoManufacturerComesFromAdapterCompatibilityOrVideoProcessor()
        {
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

            Assert.Equal(12288UL, memory.TotalMBytes);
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

            Assert.Equal("GSM", monitors[0].Manufacturer);
            Assert.Equal("12", monitors[0].SerialNumberID);
            Assert.Equal(2022U, monitors[0].YearOfManufacture);
        }
    }
}
