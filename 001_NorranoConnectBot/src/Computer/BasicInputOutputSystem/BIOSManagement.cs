/*
 * Reads the BIOS manufacturer and SMBIOS version from the WMI Win32_BIOS class into a new
 * BIOSSummary. Only the first instance returned is read. Properties that are absent or null keep
 * the summary's empty-string defaults. Every exception is swallowed, so callers see a failure only
 * as a null or partly filled result.
 */
using System;
using System.Management;

namespace Norrano.ConnectBot.Computer.BasicInputOutputSystem
{
    public class BIOSManagement
    {
        public void Read(
            out BIOSSummary pCurrentBIOSSummary)
        {
            ManagementObjectCollection queryCollection = null;

            // Starts as null, so both an empty class and an exception thrown before the summary is
            // created leave the caller with null.
            pCurrentBIOSSummary = null;

            try
            {
                using (ManagementClass mc = new ManagementClass(
                    "Win32_BIOS"))
                using (queryCollection = mc.GetInstances())
                {
                    if (queryCollection.Count == 0)
                    {
                        return;
                    }

                    pCurrentBIOSSummary = new BIOSSummary();

                    foreach (ManagementObject mo in queryCollection)
                    {
                        using (mo)
                        {
                            if (mo.Properties["Manufacturer"].Value != null)
                            {
                                pCurrentBIOSSummary.Manufacturer =
                                    mo.Properties["Manufacturer"].Value.ToString();
                            }
                            if (mo.Properties["SMBIOSBIOSVersion"].Value != null)
                            {
                                pCurrentBIOSSummary.Version =
                                    mo.Properties["SMBIOSBIOSVersion"].Value.ToString();
                            }
                            // Stops after the first instance, so any further instances are never
                            // read.
                            break;
                        }
                    }
                }
            }
            catch
            {
            }
        }
    }
}
