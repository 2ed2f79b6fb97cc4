// Stand-in for the phone platform: XNA's game loop, content and renderer. The renderer draws no pixels: a sprite
// batch records what it is asked to draw, and the device keeps the last finished frame as the game's screen.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Microsoft.Xna.Framework.Graphics;

namespace Microsoft.Xna.Framework
{
    public struct Vector2
    {
        public float X;
        public float Y;

        public Vector2(float x, float y)
        {
            X = x;
            Y = y;
        }
    }

    public struct Vector3
    {
        public float X;
        public float Y;
        public float Z;

        public Vector3(float x, float y, float z)
        {
            X = x;
            Y = y;
            Z = z;
        }
    }

    public struct Color
    {
        /// <summary>
        /// Only red, green and blue are kept, whereas XNA's Color also has an alpha channel and
        /// public constructors.
        /// </summary>
        public byte R;
        public byte G;
        public byte B;

        private Color(byte r, byte g, byte b)
        {
            R = r;
            G = g;
            B = b;
        }

        public static Color White { get { return new Color(255, 255, 255); } }
        public static Color Red { get { return new Color(255, 0, 0); } }
        public static Color Blue { get { return new Color(0, 0, 255); } }
        public static Color CornflowerBlue { get { return new Color(100, 149, 237); } }
    }

    public struct Rectangle
    {
    }

    public class GameTimerEventArgs : EventArgs
    {
    }

    /// <summary>The shell runs a frame of every started timer about 60 times a second.</summary>
    public class GameTimer
    {
        internal static readonly List<GameTimer> Started = new List<GameTimer>();

        public TimeSpan UpdateInterval { get; set; }

        public event EventHandler<GameTimerEventArgs> Update;
        public event EventHandler<GameTimerEventArgs> Draw;
        public event EventHandler<EventArgs> FrameAction;

        public void Start()
        {
            Started.Remove(this);
            Started.Add(this);
        }

        public void Stop()
        {
            Started.Remove(this);
        }

        public static void RunFrame()
        {
            // UpdateInterval is ignored here: each frame raises FrameAction, Update and Draw once
            // per started timer, in start order, whereas XNA's GameTimer paces Update by
            // UpdateInterval.
            foreach (GameTimer timer in Started.ToArray())
            {
                timer.FrameAction?.Invoke(timer, EventArgs.Empty);
                timer.Update?.Invoke(timer, new GameTimerEventArgs());
                timer.Draw?.Invoke(timer, new GameTimerEventArgs());
            }
        }
    }

    public static class FrameworkDispatcher
    {
        /// <summary>Pumps XNA's own events; the stand-in has no audio or media queue to pump.</summary>
        public static void Update()
        {
        }
    }

    public class SharedGraphicsDeviceManager : IGraphicsDeviceService
    {
        public SharedGraphicsDeviceManager()
        {
            GraphicsDevice = new GraphicsDevice();
            Current = this;
        }

        public static SharedGraphicsDeviceManager Current { get; private set; }

        public GraphicsDevice GraphicsDevice { get; private set; }
    }
}

namespace Microsoft.Xna.Framework.Graphics
{
    public interface IGraphicsDeviceService
    {
        GraphicsDevice GraphicsDevice { get; }
    }

    public enum SpriteEffects
    {
        None
    }

    public class GraphicsDevice
    {
        /// <summary>True while a page draws with XNA instead of Silverlight.</summary>
        public bool SharingMode { get; private set; }

        /// <summary>The draws of the last finished frame, such as "road 0,0".</summary>
        public IReadOnlyList<string> Screen { get; internal set; } = new List<string>();

        public void SetSharingMode(bool enabled)
        {
            SharingMode = enabled;
        }

        public void Clear(Color color)
        {
        }
    }

    public class Texture2D
    {
        public Texture2D(GraphicsDevice graphicsDevice, string name)
        {
            GraphicsDevice = graphicsDevice;
            Name = name;
        }

        public GraphicsDevice GraphicsDevice { get; private set; }
        public string Name { get; private set; }
    }

    public class SpriteFont
    {
    }

    public class SpriteBatch
    {
        private readonly GraphicsDevice device;
        private List<string> frame;

        public SpriteBatch(GraphicsDevice graphicsDevice)
        {
            device = graphicsDevice;
        }

        public void Begin()
        {
            frame = new List<string>();
        }

        public void End()
        {
            device.Screen = frame;
        }

        public void Draw(Texture2D texture, Vector2 position, Color color)
        {
            Record(texture.Name, position);
        }

        public void Draw(Texture2D texture, Vector2 position, Rectangle? sourceRectangle, Color color, float rotation,
            Vector2 origin, float scale, SpriteEffects effects, float layerDepth)
        {
            // Source rectangle, color, rotation, origin, scale, effects and depth are all ignored;
            // only the texture's name and position are recorded.
            Record(texture.Name, position);
        }

        public void DrawString(SpriteFont spriteFont, string text, Vector2 position, Color color)
        {
            Record(text, position);
        }

        private void Record(string what, Vector2 position)
        {
            frame.Add(string.Format(CultureInfo.InvariantCulture, "{0} {1:0},{2:0}", what, position.X, position.Y));
        }
    }
}

namespace Microsoft.Xna.Framework.Content
{
    public class ContentLoadException : Exception
    {
        public ContentLoadException(string message) : base(message)
        {
        }
    }

    /// <summary>Loads "root/asset.*" from the app's folder, for the device of the registered graphics service.</summary>
    public class ContentManager
    {
        private readonly IServiceProvider serviceProvider;

        public ContentManager(IServiceProvider serviceProvider, string rootDirectory)
        {
            this.serviceProvider = serviceProvider;
            RootDirectory = rootDirectory;
        }

        public string RootDirectory { get; set; }

        public T Load<T>(string assetName)
        {
            GraphicsDevice device = ((IGraphicsDeviceService)serviceProvider.GetService(typeof(IGraphicsDeviceService))).GraphicsDevice;
            string folder = Path.Combine(AppContext.BaseDirectory, RootDirectory);
            if (!Directory.Exists(folder) || !Directory.EnumerateFiles(folder, assetName + ".*").Any())
                throw new ContentLoadException("Error loading \"" + assetName + "\". File not found.");
            // Every call makes a new object, unlike XNA's ContentManager, which hands back the
            // cached asset when the same name is loaded again.
            return (T)(typeof(T) == typeof(SpriteFont) ? new SpriteFont() : (object)new Texture2D(device, assetName));
        }
    }
}
