/*
 * Identity data for one monitor: manufacturer, product code, serial, display name and manufacture
 * week and year. Empty strings and zeros are the defaults and remain when the reader finds a
 * property null. Clone copies every field, and Equals compares them all.
 */
using System;
using System.Globalization;

namespace Norrano.ConnectBot.Computer.Monitor
{
	public class MonitorSummary : IEquatable<MonitorSummary>
	{
		#region 建構 / 解構
		/// <summary>
		/// Defaults stand for values that were not reported.
		/// </summary>
		public MonitorSummary()
		{
			// 建構項目
			Manufacturer = String.Empty;
			ProductCodeID = String.Empty;
			SerialNumberID = String.Empty;
			WeekOfManufacture = 0;
			YearOfManufacture = 0;
			UserFriendlyName = String.Empty;
		}
		#endregion

		#region 屬性宣告
		public string Manufacturer
		{
			get;
			set;
		}

		public string ProductCodeID
		{
			get;
			set;
		}

		public string SerialNumberID
		{
			get;
			set;
		}

		/// <summary>
		/// Left at 0 when the source property is null.
		/// </summary>
		public uint WeekOfManufacture
		{
			get;
			set;
		}

		public uint YearOfManufacture
		{
			get;
			set;
		}

		public string UserFriendlyName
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
			// Strings are immutable, so copying their references gives an independent copy.
			return new MonitorSummary() { 
				Manufacturer = this.Manufacturer,
				ProductCodeID = this.ProductCodeID,
				SerialNumberID = this.SerialNumberID,
				WeekOfManufacture = this.WeekOfManufacture,
				YearOfManufacture = this.YearOfManufacture,
				UserFriendlyName = this.UserFriendlyName,
			};
		}

		/// <summary>
		/// 比較本類別是否與其它類別相同
		/// </summary>
		/// <param name="other"></param>
		/// <returns></returns>
		public bool Equals(MonitorSummary other)
		{
			// Text fields are compared case-insensitively in the invariant culture, and the week
			// and year must match exactly. The first mismatch returns false.
			// ComputerSystemSummary.Equals uses this through SequenceEqual.
			bool result = false;

			// 判斷 Manufacturer
			result = (String.Compare(this.Manufacturer, other.Manufacturer, true, CultureInfo.InvariantCulture) == 0);
			if (!result) { return result; }

			// 判斷 ProductCodeID
			result = (String.Compare(this.ProductCodeID, other.ProductCodeID, true, CultureInfo.InvariantCulture) == 0);
			if (!result) { return result; }

			// 判斷 SerialNumberID
			result = (String.Compare(this.SerialNumberID, other.SerialNumberID, true, CultureInfo.InvariantCulture) == 0);
			if (!result) { return result; }

			// 判斷 UserFriendlyName
			result = (String.Compare(this.UserFriendlyName, other.UserFriendlyName, true, CultureInfo.InvariantCulture) == 0);
			if (!result) { return result; }

			// 判斷 WeekOfManufacture
			if (this.WeekOfManufacture != other.WeekOfManufacture) { return false; }

			// 判斷 YearOfManufacture
			if (this.YearOfManufacture != other.YearOfManufacture) { return false; }

			// All six fields matched.
			result = true;

			return result;
		}
		#endregion
	}
}
