/*
 * Switches the active Windows power scheme by running powercfg with the scheme's GUID and
 * reporting success from its exit code.
 */
using System.ComponentModel;
using System.Diagnostics;

namespace BRIVERIAPowerScheme.Domain
{
    public class PowerSchemeRepository
    {
        /// <summary>
        /// Makes the scheme active with powercfg; true when powercfg exits with 0.
        /// </summary>
        public bool SetActiveWithGUID(string guid)
        {
            // The GUID is joined into the argument string as given.
            ProcessStartInfo startInfo = new ProcessStartInfo("powercfg", "-setactive " + guid);
            startInfo.UseShellExecute = false;
            startInfo.CreateNoWindow = true;
            // Process.Start throws Win32Exception when powercfg cannot be started, which also
            // counts as failure.
            try
            {
                using (Process process = Process.Start(startInfo))
                {
                    // There is no timeout, so the caller is held until powercfg exits.
                    process.WaitForExit();
                    return process.ExitCode == 0;
                }
            }
            catch (Win32Exception)
            {
                return false;
            }
        }
    }
}
