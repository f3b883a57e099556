/*
 * Checks that a command outliving its Timeout is ended and its earlier output still handed on.
 */
using System;
using System.Threading;
using Xunit;

namespace ValteLio.Tests
{
    /// <summary>The command runner under the close-lid action and the MaxxAudio setting.</summary>
    public class ADBWorkerTests
    {
        [Fact]
        public void CommandPastItsTimeoutIsEndedAndItsOutputHandedOn()
        {
            ADBWorker worker = new ADBWorker();
            string output = null;
            ManualResetEventSlim completed = new ManualResetEventSlim();
            worker.SuccessCallback = result => { output = (string)result; completed.Set(); };
            worker.Timeout = 300;

            // Kill(true) must end the sleeping child too, or the child would keep the output pipe
            // open.
            worker.RunWorkerAsync("sh -c \"echo started; sleep 30; echo finished\"");

            // 20 s is less than the 30 s sleep, so finishing in time shows the timeout ended the
            // command.
            Assert.True(completed.Wait(TimeSpan.FromSeconds(20)));
            Assert.Equal("started\n", output);
        }
    }
}
