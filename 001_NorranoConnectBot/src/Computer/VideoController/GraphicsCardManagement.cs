using System;
using System.Management;
using System.Collections.Generic;

namespace Norrano.ConnectBot.Computer.VideoController
{
	public class GraphicsCardManagement
	{
		#region 方法宣告
		public void Read(ref List<VideoControllerSummary> pCurrentVideoControllerSummarys)
		{
			ManagementObjectCollection sourceQueryResults = null;
			string sourceAdapterCompatibility = String.Empty;
			string sourceVideoProcessor = String.Empty;
			string destinationManufacturer;

			if (pCurrentVideoControllerSummarys == null) { return; }

			// 確認顯示卡支援記錄是否有內容
			// 若有則先清除內容
			if (pCurrentVideoControllerSummarys.Count > 0) { pCurrentVideoControllerSummarys.Clear(); }

			try
			{
				using (ManagementClass mc = new ManagementClass("Win32_VideoController"))
				using (sourceQueryResults = mc.GetInstances())
				{
					// 確認是否有回應管理項目
					if (sourceQueryResults.Count == 0) { return; }

					// 擷取此電腦系統上已經套用顯示卡支援
					foreach (ManagementObject localQueryResultObject in sourceQueryResults)
					{
						using (localQueryResultObject)
						{
							// 實體化顯示卡支援摘要項目
							VideoControllerSummary currentVideoControllerSummary = new VideoControllerSummary();
							sourceAdapterCompatibility = String.Empty;
							sourceVideoProcessor = String.Empty;

							// 擷取屬性: AdapterCompatibility
							if (localQueryResultObject.Properties["AdapterCompatibility"].Value != null)
							{
								sourceAdapterCompatibility = localQueryResultObject.Properties["AdapterCompatibility"].Value.ToString();
							}

							// 擷取屬性: VideoProcessor
							if (localQueryResultObject.Properties["VideoProcessor"].Value != null)
							{
								sourceVideoProcessor = localQueryResultObject.Properties["VideoProcessor"].Value.ToString();
							}

							// 解讀顯示卡製造商
							RetrieveManufacturer4VideoController(sourceAdapterCompatibility, sourceVideoProcessor, out destinationManufacturer);
							currentVideoControllerSummary.Manufacturer = destinationManufacturer;

							// 擷取屬性: Name
							if (localQueryResultObject.Properties["Name"].Value != null)
							{
								currentVideoControllerSummary.Name = localQueryResultObject.Properties["Name"].Value.ToString();
							}

							// 將原始結果加入顯示卡支援摘要記錄
							pCurrentVideoControllerSummarys.Add(currentVideoControllerSummary);
						}
					} // end of foreach (ManagementObject localQueryResultObject in sourceQueryResults)
				}
			}
			catch
			{
			}
		}
		#endregion

		#region 內部使用
		/// <summary>
		/// 解析顯示卡製造商
		/// </summary>
		/// <param name="sourceAdapterCompatibility"></param>
		/// <param name="sourceVideoProcessor"></param>
		/// <param name="destinationManufacturerText"></param>
		private void RetrieveManufacturer4VideoController(string sourceAdapterCompatibility, string sourceVideoProcessor, out string destinationManufacturerText)
		{
			destinationManufacturerText = "Unknown";

			// 判斷是否為 AMD 顯示卡
			if (CheckAmdVideoController(sourceAdapterCompatibility, sourceVideoProcessor))
			{
				destinationManufacturerText = "AMD";

				return;
			}

			// 判斷是否為 NVIDIA 顯示卡
			if (CheckNvidiaVideoController(sourceAdapterCompatibility, sourceVideoProcessor))
			{
				destinationManufacturerText = "NVIDIA";

				return;
			}
		} // end of private void RetrieveManufacturer4VideoController(string sourceAdapterCompatibility, string sourceVideoProcessor, out string destinationManufacturerText)

		/// <summary>
		/// 檢查是否為 AMD 顯示卡
		/// </summary>
		/// <param name="sourceAdapterCompatibility"></param>
		/// <param name="sourceVideoProcessor"></param>
		/// <returns></returns>
		private bool CheckAmdVideoController(string sourceAdapterCompatibility, string sourceVideoProcessor)
		{
			bool result = false;
			string keyword = String.Empty;

			// 判斷 AdapterCompatibility
			if (!String.IsNullOrEmpty(sourceAdapterCompatibility) && !String.IsNullOrWhiteSpace(sourceAdapterCompatibility))
			{
				keyword = "AMD";
				result = (sourceAdapterCompatibility.IndexOf(keyword, 0, StringComparison.InvariantCultureIgnoreCase) >= 0);
			} // end of if (!String.IsNullOrEmpty(sourceAdapterCompatibility) && !String.IsNullOrWhiteSpace(sourceAdapterCompatibility))
			if (result) { return result; }

			// 判斷 VideoProcessor
			if (!String.IsNullOrEmpty(sourceVideoProcessor) && !String.IsNullOrWhiteSpace(sourceVideoProcessor))
			{
				keyword = "AMD";
				result = (sourceVideoProcessor.IndexOf(keyword, 0, StringComparison.InvariantCultureIgnoreCase) >= 0);
			} // end of if (!String.IsNullOrEmpty(sourceVideoProcessor) && !String.IsNullOrWhiteSpace(sourceVideoProcessor))

			return result;
		} // end of private bool CheckAmdVideoController(string sourceAdapterCompatibility, string sourceVideoProcessor)

		/// <summary>
		/// 檢查是否為 NVIDIA 顯示卡
		/// </summary>
		/// <param name="sourceAdapterCompatibility"></param>
		/// <param name="sourceVideoProcessor"></param>
		/// <returns></returns>
		private bool CheckNvidiaVideoController(string sourceAdapterCompatibility, string sourceVideoProcessor)
		{
			bool result = false;
			string keyword = String.Empty;

			// 判斷 AdapterCompatibility
			if (!String.IsNullOrEmpty(sourceAdapterCompatibility) && !String.IsNullOrWhiteSpace(sourceAdapterCompatibility))
			{
				keyword = "NVIDIA";
				result = (sourceAdapterCompatibility.IndexOf(keyword, 0, StringComparison.InvariantCultureIgnoreCase) >= 0);
			} // end of if (!String.IsNullOrEmpty(sourceAdapterCompatibility) && !String.IsNullOrWhiteSpace(sourceAdapterCompatibility))
			if (result) { return result; }

			// 判斷 VideoProcessor
			if (!String.IsNullOrEmpty(sourceVideoProcessor) && !String.IsNullOrWhiteSpace(sourceVideoProcessor))
			{
				keyword = "GeForce";
				result = (sourceVideoProcessor.IndexOf(keyword, 0, StringComparison.InvariantCultureIgnoreCase) >= 0);
			} // end of if (!String.IsNullOrEmpty(sourceVideoProcessor) && !String.IsNullOrWhiteSpace(sourceVideoProcessor))

			return result;
		} // end of private bool CheckNvidiaVideoController(string sourceAdapterCompatibility, string sourceVideoProcessor)
		#endregion
	}
}
