// Stand-in for System.Windows.FrameworkElement: an element with a name, a data context (inherited
// from its parent), resources, a style, sizes and margins (values only), Loaded/Unloaded, FindName
// over the name scope the XAML loader filled, and the bindings set on it kept as written.
using System.Collections.Generic;
using System.Linq;
using System.Windows.Data;

namespace System.Windows
{
    public abstract class FrameworkElement : UIElement
    {
        public static readonly DependencyProperty DataContextProperty = DependencyProperty.Register("DataContext", typeof(object), typeof(FrameworkElement), null);
        public static readonly DependencyProperty NameProperty = DependencyProperty.Register("Name", typeof(string), typeof(FrameworkElement), new PropertyMetadata(string.Empty));
        public static readonly DependencyProperty TagProperty = DependencyProperty.Register("Tag", typeof(object), typeof(FrameworkElement), null);
        public static readonly DependencyProperty WidthProperty = DependencyProperty.Register("Width", typeof(double), typeof(FrameworkElement), new PropertyMetadata(double.NaN));
        public static readonly DependencyProperty HeightProperty = DependencyProperty.Register("Height", typeof(double), typeof(FrameworkElement), new PropertyMetadata(double.NaN));
        public static readonly DependencyProperty MarginProperty = DependencyProperty.Register("Margin", typeof(Thickness), typeof(FrameworkElement), null);
        public static readonly DependencyProperty StyleProperty = DependencyProperty.Register("Style", typeof(Style), typeof(FrameworkElement), null);
        public static readonly DependencyProperty HorizontalAlignmentProperty = DependencyProperty.Register("HorizontalAlignment", typeof(HorizontalAlignment), typeof(FrameworkElement), new PropertyMetadata(HorizontalAlignment.Stretch));
        public static readonly DependencyProperty VerticalAlignmentProperty = DependencyProperty.Register("VerticalAlignment", typeof(VerticalAlignment), typeof(FrameworkElement), new PropertyMetadata(VerticalAlignment.Stretch));

        private ResourceDictionary _resources;

        public string Name
        {
            get { return (string)GetValue(NameProperty); }
            set { SetValue(NameProperty, value); }
        }

        public object Tag
        {
            get { return GetValue(TagProperty); }
            set { SetValue(TagProperty, value); }
        }

        /// <summary>The element's own data context, else its parent's.</summary>
        public object DataContext
        {
            get
            {
                object own = ReadLocalValue(DataContextProperty);
                if (own != DependencyProperty.UnsetValue) return own;
                var parent = ParentElement as FrameworkElement;
                return parent != null ? parent.DataContext : null;
            }
            set { SetValue(DataContextProperty, value); }
        }

        public ResourceDictionary Resources
        {
            get { return _resources ?? (_resources = new ResourceDictionary()); }
            set { _resources = value; }
        }

        public Style Style
        {
            get { return (Style)GetValue(StyleProperty); }
            set { SetValue(StyleProperty, value); }
        }

        public double Width
        {
            get { return (double)GetValue(WidthProperty); }
            set { SetValue(WidthProperty, value); }
        }

        public double Height
        {
            get { return (double)GetValue(HeightProperty); }
            set { SetValue(HeightProperty, value); }
        }

        /// <summary>
        /// MinWidth, MinHeight, MaxWidth and MaxHeight are only stored in this stub and never clamp
        /// the size. With Width 500 and MaxWidth 300, ActualWidth stays 500, where the platform's
        /// layout would give 300.
        /// </summary>
        public double MinWidth { get; set; }
        public double MinHeight { get; set; }
        public double MaxWidth { get; set; } = double.PositiveInfinity;
        public double MaxHeight { get; set; } = double.PositiveInfinity;

        /// <summary>Nothing is laid out: the actual size is the size set, else nothing.</summary>
        public double ActualWidth { get { return ActualWidthCore; } }
        public double ActualHeight { get { return ActualHeightCore; } }

        internal override double ActualWidthCore { get { return double.IsNaN(Width) ? 0 : Width; } }
        internal override double ActualHeightCore { get { return double.IsNaN(Height) ? 0 : Height; } }

        public Thickness Margin
        {
            get { return (Thickness)GetValue(MarginProperty); }
            set { SetValue(MarginProperty, value); }
        }

        public HorizontalAlignment HorizontalAlignment
        {
            get { return (HorizontalAlignment)GetValue(HorizontalAlignmentProperty); }
            set { SetValue(HorizontalAlignmentProperty, value); }
        }

        public VerticalAlignment VerticalAlignment
        {
            get { return (VerticalAlignment)GetValue(VerticalAlignmentProperty); }
            set { SetValue(VerticalAlignmentProperty, value); }
        }

        public FlowDirection FlowDirection { get; set; }
        public System.Windows.Markup.XmlLanguage Language { get; set; }
        public System.Windows.Input.Cursor Cursor { get; set; }

        public DependencyObject Parent { get { return ParentElement; } }

        /// <summary>
        /// LayoutUpdated is never raised in this stub, since no layout pass runs; on the phone it
        /// follows each layout pass.
        /// </summary>
        public event RoutedEventHandler Loaded;
        public event RoutedEventHandler Unloaded;
        public event SizeChangedEventHandler SizeChanged;
        public event EventHandler LayoutUpdated;

        private bool _isLaidOut;

        /// <summary>Loaded; the first time, the layout pass that gives the element its size follows
        /// (SizeChanged once, with the size it holds).</summary>
        internal override void OnLoadedCore()
        {
            if (Loaded != null) Loaded(this, new RoutedEventArgs { OriginalSource = this });
            if (!_isLaidOut)
            {
                _isLaidOut = true;
                if (SizeChanged != null) SizeChanged(this, new SizeChangedEventArgs { OriginalSource = this, NewSize = RenderSize });
            }
        }

        internal override void OnUnloadedCore()
        {
            if (Unloaded != null) Unloaded(this, new RoutedEventArgs { OriginalSource = this });
        }

        internal override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            if ((e.Property == WidthProperty || e.Property == HeightProperty) && SizeChanged != null)
            {
                // In this stub SizeChanged fires at once on each Width or Height set, and
                // PreviousSize is left empty. On the platform it comes after the layout pass and
                // carries the previous size.
                SizeChanged(this, new SizeChangedEventArgs { OriginalSource = this, NewSize = RenderSize });
            }
        }

        public virtual void OnApplyTemplate() { }

        #region Names

        /// <summary>The names registered by the XAML loader when this element is the root it loaded.</summary>
        internal Dictionary<string, object> NameScope;

        /// <summary>The root whose name scope holds this element's name.</summary>
        internal FrameworkElement NameScopeOwner;

        /// <summary>
        /// If the name scope lacks the name, this stub also searches the tree below the scope root
        /// by Name. The platform's FindName looks only in the name scope and returns null
        /// otherwise.
        /// </summary>
        public object FindName(string name)
        {
            if (string.IsNullOrEmpty(name)) return null;
            FrameworkElement scope = this;
            while (scope != null && scope.NameScope == null)
            {
                scope = scope.NameScopeOwner ?? scope.ParentElement as FrameworkElement;
            }
            object found;
            if (scope != null && scope.NameScope.TryGetValue(name, out found)) return found;
            return FindInTree(scope ?? this, name);
        }

        private static object FindInTree(DependencyObject root, string name)
        {
            var element = root as FrameworkElement;
            if (element != null && element.Name == name) return element;
            var ui = root as UIElement;
            if (ui == null) return null;
            foreach (var child in ui.ChildElements)
            {
                var found = FindInTree(child, name);
                if (found != null) return found;
            }
            return null;
        }

        #endregion

        #region Bindings

        public BindingExpression SetBinding(DependencyProperty dp, Binding binding)
        {
            KeepBinding(dp.Name, binding);
            return new BindingExpression(binding, this);
        }

        public BindingExpression GetBindingExpression(DependencyProperty dp)
        {
            BindingBase binding;
            return Bindings.TryGetValue(dp.Name, out binding) && binding is Binding ? new BindingExpression((Binding)binding, this) : null;
        }

        #endregion
    }
}

namespace System.Windows.Markup
{
    public class XmlLanguage
    {
        private XmlLanguage(string ietfLanguageTag) { IetfLanguageTag = ietfLanguageTag; }

        public string IetfLanguageTag { get; private set; }

        public static XmlLanguage GetLanguage(string ietfLanguageTag)
        {
            return new XmlLanguage(ietfLanguageTag);
        }
    }

    /// <summary>Names the property that a XAML element's children go into.</summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = true)]
    public sealed class ContentPropertyAttribute : Attribute
    {
        public ContentPropertyAttribute(string name) { Name = name; }
        public string Name { get; private set; }
    }
}

namespace System.Windows.Input
{
    public sealed class Cursor
    {
    }

    public static class Cursors
    {
        public static Cursor Arrow { get { return new Cursor(); } }
        public static Cursor Hand { get { return new Cursor(); } }
    }
}
