/*
 * Collects a hardware summary once and then either uploads it or writes it to a file, logging
 * timings and a final status line through log4net. Main parses the arguments into CommandOptions
 * and picks the mode: without -u it needs a non-blank output path, and with -u it needs accepted
 * privacy preferences. RetrieveComputerSystemSummary fills the summary in place, and then
 * UploadComputerSystemSummary2WebServer or SaveComputerSystemSummary2File consumes it. Both of
 * those refuse a summary whose motherboard UUID is blank. The Query4 methods print the counts and
 * results of PelraRaWebRequest.GetData for several filter combinations to the console.
 */
using Norrano.ConnectBot;
using Norrano.ConnectBot.PelraRa;
using Norrano.ConnectBot.Computer;
using Norrano.ConnectBot.Computer.Motherboard;
using AltaVo.Data;
using CommandLine;
using log4net;
using log4net.Config;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Reflection;

namespace AltaVo
{
    /// <summary>
    /// Static entry class; Main is the only caller, in the shown code, of the retrieval, upload and
    /// save helpers.
    /// </summary>
    class Program
    {
        #region Private Function Block
        /// <summary>
        /// Main
        /// </summary>
        /// <param name="args"></param>
        static void Main(string[] args)
        {
            // Drives the status line written in finally; it stays false on every early return, so
            // argument or privacy failures end with "status: failed".
            bool isSuccess = false;
            ILog logger = null;
            ComputerSystemSummary currentComputerSystemSummary = null;
            string infoMessage = string.Empty;
            string errorMessage = string.Empty;
            Stopwatch totalWatch = null;
            Stopwatch prepareDataWatch = null;

            logger = log4net.LogManager.GetLogger(typeof(Program));
            // The config file is looked up next to the executing assembly rather than in the
            // working directory, so launching from elsewhere still finds it.
            XmlConfigurator.Configure(new FileInfo(Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), "log4net-AltaVo.xml")));

            try
            {
                // Started as the first step of the try, so the finally block finds it assigned
                // when it stops it.
                totalWatch = Stopwatch.StartNew();

                infoMessage = "App launch start";
                logger.Info(infoMessage);

                #region Run Parser
                CommandOptions runOptions = new CommandOptions();
                // ParseArguments fills runOptions from args; on a parse failure Main returns
                // early, and finally still logs the elapsed time and a failed status.
                if (!CommandLine.Parser.Default.ParseArguments(args, runOptions))
                {
                    infoMessage = "Command Argument is empty.";
                    logger.Error(infoMessage);
                    return;
                }
                // With -u the output path is ignored, so "-u -o x.json" uploads and writes no
                // file; without -u the path is mandatory.
                if (runOptions.UploadData == false)
                {
                    // Rejects null, empty and whitespace-only paths such as "   ".
                    if (string.IsNullOrEmpty(runOptions.OutputFile) || string.IsNullOrWhiteSpace(runOptions.OutputFile))
                    {
                        infoMessage = "Command Argument is incorrect.";
                        logger.Error(infoMessage);
                        return;
                    }
                }
                else
                {
                    // Upload mode proceeds only when the preferences report the privacy policy as
                    // accepted.
                    if ((new ConnectBotPreferences()).IsAcceptPrivacyPolicy() == false)
                    {
                        infoMessage = "Privacy Statement is not accept by user.";
                        logger.Error(infoMessage);
                        return;
                    }
                }
                #endregion

                #region Prepare Data

                // Measures only data retrieval; the same watch is restarted later to time the
                // upload separately.
                prepareDataWatch = Stopwatch.StartNew();

                currentComputerSystemSummary = new ComputerSystemSummary();

                // Read fills the object through ref; the later upload or save steps refuse it if
                // its motherboard UUID came back blank.
                RetrieveComputerSystemSummary(ref currentComputerSystemSummary);

                prepareDataWatch.Stop();
                infoMessage = string.Format("Prepare data is spent {0} ms", prepareDataWatch.ElapsedMilliseconds);
                logger.Info(infoMessage);

                #endregion Prepare Data

                #region upload data to Web server
                if (runOptions.UploadData == true)
                {
                    // Restart zeroes the elapsed time and starts again, so the logged milliseconds
                    // cover only the upload.
                    prepareDataWatch.Restart();

                    isSuccess = UploadComputerSystemSummary2WebServer(currentComputerSystemSummary);

                    prepareDataWatch.Stop();
                    // Both outcomes are logged at Info level; a false result also makes finally
                    // log "status: failed".
                    if (isSuccess)
                    {
                        infoMessage = string.Format("Upload successful ({0} ms)", prepareDataWatch.ElapsedMilliseconds);
                    }
                    else
                    {
                        infoMessage = string.Format("Upload failed ({0} ms)", prepareDataWatch.ElapsedMilliseconds);
                    }
                    logger.Info(infoMessage);
                }
                #endregion upload data to Web server
                else
                {
                    #region export to file (single thread)
                    // errorMessage is non-empty only when serialization or the file write threw; a
                    // blank path or UUID returns false with an empty message.
                    isSuccess = SaveComputerSystemSummary2File(currentComputerSystemSummary, runOptions.OutputFile, out errorMessage);
                    if (isSuccess)
                    {
                        infoMessage = string.Format("Exports data to the specified file. Location: {0}", runOptions.OutputFile);
                        logger.Info(infoMessage);
                    }
                    else
                    {
                        infoMessage = string.Format("Failed to save data to \"{0}\"", runOptions.OutputFile);
                        logger.Info(infoMessage);

                        #region write to Log
                        // Logs the exception text only when there is one, so validation failures
                        // leave just the "Failed to save" line.
                        if (!string.IsNullOrEmpty(errorMessage) && !string.IsNullOrWhiteSpace(errorMessage))
                        {
                            logger.Error(errorMessage);
                        }
                        #endregion write to Log
                    }
                    #endregion export to file (single thread)
                }
            }
            catch (Exception ex)
            {
                // Catches exceptions from parsing, preference checks, retrieval or upload;
                // ToString logs type, message and stack trace together.
                isSuccess = false;

                logger.Error(ex.ToString());
            }
            finally
            {
                // The finally block also runs after the early returns, so each run ends with a
                // total time line and a status line.
                totalWatch.Stop();

                infoMessage = string.Format("Total Elapsed Time: {0} ms", totalWatch.ElapsedMilliseconds);
                logger.Info(infoMessage);

                if (isSuccess == true)
                {
                    logger.Info("status: ok");
                }
                else
                {
                    logger.Info("status: failed");
                }
            }
        }

        /// <summary>
        /// Retrieve Computer System Summary
        /// </summary>
        /// <param name="pCurrentComputerSystemSummary"></param>
        /// <returns></returns>
        static bool RetrieveComputerSystemSummary(ref ComputerSystemSummary pCurrentComputerSystemSummary)
        {
            bool isSuccess = false;

            // A null summary returns false without calling Read.
            if (pCurrentComputerSystemSummary == null)
            {
                return isSuccess;
            }

            // Delegates to ConnectBotBigDataManagement.Read, which populates the caller's object
            // through ref and reports success.
            isSuccess = (new ConnectBotBigDataManagement()).Read(ref pCurrentComputerSystemSummary);

            return isSuccess;
        }

        #region For Testing Web API

        /// <summary>
        /// Runs four queries with narrowing filters: empty UUID with 0 days and 0 count
        /// ("all_0day_0limit"), then this UUID with 0/0, 1/0 and 1/1. It prints each count and
        /// result, and the same list is passed by ref each time.
        /// </summary>
        static bool Query4ComputerSystemSummary()
        {
            #region Test motherboard_uuid, days, index, dataCount

            bool isSuccess = false;
            List<ComputerSystemSummary> computerSystemSummarys = null;
            string uuid = string.Empty;

            computerSystemSummarys = new List<ComputerSystemSummary>();

            isSuccess = Query4ComputerSystemSummary(string.Empty, 0, 0, ref computerSystemSummarys);
            System.Console.WriteLine("ComputerSystemSummary count={0}(result={1}, all_0day_0limit)", computerSystemSummarys.Count, isSuccess.ToString());

            // Fills uuid through ReadUUID; the remaining three queries filter on it.
            new ComputerSystemProductManagement().ReadUUID(out uuid);
            isSuccess = Query4ComputerSystemSummary(uuid, 0, 0, ref computerSystemSummarys);
            System.Console.WriteLine("ComputerSystemSummary count={0}(result={1}, uuid_0day_0limit)", computerSystemSummarys.Count, isSuccess);

            isSuccess = Query4ComputerSystemSummary(uuid, 1, 0, ref computerSystemSummarys);
            System.Console.WriteLine("ComputerSystemSummary count={0}(result={1}, uuid_1day_0limit)", computerSystemSummarys.Count, isSuccess);

            isSuccess = Query4ComputerSystemSummary(uuid, 1, 1, ref computerSystemSummarys);
            System.Console.WriteLine("ComputerSystemSummary count={0}(result={1}, uuid_1day_1limit)", computerSystemSummarys.Count, isSuccess);

            #endregion

            // Reflects only the last query (uuid, 1 day, count 1), not the earlier ones.
            return isSuccess;
        }

        static bool Query4ComputerSystemSummary(string motherboardUUID, UInt64 days, UInt64 dataCount, ref List<ComputerSystemSummary> pComputerSystemSummarys)
        {
            string query = string.Empty;
            // Passes the UUID, days and count filters straight to GetData, which fills the list
            // through ref.
            return (new PelraRaWebRequest()).GetData(motherboardUUID, days, dataCount, ref pComputerSystemSummarys);
        }

        /// <summary>
        /// Mirrors Query4ComputerSystemSummary for HardwareMonitorSummary records: the same four
        /// filter combinations, and the same shared list passed by ref.
        /// </summary>
        static bool Query4HardwareMonitorSummary()
        {
            #region Test motherboard_uuid, days, index, dataCount

            bool isSuccess = false;
            List<HardwareMonitorSummary> hardwareMonitorSummarys = null;
            string uuid = string.Empty;

            hardwareMonitorSummarys = new List<HardwareMonitorSummary>();

            isSuccess = Query4HardwareMonitorSummary(string.Empty, 0, 0, ref hardwareMonitorSummarys);
            System.Console.WriteLine("HardwareMonitorSummary count={0}(result={1}, all_0day_0limit)", hardwareMonitorSummarys.Count, isSuccess.ToString());

            new ComputerSystemProductManagement().ReadUUID(out uuid);
            isSuccess = Query4HardwareMonitorSummary(uuid, 0, 0, ref hardwareMonitorSummarys);
            System.Console.WriteLine("HardwareMonitorSummary count={0}(result={1}, uuid_0day_0limit)", hardwareMonitorSummarys.Count, isSuccess);

            isSuccess = Query4HardwareMonitorSummary(uuid, 1, 0, ref hardwareMonitorSummarys);
            System.Console.WriteLine("HardwareMonitorSummary count={0}(result={1}, uuid_1day_0limit)", hardwareMonitorSummarys.Count, isSuccess);

            isSuccess = Query4HardwareMonitorSummary(uuid, 1, 1, ref hardwareMonitorSummarys);
            System.Console.WriteLine("HardwareMonitorSummary count={0}(result={1}, uuid_1day_1limit)", hardwareMonitorSummarys.Count, isSuccess);

            #endregion

            // Like the summary test, only the final query's result is returned.
            return isSuccess;
        }

        static bool Query4HardwareMonitorSummary(string motherboardUUID, UInt64 days, UInt64 dataCount, ref List<HardwareMonitorSummary> pHardwareMonitorSummarys)
        {
            string query = string.Empty;
            // Calls the GetData overload that takes a HardwareMonitorSummary list, with the
            // filters unchanged.
            return (new PelraRaWebRequest()).GetData(motherboardUUID, days, dataCount, ref pHardwareMonitorSummarys);
        }

        #endregion For Testing Web API

        #region upload & save file
        /// <summary>
        /// Upload ComputerSystemSummary to Web server
        /// </summary>
        /// <param name="newComputerSystemSummary"></param>
        /// <returns></returns>
        static bool UploadComputerSystemSummary2WebServer(ComputerSystemSummary newComputerSystemSummary)
        {
            bool isSuccess = false;

            // A blank motherboard UUID returns false before any request is made, and Main then
            // logs "Upload failed".
            if (string.IsNullOrEmpty(newComputerSystemSummary.Motherboard.UUID) || string.IsNullOrWhiteSpace(newComputerSystemSummary.Motherboard.UUID))
            {
                return isSuccess;
            }

            // SendData's boolean becomes the upload result that Main reports.
            isSuccess = (new PelraRaWebRequest()).SendData(newComputerSystemSummary);

            return isSuccess;
        }

        /// <summary>
        /// Upload ComputerSystemSummary to Web server
        /// </summary>
        /// <returns></returns>
        static bool UploadComputerSystemSummary2WebServer()
        {
            // This overload reads a fresh summary itself instead of taking one, and sends it
            // without the UUID check the other overload performs.
            bool isSuccess = false;
            ComputerSystemSummary computerSystemSummary = null;

            computerSystemSummary = new ComputerSystemSummary();

            isSuccess = (new ConnectBotBigDataManagement()).Read(ref computerSystemSummary);
            // If Read reports failure, nothing is sent and false is returned.
            if (!isSuccess)
            {
                return isSuccess;
            }

            isSuccess = (new PelraRaWebRequest()).SendData(computerSystemSummary);

            return isSuccess;
        }

        /// <summary>
        /// Save ComputerSystemSummary to the specified file path
        /// </summary>
        /// <param name="newComputerSystemSummary"></param>
        /// <param name="saveJsonFilePath"></param>
        /// <param name="writeFileErrorDescription"></param>
        /// <returns></returns>
        static bool SaveComputerSystemSummary2File(ComputerSystemSummary newComputerSystemSummary, string saveJsonFilePath, out string writeFileErrorDescription)
        {
            bool isSuccess = false;
            string jsonStringComputerSystemSummary = string.Empty;

            // Assigned before any return, because C# requires an out parameter to be set on every
            // path.
            writeFileErrorDescription = string.Empty;

            // A blank path or a blank motherboard UUID returns false with an empty description, so
            // Main logs no error detail.
            if (string.IsNullOrEmpty(saveJsonFilePath) || string.IsNullOrWhiteSpace(saveJsonFilePath))
            {
                return isSuccess;
            }

            if (string.IsNullOrEmpty(newComputerSystemSummary.Motherboard.UUID) || string.IsNullOrWhiteSpace(newComputerSystemSummary.Motherboard.UUID))
            {
                return isSuccess;
            }

            try
            {
                // ConvertData.To serializes the summary into a string, and WriteAllText then
                // creates or overwrites the file at the given path.
                ConvertData.To(newComputerSystemSummary, out jsonStringComputerSystemSummary);
                System.IO.File.WriteAllText(saveJsonFilePath, jsonStringComputerSystemSummary);
                isSuccess = true;
            }
            catch (Exception ex)
            {
                isSuccess = false;
                // Captures type, message and stack trace for Main to log at Error level; isSuccess
                // stays false.
                writeFileErrorDescription = ex.ToString();
            }

            return isSuccess;
        }
        #endregion
        #endregion
    }
}
