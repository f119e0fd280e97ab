/*
 * Queries WMI for installed memory modules and derives memory totals from them. The first Read
 * fills a list with each module's manufacturer, part number, serial and capacity. The second Read
 * calls the first, sums the capacities into megabytes, then reads available megabytes from the
 * memory performance counter. Both swallow exceptions.
 */
using System;
using System.Management;
using System.Collections.Generic;

namespace Norrano.ConnectBot.Computer.PhysicalMemory
{
	public static class PhysicalMemoryResourceMonitor
	{
		#region 方法宣告
		/// <summary>
		/// Clears the given list and fills it in place; a null list returns at once. On an
		/// exception, modules already added stay.
		/// </summary>
		public static void Read(ref List<PhysicalMemorySummary> pCurrentPhysicalMemorySummarys)
		{
			ManagementObjectCollection sourceQueryResults = null;

			if (pCurrentPhysicalMemorySummarys == null) { return; }

			// 確認實體記憶體記錄是否有內容
			// 若有則先清除內容
			if (pCurrentPhysicalMemorySummarys.Count > 0) { pCurrentPhysicalMemorySummarys.Clear(); }

			try
			{
				// GetInstances returns one instance per installed module.
				using (ManagementClass mc = new ManagementClass("Win32_PhysicalMemory"))
				using (sourceQueryResults = mc.GetInstances())
				{
					// 確認是否有回應管理項目
					if (sourceQueryResults.Count == 0) { return; }

					// 擷取此電腦系統上已經套用實體記憶體
					foreach (ManagementObject localQueryResultObject in sourceQueryResults)
					{
						using (localQueryResultObject)
						{
							// 實體化實體記憶體摘要項目
							PhysicalMemorySummary currentPhysicalMemorySummary = new PhysicalMemorySummary();

							// 擷取屬性: Manufacturer
							if (localQueryResultObject.Properties["Manufacturer"].Value != null)
							{
								currentPhysicalMemorySummary.Manufacturer = localQueryResultObject.Properties["Manufacturer"].Value.ToString();
							}

							// 擷取屬性: PartNumber
							if (localQueryResultObject.Properties["PartNumber"].Value != null)
							{
								currentPhysicalMemorySummary.PartNumber = localQueryResultObject.Properties["PartNumber"].Value.ToString();
							}

							// 擷取屬性: SerialNumber
							if (localQueryResultObject.Properties["SerialNumber"].Value != null)
							{
								currentPhysicalMemorySummary.SerialNumber = localQueryResultObject.Properties["SerialNumber"].Value.ToString();
							}

							// 擷取屬性: Capacity
							if (localQueryResultObject.Properties["Capacity"].Value != null)
							{
								// A capacity in bytes, converted to ulong.
								currentPhysicalMemorySummary.Capacity = Convert.ToUInt64(localQueryResultObject.Properties["Capacity"].Value);
							}

							// 將原始結果加入實體記憶體摘要記錄
							pCurrentPhysicalMemorySummarys.Add(currentPhysicalMemorySummary);
						}
					} // end of foreach (ManagementObject localQueryResultObject in sourceQueryResults)
				}
			}
			catch
			{
			}
		}

		/// <summary>
		/// 讀取記憶體效能資訊
		/// </summary>
		/// <param name="pCurrentMemoryPerformanceData"></param>
		public static void Read(ref MemoryPerformanceData pCurrentMemoryPerformanceData)
		{
			// Fills an existing MemoryPerformanceData; a null argument returns without change.
			ManagementObjectCollection sourceQueryResults = null;

			List<PhysicalMemorySummary> sourceCurrentPhysicalMemorySummarys = null;
			ulong sourceTotalMBytes = 0;

			if (pCurrentMemoryPerformanceData == null) { return; }

			// 歸零
			pCurrentMemoryPerformanceData.TotalMBytes = 0;
			// Both values are zeroed first, so any failure below leaves 0 instead of an older
			// reading.
			pCurrentMemoryPerformanceData.AvailableMBytes = 0;

			try
			{
				sourceCurrentPhysicalMemorySummarys = new List<PhysicalMemorySummary>();
				// Reuses the module reader; if it fails, the list is empty and the total stays 0.
				Read(ref sourceCurrentPhysicalMemorySummarys);

				// 加總記憶體空間
				if (sourceCurrentPhysicalMemorySummarys.Count > 0)
				{
					// Modules with capacity 0 are skipped. Each capacity is divided by 1048576
					// before adding, so two modules of 8589934592 bytes give 8192 + 8192 = 16384,
					// and a module of 1000000000 bytes adds 953.
					foreach (PhysicalMemorySummary currentPhysicalMemorySummary in sourceCurrentPhysicalMemorySummarys)
					{
						// 強制防錯
						if (currentPhysicalMemorySummary.Capacity <= 0) { continue; }

						// 累積記憶體空間
						// 轉換為百萬(MB)
						sourceTotalMBytes = sourceTotalMBytes + (currentPhysicalMemorySummary.Capacity / 1048576 /* 1048576 = 1024 * 1024 */);
					}
				} // end of if (sourceCurrentPhysicalMemorySummarys.Count > 0)

				// 設定記憶體資訊類別的記憶體空間
				pCurrentMemoryPerformanceData.TotalMBytes = sourceTotalMBytes;

				// 透過 Performance Data Object 取得閒置記憶體資訊
				using (ManagementObjectSearcher moSearcher = new ManagementObjectSearcher("root\\CIMV2", "SELECT * FROM Win32_PerfFormattedData_PerfOS_Memory"))
				// 送出須求
				using (sourceQueryResults = moSearcher.Get())
				{
					// An empty result leaves AvailableMBytes at 0 while keeping the total already
					// set.
					if (sourceQueryResults.Count > 0)
					{
						foreach (ManagementObject localQueryResultObject in sourceQueryResults)
						{
							using (localQueryResultObject)
							{
								// 確認是否有閒置記憶體空間屬性
								if (localQueryResultObject.Properties["AvailableMBytes"].Value == null) { break; }

								// 設定閒置記憶體大小，單位為 MB
								pCurrentMemoryPerformanceData.AvailableMBytes = Convert.ToUInt64(localQueryResultObject.Properties["AvailableMBytes"].Value);

								// Only the first instance is read; if its value is null, the loop
								// exits at once and AvailableMBytes stays 0.
								break;
							}
						} // end of foreach (ManagementObject localQueryResultObject in sourceQueryResults)
					} // end of if (sourceQueryResults.Count > 0)
				}
			}
			catch 
			{
			}
		}
		#endregion
	}
}
