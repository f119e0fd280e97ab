/*
 * Holds a video controller's manufacturer label and name, with a shallow copy and a
 * case-insensitive comparison.
 */
using System;
using System.Globalization;

namespace Norrano.ConnectBot.Computer.VideoController
{
	public class VideoControllerSummary : IEquatable<VideoControllerSummary>
	{
		#region 建構 / 解構
		public VideoControllerSummary()
		{
			// 建構項目
			Manufacturer = String.Empty;
			Name = String.Empty;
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
		#endregion

		#region 方法宣告
		/// <summary>
		/// 複製
		/// </summary>
		/// <returns></returns>
		public object Clone()
		{
			// A shallow copy, which is independent only while every field is a string or a value
			// type; a reference-type field added later would be shared.
			return this.MemberwiseClone();
		}

		/// <summary>
		/// 比較本類別是否與其它類別相同
		/// </summary>
		/// <param name="other"></param>
		/// <returns></returns>
		public bool Equals(VideoControllerSummary other)
		{
			// Manufacturer and name are compared ignoring letter case, and the first mismatch
			// returns false.
			bool result = false;

			// 判斷 Manufacturer
			result = (String.Compare(this.Manufacturer, other.Manufacturer, true, CultureInfo.InvariantCulture) == 0);
			if (!result) { return result; }

			// 判斷 Name
			result = (String.Compare(this.Name, other.Name, true, CultureInfo.InvariantCulture) == 0);
			if (!result) { return result; }

			result = true;

			return result;
		}
		#endregion
	}
}
