/*
 * Builds the server endpoint addresses. A server root read from the PELRARA_SERVER environment
 * variable, or a built-in default, is normalized and prefixed to fixed paths when the class is
 * first used. The GetUri4Query methods add optional UUID, days and limit query parameters to the
 * hardware and sensor find endpoints.
 */
namespace Norrano.ConnectBot.PelraRa
{
    public class PelraRaLinks
    {
        /// <summary>
        /// Trimming all trailing slashes and adding one back leaves exactly one slash before each
        /// path, whether the setting ends in none, one or several. This field must stay declared
        /// above the others, because static initializers run in textual order and a link built
        /// before it would start from null, giving only the relative path.
        /// </summary>
        private static string Server =
            (System.Environment.GetEnvironmentVariable("PELRARA_SERVER") ??
             "https://datacenter.example/").TrimEnd('/') + "/";
        /// <summary>
        /// Ends in an open "UUID=", so DeleteUploadData appends the UUID directly.
        /// </summary>
        public static string DeleteUploadData =
            Server + "mbDataCenter/" +
            "member/deleteUploadData?UUID=";
        public static string UploadHardwareInfo =
            Server +
            "mbDataCenter/hardwareData/upload";
        public static string UploadSensorInfo =
            Server +
            "mbDataCenter/sensor/upload";
        public static string GetInterval =
            Server +
            "mbDataCenter/query/getIntervals";
        public static string QueryHardwareInfo =
            Server +
            "mbDataCenter/hardwareData/find";
        public static string QuerySensorInfo =
            Server +
            "mbDataCenter/sensor/find";

        public static string GetUri4QueryHardwareInfo()
        {
            return PelraRaLinks.QueryHardwareInfo;
        }

        public static string GetUri4QueryHardwareInfo(
            string motherboardUUID,
            ulong days,
            ulong dataCount)
        {
            return GetUri4Query(
                PelraRaLinks.QueryHardwareInfo,
                motherboardUUID,
                days,
                dataCount);
        }

        public static string GetUri4QuerySensorInfo()
        {
            return PelraRaLinks.QuerySensorInfo;
        }

        public static string GetUri4QuerySensorInfo(
            string motherboardUUID,
            ulong days,
            ulong dataCount)
        {
            return GetUri4Query(
                PelraRaLinks.QuerySensorInfo,
                motherboardUUID,
                days,
                dataCount);
        }

        /// <summary>
        /// Appends each parameter that is set, using "?" for the first and "&amp;" for later ones:
        /// the UUID only when not blank, and days and limit only when above 0. A UUID of "A1", days
        /// 7 and dataCount 0 give the endpoint plus "?UUID=A1&amp;days=7". A blank endpoint returns
        /// an empty string, and the UUID is inserted as given.
        /// </summary>
        private static string GetUri4Query(
            string httpsUri,
            string motherboardUUID,
            ulong days,
            ulong dataCount)
        {
            string rUri = string.Empty;
            bool hasQueryParameter = false;

            if (string.IsNullOrEmpty(httpsUri) ||
                string.IsNullOrWhiteSpace(httpsUri))
            {
                return rUri;
            }

            rUri = httpsUri;

            if (!(string.IsNullOrEmpty(motherboardUUID) ||
                  string.IsNullOrWhiteSpace(motherboardUUID)))
            {
                hasQueryParameter = true;
                rUri += string.Format("?UUID={0}", motherboardUUID);
            }

            if (days > 0)
            {
                if (!hasQueryParameter)
                {
                    hasQueryParameter = true;
                    rUri += string.Format("?days={0}", days);
                }
                else
                {
                    rUri += string.Format("&days={0}", days);
                }
            }

            if (dataCount > 0)
            {
                if (!hasQueryParameter)
                {
                    hasQueryParameter = true;
                    rUri += string.Format("?limit={0}", dataCount);
                }
                else
                {
                    rUri += string.Format("&limit={0}", dataCount);
                }
            }

            return rUri;
        }
    }
}
