/*
 * Exchanges JSON with the data-center server over HTTP. Every public method goes through the
 * protected SendData, which POSTs the given text to a URL and reports whether a response arrived,
 * its status code, and the body when the status is 200 OK. The public SendData overloads serialize
 * a summary and upload it, counting only 204 No Content as success. The GetData overloads post an
 * empty body to a query URL and deserialize a 200 reply, and DeleteUploadData posts to the delete
 * link for a UUID.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using Norrano.ConnectBot.Computer;
using Newtonsoft.Json;

namespace Norrano.ConnectBot.PelraRa
{
    public class PelraRaWebRequest
    {
        public PelraRaWebRequest()
        {
        }

        /// <summary>
        /// Posts the serialized hardware-monitor summary to the sensor-upload endpoint. It returns
        /// true only when the transport succeeds and the server answers 204 No Content, so a 200
        /// reply counts as a failure.
        /// </summary>
        public bool SendData(
            HardwareMonitorSummary currentHardwareMonitorSummary)
        {
            bool IsSucess = false;

            #region Parameter
            string lJsonText = string.Empty;

            HttpStatusCode lResponseHttpStatusCode = HttpStatusCode.OK;
            string lResponseTextFromServer = string.Empty;
            #endregion


            lJsonText =
                JsonConvert.SerializeObject(currentHardwareMonitorSummary);
            // A blank serialization result means there is nothing to send, and the method returns
            // false without making a request.
            if (string.IsNullOrEmpty(lJsonText) ||
                string.IsNullOrWhiteSpace(lJsonText))
            {
                return IsSucess;
            }

            IsSucess = this.SendData(
                PelraRaLinks.UploadSensorInfo,
                lJsonText,
                out lResponseHttpStatusCode,
                out lResponseTextFromServer);

            // The transport's true means only that a response arrived; this check narrows success
            // to the one status the upload accepts.
            if (IsSucess)
            {
                IsSucess = lResponseHttpStatusCode == HttpStatusCode.NoContent;
            }
            return IsSucess;
        }

        /// <summary>
        /// Follows the same flow as the other overload, but sends the computer-system summary to
        /// the hardware-upload endpoint, where again only 204 No Content counts as success.
        /// </summary>
        public bool SendData(
            ComputerSystemSummary currentComputerSystemSummary)
        {
            bool IsSucess = false;

            #region Parameter
            string lJsonText = string.Empty;

            HttpStatusCode lResponseHttpStatusCode = HttpStatusCode.OK;
            string lResponseTextFromServer = string.Empty;
            #endregion


            lJsonText =
                JsonConvert.SerializeObject(currentComputerSystemSummary);
            if (string.IsNullOrEmpty(lJsonText) ||
                string.IsNullOrWhiteSpace(lJsonText))
            {
                return IsSucess;
            }

            IsSucess = this.SendData(
                PelraRaLinks.UploadHardwareInfo,
                lJsonText,
                out lResponseHttpStatusCode,
                out lResponseTextFromServer);

            if (IsSucess)
            {
                IsSucess = lResponseHttpStatusCode == HttpStatusCode.NoContent;
            }
            return IsSucess;
        }

        /// <summary>
        /// Queries stored computer-system summaries through PelraRaLinks.GetUri4QueryHardwareInfo,
        /// with an empty request body. The caller's list is emptied before the request, so it is
        /// left empty on any failure.
        /// </summary>
        public bool GetData(
            string motherboardUUID,
            ulong days,
            ulong dataCount,
            ref List<ComputerSystemSummary> pComputerSystemSummarys)
        {
            bool IsSucess = false;

            #region Parameter
            string lRequestUriString = string.Empty;
            string lJsonText = string.Empty;

            HttpStatusCode lResponseHttpStatusCode = HttpStatusCode.OK;
            string lResponseTextFromServer = string.Empty;
            #endregion


            if (pComputerSystemSummarys == null)
            {
                return IsSucess;
            }
            if (pComputerSystemSummarys.Count > 0)
            {
                pComputerSystemSummarys.Clear();
            }

            lRequestUriString =
                PelraRaLinks.GetUri4QueryHardwareInfo(
                    motherboardUUID,
                    days,
                    dataCount);

            IsSucess = this.SendData(
                lRequestUriString,
                lJsonText,
                out lResponseHttpStatusCode,
                out lResponseTextFromServer);
            if (!IsSucess)
            {
                return IsSucess;
            }

            // Only a 200 OK reply has its body read by SendData, so any other status is rejected
            // here.
            IsSucess = lResponseHttpStatusCode == HttpStatusCode.OK;
            if (!IsSucess)
            {
                return IsSucess;
            }
            if (string.IsNullOrEmpty(lResponseTextFromServer) ||
                string.IsNullOrWhiteSpace(lResponseTextFromServer))
            {
                IsSucess = false;
                return IsSucess;
            }

            // Each deserialized entry is cloned before it is added. A JSON parse error is not
            // caught here and propagates to the caller.
            foreach (ComputerSystemSummary lComputerSystemSummary in
                JsonConvert.
                DeserializeObject<List<ComputerSystemSummary>>(
                    lResponseTextFromServer))
            {
                pComputerSystemSummarys.Add(
                    (ComputerSystemSummary)lComputerSystemSummary.Clone());
            }

            return IsSucess;
        }

        /// <summary>
        /// Follows the same query flow over the sensor-find endpoint and fills a list of
        /// hardware-monitor summaries; the list is emptied first and stays empty on failure.
        /// </summary>
        public bool GetData(
            string motherboardUUID,
            ulong days,
            ulong dataCount,
            ref List<HardwareMonitorSummary> pHardwareMonitorSummarys)
        {
            bool IsSucess = false;

            #region Parameter
            string lRequestUriString = string.Empty;
            string lJsonText = string.Empty;

            HttpStatusCode lResponseHttpStatusCode = HttpStatusCode.OK;
            string lResponseTextFromServer = string.Empty;
            #endregion


            if (pHardwareMonitorSummarys == null)
            {
                return IsSucess;
            }
            if (pHardwareMonitorSummarys.Count > 0)
            {
                pHardwareMonitorSummarys.Clear();
            }

            lRequestUriString =
                PelraRaLinks.GetUri4QuerySensorInfo(
                    motherboardUUID,
                    days,
                    dataCount);

            IsSucess = this.SendData(
                lRequestUriString,
                lJsonText,
                out lResponseHttpStatusCode,
                out lResponseTextFromServer);
            if (!IsSucess)
            {
                return IsSucess;
            }

            IsSucess = lResponseHttpStatusCode == HttpStatusCode.OK;
            if (!IsSucess)
            {
                return IsSucess;
            }
            if (string.IsNullOrEmpty(lResponseTextFromServer) ||
                string.IsNullOrWhiteSpace(lResponseTextFromServer))
            {
                IsSucess = false;
                return IsSucess;
            }

            foreach (HardwareMonitorSummary lHardwareMonitorSummary in
                JsonConvert.
                DeserializeObject<List<HardwareMonitorSummary>>(
                    lResponseTextFromServer))
            {
                pHardwareMonitorSummarys.Add(
                    (HardwareMonitorSummary)lHardwareMonitorSummary.Clone());
            }

            return IsSucess;
        }

        /// <summary>
        /// Fetches the upload configuration from the interval endpoint. pCurrentUploadConfig stays
        /// null unless the reply is 200 OK with a non-blank body, which is then deserialized; a
        /// parse error propagates to the caller.
        /// </summary>
        public bool GetData(
            out PelraRaUploadConfig pCurrentUploadConfig)
        {
            bool IsSucess = false;

            string lRequestUriString = string.Empty;
            string lJsonText = string.Empty;
            HttpStatusCode lResponseHttpStatusCode = HttpStatusCode.OK;
            string lResponseTextFromServer = string.Empty;

            pCurrentUploadConfig = null;

            //Request url.
            lRequestUriString = PelraRaLinks.GetInterval;

            IsSucess = this.SendData(
                lRequestUriString,
                lJsonText,
                out lResponseHttpStatusCode,
                out lResponseTextFromServer);
            if (!IsSucess)
            {
                return IsSucess;
            }

            IsSucess = lResponseHttpStatusCode == HttpStatusCode.OK;
            if (!IsSucess)
            {
                return IsSucess;
            }
            if (string.IsNullOrEmpty(lResponseTextFromServer) ||
                string.IsNullOrWhiteSpace(lResponseTextFromServer))
            {
                IsSucess = false;
                return IsSucess;
            }

            pCurrentUploadConfig =
                JsonConvert.
                DeserializeObject<PelraRaUploadConfig>(
                    lResponseTextFromServer);

            IsSucess = true;

            return IsSucess;
        }

        /// <summary>
        /// Asks the server to delete the data uploaded for a motherboard UUID. A blank UUID returns
        /// false without making a request, and pResult stays null.
        /// </summary>
        public bool DeleteUploadData(
            string motherboardUUID,
            out DeleteUploadDataResult pResult)
        {
            bool IsSucess = false;

            #region Parameter
            string lJsonText = string.Empty;
            string lRequestUriString = string.Empty;

            HttpStatusCode lResponseHttpStatusCode = HttpStatusCode.OK;
            string lResponseTextFromServer = string.Empty;
            #endregion


            pResult = null;

            if (string.IsNullOrEmpty(motherboardUUID) ||
                string.IsNullOrWhiteSpace(motherboardUUID))
            {
                return IsSucess;
            }

            // The UUID follows the link's trailing "UUID=" directly, so "A1" becomes the delete
            // link followed by "A1".
            lRequestUriString = string.Format(
                "{0}{1}",
                PelraRaLinks.DeleteUploadData,
                motherboardUUID);
            
            IsSucess = this.SendData(
                lRequestUriString,
                lJsonText,
                out lResponseHttpStatusCode,
                out lResponseTextFromServer);
            if (!IsSucess)
            {
                return IsSucess;
            }

            // Because only a 200 OK reply has its body read, an empty body here covers any other
            // success status as well as an empty 200 reply.
            if (string.IsNullOrEmpty(lResponseTextFromServer) ||
                string.IsNullOrWhiteSpace(lResponseTextFromServer))
            {
                IsSucess = false;
                return IsSucess;
            }

            IsSucess = lResponseHttpStatusCode == HttpStatusCode.OK;
            // Parses the server's JSON into pResult; a parse error is not caught and propagates to
            // the caller.
            pResult =
                JsonConvert.
                DeserializeObject<DeleteUploadDataResult>(
                    lResponseTextFromServer);

            IsSucess = true;
            
            return IsSucess;
        }

        /// <summary>
        /// This is the transport shared by every public method. A blank URL returns false at once,
        /// with the outputs at OK and an empty string. Any exception also returns false, including
        /// the WebException that HttpWebRequest throws for error statuses such as 404 or 500.
        /// Because the method is virtual, a subclass can change how every request is sent.
        /// </summary>
        protected virtual bool SendData(
            string requestUriString,
            string newJsonText,
            out HttpStatusCode pResponseHttpStatusCode,
            out string pResponseTextFromServer)
        {
            bool IsSucess = false;

            pResponseHttpStatusCode = HttpStatusCode.OK;
            pResponseTextFromServer = string.Empty;

            if (string.IsNullOrEmpty(requestUriString) ||
                string.IsNullOrWhiteSpace(requestUriString))
            {
                return IsSucess;
            }

            try
            {
                // Assigns the process-wide static callback on each call. The callback accepts a
                // certificate only when the TLS handshake reports no policy errors, and the
                // assignment affects later requests made anywhere in the process.
                ServicePointManager.ServerCertificateValidationCallback =
                    delegate(
                        object sender,
                        X509Certificate certificate,
                        X509Chain chain,
                        SslPolicyErrors sslPolicyErrors)
                    {
                        return sslPolicyErrors == SslPolicyErrors.None;
                    };

                HttpWebRequest request =
                    (HttpWebRequest)WebRequest.Create(requestUriString);
                // Each request uses HTTP 1.0 with keep-alive turned off, so no connection is
                // reused between calls.
                request.KeepAlive = false;
                request.ProtocolVersion = HttpVersion.Version10;
                // Every call is a POST, including the queries and the delete, which send an empty
                // body with a Content-Length of 0.
                request.Method = "POST";

                // ContentLength is the UTF-8 byte count, not the character count; for "é" these
                // are 2 and 1.
                byte[] lByteArray = Encoding.UTF8.GetBytes(newJsonText);
                request.ContentType = "application/json";
                request.ContentLength = lByteArray.Length;
                Stream dataStream = request.GetRequestStream();
                dataStream.Write(lByteArray, 0, lByteArray.Length);
                dataStream.Close();

                using (HttpWebResponse response =
                    (HttpWebResponse)request.GetResponse())
                {
                    pResponseHttpStatusCode = response.StatusCode;

                    // Only a 200 OK reply has its body read; for any other status that arrives
                    // without an exception, such as 204, pResponseTextFromServer stays empty.
                    switch (response.StatusCode)
                    {
                        case HttpStatusCode.OK:

                            using (StreamReader reader = new StreamReader(
                                response.GetResponseStream()))
                            {
                                pResponseTextFromServer = reader.ReadToEnd();
                            }

                            break;
                    }
                }

                // Reached whenever a response arrived without an exception, whatever its status,
                // so each caller checks the status itself.
                IsSucess = true;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);

                IsSucess = false;
            }

            return IsSucess;
        }

        /// <summary>
        /// Applies the same rule as the callback set in SendData: a certificate passes only when no
        /// SSL policy errors are reported.
        /// </summary>
        protected static bool ValidateServerCertificate(
            object sender,
            X509Certificate certificate,
            X509Chain chain,
            SslPolicyErrors sslPolicyErrors)
        {
            return sslPolicyErrors == SslPolicyErrors.None;
        }
    }
}
