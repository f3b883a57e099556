using System;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using Xunit;

// The MaxxAudio stand-in keeps one state file beside the test assembly, shared by every test.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ValteLio.Tests
{
    /// <summary>Where the test build puts the stand-ins of stubs/.</summary>
    public static class StandIns
    {
        public static readonly string OutputFolder = Path.GetDirectoryName(Assembly.GetEntryAssembly().Location);

        /// <summary>
        /// The tools the program runs by name (powercfg, MxtUpdater_x64.exe) are found on PATH;
        /// the stand-ins keep their state in the files these variables name.
        /// </summary>
        [ModuleInitializer]
        internal static void PutStandInsOnPath()
        {
            Environment.SetEnvironmentVariable("PATH", OutputFolder + Path.PathSeparator + Environment.GetEnvironmentVariable("PATH"));
            Environment.SetEnvironmentVariable("POWERCFG_STATE", Path.Combine(OutputFolder, "powercfg.state"));
            Environment.SetEnvironmentVariable("MXT_STATE", Path.Combine(OutputFolder, "MxtUpdater.state"));
        }

        /// <summary>
        /// Runs action with a new folder as the current one, holding the shell script tool, which
        /// Process finds there before the stand-in on PATH. Returns the folder.
        /// </summary>
        public static string WithTool(string tool, string script, Action action)
        {
            string folder = Directory.CreateTempSubdirectory().FullName;
            File.WriteAllText(Path.Combine(folder, tool), "#!/bin/sh\n" + script + "\n");
            File.SetUnixFileMode(Path.Combine(folder, tool), UnixFileMode.UserRead | UnixFileMode.UserWrite | UnixFileMode.UserExecute);
            string current = Directory.GetCurrentDirectory();
            Directory.SetCurrentDirectory(folder);
            try
            {
                action();
            }
            finally
            {
                Directory.SetCurrentDirectory(current);
            }
            return folder;
        }

        /// <summary>Back to the MaxxAudio stand-in's first state: every preset on, sound mode 0.</summary>
        public static void ResetDevice()
        {
            File.Delete(Path.Combine(OutputFolder, "MaxxAudioState.txt"));
        }
    }
}
