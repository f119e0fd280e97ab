/*
 * Stand-in for the maker's hardware monitor and smart fan control libraries (Super I/O devices
 * these machines lack): the sensors, fan controls and temperature inputs come from the "Sensors",
 * "FanControls" and "TemperatureInputs" sections of the machine file (see MachineFile).
 */
namespace Norrano.EnvironmentControl.Common.HardwareMonitor
{
    using System;
    using System.Collections.Generic;
    using Norrano.EnvironmentControl.Common.TemperatureUnits;

    public enum SensorTypes
    {
        Fan,
        Temperature,
    }

    public enum HardwareMonitorSourceTypes
    {
        None,
        SuperIO,
    }

    public class HardwareMonitoredData
    {
        public SensorTypes Type { get; set; }

        public string Title { get; set; }

        public string DeviceUUID { get; set; }

        public float Value { get; set; }

        public SensorUnit Unit { get; set; }

        public DateTime DetectionTime { get; set; }

        public bool DisplayItem { get; set; }
    }

    public class HardwareMonitoredDataCollection : List<HardwareMonitoredData>
    {
    }
}

namespace Norrano.EnvironmentControl.Common.TemperatureUnits
{
    public enum SensorUnit
    {
        Rpm,
        Celsius,
    }
}

namespace Norrano.EnvironmentControl
{
    using Norrano.EnvironmentControl.Common.HardwareMonitor;

    public static class HardwareMonitoredDataConvertor
    {
        /// <summary>The index of the first item of that type and title, or -1.</summary>
        public static int IndexOf(SensorTypes type, string title, HardwareMonitoredDataCollection datas)
        {
            return datas.FindIndex(data => data.Type == type && data.Title == title);
        }
    }
}

namespace Norrano.EnvironmentControl.Common
{
    using Norrano.EnvironmentControl.Common.HardwareMonitor;

    public static class FindData
    {
        public static int IndexOf(SensorTypes type, string title, ref HardwareMonitoredDataCollection datas)
        {
            return HardwareMonitoredDataConvertor.IndexOf(type, title, datas);
        }
    }
}

namespace Norrano.EnvironmentControl.Common.CoolingDevice.Fan
{
    using System.Collections.Generic;

    public class SmartFanControlConfig
    {
        public SmartFanControlConfig()
        {
            ExtraVectorConfigs = new List<SmartFanControlExtraVectorConfig>();
        }

        public List<SmartFanControlExtraVectorConfig> ExtraVectorConfigs { get; private set; }
    }

    public class SmartFanControlExtraVectorConfig
    {
        /// <summary>The index of the temperature input that drives the fan.</summary>
        public int TemperatureInputSelection { get; set; }
    }
}

namespace Norrano.Engine.EnvironmentControl.HardwareMonitor
{
    using System;
    using Newtonsoft.Json.Linq;
    using Norrano.EnvironmentControl.Common.HardwareMonitor;
    using Norrano.EnvironmentControl.Common.TemperatureUnits;

    public class HardwareMonitorControlModule
    {
        public HardwareMonitorSourceTypes SourceType { get; private set; }

        public void Initialize(HardwareMonitorSourceTypes sourceType, bool bReinitialize)
        {
            SourceType = sourceType;
        }

        /// <summary>The sensors read now; none until the module is initialised for Super I/O.</summary>
        public void GetCurrentMonitoredData(ref HardwareMonitoredDataCollection datas, bool bDisplayItemsOnly)
        {
            datas.Clear();
            if (SourceType != HardwareMonitorSourceTypes.SuperIO)
            {
                return;
            }

            foreach (JObject sensor in MachineFile.Section("Sensors"))
            {
                SensorTypes type = (SensorTypes)Enum.Parse(typeof(SensorTypes), (string)sensor["Type"]);
                datas.Add(new HardwareMonitoredData
                {
                    Type = type,
                    Title = (string)sensor["Title"],
                    DeviceUUID = SourceType.ToString(),
                    Value = (float?)sensor["Value"] ?? 0,
                    Unit = type == SensorTypes.Fan ? SensorUnit.Rpm : SensorUnit.Celsius,
                    DetectionTime = DateTime.Now,
                    DisplayItem = true,
                });
            }
        }
    }
}

namespace Norrano.Engine.EnvironmentControl.CoolingDevice.Fan
{
    using Newtonsoft.Json.Linq;
    using Norrano.EnvironmentControl.Common.CoolingDevice.Fan;

    public class SmartGuardianFanControlModule
    {
        private readonly JArray m_fanControls = MachineFile.Section("FanControls");
        private readonly JArray m_temperatureInputs = MachineFile.Section("TemperatureInputs");

        public bool IsSupported
        {
            get { return m_fanControls.Count > 0; }
        }

        public int FanControlCount
        {
            get { return m_fanControls.Count; }
        }

        public void Get(int index, ref SmartFanControlConfig config)
        {
            config.ExtraVectorConfigs.Clear();
            config.ExtraVectorConfigs.Add(new SmartFanControlExtraVectorConfig { TemperatureInputSelection = (int)m_fanControls[index]["TemperatureInput"] });
        }

        public void GetFanControlTitle(int index, out string title)
        {
            title = (string)m_fanControls[index]["Title"];
        }

        public void GetTemperatureInputTitle(int index, out string title)
        {
            title = (string)m_temperatureInputs[index];
        }
    }
}
