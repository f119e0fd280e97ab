/*
 * Fills a caller-supplied HardwareMonitorSummary from raw inputs: motherboard UUID, CPU load,
 * memory data, a flat collection of sensor readings, and fan control configs with their texts. To
 * resets the destination, then stores the UUID and the Clone results of the memory data and each
 * video controller entry. GenerateProcessor supplies CPU usage, temperature and fan speed from
 * readings titled CPU, and GenerateSystemFan builds one fan entry per non-CPU control text. Each
 * fan entry is matched by title to a fan reading and to the temperature reading named as its
 * input. The Retrieve helpers filter the sensor collection into fresh copies that the generators
 * search, and GenerateSystemFanEx builds a similar list by walking the detected fans instead of
 * the configs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections.Concurrent;
using Norrano.EnvironmentControl;
using Norrano.EnvironmentControl.Common;
using Norrano.EnvironmentControl.Common.HardwareMonitor;
using Norrano.EnvironmentControl.Common.TemperatureUnits;
using Norrano.EnvironmentControl.Common.CoolingDevice.Fan;
namespace GalraRix.Utilities
{
    /// <summary>
    /// CareBot HardwareMonitorSummary Data Converter
    /// </summary>
    public static class ConnectBotDataConverter
    {
        /// <summary>
        /// Returns false and changes nothing when destinationData is null. Returns false after
        /// resetting the destination when the UUID is null, empty or whitespace. Otherwise it fills
        /// the destination and returns true; the sensor and list arguments are read without null
        /// checks.
        /// </summary>
        public static bool To(string  sourceMotherboardUUID,
                              UInt32 sourceCpuLoadPercetage,
                              Norrano.ConnectBot.Computer.PhysicalMemory.MemoryPerformanceData sourceMemoryPerformanceData, 
                              HardwareMonitoredDataCollection sourceHardwareMonitoredDatas,
                              List<SmartFanControlConfig> sourceSmartFanControlConfigs,
                              List<Norrano.ConnectBot.Computer.Sensor.GenericFanText> sourceFanControlTexts,
                              List<Norrano.ConnectBot.Computer.Sensor.GenericProcessorSensorData> sourceVideoControllerSensorDatas,
                              ref Norrano.ConnectBot.Computer.HardwareMonitorSummary destinationData)
        {
            bool bResult = false;
            Norrano.ConnectBot.Computer.Sensor.GenericProcessorSensorData  aCurrentCpuSensorData = null;
            List<Norrano.ConnectBot.Computer.Sensor.GenericFanSensorData> aCurrentSystemFanSensorDatas = null;

            if (destinationData == null)
            {
                return bResult;
            }

            // The reset happens before the UUID check, so a call with a blank UUID still clears
            // the previous CPU values, video controllers and system fans, and it leaves UUID
            // empty.
            destinationData.UUID = String.Empty;
            destinationData.CPU.Usage = 0;
            destinationData.CPU.Temperature= 0;
            destinationData.CPU.FanSpeed = 0;

            if (destinationData.VideoControllers.Count > 0)
            {
                destinationData.VideoControllers.Clear();
            }

            if (destinationData.SystemFan.Count > 0)
            {
                destinationData.SystemFan.Clear();
            }

            if (String.IsNullOrEmpty(sourceMotherboardUUID) || String.IsNullOrWhiteSpace(sourceMotherboardUUID))
            {
                return bResult;
            }
            destinationData.UUID = sourceMotherboardUUID;
            // Memory and each video controller entry are stored as the results of Clone, not as
            // the caller's source references.
            destinationData.Memory =(Norrano.ConnectBot.Computer.PhysicalMemory.MemoryPerformanceData)sourceMemoryPerformanceData.Clone();


            foreach (Norrano.ConnectBot.Computer.Sensor.GenericProcessorSensorData aSensorData in sourceVideoControllerSensorDatas)
            {
                destinationData.VideoControllers.Add((Norrano.ConnectBot.Computer.Sensor.GenericProcessorSensorData)aSensorData.Clone());
            }// foreach

            // GenerateProcessor assigns only positive readings, so a CPU value that is zero,
            // negative or not found reaches the summary as 0.
            GenerateProcessor(sourceCpuLoadPercetage,
                              sourceHardwareMonitoredDatas,
                              out aCurrentCpuSensorData);

            if (aCurrentCpuSensorData != null)
            {
                destinationData.CPU.Usage = aCurrentCpuSensorData.Usage;
                destinationData.CPU.Temperature = aCurrentCpuSensorData.Temperature;
                destinationData.CPU.FanSpeed = aCurrentCpuSensorData.FanSpeed;
            }

            // The list has to be created before the call, because GenerateSystemFan returns
            // without filling anything when it is handed null.
            aCurrentSystemFanSensorDatas = new List<Norrano.ConnectBot.Computer.Sensor.GenericFanSensorData>();
            
            GenerateSystemFan(sourceSmartFanControlConfigs,
                              sourceFanControlTexts,
                              sourceHardwareMonitoredDatas,
                              ref aCurrentSystemFanSensorDatas);

            // If GenerateSystemFan stopped early, for example with no configs or with config and
            // text counts that differ, the list is empty and SystemFan stays cleared.
            foreach (Norrano.ConnectBot.Computer.Sensor.GenericFanSensorData aGenericFanSensorData in aCurrentSystemFanSensorDatas)
            {
                destinationData.SystemFan.Add((Norrano.ConnectBot.Computer.Sensor.GenericFanSensorData)aGenericFanSensorData.Clone());
            }// foreach


            bResult = true;
            return bResult;
        }

        /// <summary>
        /// Combines the given load with the CPU fan and temperature readings in a new object. Each
        /// field is set only when its value is positive, so a missing, zero or negative value keeps
        /// the object's default. Convert.ToInt32 on a float rounds to the nearest integer, with
        /// halves going to even: 47.6 becomes 48 and 44.5 becomes 44.
        /// </summary>
        private static void GenerateProcessor(UInt32 cpuLoadPercetage, 
                                              HardwareMonitoredDataCollection hardwareMonitoredDatas, 
                                              out Norrano.ConnectBot.Computer.Sensor.GenericProcessorSensorData destinationData)
        {
            float fCurrentCpuFanSpeed = 0;
            float fCurrentCpuTemperature = 0;
            destinationData = null;

            RetrieveHardwareMonitorData4CPU(hardwareMonitoredDatas,
                                            out fCurrentCpuFanSpeed,
                                            out fCurrentCpuTemperature);

            destinationData = new Norrano.ConnectBot.Computer.Sensor.GenericProcessorSensorData();
            if (cpuLoadPercetage > 0)
            {
                // Convert.ToInt32 on a UInt32 throws OverflowException only for values above
                // Int32.MaxValue.
                destinationData.Usage = Convert.ToInt32(cpuLoadPercetage);
            }

            if (fCurrentCpuTemperature > 0)
            {
                destinationData.Temperature = Convert.ToInt32(fCurrentCpuTemperature);
            }

            if (fCurrentCpuFanSpeed > 0)
            {
                destinationData.FanSpeed = Convert.ToInt32(fCurrentCpuFanSpeed);
            }
        }


        /// <summary>
        /// Looks up the Fan entry and the Temperature entry titled CPU through
        /// HardwareMonitoredDataConvertor.IndexOf. A negative index means no match and leaves that
        /// output at 0, and an empty collection leaves both outputs at 0.
        /// </summary>
        private static void RetrieveHardwareMonitorData4CPU(HardwareMonitoredDataCollection sourceData,
                                                            out float pCurrentFanSpeed,
                                                            out float pCurrentTemperature)
        {
            int hwmIndex = 0;
            pCurrentFanSpeed = 0;
            pCurrentTemperature = 0;

            if (sourceData.Count == 0)
            {
                return;
            }
            hwmIndex = HardwareMonitoredDataConvertor.IndexOf(SensorTypes.Fan,"CPU", sourceData);
            if (hwmIndex >= 0)
            {
                pCurrentFanSpeed = sourceData[hwmIndex].Value;
            }

            hwmIndex = HardwareMonitoredDataConvertor.IndexOf(SensorTypes.Temperature,"CPU", sourceData);
            if (hwmIndex >= 0)
            {
                pCurrentTemperature = sourceData[hwmIndex].Value;
            }
        }// RetrieveHardwareMonitorData4CPU

        /// <summary>
        /// Fills destinationDatas with new copies of every Fan reading whose title is not blank and
        /// is not CPU in any letter case. For example, "cpu" is dropped but "CPU_OPT" is kept. The
        /// destination is cleared first so repeated calls don't pile up entries, and a null
        /// destination is simply left alone.
        /// </summary>
        private static void RetrieveFanHardwareMonitorWithoutCPU(HardwareMonitoredDataCollection sourceDatas,
                                                                 ref HardwareMonitoredDataCollection destinationDatas)
        {
            if (destinationDatas == null)
            {
                return;
            }

            if (destinationDatas.Count > 0)
            {
                destinationDatas.Clear();
            }

            if (sourceDatas.Count == 0)
            {
                return;
            }

            foreach (HardwareMonitoredData aSensorData in sourceDatas)
            {
                // Compare is called with ignoreCase set to true and the invariant culture, so the
                // CPU exclusion does not depend on the machine's locale.
                if ((aSensorData.Type == SensorTypes.Fan) &&
                    (!String.IsNullOrEmpty(aSensorData.Title)) && (!String.IsNullOrWhiteSpace(aSensorData.Title)) &&
                    (String.Compare(aSensorData.Title,"CPU",true,System.Globalization.CultureInfo.InvariantCulture)!=0))
                {
                    destinationDatas.Add(new HardwareMonitoredData()
                    {
                        Type = aSensorData.Type,
                        Title = aSensorData.Title,
                        DeviceUUID = aSensorData.DeviceUUID,
                        Value =aSensorData.Value,
                        Unit = aSensorData.Unit,
                        DetectionTime = aSensorData.DetectionTime,
                        DisplayItem = aSensorData.DisplayItem
                    });

                }// if
            }// foreach

        }// RetrieveFanHardwareMonitorWithoutCPU

        /// <summary>
        /// Uses the same copy pattern as the fan filter but keeps every Temperature reading with a
        /// non-blank title, including one titled CPU. This means a system fan whose temperature
        /// input is named CPU can still be resolved.
        /// </summary>
        private static void RetrieveTemperatureHardwareMonitor(HardwareMonitoredDataCollection sourceDatas,
                                                               ref HardwareMonitoredDataCollection destinationDatas)
        {
            if (destinationDatas == null)
            {
                return;
            }

            if (destinationDatas.Count > 0)
            {
                destinationDatas.Clear();
            }

            if (sourceDatas.Count == 0)
            {
                return;
            }

            foreach (HardwareMonitoredData aSensorData in sourceDatas)
            {
                if ((aSensorData.Type == SensorTypes.Temperature) &&
                (!String.IsNullOrEmpty(aSensorData.Title)) && (!String.IsNullOrWhiteSpace(aSensorData.Title)))
                {
                    destinationDatas.Add(new HardwareMonitoredData()
                    {
                        Type = aSensorData.Type,
                        Title = aSensorData.Title,
                        DeviceUUID = aSensorData.DeviceUUID,
                        Value =aSensorData.Value,
                        Unit = aSensorData.Unit,
                        DetectionTime = aSensorData.DetectionTime,
                        DisplayItem = aSensorData.DisplayItem
                    });

                }// if
            }// foreach

        }// RetrieveTemperatureHardwareMonitor

        /// <summary>
        /// Pairs configs and control texts by position. The configs are only used for their count,
        /// while the text at each index supplies the fan name and the temperature input name. The
        /// method returns an empty list when there are no configs or when the two counts differ.
        /// </summary>
        private static void GenerateSystemFan(List<SmartFanControlConfig> sourceSmartFanControlConfigs,
                                              List<Norrano.ConnectBot.Computer.Sensor.GenericFanText> sourceFanControlTexts,
                                              HardwareMonitoredDataCollection sourceHardwareMonitoredDatas,
                                              ref List<Norrano.ConnectBot.Computer.Sensor.GenericFanSensorData> pCurrentSystemFanSensorDatas)
        {

            HardwareMonitoredDataCollection aHwmSystemFanSensorDatas = null;
            HardwareMonitoredDataCollection aHwmTemperatureSensorDatas = null;
            int nFound = -1;
            int nFoundIndex = -1;
            if (pCurrentSystemFanSensorDatas == null)
            {
                return;
            }

            if (pCurrentSystemFanSensorDatas.Count > 0)
            {
                pCurrentSystemFanSensorDatas.Clear();
            }

            if (sourceSmartFanControlConfigs.Count == 0)
            {
                return;
            }

            if (sourceSmartFanControlConfigs.Count != sourceFanControlTexts.Count)
            {
                return;
            }

            // Both filtered collections are built once, before the loop, so every control text is
            // searched against the same snapshot.
            aHwmSystemFanSensorDatas = new HardwareMonitoredDataCollection();
            RetrieveFanHardwareMonitorWithoutCPU(sourceHardwareMonitoredDatas,
                                                 ref aHwmSystemFanSensorDatas);

            aHwmTemperatureSensorDatas = new HardwareMonitoredDataCollection();
            RetrieveTemperatureHardwareMonitor(sourceHardwareMonitoredDatas,
                                               ref aHwmTemperatureSensorDatas);


            // Generate System Fan Connection
            for (int index = 0; index < sourceSmartFanControlConfigs.Count; index++)
            {
                Norrano.ConnectBot.Computer.Sensor.GenericFanSensorData aFanSensorData = null;

                // Controls titled CPU, in any case, are skipped here because To reports the CPU
                // fan separately in the summary's CPU fields.
                if (String.Compare("CPU",sourceFanControlTexts[index].ControlTitle,true,System.Globalization.CultureInfo.InvariantCulture) == 0)
                {
                    continue;
                }

               aFanSensorData = new Norrano.ConnectBot.Computer.Sensor.GenericFanSensorData();
               aFanSensorData.Name = sourceFanControlTexts[index].ControlTitle;


               // The fan speed is set only when a matching reading exists and is positive; a
               // reading of 1250.4, for example, becomes 1250. Otherwise Value keeps its default.
               nFound = Norrano.EnvironmentControl.Common.FindData.IndexOf(SensorTypes.Fan, aFanSensorData.Name, ref aHwmSystemFanSensorDatas);
               if (nFound >= 0)
               {
                   if (aHwmSystemFanSensorDatas[nFound].Value > 0)
                   {
                       aFanSensorData.Value =Convert.ToInt32(aHwmSystemFanSensorDatas[nFound].Value);
                   }
               }
               // The temperature name is recorded even when no reading matches. The value is
               // copied without a positive check, so a reading of -3.2 becomes -3.
               aFanSensorData.Temperature.Name = sourceFanControlTexts[index].TemperatureInputTitle;
               nFoundIndex = Norrano.EnvironmentControl.Common.FindData.IndexOf(SensorTypes.Temperature, aFanSensorData.Temperature.Name, ref aHwmTemperatureSensorDatas);
               if (nFoundIndex >= 0)
               {
                   aFanSensorData.Temperature.Value = Convert.ToInt32(aHwmTemperatureSensorDatas[nFoundIndex].Value);
               }

               // The entry is added whether or not either lookup succeeded, so the output holds
               // exactly one entry per non-CPU control text.
               pCurrentSystemFanSensorDatas.Add(aFanSensorData);

            }// for

        }// GenerateSystemFan


        /// <summary>
        /// A variant that walks the detected non-CPU fan readings instead of the configs, which it
        /// never reads. It produces nothing when there are no readings, no non-CPU fan readings, or
        /// no temperature readings at all.
        /// </summary>
        private static void GenerateSystemFanEx(List<SmartFanControlConfig> sourceSmartFanControlConfigs,
                                              List<Norrano.ConnectBot.Computer.Sensor.GenericFanText> sourceFanControlTexts,
                                              HardwareMonitoredDataCollection sourceHardwareMonitoredDatas,
                                              ref List<Norrano.ConnectBot.Computer.Sensor.GenericFanSensorData> pCurrentSystemFanSensorDatas)
        {

            HardwareMonitoredDataCollection aHwmSystemFanSensorDatas = null;
            HardwareMonitoredDataCollection aHwmTemperatureSensorDatas = null;
            int nFound = -1;
            int nFoundIndex = -1;
            if (pCurrentSystemFanSensorDatas == null)
            {
                return;
            }

            if (pCurrentSystemFanSensorDatas.Count > 0)
            {
                pCurrentSystemFanSensorDatas.Clear();
            }

            if (sourceHardwareMonitoredDatas.Count == 0)
            {
                return;
            }

            aHwmSystemFanSensorDatas = new HardwareMonitoredDataCollection();
            RetrieveFanHardwareMonitorWithoutCPU(sourceHardwareMonitoredDatas,
                                                 ref aHwmSystemFanSensorDatas);

            if (aHwmSystemFanSensorDatas.Count == 0)
            { return; }

            aHwmTemperatureSensorDatas = new HardwareMonitoredDataCollection();
            RetrieveTemperatureHardwareMonitor(sourceHardwareMonitoredDatas,
                                               ref aHwmTemperatureSensorDatas);

            if (aHwmTemperatureSensorDatas.Count == 0)
            { return; }

            foreach (var v in aHwmSystemFanSensorDatas)
            {
                Norrano.ConnectBot.Computer.Sensor.GenericFanSensorData aFanSensorData = new Norrano.ConnectBot.Computer.Sensor.GenericFanSensorData ();
                aFanSensorData.Name = v.Title;
                // As in GenerateSystemFan, a zero or negative fan reading leaves Value at its
                // default.
                if (v.Value > 0)
                {
                    aFanSensorData.Value = Convert.ToInt32(v.Value);
                }

                // The control text is located by the fan reading's title, which links each
                // detected fan to the temperature input configured for it.
                nFound = Norrano.ConnectBot.Computer.Sensor.FindSensorData.IndexOf(v.Title, sourceFanControlTexts);
                if (nFound != -1)
                {
                    aFanSensorData.Temperature.Name = sourceFanControlTexts[nFound].TemperatureInputTitle;
                    nFoundIndex = Norrano.EnvironmentControl.Common.FindData.IndexOf(SensorTypes.Temperature, sourceFanControlTexts[nFound].TemperatureInputTitle, ref aHwmTemperatureSensorDatas);
                    if (nFoundIndex >= 0)
                    {
                        aFanSensorData.Temperature.Value = Convert.ToInt32(aHwmTemperatureSensorDatas[nFoundIndex].Value);
                    }

                    // A fan whose title has no matching control text is dropped, even though its
                    // speed has already been read.
                    pCurrentSystemFanSensorDatas.Add(aFanSensorData);
                }// if
            }// foreach

        }// GenerateSystemFanEx

    }// class
}
