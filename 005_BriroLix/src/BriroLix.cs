/*
 * Runs as a Windows service that repeatedly launches GalraRix.exe with --UploadData, but only when
 * the stored ConnectBot preferences show that the privacy policy was accepted and uploading is
 * switched on. OnStart reads the upload interval through a PelraRa web request, falling back to 60
 * minutes, and stores it in HardwareMonitorInterval. It then creates the engine service manager
 * and subscribes to its Running and Stopped events. If the engine is already running, the
 * repeating monitor timer starts at once; otherwise a one-shot timer starts the engine after five
 * seconds, and the Running event starts the monitor timer. The engine stopping, or any failure
 * while starting, stops this service, and OnStop tears down the timer and the manager.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Diagnostics;
using System.Data;
using System.Runtime.InteropServices;
using System.Timers;
using System.ServiceProcess;
using System.IO;

using log4net;
using log4net.Config;

using Norrano.Engine;
using Norrano.Engine.ServiceProcess;
using Norrano.SystemManagement;
using Norrano.ConnectBot;
using Norrano.ConnectBot.PelraRa;

namespace BriroLix
{
    public partial class BriroLix : ServiceBase
    {
        /// <summary>
        /// Default interval in minutes, used whenever the server gives no usable interval; 60.0
        /// becomes a 3,600,000 ms timer.
        /// </summary>
        private const double    VAL_HARDWARE_MONITOR_SCAN_INTERVAL_MINUTE = 60.0;
        private const string    TXT_HWM_CMD_EXE                           = "GalraRix.exe";
        private const string    TXT_HWM_CMD_NAME                          = "GalraRix";

        /// <summary>
        /// Created in OnStart and set back to null by FreeEngineObjects; its Running and Stopped
        /// events drive the monitor timer and the lifetime of this service.
        /// </summary>
        private EasyTuneEngineServiceAsynchronizeManagement m_easyTuneEngineManager = null;

        /// <summary>
        /// Repeating timer that triggers each upload run; it is null whenever no monitor is
        /// running, and the Elapsed handler compares its sender against it to tell whether that
        /// timer is still current.
        /// </summary>
        private Timer m_hardwareMonitorTimer = null;
        /// <summary>
        /// Keeps the interval chosen in OnStart so that EasyTuneEngineService_Running, which fires
        /// later, can start the monitor timer with it; OnStop resets it to zero.
        /// </summary>
        public TimeSpan HardwareMonitorInterval { get; set; }

        private ILog m_logManager = null;

        public BriroLix()
        {
            InitializeComponent();

            // The logger is taken before log4net is configured, and the config file is looked up
            // beside the executing assembly rather than in the process's current directory.
            m_logManager = LogManager.GetLogger(typeof(BriroLix));
            XmlConfigurator.Configure(new FileInfo(Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), "log4net-BriroLix.xml")));
        }
        protected override void OnStart(string[] args)
        {
            bool                                _IsStopService       = false;
            TimeSpan                            _currentInterval     = TimeSpan.Zero;
            ConnectBotPreferences               _connectBotPreferences   = null;

            WriteServiceInfoLog("In OnStart");

            //1.Check privacy statement
            _connectBotPreferences = new ConnectBotPreferences();
            // Either preference check failing calls Stop and returns before any timer or engine
            // manager exists, so OnStop finds nothing to tear down.
            if (!_connectBotPreferences.IsAcceptPrivacyPolicy())
            {
                Stop();
                WriteServiceInfoLog("Stop service. The user did not accept the Privacy Statement.");
                return;
            }

            //2.Check the ConnectBot Setting for auto upload data to server
            if (!_connectBotPreferences.IsEnableUploadHardwareSummaryService())
            {
                Stop();
                WriteServiceInfoLog("Stop service. The user did not turn on switch for uploading data to Fabrikam server.");
                return;
            }

            //3.Get upload interval from the server
            RetrieveHardwareMonitorInterval(ref _currentInterval);

            //4.Start the HardwareMonitor with a interval
            HardwareMonitorInterval = _currentInterval;
            // A missing engine installation or a failed setup leaves _IsStopService true; the null
            // check covers a manager constructor that threw before the field was assigned.
            InitEnvironmentControlServiceAsynchronizeManagementObject(out _IsStopService);
            if ((_IsStopService == true) || (m_easyTuneEngineManager == null))
            {
                Stop();
                WriteServiceErrorLog("Stop service, caused by EasyTune Engine service.#1");
                return;
            }
            try
            {
                // When the engine is not running yet, a one-shot timer starts it after five
                // seconds and the Running event starts monitoring later; otherwise monitoring
                // starts now with the interval just read.
                if (m_easyTuneEngineManager.Status != ServiceControllerStatus.Running)
                {
                    StartEngineTimer(TimeSpan.FromSeconds(5));
                }
                else
                {
                    StartHardwareMonitorTimer(_currentInterval);
                }

                _IsStopService = false;
            }
            catch (Exception _exception)
            {
                // System.Timers.Timer throws ArgumentException for an interval above
                // Int32.MaxValue milliseconds, and that exception ends up here.
                _IsStopService = true;
                WriteServiceErrorLog("Failed to start hardware monitor timer.", _exception);
            }
            finally
            {
                // The try path always clears the flag, so Stop is reached only after an exception.
                if (_IsStopService == true)
                {
                    Stop();
                    WriteServiceErrorLog("Stop service, caused by EasyTune Engine service.#2");
                }
            }

            WriteServiceInfoLog("End OnStart");
        }

        protected override void OnStop()
        {
            WriteServiceInfoLog("In onStop.");

            // Stopping the timer before freeing the manager means no further upload run starts
            // once the engine objects are gone; both helpers do nothing when their object is
            // already null, as after an early return in OnStart or after the engine's Stopped
            // event.
            StopHardwareMonitorTimer();
            HardwareMonitorInterval = TimeSpan.Zero;
            FreeEngineObjects();
        }
        
        #region Write log

        /// <summary>
        /// Each logging helper does nothing while m_logManager is null, so any method can log
        /// without checking it first.
        /// </summary>
        private void WriteServiceInfoLog(string message)
        {
            if (m_logManager == null) { return; }
            m_logManager.Info(message);
        }

        private void WriteServiceInfoLog(string message, Exception exception)
        {
            if (m_logManager == null) { return; }
            m_logManager.Info(message, exception);
        }

        private void WriteServiceWarnLog(string message)
        {
            if (m_logManager == null) { return; }
            m_logManager.Warn(message);
        }

        private void WriteServiceWarnLog(string message, Exception exception)
        {
            if (m_logManager == null) { return; }
            m_logManager.Warn(message, exception);
        }

        private void WriteServiceErrorLog(string message)
        {
            if (m_logManager == null) { return; }
            m_logManager.Error(message);
        }

        private void WriteServiceErrorLog(string message, Exception exception)
        {
            if (m_logManager == null) { return; }
            m_logManager.Error(message, exception);
        }

        #endregion

        #region Start&close timer

        /// <summary>
        /// On first use this creates an auto-resetting timer with the given interval; when a timer
        /// already exists, it is only restarted, which resets the countdown and keeps that timer's
        /// current Interval.
        /// </summary>
        private void StartHardwareMonitorTimer(TimeSpan newTimeSpan)
        {
            if (m_hardwareMonitorTimer == null)
            {
                m_hardwareMonitorTimer = new Timer(newTimeSpan.TotalMilliseconds);
                m_hardwareMonitorTimer.AutoReset = true;
                m_hardwareMonitorTimer.Elapsed += HardwareMonitorTimer_Elapsed;
                m_hardwareMonitorTimer.Start();
            }
            else
            {
                if (m_hardwareMonitorTimer.Enabled == true)
                {
                    m_hardwareMonitorTimer.Stop();
                }

                m_hardwareMonitorTimer.Start();
            }
        }

        /// <summary>
        /// Detaching the handler and disposing the timer leaves m_hardwareMonitorTimer null, and a
        /// running Elapsed handler checks for this before restarting its timer.
        /// </summary>
        private void StopHardwareMonitorTimer()
        {
            if (m_hardwareMonitorTimer == null) { return; }
            m_hardwareMonitorTimer.Stop();
            m_hardwareMonitorTimer.Elapsed -= HardwareMonitorTimer_Elapsed;
            m_hardwareMonitorTimer.Dispose();
            m_hardwareMonitorTimer = null;
        }  

        private void HardwareMonitorTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            bool                                    _processStatus = false;
            System.Timers.Timer                     _timer         = null;
            string                                  _message       = string.Empty;
            System.Diagnostics.Stopwatch            _sw            = null;
                 
            _timer = sender as System.Timers.Timer;
            if (_timer == null) { return; }
            // The timer stays stopped for the whole run, so the interval does not keep elapsing
            // while the upload call runs, and the next interval is counted from the end of this
            // run.
            _timer.Stop();

            _sw = System.Diagnostics.Stopwatch.StartNew();
            // The logged time covers UploadHardwareMonitorDataByCommand alone, together with the
            // status it returned.
            _processStatus = UploadHardwareMonitorDataByCommand();
            _sw.Stop();
            _message = string.Format("{0} is spent {1}ms in HardwareMonitorTimer_Elapsed event.(status = {2})",
                                        TXT_HWM_CMD_EXE,
                                        _sw.ElapsedMilliseconds,
                                        _processStatus.ToString());
            WriteServiceInfoLog(_message);

            // A timer that OnStop has dropped during this run stays stopped.
            if (_timer == m_hardwareMonitorTimer)
            {
                _timer.Start();
            }
        }

        private void StartEngineTimer(TimeSpan newTimeSpan)
        {
            // The timer is reachable only through its Elapsed handler, which stops and disposes it
            // on the first tick, so it acts as a single delay before the engine is started.
            Timer                _timer           = new Timer(newTimeSpan.TotalMilliseconds);
            _timer.Elapsed += StartEngineTimer_Elapsed;
            _timer.Start();
        }

        private void StartEngineTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            System.Timers.Timer    _timer       = null;

            _timer = sender as System.Timers.Timer;
            if (_timer == null) { return; }
            _timer.Stop();
            _timer.Dispose();

            try
            {
                // The manager may already be null if OnStop or the Stopped event freed it during
                // the delay; a failed start stops this service, because monitoring begins only
                // from the Running event.
                if (m_easyTuneEngineManager != null)
                {
                    m_easyTuneEngineManager.Start();
                }
            }
            catch (Exception _exception)
            {
                WriteServiceErrorLog("Failed to start EasyTune Engine Service by Timer.", _exception);
                Stop();
            }
        }

        #endregion

        #region EasyTune Engine Service

        /// <summary>
        /// Returns whether setup ran without an exception, while pbStopService tells the caller
        /// whether to stop: an uninstalled engine gives true with pbStopService true, a working
        /// setup gives true with false, and an exception gives false with true; OnStart looks only
        /// at pbStopService.
        /// </summary>
        private bool InitEnvironmentControlServiceAsynchronizeManagementObject(out bool pbStopService)
        {
            bool    retValue      = false;

            pbStopService = true;

            try
            {
                m_easyTuneEngineManager = new EasyTuneEngineServiceAsynchronizeManagement();

                if (m_easyTuneEngineManager.IsInstall() != true)
                {
                    pbStopService = true;
                    retValue = true;

                    return retValue;
                }
                else
                {
                    // Handlers are attached only for an installed engine; FreeEngineObjects
                    // detaches the same two.
                    m_easyTuneEngineManager.Running += EasyTuneEngineService_Running;
                    m_easyTuneEngineManager.Stopped += EasyTuneEngineService_Stopped;

                    pbStopService = false;
                    retValue = true;
                }
            }
            catch (Exception _exception)
            {
                pbStopService = true;
                retValue = false;
                WriteServiceErrorLog("Initialize EnvironmentControlServiceAsynchronizeManagement object is failed.", _exception);
            }

            return retValue;
        }

        /// <summary>
        /// Returns true only when the manager exists, reports itself installed and has status
        /// Running; each failed check returns false at once.
        /// </summary>
        private bool InitEngineObjects()
        {
            //Check whether the EasyTune Engine service is installed.
            bool retValue = false;

            if (m_easyTuneEngineManager == null)
            {
                return retValue;
            }

            //If EasyTune Engine service was uninstalled, the value will be false.
            if (m_easyTuneEngineManager.IsInstall() != true)
            {
                return retValue;
            }

            //If service was not running, the value will be false.
            if (m_easyTuneEngineManager.Status != ServiceControllerStatus.Running)
            {
                return retValue;
            }

            retValue = true;
            return retValue;
        }

        private void FreeEngineObjects()
        {
            if (m_easyTuneEngineManager != null)
            {
                // Detaching the handlers before Dispose keeps the manager from calling back into
                // this service; setting the field to null makes a repeated call, such as from both
                // the Stopped event and OnStop, do nothing.
                m_easyTuneEngineManager.Running -= EasyTuneEngineService_Running;
                m_easyTuneEngineManager.Stopped -= EasyTuneEngineService_Stopped;
                m_easyTuneEngineManager.Dispose();
                m_easyTuneEngineManager = null;
            }
        }

        /// <summary>
        /// The monitor timer takes HardwareMonitorInterval, set in OnStart; if a timer already
        /// exists, it is just restarted.
        /// </summary>
        private void EasyTuneEngineService_Running(object sender, EventArgs e)
        {
            WriteServiceInfoLog("EasyTune Engine service in OnStart.");

            try
            {
                StartHardwareMonitorTimer(HardwareMonitorInterval);
            }
            catch (Exception _exception)
            {
                WriteServiceErrorLog("Stop service, caused by StartHardwareMonitorTimer.", _exception);
                Stop();
            }
        }

        /// <summary>
        /// Freeing the manager first means the OnStop that follows has nothing left to dispose.
        /// </summary>
        private void EasyTuneEngineService_Stopped(object sender, EventArgs e)
        {
            WriteServiceInfoLog("EasyTune Engine service in OnStop by another process.");

            FreeEngineObjects();
            Stop();
        }

        #endregion

        #region

        /// <summary>
        /// Returns false only when cmd.Exists is false; when a process for the executable is
        /// already present, no second one is launched and the result is still true, so the result
        /// tells whether the command was available, not whether an upload finished.
        /// </summary>
        private bool UploadHardwareMonitorDataByCommand()
        {
            bool            retValue                   = false;
            AppProcess      cmd                        = null;
          
            cmd = new AppProcess(TXT_HWM_CMD_EXE);
            cmd.Arguments = "--UploadData";

            if (cmd.Exists == false) { return retValue; }
            if (cmd.IsProcessExist() != true)
            {
                cmd.Start(true, true);
            }

            retValue = true;
            return retValue;
        }

        private bool RetrieveHardwareMonitorInterval(ref TimeSpan pCurrentInterval)
        {
            bool                        retValue           = false;
            PelraRaUploadConfig     configuration      = null;
            string                      _message           = string.Empty;

            //Assign default scan interval period first
            pCurrentInterval = TimeSpan.FromMinutes(VAL_HARDWARE_MONITOR_SCAN_INTERVAL_MINUTE);
            try
            {
                //Get sensor upload interval from the server
                retValue = new PelraRaWebRequest().GetData(out configuration);
                // A false GetData result returns with the 60-minute default already in place, and
                // the finally block sets it again.
                if (retValue == false)
                {
                    WriteServiceWarnLog("Failed to get SensorUploadInterval from remote server. #1");
                    return retValue;
                }
                
                // A null configuration returns the true GetData result, while the interval stays
                // at the 60-minute default.
                if (configuration == null)
                {
                    WriteServiceWarnLog("Failed to get SensorUploadInterval from remote server. #2");
                    return retValue;
                }

                _message = string.Format("SensorUploadInterval = {0}", configuration.SensorUploadInterval);
                WriteServiceInfoLog(_message);

                //If the response is ok, then SensorUploadInterval comes to effect
                if (configuration.SensorUploadInterval > 0)
                {
                    // SensorUploadInterval is read as milliseconds: 1800000 gives 30 minutes,
                    // while 0 or a negative value keeps the 60-minute default.
                    pCurrentInterval = TimeSpan.FromMilliseconds(configuration.SensorUploadInterval);
                }
            }
            catch (Exception _exception)
            {
                retValue = false;
                WriteServiceErrorLog("Exception has occurred in RetrieveHardwareMonitorInterval.", _exception);
            }
            finally
            {
                // Whenever the result is false, including after an exception thrown part way
                // through, the interval is reset to the default, so callers always get a positive
                // interval.
                if (retValue == false)
                {
                    pCurrentInterval = TimeSpan.FromMinutes(VAL_HARDWARE_MONITOR_SCAN_INTERVAL_MINUTE);
                }
            }           

            return retValue;
        }

        #endregion
    }
}
