using System.IO;
using System.Reflection;
using Xunit;

// The MaxxAudio stand-in keeps one state file beside the test assembly, shared by every test.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ValteLio.Tests
{
    /// <summary>Where the test build puts the stand-ins of stubs/.</summary>
    public static class StandIns
    {
        public static readonly string OutputFolder = Path.GetDirectoryName(Assembly.GetEntryAssembly().Location);

        /// <summary>Back to the MaxxAudio stand-in's first state: every preset on, sound mode 0.</summary>
        public static void ResetDevice()
        {
            File.Delete(Path.Combine(OutputFolder, "MaxxAudioState.txt"));
        }
    }
}
