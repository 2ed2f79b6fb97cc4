/*
 * Plays the game through a Phone using tilt, tap, type and wait commands, and checks the frame
 * text that each command returns. Every Run stores that frame in screen. Draws parses the frame
 * into entries of name and position, which CarX, Drive, ClearPlace and MoveCarTo read to steer.
 * Drive is bounded by real elapsed time, so its second counts are wall-clock limits.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using PhoneShell;
using Xunit;

namespace CarRacing.Tests
{
    /// <summary>Plays the game through the phone shell, in real time, and reads the game's frame of draws.</summary>
    public class GameTest : PhoneTest
    {
        private readonly Phone phone;
        private string screen;

        public GameTest()
        {
            // The constructor body runs after the PhoneTest constructor, so the phone starts with
            // the fresh storage folder already set.
            phone = new Phone();
        }

        [Fact]
        public void TiltSteersTheCarWithinTheRoad()
        {
            StartGame();
            // Positive tilt moves the car left. Half tilt for 0.01 s takes it from 400 to 397, and
            // a second at tilt 1 or -2 pins it at the road edges 100 and 628.
            Run("tilt 0.5");
            Run("wait 0.01");
            Assert.Contains("red_little_car72 397,405", screen);
            Run("tilt 1");
            Run("wait 1");
            Assert.Contains("red_little_car72 100,405", screen);
            Run("tilt -2");
            Run("wait 1");
            Assert.Contains("red_little_car72 628,405", screen);
        }

        [Fact]
        public void AnObstacleStartsAfterFourSecondsAndScoresWhenItFinishes()
        {
            StartGame();
            Run("wait 3.6");
            Assert.Equal("road 0,0|LIFES: 3 650,5|SCORE: 0 5,50|SPEED: 1 5,5|red_little_car72 400,405", Lines(screen));
            Run("wait 0.5");
            float[] rows = Draws().Where(d => d.What.Contains("barrier")).Select(d => d.Y).Distinct().ToArray();
            // By 4.1 s, all barrier parts share one row just above the visible area.
            Assert.True(rows.Length == 1 && rows[0] > -100 && rows[0] < -60, screen);
            Drive(s => s.Contains("SCORE: 1 5,50"), 14, false);
            Assert.Contains("SCORE: 1 5,50", screen);
        }

        [Fact]
        public void SpeedRisesEveryThirtySecondsAndSpeedThreeBringsNewObstacles()
        {
            StartGame();
            Drive(s => s.Contains("SPEED: 2 5,5"), 32, false);
            Assert.Contains("SPEED: 2 5,5", screen);
            // Speed 3 is detected through its announcement, which must come with the GET READY
            // prompt within another 32 s.
            Drive(s => s.Contains("NEW OBSTACLES COMING 250,150"), 32, false);
            Assert.Contains("SPEED: 3 5,5", screen);
            Assert.Contains("GET READY 325,175", screen);
            Drive(s => !s.Contains("GET READY"), 12, false);
            Assert.DoesNotContain("GET READY", screen);
        }

        [Fact]
        public void EachCrashCostsALifeAndTheThirdEndsTheGame()
        {
            StartGame();
            Drive(s => s.Contains("bang"), 20, true);
            // In the crash frame the life is not yet taken and the barriers are gone. The life
            // drops after a 2.1 s pause, with the car back.
            Assert.Contains("LIFES: 3 650,5", screen);
            Assert.DoesNotContain("barrier", screen);
            Run("wait 2.1");
            Assert.Contains("LIFES: 2 650,5", screen);
            Assert.Contains("red_little_car72", screen);
            Drive(s => s.Contains("GAME OVER"), 40, true);
            Assert.Contains("GAME OVER 325,150", screen);
            Assert.Contains("LIFES: 0 650,5", screen);
            Assert.DoesNotContain("red_little_car72", screen);
        }

        [Fact]
        public void TheCarCrashesIntoANewerObstacleWhileAnOlderOneStillWaitsBelowTheRoad()
        {
            // An older obstacle counts as waiting once one of its parts is below y 500, past the
            // car's rows.
            bool OlderWaits() => Draws().Any(d => d.What.Contains("barrier") && d.Y > 500);
            StartGame();
            Drive(s => OlderWaits(), 20, false);
            // Lines the car up with the newest obstacle: the part with the greatest y still under
            // 500.
            MoveCarTo(Math.Clamp(Draws().Where(d => d.What.Contains("barrier") && d.Y < 500).OrderBy(d => d.Y).Last().X, 100, 628));
            bool olderWaits = true;
            for (Stopwatch clock = Stopwatch.StartNew(); !screen.Contains("bang") && clock.Elapsed.TotalSeconds < 5;)
            {
                olderWaits = OlderWaits();
                Run("wait 0.02");
                // Fails on any frame without a crash in which a barrier in the car's rows overlaps
                // the 72 px car, allowing 17 px margins. Small parts are 64 px wide and others 260
                // px.
                Assert.False(!screen.Contains("bang") && Draws().Any(d => d.What.Contains("barrier") && d.Y > 355 && d.Y < 415
                    && d.X + 17 < CarX() + 72 && CarX() < d.X + (d.What == "barrier_small" ? 64 : 260) - 17), screen);
            }
            Assert.Contains("bang", screen);
            // olderWaits holds the check made just before the wait that produced the crash.
            Assert.True(olderWaits);
        }

        private void Run(string command)
        {
            screen = phone.Run(command);
        }

        private void StartGame()
        {
            Run("tilt 0");
            Run("tap Start");
            Run("type Ann");
            Run("tap Start");
            Run("wait 0.1");
        }

        private (string What, float X, float Y)[] Draws()
        {
            // Each line is a name followed by an x,y pair. The name keeps its spaces, and
            // invariant culture keeps the parse independent of the machine's locale.
            return Lines(screen).Split('|').Select(draw => draw.Split(' ')).Select(words => (string.Join(" ", words.SkipLast(1)),
                float.Parse(words.Last().Split(',')[0], CultureInfo.InvariantCulture), float.Parse(words.Last().Split(',')[1], CultureInfo.InvariantCulture))).ToArray();
        }

        private float CarX()
        {
            return Draws().Single(d => d.What == "red_little_car72" || d.What == "bang").X;
        }

        /// <summary>
        /// Runs the game until done or the time is up, steering as a player would: when obstacles come near the
        /// car's row, the car moves onto the first (chase) or to the nearest place clear of them while they pass.
        /// </summary>
        private void Drive(Func<string, bool> done, double seconds, bool chase)
        {
            for (Stopwatch clock = Stopwatch.StartNew(); !done(screen) && clock.Elapsed.TotalSeconds < seconds;)
            {
                Run("wait 0.1");
                int speed = int.Parse(Draws().Single(d => d.What.StartsWith("SPEED: ")).What.Substring(7));
                // A barrier is near when it is within 88 px per speed level above y 338. At speed
                // 3 that is y 74 up to 338.
                var near = Draws().Where(d => d.What.Contains("barrier") && d.Y >= 338 - 88 * speed && d.Y < 338).ToArray();
                if (near.Length > 0)
                    MoveCarTo(chase ? Math.Clamp(near[0].X, 100, 628) : ClearPlace(near, speed));
            }
        }

        private int ClearPlace((string What, float X, float Y)[] near, int speed)
        {
            // Parts left of the center drift 0.1 px a tick to the left, those right of it to the right, until they
            // pass the car's row (y 474); the collision spans keep 15 px margins, less 4 px of room for the steering.
            var spans = near.Select(d => (From: d.X + 11 - (d.X < 375 ? 0.1f * (474 - d.Y) / speed : 0),
                To: d.X + (d.What == "barrier_small" ? 64 : 260) - 11 + (d.X > 375 ? 0.1f * (474 - d.Y) / speed : 0))).ToArray();
            // Tries every car x from 100 to 628, and First throws if none is clear. For example,
            // at speed 1 a barrier_small at x 300, y 300 spans 293.6 to 353, so the car fits at x
            // 221 or less, or at 353 or more; the fit nearer CarX wins.
            return Enumerable.Range(100, 529).Where(x => spans.All(s => x + 72 <= s.From || x >= s.To)).OrderBy(x => Math.Abs(x - CarX())).First();
        }

        private void MoveCarTo(float x)
        {
            // Tilt is proportional to the distance, so the car slows as it nears x. The loop stops
            // within 2 px or after 20 steps.
            for (int step = 0; step < 20 && Math.Abs(CarX() - x) > 2; step++)
            {
                Run("tilt " + ((CarX() - x) / 12).ToString(CultureInfo.InvariantCulture));
                Run("wait 0.01");
            }
            // Levels the phone so later waits don't drift the car.
            Run("tilt 0");
        }
    }
}
