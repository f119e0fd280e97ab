/*
 * Lists the physical disk drives reported by the WMI Win32_DiskDrive class into a caller-supplied
 * list, one DiskDriveSummary per instance with its model and size. Unlike the single-instance
 * readers, this loop has no break, so every instance is read. Exceptions are swallowed, and the
 * list keeps whatever entries were added before the failure.
 */
using System;
using System.Collections.Generic;
using System.Management;

namespace Norrano.ConnectBot.Computer.DiskDrive
{
    public class DiskDriveManagement
    {
        public void Read(
            ref List<DiskDriveSummary> pCurrentDiskDriveSummarys)
        {
            ManagementObjectCollection queryCollection = null;

            // A null list is left alone and nothing is queried; a non-null list is emptied first
            // so it holds only this run's drives.
            if (pCurrentDiskDriveSummarys == null)
            {
                return;
            }
            if (pCurrentDiskDriveSummarys.Count > 0)
            {
                pCurrentDiskDriveSummarys.Clear();
            }

            try
            {
                using (ManagementClass mc = new ManagementClass(
                    "Win32_DiskDrive"))
                using (queryCollection = mc.GetInstances())
                {
                    if (queryCollection.Count == 0)
                    {
                        return;
                    }
                    foreach (ManagementObject mo in queryCollection)
                    {
                        using (mo)
                        {
                            DiskDriveSummary lDiskDriveSummary =
                                new DiskDriveSummary();

                            if (mo.Properties["Model"].Value != null)
                            {
                                lDiskDriveSummary.Model =
                                    mo.Properties["Model"].Value.ToString();
                            }

                            // A null Size keeps the summary's default of 0; Convert.ToUInt64
                            // accepts whichever boxed numeric type WMI supplies.
                            if (mo.Properties["Size"].Value != null)
                            {
                                lDiskDriveSummary.Size = Convert.ToUInt64(
                                    mo.Properties["Size"].Value);
                            }

                            pCurrentDiskDriveSummarys.Add(lDiskDriveSummary);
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
