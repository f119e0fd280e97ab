/*
 * An example of the library's calls that no program makes:
 *   accept  accepts the privacy policy and turns uploading on;
 *   list    lists what the PelraRa server holds for this machine's board UUID;
 *   delete  deletes it.
 */
using System;
using System.Collections.Generic;
using Norrano.ConnectBot;
using Norrano.ConnectBot.Computer;
using Norrano.ConnectBot.Computer.Motherboard;
using Norrano.ConnectBot.Net;
using Norrano.ConnectBot.PelraRa;

namespace ConnectBotExample
{
    class Program
    {
        static void Main(string[] args)
        {
            string uuid;
            // ReadUUID hands the board UUID back through its out parameter, and that one value
            // keys every server request below, so list and delete act only on this machine's data.
            new ComputerSystemProductManagement().ReadUUID(out uuid);

            // Anything but exactly one argument selects no command and ends in the usage text, as
            // does a word that is not one of the three cases.
            switch (args.Length == 1 ? args[0] : string.Empty)
            {
                case "accept":
                    ConnectBotPreferences preferences = new ConnectBotPreferences();
                    // Each preference call returns a boolean that is printed as it stands, and the
                    // policy is accepted before uploading is turned on.
                    Console.WriteLine("Privacy policy accepted: {0}", preferences.AcceptPrivacyPolicy(true));
                    Console.WriteLine("Uploading turned on: {0}", preferences.EnableUploadHardwareSummaryService(true));
                    break;
                case "list":
                    List<ComputerSystemSummary> hardwareData = new List<ComputerSystemSummary>();
                    List<HardwareMonitorSummary> sensorData = new List<HardwareMonitorSummary>();
                    Console.WriteLine("This machine: {0}, board UUID {1}", LocalIPAddress.GetLocalIPAddress(), uuid);
                    // The same GetData name serves both kinds of data, chosen by the element type
                    // of the list passed by ref; that list is read only after the call has filled
                    // it.
                    Console.WriteLine("Hardware data: {0}", new PelraRaWebRequest().GetData(uuid, 0, 0, ref hardwareData));
                    // An empty reply prints the heading and nothing under it, since ForEach on an
                    // empty list does nothing.
                    hardwareData.ForEach(data => Console.WriteLine("  {0} {1} {2}", data.LocalTimestamp, data.Motherboard.UUID, data.Motherboard.Model));
                    Console.WriteLine("Sensor data: {0}", new PelraRaWebRequest().GetData(uuid, 0, 0, ref sensorData));
                    sensorData.ForEach(data => Console.WriteLine("  {0} {1} CPU {2}% {3}C", data.LocalTimestamp, data.UUID, data.CPU.Usage, data.CPU.Temperature));
                    break;
                case "delete":
                    DeleteUploadDataResult result;
                    Console.WriteLine("Deleted: {0}", new PelraRaWebRequest().DeleteUploadData(uuid, out result));
                    // The counts are printed only when the call set result to an object, so a
                    // delete that yields no result prints just its boolean.
                    if (result != null)
                    {
                        Console.WriteLine("  hardware data existed: {0} ({1}), sensor data existed: {2} ({3})", result.HardwareDataIsUpdateOfExisting, result.HardwareDataSize, result.SensorDataIsUpdateOfExisting, result.SensorDataSize);
                    }
                    break;
                default:
                    // The usage text is shown for no argument, several arguments or an unknown
                    // word.
                    Console.WriteLine("Usage: ConnectBotExample.exe accept | list | delete");
                    break;
            }
        }
    }
}
