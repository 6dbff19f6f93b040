// Stand-in for System.Windows.Controls.Control, ContentControl, UserControl and the element
// collections: controls hold their colours, fonts and content; Focus moves the focus and raises
// LostFocus/GotFocus on the UI thread after it returns, as Silverlight does; templates are kept,
// never applied.
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Media;

namespace System.Windows.Controls
{
    public enum Orientation { Vertical = 0, Horizontal = 1 }
    public enum ScrollBarVisibility { Disabled = 0, Auto = 1, Hidden = 2, Visible = 3 }
    public enum SelectionMode { Single = 0, Multiple = 1, Extended = 2 }
    public enum ClickMode { Release = 0, Press = 1, Hover = 2 }

    /// <summary>A collection whose UI elements belong to an owner element (their parent).</summary>
    public class PresentationFrameworkCollection<T> : Collection<T>
    {
        internal UIElement Owner;
        internal Action Changed;

        /// <summary>
        /// Any item is added, even one that already has a parent, whereas Silverlight throws
        /// InvalidOperationException for an element that is already the child of another element.
        /// </summary>
        protected override void InsertItem(int index, T item)
        {
            base.InsertItem(index, item);
            if (Owner != null) Owner.Adopt(item);
            if (Changed != null) Changed();
        }

        protected override void SetItem(int index, T item)
        {
            if (Owner != null) Owner.Disown(this[index]);
            base.SetItem(index, item);
            if (Owner != null) Owner.Adopt(item);
            if (Changed != null) Changed();
        }

        protected override void RemoveItem(int index)
        {
            T item = this[index];
            base.RemoveItem(index);
            if (Owner != null) Owner.Disown(item);
            if (Changed != null) Changed();
        }

        protected override void ClearItems()
        {
            var items = this.ToList();
            base.ClearItems();
            if (Owner != null) foreach (var item in items) Owner.Disown(item);
            if (Changed != null) Changed();
        }
    }

    public sealed class UIElementCollection : PresentationFrameworkCollection<UIElement>
    {
        internal UIElementCollection(UIElement owner) { Owner = owner; }
    }

    /// <summary>Moves the focus between controls.</summary>
    public static class FocusManager
    {
        private static UIElement _focused;

        public static object GetFocusedElement()
        {
            return _focused;
        }

        internal static bool Focus(UIElement element)
        {
            if (_focused == element) return true;
            var previous = _focused;
            _focused = element;
            Deployment.Current.Dispatcher.BeginInvoke(() =>
            {
                if (previous != null) previous.RaiseLostFocus();
                element.RaiseGotFocus();
            });
            return true;
        }
    }

    public class Control : FrameworkElement
    {
        public static readonly DependencyProperty IsEnabledProperty = DependencyProperty.Register("IsEnabled", typeof(bool), typeof(Control), new PropertyMetadata(true));
        public static readonly DependencyProperty ForegroundProperty = DependencyProperty.Register("Foreground", typeof(Brush), typeof(Control), null);
        public static readonly DependencyProperty BackgroundProperty = DependencyProperty.Register("Background", typeof(Brush), typeof(Control), null);
        public static readonly DependencyProperty FontSizeProperty = DependencyProperty.Register("FontSize", typeof(double), typeof(Control), new PropertyMetadata(20.0));

        public bool IsEnabled
        {
            get { return (bool)GetValue(IsEnabledProperty); }
            set { SetValue(IsEnabledProperty, value); }
        }

        public Brush Foreground
        {
            get { return (Brush)GetValue(ForegroundProperty); }
            set { SetValue(ForegroundProperty, value); }
        }

        public Brush Background
        {
            get { return (Brush)GetValue(BackgroundProperty); }
            set { SetValue(BackgroundProperty, value); }
        }

        public double FontSize
        {
            get { return (double)GetValue(FontSizeProperty); }
            set { SetValue(FontSizeProperty, value); }
        }

        /// <summary>
        /// These are plain properties here, while Silverlight backs each with a dependency property
        /// (BorderBrushProperty and so on), so here they raise no property change and cannot be set
        /// through SetValue or a binding.
        /// </summary>
        public Brush BorderBrush { get; set; }
        public Thickness BorderThickness { get; set; }
        public FontFamily FontFamily { get; set; }
        public FontWeight FontWeight { get; set; } = FontWeights.Normal;
        public FontStyle FontStyle { get; set; }
        public FontStretch FontStretch { get; set; }
        public Thickness Padding { get; set; }
        public HorizontalAlignment HorizontalContentAlignment { get; set; }
        public VerticalAlignment VerticalContentAlignment { get; set; }
        public bool IsTabStop { get; set; } = true;
        public int TabIndex { get; set; }
        public ControlTemplate Template { get; set; }
        public object DefaultStyleKey { get; set; }

        public event DependencyPropertyChangedEventHandler IsEnabledChanged;

        internal override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(e);
            if (e.Property == IsEnabledProperty && IsEnabledChanged != null) IsEnabledChanged(this, e);
        }

        /// <summary>
        /// Only IsEnabled is checked here; Silverlight's Focus also returns false for a control
        /// whose IsTabStop is false.
        /// </summary>
        public bool Focus()
        {
            return IsEnabled && FocusManager.Focus(this);
        }

        /// <summary>
        /// Always false here, whereas Silverlight builds the control's visual tree from Template
        /// and returns true when it has done so.
        /// </summary>
        public bool ApplyTemplate()
        {
            return false;
        }

        /// <summary>Templates are not applied: no part of one exists.</summary>
        protected DependencyObject GetTemplateChild(string childName)
        {
            return null;
        }

        internal override void OnTapCore(GestureEventArgs e) { OnTap(e); }
        internal override void OnMouseLeftButtonDownCore(MouseButtonEventArgs e) { OnMouseLeftButtonDown(e); }
        internal override void OnMouseLeftButtonUpCore(MouseButtonEventArgs e) { OnMouseLeftButtonUp(e); }
        internal override void OnKeyDownCore(KeyEventArgs e) { OnKeyDown(e); }
        internal override void OnKeyUpCore(KeyEventArgs e) { OnKeyUp(e); }
        internal override void OnGotFocusCore(RoutedEventArgs e) { OnGotFocus(e); }
        internal override void OnLostFocusCore(RoutedEventArgs e) { OnLostFocus(e); }

        protected virtual void OnTap(GestureEventArgs e) { }
        protected virtual void OnMouseLeftButtonDown(MouseButtonEventArgs e) { }
        protected virtual void OnMouseLeftButtonUp(MouseButtonEventArgs e) { }
        protected virtual void OnKeyDown(KeyEventArgs e) { }
        protected virtual void OnKeyUp(KeyEventArgs e) { }
        protected virtual void OnGotFocus(RoutedEventArgs e) { }
        protected virtual void OnLostFocus(RoutedEventArgs e) { }
        protected virtual void OnManipulationStarted(ManipulationStartedEventArgs e) { }
        protected virtual void OnManipulationDelta(ManipulationDeltaEventArgs e) { }
        protected virtual void OnManipulationCompleted(ManipulationCompletedEventArgs e) { }
    }

    [ContentProperty("Content")]
    public class ContentControl : Control
    {
        public static readonly DependencyProperty ContentProperty = DependencyProperty.Register("Content", typeof(object), typeof(ContentControl), null);

        public object Content
        {
            get { return GetValue(ContentProperty); }
            set { SetValue(ContentProperty, value); }
        }

        public DataTemplate ContentTemplate { get; set; }

        internal override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(e);
            if (e.Property == ContentProperty)
            {
                Disown(e.OldValue);
                Adopt(e.NewValue);
                OnContentChanged(e.OldValue, e.NewValue);
            }
        }

        protected virtual void OnContentChanged(object oldContent, object newContent) { }

        internal override IEnumerable<DependencyObject> ChildElements
        {
            get { return Content is UIElement ? new[] { (DependencyObject)Content } : Enumerable.Empty<DependencyObject>(); }
        }
    }

    [ContentProperty("Content")]
    public class UserControl : Control
    {
        public static readonly DependencyProperty ContentProperty = DependencyProperty.Register("Content", typeof(UIElement), typeof(UserControl), null);

        public UIElement Content
        {
            get { return (UIElement)GetValue(ContentProperty); }
            set { SetValue(ContentProperty, value); }
        }

        internal override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(e);
            if (e.Property == ContentProperty)
            {
                Disown(e.OldValue);
                Adopt(e.NewValue);
            }
        }

        internal override IEnumerable<DependencyObject> ChildElements
        {
            get { return Content != null ? new[] { (DependencyObject)Content } : Enumerable.Empty<DependencyObject>(); }
        }
    }

    public class ContentPresenter : FrameworkElement
    {
        public object Content { get; set; }
        public DataTemplate ContentTemplate { get; set; }
    }

    public class ItemsPresenter : FrameworkElement
    {
        /// <summary>The list whose template holds it: its items are the presenter's children.</summary>
        internal ItemsControl Owner;

        internal override IEnumerable<DependencyObject> ChildElements
        {
            get { return Owner != null ? Owner.ChildElementsOfItems : Enumerable.Empty<DependencyObject>(); }
        }
    }
}
