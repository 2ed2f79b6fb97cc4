/*
 * Draws the game's text overlay: lifes, score and speed, the new-obstacles warning and the
 * game-over screen. Each call reads the shared GameSettings, so the text always shows current
 * values. It draws into the given SpriteBatch and must be called between its Begin and End, which
 * GamePage.OnDraw does. Positions are fixed pixel coordinates: speed and score on the left, lifes
 * at x 650.
 */
using System;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;

namespace CarRacing.engine
{
    public class Hud
    {
        private GameSettings settings;
        private SpriteBatch spriteBatch;
        private SpriteFont hudFont;

        public Hud(GameSettings settings, SpriteBatch spriteBatch, SpriteFont hudFont)
        {
            this.settings = settings;
            this.spriteBatch = spriteBatch;
            this.hudFont = hudFont;
        }

       

        public void Draw()
        {
            DrawCurrentLifes();
            DrawCurrentScore();
            DrawCurrentSpeed();
            
        }

        public void DrawCurrentSpeed()
        {
            spriteBatch.DrawString(hudFont, String.Format("SPEED: {0}", settings.Speed), new Vector2(5f, 5f), Color.Red);
        }

        public void DrawCurrentLifes()
        {
            spriteBatch.DrawString(hudFont, String.Format("LIFES: {0}", settings.Lifes), new Vector2(650, 5f), Color.Red);
        }

        public void DrawCurrentScore()
        {
            spriteBatch.DrawString(hudFont, String.Format("SCORE: {0}", settings.Score), new Vector2(5f, 50f), Color.Red);
        }

        public void DrawNewObstaclesMessage()
        {
            spriteBatch.DrawString(hudFont, "NEW OBSTACLES COMING", new Vector2(250f, 150f), Color.Blue);
            spriteBatch.DrawString(hudFont, "GET READY", new Vector2(325f, 175f), Color.Blue);
        }

        public void DrawGameOver()
        {
            spriteBatch.DrawString(hudFont, "GAME OVER", new Vector2(325f, 150f), Color.Red);
            spriteBatch.DrawString(hudFont, "SCORE: " + settings.Score, new Vector2(325f, 200f), Color.Red);
        }

    }
}
