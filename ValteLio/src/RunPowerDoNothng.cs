/*
 * Sets the lid-close action to index 0 on every power scheme, then restores the scheme that was
 * active at the start. The work is a chain of callbacks: StartToRun asks a worker to run "powercfg
 * -getactivescheme", Getactivescheme saves that GUID and requests "powercfg -list", and
 * GetListResult edits each listed scheme through blocking powercfg processes. When that is done it
 * reactivates the saved scheme and raises the finish event. Each of the two asynchronous steps has
 * its own counter that allows up to 10 retries, and neither counter is ever reset.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;


namespace ValteLio
{
    public class RunPowerDoNothng
    {
        public delegate void RunPowerDoNothingFinishHandler();
        /// <summary>
        /// Raised only after every scheme has been edited and the saved scheme reactivated; it is
        /// not raised when the retries run out.
        /// </summary>
        public event RunPowerDoNothingFinishHandler RunPowerDoNothingFinishEvent;


        #region 
        public RunPowerDoNothng()
        {
        
        }

        /// <summary>
        /// This is both the entry point and the retry target; each call builds a fresh worker with
        /// a 10000 timeout, and the worker's result reaches Getactivescheme.
        /// </summary>
        public void StartToRun()
        {
            ADBWorker worker = new ADBWorker();
            worker.SuccessCallback = Getactivescheme;
            worker.Timeout = 10000;
            worker.WorkerSupportsCancellation = true;
            worker.RunWorkerAsync("powercfg -getactivescheme");
        }
        #endregion
        /// <summary>
        /// This marker comes before each GUID in powercfg output; the 36 characters after it are
        /// taken as the GUID, the length of its standard 8-4-4-4-12 text form.
        /// </summary>
        string keyWord = "GUID: ";
        private void Getactivescheme(object result)
        {
            try
            {
                string oResult = (string)result;
                int beginIndex = oResult.IndexOf(keyWord);
                if (beginIndex >= 0)
                {
                    // Example: with the marker at index 19, the GUID is read from index 25 (19 +
                    // 6) through 60. A result shorter than that throws, and the catch below treats
                    // it as a failed try.
                    _activeScheme = oResult.Substring(beginIndex + keyWord.Length, 36);
                    SetPowercfgList();
                }
                else if (getactiveschemeRepeatCount < 10)
                {
                    // Output with no "GUID: " marker counts against the same 10-try limit as
                    // exceptions.
                    getactiveschemeRepeatCount++;
                    StartToRun();
                }
            }
            catch
            {
                // Each failed try allows at most 10 extra tries. After that the run stops quietly
                // and the finish event is never raised.
                if (getactiveschemeRepeatCount < 10)
                {
                    getactiveschemeRepeatCount++;
                    StartToRun();
                }
            }
        }

        void SetPowercfgList()
        {
            ADBWorker worker = new ADBWorker();
            worker.SuccessCallback = GetListResult;
            worker.Timeout = 10000;
            worker.WorkerSupportsCancellation = true;
            worker.RunWorkerAsync("powercfg -list");
        }

        void GetListResult(object result)
        {
            try
            {
                string oResult = (string)result;
                
                // The list counts as valid only if it contains at least one marker; otherwise it
                // is retried on a counter separate from the first step's.
                if (oResult.IndexOf(keyWord) >= 0)
                {
                    List<string> guidList = GetGuidList(oResult);
                    foreach (string str in guidList)
                    {
                        AfterGetGuid(str);
                    }
                    // This is the scheme read in the first step, before any edits, so the scheme
                    // active at the start is the one made active again.
                    RunProcess("powercfg", " -setactive " + _activeScheme);
                    if (RunPowerDoNothingFinishEvent != null)
                    {
                        RunPowerDoNothingFinishEvent(); 
                    }
                }
                else if (getPowercfgListRepeatCount < 10)
                {
                    getPowercfgListRepeatCount++;
                    SetPowercfgList();
                }
            }
            catch
            {
                // Any exception in the block counts as one of the 10 tries, including a short
                // Substring or an exception thrown by a finish-event handler, which then reruns
                // the list step.
                if (getPowercfgListRepeatCount < 10)
                {
                    getPowercfgListRepeatCount++;
                    SetPowercfgList();
                }
            }
        }

        List<string> GetGuidList(string outputStr)
        {
            int beginIndex = outputStr.IndexOf(keyWord);
            List<string> guidList = new List<string>();
            while (beginIndex >= 0)
            {
                string schemeGuid = outputStr.Substring(beginIndex + keyWord.Length,36);
                guidList.Add(schemeGuid);
                // The search resumes one character past the last match, so every marker is visited
                // once. Example: markers at 10 and 90 give GUIDs starting at 16 and 96.
                beginIndex = outputStr.IndexOf(keyWord, beginIndex + 1);
            }
            return guidList;
        }
        
        void AfterGetGuid(string schemeGuid)
        {
            // Sets the lid action index to 000 for both battery (dc) and mains (ac) power on this
            // scheme.
            RunProcess("powercfg", " -setdcvalueindex " + schemeGuid + " SUB_BUTTONS LIDACTION 000");
            RunProcess("powercfg", " -setacvalueindex " + schemeGuid + " SUB_BUTTONS LIDACTION 000");
            // The balanced-scheme alias is set inside the per-GUID call, so with n listed schemes
            // these two commands run n times.
            RunProcess("powercfg", " -setdcvalueindex SCHEME_BALANCED SUB_BUTTONS LIDACTION 000");
            RunProcess("powercfg", " -setacvalueindex SCHEME_BALANCED SUB_BUTTONS LIDACTION 000");
        }

        /// <summary>
        /// Exceptions from starting or waiting are discarded, so a failed command leaves that
        /// setting unchanged and the chain goes on.
        /// </summary>
        private void RunProcess(string fileName, string arguments)
        {
            try
            {
                // Each command is waited for, up to the workers' 10000, so the changes are made
                // before the scheme is made active again; the exit code is not read.
                using (Process process = new Process()
                {
                    StartInfo = { FileName = fileName, 
                        Arguments = arguments, UseShellExecute = false,  
                        CreateNoWindow = true }
                })
                {
                    process.Start();
                    // WaitForExit returns after 10000 ms even if powercfg is still running, and
                    // the process object is then disposed.
                    process.WaitForExit(10000);
                }
            }
            catch (Exception)
            { }
        }

        string _activeScheme;
        int getactiveschemeRepeatCount = 0;
        int getPowercfgListRepeatCount = 0;
    }
}
