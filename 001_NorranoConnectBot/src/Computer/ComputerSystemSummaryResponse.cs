/*
 * Extends the computer summary with the host's IP address text and gives the extended type its own
 * copy and comparison. Clone builds a new response, copies the version and clones each
 * single-object area and every device in each list. It then carries over the timestamp and host
 * IP. Equals walks the same fields in the same order and returns false at the first mismatch.
 */
using System.Linq;
using Norrano.ConnectBot.Computer.BasicInputOutputSystem;
using Norrano.ConnectBot.Computer.CentralProcessingUnit;
using Norrano.ConnectBot.Computer.DiskDrive;
using Norrano.ConnectBot.Computer.InputDevice;
using Norrano.ConnectBot.Computer.Motherboard;
using Norrano.ConnectBot.Computer.Net;
using Norrano.ConnectBot.Computer.PhysicalMemory;
using Norrano.ConnectBot.Computer.VideoController;
using Norrano.ConnectBot.Computer.Monitor;
using Norrano.ConnectBot.Net;

namespace Norrano.ConnectBot.Computer
{
    /// <summary>
    /// Inherits every hardware field from ComputerSystemSummary. The Clone override makes a copy
    /// keep both the derived type and HostIp.
    /// </summary>
    public class ComputerSystemSummaryResponse : ComputerSystemSummary, System.IEquatable<ComputerSystemSummaryResponse>
    {
        #region Constructors

        /// <summary>
        /// Creates a new instance of <see cref="ComputerSystemSummaryResponse" /> class.
        /// </summary>
        public ComputerSystemSummaryResponse()
        {
            // Empty until a caller sets it; Equals treats an empty address as different from a
            // null one.
            this.HostIp = string.Empty;
        }
        #endregion

        #region Public Methods

        public string HostIp
        {
            get;
            set;
        }

        /// <summary>
        /// Clones the object.
        /// </summary>
        public override object Clone()
        {
            // Only Version is set in the initializer. The remaining fields are filled after
            // construction, so the new object's lists are appended to rather than replaced.
            var clonedObject = new ComputerSystemSummaryResponse()
            {
                Version = this.Version,
            };

            // Each area is stored as the result of its own Clone, not as the same reference held
            // by this object.
            clonedObject.Motherboard = (ComputerSystemProductSummary)this.Motherboard.Clone();

            clonedObject.BIOS = (BIOSSummary)this.BIOS.Clone();

            clonedObject.OperatingSystem = (OperatingSystemSummary)this.OperatingSystem.Clone();

            clonedObject.CPU = (ProcessorSummary)this.CPU.Clone();

            // Device lists keep their order. For example, a response with three disks yields three
            // cloned disks at the same indices.
            foreach (VideoControllerSummary videoController in this.VideoControllers)
            {
                clonedObject.VideoControllers.Add((VideoControllerSummary)videoController.Clone());
            }

            foreach (PhysicalMemorySummary physicalMemory in this.PhysicalMemorys)
            {
                clonedObject.PhysicalMemorys.Add((PhysicalMemorySummary)physicalMemory.Clone());
            }

            foreach (DiskDriveSummary diskDrive in this.DiskDrives)
            {
                clonedObject.DiskDrives.Add((DiskDriveSummary)diskDrive.Clone());
            }

            foreach (NetworkAdapterSummary networkAdapter in this.NetworkAdapters)
            {
                clonedObject.NetworkAdapters.Add((NetworkAdapterSummary)networkAdapter.Clone());
            }

            foreach (InputDeviceSummary inputDevice in this.InputDevices)
            {
                clonedObject.InputDevices.Add((InputDeviceSummary)inputDevice.Clone());
            }

            foreach (MonitorSummary monitor in this.Monitors)
            {
                clonedObject.Monitors.Add((MonitorSummary)monitor.Clone());
            }

            // The timestamp and host IP are copied directly, without cloning.
            clonedObject.LocalTimestamp = this.LocalTimestamp;

            clonedObject.HostIp = this.HostIp;

            return clonedObject;
        }

        /// <summary>
        /// Determines whether the passed object equals to the current object.
        /// </summary>
        /// <param name="other">Another <see cref="ComputerSystemSummaryResponse" /> object compared to the current one.</param>
        public bool Equals(ComputerSystemSummaryResponse other)
        {
            bool result = false;

            // Checks run from version down to host IP and stop at the first field that differs.
            if (this.Version.CompareTo(other.Version) != 0)
            {
                return result;
            }

            if (this.Motherboard.Equals(other.Motherboard) == false)
            {
                return result;
            }

            if (this.BIOS.Equals(other.BIOS) == false)
            {
                return result;
            }

            if (this.OperatingSystem.Equals(other.OperatingSystem) == false)
            {
                return result;
            }

            if (this.CPU.Equals(other.CPU) == false)
            {
                return result;
            }

            if (this.VideoControllers.SequenceEqual(other.VideoControllers) == false)
            {
                return result;
            }

            if (this.PhysicalMemorys.SequenceEqual(other.PhysicalMemorys) == false)
            {
                return result;
            }

            if (this.DiskDrives.SequenceEqual(other.DiskDrives) == false)
            {
                return result;
            }

            if (this.NetworkAdapters.SequenceEqual(other.NetworkAdapters) == false)
            {
                return result;
            }

            if (this.InputDevices.SequenceEqual(other.InputDevices) == false)
            {
                return result;
            }

            if (this.Monitors.SequenceEqual(other.Monitors) == false)
            {
                return result;
            }
            
            // DateTimeOffset comparison is by instant, so the same moment written with different
            // offsets counts as equal.
            if (this.LocalTimestamp.CompareTo(other.LocalTimestamp) != 0)
            {
                return result;
            }

            // Compared ignoring case with the invariant culture. IPv4 text must match exactly,
            // while IPv6 text such as FE80::1 and fe80::1 compares equal.
            if (string.Compare(this.HostIp, other.HostIp, ignoreCase: true, culture: System.Globalization.CultureInfo.InvariantCulture) != 0)
            {
                return result;
            }
            
            result = true;

            return result;
        }
        #endregion
    }
}
