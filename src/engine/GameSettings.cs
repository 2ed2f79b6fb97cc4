/*
 * Holds mutable game parameters and the running score in one object shared by reference. The
 * obstacles read Speed from it on every move. Score starts at zero, and the rest come from the
 * constructor.
 */
namespace CarRacing.engine
{
    public class GameSettings
    {
        public GameSettings(int speed, int speedIncreaseTime, int nextObstacleTime, int maxSpeed, int lifes)
        {
            Speed = speed;
            SpeedIncreaseTime = speedIncreaseTime;
            NextObstacleTime = nextObstacleTime;
            MaxSpeed = maxSpeed;
            Lifes = lifes;
            Score = 0;
        }

        public int Score
        {
            get;
            set;
        }

        public int Lifes
        {
            get;
            set;
        }

        public int MaxSpeed
        {
            get;
            set;
        }
        public int Speed
        {
            get; 
            set;
        }

        public int SpeedIncreaseTime
        {
            get;
            set;
        }
        public int NextObstacleTime
        {
            get;
            set;
        }
    }
}
