// Stand-in for the Windows Phone Toolkit's gesture listener (GestureService.GestureListener and the
// drag, flick and pinch event arguments): the listener's events are raised by the shell or the
// code; nothing is sensed.
using System;
using System.Windows;
using System.Windows.Controls;

namespace Microsoft.Phone.Controls
{
    public class DragStartedGestureEventArgs : System.Windows.Input.GestureEventArgs
    {
        public Orientation Direction { get; set; }
    }

    public class DragDeltaGestureEventArgs : System.Windows.Input.GestureEventArgs
    {
        public double HorizontalChange { get; set; }
        public double VerticalChange { get; set; }
        public Orientation Direction { get; set; }
    }

    public class DragCompletedGestureEventArgs : System.Windows.Input.GestureEventArgs
    {
        public double HorizontalChange { get; set; }
        public double VerticalChange { get; set; }
        public Orientation Direction { get; set; }
        public double HorizontalVelocity { get; set; }
        public double VerticalVelocity { get; set; }
    }

    public class FlickGestureEventArgs : System.Windows.Input.GestureEventArgs
    {
        public double HorizontalVelocity { get; set; }
        public double VerticalVelocity { get; set; }
        public double Angle { get; set; }
        public Orientation Direction { get; set; }
    }

    public class PinchStartedGestureEventArgs : System.Windows.Input.GestureEventArgs
    {
        public double Distance { get; set; }
        public double Angle { get; set; }
    }

    public class PinchGestureEventArgs : PinchStartedGestureEventArgs
    {
        public double DistanceRatio { get; set; } = 1;
        public double TotalAngleDelta { get; set; }
    }

    public class GestureListener : DependencyObject
    {
        public event EventHandler<System.Windows.Input.GestureEventArgs> Tap;
        public event EventHandler<System.Windows.Input.GestureEventArgs> DoubleTap;
        public event EventHandler<System.Windows.Input.GestureEventArgs> Hold;
        public event EventHandler<DragStartedGestureEventArgs> DragStarted;
        public event EventHandler<DragDeltaGestureEventArgs> DragDelta;
        public event EventHandler<DragCompletedGestureEventArgs> DragCompleted;
        public event EventHandler<FlickGestureEventArgs> Flick;
        public event EventHandler<PinchStartedGestureEventArgs> PinchStarted;
        public event EventHandler<PinchGestureEventArgs> PinchDelta;
        public event EventHandler<PinchGestureEventArgs> PinchCompleted;
    }

    public static class GestureService
    {
        private static readonly DependencyProperty GestureListenerProperty = DependencyProperty.RegisterAttached("GestureListener", typeof(GestureListener), typeof(GestureService), null);

        /// <summary>The element's listener, made on first use.</summary>
        public static GestureListener GetGestureListener(DependencyObject obj)
        {
            var listener = (GestureListener)obj.GetValue(GestureListenerProperty);
            if (listener == null)
            {
                listener = new GestureListener();
                obj.SetValue(GestureListenerProperty, listener);
            }
            return listener;
        }

        public static void SetGestureListener(DependencyObject obj, GestureListener value)
        {
            obj.SetValue(GestureListenerProperty, value);
        }
    }
}
