/*
 * Draws an obstacle at its position and scale and tests a car rectangle against its collision box.
 * Move does nothing here, so subclasses supply the motion. Stopped and Returning together decide
 * whether Reset makes the obstacle active again.
 */
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;

namespace CarRacing.engine
{
    public class Obstacle : IObstacle
    {
        private Texture2D defaultTexture;
        protected Texture2D Texture
        {
            get { return defaultTexture; }
        }
        protected Vector2 Position
        {
            get;
            set;
        }
        protected float Scale
        {
            get;
            set;
        }
        protected GameSettings Settings
        {
            get;
            set;
        }
        protected int Width
        {
            get;
            set;
        }
        protected int Height
        {
            get;
            set;
        }

        /// <summary>
        /// This is the base scale, which subclasses restore on Reset.
        /// </summary>
        protected float initialScale = 0.7f;
        public Obstacle(Texture2D defaultTexture, int width, int height, GameSettings settings)
        {
            this.defaultTexture = defaultTexture;
            // Default start just above the screen, and subclasses overwrite it.
            this.Position = new Vector2(150, -100);
            this.Scale = this.initialScale;
            this.Settings = settings;
            // Defaults to true, so Reset reactivates the obstacle unless a caller clears it.
            this.Returning = true;
            this.Width = width;
            this.Height = height;
        }

        public virtual void Move()
        {
        }

        public virtual void Reset()
        {
            // Only a returning obstacle is restarted, so a non-returning one stays Stopped for
            // good once it stops.
            if (this.Returning)
            {
                this.Stopped = false;
            }
        }

        public bool Stopped
        {
            get;
            set;
        }

        public bool Returning
        {
            get;
            set;
        }

        public void Draw(SpriteBatch spriteBatch)
        {
            // With origin (0,0), Position is the top-left corner and scaling grows from there. The
            // collision box uses Width and Height unscaled.
            spriteBatch.Draw(this.Texture, this.Position, null, Color.White, 0, new Vector2(0, 0), this.Scale,
                SpriteEffects.None, 1);
        }

        /// <summary>
        /// Overlap test with inward margins of 3 on Y and 15 on X, so grazing contact does not
        /// count.
        /// </summary>
        public bool CheckCollision(int x, int y, int width, int height)
        {
            bool r = false;
            int yMargin = 3;
            int xMargin = 15;

            // Y example with the obstacle at Y 100 and Height 70: a car at y 160 with height 50
            // passes because 160 < 167 and 103 < 210.
            if (y < this.Position.Y + this.Height - yMargin && this.Position.Y + yMargin < y + height)
            {
                int carX = x + width;
                int obstacleX = (int)this.Position.X + this.Width;
                // X example with the obstacle at X 150 and Width 64: a car at x 100 with width 70
                // gives carX 170, so 165 < 170 and 100 < 199 both hold.
                if (this.Position.X + xMargin < carX && x < obstacleX - xMargin)
                {
                    r = true;
                }
            }
            return r;
        }
    }
}
