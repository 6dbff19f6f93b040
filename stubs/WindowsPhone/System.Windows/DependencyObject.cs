// Stand-in for System.Windows.DependencyObject and DependencyProperty: objects whose properties
// keep their values in a store, with defaults and change callbacks from their metadata, and the
// bindings set on them kept as written (the phone's binding engine is not run).
using System.Collections.Generic;
using System.Windows.Data;
using System.Windows.Threading;

namespace System.Windows
{
    public delegate void PropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e);

    public class PropertyMetadata
    {
        public PropertyMetadata(object defaultValue) : this(defaultValue, null) { }

        public PropertyMetadata(PropertyChangedCallback propertyChangedCallback) : this(null, propertyChangedCallback) { }

        public PropertyMetadata(object defaultValue, PropertyChangedCallback propertyChangedCallback)
        {
            DefaultValue = defaultValue;
            PropertyChangedCallback = propertyChangedCallback;
        }

        public object DefaultValue { get; private set; }

        public PropertyChangedCallback PropertyChangedCallback { get; private set; }
    }

    public struct DependencyPropertyChangedEventArgs
    {
        public DependencyPropertyChangedEventArgs(DependencyProperty property, object oldValue, object newValue)
        {
            Property = property;
            OldValue = oldValue;
            NewValue = newValue;
        }

        public DependencyProperty Property { get; }
        public object OldValue { get; }
        public object NewValue { get; }
    }

    public delegate void DependencyPropertyChangedEventHandler(object sender, DependencyPropertyChangedEventArgs e);

    public class DependencyProperty
    {
        public static readonly object UnsetValue = new object();

        private DependencyProperty(string name, Type propertyType, Type ownerType, PropertyMetadata metadata, bool attached)
        {
            Name = name;
            PropertyType = propertyType;
            OwnerType = ownerType;
            Metadata = metadata;
            IsAttached = attached;
        }

        /// <summary>The property's name, as bindings and the XAML loader name it.</summary>
        public string Name { get; private set; }
        public Type PropertyType { get; private set; }
        public Type OwnerType { get; private set; }
        internal PropertyMetadata Metadata { get; private set; }
        internal bool IsAttached { get; private set; }

        public static DependencyProperty Register(string name, Type propertyType, Type ownerType, PropertyMetadata typeMetadata)
        {
            return new DependencyProperty(name, propertyType, ownerType, typeMetadata, false);
        }

        public static DependencyProperty RegisterAttached(string name, Type propertyType, Type ownerType, PropertyMetadata defaultMetadata)
        {
            return new DependencyProperty(name, propertyType, ownerType, defaultMetadata, true);
        }

        public PropertyMetadata GetMetadata(Type forType)
        {
            return Metadata;
        }

        internal object DefaultValue
        {
            get
            {
                if (Metadata != null && Metadata.DefaultValue != null) return Metadata.DefaultValue;
                return PropertyType.IsValueType && Nullable.GetUnderlyingType(PropertyType) == null ? Activator.CreateInstance(PropertyType) : null;
            }
        }

        public override string ToString()
        {
            return OwnerType.Name + "." + Name;
        }
    }

    public abstract class DependencyObject
    {
        private readonly Dictionary<DependencyProperty, object> _values = new Dictionary<DependencyProperty, object>();
        private readonly Dictionary<string, BindingBase> _bindings = new Dictionary<string, BindingBase>();

        /// <summary>The UI thread's dispatcher: the phone has one UI thread.</summary>
        public Dispatcher Dispatcher { get { return Deployment.Current.Dispatcher; } }

        public bool CheckAccess()
        {
            return Dispatcher.CheckAccess();
        }

        public object GetValue(DependencyProperty dp)
        {
            object value;
            // Nothing checks the thread here or in SetValue, unlike the phone, where reading or
            // setting a dependency property off the UI thread throws UnauthorizedAccessException
            // for invalid cross-thread access.
            return _values.TryGetValue(dp, out value) ? value : dp.DefaultValue;
        }

        public object ReadLocalValue(DependencyProperty dp)
        {
            object value;
            return _values.TryGetValue(dp, out value) ? value : DependencyProperty.UnsetValue;
        }

        public void SetValue(DependencyProperty dp, object value)
        {
            object old = GetValue(dp);
            _values[dp] = value;
            if (!Equals(old, value))
            {
                var args = new DependencyPropertyChangedEventArgs(dp, old, value);
                OnPropertyChanged(args);
                if (dp.Metadata != null && dp.Metadata.PropertyChangedCallback != null)
                {
                    dp.Metadata.PropertyChangedCallback(this, args);
                }
            }
        }

        public void ClearValue(DependencyProperty dp)
        {
            if (_values.ContainsKey(dp))
            {
                object old = _values[dp];
                _values.Remove(dp);
                if (!Equals(old, dp.DefaultValue) && dp.Metadata != null && dp.Metadata.PropertyChangedCallback != null)
                {
                    dp.Metadata.PropertyChangedCallback(this, new DependencyPropertyChangedEventArgs(dp, old, dp.DefaultValue));
                }
            }
        }

        internal virtual void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
        }

        #region Bindings (kept as written)

        /// <summary>Keeps the binding for the named property; it is read by whoever shows the element.</summary>
        internal void KeepBinding(string propertyName, BindingBase binding)
        {
            if (binding == null) _bindings.Remove(propertyName);
            else _bindings[propertyName] = binding;
        }

        /// <summary>The bindings set on this object (from XAML or SetBinding), by property name.
        /// Stand-in's own: the phone shell reads them to show bound values.</summary>
        public IDictionary<string, BindingBase> Bindings { get { return _bindings; } }

        /// <summary>Markup extensions other than bindings ({StaticResource X}, {TemplateBinding X}...)
        /// as the XAML wrote them, by property name: kept, not evaluated.</summary>
        internal readonly Dictionary<string, string> WrittenValues = new Dictionary<string, string>();

        #endregion
    }
}
