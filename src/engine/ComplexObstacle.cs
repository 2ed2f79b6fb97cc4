/*
 * Groups several obstacles so they move, draw, reset and test collisions as one unit. It
 * implements the same interface as a single obstacle, so GamePage treats a group like any other
 * obstacle. Returning defaults to true, and only then does Reset restore the children.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework.Graphics;

namespace CarRacing.engine
{
    public class ComplexObstacle : IObstacle
    {

        private List<IObstacle> obstacles;

        public ComplexObstacle(bool returning)
        {
            obstacles = new List<IObstacle>();
            Returning = returning;
        }

        public ComplexObstacle():this(true)
        {
        }

        public void Add(IObstacle obstacle)
        {
            obstacles.Add(obstacle);
        }

        public void Move()
        {
            obstacles.ForEach(obst => obst.Move());
        }

        public void Reset()
        {
            if (Returning)
            {
                obstacles.ForEach(obst => obst.Reset());
            }
            
        }

        public void Draw(SpriteBatch spriteBatch)
        {
            obstacles.ForEach(obst => obst.Draw(spriteBatch));
        }

        /// <summary>
        /// The group counts as stopped when its first child is, so children are assumed to finish
        /// together; an empty group counts as stopped.
        /// </summary>
        public bool Stopped
        {
            get
            {
                if (obstacles.Count > 0)
                {
                    return obstacles[0].Stopped;
                }
                return true;
            }
            set
            {
                obstacles.ForEach(obst => obst.Stopped = true);
            }
        }

        public bool Returning
        {
            get;
            set;
        }


        public bool CheckCollision(int x, int y, int width, int height)
        {
            bool collision = false;
            // Every child is tested, and a hit on any one of them makes the whole group collide.
            obstacles.ForEach(obst => collision |= obst.CheckCollision(x, y, width, height));
            return collision;
        }
    }
}
