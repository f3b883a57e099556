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

        /// <summary>Back to the MaxxAudio stand-in's first state: every preset on, sound mode 0.</summary>
        public static void ResetDevice()
        {
            File.Delete(Path.Combine(OutputFolder, "MaxxAudioState.txt"));
        }
    }
}
