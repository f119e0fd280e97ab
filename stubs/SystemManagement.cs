/*
 * Stand-in for Norrano.SystemManagement, the maker's process launcher: a small working replacement
 * over System.Diagnostics.Process. Only the members that BriroLix calls.
 */
namespace Norrano.SystemManagement
{
    using System;
    using System.Diagnostics;
    using System.IO;
    using System.Linq;
    using System.Reflection;
    using System.Runtime.CompilerServices;

    public class AppProcess
    {
        private readonly string m_filePath;

        /// <summary>The program is looked up in the calling program's own folder.</summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public AppProcess(string fileName)
        {
            m_filePath = Path.Combine(Path.GetDirectoryName(Assembly.GetCallingAssembly().Location), fileName);
            Arguments = string.Empty;
        }

        public string Arguments { get; set; }

        public bool Exists
        {
            get { return File.Exists(m_filePath); }
        }

        /// <summary>
        /// Whether the program runs now. Mono runs a managed program as mono with the program's
        /// path among its arguments, so the command lines of the processes are searched.
        /// </summary>
        public bool IsProcessExist()
        {
            string fileName = Path.GetFileName(m_filePath);

            return Directory.GetDirectories("/proc").Any(folder =>
            {
                try
                {
                    return File.ReadAllText(Path.Combine(folder, "cmdline")).Split('\0').Any(argument => Path.GetFileName(argument) == fileName);
                }
                catch (Exception)
                {
                    return false;
                }
            });
        }

        public void Start(bool bHidden, bool bWaitForExit)
        {
            using (Process process = Process.Start(new ProcessStartInfo(m_filePath, Arguments) { UseShellExecute = false, CreateNoWindow = bHidden }))
            {
                if (bWaitForExit)
                {
                    process.WaitForExit();
                }
            }
        }
    }
}
