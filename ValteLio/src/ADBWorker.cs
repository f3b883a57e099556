using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Threading.Tasks;

namespace ValteLio
{
    /// <summary>
    /// Runs one command line in the background: the first word is the program, the rest its
    /// arguments. Its standard output is read until it exits, or until Timeout milliseconds have
    /// passed, when it is ended; the text read is handed to SuccessCallback on completion.
    /// </summary>
    public class ADBWorker : BackgroundWorker
    {
        public Action<object> SuccessCallback;

        public int Timeout = System.Threading.Timeout.Infinite;

        protected override void OnDoWork(DoWorkEventArgs e)
        {
            string commandLine = ((string)e.Argument).Trim();
            int space = commandLine.IndexOf(' ');
            ProcessStartInfo startInfo = new ProcessStartInfo();
            startInfo.FileName = space < 0 ? commandLine : commandLine.Substring(0, space);
            startInfo.Arguments = space < 0 ? string.Empty : commandLine.Substring(space + 1);
            startInfo.UseShellExecute = false;
            startInfo.RedirectStandardOutput = true;
            startInfo.CreateNoWindow = true;

            using (Process process = Process.Start(startInfo))
            {
                Task<string> output = process.StandardOutput.ReadToEndAsync();
                if (!process.WaitForExit(Timeout))
                {
                    process.Kill(true);
                }
                e.Result = output.Result;
            }
        }

        protected override void OnRunWorkerCompleted(RunWorkerCompletedEventArgs e)
        {
            base.OnRunWorkerCompleted(e);
            if (e.Error == null && !e.Cancelled && SuccessCallback != null)
            {
                SuccessCallback(e.Result);
            }
        }
    }
}
