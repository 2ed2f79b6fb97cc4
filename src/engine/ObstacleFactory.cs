/*
 * Creates obstacles from three textures that all share one GameSettings, and composes them into
 * ComplexObstacle groups. Small obstacles take a RoadPositionEnum lane and double obstacles a
 * RoadSideEnum side. Some groups have fixed lane layouts and others random ones. Every call builds
 * new instances, so a group or list returned earlier never shares an obstacle with a later one.
 */
using Microsoft.Xna.Framework.Graphics;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CarRacing.engine
{
    public class ObstacleFactory
    {
        private Texture2D smallObstacleTexture;
        private Texture2D doubleObstacleTextureRight;
        private Texture2D doubleObstacleTextureLeft;
        private GameSettings settings;
        /// <summary>
        /// One instance is created with the factory and reused, so all random lane picks come from
        /// a single sequence.
        /// </summary>
        private Random rnd;
        public ObstacleFactory(Texture2D smallObstacleTexture, Texture2D doubleObstacleTextureLeft, Texture2D doubleObstacleTextureRight, GameSettings settings)
        {
            this.smallObstacleTexture = smallObstacleTexture;
            this.doubleObstacleTextureLeft = doubleObstacleTextureLeft;
            this.doubleObstacleTextureRight = doubleObstacleTextureRight;
            this.settings = settings;
            rnd = new Random();
        }

        /// <summary>
        /// The overload without a flag makes a returning obstacle.
        /// </summary>
        public IObstacle GetSmallObstacle(RoadPositionEnum position)
        {
            return GetSmallObstacle(position, true);
        }

        public IObstacle GetSmallObstacle(RoadPositionEnum position, bool returning)
        {
            // 64 by 70 becomes the obstacle's Width and Height for collision.
            return new SmallObstacle(smallObstacleTexture, 64, 70, this.settings, position, returning);
        }

        public IObstacle GetDoubleObstacle(RoadSideEnum roadSide)
        {
            // 260 by 55 is its collision box.
            return new DoubleObstacle(roadSide == RoadSideEnum.Left ? doubleObstacleTextureLeft : doubleObstacleTextureRight, 260, 55, this.settings, roadSide);
        }

        /// <summary>
        /// Pairs the left and right side pieces in one group.
        /// </summary>
        public IObstacle GetNarrowCenterObstacle()
        {
            ComplexObstacle cobstacle = new ComplexObstacle();
            cobstacle.Add(GetDoubleObstacle(RoadSideEnum.Left));
            cobstacle.Add(GetDoubleObstacle(RoadSideEnum.Right));

            return cobstacle;
        }

        /// <summary>
        /// Uses lanes Left1, Left2, Right2 and Right3, leaving Left3, Center and Right1 out of this
        /// group.
        /// </summary>
        public IObstacle GetWideCenterObstacle() 
        {
            ComplexObstacle cobstacle = new ComplexObstacle();
            cobstacle.Add(GetSmallObstacle(RoadPositionEnum.Left1));
            cobstacle.Add(GetSmallObstacle(RoadPositionEnum.Left2));
            cobstacle.Add(GetSmallObstacle(RoadPositionEnum.Right2));
            cobstacle.Add(GetSmallObstacle(RoadPositionEnum.Right3));

            return cobstacle;
        }


        /// <summary>
        /// Together with GetEvenSmallObstacles, this covers the seven named lanes with no lane in
        /// both.
        /// </summary>
        public IObstacle GetOddSmallObstacles()
        {
            ComplexObstacle cobstacle = new ComplexObstacle();
            cobstacle.Add(GetSmallObstacle(RoadPositionEnum.Left1));
            cobstacle.Add(GetSmallObstacle(RoadPositionEnum.Left3));
            cobstacle.Add(GetSmallObstacle(RoadPositionEnum.Right1));
            cobstacle.Add(GetSmallObstacle(RoadPositionEnum.Right3));
            return cobstacle;
        }

        /// <summary>
        /// Uses the middle lanes Left2, Center and Right2.
        /// </summary>
        public IObstacle GetEvenSmallObstacles()
        {
            ComplexObstacle cobstacle = new ComplexObstacle();
            cobstacle.Add(GetSmallObstacle(RoadPositionEnum.Left2));
            cobstacle.Add(GetSmallObstacle(RoadPositionEnum.Center));
            cobstacle.Add(GetSmallObstacle(RoadPositionEnum.Right2));
            return cobstacle;
        }

        /// <summary>
        /// Pairs one side piece with a small obstacle in Center, and GetRightSideObstacles mirrors
        /// it.
        /// </summary>
        public IObstacle GetLeftSideObstacles()
        {
            ComplexObstacle cobstacle = new ComplexObstacle();
            cobstacle.Add(GetDoubleObstacle(RoadSideEnum.Left));
            cobstacle.Add(GetSmallObstacle(RoadPositionEnum.Center));

            return cobstacle;
        }

        public IObstacle GetRightSideObstacles()
        {
            ComplexObstacle cobstacle = new ComplexObstacle();
            cobstacle.Add(GetDoubleObstacle(RoadSideEnum.Right));
            cobstacle.Add(GetSmallObstacle(RoadPositionEnum.Center));

            return cobstacle;
        }

        /// <summary>
        /// Each Mix variant adds one small obstacle on the opposite side. The lane number matches
        /// the method's number, here Left1, and the right-side variants always pair with left
        /// lanes.
        /// </summary>
        public IObstacle GetRightSideMix1Obstacles()
        {
            ComplexObstacle cobstacle = new ComplexObstacle();
            cobstacle.Add(GetDoubleObstacle(RoadSideEnum.Right));
            cobstacle.Add(GetSmallObstacle(RoadPositionEnum.Center));
            cobstacle.Add(GetSmallObstacle(RoadPositionEnum.Left1));

            return cobstacle;
        }

        public IObstacle GetRightSideMix2Obstacles()
        {
            ComplexObstacle cobstacle = new ComplexObstacle();
            cobstacle.Add(GetDoubleObstacle(RoadSideEnum.Right));
            cobstacle.Add(GetSmallObstacle(RoadPositionEnum.Center));
            cobstacle.Add(GetSmallObstacle(RoadPositionEnum.Left2));

            return cobstacle;
        }

        public IObstacle GetRightSideMix3Obstacles()
        {
            ComplexObstacle cobstacle = new ComplexObstacle();
            cobstacle.Add(GetDoubleObstacle(RoadSideEnum.Right));
            cobstacle.Add(GetSmallObstacle(RoadPositionEnum.Center));
            cobstacle.Add(GetSmallObstacle(RoadPositionEnum.Left3));

            return cobstacle;
        }

        /// <summary>
        /// Mirror of the right-side mixes, with the left piece, Center and Right1, Right2 or Right3
        /// in the next two methods.
        /// </summary>
        public IObstacle GetLeftSideMix1Obstacles()
        {
            ComplexObstacle cobstacle = new ComplexObstacle();
            cobstacle.Add(GetDoubleObstacle(RoadSideEnum.Left));
            cobstacle.Add(GetSmallObstacle(RoadPositionEnum.Center));
            cobstacle.Add(GetSmallObstacle(RoadPositionEnum.Right1));

            return cobstacle;
        }

        public IObstacle GetLeftSideMix2Obstacles()
        {
            ComplexObstacle cobstacle = new ComplexObstacle();
            cobstacle.Add(GetDoubleObstacle(RoadSideEnum.Left));
            cobstacle.Add(GetSmallObstacle(RoadPositionEnum.Center));
            cobstacle.Add(GetSmallObstacle(RoadPositionEnum.Right2));

            return cobstacle;
        }

        public IObstacle GetLeftSideMix3Obstacles()
        {
            ComplexObstacle cobstacle = new ComplexObstacle();
            cobstacle.Add(GetDoubleObstacle(RoadSideEnum.Left));
            cobstacle.Add(GetSmallObstacle(RoadPositionEnum.Center));
            cobstacle.Add(GetSmallObstacle(RoadPositionEnum.Right3));

            return cobstacle;
        }


        /// <summary>
        /// The overload without a flag makes a returning group.
        /// </summary>
        public IObstacle GetRandomSmallObstacle(int obstaclesNumber)
        {
            return GetRandomSmallObstacle(obstaclesNumber, true);
        }

        /// <summary>
        /// Picks distinct indices 0 to 6 by drawing again until unused, and casts each to a lane.
        /// For example, a count of 3 with draws 2, 5, 2, 0 gives lanes 2, 5 and 0. A count of 1
        /// returns a single SmallObstacle with the given flag. Counts above 6 are clamped to 6, so
        /// at least one lane stays free. A count of zero or less returns an empty group. The
        /// members are built with the one-argument overload, so returning reaches only the group.
        /// </summary>
        public IObstacle GetRandomSmallObstacle(int obstaclesNumber, bool returning)
        {
             if(obstaclesNumber==1)
                return GetSmallObstacle((RoadPositionEnum)rnd.Next(7), returning);
             
             if(obstaclesNumber>6)
                obstaclesNumber=6;

             List<int> usedNumbers = new List<int>();

             while (usedNumbers.Count < obstaclesNumber)
             {
                 int idx = rnd.Next(7);
                 if (!usedNumbers.Contains(idx))
                 {
                     usedNumbers.Add(idx);
                 }
             }
             ComplexObstacle obst = new ComplexObstacle(returning);
             usedNumbers.ForEach((idx) => obst.Add(GetSmallObstacle((RoadPositionEnum)idx)));

             return obst;
        }

        /// <summary>
        /// Returns 14 entries. The first four are single or paired random obstacles that do not
        /// return, and the rest are returning random groups of 3 and 4 and fixed layouts.
        /// </summary>
        public List<IObstacle> GetSimpleObstaclesGroup()
        {
            List<IObstacle> lobst = new List<IObstacle>();
            lobst.Add(GetRandomSmallObstacle(1, false));
            lobst.Add(GetRandomSmallObstacle(1, false));
            lobst.Add(GetRandomSmallObstacle(2, false));
            lobst.Add(GetRandomSmallObstacle(2, false));
            lobst.Add(GetRandomSmallObstacle(3));
            lobst.Add(GetRandomSmallObstacle(3));
            lobst.Add(GetRandomSmallObstacle(3));
            lobst.Add(GetRandomSmallObstacle(4));
            lobst.Add(GetRandomSmallObstacle(4));
            lobst.Add(GetDoubleObstacle(RoadSideEnum.Left));
            lobst.Add(GetDoubleObstacle(RoadSideEnum.Right));
            lobst.Add(GetEvenSmallObstacles());
            lobst.Add(GetOddSmallObstacles());
            lobst.Add(GetWideCenterObstacle());
            return lobst;
        }

        /// <summary>
        /// Returns 22 entries, all made returning. They are random groups of 3 and 4, both side
        /// pieces, the lane layouts, and the side-plus-Center mixes.
        /// </summary>
        public List<IObstacle> GetMediumObstaclesGroup()
        {
            List<IObstacle> lobst = new List<IObstacle>();
            lobst.Add(GetRandomSmallObstacle(3));
            lobst.Add(GetRandomSmallObstacle(3));
            lobst.Add(GetRandomSmallObstacle(3));
            lobst.Add(GetRandomSmallObstacle(3));
            lobst.Add(GetRandomSmallObstacle(4));
            lobst.Add(GetRandomSmallObstacle(4));
            lobst.Add(GetRandomSmallObstacle(4));
            lobst.Add(GetRandomSmallObstacle(4));
            lobst.Add(GetDoubleObstacle(RoadSideEnum.Left));
            lobst.Add(GetDoubleObstacle(RoadSideEnum.Right));
            lobst.Add(GetEvenSmallObstacles());
            lobst.Add(GetOddSmallObstacles());
            lobst.Add(GetWideCenterObstacle());
            lobst.Add(GetLeftSideMix1Obstacles());
            lobst.Add(GetRightSideMix1Obstacles());
            lobst.Add(GetRightSideMix2Obstacles());
            lobst.Add(GetRightSideMix3Obstacles());
            lobst.Add(GetLeftSideObstacles());
            lobst.Add(GetLeftSideMix1Obstacles());
            lobst.Add(GetLeftSideMix2Obstacles());
            lobst.Add(GetLeftSideMix3Obstacles());
            lobst.Add(GetRightSideObstacles());

            return lobst;
        }

    }
}
