// Stand-in for System.Windows.Controls.ItemsControl, Selector, ListBox and ListBoxItem: the items
// are those added or those of ItemsSource (followed while it changes); the item template is kept
// for whoever shows the items; selecting (SelectedIndex/SelectedItem, or a tap on an item) raises SelectionChanged.
// A ListBox's template holds a ScrollViewer around its items, as the phone's does.
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Windows.Controls.Primitives;
using System.Windows.Markup;

namespace System.Windows.Controls
{
    public class SelectionChangedEventArgs : RoutedEventArgs
    {
        public SelectionChangedEventArgs(IList removedItems, IList addedItems)
        {
            RemovedItems = removedItems;
            AddedItems = addedItems;
        }

        public IList AddedItems { get; private set; }
        public IList RemovedItems { get; private set; }
    }

    public delegate void SelectionChangedEventHandler(object sender, SelectionChangedEventArgs e);

    public sealed class ItemCollection : PresentationFrameworkCollection<object>
    {
    }

    [ContentProperty("Items")]
    public class ItemsControl : Control
    {
        public static readonly DependencyProperty ItemsSourceProperty = DependencyProperty.Register("ItemsSource", typeof(IEnumerable), typeof(ItemsControl), null);

        private readonly ItemCollection _items = new ItemCollection();
        private bool _mirroring;

        public ItemsControl()
        {
            _items.Owner = this;
            _items.Changed = () => { if (!_mirroring) OnItemsChanged(); };
        }

        public ItemCollection Items { get { return _items; } }

        /// <summary>The item containers (ListBoxItem, PivotItem...): an item that is one is its own container.</summary>
        public ItemContainerGenerator ItemContainerGenerator { get { return _generator ?? (_generator = new ItemContainerGenerator(this)); } }

        private ItemContainerGenerator _generator;

        /// <summary>The container kind this control wraps its data items in (null: none).</summary>
        internal virtual ContentControl NewContainer() { return null; }

        /// <summary>The items come from this collection; a collection that notifies changes is followed.</summary>
        public IEnumerable ItemsSource
        {
            get { return (IEnumerable)GetValue(ItemsSourceProperty); }
            set { SetValue(ItemsSourceProperty, value); }
        }

        public DataTemplate ItemTemplate { get; set; }
        public ItemsPanelTemplate ItemsPanel { get; set; }
        /// <summary>
        /// Containers made by ItemContainerGenerator get neither this nor ItemContainerStyle,
        /// unlike Silverlight, which shows the named member of each item and styles each container.
        /// </summary>
        public string DisplayMemberPath { get; set; }
        public Style ItemContainerStyle { get; set; }

        internal override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(e);
            if (e.Property != ItemsSourceProperty) return;
            var oldNotifier = e.OldValue as INotifyCollectionChanged;
            if (oldNotifier != null) oldNotifier.CollectionChanged -= OnSourceChanged;
            var newNotifier = e.NewValue as INotifyCollectionChanged;
            if (newNotifier != null) newNotifier.CollectionChanged += OnSourceChanged;
            Mirror();
            if (e.NewValue != null) FollowBoundSource();
        }

        private void OnSourceChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            Mirror();
        }

        private void Mirror()
        {
            _mirroring = true;
            try
            {
                // Each change of the source clears and refills Items, and nothing here stops Items
                // being changed by hand while ItemsSource is set, unlike Silverlight, which throws
                // InvalidOperationException for that.
                _items.Clear();
                if (ItemsSource != null) foreach (var item in ItemsSource.Cast<object>().ToList()) _items.Add(item);
            }
            finally
            {
                _mirroring = false;
            }
            OnItemsChanged();
        }

        internal virtual void OnItemsChanged()
        {
            OnItemsChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
        }

        /// <summary>A list selected in code while its ItemsSource is a binding not set: the binding is
        /// applied once, from the data context (as the phone had done when the page was laid out).</summary>
        internal void RealizeBoundItems()
        {
            System.Windows.Data.BindingBase written;
            var binding = ItemsSource == null && _items.Count == 0 && Bindings.TryGetValue("ItemsSource", out written) ? written as System.Windows.Data.Binding : null;
            if (binding == null) return;
            object value = binding.Source ?? DataContext;
            if (binding.Path != null && !string.IsNullOrEmpty(binding.Path.Path))
            {
                foreach (var name in binding.Path.Path.Split('.'))
                {
                    var property = value == null ? null : value.GetType().GetProperty(name);
                    value = property == null ? null : property.GetValue(value, null);
                }
            }
            if (value is IEnumerable) ItemsSource = (IEnumerable)value;
        }

        private System.ComponentModel.INotifyPropertyChanged _boundSource;

        /// <summary>Once the bound items are shown, the binding is followed: when its source says the
        /// bound property changed, the items are read again.</summary>
        private void FollowBoundSource()
        {
            System.Windows.Data.BindingBase written;
            var binding = Bindings.TryGetValue("ItemsSource", out written) ? written as System.Windows.Data.Binding : null;
            var source = binding == null ? null : (binding.Source ?? DataContext) as System.ComponentModel.INotifyPropertyChanged;
            if (source == _boundSource) return;
            if (_boundSource != null) _boundSource.PropertyChanged -= OnBoundSourceChanged;
            _boundSource = source;
            if (_boundSource != null) _boundSource.PropertyChanged += OnBoundSourceChanged;
        }

        private void OnBoundSourceChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            var binding = Bindings["ItemsSource"] as System.Windows.Data.Binding;
            string path = binding == null || binding.Path == null || binding.Path.Path == null ? "" : binding.Path.Path;
            if (!string.IsNullOrEmpty(e.PropertyName) && e.PropertyName != path.Split('.')[0]) return;
            object value = binding.Source ?? DataContext;
            foreach (var name in path.Split(new[] { '.' }, StringSplitOptions.RemoveEmptyEntries))
            {
                var property = value == null ? null : value.GetType().GetProperty(name);
                value = property == null ? null : property.GetValue(value, null);
            }
            if (value != ItemsSource) ItemsSource = value as IEnumerable;
        }

        protected virtual void OnItemsChanged(NotifyCollectionChangedEventArgs e) { }

        internal override IEnumerable<DependencyObject> ChildElements { get { return ChildElementsOfItems; } }

        internal IEnumerable<DependencyObject> ChildElementsOfItems { get { return _items.OfType<UIElement>(); } }
    }

    public sealed class ItemContainerGenerator
    {
        private readonly ItemsControl _owner;
        private readonly Dictionary<object, DependencyObject> _containers = new Dictionary<object, DependencyObject>();

        internal ItemContainerGenerator(ItemsControl owner)
        {
            _owner = owner;
        }

        public DependencyObject ContainerFromIndex(int index)
        {
            return index >= 0 && index < _owner.Items.Count ? ContainerFromItem(_owner.Items[index]) : null;
        }

        public DependencyObject ContainerFromItem(object item)
        {
            if (item == null || !_owner.Items.Contains(item)) return null;
            // A container is made the first time it is asked for and kept, even for an item never
            // shown; Silverlight's generator returns null until the item's container has been
            // generated.
            var container = _owner.NewContainer();
            if (item is UIElement && (container == null || container.GetType().IsInstanceOfType(item))) return (DependencyObject)item;
            DependencyObject made;
            if (!_containers.TryGetValue(item, out made) && container != null)
            {
                container.Content = item;
                container.DataContext = item;
                container.ContentTemplate = _owner.ItemTemplate;
                _containers[item] = made = container;
            }
            return made;
        }

        public int IndexFromContainer(DependencyObject container)
        {
            return _owner.Items.IndexOf(ItemFromContainer(container));
        }

        public object ItemFromContainer(DependencyObject container)
        {
            foreach (var pair in _containers)
            {
                if (pair.Value == container) return pair.Key;
            }
            return container;
        }
    }

    public class ListBoxItem : ContentControl
    {
        /// <summary>
        /// A plain property here: setting it selects nothing in the list, unlike Silverlight, where
        /// setting IsSelected on a ListBoxItem changes the ListBox's selection and raises
        /// SelectionChanged.
        /// </summary>
        public bool IsSelected { get; set; }
    }

    public class ListBox : Selector
    {
        private readonly ScrollViewer _scrollViewer;

        public ListBox()
        {
            _scrollViewer = new ScrollViewer { Content = new ItemsPresenter { Owner = this } };
            Adopt(_scrollViewer);
        }

        internal override ContentControl NewContainer() { return new ListBoxItem(); }

        /// <summary>The template's root: the ScrollViewer, whose ItemsPresenter holds the items.</summary>
        internal override IEnumerable<DependencyObject> ChildElements { get { return new[] { _scrollViewer }; } }

        public SelectionMode SelectionMode { get; set; }

        public IList SelectedItems
        {
            // SelectionMode is not read: this gives at most the one SelectedItem, in a new list on
            // each call, unlike Silverlight, whose SelectedItems holds every selected item in
            // Multiple or Extended mode.
            get { return SelectedItem != null ? new List<object> { SelectedItem } : new List<object>(); }
        }

        /// <summary>
        /// An empty body: nothing scrolls, unlike Silverlight, which scrolls the list until the
        /// item is in view.
        /// </summary>
        public void ScrollIntoView(object item) { }
    }
}

namespace System.Windows.Controls.Primitives
{
    public abstract class Selector : ItemsControl
    {
        private int _selectedIndex = -1;
        private object _selected;

        public int SelectedIndex
        {
            get { return _selectedIndex; }
            set { Select(value); }
        }

        public object SelectedItem
        {
            get { return _selectedIndex >= 0 && _selectedIndex < Items.Count ? Items[_selectedIndex] : null; }
            set { Select(value == null ? -1 : Items.IndexOf(value)); }
        }

        public string SelectedValuePath { get; set; }

        public event SelectionChangedEventHandler SelectionChanged;

        private void Select(int index)
        {
            RealizeBoundItems();
            if (index < -1 || index >= Items.Count) throw new ArgumentOutOfRangeException("index");
            if (index == _selectedIndex) return;
            var removed = new List<object>();
            var added = new List<object>();
            if (SelectedItem != null) removed.Add(SelectedItem);
            SetSelected(SelectedItem, false);
            _selectedIndex = index;
            _selected = SelectedItem;
            if (SelectedItem != null) added.Add(SelectedItem);
            SetSelected(SelectedItem, true);
            OnSelectionChanged(new SelectionChangedEventArgs(removed, added) { OriginalSource = this });
        }

        private static void SetSelected(object item, bool selected)
        {
            // Only an item that is itself a ListBoxItem is marked; a container made for a data
            // item keeps IsSelected false, unlike Silverlight, which marks the container of the
            // selected item.
            var container = item as ListBoxItem;
            if (container != null) container.IsSelected = selected;
        }

        protected virtual void OnSelectionChanged(SelectionChangedEventArgs e)
        {
            if (SelectionChanged != null) SelectionChanged(this, e);
        }

        /// <summary>A tap on an item (an element of it) selects the item before the list's own Tap handlers run.</summary>
        internal override void OnTapCore(System.Windows.Input.GestureEventArgs e)
        {
            for (var element = e.OriginalSource as UIElement; element != null && element != this; element = element.ParentElement as UIElement)
            {
                int index = Items.IndexOf(ItemContainerGenerator.ItemFromContainer(element));
                if (index >= 0)
                {
                    Select(index);
                    break;
                }
            }
            base.OnTapCore(e);
        }

        /// <summary>The items changed: the selection follows its item, and is cleared (raising
        /// SelectionChanged) when that item is gone.</summary>
        internal override void OnItemsChanged()
        {
            base.OnItemsChanged();
            if (_selected == null) return;
            int index = Items.IndexOf(_selected);
            if (index >= 0)
            {
                _selectedIndex = index;
                return;
            }
            var removed = new List<object> { _selected };
            _selected = null;
            _selectedIndex = -1;
            OnSelectionChanged(new SelectionChangedEventArgs(removed, new List<object>()) { OriginalSource = this });
        }
    }
}
