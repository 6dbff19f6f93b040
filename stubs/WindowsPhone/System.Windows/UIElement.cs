// Stand-in for System.Windows.UIElement and the routed event arguments: an element of the page
// tree with its input events. Nothing is drawn or measured; taps and keys come from the shell
// (PerformTap, PerformKeyDown) and bubble up the tree like the phone's routed events.
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using System.Windows.Media;

namespace System.Windows
{
    public class RoutedEventArgs : EventArgs
    {
        public object OriginalSource { get; set; }
    }

    public delegate void RoutedEventHandler(object sender, RoutedEventArgs e);

    public class RoutedEvent
    {
        internal RoutedEvent(string name) { Name = name; }
        internal string Name { get; private set; }
    }

    public class SizeChangedEventArgs : RoutedEventArgs
    {
        public Size NewSize { get; set; }
        public Size PreviousSize { get; set; }
    }

    public delegate void SizeChangedEventHandler(object sender, SizeChangedEventArgs e);

    public class ExceptionRoutedEventArgs : RoutedEventArgs
    {
        public Exception ErrorException { get; set; }
    }

    public abstract class UIElement : DependencyObject
    {
        public static readonly DependencyProperty VisibilityProperty = DependencyProperty.Register("Visibility", typeof(Visibility), typeof(UIElement), null);
        public static readonly DependencyProperty OpacityProperty = DependencyProperty.Register("Opacity", typeof(double), typeof(UIElement), new PropertyMetadata(1.0));
        public static readonly DependencyProperty RenderTransformProperty = DependencyProperty.Register("RenderTransform", typeof(Transform), typeof(UIElement), null);

        public Visibility Visibility
        {
            get { return (Visibility)GetValue(VisibilityProperty); }
            set { SetValue(VisibilityProperty, value); }
        }

        public double Opacity
        {
            get { return (double)GetValue(OpacityProperty); }
            set { SetValue(OpacityProperty, value); }
        }

        public Transform RenderTransform
        {
            get { return (Transform)GetValue(RenderTransformProperty); }
            set { SetValue(RenderTransformProperty, value); }
        }

        public bool IsHitTestVisible { get; set; } = true;
        public Point RenderTransformOrigin { get; set; }
        public Geometry Clip { get; set; }
        public Projection Projection { get; set; }
        public CacheMode CacheMode { get; set; }
        public Brush OpacityMask { get; set; }
        public bool UseLayoutRounding { get; set; } = true;
        public Size RenderSize { get { return new Size(ActualWidthCore, ActualHeightCore); } }
        /// <summary>
        /// DesiredSize here is just RenderSize, that is Width and Height or zero, not the result of
        /// a measure pass as on the platform.
        /// </summary>
        public Size DesiredSize { get { return RenderSize; } }

        internal virtual double ActualWidthCore { get { return 0; } }
        internal virtual double ActualHeightCore { get { return 0; } }

        #region Tree

        /// <summary>The element holding this one (panel, content control, border, popup...).</summary>
        internal DependencyObject ParentElement { get; set; }

        /// <summary>The elements this one holds, in order.</summary>
        internal virtual IEnumerable<DependencyObject> ChildElements { get { return Enumerable.Empty<DependencyObject>(); } }

        internal void Adopt(object child)
        {
            var element = child as UIElement;
            if (element != null)
            {
                element.ParentElement = this;
                if (IsLoadedCore && !element.SuppressLoaded) element.RaiseLoaded();
            }
        }

        internal void Disown(object child)
        {
            var element = child as UIElement;
            if (element != null && element.ParentElement == this)
            {
                element.ParentElement = null;
                if (element.IsLoadedCore) element.RaiseUnloaded();
            }
        }

        internal bool IsLoadedCore { get; private set; }

        /// <summary>Set while a page is being navigated to: it is loaded after its OnNavigatedTo.</summary>
        internal bool SuppressLoaded { get; set; }

        /// <summary>Raises Loaded on this element and everything it holds (the element joined a shown tree).</summary>
        internal void RaiseLoaded()
        {
            if (IsLoadedCore) return;
            IsLoadedCore = true;
            foreach (var child in ChildElements.OfType<UIElement>().Where(c => !c.SuppressLoaded).ToList()) child.RaiseLoaded();
            OnLoadedCore();
        }

        internal void RaiseUnloaded()
        {
            if (!IsLoadedCore) return;
            IsLoadedCore = false;
            foreach (var child in ChildElements.OfType<UIElement>().ToList()) child.RaiseUnloaded();
            OnUnloadedCore();
        }

        internal virtual void OnLoadedCore() { }
        internal virtual void OnUnloadedCore() { }

        #endregion

        #region Events

        public event EventHandler<GestureEventArgs> Tap;
        public event EventHandler<GestureEventArgs> DoubleTap;
        public event EventHandler<GestureEventArgs> Hold;
        public event MouseButtonEventHandler MouseLeftButtonDown;
        public event MouseButtonEventHandler MouseLeftButtonUp;
        public event MouseEventHandler MouseMove;
        public event MouseEventHandler MouseEnter;
        public event MouseEventHandler MouseLeave;
        public event MouseEventHandler LostMouseCapture;
        public event KeyEventHandler KeyDown;
        public event KeyEventHandler KeyUp;
        public event RoutedEventHandler GotFocus;
        public event RoutedEventHandler LostFocus;
        public event EventHandler<ManipulationStartedEventArgs> ManipulationStarted;
        public event EventHandler<ManipulationDeltaEventArgs> ManipulationDelta;
        public event EventHandler<ManipulationCompletedEventArgs> ManipulationCompleted;

        /// <summary>The user taps this element: MouseLeftButtonDown, MouseLeftButtonUp and Tap bubble
        /// from it up the tree until handled. Stand-in's own: called by the phone shell.</summary>
        public void PerformTap()
        {
            var down = new MouseButtonEventArgs { OriginalSource = this };
            for (var e = this; e != null && !down.Handled; e = e.ParentElement as UIElement)
            {
                e.OnMouseLeftButtonDownCore(down);
                if (e.MouseLeftButtonDown != null) e.MouseLeftButtonDown(e, down);
            }
            var up = new MouseButtonEventArgs { OriginalSource = this };
            for (var e = this; e != null && !up.Handled; e = e.ParentElement as UIElement)
            {
                e.OnMouseLeftButtonUpCore(up);
                if (e.MouseLeftButtonUp != null) e.MouseLeftButtonUp(e, up);
            }
            var tap = new GestureEventArgs { OriginalSource = this };
            for (var e = this; e != null && !tap.Handled; e = e.ParentElement as UIElement)
            {
                e.OnTapCore(tap);
                if (e.Tap != null) e.Tap(e, tap);
            }
        }

        /// <summary>The user holds this element. Stand-in's own: called by the phone shell.</summary>
        public void PerformHold()
        {
            var hold = new GestureEventArgs { OriginalSource = this };
            for (var e = this; e != null && !hold.Handled; e = e.ParentElement as UIElement)
            {
                if (e.Hold != null) e.Hold(e, hold);
            }
        }

        /// <summary>A key goes down and up on this element (it bubbles up the tree). Stand-in's own.</summary>
        public void PerformKey(Key key)
        {
            var down = new KeyEventArgs(key) { OriginalSource = this };
            for (var e = this; e != null && !down.Handled; e = e.ParentElement as UIElement)
            {
                e.OnKeyDownCore(down);
                if (e.KeyDown != null) e.KeyDown(e, down);
            }
            var up = new KeyEventArgs(key) { OriginalSource = this };
            for (var e = this; e != null && !up.Handled; e = e.ParentElement as UIElement)
            {
                e.OnKeyUpCore(up);
                if (e.KeyUp != null) e.KeyUp(e, up);
            }
        }

        internal virtual void OnTapCore(GestureEventArgs e) { }
        internal virtual void OnMouseLeftButtonDownCore(MouseButtonEventArgs e) { }
        internal virtual void OnMouseLeftButtonUpCore(MouseButtonEventArgs e) { }
        internal virtual void OnKeyDownCore(KeyEventArgs e) { }
        internal virtual void OnKeyUpCore(KeyEventArgs e) { }

        /// <summary>
        /// In this stub GotFocus reaches only this element, but on the platform it is a routed
        /// event that bubbles to the ancestors.
        /// </summary>
        internal void RaiseGotFocus()
        {
            var e = new RoutedEventArgs { OriginalSource = this };
            OnGotFocusCore(e);
            if (GotFocus != null) GotFocus(this, e);
        }

        internal void RaiseLostFocus()
        {
            var e = new RoutedEventArgs { OriginalSource = this };
            OnLostFocusCore(e);
            if (LostFocus != null) LostFocus(this, e);
        }

        internal virtual void OnGotFocusCore(RoutedEventArgs e) { }
        internal virtual void OnLostFocusCore(RoutedEventArgs e) { }

        /// <summary>A touch on this element starts (started) or ends: ManipulationStarted or ManipulationCompleted
        /// bubbles up the tree until handled. Stand-in's own: called by the phone shell.</summary>
        public void PerformManipulation(bool started)
        {
            var begun = new ManipulationStartedEventArgs { OriginalSource = this, ManipulationContainer = this };
            var ended = new ManipulationCompletedEventArgs { OriginalSource = this, ManipulationContainer = this };
            for (var e = this; e != null && !begun.Handled && !ended.Handled; e = e.ParentElement as UIElement)
            {
                if (started && e.ManipulationStarted != null) e.ManipulationStarted(e, begun);
                if (!started && e.ManipulationCompleted != null) e.ManipulationCompleted(e, ended);
            }
        }

        /// <summary>
        /// DoubleTap is raised only on this element here, unlike Tap, which bubbles; on the
        /// platform DoubleTap is routed up the tree as well.
        /// </summary>
        internal void RaiseDoubleTap(GestureEventArgs e)
        {
            if (DoubleTap != null) DoubleTap(this, e);
        }

        #endregion

        #region Layout (nothing is laid out)

        /// <summary>
        /// These layout calls do nothing in this stub, so sizes never change through them.
        /// </summary>
        public void UpdateLayout() { }
        public void InvalidateMeasure() { }
        public void InvalidateArrange() { }
        public void Measure(Size availableSize) { }
        public void Arrange(Rect finalRect) { }
        /// <summary>
        /// In this stub CaptureMouse always reports success and captures nothing, while the
        /// platform can refuse capture and return false.
        /// </summary>
        public bool CaptureMouse() { return true; }
        public void ReleaseMouseCapture() { }

        /// <summary>
        /// The visual argument is ignored and a new MatrixTransform comes back. On the platform the
        /// result maps this element's coordinates to those of the given visual.
        /// </summary>
        public GeneralTransform TransformToVisual(UIElement visual)
        {
            return new MatrixTransform();
        }

        #endregion
    }
}
