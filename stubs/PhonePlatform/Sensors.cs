// Stand-in for the phone platform: the accelerometer. The device is not here: the shell holds the tilt.
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace Microsoft.Devices.Sensors
{
    public struct AccelerometerReading
    {
        public Vector3 Acceleration { get; internal set; }
    }

    public class SensorReadingEventArgs<T> : EventArgs
    {
        public T SensorReading { get; internal set; }
    }

    public class Accelerometer
    {
        internal static readonly List<Accelerometer> Started = new List<Accelerometer>();
        private static AccelerometerReading held;

        public event EventHandler<SensorReadingEventArgs<AccelerometerReading>> CurrentValueChanged;

        /// <summary>The shell holds the phone at this acceleration; every started accelerometer reports it.</summary>
        public static void Hold(Vector3 acceleration)
        {
            held = new AccelerometerReading { Acceleration = acceleration };
            foreach (Accelerometer accelerometer in Started.ToArray())
                accelerometer.Report();
        }

        public void Start()
        {
            Started.Add(this);
            Report();
        }

        public void Stop()
        {
            Started.Remove(this);
        }

        private void Report()
        {
            CurrentValueChanged?.Invoke(this, new SensorReadingEventArgs<AccelerometerReading> { SensorReading = held });
        }
    }
}
