/*
 * Contract for any sink that records one error message per call.
 */
namespace Norrano.ConnectBot.Net.FreeGeoIp
{
    public interface IErrorLog
    {
        void Log(string error);
    }
}
