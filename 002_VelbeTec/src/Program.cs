/*
 * Parses the command-line switches, then runs either a configuration save or a restore through the
 * preferences object and prints a one-line status. Any exception is caught and reported as
 * failure.
 */
using System;
using VelbeTec.Data;
using CommandLine;
using Norrano.ConnectBot;

namespace VelbeTec
{
    class Program
    {
        static void Main(string[] args)
        {
            var isSuccess = false;
            ConnectBotPreferences preferences = null;

            try
            {
                var options = new CommandOptions();
                if (!Parser.Default.ParseArguments(args, options))
                {
                    Console.WriteLine("Command Argument is empty.");
                    return;
                }

                if (!options.RestoreConfig && !options.SaveConfig)
                {
                    Console.WriteLine("Command Argument is incorrect.");
                    return;
                }

                preferences = new ConnectBotPreferences();
                // When both switches are given, only the save runs.
                if (options.SaveConfig)
                {
                    isSuccess = preferences.SaveConfig();
                }
                else if (options.RestoreConfig)
                {
                    isSuccess = preferences.RestoreConfig();
                }
            }
            catch
            {
                isSuccess = false;
            }
            finally
            {
                // Runs on every path, including the early returns above; those leave isSuccess
                // false, so their message is followed by "status: failed".
                if (isSuccess)
                {
                    Console.WriteLine("status: ok");
                }
                else
                {
                    Console.WriteLine("status: failed");
                }
            }
        }
    }
}
