// Stand-in for System.Windows.Media.Animation: storyboards and animations keep their settings;
// nothing moves. Begin sets each animation's end value on its target at once and raises Completed
// on the UI thread.
using System.Collections.ObjectModel;
using System.Reflection;
using System.Windows.Markup;

namespace System.Windows.Media.Animation
{
    public enum FillBehavior { HoldEnd = 0, Stop = 1 }
    public enum EasingMode { EaseOut = 0, EaseIn = 1, EaseInOut = 2 }
    public enum ClockState { Active = 0, Filling = 1, Stopped = 2 }

    public struct RepeatBehavior
    {
        public RepeatBehavior(double count) : this() { Count = count; HasCount = true; }
        public RepeatBehavior(TimeSpan duration) : this() { Duration = duration; HasDuration = true; }

        public double Count { get; private set; }
        public TimeSpan Duration { get; private set; }
        public bool HasCount { get; private set; }
        public bool HasDuration { get; private set; }
        public static RepeatBehavior Forever { get { return new RepeatBehavior(double.PositiveInfinity); } }
    }

    public abstract class Timeline : DependencyObject
    {
        public Duration Duration { get; set; }
        public TimeSpan? BeginTime { get; set; } = TimeSpan.Zero;
        public bool AutoReverse { get; set; }
        public RepeatBehavior RepeatBehavior { get; set; }
        public FillBehavior FillBehavior { get; set; }
        public double SpeedRatio { get; set; } = 1;

        public event EventHandler Completed;

        internal void RaiseCompleted()
        {
            if (Completed != null) Completed(this, EventArgs.Empty);
        }

        /// <summary>Sets the animation's end value on its target.</summary>
        internal virtual void Finish(DependencyObject defaultTarget) { }

        #region Targets (Storyboard.Target... attached values)

        internal DependencyObject Target;
        internal string TargetName;
        internal PropertyPath TargetProperty;

        /// <summary>The root whose names Storyboard.TargetName is looked up in (set by the XAML loader).</summary>
        internal FrameworkElement Scope;

        internal DependencyObject ResolveTarget(DependencyObject fallback)
        {
            if (Target != null) return Target;
            if (TargetName != null && Scope != null) return Scope.FindName(TargetName) as DependencyObject ?? fallback;
            return fallback;
        }

        #endregion
    }

    public abstract class EasingFunctionBase : DependencyObject
    {
        public EasingMode EasingMode { get; set; }
        public double Ease(double normalizedTime) { return normalizedTime; }
    }

    public interface IEasingFunction
    {
        double Ease(double normalizedTime);
    }

    public class ExponentialEase : EasingFunctionBase, IEasingFunction { public double Exponent { get; set; } = 2; }
    public class CubicEase : EasingFunctionBase, IEasingFunction { }
    public class QuadraticEase : EasingFunctionBase, IEasingFunction { }
    public class SineEase : EasingFunctionBase, IEasingFunction { }
    public class BackEase : EasingFunctionBase, IEasingFunction { public double Amplitude { get; set; } = 1; }

    public class DoubleAnimation : Timeline
    {
        public double? From { get; set; }
        public double? To { get; set; }
        public double? By { get; set; }
        public IEasingFunction EasingFunction { get; set; }

        internal override void Finish(DependencyObject defaultTarget)
        {
            double? end = To ?? (By.HasValue && From.HasValue ? From + By : From);
            if (end.HasValue) Storyboard.SetPathValue(ResolveTarget(defaultTarget), TargetProperty, end.Value);
        }
    }

    public class ColorAnimation : Timeline
    {
        public Color? From { get; set; }
        public Color? To { get; set; }

        internal override void Finish(DependencyObject defaultTarget)
        {
            if (To.HasValue) Storyboard.SetPathValue(ResolveTarget(defaultTarget), TargetProperty, To.Value);
        }
    }

    public class PointAnimation : Timeline
    {
        public Point? From { get; set; }
        public Point? To { get; set; }
    }

    public abstract class DoubleKeyFrame : DependencyObject
    {
        public double Value { get; set; }
        public KeyTime KeyTime { get; set; }
    }

    public class LinearDoubleKeyFrame : DoubleKeyFrame { }
    public class DiscreteDoubleKeyFrame : DoubleKeyFrame { }
    public class EasingDoubleKeyFrame : DoubleKeyFrame { public IEasingFunction EasingFunction { get; set; } }

    public struct KeyTime
    {
        public TimeSpan TimeSpan { get; private set; }

        public static KeyTime FromTimeSpan(TimeSpan timeSpan) { return new KeyTime { TimeSpan = timeSpan }; }

        public static implicit operator KeyTime(TimeSpan timeSpan) { return FromTimeSpan(timeSpan); }
    }

    [ContentProperty("KeyFrames")]
    public class DoubleAnimationUsingKeyFrames : Timeline
    {
        public Collection<DoubleKeyFrame> KeyFrames { get; private set; } = new Collection<DoubleKeyFrame>();

        internal override void Finish(DependencyObject defaultTarget)
        {
            if (KeyFrames.Count > 0) Storyboard.SetPathValue(ResolveTarget(defaultTarget), TargetProperty, KeyFrames[KeyFrames.Count - 1].Value);
        }
    }

    public class ObjectKeyFrame : DependencyObject
    {
        public object Value { get; set; }
        public KeyTime KeyTime { get; set; }
    }

    public class DiscreteObjectKeyFrame : ObjectKeyFrame { }

    [ContentProperty("KeyFrames")]
    public class ObjectAnimationUsingKeyFrames : Timeline
    {
        public Collection<ObjectKeyFrame> KeyFrames { get; private set; } = new Collection<ObjectKeyFrame>();

        internal override void Finish(DependencyObject defaultTarget)
        {
            if (KeyFrames.Count > 0) Storyboard.SetPathValue(ResolveTarget(defaultTarget), TargetProperty, KeyFrames[KeyFrames.Count - 1].Value);
        }
    }

    [ContentProperty("Children")]
    public sealed class Storyboard : Timeline
    {
        private ClockState _state = ClockState.Stopped;

        public Collection<Timeline> Children { get; private set; } = new Collection<Timeline>();

        /// <summary>Runs to the end at once: each animation's end value is set, then Completed is
        /// raised on the UI thread.</summary>
        public void Begin()
        {
            _state = ClockState.Filling;
            foreach (var child in Children)
            {
                if (child.Scope == null) child.Scope = Scope;
                child.Finish(ResolveTarget(null));
                child.RaiseCompleted();
            }
            Deployment.Current.Dispatcher.BeginInvoke(new Action(RaiseCompleted));
        }

        public void Stop() { _state = ClockState.Stopped; }
        public void Pause() { }
        public void Resume() { }
        public void Seek(TimeSpan offset) { }
        public void SkipToFill() { }
        public ClockState GetCurrentState() { return _state; }

        public static void SetTarget(Timeline timeline, DependencyObject target) { timeline.Target = target; }
        public static void SetTargetName(Timeline element, string name) { element.TargetName = name; }
        public static string GetTargetName(Timeline element) { return element.TargetName; }
        public static void SetTargetProperty(Timeline element, PropertyPath path) { element.TargetProperty = path; }
        public static PropertyPath GetTargetProperty(Timeline element) { return element.TargetProperty; }

        /// <summary>Sets "(Owner.Property)" or "Property" or "(UIElement.RenderTransform).(CompositeTransform.TranslateY)" on the target.</summary>
        internal static void SetPathValue(DependencyObject target, PropertyPath path, object value)
        {
            if (target == null || path == null || string.IsNullOrEmpty(path.Path)) return;
            object owner = target;
            var parts = path.Path.Replace("(", "").Replace(")", "").Split('.');
            for (int i = 0; i < parts.Length && owner != null; i++)
            {
                var property = owner.GetType().GetProperty(parts[i], BindingFlags.Public | BindingFlags.Instance);
                if (property == null) continue;
                if (i < parts.Length - 1)
                {
                    owner = property.GetValue(owner, null);
                    continue;
                }
                try
                {
                    if (value is string && property.PropertyType.IsEnum) value = Enum.Parse(property.PropertyType, (string)value);
                    else if (value != null && !property.PropertyType.IsInstanceOfType(value)) value = Convert.ChangeType(value, property.PropertyType);
                    property.SetValue(owner, value, null);
                }
                catch (Exception) { }
            }
        }
    }
}
