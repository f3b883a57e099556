/*
 * Drives BriveriaMaxxAudioManager as the dialog does, with one init-use-deinit session per step.
 * It checks that the sound mode survives turning the enhancement off, both when read back directly
 * and when reported by MaxxAudioGetValueManager.
 */
using System;
using System.Threading;
using ValteLio.Controls;
using Xunit;

namespace ValteLio.Tests
{
    /// <summary>
    /// The MaxxAudio dialog's device calls and the root window's reading of the setting, over
    /// CalneMex and the MaxxAudio stand-ins.
    /// </summary>
    public class MaxxAudioDialogTests
    {
        public MaxxAudioDialogTests()
        {
            // xUnit builds a new instance for every test, so this reset runs before each one.
            StandIns.ResetDevice();
        }

        /// <summary>As a button of the dialog writes: init, set, deinit.</summary>
        private static void Pick(bool on, EMaxxAudioType type)
        {
            Assert.True(BriveriaMaxxAudioManager.InitMaxxAudioManager());
            BriveriaMaxxAudioManager.SetMaxxAudioValue(on, (int)type);
            BriveriaMaxxAudioManager.DeInitMaxxAudioManager();
        }

        /// <summary>As the dialog reads when it opens.</summary>
        private static void Read(out bool on, out EMaxxAudioType type)
        {
            on = false;
            // GetMaxxAudioValue overwrites both starting values.
            int soundMode = -1;
            Assert.True(BriveriaMaxxAudioManager.InitMaxxAudioManager());
            BriveriaMaxxAudioManager.GetMaxxAudioValue(ref on, ref soundMode);
            BriveriaMaxxAudioManager.DeInitMaxxAudioManager();
            // The cast is unchecked, so a number with no named member still reaches the equality
            // check instead of throwing.
            type = (EMaxxAudioType)soundMode;
        }

        [Fact]
        public void PickedModeIsReadBackOnAndOffKeepsIt()
        {
            bool on;
            EMaxxAudioType type;

            Pick(true, EMaxxAudioType.music);
            Read(out on, out type);
            Assert.True(on);
            Assert.Equal(EMaxxAudioType.music, type);

            // Off with the same mode: the read must show off with music kept.
            Pick(false, EMaxxAudioType.music);
            Read(out on, out type);
            Assert.False(on);
            Assert.Equal(EMaxxAudioType.music, type);
        }

        private static void Update(MaxxAudioGetValueManager manager)
        {
            ManualResetEventSlim reported = new ManualResetEventSlim();
            // Kept in a variable so the same delegate can be removed afterwards.
            MaxxAudioGetValueManager.MaxxAudioGetValueManagerCallBackHandler handler = reported.Set;
            // Subscribed before Update, so a quick report is not missed.
            manager.MaxxAudioGetValueManagerCallBackEvent += handler;
            manager.Update();
            Assert.True(reported.Wait(TimeSpan.FromSeconds(30)));
            // Removed so that later Updates on this manager do not set this event.
            manager.MaxxAudioGetValueManagerCallBackEvent -= handler;
        }

        [Fact]
        public void ConsoleToolReportsOnWithItsTypeAndOffKeepsTheLastType()
        {
            MaxxAudioGetValueManager manager = new MaxxAudioGetValueManager();

            Pick(true, EMaxxAudioType.gaming);
            Update(manager);
            Assert.True(manager.On);
            Assert.Equal(EMaxxAudioType.gaming, manager.CurrType);

            // Music is stored while off, yet the reported type must stay gaming, the last type
            // seen while on.
            Pick(false, EMaxxAudioType.music);
            Update(manager);
            Assert.False(manager.On);
            Assert.Equal(EMaxxAudioType.gaming, manager.CurrType);
        }
    }
}
