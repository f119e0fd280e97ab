/*
 * Describes one installed memory module by manufacturer, part number, serial and capacity in
 * bytes. Clone copies all four fields, and Equals compares them.
 */
using System;
using System.Globalization;

namespace Norrano.ConnectBot.Computer.PhysicalMemory
{
	public class PhysicalMemorySummary : IEquatable<PhysicalMemorySummary>
	{
		#region 建構 / 解構
		/// <summary>
		/// Empty strings and 0 stand for values not reported; a 0 capacity is skipped when totals
		/// are summed.
		/// </summary>
		public PhysicalMemorySummary()
		{
			// 建構項目
			Manufacturer = String.Empty;
			PartNumber = String.Empty;
			SerialNumber = String.Empty;
			Capacity = 0;
		}
		#endregion

		#region 屬性宣告
		public string Manufacturer
		{
			get;
			set;
		}

		public string PartNumber
		{
			get;
			set;
		}

		public string SerialNumber
		{
			get;
			set;
		}

		/// <summary>
		/// Bytes, as read from Win32_PhysicalMemory; the totals divide it by 1048576 to get MB.
		/// </summary>
		public ulong Capacity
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
			// Strings are immutable, so copying references gives an independent copy.
			return new PhysicalMemorySummary() { 
				Manufacturer = this.Manufacturer,
				PartNumber = this.PartNumber,
				SerialNumber = this.SerialNumber,
				Capacity = this.Capacity,
			};
		}

		/// <summary>
		/// 比較本類別是否與其它類別相同
		/// </summary>
		/// <param name="other"></param>
		/// <returns></returns>
		public bool Equals(PhysicalMemorySummary other)
		{
			// Text is compared case-insensitively in the invariant culture and capacity exactly;
			// the first mismatch returns false.
			bool result = false;

			// 判斷 Manufacturer
			result = (String.Compare(this.Manufacturer, other.Manufacturer, true, CultureInfo.InvariantCulture) == 0);
			if (!result) { return result; }

			// 判斷 PartNumber
			result = (String.Compare(this.PartNumber, other.PartNumber, true, CultureInfo.InvariantCulture) == 0);
			if (!result) { return result; }

			// 判斷 SerialNumber
			result = (String.Compare(this.SerialNumber, other.SerialNumber, true, CultureInfo.InvariantCulture) == 0);
			if (!result) { return result; }

			// 判斷 Capacity
			if (this.Capacity != other.Capacity) { return false; }

			result = true;

			return result;
		}
		#endregion
	}
}
