using System.Linq;
using CarRacing.engine;
using PhoneShell;
using Xunit;

namespace CarRacing.Tests
{
    public class PagesTest : PhoneTest
    {
        [Fact]
        public void TheTypedNameReachesTheGameWholeAndIsSavedOnBack()
        {
            Phone phone = new Phone();

            Assert.Equal("your name|[]|<Start>", Lines(phone.Run("tap Start")));
            phone.Run("type Tom&Jerry #1");
            phone.Run("tap Start");
            Assert.Contains("SPEED: 1 5,5", Lines(phone.Run("wait 0.01")));
            Assert.Equal("car racing|Tom&Jerry #1|0|<Start>", Lines(phone.Run("back")));
            Assert.Equal("Tom&Jerry #1", StoredScores().Single().Name);
        }
    }
}
