/*
 * Collects one full hardware snapshot into a ComputerSystemSummary that the caller owns, and
 * separately forwards memory performance reads. The constructor creates one reader per hardware
 * area and keeps it for the object's lifetime, so repeated Read calls reuse the same readers. Read
 * first empties the summary's device lists, then queries every reader into fresh local holders.
 * Only afterwards does it copy clones of the results into the summary and stamp it with the
 * current UTC time. Physical memory has no reader field: both Read overloads go through the static
 * PhysicalMemoryResourceMonitor.
 */
namespace Norrano.ConnectBot
{
    using System;

    using Microsoft.Win32;

    using Norrano.WinRegistry;
    using Norrano.Xml;
    using Norrano.ConnectBot.Computer;
    using Norrano.ConnectBot.Computer.VideoController;
    using Norrano.ConnectBot.Computer.PhysicalMemory;
    using Norrano.ConnectBot.Computer.Monitor;
    using Norrano.ConnectBot.Computer.Net;
    using Norrano.ConnectBot.Computer.Motherboard;
    using Norrano.ConnectBot.Computer.BasicInputOutputSystem;
    using Norrano.ConnectBot.Computer.DiskDrive;
    using Norrano.ConnectBot.Computer.OperatingSystem;
    using Norrano.ConnectBot.Computer.InputDevice;
    using Norrano.ConnectBot.Computer.CentralProcessingUnit;

    /// <summary>
    /// The <see cref="ConnectBotBigDataManagement"/> class encapsulates a big data management routines for the IXTELIO ConnectBot.
    /// </summary>
    public class ConnectBotBigDataManagement
    {
        #region Private fields
        /// <summary>
        /// The readers are assigned once in the constructor and never replaced, and Read calls each
        /// of them without a null check.
        /// </summary>
        private GraphicsCardManagement m_graphicsCardManager;

        private DiskDriveManagement m_diskDriveManager;

        private ProcessorManagement m_processorManager;

        private InputDeviceManagement m_inputDeviceManager;

        private MonitorManagement m_monitorManager;

        private NetworkAdapterManagement m_networkAdapterManager;

        private BIOSManagement m_biosManager;

        private OperatingSystemManagement m_operatingSystemManager;

        private ComputerSystemProductManagement m_computerSystemProductManager;
        #endregion

        #region Public constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="Norrano.ConnectBot.ConnectBotBigDataManagement"/> class.
        /// </summary>
        public ConnectBotBigDataManagement()
        {
            // All nine readers are built eagerly, so an exception from any of their constructors
            // propagates out of this constructor rather than out of the first Read.
            m_graphicsCardManager = new GraphicsCardManagement();
            m_diskDriveManager = new DiskDriveManagement();
            m_processorManager = new ProcessorManagement();
            m_inputDeviceManager = new InputDeviceManagement();
            m_monitorManager = new MonitorManagement();
            m_networkAdapterManager = new NetworkAdapterManagement();
            m_biosManager = new BIOSManagement();
            m_operatingSystemManager = new OperatingSystemManagement();
            m_computerSystemProductManager = new ComputerSystemProductManagement();
        }
        #endregion

        #region Public methods
        /// <summary>
        /// Reads the computer system summary object.
        /// </summary>
        /// <returns>True if successful; false otherwise.</returns>
        public bool Read(ref ComputerSystemSummary pCurrentSystemSummary)
        {
            // Stays false when the summary is null and when the emptiness check below finds
            // nothing to copy; it becomes true only after every copy step has run.
            bool retVal = false;

            // Holders for the single-object areas; a holder that is still null after its read
            // leaves the summary's existing value for that area in place.
            Norrano.ConnectBot.Computer.Motherboard.ComputerSystemProductSummary motherboard = null;
            Norrano.ConnectBot.Computer.BasicInputOutputSystem.BIOSSummary bios = null;
            Norrano.ConnectBot.Computer.OperatingSystemSummary operatingSystem = null;
            Norrano.ConnectBot.Computer.CentralProcessingUnit.ProcessorSummary processor = null;
            // The list holders start null and each is allocated just before its reader call, so
            // every reader receives an empty list owned by this call.
            System.Collections.Generic.List<Norrano.ConnectBot.Computer.VideoController.VideoControllerSummary> videoControllers = null;
            System.Collections.Generic.List<Norrano.ConnectBot.Computer.PhysicalMemory.PhysicalMemorySummary> physicalMemorys = null;
            System.Collections.Generic.List<Norrano.ConnectBot.Computer.DiskDrive.DiskDriveSummary> diskDrives = null;
            System.Collections.Generic.List<Norrano.ConnectBot.Computer.Net.NetworkAdapterSummary> networkAdapters = null;
            System.Collections.Generic.List<Norrano.ConnectBot.Computer.InputDevice.InputDeviceSummary> inputDevices = null;
            System.Collections.Generic.List<Norrano.ConnectBot.Computer.Monitor.MonitorSummary> monitors = null;

            // A null summary is rejected before anything is cleared or read.
            if (pCurrentSystemSummary == null)
            {
                return retVal;
            }

            // The summary's device lists are emptied before reading, so devices from an earlier
            // snapshot never mix with the new ones. This requires the summary to arrive with
            // non-null lists.
            if (pCurrentSystemSummary.VideoControllers.Count > 0)
            {
                pCurrentSystemSummary.VideoControllers.Clear();
            }

            if (pCurrentSystemSummary.PhysicalMemorys.Count > 0)
            {
                pCurrentSystemSummary.PhysicalMemorys.Clear();
            }

            // These lists are cleared unconditionally; clearing an already empty list does
            // nothing, so this has the same effect as the guarded form above.
            pCurrentSystemSummary.DiskDrives.Clear();
            pCurrentSystemSummary.NetworkAdapters.Clear();
            pCurrentSystemSummary.InputDevices.Clear();
            pCurrentSystemSummary.Monitors.Clear();

            // Get Motherboard
            m_computerSystemProductManager.Read(out motherboard);

            // Get BIOS
            m_biosManager.Read(out bios);

            // Get OperatingSystem
            m_operatingSystemManager.Read(out operatingSystem);

            // Get Processor
            m_processorManager.Read(out processor);
            
            // Get video controllers
            videoControllers = new System.Collections.Generic.List<Norrano.ConnectBot.Computer.VideoController.VideoControllerSummary>();
            // Each reader fills its list through the ref parameter. Any result a reader call
            // returns is not used; only the holders are inspected afterwards.
            m_graphicsCardManager.Read(ref videoControllers);

            // Get physical memory data
            physicalMemorys = new System.Collections.Generic.List<Norrano.ConnectBot.Computer.PhysicalMemory.PhysicalMemorySummary>();
            // Memory modules come from the static monitor instead of a reader field, so they share
            // the source used by the performance overload below.
            PhysicalMemoryResourceMonitor.Read(ref physicalMemorys);
            
            // Get disk drives
            diskDrives = new System.Collections.Generic.List<Norrano.ConnectBot.Computer.DiskDrive.DiskDriveSummary>();
            m_diskDriveManager.Read(ref diskDrives);
            
            // Get network adapters.
            networkAdapters = new System.Collections.Generic.List<Norrano.ConnectBot.Computer.Net.NetworkAdapterSummary>();
            m_networkAdapterManager.Read(ref networkAdapters);
            
            // Get input devices.
            inputDevices = new System.Collections.Generic.List<Norrano.ConnectBot.Computer.InputDevice.InputDeviceSummary>();
            m_inputDeviceManager.Read(ref inputDevices);
            
            // Get monitors.
            monitors = new System.Collections.Generic.List<Norrano.ConnectBot.Computer.Monitor.MonitorSummary>();
            m_monitorManager.Read(ref monitors);

            // Fails when the board, firmware, system and processor holders are all null and the
            // video, memory, disk, network, input and monitor lists are all empty. In that case the
            // summary keeps its old scalar values, its lists stay empty from the clearing above,
            // and the timestamp is not updated.
            if (motherboard == null && bios == null && operatingSystem == null && processor == null && videoControllers.Count == 0 && physicalMemorys.Count == 0 && diskDrives.Count == 0 && networkAdapters.Count == 0 && inputDevices.Count == 0 && monitors.Count == 0)
            {
                return retVal;
            }

            if (motherboard != null)
            {
                // Each found object is stored as the result of its Clone rather than as the
                // instance the reader returned; the cast expects Clone to return the same summary
                // type.
                pCurrentSystemSummary.Motherboard = (Norrano.ConnectBot.Computer.Motherboard.ComputerSystemProductSummary)motherboard.Clone();
            }

            if (bios != null)
            {
                pCurrentSystemSummary.BIOS = (Norrano.ConnectBot.Computer.BasicInputOutputSystem.BIOSSummary)bios.Clone();
            }

            if (operatingSystem != null)
            {
                pCurrentSystemSummary.OperatingSystem = (Norrano.ConnectBot.Computer.OperatingSystemSummary)operatingSystem.Clone();
            }

            if (processor != null)
            {
                pCurrentSystemSummary.CPU = (Norrano.ConnectBot.Computer.CentralProcessingUnit.ProcessorSummary)processor.Clone();
            }

            // Update video controllers
            if (videoControllers.Count > 0)
            {
                // Devices are appended in the order the reader produced them. For example, two
                // graphics cards read as A then B end up as clones of A and B at indices 0 and 1.
                foreach (Norrano.ConnectBot.Computer.VideoController.VideoControllerSummary videoController in videoControllers)
                {
                    Norrano.ConnectBot.Computer.VideoController.VideoControllerSummary clonedVideoController = null;

                    clonedVideoController = (Norrano.ConnectBot.Computer.VideoController.VideoControllerSummary)videoController.Clone();

                    pCurrentSystemSummary.VideoControllers.Add(clonedVideoController);
                }
            }

            // Update physical memory data
            if (physicalMemorys.Count > 0)
            {
                foreach (Norrano.ConnectBot.Computer.PhysicalMemory.PhysicalMemorySummary physicalMemory in physicalMemorys)
                {
                    Norrano.ConnectBot.Computer.PhysicalMemory.PhysicalMemorySummary clonedPhysicalMemory = null;

                    clonedPhysicalMemory = (Norrano.ConnectBot.Computer.PhysicalMemory.PhysicalMemorySummary)physicalMemory.Clone();

                    pCurrentSystemSummary.PhysicalMemorys.Add(clonedPhysicalMemory);
                }
            }
            
            // Update network adapters.
            if (networkAdapters.Count > 0)
            {
                foreach (Norrano.ConnectBot.Computer.Net.NetworkAdapterSummary networkAdapter in networkAdapters)
                {
                    Norrano.ConnectBot.Computer.Net.NetworkAdapterSummary clonedNetworkAdapter = null;

                    clonedNetworkAdapter = (Norrano.ConnectBot.Computer.Net.NetworkAdapterSummary)networkAdapter.Clone();

                    pCurrentSystemSummary.NetworkAdapters.Add(clonedNetworkAdapter);
                }
            }
            
            // Update disk drives.
            if (diskDrives.Count > 0)
            {
                foreach (Norrano.ConnectBot.Computer.DiskDrive.DiskDriveSummary diskDrive in diskDrives)
                {
                    Norrano.ConnectBot.Computer.DiskDrive.DiskDriveSummary clonedDiskDrive = null;

                    clonedDiskDrive = (Norrano.ConnectBot.Computer.DiskDrive.DiskDriveSummary)diskDrive.Clone();

                    pCurrentSystemSummary.DiskDrives.Add(clonedDiskDrive);
                }
            }
            
            // Update input devices.
            if (inputDevices.Count > 0)
            {
                foreach (Norrano.ConnectBot.Computer.InputDevice.InputDeviceSummary inputDevice in inputDevices)
                {
                    Norrano.ConnectBot.Computer.InputDevice.InputDeviceSummary clonedInputDevice = null;

                    clonedInputDevice = (Norrano.ConnectBot.Computer.InputDevice.InputDeviceSummary)inputDevice.Clone();

                    pCurrentSystemSummary.InputDevices.Add(clonedInputDevice);
                }
            }
            
            // Update monitors.
            if (monitors.Count > 0)
            {
                foreach (Norrano.ConnectBot.Computer.Monitor.MonitorSummary monitor in monitors)
                {
                    Norrano.ConnectBot.Computer.Monitor.MonitorSummary clonedMonitor = null;

                    clonedMonitor = (Norrano.ConnectBot.Computer.Monitor.MonitorSummary)monitor.Clone();

                    pCurrentSystemSummary.Monitors.Add(clonedMonitor);
                }
            }

            // Set only on the success path. The value is UTC with a zero offset and marks when
            // this snapshot finished copying.
            pCurrentSystemSummary.LocalTimestamp = DateTimeOffset.UtcNow;

            retVal = true;

            return retVal;
        }
        
        /// <summary>
        /// Reads the memory performance data.
        /// </summary>
        /// <returns>True if successful; false otherwise.</returns>
        public bool Read(ref MemoryPerformanceData pCurrentMemoryPerformanceData)
        {
            bool retVal = false;

            // Any exception from the memory monitor is caught and reported only as a false result;
            // a null argument is passed to the monitor without a check.
            try
            {
                // Get physical memory data
                PhysicalMemoryResourceMonitor.Read(ref pCurrentMemoryPerformanceData);

                retVal = true;
            }
            catch (Exception ex)
            {
                retVal = false;
            }

            return retVal;
        }
        #endregion
    }
}
