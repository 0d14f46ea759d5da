using System;
using System.Diagnostics;

namespace UserInterfaceUtility.Framework.Processes
{
    public static class ProcessUtils
    {
        /// <summary>
        /// Starts a program, or opens a file or link. With ignoreErrors a failure gives false
        /// instead of an exception.
        /// </summary>
        public static bool ProcessStart(string fileName, string arguments, bool useShellExecute, bool ignoreErrors)
        {
            try
            {
                ProcessStartInfo startInfo = new ProcessStartInfo(fileName, arguments ?? "");
                startInfo.UseShellExecute = useShellExecute;
                Process.Start(startInfo);
                return true;
            }
            catch (Exception)
            {
                if (!ignoreErrors)
                {
                    throw;
                }
                return false;
            }
        }
    }
}
