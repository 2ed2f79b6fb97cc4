/*
 * Tests the obstacle factory and its obstacles by drawing them into the stub sprite batch and
 * comparing the recorded "name x,y" strings with expected ones. Small and the Left and Right
 * constants give each draw at the start row, y -100. The collision, stop and reset checks trace
 * fixed pixel positions.
 */
using System;
using System.Linq;
using CarRacing.engine;
using Microsoft.Xna.Framework.Graphics;
using Xunit;

namespace CarRacing.Tests
{
    public class EngineTest
    {
        /// <summary>
        /// The double barriers start at x 150 and x 420; lane 3's small barrier, at 375, falls
        /// between them.
        /// </summary>
        private const string Left = "double_barrier_L_256 150,-100";
        private const string Right = "double_barrier_R_256 420,-100";

        private readonly ObstacleFactory factory;

        public EngineTest()
        {
            GraphicsDevice device = new GraphicsDevice();
            factory = new ObstacleFactory(new Texture2D(device, "barrier_small"), new Texture2D(device, "double_barrier_L_256"),
                new Texture2D(device, "double_barrier_R_256"), new GameSettings(1, 30000, 4000, 5, 3));
        }

        [Fact]
        public void EachFixedPatternTakesItsLanesAndEachSideItsTexture()
        {
            // Draws are compared in order. The odd pattern, for example, draws lanes 0, 2, 4 and
            // 6, at x 150, 300, 450 and 600.
            Assert.Equal(Draws(Small(0, 2, 4, 6)), Draws(factory.GetOddSmallObstacles()));
            Assert.Equal(Draws(Small(1, 3, 5)), Draws(factory.GetEvenSmallObstacles()));
            Assert.Equal(Draws(Small(0, 1, 5, 6)), Draws(factory.GetWideCenterObstacle()));
            Assert.Equal(Draws(Left, Right), Draws(factory.GetNarrowCenterObstacle()));
            // Side patterns add lane 3's centre barrier, and each mix adds one lane on the side
            // away from the double barrier: lanes 0 to 2 with the right one, lanes 4 to 6 with the
            // left.
            Assert.Equal(Draws(Left, Small(3)), Draws(factory.GetLeftSideObstacles()));
            Assert.Equal(Draws(Right, Small(3)), Draws(factory.GetRightSideObstacles()));
            Assert.Equal(Draws(Right, Small(3), Small(0)), Draws(factory.GetRightSideMix1Obstacles()));
            Assert.Equal(Draws(Right, Small(3), Small(1)), Draws(factory.GetRightSideMix2Obstacles()));
            Assert.Equal(Draws(Right, Small(3), Small(2)), Draws(factory.GetRightSideMix3Obstacles()));
            Assert.Equal(Draws(Left, Small(3), Small(4)), Draws(factory.GetLeftSideMix1Obstacles()));
            Assert.Equal(Draws(Left, Small(3), Small(5)), Draws(factory.GetLeftSideMix2Obstacles()));
            Assert.Equal(Draws(Left, Small(3), Small(6)), Draws(factory.GetLeftSideMix3Obstacles()));
        }

        [Fact]
        public void CollisionKeepsItsMarginsAndCatchesACarCoveringABarrier()
        {
            // A Center barrier stands at x 375, y -100 and is 64 by 70; the car is 72 by 72.
            IObstacle barrier = factory.GetSmallObstacle(RoadPositionEnum.Center);

            // At x 319 the car's right edge, 391, overlaps the barrier's left edge, 375, by 16 px
            // and collides; at 318 the overlap is 15 and it does not. Vertically the overlap must
            // reach 4 px: at y -34 the car's top meets the barrier's bottom, -30, by 4.
            Assert.True(barrier.CheckCollision(380, -100, 72, 72));
            Assert.False(barrier.CheckCollision(318, -100, 72, 72));
            Assert.True(barrier.CheckCollision(319, -100, 72, 72));
            Assert.False(barrier.CheckCollision(424, -100, 72, 72));
            Assert.True(barrier.CheckCollision(423, -100, 72, 72));
            Assert.False(barrier.CheckCollision(380, -33, 72, 72));
            Assert.True(barrier.CheckCollision(380, -34, 72, 72));
            Assert.False(barrier.CheckCollision(380, -169, 72, 72));
            Assert.True(barrier.CheckCollision(380, -168, 72, 72));
        }

        [Fact]
        public void RandomGroupsTakeDistinctLanesAndAtMostSix()
        {
            string[] lanes = Small(0, 1, 2, 3, 4, 5, 6).Split('|');
            for (int draw = 0; draw < 50; draw++)
            {
                // Intersect drops duplicates, so a count equal to the number asked means every
                // lane differs. Asking for 9 must give exactly 6 draws.
                string[] three = Draws(factory.GetRandomSmallObstacle(3)).Split('|');
                string[] six = Draws(factory.GetRandomSmallObstacle(9, false)).Split('|');
                Assert.Equal(3, three.Intersect(lanes).Count());
                Assert.Equal(6, six.Intersect(lanes).Count());
                Assert.Equal(6, six.Length);
                Assert.Single(Draws(factory.GetRandomSmallObstacle(1)).Split('|').Intersect(lanes));
            }
            Assert.False(factory.GetRandomSmallObstacle(2, false).Returning);
        }

        [Fact]
        public void OnlyTheOneAndTwoObstacleEntriesOfTheSimpleGroupAreNonReturning()
        {
            // The simple group has 14 entries, and only the first four are non-returning.
            Assert.Equal(new[] { false, false, false, false }.Concat(Enumerable.Repeat(true, 10)),
                factory.GetSimpleObstaclesGroup().Select(obstacle => obstacle.Returning));
        }

        [Fact]
        public void ObstaclesStopPastRow500AndResetToTheirStartUnlessNonReturning()
        {
            IObstacle small = factory.GetSmallObstacle(RoadPositionEnum.Left1);
            IObstacle side = factory.GetDoubleObstacle(RoadSideEnum.Right);
            IObstacle once = factory.GetSmallObstacle(RoadPositionEnum.Center, false);
            IObstacle[] obstacles = { small, side, once };

            // Each Move lowers an obstacle by 1 px. After 600 moves it is at y 500 and still
            // moving; after 601 it is at 501 and stopped. Meanwhile x spreads outward, from 150 to
            // 90 and from 420 to 480, while the centre stays at 375.
            Move(obstacles, 600);
            Assert.DoesNotContain(obstacles, obstacle => obstacle.Stopped);
            Move(obstacles, 1);
            Assert.Equal("barrier_small 90,501|double_barrier_R_256 480,501|barrier_small 375,501", Draws(obstacles));
            Move(obstacles, 1);
            Assert.Equal("barrier_small 90,501|double_barrier_R_256 480,501|barrier_small 375,501", Draws(obstacles));
            Assert.All(obstacles, obstacle => Assert.True(obstacle.Stopped));

            Array.ForEach(obstacles, obstacle => obstacle.Reset());
            // Reset puts each obstacle back at its start, but only the returning ones move again;
            // the non-returning barrier stays stopped.
            Assert.Equal(Draws(Small(0), Right, Small(3)), Draws(obstacles));
            Assert.Equal(new[] { false, false, true }, obstacles.Select(obstacle => obstacle.Stopped));
        }

        [Fact]
        public void AGroupMovesDrawsStopsResetsAndCollidesAsOne()
        {
            IObstacle group = factory.GetLeftSideMix1Obstacles();
            IObstacle once = factory.GetRandomSmallObstacle(3, false);

            // At x 380 the car covers the centre barrier, and at 470 it covers lane 4's barrier at
            // 450. At 540 it is past 514, that barrier's right edge.
            Assert.True(group.CheckCollision(380, -100, 72, 72));
            Assert.True(group.CheckCollision(470, -100, 72, 72));
            Assert.False(group.CheckCollision(540, -100, 72, 72));
            Move(new[] { group, once }, 601);
            // The members spread as single obstacles do: lane 4 goes from 450 to 510.
            Assert.Equal("double_barrier_L_256 90,501|barrier_small 375,501|barrier_small 510,501", Draws(group));
            Assert.True(group.Stopped);
            group.Reset();
            once.Reset();
            Assert.Equal(Draws(Left, Small(3), Small(4)), Draws(group));
            Assert.False(group.Stopped);
            Assert.True(once.Stopped);
            // Stopped can be set from outside, and a group set stopped ignores Move.
            group.Stopped = true;
            Move(new[] { group }, 1);
            Assert.Equal(Draws(Left, Small(3), Small(4)), Draws(group));
        }

        private static void Move(IObstacle[] obstacles, int ticks)
        {
            for (int tick = 0; tick < ticks; tick++)
                Array.ForEach(obstacles, obstacle => obstacle.Move());
        }

        /// <summary>
        /// Lane n's small barrier starts at x 150 + 75n; for example, lane 3 gives 375, the Center
        /// position.
        /// </summary>
        private static string Small(params int[] lanes)
        {
            return string.Join("|", lanes.Select(lane => "barrier_small " + (150 + 75 * lane) + ",-100"));
        }

        private static string Draws(params string[] draws)
        {
            return string.Join("|", draws);
        }

        /// <summary>
        /// A new device per call makes Screen hold only these obstacles' draws, which End copies
        /// from the batch.
        /// </summary>
        private static string Draws(params IObstacle[] obstacles)
        {
            GraphicsDevice device = new GraphicsDevice();
            SpriteBatch spriteBatch = new SpriteBatch(device);
            spriteBatch.Begin();
            Array.ForEach(obstacles, obstacle => obstacle.Draw(spriteBatch));
            spriteBatch.End();
            return string.Join("|", device.Screen);
        }
    }
}
