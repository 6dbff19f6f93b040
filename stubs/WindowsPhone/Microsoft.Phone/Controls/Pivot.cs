// Stand-in for Microsoft.Phone.Controls.Pivot, PivotItem, Panorama and PanoramaItem: item controls
// whose items are pages of a swipeable view. Selecting an item (the shell's "select") raises
// SelectionChanged and, on a pivot, LoadingPivotItem/LoadedPivotItem and UnloadedPivotItem.
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace Microsoft.Phone.Controls
{
    public class PivotItemEventArgs : EventArgs
    {
        public PivotItemEventArgs() { }

        public PivotItemEventArgs(PivotItem item)
        {
            Item = item;
        }

        public PivotItem Item { get; private set; }
    }

    public class PivotItem : ContentControl
    {
        public object Header { get; set; }
    }

    public class Pivot : Selector
    {
        internal override ContentControl NewContainer() { return new PivotItem(); }

        /// <summary>
        /// Title, TitleTemplate and HeaderTemplate are plain properties here, not dependency
        /// properties as on the phone, so a binding cannot target them.
        /// </summary>
        public object Title { get; set; }
        public DataTemplate TitleTemplate { get; set; }
        public DataTemplate HeaderTemplate { get; set; }
        /// <summary>
        /// IsLocked is only stored in this stub; on the phone a locked pivot shows just the
        /// selected item's header and cannot be swiped to another item.
        /// </summary>
        public bool IsLocked { get; set; }

        public event EventHandler<PivotItemEventArgs> LoadingPivotItem;
        public event EventHandler<PivotItemEventArgs> LoadedPivotItem;
        public event EventHandler<PivotItemEventArgs> UnloadingPivotItem;
        public event EventHandler<PivotItemEventArgs> UnloadedPivotItem;

        /// <summary>The first item is shown (loaded) when the pivot is shown.</summary>
        internal override void OnLoadedCore()
        {
            base.OnLoadedCore();
            if (SelectedIndex < 0 && Items.Count > 0) SelectedIndex = 0;
        }

        protected override void OnSelectionChanged(SelectionChangedEventArgs e)
        {
            foreach (var removed in e.RemovedItems)
            {
                var item = removed as PivotItem;
                if (item == null) continue;
                if (UnloadingPivotItem != null) UnloadingPivotItem(this, new PivotItemEventArgs(item));
                if (UnloadedPivotItem != null) UnloadedPivotItem(this, new PivotItemEventArgs(item));
            }
            base.OnSelectionChanged(e);
            foreach (var added in e.AddedItems)
            {
                var item = added as PivotItem;
                if (item == null) continue;
                if (LoadingPivotItem != null) LoadingPivotItem(this, new PivotItemEventArgs(item));
                if (LoadedPivotItem != null) LoadedPivotItem(this, new PivotItemEventArgs(item));
            }
        }
    }

    public class PanoramaItem : ContentControl
    {
        public object Header { get; set; }
        public DataTemplate HeaderTemplate { get; set; }
        public System.Windows.Controls.Orientation Orientation { get; set; }
    }

    public class Panorama : Selector
    {
        internal override ContentControl NewContainer() { return new PanoramaItem(); }

        public object Title { get; set; }
        public DataTemplate TitleTemplate { get; set; }
        public DataTemplate HeaderTemplate { get; set; }

        /// <summary>The item shown first; setting it selects it.</summary>
        public object DefaultItem
        {
            get { return SelectedItem; }
            set { SelectedItem = value; }
        }

        internal override void OnLoadedCore()
        {
            base.OnLoadedCore();
            if (SelectedIndex < 0 && Items.Count > 0) SelectedIndex = 0;
        }
    }
}
