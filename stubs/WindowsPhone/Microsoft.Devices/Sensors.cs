// Stand-in for Microsoft.Devices.Sensors, the phone's motion sensors. This machine has no
// accelerometer: it starts and stops, and no reading ever comes.
using System;
using System.Numerics;

namespace Microsoft.Devices.Sensors
{
    public class SensorReadingEventArgs<T> : EventArgs
    {
        public T SensorReading { get; set; }
    }

    public struct AccelerometerReading
    {
        /// <summary>In units of gravity, along the phone's X, Y and Z axes.</summary>
        public Vector3 Acceleration { get; set; }
    }

    public sealed class Accelerometer : IDisposable
    {
        public event EventHandler<SensorReadingEventArgs<AccelerometerReading>> CurrentValueChanged;

        public TimeSpan TimeBetweenUpdates { get; set; }

        public void Start() { }
        public void Stop() { }
        public void Dispose() { CurrentValueChanged = null; }
    }
}
