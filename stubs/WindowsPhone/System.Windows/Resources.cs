// Stand-in for System.Windows.ResourceDictionary, Style/Setter, the templates (DataTemplate,
// ControlTemplate, ItemsPanelTemplate) and the visual state manager: resources are kept by key;
// styles and templates keep the XAML they were written as; LoadContent builds a template's
// elements from it; visual states are not run.
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Markup;
using System.Xml.Linq;

namespace System.Windows
{
    public class ResourceDictionary : DependencyObject, IDictionary<object, object>, IDictionary
    {
        private readonly Dictionary<object, object> _entries = new Dictionary<object, object>();
        private readonly Collection<ResourceDictionary> _merged = new Collection<ResourceDictionary>();

        /// <summary>Looked in when a key is in neither this dictionary nor its merged ones (the phone's theme).</summary>
        internal ResourceDictionary Fallback;

        public Collection<ResourceDictionary> MergedDictionaries { get { return _merged; } }
        public Uri Source { get; set; }

        /// <summary>The value kept under the key (here, in a merged dictionary, else in the theme), or null.</summary>
        public object this[object key]
        {
            get
            {
                object value;
                if (_entries.TryGetValue(key, out value)) return value;
                foreach (var merged in _merged.Reverse())
                {
                    if (merged.Contains(key)) return merged[key];
                }
                return Fallback != null ? Fallback[key] : null;
            }
            set { _entries[key] = value; }
        }

        public bool Contains(object key)
        {
            return _entries.ContainsKey(key) || _merged.Any(m => m.Contains(key)) || (Fallback != null && Fallback.Contains(key));
        }

        public void Add(object key, object value) { _entries.Add(key, value); }
        public bool Remove(object key) { return _entries.Remove(key); }
        public void Clear() { _entries.Clear(); }
        public int Count { get { return _entries.Count; } }
        public ICollection<object> Keys { get { return _entries.Keys; } }
        public ICollection<object> Values { get { return _entries.Values; } }
        public bool ContainsKey(object key) { return Contains(key); }
        public bool TryGetValue(object key, out object value) { value = this[key]; return Contains(key); }
        public bool IsReadOnly { get { return false; } }
        public IEnumerator<KeyValuePair<object, object>> GetEnumerator() { return _entries.GetEnumerator(); }

        void ICollection<KeyValuePair<object, object>>.Add(KeyValuePair<object, object> item) { _entries.Add(item.Key, item.Value); }
        bool ICollection<KeyValuePair<object, object>>.Contains(KeyValuePair<object, object> item) { return ((ICollection<KeyValuePair<object, object>>)_entries).Contains(item); }
        void ICollection<KeyValuePair<object, object>>.CopyTo(KeyValuePair<object, object>[] array, int index) { ((ICollection<KeyValuePair<object, object>>)_entries).CopyTo(array, index); }
        bool ICollection<KeyValuePair<object, object>>.Remove(KeyValuePair<object, object> item) { return _entries.Remove(item.Key); }
        IEnumerator IEnumerable.GetEnumerator() { return _entries.GetEnumerator(); }
        IDictionaryEnumerator IDictionary.GetEnumerator() { return _entries.GetEnumerator(); }
        void IDictionary.Remove(object key) { _entries.Remove(key); }
        bool IDictionary.IsFixedSize { get { return false; } }
        ICollection IDictionary.Keys { get { return _entries.Keys; } }
        ICollection IDictionary.Values { get { return _entries.Values; } }
        bool ICollection.IsSynchronized { get { return false; } }
        object ICollection.SyncRoot { get { return _entries; } }
        void ICollection.CopyTo(Array array, int index) { ((ICollection)_entries).CopyTo(array, index); }
    }

    public abstract class SetterBase : DependencyObject
    {
        public bool IsSealed { get { return false; } }
    }

    /// <summary>A property and value of a style, as written.</summary>
    public sealed class Setter : SetterBase
    {
        public Setter() { }

        public Setter(DependencyProperty property, object value)
        {
            Property = property;
            Value = value;
        }

        public DependencyProperty Property { get; set; }
        public object Value { get; set; }

        /// <summary>The property's name as the XAML wrote it.</summary>
        internal string PropertyName;
    }

    public sealed class SetterBaseCollection : Collection<SetterBase> { }

    /// <summary>A style: its setters are kept, not applied.</summary>
    [ContentProperty("Setters")]
    public sealed class Style : DependencyObject
    {
        public Style() { }

        public Style(Type targetType)
        {
            TargetType = targetType;
        }

        public Type TargetType { get; set; }
        public Style BasedOn { get; set; }
        public SetterBaseCollection Setters { get; private set; } = new SetterBaseCollection();
        public bool IsSealed { get { return false; } }

        public void Seal() { }
    }

    /// <summary>A template: the XAML it was written as, kept to be built when asked.</summary>
    public abstract class FrameworkTemplate : DependencyObject
    {
        /// <summary>The template's XAML element and the object whose names and handlers it uses.</summary>
        internal XElement Xaml;
        internal object Component;

        /// <summary>The template's content, as XAML text. Stand-in's own: for whoever shows the items.</summary>
        public string XamlText { get { return Xaml == null ? null : string.Concat(Xaml.Nodes().Select(n => n.ToString())); } }

        internal DependencyObject Build()
        {
            var content = Xaml == null ? null : Xaml.Elements().FirstOrDefault();
            return content == null ? null : XamlLoader.Build(content, Component) as DependencyObject;
        }
    }

    public class DataTemplate : FrameworkTemplate
    {
        public object DataType { get; set; }

        /// <summary>Builds the template's elements (bindings kept as written).</summary>
        public DependencyObject LoadContent()
        {
            return Build();
        }
    }

}

namespace System.Windows.Controls
{
    public sealed class ControlTemplate : FrameworkTemplate
    {
        public Type TargetType { get; set; }
    }

    public sealed class ItemsPanelTemplate : FrameworkTemplate
    {
    }
}

namespace System.Windows
{
    public sealed class VisualState : DependencyObject
    {
        public string Name { get; set; }
        public System.Windows.Media.Animation.Storyboard Storyboard { get; set; }
    }

    public sealed class VisualStateGroup : DependencyObject
    {
        public string Name { get; set; }
        public IList States { get; private set; } = new List<VisualState>();
        public VisualState CurrentState { get; internal set; }

        public event EventHandler<VisualStateChangedEventArgs> CurrentStateChanging;
        public event EventHandler<VisualStateChangedEventArgs> CurrentStateChanged;

        internal void Change(Controls.Control control, VisualState state)
        {
            var args = new VisualStateChangedEventArgs { Control = control, OldState = CurrentState, NewState = state };
            if (CurrentStateChanging != null) CurrentStateChanging(this, args);
            CurrentState = state;
            if (CurrentStateChanged != null) CurrentStateChanged(this, args);
        }
    }

    public sealed class VisualStateChangedEventArgs : EventArgs
    {
        public VisualState OldState { get; set; }
        public VisualState NewState { get; set; }
        public Controls.Control Control { get; set; }
    }

    /// <summary>Visual states: a state named in a group of the control's root element becomes current
    /// (its storyboard is not run: nothing is drawn).</summary>
    public class VisualStateManager : DependencyObject
    {
        private static readonly DependencyProperty VisualStateGroupsProperty = DependencyProperty.RegisterAttached("VisualStateGroups", typeof(IList), typeof(VisualStateManager), null);

        public static IList GetVisualStateGroups(FrameworkElement obj)
        {
            var groups = (IList)obj.GetValue(VisualStateGroupsProperty);
            if (groups == null)
            {
                groups = new List<VisualStateGroup>();
                obj.SetValue(VisualStateGroupsProperty, groups);
            }
            return groups;
        }

        public static bool GoToState(Controls.Control control, string stateName, bool useTransitions)
        {
            var root = control.ChildElements.OfType<FrameworkElement>().FirstOrDefault() ?? control;
            foreach (VisualStateGroup group in GetVisualStateGroups(root))
            {
                foreach (VisualState state in group.States)
                {
                    if (state.Name == stateName)
                    {
                        group.Change(control, state);
                        return true;
                    }
                }
            }
            return false;
        }
    }
}
