// Stand-in for System.Windows.Controls.Image, ScrollViewer, Primitives.Popup, DrawingSurface and
// System.Windows.Shapes: they hold their values and children; scrolling moves the offsets held;
// an opened popup's child joins the shown tree (Loaded), closing it leaves it (Unloaded).
using System.Collections.Generic;
using System.Linq;
using System.Windows.Markup;
using System.Windows.Media;

namespace System.Windows.Controls
{
    public sealed class Image : FrameworkElement
    {
        public static readonly DependencyProperty SourceProperty = DependencyProperty.Register("Source", typeof(ImageSource), typeof(Image), null);

        public ImageSource Source
        {
            get { return (ImageSource)GetValue(SourceProperty); }
            set { SetValue(SourceProperty, value); }
        }

        public Stretch Stretch { get; set; } = Stretch.Uniform;

        /// <summary>
        /// Neither event is raised: setting Source loads nothing, unlike Silverlight, which raises
        /// ImageOpened when the image loads and ImageFailed when it fails.
        /// </summary>
        public event EventHandler<RoutedEventArgs> ImageOpened;
        public event EventHandler<ExceptionRoutedEventArgs> ImageFailed;
    }

    public sealed class ScrollViewer : ContentControl
    {
        public double HorizontalOffset { get; private set; }
        public double VerticalOffset { get; private set; }
        public double ExtentHeight { get { return (Content as FrameworkElement) != null ? ((FrameworkElement)Content).ActualHeight : 0; } }
        public double ExtentWidth { get { return (Content as FrameworkElement) != null ? ((FrameworkElement)Content).ActualWidth : 0; } }
        public double ViewportHeight { get { return ActualHeight; } }
        public double ViewportWidth { get { return ActualWidth; } }
        public double ScrollableHeight { get { return Math.Max(0, ExtentHeight - ViewportHeight); } }
        public double ScrollableWidth { get { return Math.Max(0, ExtentWidth - ViewportWidth); } }
        public ScrollBarVisibility VerticalScrollBarVisibility { get; set; } = ScrollBarVisibility.Visible;
        public ScrollBarVisibility HorizontalScrollBarVisibility { get; set; } = ScrollBarVisibility.Disabled;
        public ManipulationMode ManipulationMode { get; set; }

        public void ScrollToVerticalOffset(double offset)
        {
            // Only the lower bound is kept: an offset past ScrollableHeight is held as given,
            // where Silverlight clamps it to ScrollableHeight.
            VerticalOffset = Math.Max(0, offset);
        }

        public void ScrollToHorizontalOffset(double offset)
        {
            HorizontalOffset = Math.Max(0, offset);
        }

        /// <summary>
        /// A fixed value and ignored setters: the attached values set on an element are not kept,
        /// unlike Silverlight, which stores them on the element.
        /// </summary>
        public static ScrollBarVisibility GetVerticalScrollBarVisibility(DependencyObject element) { return ScrollBarVisibility.Visible; }
        public static void SetVerticalScrollBarVisibility(DependencyObject element, ScrollBarVisibility value) { }
        public static void SetHorizontalScrollBarVisibility(DependencyObject element, ScrollBarVisibility value) { }
    }

    public enum ManipulationMode { Control = 0, System = 1 }

    /// <summary>A Direct3D drawing surface: nothing is drawn.</summary>
    public sealed class DrawingSurface : FrameworkElement
    {
        public void SetContentProvider(object contentProvider) { }
        public void SetManipulationHandler(object manipulationHandler) { }
    }
}

namespace System.Windows.Controls.Primitives
{
    [ContentProperty("Child")]
    public sealed class Popup : FrameworkElement
    {
        private UIElement _child;
        private bool _isOpen;

        public UIElement Child
        {
            get { return _child; }
            set
            {
                Disown(_child);
                _child = value;
                Adopt(value);
            }
        }

        public double HorizontalOffset { get; set; }
        public double VerticalOffset { get; set; }

        /// <summary>Opening shows the child (it is loaded); closing hides it.</summary>
        public bool IsOpen
        {
            get { return _isOpen; }
            set
            {
                if (_isOpen == value) return;
                _isOpen = value;
                lock (OpenPopups)
                {
                    if (value) OpenPopups.Add(this); else OpenPopups.Remove(this);
                }
                if (value)
                {
                    RaiseLoaded();
                    if (Opened != null) Opened(this, EventArgs.Empty);
                }
                else
                {
                    RaiseUnloaded();
                    if (Closed != null) Closed(this, EventArgs.Empty);
                }
            }
        }

        /// <summary>The popups open now, oldest first (VisualTreeHelper.GetOpenPopups).</summary>
        internal static readonly List<Popup> OpenPopups = new List<Popup>();

        public event EventHandler Opened;
        public event EventHandler Closed;

        internal override IEnumerable<DependencyObject> ChildElements
        {
            get { return _child != null ? new[] { (DependencyObject)_child } : Enumerable.Empty<DependencyObject>(); }
        }
    }
}

namespace System.Windows.Shapes
{
    public abstract class Shape : FrameworkElement
    {
        public Brush Fill { get; set; }
        public Brush Stroke { get; set; }
        public double StrokeThickness { get; set; } = 1;
        public Stretch Stretch { get; set; }
    }

    public sealed class Rectangle : Shape
    {
        public double RadiusX { get; set; }
        public double RadiusY { get; set; }
    }

    public sealed class Ellipse : Shape { }

    public sealed class Line : Shape
    {
        public double X1 { get; set; }
        public double Y1 { get; set; }
        public double X2 { get; set; }
        public double Y2 { get; set; }
    }

    public sealed class Path : Shape
    {
        public Geometry Data { get; set; }
    }
}
