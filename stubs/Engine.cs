/*
 * Stand-in for the EasyTune Engine service (Norrano.Engine.ServiceProcess), a host program these
 * machines lack: its state is the "EasyTuneEngine" value of the machine file (see MachineFile):
 * absent, the service is not installed; else "Running" or "Stopped".
 */
namespace Norrano.Engine.ServiceProcess
{
    using System;
    using System.IO;
    using System.ServiceProcess;
    using System.Threading;

    public class EasyTuneEngineServiceManagement
    {
        public ServiceControllerStatus Status
        {
            get
            {
                string state = State;
                if (state == null)
                {
                    throw new InvalidOperationException("The EasyTune Engine service is not installed.");
                }

                return (ServiceControllerStatus)Enum.Parse(typeof(ServiceControllerStatus), state);
            }
        }

        protected static string State
        {
            get { return (string)MachineFile.Load()["EasyTuneEngine"]; }
        }

        public bool IsInstall()
        {
            return State != null;
        }
    }

    /// <summary>
    /// Watches the service state once a second and raises Running or Stopped when it turns so;
    /// Start() starts the service, writing its new state to the machine file.
    /// </summary>
    public class EasyTuneEngineServiceAsynchronizeManagement : EasyTuneEngineServiceManagement, IDisposable
    {
        private readonly Timer m_watcher;
        private string m_lastState;

        public EasyTuneEngineServiceAsynchronizeManagement()
        {
            m_lastState = State;
            m_watcher = new Timer(state => Watch(), null, 1000, 1000);
        }

        public event EventHandler Running;

        public event EventHandler Stopped;

        public void Start()
        {
            var machine = MachineFile.Load();
            machine["EasyTuneEngine"] = ServiceControllerStatus.Running.ToString();
            File.WriteAllText(MachineFile.Path, machine.ToString());
            Watch();
        }

        public void Dispose()
        {
            m_watcher.Dispose();
        }

        private void Watch()
        {
            EventHandler raised;
            lock (m_watcher)
            {
                string state = State;
                if (state == m_lastState)
                {
                    return;
                }

                m_lastState = state;
                raised = state == ServiceControllerStatus.Running.ToString() ? Running : state == ServiceControllerStatus.Stopped.ToString() ? Stopped : null;
            }

            raised?.Invoke(this, EventArgs.Empty);
        }
    }
}
