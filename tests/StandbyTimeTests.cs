/*
 * DateTimeStrParser turns "hh:mm" text into an hours-and-minutes label, and gives an empty string
 * for null or any other form.
 */
using Xunit;

namespace ValteLio.Tests
{
    /// <summary>The Power4Gear tile's standby time.</summary>
    public class StandbyTimeTests
    {
        [Fact]
        public void HoursAndMinutesAreShown()
        {
            // The leading zero in the hours is dropped.
            Assert.Equal("1h 23m", new DateTimeStrParser("01:23").OutputStr);
        }

        [Theory]
        [InlineData(null)]
        [InlineData("1h 23m")]
        public void UnreadableTimeShowsNothing(string time)
        {
            Assert.Equal(string.Empty, new DateTimeStrParser(time).OutputStr);
        }
    }
}
