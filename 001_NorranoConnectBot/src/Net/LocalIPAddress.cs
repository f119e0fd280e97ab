/*
 * Resolves this machine's own host name through DNS and returns one of its IPv4 addresses as text.
 */
namespace Norrano.ConnectBot.Net
{
    using System.Net;
    using System.Net.NetworkInformation;
    using System.Net.Sockets;

    using System.Management;

    /// <summary>
    /// The <see cref="LocalIPAddress"/> class represents a Local IP address utility.
    /// </summary>
    public class LocalIPAddress
    {
        #region Public static methods
        /// <summary>
        /// Gets the computer's IP address.
        /// </summary>
        /// <returns>A string containing the IP address.</returns> 
        public static string GetLocalIPAddress()
        {
            string retVal = string.Empty;

            // A failed resolution throws out of Dns.GetHostEntry, and nothing here catches it.
            var host = Dns.GetHostEntry(Dns.GetHostName());

            foreach (var ip in host.AddressList)
            {
                if (ip.AddressFamily == AddressFamily.InterNetwork)
                {
                    retVal = ip.ToString();
                }
            }

            return retVal;
        }
        #endregion
    }
}
