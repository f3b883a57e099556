using System;
using System.IO;
using Atmel_Sample;
using Xunit;

namespace ValteLio.Tests
{
    /// <summary>QuickToggle's touch-screen toggle, over the MxtUpdater stand-in.</summary>
    public class TouchPanelTests : IDisposable
    {
        private readonly string registers = Environment.GetEnvironmentVariable("MXT_STATE");

        public TouchPanelTests()
        {
            File.Delete(registers);
        }

        public void Dispose()
        {
            Environment.SetEnvironmentVariable("MXT_VERSION", null);
            Environment.SetEnvironmentVariable("MXT_BUILD", null);
        }

        [Fact]
        public void SupportedControllerIsTurnedOffAndOn()
        {
            // A build of 0x00 together with the default version gives a supported controller.
            Environment.SetEnvironmentVariable("MXT_BUILD", "0x00");
            AtmelClass touchPanel = new AtmelClass();
            Assert.True(touchPanel.IsSupport());
            // Registry is filled in by the IsSupport check.
            Assert.Equal("0x1C3", touchPanel.Registry);

            Assert.True(touchPanel.SetStatus(false));
            Assert.False(touchPanel.IsEnable());
            Assert.True(touchPanel.SetStatus(true));
            Assert.True(touchPanel.IsEnable());
        }

        [Fact]
        public void UnknownControllerIsNotWritten()
        {
            Environment.SetEnvironmentVariable("MXT_VERSION", "2.0");
            AtmelClass touchPanel = new AtmelClass();
            Assert.False(touchPanel.IsSupport());
            // An unsupported controller makes SetStatus fail before anything is written.
            Assert.False(touchPanel.SetStatus(false));
            Assert.False(File.Exists(registers));
        }

        [Fact]
        public void ControllerNotFoundIsNotSupported()
        {
            // The script prints only "No device", so no controller is reported and IsSupport is
            // false.
            StandIns.WithTool("MxtUpdater_x64.exe", "echo 'No device'", () => Assert.False(new AtmelClass().IsSupport()));
        }
    }
}
