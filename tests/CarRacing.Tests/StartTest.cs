/*
 * Seeds two scores and checks that the main page at launch lists them highest first.
 */
using PhoneShell;
using Xunit;

namespace CarRacing.Tests
{
    public class StartTest : PhoneTest
    {
        [Fact]
        public void LaunchShowsTheStoredScoresBestFirst()
        {
            StoreScores(("Ann", 5), ("Bob", 20));

            Assert.Equal("car racing|Bob|20|Ann|5|<Start>", Lines(new Phone().Screen()));
        }
    }
}
