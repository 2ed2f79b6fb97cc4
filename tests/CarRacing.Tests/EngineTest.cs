using System.Linq;
using CarRacing.engine;
using Microsoft.Xna.Framework.Graphics;
using Xunit;

namespace CarRacing.Tests
{
    public class EngineTest
    {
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
            Assert.Equal(Draws(Small(0, 2, 4, 6)), Draws(factory.GetOddSmallObstacles()));
            Assert.Equal(Draws(Small(1, 3, 5)), Draws(factory.GetEvenSmallObstacles()));
            Assert.Equal(Draws(Small(0, 1, 5, 6)), Draws(factory.GetWideCenterObstacle()));
            Assert.Equal(Draws(Left, Right), Draws(factory.GetNarrowCenterObstacle()));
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

        private static string Small(params int[] lanes)
        {
            return string.Join("|", lanes.Select(lane => "barrier_small " + (150 + 75 * lane) + ",-100"));
        }

        private static string Draws(params string[] draws)
        {
            return string.Join("|", draws);
        }

        internal static string Draws(IObstacle obstacle)
        {
            GraphicsDevice device = new GraphicsDevice();
            SpriteBatch spriteBatch = new SpriteBatch(device);
            spriteBatch.Begin();
            obstacle.Draw(spriteBatch);
            spriteBatch.End();
            return string.Join("|", device.Screen);
        }
    }
}
