using System.Collections.Generic;
using System.IO;
using System.Linq;
using GalraRix.Utilities;
using Newtonsoft.Json.Linq;
using Norrano.ConnectBot.Computer;
using Norrano.ConnectBot.Computer.PhysicalMemory;
using Norrano.ConnectBot.Computer.Sensor;
using Norrano.EnvironmentControl.Common.CoolingDevice.Fan;
using Norrano.EnvironmentControl.Common.HardwareMonitor;
using Xunit;

namespace Tests
{
    public class GalraRixTests
    {
        /// <summary>A machine with the engine in the given state; its board UUID is UUID-HW.</summary>
        public static string Machine(string engine, string uuid = "UUID-HW")
        {
            return Support.Machine(new
            {
                Wmi = new
                {
                    Win32_ComputerSystemProduct = AltaVoTests.Board(uuid),
                    Win32_Processor = new[] { new { LoadPercentage = 40 } },
                    Win32_PhysicalMemory = new[] { new { Capacity = 4294967296 } },
                    Win32_PerfFormattedData_PerfOS_Memory = new[] { new { AvailableMBytes = 1000 } },
                },
                EasyTuneEngine = engine,
                Sensors = new[]
                {
                    new { Type = "Fan", Title = "CPU", Value = 1500 },
                    new { Type = "Temperature", Title = "CPU", Value = 55 },
                    new { Type = "Fan", Title = "SYS_FAN1", Value = 900 },
                    new { Type = "Temperature", Title = "System 1", Value = 33 },
                },
                FanControls = new[] { new { Title = "CPU", TemperatureInput = 0 }, new { Title = "SYS_FAN1", TemperatureInput = 1 } },
                TemperatureInputs = new[] { "CPU", "System 1" },
                AmdGpus = new[] { new { FanSpeed = 1100, Temperature = 50, Activity = 10 } },
                NvidiaGpus = new[] { new { FanSpeed = 1600, Temperature = 60, Activity = 30 } },
            });
        }

        [Fact]
        public void ExportWritesTheSensorSummary()
        {
            string machine = Machine("Running");
            string file = Path.Combine(Support.NewFolder(), "hw.json");

            string output = Support.Run("GalraRix.exe", "--OutputFile " + file, new Dictionary<string, string> { { "NORRANO_MACHINE", machine } });

            Assert.Contains("status: ok", output);
            JObject summary = JObject.Parse(File.ReadAllText(file));
            Assert.Equal("UUID-HW", (string)summary["UUID"]);
            Assert.Equal(new[] { 40, 55, 1500 }, new[] { "Usage", "Temperature", "FanSpeed" }.Select(name => (int)summary["CPU"][name]));
            Assert.Equal(new[] { 4096, 1000 }, new[] { "TotalMBytes", "AvailableMBytes" }.Select(name => (int)summary["Memory"][name]));
            Assert.Equal(new[] { 30, 10 }, summary["VideoControllers"].Select(gpu => (int)gpu["Usage"]));
            JToken fan = Assert.Single(summary["SystemFan"]);
            Assert.Equal("SYS_FAN1", (string)fan["Name"]);
            Assert.Equal(900, (int)fan["Value"]);
            Assert.Equal(33, (int)fan["Temperature"]["Value"]);
        }

        [Fact]
        public void RefusesWithoutRunningEngineOrBoardUuid()
        {
            var cases = new Dictionary<string, string>
            {
                { Machine(null), "EasyTune Engine Service is not install." },
                { Machine("Stopped"), "EasyTune Engine Service is not Running(Status = ServiceControllerStatus.Stopped)" },
                { Machine("Running", null), "Motherboard UUID is empty." },
            };

            foreach (var pair in cases)
            {
                string output = Support.Run("GalraRix.exe", "--OutputFile hw.json", new Dictionary<string, string> { { "NORRANO_MACHINE", pair.Key } });
                Assert.Contains(pair.Value, output);
                Assert.Contains("status: failed", output);
            }
        }

        [Fact]
        public void ConverterMatchesEachFanControlToItsSensors()
        {
            var sensors = new HardwareMonitoredDataCollection();
            sensors.Add(new HardwareMonitoredData { Type = SensorTypes.Temperature, Title = "CPU", Value = 51.6f });
            sensors.Add(new HardwareMonitoredData { Type = SensorTypes.Fan, Title = "CPU", Value = 1400 });
            sensors.Add(new HardwareMonitoredData { Type = SensorTypes.Fan, Title = "SYS_FAN2", Value = 700 });
            sensors.Add(new HardwareMonitoredData { Type = SensorTypes.Temperature, Title = "PCH", Value = 44 });
            var configs = new List<SmartFanControlConfig> { new SmartFanControlConfig(), new SmartFanControlConfig(), new SmartFanControlConfig() };
            var texts = new List<GenericFanText>
            {
                new GenericFanText { ControlTitle = "CPU", TemperatureInputTitle = "CPU" },
                new GenericFanText { ControlTitle = "SYS_FAN1", TemperatureInputTitle = "CPU" },
                new GenericFanText { ControlTitle = "SYS_FAN2", TemperatureInputTitle = "PCH" },
            };
            var summary = new HardwareMonitorSummary();

            Assert.True(ConnectBotDataConverter.To("U", 7, new MemoryPerformanceData(), sensors, configs, texts, new List<GenericProcessorSensorData>(), ref summary));

            Assert.Equal(new[] { 7, 52, 1400 }, new[] { summary.CPU.Usage, summary.CPU.Temperature, summary.CPU.FanSpeed });
            Assert.Equal(new[] { "SYS_FAN1 0 CPU 52", "SYS_FAN2 700 PCH 44" }, summary.SystemFan.Select(fan => string.Join(" ", fan.Name, fan.Value, fan.Temperature.Name, fan.Temperature.Value)));
        }
    }
}
