/*
 * Holds one reading of live hardware sensors: CPU sensor data, memory totals, sensor data per
 * video controller and fan readings, tagged with a UUID and a timestamp. Clone copies each part
 * through its own Clone. Equals checks the same members in a fixed order and stops at the first
 * mismatch.
 */
using System;
using System.Globalization;
using System.Collections.Generic;
using System.Linq;

namespace Norrano.ConnectBot.Computer
{
	public class HardwareMonitorSummary : IEquatable<HardwareMonitorSummary>
	{
		#region 建構 / 解構
		/// <summary>
		/// All reference members start non-null and the lists start empty, so Clone and Equals need
		/// no null checks on this side.
		/// </summary>
		public HardwareMonitorSummary()
		{
			// 建構項目
			Version = new Version(1, 0, 0, 0);
			UUID = String.Empty;
			CPU = new Sensor.GenericProcessorSensorData();
			Memory = new PhysicalMemory.MemoryPerformanceData();
			VideoControllers = new List<Sensor.GenericProcessorSensorData>();
			SystemFan = new List<Sensor.GenericFanSensorData>();
			LocalTimestamp = System.DateTimeOffset.UtcNow;
		}
		#endregion

		#region 屬性宣告
		public Version Version
		{
			get;
			protected set;
		}

		/// <summary>
		/// Compared case-insensitively in Equals, so a difference only in letter case still counts
		/// as equal.
		/// </summary>
		public string UUID
		{
			get;
			set;
		}

		public Sensor.GenericProcessorSensorData CPU
		{
			get;
			set;
		}

		public PhysicalMemory.MemoryPerformanceData Memory
		{
			get;
			set;
		}

		public List<Sensor.GenericProcessorSensorData> VideoControllers
		{
			get;
			set;
		}

		public List<Sensor.GenericFanSensorData> SystemFan
		{
			get;
			set;
		}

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
			// The new instance's constructor creates empty lists that the loops fill in source
			// order; the initializer overwrites the constructor's UUID and timestamp.
			HardwareMonitorSummary result = new HardwareMonitorSummary() { 
				Version = this.Version,
				UUID = this.UUID,
				CPU = (Sensor.GenericProcessorSensorData)this.CPU.Clone(),
				Memory = (PhysicalMemory.MemoryPerformanceData)this.Memory.Clone(),
				LocalTimestamp = this.LocalTimestamp
			};

			// 複製 VideoControllers
			foreach (Sensor.GenericProcessorSensorData currentVideoController in this.VideoControllers)
			{
				result.VideoControllers.Add((Sensor.GenericProcessorSensorData)currentVideoController.Clone());
			}

			// 複製 SystemFan
			foreach (Sensor.GenericFanSensorData currentSystemFan in this.SystemFan)
			{
				result.SystemFan.Add((Sensor.GenericFanSensorData)currentSystemFan.Clone());
			}

			return result;
		}

		/// <summary>
		/// 比較本類別是否與其它類別相同
		/// </summary>
		/// <param name="other"></param>
		/// <returns></returns>
		public bool Equals(HardwareMonitorSummary other)
		{
			// Version's == operator compares by value. String.Compare with ignoreCase true and the
			// invariant culture treats "abc" and "ABC" as equal, but treats null as less than any
			// string, so a null UUID does not equal an empty one.
			bool result = false;

			// 判斷程式版本
			result = (this.Version == other.Version);
			if (!result) { return result; }

			// 判斷 UUID
			result = (String.Compare(this.UUID, other.UUID, true, CultureInfo.InvariantCulture) == 0);
			if (!result) { return result; }

			// 判斷 CPU
			result = this.CPU.Equals(other.CPU);
			if (!result) { return result; }

			// 判斷 Memory
			result = this.Memory.Equals(other.Memory);
			if (!result) { return result; }

			// 判斷 VideoControllers
			result = this.VideoControllers.SequenceEqual(other.VideoControllers);
			if (!result) { return result; }

			// 判斷 SystemFan
			result = this.SystemFan.SequenceEqual(other.SystemFan);
			if (!result) { return result; }

			// 判斷 LocalTimestamp
			if (this.LocalTimestamp.CompareTo(other.LocalTimestamp) != 0) { return false; }

			// Every member matched, including the exact timestamp instant.
			result = true;

			return result;
		}
		#endregion
	}
}
