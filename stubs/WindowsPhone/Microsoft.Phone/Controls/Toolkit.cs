// Stand-in for the Windows Phone Toolkit's input controls (Microsoft.Phone.Controls): ToggleSwitch,
// ListPicker, PhoneTextBox, TimePicker/DatePicker, WrapPanel, TiltEffect. They hold their values;
// a tap toggles a switch; picking sets the selection and raises the change events.
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;

namespace Microsoft.Phone.Controls
{
    /// <summary>
    /// A tap on an enabled ToggleSwitch flips IsChecked, and that change raises Checked, Unchecked
    /// or Indeterminate before Click. A ListPicker selects its first item once items arrive while
    /// nothing is selected. PhoneTextBox recomputes its hint visibility on each Text change. A
    /// picker's Value setter raises ValueChanged only when the new value differs from the old one.
    /// </summary>
    public class ToggleSwitch : ContentControl
    {
        public static readonly DependencyProperty IsCheckedProperty = DependencyProperty.Register("IsChecked", typeof(bool?), typeof(ToggleSwitch), new PropertyMetadata(false));

        public bool? IsChecked
        {
            get { return (bool?)GetValue(IsCheckedProperty); }
            set { SetValue(IsCheckedProperty, value); }
        }

        public object Header { get; set; }
        public DataTemplate HeaderTemplate { get; set; }
        public Brush SwitchForeground { get; set; }

        public event EventHandler<RoutedEventArgs> Checked;
        public event EventHandler<RoutedEventArgs> Unchecked;
        public event EventHandler<RoutedEventArgs> Indeterminate;
        public event EventHandler<RoutedEventArgs> Click;

        internal override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(e);
            if (e.Property != IsCheckedProperty) return;
            var args = new RoutedEventArgs { OriginalSource = this };
            var value = (bool?)e.NewValue;
            if (value == true) { if (Checked != null) Checked(this, args); }
            else if (value == false) { if (Unchecked != null) Unchecked(this, args); }
            else if (Indeterminate != null) Indeterminate(this, args);
        }

        /// <summary>A tap flips the switch.</summary>
        protected override void OnTap(System.Windows.Input.GestureEventArgs e)
        {
            if (!IsEnabled) return;
            IsChecked = IsChecked != true;
            if (Click != null) Click(this, new RoutedEventArgs { OriginalSource = this });
        }
    }

    public enum ListPickerMode { Normal = 0, Expanded = 1, Full = 2 }
    public enum ExpansionMode { ExpansionAllowed = 0, FullScreenOnly = 1 }

    public class ListPickerItem : ContentControl
    {
        public bool IsSelected { get; set; }
    }

    /// <summary>A picker: one of its items is selected (the shell's "select").</summary>
    public class ListPicker : Selector
    {
        internal override ContentControl NewContainer() { return new ListPickerItem(); }

        public ListPicker()
        {
            Items.Changed += () => { if (SelectedIndex < 0 && Items.Count > 0) SelectedIndex = 0; };
        }

        public object Header { get; set; }
        public DataTemplate HeaderTemplate { get; set; }
        public string FullModeHeader { get; set; }
        public DataTemplate FullModeItemTemplate { get; set; }
        public ExpansionMode ExpansionMode { get; set; }
        public int ItemCountThreshold { get; set; } = 5;
        public ListPickerMode ListPickerMode { get; private set; }
        public SelectionMode SelectionMode { get; set; }
        public System.Collections.IList SelectedItems { get; set; }
        public string SummaryForSelectedItemsDelegate { get; set; }
        public bool Open() { ListPickerMode = ListPickerMode.Expanded; return true; }
    }

    /// <summary>A text box with a hint shown while it is empty.</summary>
    public class PhoneTextBox : TextBox
    {
        public string Hint { get; set; }
        public Style HintStyle { get; set; }
        public bool LengthIndicatorVisible { get; set; }
        public int LengthIndicatorThreshold { get; set; }
        public int DisplayedMaxLength { get; set; }
        public ImageSource ActionIcon { get; set; }
        public bool HidesActionItemWhenEmpty { get; set; }

        /// <summary>Whether the hint shows: it does while the text is empty.</summary>
        public Visibility ActualHintVisibility { get; set; }

        internal override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(e);
            if (e.Property == TextProperty) ActualHintVisibility = string.IsNullOrEmpty(Text) ? Visibility.Visible : Visibility.Collapsed;
        }

        public event EventHandler ActionIconTapped;
    }

    public class DateTimeValueChangedEventArgs : EventArgs
    {
        public DateTimeValueChangedEventArgs(DateTime? oldDateTime, DateTime? newDateTime)
        {
            OldDateTime = oldDateTime;
            NewDateTime = newDateTime;
        }

        public DateTime? OldDateTime { get; private set; }
        public DateTime? NewDateTime { get; private set; }
    }

    public class DateTimePickerBase : Control
    {
        private DateTime? _value = DateTime.Now;

        /// <summary>The date and time picked; setting it raises ValueChanged.</summary>
        public DateTime? Value
        {
            get { return _value; }
            set
            {
                if (_value == value) return;
                var old = _value;
                _value = value;
                if (ValueChanged != null) ValueChanged(this, new DateTimeValueChangedEventArgs(old, value));
            }
        }

        /// <summary>
        /// With no ValueStringFormat, both pickers here format with "g", which gives date and time,
        /// while the toolkit's DatePicker shows the short date and its TimePicker the short time.
        /// </summary>
        public string ValueString { get { return _value.HasValue ? _value.Value.ToString(ValueStringFormat ?? "g") : string.Empty; } }
        public string ValueStringFormat { get; set; }
        public object Header { get; set; }
        public DataTemplate HeaderTemplate { get; set; }
        public Uri PickerPageUri { get; set; }

        public event EventHandler<DateTimeValueChangedEventArgs> ValueChanged;
    }

    public class TimePicker : DateTimePickerBase { }
    public class DatePicker : DateTimePickerBase { }

    public class WrapPanel : Panel
    {
        public System.Windows.Controls.Orientation Orientation { get; set; } = System.Windows.Controls.Orientation.Horizontal;
        public double ItemWidth { get; set; } = double.NaN;
        public double ItemHeight { get; set; } = double.NaN;
    }

    /// <summary>The tilt shown on a pressed element: a setting only, nothing moves.</summary>
    public static class TiltEffect
    {
        public static readonly DependencyProperty IsTiltEnabledProperty = DependencyProperty.RegisterAttached("IsTiltEnabled", typeof(bool), typeof(TiltEffect), null);
        public static readonly DependencyProperty SuppressTiltProperty = DependencyProperty.RegisterAttached("SuppressTilt", typeof(bool), typeof(TiltEffect), null);

        public static System.Collections.Generic.List<Type> TiltableItems { get; private set; } = new System.Collections.Generic.List<Type> { typeof(ButtonBase), typeof(ListBoxItem) };

        public static bool GetIsTiltEnabled(DependencyObject source) { return (bool)source.GetValue(IsTiltEnabledProperty); }
        public static void SetIsTiltEnabled(DependencyObject source, bool value) { source.SetValue(IsTiltEnabledProperty, value); }
        public static bool GetSuppressTilt(DependencyObject source) { return (bool)source.GetValue(SuppressTiltProperty); }
        public static void SetSuppressTilt(DependencyObject source, bool value) { source.SetValue(SuppressTiltProperty, value); }
    }
}
