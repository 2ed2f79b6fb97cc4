/*
 * Checks navigation and score storage across four cases: the main page's top-five list and
 * pruning, a typed name carried into the game and saved on back, a game opened without a name, and
 * back closing the app from the main page.
 */
using System;
using System.Linq;
using System.Windows;
using Microsoft.Phone.Controls;
using PhoneShell;
using Xunit;

namespace CarRacing.Tests
{
    public class PagesTest : PhoneTest
    {
        [Fact]
        public void MainPageDeletesTheRowsBelowFifthPlaceAndKeepsTiesWithIt()
        {
            // E and F tie for fifth with 10, so only G, below them, is deleted, even though the
            // list shows five rows.
            StoreScores(("A", 50), ("B", 40), ("C", 30), ("D", 20), ("E", 10), ("F", 10), ("G", 5));

            Assert.Equal("car racing|A|50|B|40|C|30|D|20|E|10|<Start>", Lines(new Phone().Screen()));
            Assert.Equal("ABCDEF", string.Concat(StoredScores().Select(s => s.Name).OrderBy(name => name)));
        }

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

        [Fact]
        public void AGameOpenedWithoutANameIsSavedAsNoname()
        {
            Phone phone = new Phone();

            ((PhoneApplicationFrame)Application.Current.RootVisual).Navigate(new Uri("/GamePage.xaml", UriKind.Relative));
            Assert.Equal("car racing|NONAME|0|<Start>", Lines(phone.Run("back")));
        }

        [Fact]
        public void BackOnMainPageClosesTheApp()
        {
            Phone phone = new Phone();

            phone.Run("tap Start");
            Assert.Equal("car racing|<Start>", Lines(phone.Run("back")));
            // The first back returns from the name page; only the second one, on the main page,
            // closes the app.
            Assert.True(phone.Running);
            Assert.Equal("(closed)", phone.Run("back"));
            Assert.False(phone.Running);
        }
    }
}
