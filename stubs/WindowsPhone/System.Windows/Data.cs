// Stand-in for System.Windows.Data (Binding, BindingExpression, IValueConverter) and
// System.Windows.PropertyPath: bindings are kept on their elements as written; a path is read from
// or written to its source only when asked (UpdateSource, or the shell reading a bound value).
using System.Globalization;
using System.Reflection;

namespace System.Windows
{
    public sealed class PropertyPath
    {
        public PropertyPath(string path, params object[] pathParameters)
        {
            Path = path;
        }

        public string Path { get; private set; }
    }
}

namespace System.Windows.Data
{
    public enum BindingMode { OneWay = 1, OneTime = 2, TwoWay = 3 }
    public enum UpdateSourceTrigger { Default = 0, PropertyChanged = 1, Explicit = 3 }
    public enum RelativeSourceMode { TemplatedParent = 1, Self = 2 }

    public interface IValueConverter
    {
        object Convert(object value, Type targetType, object parameter, CultureInfo culture);
        object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture);
    }

    public class RelativeSource
    {
        public RelativeSource() { }
        public RelativeSource(RelativeSourceMode mode) { Mode = mode; }
        public RelativeSourceMode Mode { get; set; }
    }

    public abstract class BindingBase
    {
        public object FallbackValue { get; set; }
        public object TargetNullValue { get; set; }
        public string StringFormat { get; set; }
    }

    public class Binding : BindingBase
    {
        public Binding() { }

        public Binding(string path)
        {
            Path = new PropertyPath(path);
        }

        public PropertyPath Path { get; set; }
        public BindingMode Mode { get; set; } = BindingMode.OneWay;
        public object Source { get; set; }
        public string ElementName { get; set; }
        public RelativeSource RelativeSource { get; set; }
        public IValueConverter Converter { get; set; }
        public object ConverterParameter { get; set; }
        public CultureInfo ConverterCulture { get; set; }
        public UpdateSourceTrigger UpdateSourceTrigger { get; set; }
        public bool NotifyOnValidationError { get; set; }
        public bool ValidatesOnExceptions { get; set; }

        /// <summary>Reads the path ("A.B.C", or "" for the source itself) from the given source.</summary>
        internal static object ReadPath(object source, string path)
        {
            if (string.IsNullOrEmpty(path) || path == ".") return source;
            // Only dot-separated public instance property names are followed, so indexers such as
            // "Items[0]" and attached properties such as "(Grid.Row)" give null here, unlike
            // Silverlight bindings, which resolve both.
            foreach (var part in path.Split('.'))
            {
                if (source == null) return null;
                var property = source.GetType().GetProperty(part, BindingFlags.Public | BindingFlags.Instance);
                if (property == null) return null;
                source = property.GetValue(source, null);
            }
            return source;
        }
    }

    public class BindingExpression
    {
        private readonly DependencyObject _target;

        internal BindingExpression(Binding binding, DependencyObject target)
        {
            ParentBinding = binding;
            _target = target;
        }

        public Binding ParentBinding { get; private set; }

        public object DataItem
        {
            get
            {
                if (ParentBinding.Source != null) return ParentBinding.Source;
                var element = _target as FrameworkElement;
                return element != null ? element.DataContext : null;
            }
        }

        /// <summary>Writes the target property's value to the bound path of the source.</summary>
        public void UpdateSource()
        {
            var path = ParentBinding.Path != null ? ParentBinding.Path.Path : null;
            if (string.IsNullOrEmpty(path)) return;
            int dot = path.LastIndexOf('.');
            object owner = Binding.ReadPath(DataItem, dot < 0 ? null : path.Substring(0, dot));
            if (owner == null) return;
            var sourceProperty = owner.GetType().GetProperty(path.Substring(dot + 1), BindingFlags.Public | BindingFlags.Instance);
            var targetName = ParentBindingTargetName();
            var targetProperty = targetName == null ? null : _target.GetType().GetProperty(targetName, BindingFlags.Public | BindingFlags.Instance);
            if (sourceProperty == null || !sourceProperty.CanWrite || targetProperty == null) return;
            object value = targetProperty.GetValue(_target, null);
            if (ParentBinding.Converter != null)
            {
                // CultureInfo.CurrentCulture is passed even when ConverterCulture is set, and
                // nothing is validated or converted to the source type, unlike Silverlight, which
                // passes ConverterCulture when it is given.
                value = ParentBinding.Converter.ConvertBack(value, sourceProperty.PropertyType, ParentBinding.ConverterParameter, CultureInfo.CurrentCulture);
            }
            sourceProperty.SetValue(owner, value, null);
        }

        private string ParentBindingTargetName()
        {
            foreach (var pair in _target.Bindings)
            {
                if (pair.Value == ParentBinding) return pair.Key;
            }
            return null;
        }
    }
}
