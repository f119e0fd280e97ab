/*
 * Reads the machine's product record from the WMI Win32_ComputerSystemProduct class. Read takes
 * the first instance and copies its Name into Model, Vendor into Manufacturer and UUID into UUID
 * of a new ComputerSystemProductSummary. ReadUUID calls Read and returns only the UUID string.
 * Exceptions inside Read are swallowed, so both methods report problems only through null or empty
 * results.
 */
using System.Management;

namespace Norrano.ConnectBot.Computer.Motherboard
{
    public class ComputerSystemProductManagement
    {
        public void Read(
            out ComputerSystemProductSummary
                pCurrentComputerSystemProductSummary)
        {
            ManagementObjectCollection queryCollection = null;

            // Null when there are no instances, or when the query fails before the summary exists.
            pCurrentComputerSystemProductSummary = null;

            try
            {
                using (ManagementClass mc = new ManagementClass(
                    "Win32_ComputerSystemProduct"))
                using (queryCollection = mc.GetInstances())
                {
                    if (queryCollection.Count == 0)
                    {
                        return;
                    }

                    pCurrentComputerSystemProductSummary =
                        new ComputerSystemProductSummary();

                    foreach (ManagementObject mo in queryCollection)
                    {
                        using (mo)
                        {
                            // The WMI property names differ from the summary's: Name goes to
                            // Model, and Vendor goes to Manufacturer.
                            if (mo.Properties["Name"].Value != null)
                            {
                                pCurrentComputerSystemProductSummary.Model =
                                    mo.Properties["Name"].Value.ToString();
                            }
                            if (mo.Properties["Vendor"].Value != null)
                            {
                                pCurrentComputerSystemProductSummary.Manufacturer =
                                    mo.Properties["Vendor"].Value.ToString();
                            }
                            if (mo.Properties["UUID"].Value != null)
                            {
                                pCurrentComputerSystemProductSummary.UUID =
                                    mo.Properties["UUID"].Value.ToString();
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

        /// <summary>
        /// Runs a full Read on each call and outputs its UUID. The output is an empty string when
        /// Read gives null, and also when the UUID property was missing, because the summary
        /// defaults UUID to empty.
        /// </summary>
        public void ReadUUID(
            out string pCurrentUUID)
        {
            ComputerSystemProductSummary lComputerSystemProductSummary = null;

            pCurrentUUID = string.Empty;

            Read(out lComputerSystemProductSummary);
            if (lComputerSystemProductSummary == null)
            {
                return;
            }

            pCurrentUUID = lComputerSystemProductSummary.UUID;
        }
    }
}
