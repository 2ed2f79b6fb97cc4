/*
 * Holds the player's car: its position, size, lateral speed and the texture for its current state.
 * Move slides it sideways by the accelerometer's Y axis and clamps x to a fixed range, while y
 * stays at 405. Texture returns the crash image while Destroyed is true.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
using Microsoft.Devices.Sensors;

namespace CarRacing.engine
{
    public class Car
    {

        private Texture2D defaultTexture;

        private Texture2D destroyedTexture;
        public Texture2D Texture
        {
            get
            {
                if (!Destroyed)
                {
                    return defaultTexture;
                }
                return destroyedTexture;
            }
           
        }
      

        public Vector2 Position
        {
            get;
            set;
        }

        public int Speed
        {
            get;
            set;
        }

        public int Width
        {
            get;
            set;
        }

        public int Height
        {
            get;
            set;
        }

        

        public bool Destroyed
        {
            get;
            set;
        }


        private int minX;
        private int maxX;
        public Car(Texture2D texture, Texture2D destroyedTexture, int speed, int minX, int maxX, int width, int height)
        {
            defaultTexture = texture;
            Position = new Vector2(400f, 405f);
            Speed = speed;
            this.minX = minX;
            this.maxX = maxX;
            Width = width;
            Height = height;
            this.destroyedTexture = destroyedTexture;
        }


        public void Move(AccelerometerReading accReading)
        {

            // Position X shrinks when Acceleration.Y is positive. For example, X 400, Y reading
            // 0.5 and Speed 6 give 397, then the result is clamped to the range minX to maxX.
            Position = new Vector2(Math.Max(minX, Math.Min(maxX,Position.X - accReading.Acceleration.Y * Speed)), 405f);
          
        }
    }
}
