/*
 * Runs the racing game on a phone page by sharing the graphics device with XNA. OnNavigatedTo
 * loads textures, builds the settings, HUD, car and obstacle factory, and starts the accelerometer
 * and a fixed-rate GameTimer. Each tick then calls OnUpdate to advance the game and OnDraw to
 * render it. Obstacles move between a pool of waiting ones and a list of ones in play; one is
 * picked at random from the pool on each spawn interval. A crash hides the obstacles and, after
 * two seconds, clears them, refills the pool and costs a life. Leaving the page stops the sensor
 * and timer and saves the player's name and score to the local database.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Phone.Controls;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Devices.Sensors;
using CarRacing.engine;
using System.Diagnostics;

namespace CarRacing
{
    public partial class GamePage : PhoneApplicationPage
    {
        private ContentManager contentManager;
        private GameTimer timer;
        private SpriteBatch spriteBatch;

        /// <summary>
        /// Latest sensor sample, written by acc_CurrentValueChanged and read by car.Move on every
        /// update.
        /// </summary>
        private AccelerometerReading accReading;
        private Accelerometer acc;

        private System.Random rnd = new System.Random();


        // Resources
        private Texture2D background;
        private Texture2D carTexture;
        private Texture2D barrierSmallTexture;
        private Texture2D doubleBarrierLTexture;
        private Texture2D doubleBarrierRTexture;
        private Texture2D bangTexture;

        // Engine
        private GameSettings settings;
        private Car car;
        private ObstacleFactory factory;
        

        // Drawing 
        private Hud hud;
        /// <summary>
        /// Obstacles in play, which are moved, drawn and tested for collision each update.
        /// </summary>
        private List<IObstacle> obstaclesToDraw;
        /// <summary>
        /// Obstacles waiting to be picked; finished obstacles that are flagged as returning are
        /// reset and put back here.
        /// </summary>
        private List<IObstacle> obstaclesPool;


        /// <summary>
        /// Set when the car is hit; it hides the obstacles in OnDraw until the reset delay has
        /// passed.
        /// </summary>
        private bool stop = false;

        // Timers
        private Stopwatch obstacleRunner;
        /// <summary>
        /// speedTimer paces speed increases, resetTimer only runs after a crash, and actionTimer
        /// only runs after the speed reaches 3.
        /// </summary>
        private Stopwatch speedTimer;
        private Stopwatch resetTimer;
        private Stopwatch actionTimer;

        // messages
        private bool showNewObstaclesMessage = false;

        // EndGame
        private bool endGame = false;

        string playerName;

        // Constructor
        public GamePage()
        {
            InitializeComponent();

            // Get the content manager from the application
            contentManager = (Application.Current as App).Content;

            // Create a timer for this page
            timer = new GameTimer();
            // A tick is 100 ns, so 166666 ticks is about 16.7 ms, or roughly 60 updates per
            // second.
            timer.UpdateInterval = TimeSpan.FromTicks(166666);
            timer.Update += OnUpdate;
            timer.Draw += OnDraw;
        }

        void acc_CurrentValueChanged(object sender, SensorReadingEventArgs<AccelerometerReading> e)
        {
            accReading = e.SensorReading;
        }

       
        protected override void OnNavigatedTo(System.Windows.Navigation.NavigationEventArgs e)
        {
            // Set the sharing mode of the graphics device to turn on XNA rendering
            SharedGraphicsDeviceManager.Current.GraphicsDevice.SetSharingMode(true);

            // The player name comes from the navigation query string; "NONAME" is used when it is
            // absent.
            if (!NavigationContext.QueryString.ContainsKey("name"))
            {
                playerName = "NONAME";
            }
            else
            {
                playerName = NavigationContext.QueryString["name"];
            }

            spriteBatch = new SpriteBatch(SharedGraphicsDeviceManager.Current.GraphicsDevice);

            // engine
            settings = new GameSettings(1, 30000, 4000, 5, 3);
            SpriteFont hudFont = contentManager.Load<SpriteFont>("HudFont");
            hud = new Hud(settings, spriteBatch, hudFont);

            background = contentManager.Load<Texture2D>("road");
            carTexture = contentManager.Load<Texture2D>("red_little_car72");
            barrierSmallTexture = contentManager.Load<Texture2D>("barrier_small");
            doubleBarrierLTexture = contentManager.Load<Texture2D>("double_barrier_L_256");
            doubleBarrierRTexture = contentManager.Load<Texture2D>("double_barrier_R_256");
            bangTexture = contentManager.Load<Texture2D>("bang");

            // Drawing
            obstaclesToDraw = new List<IObstacle>();
            obstaclesPool = new List<IObstacle>();
            factory = new ObstacleFactory(barrierSmallTexture, doubleBarrierLTexture, doubleBarrierRTexture, settings);
            // The game starts with the simple obstacle group; medium groups are added once the
            // speed reaches 3.
            obstaclesPool.AddRange(factory.GetSimpleObstaclesGroup());

            // Timers
            actionTimer = new Stopwatch();
            obstacleRunner = new Stopwatch();
            speedTimer = new Stopwatch();
            resetTimer = new Stopwatch();
            obstacleRunner.Start();
            speedTimer.Start();
            

            // Car
            car = new Car(carTexture, bangTexture, 6, 100, 628, 72, 72);

            // Accelerometer
            acc = new Accelerometer();
            acc.CurrentValueChanged += new EventHandler<SensorReadingEventArgs<AccelerometerReading>>(acc_CurrentValueChanged);
            acc.Start();
           

            // Start the timer
            timer.Start();


            base.OnNavigatedTo(e);
        }

        protected override void OnNavigatedFrom(System.Windows.Navigation.NavigationEventArgs e)
        {
            acc.Stop();

            // save to score
            using (ScoreDataContext db = new ScoreDataContext(ScoreDataContext.DBCOnnectionString))
            {
                ScoreItem item = new ScoreItem() {Name= playerName, Score = settings.Score   };
                db.Scores.InsertOnSubmit(item);
                db.SubmitChanges();
            }
            
            
            
            
            // Stop the timer
            timer.Stop();

            // Set the sharing mode of the graphics device to turn off XNA rendering
            SharedGraphicsDeviceManager.Current.GraphicsDevice.SetSharingMode(false);

            base.OnNavigatedFrom(e);
        }

       
        // Allows the page to run its game logic.
        private void OnUpdate(object sender, GameTimerEventArgs e)
        {
            // Once the game is over the state is frozen, while OnDraw keeps showing the game-over
            // text.
            if (endGame)
            {
                return;
            }

            // State
            if (resetTimer.ElapsedMilliseconds > 2000)
            {
                resetTimer.Reset();
                obstaclesToDraw.Clear();
                obstaclesPool.Clear();

                // Reloads medium obstacles at speed 3 or more and simple ones below that, because
                // all obstacles were just discarded.
                obstaclesPool.AddRange((settings.Speed >= 3)
                    ? factory.GetMediumObstaclesGroup()
                    : factory.GetSimpleObstaclesGroup());

                car.Destroyed = false;
                stop = false;
                settings.Lifes -= 1;
                // Lifes reaches zero only here; for example, with 3 lifes the third crash ends the
                // game.
                if (settings.Lifes == 0)
                {
                    endGame = true;
                }
            }

            // After the speed-3 switch, waits at least 500 ms and until every old obstacle has
            // left play before hiding the message and adding the medium group.
            if (actionTimer.ElapsedMilliseconds > 500 && obstaclesToDraw.Count == 0)
            {
                actionTimer.Reset();
                showNewObstaclesMessage = false;
                obstaclesPool.AddRange(factory.GetMediumObstaclesGroup());
            }

            // Move car
            car.Move(accReading);

            // set speed
            if (speedTimer.ElapsedMilliseconds > settings.SpeedIncreaseTime)
            {
                speedTimer.Reset();
                if (settings.Speed < settings.MaxSpeed)
                {
                    settings.Speed += 1;
                    settings.NextObstacleTime -= 600;

                    // set new obstacles
                    if (settings.Speed == 3)
                    {
                        obstaclesToDraw.ForEach(obst => obst.Returning = false);
                        obstaclesPool.Clear();
                        showNewObstaclesMessage = true;
                        actionTimer.Start();
                    }
                    speedTimer.Start();
                }
            }




            // Move obstacles
            if (obstacleRunner.ElapsedMilliseconds > settings.NextObstacleTime)
            {
                obstacleRunner.Reset();

                // complex
                List<IObstacle> obstacles = obstaclesToDraw.Where(obst => obst.Stopped && !obst.Returning).ToList();
                obstacles.ForEach(obst => obstaclesToDraw.Remove(obst));
                settings.Score = settings.Score + obstacles.Count;

                // simple
                List<IObstacle> toReset = obstaclesToDraw.Where(obst => obst.Stopped).ToList();
                foreach (IObstacle obst in toReset)
                {
                    obst.Reset();
                    obstaclesPool.Add(obst);
                    obstaclesToDraw.Remove(obst);
                }

                settings.Score = settings.Score + toReset.Count;



                // The pool can be empty, for example after the speed-3 switch, and then nothing is
                // spawned this interval.
                if (obstaclesPool.Count > 0)
                {
                    int next = rnd.Next(obstaclesPool.Count);
                    obstaclesToDraw.Add(obstaclesPool[next]);
                    obstaclesPool.RemoveAt(next);
                }
                obstacleRunner.Start();
            }


            // Obstacles keep moving even while the car is destroyed; they are only hidden from
            // drawing.
            obstaclesToDraw.ForEach(obst => obst.Move());

            // Check collision
            if (obstaclesToDraw.Any(obst => CheckCollision(car, obst)))
            {
                car.Destroyed = true;
                stop = true;
                resetTimer.Start();
            }
        }

        private bool CheckCollision(Car car, IObstacle obstacle)
        {
            // The car position is truncated to whole pixels for the obstacle's integer collision
            // test.
            return obstacle.CheckCollision((int)car.Position.X, (int)car.Position.Y, car.Width, car.Height);
        }

        // Allows the page to draw itself.
        private void OnDraw(object sender, GameTimerEventArgs e)
        {
            SharedGraphicsDeviceManager.Current.GraphicsDevice.Clear(Color.CornflowerBlue);

            // Draw the sprite
            spriteBatch.Begin();
            spriteBatch.Draw(background, new Vector2(0f, 0f), Color.White);
            hud.Draw();
            
            if (showNewObstaclesMessage)
            {
                hud.DrawNewObstaclesMessage();
            }

            // While the car is destroyed it is drawn with its crash texture and the obstacles are
            // skipped; after the game ends only the game-over text is drawn.
            if (!endGame)
            {
                spriteBatch.Draw(car.Texture, car.Position, Color.White);
                if (!stop)
                {
                    obstaclesToDraw.ForEach(obst => obst.Draw(spriteBatch));
                }
            }
            else
            {
                hud.DrawGameOver();
            }
            spriteBatch.End();
        }
    }
}
