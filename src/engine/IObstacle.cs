using Microsoft.Xna.Framework.Graphics;

namespace CarRacing.engine
{
    /// <summary>
    /// Defines what GamePage needs from any obstacle, single or grouped: moving, resetting,
    /// drawing, collision tests and flags for finished and recyclable.
    /// </summary>
    public interface IObstacle
    {
        void Move();
        void Reset();
        bool Stopped
        {
            get;
            set;
        }

        bool Returning
        {
            get;
            set;
        }
        void Draw(SpriteBatch spriteBatch);
        bool CheckCollision(int x, int y, int width, int height);
    }
}
