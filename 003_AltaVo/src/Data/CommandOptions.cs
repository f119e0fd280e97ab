/*
 * Holds the command-line switches filled by CommandLine's parser: -o gives an export file path and
 * -u requests upload, defaulting to an empty path and no upload.
 */
using CommandLine;

namespace AltaVo.Data
{
    class CommandOptions
    {
        public CommandOptions()
        {
            OutputFile = string.Empty;
            UploadData = false;
        }

        [Option('o', "OutputFile", HelpText="Exports Hardware Summary to the specified file.")]
        public string OutputFile { get; set; }

        [Option('u', "UploadData", HelpText = "Upload Hardware Summary to PelraRa server.")]
        public bool UploadData { get; set; }
    }
}
