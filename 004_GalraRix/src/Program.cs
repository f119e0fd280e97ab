/*
 * Takes one snapshot of the machine's hardware state and either uploads it or writes it to a JSON
 * file, as the command options choose. Main runs in fixed phases: check the arguments and that the
 * engine service is running, read the board UUID, CPU load, memory data, SuperIO sensor values,
 * fan control settings and GPU sensors, merge them into one summary, then save it. The Retrieve
 * helpers fill lists the caller has already made and passes by ref, clearing them first. Results
 * are reported only through log4net, ending with a total time and an ok/failed status line.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.ServiceProcess;
using GalraRix.Data;
using Norrano.EnvironmentControl.Common.CoolingDevice.Fan;
using Norrano.EnvironmentControl.Common.HardwareMonitor;
using GalraRix.Utilities;
using Norrano.ConnectBot;
using Norrano.ConnectBot.PelraRa;
using Norrano.ConnectBot.Computer;
using Norrano.ConnectBot.Computer.CentralProcessingUnit;
using Norrano.ConnectBot.Computer.Motherboard;
using Norrano.ConnectBot.Computer.PhysicalMemory;
using Norrano.ConnectBot.Computer.Sensor;
using Norrano.Engine.EnvironmentControl.CoolingDevice.Fan;
using Norrano.Engine.EnvironmentControl.HardwareMonitor;
using log4net;
using log4net.Config;
using Norrano.Engine.ServiceProcess;
using Norrano.GraphicsCard;
using Norrano.GraphicsCard.Amd;
using Norrano.GraphicsCard.Common;
using Norrano.GraphicsCard.Nvidia;

namespace GalraRix
{
    /// <summary>
    /// Holds the entry point and static helpers, with no instance state; all data moves between
    /// them through locals and ref/out parameters.
    /// </summary>
    class Program
    {
        /// <summary>
        /// Every early return sits inside the try block, so the finally block still logs the total
        /// time and a status for each such exit.
        /// </summary>
        static void Main(string[] args)
        {
            #region Initialization

            // Set to true only by a successful conversion and then a successful upload or file
            // save; every early return leaves it false, so the final status line reads "failed".
            bool operationOk = false;
            ILog logger = null;

            EasyTuneEngineServiceManagement objEngineServiceManagement = null;

            string motherboardUuid = String.Empty;
            HardwareMonitoredDataCollection hardwaremonitoredDatas = null;
            List<SmartFanControlConfig> fanControlConfigs = null;
            List<GenericFanText> fanControlConfigTexts = null;
            UInt32 cpuLoadingPercentage = 0;
            MemoryPerformanceData memoryPerformanceData = null;
            HardwareMonitorSummary hardwareMonitorSummary = null;
            List<GenericProcessorSensorData> gpuHardwareMonitoredDatas = null;
            string logInformation = String.Empty;
            string saveResultDescription = String.Empty;

            // Started as the very first statement in the try block, so the finally block has a
            // running stopwatch to stop on any path that enters the try.
            Stopwatch totalTimeLogger = null;
            Stopwatch localTimeLogger = null;

            #endregion Initialization

            logger = LogManager.GetLogger(typeof(Program));
            // The config file is looked up beside the executing assembly rather than in the
            // working directory, so logging is configured no matter which folder the program is
            // started from.
            XmlConfigurator.Configure(new FileInfo(Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), "log4net-GalraRix.xml")));

            try
            {
                totalTimeLogger = Stopwatch.StartNew();
                logInformation = "App launch start";
                logger.Info(logInformation);

                #region Phase 0 - Initialize and Check

                CommandOptions options = new CommandOptions();
                // A parse failure ends the run at once, before any hardware is touched.
                if (CommandLine.Parser.Default.ParseArguments(args, options) == false)
                {
                    logInformation = "Command Argument is empty.";
                    logger.Error(logInformation);
                    return;
                }
                // Local mode needs an output path that is not empty or whitespace; upload mode
                // needs no path but requires that privacy-policy acceptance was recorded.
                if (options.UploadData == false)
                {
                    if (String.IsNullOrEmpty(options.OutputFile) || String.IsNullOrWhiteSpace(options.OutputFile))
                    {
                        logInformation = "Command Argument is incorrect.";
                        logger.Error(logInformation);
                        return;
                    }
                }
                else
                {
                    if (new ConnectBotPreferences().IsAcceptPrivacyPolicy() == false)
                    {
                        logInformation = "Privacy Statement is not accept by user.";
                        logger.Error(logInformation);
                        return;
                    }
                }

                objEngineServiceManagement = new EasyTuneEngineServiceManagement();
                // A missing or non-running engine service is logged at Info level rather than
                // Error, yet the run still ends with status failed because operationOk stays
                // false.
                if (objEngineServiceManagement.IsInstall() == false)
                {
                    logger.Info("EasyTune Engine Service is not install.");
                    return;
                }
                if (objEngineServiceManagement.Status != ServiceControllerStatus.Running)
                {
                    logInformation = String.Format("EasyTune Engine Service is not Running(Status = ServiceControllerStatus.{0})", objEngineServiceManagement.Status.ToString());
                    logger.Info(logInformation);
                    return;
                }
                else
                {
                    logInformation = "EasyTune Engine Service is Running.";
                    logger.Info(logInformation);
                }

                #endregion Phase 0 - Initialize and Check

                #region Phase 1 - Read/Init Data from resource

                // The stopwatch is reused for each read below; Restart sets it back to zero, so
                // each logged time covers only its own step.
                localTimeLogger = Stopwatch.StartNew();
                RetrieveMotherboardUuid(out motherboardUuid);
                localTimeLogger.Stop();
                logInformation = String.Format("Read MB UUID is spent {0} ms", localTimeLogger.ElapsedMilliseconds);
                logger.Info(logInformation);

                // The UUID is the only reading that stops the run when empty; empty sensor or GPU
                // results below only produce warnings.
                if (String.IsNullOrEmpty(motherboardUuid) || String.IsNullOrWhiteSpace(motherboardUuid))
                {
                    logger.Error("Motherboard UUID is empty.");
                    return;
                }

                localTimeLogger.Restart();
                ProcessorManagement objProcessorManagement = new ProcessorManagement();
                objProcessorManagement.ReadLoadPercentage(out cpuLoadingPercentage);
                localTimeLogger.Stop();
                logInformation = String.Format("Read CPU load percetage is spent {0} ms", localTimeLogger.ElapsedMilliseconds);
                logger.Info(logInformation);

                localTimeLogger.Restart();
                memoryPerformanceData = new MemoryPerformanceData();
                PhysicalMemoryResourceMonitor.Read(ref memoryPerformanceData);
                localTimeLogger.Stop();
                logInformation = String.Format("Read DDR performance data is spent {0} ms", localTimeLogger.ElapsedMilliseconds);
                logger.Info(logInformation);

                localTimeLogger.Restart();
                hardwaremonitoredDatas = new HardwareMonitoredDataCollection();
                RetrieveHardwareMonitorDatas(ref hardwaremonitoredDatas);
                if (hardwaremonitoredDatas.Count == 0)
                {
                    logger.Warn("MB sensor data is empty.");
                }
                localTimeLogger.Stop();
                logInformation = String.Format("Read MB sensor data is spent {0} ms", localTimeLogger.ElapsedMilliseconds);
                logger.Info(logInformation);

                localTimeLogger.Restart();
                fanControlConfigs = new List<SmartFanControlConfig>();
                fanControlConfigTexts = new List<GenericFanText>();
                RetrieveFanControlConfigs(ref fanControlConfigs, ref fanControlConfigTexts);
                localTimeLogger.Stop();
                logInformation = String.Format("Read FAN config is spent {0} ms", localTimeLogger.ElapsedMilliseconds);
                logger.Info(logInformation);

                localTimeLogger.Restart();
                gpuHardwareMonitoredDatas = new List<GenericProcessorSensorData>();
                // logInformation doubles as the out parameter for GPU exception text; it is
                // overwritten by the timing message a few lines later, so the warning has to be
                // logged first.
                RetrieveGpuHardwareMonitorDatas(ref gpuHardwareMonitoredDatas, out logInformation);
                if (!String.IsNullOrEmpty(logInformation) && !String.IsNullOrWhiteSpace(logInformation))
                {
                    logger.Warn(logInformation);
                }
                // The list is also empty when an exception was caught during GPU reading, because
                // the helper copies results into it only after all GPUs have been read.
                if (gpuHardwareMonitoredDatas.Count == 0)
                {
                    logger.Warn("GPU sensor data is empty.");
                }
                localTimeLogger.Stop();
                logInformation = String.Format("Read GPU sensor data is spent {0} ms", localTimeLogger.ElapsedMilliseconds);
                logger.Info(logInformation);

                #endregion Phase 1 - Read/Init Data from resource

                #region Phase 2 - To Data Model

                hardwareMonitorSummary = new HardwareMonitorSummary();
                // Combines every reading gathered above into the summary; a false result ends the
                // run before anything is uploaded or written.
                operationOk = ConnectBotDataConverter.To(motherboardUuid, cpuLoadingPercentage, memoryPerformanceData, hardwaremonitoredDatas, fanControlConfigs, fanControlConfigTexts, gpuHardwareMonitoredDatas, ref hardwareMonitorSummary);
                if (operationOk == false)
                {
                    logInformation = "Failed to create HardwareMonitorSummary object.";
                    logger.Warn(logInformation);
                    return;
                }
                // The timestamp is taken after all reads and the conversion, in UTC, so it marks
                // the end of collection rather than its start.
                hardwareMonitorSummary.LocalTimestamp = System.DateTimeOffset.UtcNow;

                #endregion Phase 2 - To Data Model

                #region Phase 3 - Save data

                if (options.UploadData == true)
                {
                    localTimeLogger.Restart();
                    operationOk = UploadHardwareMonitorSummary2WebServer(hardwareMonitorSummary);
                    localTimeLogger.Stop();
                    if (operationOk == true)
                    {
                        logInformation = "Upload successful (" + localTimeLogger.ElapsedMilliseconds + " ms)";
                    }
                    else
                    {
                        // An upload failure is only logged at Info level here; operationOk stays
                        // false, so the final status line reports the failure.
                        logInformation = "Upload failed" + " (" + localTimeLogger.ElapsedMilliseconds + " ms)";
                    }
                    logger.Info(logInformation);
                }
                else
                {
                    operationOk = SaveHardwareMonitorSummary2File(hardwareMonitorSummary, options.OutputFile, out saveResultDescription);
                    if (operationOk == true)
                    {
                        logInformation = String.Format("Exports Data to the specified file. Location: {0}", options.OutputFile);
                        logger.Info(logInformation);
                    }
                    else
                    {
                        logInformation = String.Format("Failed to save Data to \"{0}\"", options.OutputFile);
                        logger.Info(logInformation);
                        // saveResultDescription is filled only when writing throws; if the save
                        // was refused because the path or UUID was empty, only the generic failure
                        // line is logged.
                        if (String.IsNullOrEmpty(saveResultDescription) == false && String.IsNullOrWhiteSpace(saveResultDescription) == false)
                        {
                            logger.Error(saveResultDescription);
                        }
                    }
                }

                #endregion Phase 3 - Save data
            }
            catch (Exception ex)
            {
                // An exception in any phase is logged as a whole, stack trace included, and turns
                // the final status into failed.
                operationOk = false;
                logger.Error(ex.ToString());
            }
            finally
            {
                #region Final Phase

                totalTimeLogger.Stop();
                logInformation = String.Format("Total Elapsed Time: {0} ms", totalTimeLogger.ElapsedMilliseconds);
                logger.Info(logInformation);
                if (operationOk == true)
                {
                    logger.Info("status: ok");
                }
                else
                {
                    logger.Info("status: failed");
                }

                #endregion Final Phase
            }
        }

        #region Retrieve Function

        /// <summary>
        /// The out value is set to empty first, and then ReadUUID writes it again.
        /// </summary>
        static void RetrieveMotherboardUuid(out String pCurrentMotherboardUuid)
        {
            pCurrentMotherboardUuid = String.Empty;
            ComputerSystemProductManagement objComputerSystemProductManagement = new ComputerSystemProductManagement();
            objComputerSystemProductManagement.ReadUUID(out pCurrentMotherboardUuid);
        }

        /// <summary>
        /// Replaces the collection's contents with current SuperIO sensor readings; a null
        /// collection is left as it is and nothing is read.
        /// </summary>
        static void RetrieveHardwareMonitorDatas(ref HardwareMonitoredDataCollection pCurrentHardwareMonitoredDatas)
        {
            HardwareMonitorControlModule objHardwareMonitorControlModule = null;

            if (pCurrentHardwareMonitoredDatas == null)
            {
                return;
            }
            if (pCurrentHardwareMonitoredDatas.Count > 0)
            {
                pCurrentHardwareMonitoredDatas.Clear();
            }

            objHardwareMonitorControlModule = new HardwareMonitorControlModule();
            // Initialize is called only when the module's source is not already SuperIO, so a
            // module that already targets SuperIO is reused without being set up again.
            if (objHardwareMonitorControlModule.SourceType != HardwareMonitorSourceTypes.SuperIO)
            {
                objHardwareMonitorControlModule.Initialize(HardwareMonitorSourceTypes.SuperIO, false);
            }
            objHardwareMonitorControlModule.GetCurrentMonitoredData(ref pCurrentHardwareMonitoredDatas, false);
        }

        /// <summary>
        /// Fills two parallel lists so that entry i of the configs and entry i of the texts
        /// describe the same fan control. If the config list is not null but the text list is null,
        /// the configs are cleared before the method returns, leaving both without data.
        /// </summary>
        static void RetrieveFanControlConfigs(ref List<Norrano.EnvironmentControl.Common.CoolingDevice.Fan.SmartFanControlConfig> pCurrentSmartFanControlConfigs, ref List<GenericFanText> pCurrentGenericFanTexts)
        {
            SmartGuardianFanControlModule objFanControl = null;
            String fanControlTitle = String.Empty;
            String tempInputName = String.Empty;
            int tempInputIndex = 0;

            if (pCurrentSmartFanControlConfigs == null)
            {
                return;
            }
            if (pCurrentSmartFanControlConfigs.Count > 0)
            {
                pCurrentSmartFanControlConfigs.Clear();
            }

            if (pCurrentGenericFanTexts == null)
            {
                return;
            }
            if (pCurrentGenericFanTexts.Count > 0)
            {
                pCurrentGenericFanTexts.Clear();
            }

            objFanControl = new SmartGuardianFanControlModule();
            // On unsupported hardware both lists stay empty, and the caller does not treat that as
            // an error.
            if (objFanControl.IsSupported == false)
            {
                return;
            }

            // One config and one text entry are added per iteration, which keeps the two lists the
            // same length and in the same order.
            for (int i = 0; i < objFanControl.FanControlCount; i++)
            {
                Norrano.EnvironmentControl.Common.CoolingDevice.Fan.SmartFanControlConfig fanControlConfig = new Norrano.EnvironmentControl.Common.CoolingDevice.Fan.SmartFanControlConfig();
                objFanControl.Get(i, ref fanControlConfig);
                pCurrentSmartFanControlConfigs.Add(fanControlConfig);

                GenericFanText text = new GenericFanText();
                objFanControl.GetFanControlTitle(i, out fanControlTitle);
                text.ControlTitle = fanControlTitle;

                // Only the first extra vector config chooses the temperature input title; a
                // control with no extra configs keeps the default TemperatureInputTitle.
                if (fanControlConfig.ExtraVectorConfigs.Count > 0)
                {
                    tempInputIndex = fanControlConfig.ExtraVectorConfigs[0].TemperatureInputSelection;
                    objFanControl.GetTemperatureInputTitle(tempInputIndex, out tempInputName);
                    text.TemperatureInputTitle = tempInputName;
                }

                pCurrentGenericFanTexts.Add(text);
            }
        }

        /// <summary>
        /// Reads fan speed, temperature and usage for each NVIDIA and each AMD GPU. Readings go
        /// first into per-vendor lists and are cloned into the caller's list only at the end, so an
        /// exception in the reading loops leaves that list empty and returns the exception text
        /// through pOutputException instead of throwing.
        /// </summary>
        static void RetrieveGpuHardwareMonitorDatas(ref List<GenericProcessorSensorData> pCurrentGpuSensorDatas, out string pOutputException)
        {
            GraphicsCardControl objGraphicsCardControl = null;
            List<NvidiaGpu> nvidiaGpus = null; // NVIDIA graphic processor list
            List<AmdRadeonGpu> amdGpus = null; // AMD graphic processor list
            List<GenericProcessorSensorData> nvidiaGpuInternalSensorDatas = null; // Only for NVIDIA
            List<GenericProcessorSensorData> amdGpuInternalSensorDatas = null; // Only for AMD

            // Each read value is reset to zero before every GPU's call, so a value from the
            // previous GPU is not carried over.
            float tmpFanSpeedDetailValue = 0;
            float tmpTemperature = 0;
            FanSpeedType fanSpeedType = default(FanSpeedType);

            pOutputException = String.Empty;
            if (pCurrentGpuSensorDatas == null)
            {
                return;
            }
            if (pCurrentGpuSensorDatas.Count > 0)
            {
                pCurrentGpuSensorDatas.Clear();
            }

            try
            {
                objGraphicsCardControl = new GraphicsCardControl();
                if (objGraphicsCardControl.Supported == false)
                {
                    return;
                }

                nvidiaGpuInternalSensorDatas = new List<GenericProcessorSensorData>(); // only for NVIDIA
                amdGpuInternalSensorDatas = new List<GenericProcessorSensorData>(); // only for AMD

                // NVIDIA GPUs are handled before AMD ones, so in the final list all NVIDIA entries
                // come first, each vendor in the order GetObjects returned.
                if (objGraphicsCardControl.NvidiaGpuCount > 0)
                {
                    nvidiaGpus = new List<NvidiaGpu>();
                    objGraphicsCardControl.GetObjects(ref nvidiaGpus);
                    for (int i = 0; i < nvidiaGpus.Count; i++)
                    {
                        GraphicsPowerManagementActivityEx CoreActivityData = new GraphicsPowerManagementActivityEx();
                        GenericProcessorSensorData GpuSensorData = new GenericProcessorSensorData();

                        tmpFanSpeedDetailValue = 0;
                        nvidiaGpus[i].GetFanSpeed(ref tmpFanSpeedDetailValue);
                        // Convert.ToInt32 on a float rounds to the nearest integer, with ties
                        // going to the even number: 42.5 becomes 42 and 43.5 becomes 44.
                        GpuSensorData.FanSpeed = Convert.ToInt32(tmpFanSpeedDetailValue);

                        tmpTemperature = 0;
                        nvidiaGpus[i].GetTemperature(ref tmpTemperature);
                        GpuSensorData.Temperature = Convert.ToInt32(tmpTemperature);

                        // NVIDIA reports activity through the extended activity type, whose engine
                        // percentage is passed through Convert.ToInt32; AMD's ActivityPercent
                        // below is assigned directly.
                        nvidiaGpus[i].GetCurrentActivity(ref CoreActivityData);
                        GpuSensorData.Usage = Convert.ToInt32(CoreActivityData.EngineActivity.Percentage);

                        nvidiaGpuInternalSensorDatas.Add(GpuSensorData);
                    }
                }

                if (objGraphicsCardControl.AmdGpuCount > 0)
                {
                    amdGpus = new List<AmdRadeonGpu>();
                    objGraphicsCardControl.GetObjects(ref amdGpus);
                    for (int i = 0; i < amdGpus.Count; i++)
                    {
                        GraphicsPowerManagementActivity CoreActivityData = new GraphicsPowerManagementActivity();
                        GenericProcessorSensorData GpuSensorData = new GenericProcessorSensorData();

                        tmpFanSpeedDetailValue = 0;
                        fanSpeedType = default(FanSpeedType);
                        amdGpus[i].GetFanSpeed(ref tmpFanSpeedDetailValue, ref fanSpeedType);
                        GpuSensorData.FanSpeed = Convert.ToInt32(tmpFanSpeedDetailValue);

                        tmpTemperature = 0;
                        amdGpus[i].GetTemperature(ref tmpTemperature);
                        GpuSensorData.Temperature = Convert.ToInt32(tmpTemperature);

                        amdGpus[i].GetCurrentActivity(ref CoreActivityData);
                        GpuSensorData.Usage = CoreActivityData.ActivityPercent;

                        amdGpuInternalSensorDatas.Add(GpuSensorData);
                    }
                }

                // Clones are added rather than the working objects themselves, so the caller's
                // list gets its own copies.
                foreach (GenericProcessorSensorData internalSensorData in nvidiaGpuInternalSensorDatas)
                {
                    pCurrentGpuSensorDatas.Add((GenericProcessorSensorData)internalSensorData.Clone());
                }

                foreach (GenericProcessorSensorData internalSensorData in amdGpuInternalSensorDatas)
                {
                    pCurrentGpuSensorDatas.Add((GenericProcessorSensorData)internalSensorData.Clone());
                }
            }
            catch (Exception ex)
            {
                // The exception is caught here rather than passed on, so a GPU failure does not
                // end the run in Main.
                pOutputException = ex.ToString();
            }
        }

        #endregion Retrieve Function

        #region Data Handle Function

        /// <summary>
        /// Returns false without sending when the summary's UUID is empty or whitespace; otherwise
        /// it returns whatever SendData reports.
        /// </summary>
        static bool UploadHardwareMonitorSummary2WebServer(HardwareMonitorSummary newHardwareMonitorSummary)
        {
            bool result = false;

            if (String.IsNullOrEmpty(newHardwareMonitorSummary.UUID) == true || String.IsNullOrWhiteSpace(newHardwareMonitorSummary.UUID) == true)
            {
                return result;
            }

            Norrano.ConnectBot.PelraRa.PelraRaWebRequest objPelraRaWebRequest = new PelraRaWebRequest();
            result = objPelraRaWebRequest.SendData(newHardwareMonitorSummary);

            return result;
        }

        /// <summary>
        /// Serializes the summary and writes it to the given path. It returns false with an empty
        /// description when the path or UUID is empty or whitespace, and false with the exception
        /// text when serializing or writing throws.
        /// </summary>
        static bool SaveHardwareMonitorSummary2File(HardwareMonitorSummary newHardwareMonitorSummary, string saveJsonFilePath, out String writeFileErrorDescription)
        {
            bool result = false;
            string jsonString = String.Empty;
            writeFileErrorDescription = String.Empty;

            if (String.IsNullOrEmpty(saveJsonFilePath) == true || String.IsNullOrWhiteSpace(saveJsonFilePath) == true)
            {
                return result;
            }
            if (String.IsNullOrEmpty(newHardwareMonitorSummary.UUID) == true || String.IsNullOrWhiteSpace(newHardwareMonitorSummary.UUID) == true)
            {
                return result;
            }

            try
            {
                Norrano.ConnectBot.Computer.ConvertData.To(newHardwareMonitorSummary, out jsonString);
                // File.WriteAllText creates the file or overwrites an existing one.
                File.WriteAllText(saveJsonFilePath, jsonString);
                result = true;
            }
            catch (Exception ex)
            {
                result = false;
                writeFileErrorDescription = ex.ToString();
            }

            return result;
        }
        #endregion Data Handle Function
    }
}
