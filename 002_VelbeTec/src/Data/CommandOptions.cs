/*
 * Declares the two command-line switches, -s and -r, which the parser sets as boolean flags on a
 * single options object.
 */
using System.Linq;
using CommandLine;

namespace VelbeTec.Data
{
    class CommandOptions
    {
        /// <summary>
        /// Both flags start false, so a switch left off the command line reads as not requested.
        /// </summary>
        public CommandOptions()
        {
            SaveConfig = false;
            RestoreConfig = false;
        }

        [Option('s', "SaveConfig", HelpText = "Backup APP configuration to the default backup file.")]
        public bool SaveConfig { set; get; }

        [Option('r', "RestoreConfig", HelpText = "Restore APP configuration from default backup file.")]
        public bool RestoreConfig { set; get; }
    }
}
