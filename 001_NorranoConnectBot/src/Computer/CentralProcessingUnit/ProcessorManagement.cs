/*
 * Reads processor details from the WMI Win32_Processor class, and each method runs its own query.
 * Read fills a ProcessorSummary with the manufacturer and name, and ReadLoadPercentage reports the
 * LoadPercentage value. Both look only at the first instance returned, so on a machine with
 * several processors the others are ignored. Both swallow exceptions, which leaves their outputs
 * at the defaults set on entry.
 */
using System;
using System.Management;

namespace Norrano.ConnectBot.Computer.CentralProcessingUnit
{
    public class ProcessorManagement
    {
        public void Read(
            out ProcessorSummary pCurrentProcessorSummary)
        {
            ManagementObjectCollection queryCollection = null;

            // Null on an empty result or on an exception thrown before the summary is created; an
            // exception after that point returns a partly filled summary.
            pCurrentProcessorSummary = null;

            try
            {
                using (ManagementClass mc = new ManagementClass(
                    "Win32_Processor"))
                using (queryCollection = mc.GetInstances())
                {
                    if (queryCollection.Count == 0)
                    {
                        return;
                    }

                    pCurrentProcessorSummary = new ProcessorSummary();

                    foreach (ManagementObject mo in queryCollection)
                    {
                        using (mo)
                        {
                            if (mo.Properties["Manufacturer"].Value != null)
                            {
                                pCurrentProcessorSummary.Manufacturer =
                                    mo.Properties["Manufacturer"].Value.ToString();
                            }
                            if (mo.Properties["Name"].Value != null)
                            {
                                pCurrentProcessorSummary.Name =
                                    mo.Properties["Name"].Value.ToString();
                            }
                            // Only the first processor instance is read.
                            break;
                        }
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Outputs the first processor's LoadPercentage as a uint. The output is also 0 when there
        /// are no instances, when the property is null, or when the query fails, so a 0 alone does
        /// not show whether a reading was taken.
        /// </summary>
        public void ReadLoadPercentage(
            out uint pLoadPercentage)
        {
            ManagementObjectCollection queryCollection = null;

            pLoadPercentage = 0;
            try
            {
                using (ManagementClass mc = new ManagementClass(
                    "Win32_Processor"))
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
                            if (mo.Properties["LoadPercentage"].Value != null)
                            {
                                // Convert.ToUInt32 widens whatever boxed numeric type WMI returns;
                                // a direct (uint) unboxing cast would throw unless the value were
                                // boxed exactly as uint.
                                pLoadPercentage = Convert.ToUInt32(
                                    mo.Properties["LoadPercentage"].Value);
                            }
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
