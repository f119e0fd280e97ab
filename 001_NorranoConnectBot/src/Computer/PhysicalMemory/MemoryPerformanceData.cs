/*
 * Holds total and available memory in megabytes, with a copy method and an exact comparison of
 * both values.
 */
using System;

namespace Norrano.ConnectBot.Computer.PhysicalMemory
{
	public class MemoryPerformanceData : IEquatable<MemoryPerformanceData>
	{
		#region 建構 / 解構
		public MemoryPerformanceData()
		{
			// 建構項目
			TotalMBytes = 0;
			AvailableMBytes = 0;
		}
		#endregion

		#region 屬性宣告
		/// <summary>
		/// Sum over modules of each capacity divided by 1048576, rounded down per module.
		/// </summary>
		public ulong TotalMBytes
		{
			get;
			set;
		}

		/// <summary>
		/// Set from the performance counter, already in MB.
		/// </summary>
		public ulong AvailableMBytes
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
		public object Clone()
		{
			return new MemoryPerformanceData() { 
				TotalMBytes = this.TotalMBytes,
				AvailableMBytes = this.AvailableMBytes
			};
		}

		/// <summary>
		/// 比較本類別是否與其它類別相同
		/// </summary>
		/// <param name="other"></param>
		/// <returns></returns>
		public bool Equals(MemoryPerformanceData other)
		{
			// Both values must match exactly.
			bool result = false;

			// 判斷 TotalMBytes
			if (this.TotalMBytes != other.TotalMBytes) { return result; }

			// 判斷 AvailableMBytes
			if (this.AvailableMBytes != other.AvailableMBytes) { return result; }

			result = true;

			return result;
		}
		#endregion
	}
}
