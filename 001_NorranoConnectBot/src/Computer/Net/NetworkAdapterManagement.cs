/*
 * Fills a caller's list with the manufacturer, product name and MAC address of each physical
 * network adapter reported by WMI. The list is cleared first. Exceptions are swallowed, so a
 * failure leaves the list empty or partly filled.
 */
using System.Management;
using System.Collections.Generic;

namespace Norrano.ConnectBot.Computer.Net
{
	public class NetworkAdapterManagement
	{
		#region 方法宣告
		/// <summary>
		/// Works on the list passed in; a null list returns without any query.
		/// </summary>
		public void Read(ref List<NetworkAdapterSummary> pCurrentNetworkAdapterSummarys)
		{
			ManagementObjectCollection sourceQueryResults = null;

			if (pCurrentNetworkAdapterSummarys == null) { return; }

			// 確認網路卡支援記錄是否有內容
			// 若有則先清除內容
			if (pCurrentNetworkAdapterSummarys.Count > 0) { pCurrentNetworkAdapterSummarys.Clear(); }

			// The WHERE clause keeps only adapters that WMI marks as physical.
			try
			{
				// 利用管理的 SQL 查詢語句
				using (ManagementObjectSearcher moSearcher = new ManagementObjectSearcher("root\\CIMV2", "SELECT * FROM Win32_NetworkAdapter WHERE PhysicalAdapter = True"))
				// 送出須求
				using (sourceQueryResults = moSearcher.Get())
				{
					// 確認是否有回應管理項目
					if (sourceQueryResults.Count == 0) { return; }

					// 擷取此電腦系統上已經套用實體網路卡
					foreach (ManagementObject localQueryResultObject in sourceQueryResults)
					{
						using (localQueryResultObject)
						{
							// 實體化網路卡支援摘要項目
							NetworkAdapterSummary currentNetworkAdapterSummary = new NetworkAdapterSummary();

							// 擷取屬性: Manufacturer
							if (localQueryResultObject.Properties["Manufacturer"].Value != null)
							{
								currentNetworkAdapterSummary.Manufacturer = localQueryResultObject.Properties["Manufacturer"].Value.ToString();
							}

							// 擷取屬性: ProductName
							if (localQueryResultObject.Properties["ProductName"].Value != null)
							{
								// The WMI property ProductName is stored in the summary's Name.
								currentNetworkAdapterSummary.Name = localQueryResultObject.Properties["ProductName"].Value.ToString();
							}

							// 擷取屬性: MACAddress
							if (localQueryResultObject.Properties["MACAddress"].Value != null)
							{
								// When the value is null, the summary keeps its default empty
								// string.
								currentNetworkAdapterSummary.MACAddress = localQueryResultObject.Properties["MACAddress"].Value.ToString();
							}

							// 將原始結果加入網路卡支援摘要記錄
							pCurrentNetworkAdapterSummarys.Add(currentNetworkAdapterSummary);
						}
					} // end of foreach (ManagementObject localQueryResultObject in sourceQueryResults)
				}
			}
			catch
			{
			}
		}
		#endregion
	}
}
