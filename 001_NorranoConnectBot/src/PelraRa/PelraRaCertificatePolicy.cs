/*
 * Certificate policy that accepts a server certificate only when the request reports no
 * certificate problem, that is, a problem code of zero.
 */
using System.Net;
using System.Security.Cryptography.X509Certificates;

namespace Norrano.ConnectBot.PelraRa
{
    public class PelraRaCertificatePolicy : ICertificatePolicy
    {
        public bool CheckValidationResult(
            ServicePoint srvPoint,
            X509Certificate certificate,
            WebRequest request,
            int certificateProblem)
        {
            return certificateProblem == 0;
        }
    }
}
