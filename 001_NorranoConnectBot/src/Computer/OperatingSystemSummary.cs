/*
 * Describes an operating system by caption, architecture, numeric language code and serial number.
 * Clone copies all four fields, and Equals compares them with text case ignored.
 */
using System;
using System.Globalization;

namespace Norrano.ConnectBot.Computer
{
	public class OperatingSystemSummary : IEquatable<OperatingSystemSummary>
	{
		#region 建構 / 解構
		/// <summary>
		/// Empty strings and 0 stand for values not reported.
		/// </summary>
		public OperatingSystemSummary()
		{
			// 建構項目
			Caption = String.Empty;
			OSArchitecture = String.Empty;
			OSLanguage = 0;
			SerialNumber = String.Empty;
		}
		#endregion

		#region 屬性宣告
		public string Caption
		{
			get;
			set;
		}

		public string OSArchitecture
		{
			get;
			set;
		}

		/// <summary>
		/// Compared exactly in Equals, not as text.
		/// </summary>
		public uint OSLanguage
		{
			get;
			set;
		}

		public string SerialNumber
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
			// Strings are immutable, so this copy is independent of the source.
			return new OperatingSystemSummary() { 
				Caption = this.Caption,
				OSArchitecture = this.OSArchitecture,
				OSLanguage = this.OSLanguage,
				SerialNumber = this.SerialNumber
			};
		}

		/// <summary>
		/// 比較本類別是否與其它類別相同
		/// </summary>
		/// <param name="other"></param>
		/// <returns></returns>
		public bool Equals(OperatingSystemSummary other)
		{
			// Checks caption, architecture, language and serial in that order, and returns false
			// at the first difference.
			bool result = false;

			// 判斷 Caption
			result = (String.Compare(this.Caption, other.Caption, true, CultureInfo.InvariantCulture) == 0);
			if (!result) { return result; }

			// 判斷 OSArchitecture
			result = (String.Compare(this.OSArchitecture, other.OSArchitecture, true, CultureInfo.InvariantCulture) == 0);
			if (!result) { return result; }

			// 判斷 OSLanguage
			if (this.OSLanguage != other.OSLanguage) { return false; }

			// 判斷 SerialNumber
			result = (String.Compare(this.SerialNumber, other.SerialNumber, true, CultureInfo.InvariantCulture) == 0);
			if (!result) { return result; }

			result = true;

			return result;
		}
		#endregion
	}
}
