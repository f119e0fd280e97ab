/*
 * Reads the caption, architecture, language code and serial number of the first
 * Win32_OperatingSystem instance into a new summary returned through an out parameter.
 */
using System;
using System.Management;

namespace Norrano.ConnectBot.Computer.OperatingSystem
{
	internal class OperatingSystemManagement
	{
		#region 方法宣告
		/// <summary>
		/// The result is null when no instance is returned or when an exception occurs before the
		/// summary is created; an exception after that leaves it partly filled.
		/// </summary>
		public void Read(out OperatingSystemSummary pCurrentOperatingSystemSummary)
		{
			ManagementObjectCollection sourceQueryResults = null;
			pCurrentOperatingSystemSummary = null;

			try
			{
				// Uses the default management scope, and GetInstances lists every instance of the
				// class.
				using (ManagementClass mc = new ManagementClass("Win32_OperatingSystem"))
				using (sourceQueryResults = mc.GetInstances())
				{
					// 確認是否有回應管理項目
					if (sourceQueryResults.Count == 0) { return; }

					// Created only once at least one instance exists, so a null result means
					// nothing was found.
					pCurrentOperatingSystemSummary = new Computer.OperatingSystemSummary();

					// 擷取此電腦系統上已經套用作業系統
					foreach (ManagementObject localQueryResultObject in sourceQueryResults)
					{
						using (localQueryResultObject)
						{
							// 擷取屬性: Caption
							if (localQueryResultObject.Properties["Caption"].Value != null)
							{
								pCurrentOperatingSystemSummary.Caption = localQueryResultObject.Properties["Caption"].Value.ToString();
							}

							// 擷取屬性: OSArchitecture
							if (localQueryResultObject.Properties["OSArchitecture"].Value != null)
							{
								pCurrentOperatingSystemSummary.OSArchitecture = localQueryResultObject.Properties["OSArchitecture"].Value.ToString();
							}

							// 擷取屬性: OSLanguage
							if (localQueryResultObject.Properties["OSLanguage"].Value != null)
							{
								// A numeric language code, stored as uint.
								pCurrentOperatingSystemSummary.OSLanguage = Convert.ToUInt32(localQueryResultObject.Properties["OSLanguage"].Value);
							}

							// 擷取屬性: SerialNumber
							if (localQueryResultObject.Properties["SerialNumber"].Value != null)
							{
								pCurrentOperatingSystemSummary.SerialNumber = localQueryResultObject.Properties["SerialNumber"].Value.ToString();
							}

							// Only the first instance is read.
							break;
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
