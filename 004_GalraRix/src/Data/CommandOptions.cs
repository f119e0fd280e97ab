/*
 * Holds the command-line options read by the CommandLine library: a path for exporting the
 * hardware monitor summary and a switch to upload it. The constructor's defaults mean that leaving
 * out -o gives an empty path and leaving out -u keeps upload off.
 */
using System.Threading;
using CommandLine;
using CommandLine.Text;
using log4net;
using Norrano.EnvironmentControl;
using Norrano.ConnectBot;
using Norrano.ConnectBot.Computer;
using Norrano.Engine;
using Norrano.EnvironmentControl.Common;
using Norrano.EnvironmentControl.Common.HardwareMonitor;

namespace GalraRix.Data
{
    class CommandOptions
    {
        public CommandOptions()
        {
            OutputFile = string.Empty;
            UploadData = false;
        }

        [Option('o', "OutputFile",
          HelpText = "Exports Hardware Monitor Summary to the specified file.")]
        public string OutputFile
        {
            get;
            set;
        }
        
        /// <summary>
        /// As a bool option, this is a plain switch that takes no value: passing -u alone sets it
        /// to true.
        /// </summary>
        [Option('u', "UploadData",
          HelpText = "Upload Hardware Monitor Summary to PelraRa server.")]
        public bool UploadData
        {
            get;
            set;
        }

    }// class
}
