/*
 * Stand-in for the maker's graphics card library (NVIDIA and AMD GPU devices these machines lack):
 * the GPUs and their readings come from the "NvidiaGpus" and "AmdGpus" sections of the machine
 * file (see MachineFile), each GPU with FanSpeed, Temperature and Activity (percent).
 */
namespace Norrano.GraphicsCard
{
    using System.Collections.Generic;
    using System.Linq;
    using Newtonsoft.Json.Linq;
    using Norrano.Engine;
    using Norrano.GraphicsCard.Amd;
    using Norrano.GraphicsCard.Nvidia;

    public class GraphicsCardControl
    {
        public bool Supported
        {
            get { return NvidiaGpuCount + AmdGpuCount > 0; }
        }

        public int NvidiaGpuCount
        {
            get { return MachineFile.Section("NvidiaGpus").Count; }
        }

        public int AmdGpuCount
        {
            get { return MachineFile.Section("AmdGpus").Count; }
        }

        public void GetObjects(ref List<NvidiaGpu> gpus)
        {
            gpus.Clear();
            gpus.AddRange(MachineFile.Section("NvidiaGpus").OfType<JObject>().Select(gpu => new NvidiaGpu(gpu)));
        }

        public void GetObjects(ref List<AmdRadeonGpu> gpus)
        {
            gpus.Clear();
            gpus.AddRange(MachineFile.Section("AmdGpus").OfType<JObject>().Select(gpu => new AmdRadeonGpu(gpu)));
        }
    }
}

namespace Norrano.GraphicsCard.Common
{
    public enum FanSpeedType
    {
        Rpm,
        Percent,
    }
}

namespace Norrano.GraphicsCard.Nvidia
{
    using Newtonsoft.Json.Linq;

    public class NvidiaGpu
    {
        private readonly JObject m_gpu;

        internal NvidiaGpu(JObject gpu)
        {
            m_gpu = gpu;
        }

        public void GetFanSpeed(ref float fanSpeed)
        {
            fanSpeed = (float?)m_gpu["FanSpeed"] ?? 0;
        }

        public void GetTemperature(ref float temperature)
        {
            temperature = (float?)m_gpu["Temperature"] ?? 0;
        }

        public void GetCurrentActivity(ref GraphicsPowerManagementActivityEx activity)
        {
            activity.EngineActivity.Percentage = (uint?)m_gpu["Activity"] ?? 0;
        }
    }

    public class GraphicsPowerManagementActivityEx
    {
        public GraphicsPowerManagementActivityEx()
        {
            EngineActivity = new GraphicsEngineActivity();
        }

        public GraphicsEngineActivity EngineActivity { get; private set; }
    }

    public class GraphicsEngineActivity
    {
        public uint Percentage { get; set; }
    }
}

namespace Norrano.GraphicsCard.Amd
{
    using Newtonsoft.Json.Linq;
    using Norrano.GraphicsCard.Common;

    public class AmdRadeonGpu
    {
        private readonly JObject m_gpu;

        internal AmdRadeonGpu(JObject gpu)
        {
            m_gpu = gpu;
        }

        public void GetFanSpeed(ref float fanSpeed, ref FanSpeedType fanSpeedType)
        {
            fanSpeed = (float?)m_gpu["FanSpeed"] ?? 0;
            fanSpeedType = FanSpeedType.Rpm;
        }

        public void GetTemperature(ref float temperature)
        {
            temperature = (float?)m_gpu["Temperature"] ?? 0;
        }

        public void GetCurrentActivity(ref GraphicsPowerManagementActivity activity)
        {
            activity.ActivityPercent = (int?)m_gpu["Activity"] ?? 0;
        }
    }

    public class GraphicsPowerManagementActivity
    {
        public int ActivityPercent { get; set; }
    }
}
