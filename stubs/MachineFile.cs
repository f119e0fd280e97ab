/*
 * Part of the hardware stand-ins (WMI, the EasyTune Engine service, the hardware monitor, fan
 * control and GPU devices): reads the JSON machine file that NORRANO_MACHINE names, each time it
 * is asked, so that a changed file is seen at once. Unset or missing, the machine has no hardware.
 */
namespace Norrano.Engine
{
    using System;
    using System.IO;
    using Newtonsoft.Json.Linq;

    public static class MachineFile
    {
        public static string Path
        {
            get { return Environment.GetEnvironmentVariable("NORRANO_MACHINE"); }
        }

        public static JObject Load()
        {
            if (string.IsNullOrEmpty(Path) || !File.Exists(Path))
            {
                return new JObject();
            }

            return JObject.Parse(File.ReadAllText(Path));
        }

        /// <summary>The items of one list section, empty when the section is missing.</summary>
        public static JArray Section(string name)
        {
            return (Load()[name] as JArray) ?? new JArray();
        }
    }
}
