using System;
using CalneMex;
using Xunit;

namespace ValteLio.Tests
{
    public class MaxxAudioManagerTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new class instance for each test, so each test gets its own manager.
        /// </summary>
        private readonly MaxxAudioManager manager = new MaxxAudioManager();

        public MaxxAudioManagerTests()
        {
            StandIns.ResetDevice();
        }

        public void Dispose()
        {
            // Return values are ignored here because a test may already have closed the session,
            // and then UninitWavesFX returns false. The session is closed before the library is
            // released.
            manager.UninitWavesFX();
            manager.ReleaseMaxxAudioLibrary();
        }

        /// <summary>
        /// These signatures match the exports that PresetType looks up by name.
        /// </summary>
        private delegate IntPtr Initialize(string init);
        private delegate bool PresetGetType(IntPtr wfx, int output, int soundMode, ref uint type);

        /// <summary>The type stored for one preset, read through a session of its own.</summary>
        private static uint PresetType(int output, int soundMode)
        {
            // The library is loaded separately from the manager, so it reads the state that the
            // manager's closed session left behind.
            IntPtr library = DLLWrapper.LoadLibrary(StandIns.OutputFolder + "\\MaxxAudioAPOShell64.dll");
            var initialize = (Initialize)DLLWrapper.GetFunctionAddress(library, "WavesFX_Initialize", typeof(Initialize));
            var getType = (PresetGetType)DLLWrapper.GetFunctionAddress(library, "WavesFX_Preset_GetType", typeof(PresetGetType));
            uint type = 0;
            // The session handle from initialize goes straight into the call, and the preset's
            // type comes back through the ref argument.
            Assert.True(getType(initialize("APORenderGFX"), output, soundMode, ref type));
            DLLWrapper.FreeLibrary(library);
            return type;
        }

        [Fact]
        public void SoundModeSetIsReadBackInANewSession()
        {
            Assert.True(manager.LoadMaxxAudioLibrary());
            Assert.True(manager.InitWavesFX(""));
            // Mode 2 differs from the reset default of 0, so reading 2 back proves the value
            // persisted.
            Assert.True(manager.SetActiveSoundMode(2));
            Assert.True(manager.UninitWavesFX());
            Assert.True(manager.ReleaseMaxxAudioLibrary());

            Assert.True(manager.LoadMaxxAudioLibrary());
            Assert.True(manager.InitWavesFX(""));
            // The same manager instance is reloaded and reinitialised after a full release.
            Assert.Equal(2, manager.GetActiveSoundMode());
        }

        [Fact]
        public void OnOffRewritesEveryPresetType()
        {
            Assert.True(manager.LoadMaxxAudioLibrary());
            Assert.True(manager.InitWavesFX(""));

            Assert.True(manager.SetMaxxAudioOnOff(false));
            Assert.False(manager.GetMaxxAudioOnOff());
            // The session is closed before PresetType opens its own.
            manager.UninitWavesFX();
            Assert.Equal(0x01u, PresetType(1, 4));

            Assert.True(manager.InitWavesFX(""));
            Assert.True(manager.SetMaxxAudioOnOff(true));
            Assert.True(manager.GetMaxxAudioOnOff());
            manager.UninitWavesFX();
            // Volume on, leveler on, select 0: normal leveler.
            Assert.Equal(0x08u, PresetType(0, 0));
            // Volume off, leveler on, select 1: volume off and midnight leveler.
            Assert.Equal(0x12u, PresetType(0, 1));
            // Volume off, leveler off: the select parameter is not read.
            Assert.Equal(0x06u, PresetType(0, 3));
        }

        [Fact]
        public void PresetCallsRefuseWithoutASession()
        {
            Assert.True(manager.LoadMaxxAudioLibrary());
            // The library is loaded but no session has been started yet.
            AssertRefused();

            Assert.True(manager.InitWavesFX(""));
            Assert.True(manager.UninitWavesFX());
            AssertRefused();

            Assert.True(manager.InitWavesFX(""));
            // Releasing the library while a session is open leaves the setters refusing as well.
            Assert.True(manager.ReleaseMaxxAudioLibrary());
            Assert.False(manager.SetActiveSoundMode(1));
            Assert.False(manager.SetMaxxAudioOnOff(true));
        }

        private void AssertRefused()
        {
            // -1 is the refusal value, which cannot be confused with any sound mode index.
            Assert.Equal(-1, manager.GetActiveSoundMode());
            Assert.False(manager.SetActiveSoundMode(1));
            Assert.False(manager.GetMaxxAudioOnOff());
            Assert.False(manager.SetMaxxAudioOnOff(true));
            // Closing a session also fails when none is open.
            Assert.False(manager.UninitWavesFX());
        }
    }
}
