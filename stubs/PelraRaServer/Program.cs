/*
 * Stand-in for the PelraRa data-center web API, a server that cannot be had here: a small working
 * replacement that serves http on 127.0.0.1 and keeps what is uploaded in memory.
 * Usage: mono out/PelraRaServer.exe PORT SENSOR_UPLOAD_INTERVAL_MS
 */
namespace PelraRaServer
{
    using System;
    using System.Collections.Generic;
    using System.Collections.Specialized;
    using System.IO;
    using System.Linq;
    using System.Net;
    using System.Text;
    using Newtonsoft.Json;
    using Norrano.ConnectBot.Computer;
    using Norrano.ConnectBot.PelraRa;

    class Program
    {
        private static readonly List<ComputerSystemSummaryResponse> s_hardwareData = new List<ComputerSystemSummaryResponse>();
        private static readonly List<HardwareMonitorSummaryResponse> s_sensorData = new List<HardwareMonitorSummaryResponse>();
        private static ulong s_sensorUploadInterval;

        static void Main(string[] args)
        {
            int port = int.Parse(args[0]);
            s_sensorUploadInterval = ulong.Parse(args[1]);

            HttpListener listener = new HttpListener();
            listener.Prefixes.Add(string.Format("http://127.0.0.1:{0}/", port));
            listener.Start();
            Console.WriteLine("PelraRa server replacement listening on http://127.0.0.1:{0}/", port);

            while (true)
            {
                HttpListenerContext context = listener.GetContext();
                try
                {
                    Handle(context.Request, context.Response);
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex);
                    context.Response.StatusCode = (int)HttpStatusCode.InternalServerError;
                }

                Console.WriteLine("{0} {1} -> {2}", context.Request.HttpMethod, context.Request.Url.PathAndQuery, context.Response.StatusCode);
                context.Response.Close();
            }
        }

        private static void Handle(HttpListenerRequest request, HttpListenerResponse response)
        {
            string body = new StreamReader(request.InputStream).ReadToEnd();
            string hostIp = request.RemoteEndPoint.Address.ToString();
            string uuid = request.QueryString["UUID"];

            switch (request.Url.AbsolutePath)
            {
                case "/mbDataCenter/hardwareData/upload":
                    ComputerSystemSummaryResponse hardwareData = JsonConvert.DeserializeObject<ComputerSystemSummaryResponse>(body);
                    hardwareData.HostIp = hostIp;
                    s_hardwareData.Add(hardwareData);
                    response.StatusCode = (int)HttpStatusCode.NoContent;
                    break;
                case "/mbDataCenter/sensor/upload":
                    HardwareMonitorSummaryResponse sensorData = JsonConvert.DeserializeObject<HardwareMonitorSummaryResponse>(body);
                    sensorData.HostIp = hostIp;
                    s_sensorData.Add(sensorData);
                    response.StatusCode = (int)HttpStatusCode.NoContent;
                    break;
                case "/mbDataCenter/hardwareData/find":
                    Reply(response, Find(s_hardwareData, data => data.Motherboard.UUID, data => data.LocalTimestamp, request.QueryString));
                    break;
                case "/mbDataCenter/sensor/find":
                    Reply(response, Find(s_sensorData, data => data.UUID, data => data.LocalTimestamp, request.QueryString));
                    break;
                case "/mbDataCenter/query/getIntervals":
                    Reply(response, new PelraRaUploadConfig { SensorUploadInterval = s_sensorUploadInterval });
                    break;
                case "/mbDataCenter/member/deleteUploadData":
                    DeleteUploadDataResult result = new DeleteUploadDataResult
                    {
                        HardwareDataSize = (ulong)s_hardwareData.RemoveAll(data => data.Motherboard.UUID == uuid),
                        SensorDataSize = (ulong)s_sensorData.RemoveAll(data => data.UUID == uuid),
                    };
                    result.HardwareDataIsUpdateOfExisting = result.HardwareDataSize > 0;
                    result.SensorDataIsUpdateOfExisting = result.SensorDataSize > 0;
                    Reply(response, result);
                    break;
                default:
                    response.StatusCode = (int)HttpStatusCode.NotFound;
                    break;
            }
        }

        /// <summary>
        /// The stored items filtered as PelraRaLinks.GetUri4Query asks: UUID, days (uploaded within
        /// the last N days) and limit (the newest N), newest first.
        /// </summary>
        private static List<T> Find<T>(List<T> items, Func<T, string> uuidOf, Func<T, DateTimeOffset> timestampOf, NameValueCollection query)
        {
            IEnumerable<T> found = items.OrderByDescending(timestampOf);
            ulong number;

            if (!string.IsNullOrEmpty(query["UUID"]))
            {
                found = found.Where(item => uuidOf(item) == query["UUID"]);
            }

            if (ulong.TryParse(query["days"], out number))
            {
                found = found.Where(item => timestampOf(item) >= DateTimeOffset.UtcNow.AddDays(-(double)number));
            }

            if (ulong.TryParse(query["limit"], out number))
            {
                found = found.Take((int)number);
            }

            return found.ToList();
        }

        private static void Reply(HttpListenerResponse response, object value)
        {
            byte[] content = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(value));
            response.StatusCode = (int)HttpStatusCode.OK;
            response.ContentType = "application/json";
            response.ContentLength64 = content.Length;
            response.OutputStream.Write(content, 0, content.Length);
        }
    }
}
