/*
 * Entry point that runs one BriroLix instance under the service control manager; ServiceBase.Run
 * blocks until it stops.
 */
using System.ServiceProcess;

namespace BriroLix
{
    static class Program
    {
        /// <summary>
        /// 應用程式的主要進入點。
        /// </summary>
        static void Main()
        {
            ServiceBase[] ServicesToRun;
            ServicesToRun = new ServiceBase[]
            {
                new BriroLix()
            };
            ServiceBase.Run(ServicesToRun);
        }
    }
}
