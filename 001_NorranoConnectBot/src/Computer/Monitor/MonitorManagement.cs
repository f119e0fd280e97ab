/*
 * Reads monitor identity data from the WMI class WmiMonitorID into a caller-supplied list, one
 * summary per instance returned. Text fields arrive as arrays of 16-bit codes and are turned into
 * strings by UInt16ArrayToText. Read clears the list first, and any exception is swallowed, which
 * leaves whatever was added before it.
 */
using System;
using System.Text;
using System.Linq;
using System.Management;
using System.Collections.Generic;

namespace Norrano.ConnectBot.Computer.Monitor
{
	public class MonitorManagement
	{
		#region 方法宣告
		/// <summary>
		/// The list object passed in is cleared and filled in place; a null list returns without
		/// querying.
		/// </summary>
		public void Read(ref List<MonitorSummary> pCurrentMonitorSummarys)
		{
			ManagementObjectCollection sourceQueryResults = null;
			// Reused for each text property; every call to UInt16ArrayToText sets it again through
			// its out parameter.
			string destinationText = String.Empty;

			if (pCurrentMonitorSummarys == null) { return; }

			// 確認支援記錄是否有內容
			// 若有則先清除內容
			if (pCurrentMonitorSummarys.Count > 0) { pCurrentMonitorSummarys.Clear(); }

			// An exception from the query or a failed cast stops the loop; monitors already added
			// stay in the list.
			try
			{
				// 利用管理的 SQL 查詢語句
				using (ManagementObjectSearcher moSearcher = new ManagementObjectSearcher("root\\WMI", "SELECT * FROM WmiMonitorID"))
				// 送出須求
				using (sourceQueryResults = moSearcher.Get())
				{
					// 確認是否有回應管理項目
					if (sourceQueryResults.Count == 0) { return; }

					// 擷取此電腦系統上的記錄
					foreach (ManagementObject localQueryResultObject in sourceQueryResults)
					{
						// Disposes each management object once its properties are copied.
						using (localQueryResultObject)
						{
							// 實體化支援摘要項目
							MonitorSummary currentMonitorSummary = new MonitorSummary();

							// 擷取屬性: ManufacturerName
							if (localQueryResultObject.Properties["ManufacturerName"].Value != null)
							{
								// Reached only for a non-null value, so the converter never
								// receives a null array.
								UInt16ArrayToText((UInt16[])localQueryResultObject["ManufacturerName"], out destinationText);
								currentMonitorSummary.Manufacturer = destinationText;
							}

							// 擷取屬性: ProductCodeID
							if (localQueryResultObject.Properties["ProductCodeID"].Value != null)
							{
								UInt16ArrayToText((UInt16[])localQueryResultObject["ProductCodeID"], out destinationText);
								currentMonitorSummary.ProductCodeID = destinationText;
							}

							// 擷取屬性: SerialNumberID
							if (localQueryResultObject.Properties["SerialNumberID"].Value != null)
							{
								UInt16ArrayToText((UInt16[])localQueryResultObject["SerialNumberID"], out destinationText);
								currentMonitorSummary.SerialNumberID = destinationText;
							}

							// 擷取屬性: UserFriendlyName
							if (localQueryResultObject.Properties["UserFriendlyName"].Value != null)
							{
								UInt16ArrayToText((UInt16[])localQueryResultObject["UserFriendlyName"], out destinationText);
								currentMonitorSummary.UserFriendlyName = destinationText;
							}

							// 擷取屬性: WeekOfManufacture
							if (localQueryResultObject.Properties["WeekOfManufacture"].Value != null)
							{
								// A property left null keeps the summary's default of 0.
								currentMonitorSummary.WeekOfManufacture = Convert.ToUInt32(localQueryResultObject.Properties["WeekOfManufacture"].Value);
							}

							// 擷取屬性: YearOfManufacture
							if (localQueryResultObject.Properties["YearOfManufacture"].Value != null)
							{
								currentMonitorSummary.YearOfManufacture = Convert.ToUInt32(localQueryResultObject.Properties["YearOfManufacture"].Value);
							}

							// 將原始結果加入顯示器摘要記錄
							pCurrentMonitorSummarys.Add(currentMonitorSummary);
						}
					} // end of foreach (ManagementObject localQueryResultObject in sourceQueryResults)
				}
			}
			catch
			{
			}
		}

		/// <summary>
		/// Convert unit16 array to string text
		/// </summary>
		/// <param name="sourceUInt16Array"></param>
		/// <param name="destinationText"></param>
		protected void UInt16ArrayToText(UInt16[] sourceUInt16Array, out string destinationText)
		{
			// Each 16-bit code is copied as two bytes in machine byte order, then every zero byte
			// is dropped before decoding as ASCII and trimming. On little-endian, [0x0041, 0x0042,
			// 0, 0] gives bytes 41 00 42 00 00 00 00 00, then 41 42, then "AB". A code with a
			// non-zero high byte yields two characters, and bytes above 0x7F decode as '?'.
			destinationText = String.Empty;

			// An empty array gives an empty string.
			if (sourceUInt16Array.Count() == 0) { return; }

			// Two bytes per element, so BlockCopy moves the whole array.
			byte[] sourceByteArray = new byte[sourceUInt16Array.Length * 2];
			Buffer.BlockCopy (sourceUInt16Array, 0, sourceByteArray, 0, sourceByteArray.Length);
			// Removing zeros drops both the trailing padding and the zero high byte of each ASCII
			// code.
			byte[] sourceArray = sourceByteArray.Where(x => x != 0).ToArray();
			destinationText =  Encoding.ASCII.GetString(sourceArray).Trim();
		}
		#endregion
	}
}
