/*
 * Forwards device accelerometer readings to the SDK's sensor service. Through the SensorListener
 * callbacks the SDK starts sampling at a requested interval and stops it; while sampling runs,
 * each reading's X, Y and Z are copied into an Acceleration and sent through
 * SensorServiceProxy.accelerometerUpdate. Dispose releases the accelerometer.
 */
using Tn.NavSdk.Services.CX;
using Tn.NavSdk.Events.CX;
using Microsoft.Devices.Sensors;
using System;

namespace Alrovia.Service
{
    public class SensorHelper : SensorListener, IDisposable
    {
        Accelerometer _accelerometer;

        public SensorHelper()
        {
            _accelerometer = new Accelerometer();
            // Subscribed once at construction; readings only arrive between Start and Stop.
            _accelerometer.CurrentValueChanged += OnAccelerometerCurrentValueChanged;
        }

        // The event handler for a new generic sensor reading.
        private void OnAccelerometerCurrentValueChanged(object sender, SensorReadingEventArgs<AccelerometerReading> e)
        {
            AccelerometerUpdateRequest data = new AccelerometerUpdateRequest();
            Acceleration vector= new Acceleration();
            vector.setX(e.SensorReading.Acceleration.X);
            vector.setY(e.SensorReading.Acceleration.Y);
            vector.setZ(e.SensorReading.Acceleration.Z);

            data.setData(vector);

            SensorServiceProxy.accelerometerUpdate(data);
        }

        public void onStartAccelerometerUpdate(StartAccelerometerUpdate cxEvent)
        {
            // The value is used as milliseconds between updates: 20 gives a reading every 20 ms,
            // about 50 per second.
            int frequence = cxEvent.getFrequency();
            if (_accelerometer != null)
            {
                _accelerometer.TimeBetweenUpdates = TimeSpan.FromMilliseconds(frequence);
                _accelerometer.Start();
            }
        }

        public void onStopAccelerometerUpdate(StopAccelerometerUpdate cxEvent)
        {
            if (_accelerometer != null)
            {
                _accelerometer.Stop();
            }
        }

        public void Dispose()
        {
            if (_accelerometer != null)
            {
                _accelerometer.Dispose();
            }
        }
    }
}
