/*
 * Manufacturer, name and MAC address of one network adapter, with a copy method and a
 * case-insensitive comparison.
 */
using System;
using System.Globalization;

namespace Norrano.ConnectBot.Computer.Net
{
	public class NetworkAdapterSummary : IEquatable<NetworkAdapterSummary>
	{
		#region 建構 / 解構
		/// <summary>
		/// Empty strings stand for values not reported.
		/// </summary>
		public NetworkAdapterSummary()
		{
			// 建構項目
			Manufacturer = String.Empty;
			Name = String.Empty;
			MACAddress = String.Empty;
		}
		#endregion

		#region 屬性宣告
		public string Manufacturer
		{
			get;
			set;
		}

		public string Name
		{
			get;
			set;
		}

		public string MACAddress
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
			// Copying the string references is enough, since strings are immutable.
			return new NetworkAdapterSummary() { 
				Manufacturer = this.Manufacturer,
				Name = this.Name,
				MACAddress = this.MACAddress
			};
		}

		/// <summary>
		/// 比較本類別是否與其它類別相同
		/// </summary>
		/// <param name="other"></param>
		/// <returns></returns>
		public bool Equals(NetworkAdapterSummary other)
		{
			// A difference only in letter case, for example in the hex digits of the MAC, still
			// counts as equal.
			bool result = false;

			// 判斷 Manufacturer
			result = (String.Compare(this.Manufacturer, other.Manufacturer, true, CultureInfo.InvariantCulture) == 0);
			if (!result) { return result; }

			// 判斷 Name
			result = (String.Compare(this.Name, other.Name, true, CultureInfo.InvariantCulture) == 0);
			if (!result) { return result; }

			// 判斷 MACAddress
			result = (String.Compare(this.MACAddress, other.MACAddress, true, CultureInfo.InvariantCulture) == 0);
			if (!result) { return result; }

			result = true;

			return result;
		}
		#endregion
	}
}
