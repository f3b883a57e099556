/*
 * Queries and toggles a device register through an external command-line tool. The constructor
 * runs the tool with "-i", reads a version and build from its output, and maps known pairs to a
 * register address kept in Registry. IsSupport reports whether a pair matched. SetStatus writes
 * one of two values to that register and then reads it back through IsEnable to confirm the
 * result. Every tool call goes through RunAtmelExe, which returns empty text when starting or
 * reading the process throws.
 */
using System;
using System.Diagnostics;

namespace Atmel_Sample
{
    public class AtmelClass
    {
        public string Version = string.Empty;

        public string Build = string.Empty;

        public string Registry = string.Empty;

        private string versionLabel = "Version: \t\t";

        private string buildLabel = "Build: \t\t\t";

        public AtmelClass()
        {
            var text = RunAtmelExe("-i");
            CaptureBaseInfo(text);
        }

        private void CaptureBaseInfo(string outStr)
        {
            // Output without both labels, such as an error or none when the tool fails to start,
            // leaves Version, Build and Registry empty.
            if (outStr.IndexOf(this.versionLabel) >= 0 && outStr.IndexOf(this.buildLabel) >= 0)
            {
                var num = outStr.IndexOf(this.versionLabel);
                // Version is the three characters straight after its label, such as "1.1", and
                // Build below is the four characters after its own label, such as "0xAA".
                this.Version = outStr.Substring(num + this.versionLabel.Length, 3);
                num = outStr.IndexOf(this.buildLabel);
                this.Build = outStr.Substring(num + this.buildLabel.Length, 4);
                // Only these three version and build pairs give a register. Any other pair leaves
                // Registry empty, so IsSupport returns false and SetStatus sends nothing.
                if (this.Version == "1.1" && this.Build == "0xAA")
                {
                    this.Registry = "0x1D5";
                }
                else if (this.Version == "1.1" && this.Build == "0x00")
                {
                    this.Registry = "0x1C3";
                }
                else if (this.Version == "1.0" && this.Build == "0xAA")
                {
                    this.Registry = "0x1BD";
                }
            }
        }

        private string RunAtmelExe(string Argument)
        {
            var text = string.Empty;
            try
            {
                // Output is redirected and no shell or window is used, so the tool runs hidden and
                // its text can be read back. The tool is located by file name alone.
                using (var process = Process.Start(new ProcessStartInfo("MxtUpdater_x64.exe", Argument)
                {
                    ErrorDialog = false,
                    UseShellExecute = false,
                    RedirectStandardError = true,
                    RedirectStandardInput = true,
                    RedirectStandardOutput = true,
                    WindowStyle = ProcessWindowStyle.Hidden,
                    CreateNoWindow = true
                }))
                {
                    // Standard error is drained in the background, so a full pipe cannot stop
                    // the tool.
                    process.BeginErrorReadLine();
                    using (var standardOutput = process.StandardOutput)
                    {
                        // ReadToEnd blocks until the tool closes its output, so every call waits
                        // for the tool to finish writing.
                        text = standardOutput.ReadToEnd();
                    }
                }
            }
            catch (Exception)
            {
            }

            return text;
        }

        public bool IsSupport()
        {
            return !(this.Registry == string.Empty);
        }

        /// <summary>
        /// Status true writes 0x8D to the register and false writes 0x00. The result is true only
        /// when a later read through IsEnable matches the requested state. With Registry empty, no
        /// command is sent and the result is false.
        /// </summary>
        public bool SetStatus(bool Status)
        {
            var result = false;
            if (this.Registry.Length > 0)
            {
                if (Status)
                {
                    this.RunAtmelExe("-regw " + this.Registry + " 0x8D");
                }
                else
                {
                    this.RunAtmelExe("-regw " + this.Registry + " 0x00");
                }

                result = (this.IsEnable() == Status);
            }
            return result;
        }

        /// <summary>
        /// Any "00" in the output counts as disabled, and so does empty output from a failed run.
        /// </summary>
        public bool IsEnable()
        {
            var text = this.RunAtmelExe("-regr " + this.Registry + " 0x1");
            return text.Length > 0 && text.IndexOf("00") < 0;
        }
    }
}
