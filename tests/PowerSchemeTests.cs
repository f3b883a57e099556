using System;
using System.IO;
using System.Linq;
using System.Threading;
using BRIVERIAPowerScheme.Domain;
using Xunit;

namespace ValteLio.Tests
{
    /// <summary>The close-lid action and the Power4Gear switch, over the powercfg stand-in.</summary>
    public class PowerSchemeTests
    {
        private const string BatterySaving = "df011ed9-9131-49b9-8090-46963cfb65ce";
        private static readonly string[] ListedSchemes = { "381b4222-f694-41f0-9685-ff5bb260df2e", BatterySaving, "512a6ac6-efc1-4441-85c9-cccf29b69cd2" };
        /// <summary>
        /// The path is set by the StandIns module initializer before any test runs.
        /// </summary>
        private readonly string changes = Environment.GetEnvironmentVariable("POWERCFG_STATE");

        public PowerSchemeTests()
        {
            File.Delete(changes);
        }

        private string[] Changes()
        {
            // A missing file means no change has been made.
            return File.Exists(changes) ? File.ReadAllLines(changes) : new string[0];
        }

        [Fact]
        public void CloseLidActionSetsDoNothingInEverySchemeAndKeepsTheActiveOne()
        {
            // The file is seeded so that battery saving is the active scheme before the run
            // starts.
            File.WriteAllText(changes, "active " + BatterySaving + "\n");
            RunPowerDoNothng runner = new RunPowerDoNothng();
            ManualResetEventSlim finished = new ManualResetEventSlim();
            // The event sets the wait handle, which lets the test block until the run ends.
            runner.RunPowerDoNothingFinishEvent += finished.Set;

            runner.StartToRun();

            // The 30-second bound makes a run that never finishes fail instead of hanging the
            // test.
            Assert.True(finished.Wait(TimeSpan.FromSeconds(30)));
            // By the finish event every change is made, and the active scheme is set after them.
            string[] lines = Changes();
            Assert.All(ListedSchemes, guid => Assert.Contains("ac " + guid + " SUB_BUTTONS LIDACTION 000", lines));
            Assert.All(ListedSchemes, guid => Assert.Contains("dc " + guid + " SUB_BUTTONS LIDACTION 000", lines));
            // Two lines are expected: the seeded one, and the one the runner writes when it
            // restores the scheme.
            Assert.Equal(2, lines.Count(line => line == "active " + BatterySaving));
            Assert.Equal("active " + BatterySaving, lines.Last());
        }

        [Fact]
        public void CloseLidActionStopsAfterTenMoreTriesWhenTheOutputHasNoMarker()
        {
            // powercfg in French writes "GUID ... : " with a space before the colon.
            string folder = StandIns.WithTool("powercfg", "echo \"$1\" >> \"$(dirname \"$0\")/runs\"\n"
                + "echo \"GUID du mode de gestion de l'alimentation : " + BatterySaving + "  (Economiseur)\"", () =>
            {
                new RunPowerDoNothng().StartToRun();
                // The fixed wait gives the run time for all its tries while the scripted tool is
                // still the one found in the current folder.
                Thread.Sleep(3000);
            });
            // Eleven calls are the first try plus ten retries, because the French output never
            // matches the expected marker.
            Assert.Equal(Enumerable.Repeat("-getactivescheme", 11), File.ReadAllLines(Path.Combine(folder, "runs")));

            // A failing list is asked for ten more times too.
            folder = StandIns.WithTool("powercfg", "echo \"$1\" >> \"$(dirname \"$0\")/runs\"\n"
                + "[ \"$1\" = -list ] && { echo 'An unexpected error condition has occurred.'; exit 1; }\n"
                + "echo \"Power Scheme GUID: " + BatterySaving + "  (Power saver)\"", () =>
            {
                new RunPowerDoNothng().StartToRun();
                Thread.Sleep(3000);
            });
            // The active scheme is read once successfully, after which the failing list is tried
            // eleven times.
            Assert.Equal(Enumerable.Repeat("-list", 11).Prepend("-getactivescheme"), File.ReadAllLines(Path.Combine(folder, "runs")));
        }

        [Fact]
        public void Power4GearActivatesOnlyAListedScheme()
        {
            PowerSchemeRepository repository = new PowerSchemeRepository();

            Assert.True(repository.SetActiveWithGUID(BatterySaving));
            Assert.Equal(new[] { "active " + BatterySaving }, Changes());

            // A GUID that is not among the listed schemes is refused and writes nothing, so the
            // file keeps its single line.
            Assert.False(repository.SetActiveWithGUID("00000000-0000-0000-0000-000000000000"));
            Assert.Equal(new[] { "active " + BatterySaving }, Changes());
        }
    }
}
