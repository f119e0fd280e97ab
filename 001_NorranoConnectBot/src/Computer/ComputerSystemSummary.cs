/*
 * Holds one snapshot of a machine's hardware and operating system, gathered into single items
 * (motherboard, BIOS, OS, CPU) and ordered lists of devices. The constructor makes every member
 * non-null, so Clone and Equals can call into each member without checks. Clone builds a new
 * instance and fills it by calling each member's own Clone. Equals compares member by member in a
 * fixed order and returns false at the first difference. The timestamp takes part in equality, so
 * two snapshots of identical hardware taken at different moments are not equal.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MB = Norrano.ConnectBot.Computer.Motherboard;
using BIOS = Norrano.ConnectBot.Computer.BasicInputOutputSystem;
using CPU = Norrano.ConnectBot.Computer.CentralProcessingUnit;
using VC = Norrano.ConnectBot.Computer.VideoController;
using PM = Norrano.ConnectBot.Computer.PhysicalMemory;
using DD = Norrano.ConnectBot.Computer.DiskDrive;
using Net = Norrano.ConnectBot.Computer.Net;
using ID = Norrano.ConnectBot.Computer.InputDevice;
using MON = Norrano.ConnectBot.Computer.Monitor;

namespace Norrano.ConnectBot.Computer
{
	public class ComputerSystemSummary : IEquatable<ComputerSystemSummary>
	{
		#region 建構 / 解構
		/// <summary>
		/// Every reference member starts non-null and every list starts empty, so a fresh instance
		/// can be cloned or compared at once.
		/// </summary>
		public ComputerSystemSummary()
		{
			// 建構項目
			Version = new Version(1, 0, 0, 0);
			this.Motherboard = new MB.ComputerSystemProductSummary();
			this.BIOS = new BIOS.BIOSSummary();
			this.OperatingSystem = new OperatingSystemSummary();
			this.CPU = new CPU.ProcessorSummary();
			this.VideoControllers = new List<VC.VideoControllerSummary>();
			this.PhysicalMemorys = new List<PM.PhysicalMemorySummary>();
			this.DiskDrives = new List<DD.DiskDriveSummary>();
			this.NetworkAdapters = new List<Net.NetworkAdapterSummary>();
			this.InputDevices = new List<ID.InputDeviceSummary>();
			this.Monitors = new List<MON.MonitorSummary>();
			// UtcNow gives an offset of zero; Clone overwrites this value with the source's
			// timestamp.
			this.LocalTimestamp = DateTimeOffset.UtcNow;
		}
		#endregion

		#region 屬性宣告
		/// <summary>
		/// The protected setter still lets Clone copy the version, because Clone runs inside this
		/// class.
		/// </summary>
		public Version Version
		{
			get;
			protected set;
		}

		public MB.ComputerSystemProductSummary Motherboard
		{
			get;
			set;
		}

		public BIOS.BIOSSummary BIOS
		{
			get;
			set;
		}

		public OperatingSystemSummary OperatingSystem
		{
			get;
			set;
		}

		public CPU.ProcessorSummary CPU
		{
			get;
			set;
		}

		public List<VC.VideoControllerSummary> VideoControllers
		{
			get;
			set;
		}

		public List<PM.PhysicalMemorySummary> PhysicalMemorys
		{
			get;
			set;
		}

		public List<DD.DiskDriveSummary> DiskDrives
		{
			get;
			set;
		}

		public List<Net.NetworkAdapterSummary> NetworkAdapters
		{
			get;
			set;
		}

		public List<ID.InputDeviceSummary> InputDevices
		{
			get;
			set;
		}

		public List<MON.MonitorSummary> Monitors
		{
			get;
			set;
		}

		/// <summary>
		/// Part of equality, so it must be copied exactly for a clone to compare equal to its
		/// source.
		/// </summary>
		public DateTimeOffset LocalTimestamp
		{
			get;
			set;
		}
		#endregion

		#region 方法宣告
		/// <summary>
		/// 複製
		/// </summary>
		/// <returns></returns>
		public virtual object Clone()
		{
			// The constructor runs first and creates empty lists, which the loops below fill; the
			// initializer then replaces the single items and the timestamp set by the constructor.
			// The Version reference is shared, which is enough because System.Version is
			// immutable.
			ComputerSystemSummary result = new ComputerSystemSummary() { 
				Version = this.Version,
				Motherboard = (MB.ComputerSystemProductSummary)this.Motherboard.Clone(),
				BIOS = (BIOS.BIOSSummary)this.BIOS.Clone(),
				OperatingSystem = (OperatingSystemSummary)this.OperatingSystem.Clone(),
				CPU = (CPU.ProcessorSummary)CPU.Clone(),
				LocalTimestamp = this.LocalTimestamp
			};

			// 複製 VideoControllers
			foreach (VC.VideoControllerSummary currentVideoController in this.VideoControllers)
			{
				// Items are added in the source's order, because Equals uses SequenceEqual, which
				// is sensitive to order.
				result.VideoControllers.Add((VC.VideoControllerSummary)currentVideoController.Clone());
			}

			// 複製 PhysicalMemorys
			foreach (PM.PhysicalMemorySummary currentPhysicalMemory in this.PhysicalMemorys)
			{
				result.PhysicalMemorys.Add((PM.PhysicalMemorySummary)currentPhysicalMemory.Clone());
			}

			// 複製 DiskDrives
			foreach (DD.DiskDriveSummary currentDiskDrive in this.DiskDrives)
			{
				result.DiskDrives.Add((DD.DiskDriveSummary)currentDiskDrive.Clone());
			}

			// 複製 NetworkAdapters
			foreach (Net.NetworkAdapterSummary currentNetworkAdapter in this.NetworkAdapters)
			{
				result.NetworkAdapters.Add((Net.NetworkAdapterSummary)currentNetworkAdapter.Clone());
			}

			// 複製 InputDevices
			foreach (ID.InputDeviceSummary currentInputDevice in this.InputDevices)
			{
				result.InputDevices.Add((ID.InputDeviceSummary)currentInputDevice.Clone());
			}

			// 複製 Monitors
			foreach (MON.MonitorSummary currentMonitor in this.Monitors)
			{
				result.Monitors.Add((MON.MonitorSummary)currentMonitor.Clone());
			}

			return result;
		}

		/// <summary>
		/// 比較本類別是否與其它類別相同
		/// </summary>
		/// <param name="other"></param>
		/// <returns></returns>
		public bool Equals(ComputerSystemSummary other)
		{
			// Expects a non-null other, since its members are read directly. Lists are compared
			// with SequenceEqual, which uses each element's IEquatable Equals and needs the same
			// count and order: [A, B] against [B, A] gives false. DateTimeOffset.CompareTo
			// compares the UTC instant, so 08:00 +08:00 equals 00:00 +00:00.
			bool result = false;

			// 判斷程式版本
			if (this.Version.CompareTo(other.Version) != 0) { return result; }

			// 判斷電腦主機板產品
			if (!this.Motherboard.Equals(other.Motherboard)) { return result; }

			// 判斷 BIOS
			if (!this.BIOS.Equals(other.BIOS)) { return result; }

			// 判斷 OperatingSystem
			if (!this.OperatingSystem.Equals(other.OperatingSystem)) { return result; }

			// 判斷 CPU
			if (!this.CPU.Equals(other.CPU)) { return result; }

			// 判斷 VideoControllers
			if (!this.VideoControllers.SequenceEqual(other.VideoControllers)) { return result; }

			// 判斷 PhysicalMemorys
			if (!this.PhysicalMemorys.SequenceEqual(other.PhysicalMemorys)) { return result; }

			// 判斷 DiskDrives
			if (!this.DiskDrives.SequenceEqual(other.DiskDrives)) { return result; }

			// 判斷 NetworkAdapters
			if (!this.NetworkAdapters.SequenceEqual(other.NetworkAdapters)) { return result; }

			// 判斷 InputDevices
			if (!this.InputDevices.SequenceEqual(other.InputDevices)) { return result; }

			// 判斷 Monitors
			if (!this.Monitors.SequenceEqual(other.Monitors)) { return result; }

			// 判斷 LocalTimestamp
			if (this.LocalTimestamp.CompareTo(other.LocalTimestamp) != 0) { return result; }

			// Reached only when no check above found a difference.
			result = true;

			return result;
		}
		#endregion
	}
}
