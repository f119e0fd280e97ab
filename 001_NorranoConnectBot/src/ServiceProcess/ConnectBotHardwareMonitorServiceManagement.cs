/*
 * Wraps a ServiceController bound to one fixed Windows service name so that callers can query,
 * start, stop, pause and resume that service. The controller is created once in the constructor,
 * and each method reads or refreshes its cached status before acting. Start and Stop wait a
 * bounded number of seconds for the target state and print failures to the console. Pause and
 * Continue instead poll once a second until the status changes, for as many seconds as Start
 * waits. IsInstall detects whether the service exists by trying to read its status.
 */
namespace Norrano.ConnectBot.ServiceProcess
{
    using System;
    using System.Threading;
    using System.ServiceProcess;

    /// <summary>
    /// The <see cref="ConnectBotHardwareMonitorServiceManagement"/> class encapsulates a background
    /// HardwareMonitorService utility for the ConnectBot project.
    /// </summary>
    [Serializable]
    public class ConnectBotHardwareMonitorServiceManagement
    {
        #region Protected fields
        /// <summary>
        /// The service controller for the HardwareMonitorService.
        /// </summary>
        protected ServiceController m_serviceMgr;  
        #endregion

        #region Private constants
        /// <summary>
        /// The name the controller binds to. The service control manager is consulted only when
        /// status is first read, not when the controller is constructed.
        /// </summary>
        private const string STR_NAME_SERVICE = "BriroLix";
        /// <summary>
        /// Wait limit in seconds for Start() and Stop(); TimeSpan.FromSeconds turns 6 into six
        /// seconds.
        /// </summary>
        private const int VAL_TIMEOUT_WAIT_FOR_STATUS = 6;
        #endregion

        #region Public constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="Norrano.ConnectBot.ServiceProcess.ConnectBotHardwareMonitorServiceManagement"/> class.
        /// </summary>
        public ConnectBotHardwareMonitorServiceManagement()
        {
            this.ServiceName = STR_NAME_SERVICE;

            InitObjects(this.ServiceName); 
        }
        #endregion

        #region Properties
        /// <summary>
        /// Gets the name of the service.
        /// </summary>
        public string ServiceName { get; protected set; }

        /// <summary>
        /// Gets the status of the ConnectBot HardwareMonitorService.
        /// </summary>
        public ServiceControllerStatus Status
        {
            get
            {
                // If no controller was ever created, the service reads as Stopped.
                if (this.m_serviceMgr == null)
                {
                    return ServiceControllerStatus.Stopped;
                }

                // ServiceController caches its status, so Refresh is needed to see changes made
                // since the last read. Reading the status of a service that does not exist throws
                // out of this getter.
                this.m_serviceMgr.Refresh();

                return this.m_serviceMgr.Status;
            }
        }  
        #endregion

        #region Public methods
        /// <summary>
        /// Starts the ConnectBot HardwareMonitorService.
        /// </summary>
        public void Start()
        {
            try
            {
 	            // Any exception that escapes the timed overload is printed instead of rethrown.
 	            this.Start(VAL_TIMEOUT_WAIT_FOR_STATUS);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }
        }

        /// <summary>
        /// Starts the ConnectBot HardwareMonitorService with specific timeout period.
        /// </summary>
        public virtual void Start(double timeout)
        {
            // Refresh and the status check sit outside the try block, so a missing service throws
            // from this overload; only the parameterless Start catches that exception. Only a
            // fully Stopped service is started, and every other state returns at once.
            if (this.m_serviceMgr == null)
            {
                return;
            }

            this.m_serviceMgr.Refresh();

            if (this.m_serviceMgr.Status != ServiceControllerStatus.Stopped)
            {
                return;
            }

            try
            {
                this.m_serviceMgr.Start();

                // WaitForStatus throws System.ServiceProcess.TimeoutException when Running is not
                // reached within the limit. The catch below prints that exception, so a slow start
                // shows up as an error on the console.
                this.m_serviceMgr.WaitForStatus(ServiceControllerStatus.Running, TimeSpan.FromSeconds(timeout));

                Console.WriteLine("The {0} service status is now set to {1}.", this.ServiceName, this.m_serviceMgr.Status.ToString());
            }

            catch (Exception e)
            {
                Console.WriteLine(e);
            }
        }

        /// <summary>
        /// Stops the ConnectBot HardwareMonitorService.
        /// </summary>
        public void Stop()
        {
            if (this.m_serviceMgr == null)
            {
                return;
            }

            // This returns early only when the service is already Stopped, so a pending or paused
            // service is sent a stop request. As in Start, an exception from Refresh here is not
            // caught.
            this.m_serviceMgr.Refresh();

            if (this.m_serviceMgr.Status == ServiceControllerStatus.Stopped)
            {
                return;
            }

            try
            {
                this.m_serviceMgr.Stop();
                
                this.m_serviceMgr.Refresh();

                // Waits up to the same six seconds as Start(), and a timeout is caught and
                // printed.
                this.m_serviceMgr.WaitForStatus(ServiceControllerStatus.Stopped, TimeSpan.FromSeconds(VAL_TIMEOUT_WAIT_FOR_STATUS));
                
                Console.WriteLine("The {0} service status is now set to {1}.", this.ServiceName, this.m_serviceMgr.Status.ToString());
            }

            catch (Exception e)
            {
                Console.WriteLine(e);
            } 
        }

        /// <summary>
        /// Continues the ConnectBot HardwareMonitorService.
        /// </summary>
        public void Continue()
        {
            if (this.m_serviceMgr == null)
            {
                return;
            }

            // Services that do not accept pause and continue are left alone without any message.
            // Nothing in this method is wrapped in a try, so controller exceptions reach the
            // caller.
            if (!this.m_serviceMgr.CanPauseAndContinue)
            {
                return;
            }
            
            // Continue the paused service.
            this.m_serviceMgr.Continue();

            // Wait while the service is still paused, for at most six seconds.
            int waitedSeconds = 0;
            while (this.m_serviceMgr.Status == ServiceControllerStatus.Paused &&
                   waitedSeconds++ < VAL_TIMEOUT_WAIT_FOR_STATUS)
            {
                // The loop ends on the first refreshed status other than Paused, which can be
                // ContinuePending rather than Running, or when the six seconds have passed.
                Thread.Sleep(1000); // wait a second
                this.m_serviceMgr.Refresh(); // refresh the current status of service
            }

            Console.WriteLine("Status = " + this.m_serviceMgr.Status);
        }

        /// <summary>
        /// Pauses the ConnectBot HardwareMonitorService.
        /// </summary>
        public void Pause()
        {
            if (this.m_serviceMgr == null)
            {
                return;
            }

            // Same precondition as Continue: the service must accept pause and continue, and
            // exceptions are not caught.
            if (!this.m_serviceMgr.CanPauseAndContinue)
            {
                return;
            }
            
            // Pause the service.
            this.m_serviceMgr.Pause();
 
            // Wait until the service is paused, for at most six seconds.
            int waitedSeconds = 0;
            while (this.m_serviceMgr.Status != ServiceControllerStatus.Paused &&
                   waitedSeconds++ < VAL_TIMEOUT_WAIT_FOR_STATUS)
            {
                // The loop exits once the refreshed status is Paused, or when the six seconds
                // have passed, so a service that fails to pause or stops does not block the
                // calling thread for good.
                Thread.Sleep(1000); // wait a second
                this.m_serviceMgr.Refresh(); // refresh the current status of service
            }
 
            Console.WriteLine("Status = " + this.m_serviceMgr.Status);
        }

        /// <summary>
        /// Determines whether the ConnectBot HardwareMonitorService is installed.
        /// </summary>
        /// <returns>True is installed; otherwise false.</returns>
        public bool IsInstall()
        {
            bool retVal = false;

            if (this.m_serviceMgr == null)
            {
                return retVal;
            }

            try
            {
                // Reading Status for a service name that does not exist throws
                // InvalidOperationException, which is how a missing install is detected; the value
                // itself is discarded.
                var status = this.m_serviceMgr.Status;

                retVal = true;
            }
            catch (Exception)
            {
                retVal = false;
            }

            return retVal;
        }
        #endregion

        #region Private methods
        /// <summary>
        /// Initializes all managers and objects.
        /// </summary>
        /// <param name="serviceName">The name of the service to control.</param>
        private void InitObjects(string serviceName)
        {
            if (this.m_serviceMgr == null)
            {
                // Binding by name does not contact the service yet, so construction succeeds even
                // when the service is not installed.
                this.m_serviceMgr = new ServiceController(serviceName);
            }
        }
        #endregion
    }
}
