/*
 * Moves an obstacle that starts above the screen on one side of the road, drifts outward and grows
 * slightly while it falls, and stops once it passes the bottom. Reset puts it back at its side's
 * start with the base scale.
 */
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;

namespace CarRacing.engine
{
    public class DoubleObstacle : Obstacle
    {
        private RoadSideEnum side;

        public DoubleObstacle(Texture2D defaultTexture, int width, int height, GameSettings settings, RoadSideEnum side)
            : base(defaultTexture, width, height, settings)
        {
            this.side = side;
            this.SetInitialPosition();
        }

        private void SetInitialPosition()
        {
            // The left piece starts at X 150 and the right at 420, and Y -100 is above the visible
            // area.
            this.Position = side == RoadSideEnum.Left ? 
                new Vector2(150, -100) : new Vector2(420, -100);
        }

        public override void Move()
        {
            if (this.Stopped)
                return;

            // Each step moves 0.1 outward and Settings.Speed down, so a speed change in the shared
            // settings applies at once.
            if(side == RoadSideEnum.Left)
                this.Position = new Vector2(this.Position.X - 0.1f, this.Position.Y + this.Settings.Speed);
            else
                this.Position = new Vector2(this.Position.X + 0.1f, this.Position.Y + this.Settings.Speed);

            // The scale grows 0.0006 per step, so 100 steps take 0.7 to 0.76.
            this.Scale = this.Scale + 0.0006f;

            if (this.Position.Y > 500)
            {
                this.Stopped = true;
            }
        }

        public override void Reset()
        {
            base.Reset();
            this.SetInitialPosition();
            this.Scale = this.initialScale;

        }
    }
}
