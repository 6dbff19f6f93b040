// Stand-in for System.Windows.Controls buttons (ButtonBase, Button, HyperlinkButton, ToggleButton,
// CheckBox, RadioButton): a tap from the shell clicks them: Click is raised and the Command run;
// toggles flip IsChecked (a two-way binding takes it back) and raise Checked/Unchecked; radio buttons
// of a group uncheck each other; a hyperlink then opens its NavigateUri in the browser (one line on
// standard output).
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace System.Windows.Controls.Primitives
{
    public abstract class ButtonBase : ContentControl
    {
        public ClickMode ClickMode { get; set; }
        public bool IsPressed { get; protected set; }
        public ICommand Command { get; set; }
        public object CommandParameter { get; set; }

        public event RoutedEventHandler Click;

        /// <summary>A tap on the button clicks it.</summary>
        internal override void OnTapCore(GestureEventArgs e)
        {
            base.OnTapCore(e);
            if (IsEnabled) OnClick();
        }

        protected virtual void OnClick()
        {
            if (Click != null) Click(this, new RoutedEventArgs { OriginalSource = this });
            if (Command != null && Command.CanExecute(CommandParameter)) Command.Execute(CommandParameter);
        }

        /// <summary>Clicks the button. Stand-in's own: the shell's tap on a button.</summary>
        public void PerformClick()
        {
            if (IsEnabled) OnClick();
        }
    }

    public class ToggleButton : ButtonBase
    {
        public static readonly DependencyProperty IsCheckedProperty = DependencyProperty.Register("IsChecked", typeof(bool?), typeof(ToggleButton), new PropertyMetadata(false));

        public bool? IsChecked
        {
            get { return (bool?)GetValue(IsCheckedProperty); }
            set { SetValue(IsCheckedProperty, value); }
        }

        public bool IsThreeState { get; set; }

        public event RoutedEventHandler Checked;
        public event RoutedEventHandler Unchecked;
        public event RoutedEventHandler Indeterminate;

        internal override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(e);
            if (e.Property != IsCheckedProperty) return;
            var args = new RoutedEventArgs { OriginalSource = this };
            var value = (bool?)e.NewValue;
            if (value == true) { OnChecked(args); if (Checked != null) Checked(this, args); }
            else if (value == false) { OnUnchecked(args); if (Unchecked != null) Unchecked(this, args); }
            else if (Indeterminate != null) Indeterminate(this, args);
        }

        protected virtual void OnChecked(RoutedEventArgs e) { }
        protected virtual void OnUnchecked(RoutedEventArgs e) { }

        /// <summary>The toggle flips the value its binding gave (as the phone had applied it); a two-way
        /// binding takes the new value back to its source.</summary>
        protected override void OnClick()
        {
            var bound = GetBindingExpression(IsCheckedProperty);
            if (bound != null) IsChecked = System.Windows.Data.Binding.ReadPath(bound.DataItem, bound.ParentBinding.Path != null ? bound.ParentBinding.Path.Path : null) as bool?;
            OnToggle();
            if (bound != null && bound.ParentBinding.Mode == System.Windows.Data.BindingMode.TwoWay) bound.UpdateSource();
            base.OnClick();
        }

        protected virtual void OnToggle()
        {
            IsChecked = IsChecked == true ? (IsThreeState ? (bool?)null : false) : true;
        }
    }

    public abstract class RangeBase : Control
    {
        public static readonly DependencyProperty ValueProperty = DependencyProperty.Register("Value", typeof(double), typeof(RangeBase), null);

        public double Minimum { get; set; }
        public double Maximum { get; set; } = 1;
        public double SmallChange { get; set; } = 0.1;
        public double LargeChange { get; set; } = 1;

        public double Value
        {
            get { return (double)GetValue(ValueProperty); }
            set { SetValue(ValueProperty, value); }
        }

        public event RoutedPropertyChangedEventHandler<double> ValueChanged;

        internal override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(e);
            if (e.Property == ValueProperty)
            {
                var args = new RoutedPropertyChangedEventArgs<double>((double)e.OldValue, (double)e.NewValue) { OriginalSource = this };
                OnValueChanged(args.OldValue, args.NewValue);
                if (ValueChanged != null) ValueChanged(this, args);
            }
        }

        protected virtual void OnValueChanged(double oldValue, double newValue) { }
    }
}

namespace System.Windows
{
    public class RoutedPropertyChangedEventArgs<T> : RoutedEventArgs
    {
        public RoutedPropertyChangedEventArgs(T oldValue, T newValue)
        {
            OldValue = oldValue;
            NewValue = newValue;
        }

        public T OldValue { get; private set; }
        public T NewValue { get; private set; }
    }

    public delegate void RoutedPropertyChangedEventHandler<T>(object sender, RoutedPropertyChangedEventArgs<T> e);
}

namespace System.Windows.Controls
{
    public class Button : ButtonBase
    {
    }

    public class HyperlinkButton : ButtonBase
    {
        public Uri NavigateUri { get; set; }
        public string TargetName { get; set; }

        /// <summary>After the Click handlers, the phone opens NavigateUri (its binding read from the data
        /// context, as the phone had applied it) in the browser: one line on standard output.</summary>
        protected override void OnClick()
        {
            base.OnClick();
            System.Windows.Data.BindingBase written;
            var binding = Bindings.TryGetValue("NavigateUri", out written) ? written as System.Windows.Data.Binding : null;
            object uri = binding == null ? NavigateUri : System.Windows.Data.Binding.ReadPath(binding.Source ?? DataContext, binding.Path != null ? binding.Path.Path : null);
            if (uri != null) Console.WriteLine("browser: " + uri);
        }
    }

    public class CheckBox : ToggleButton
    {
    }

    public class RadioButton : ToggleButton
    {
        private static readonly List<WeakReference<RadioButton>> _all = new List<WeakReference<RadioButton>>();

        public RadioButton()
        {
            lock (_all) _all.Add(new WeakReference<RadioButton>(this));
        }

        public string GroupName { get; set; }

        /// <summary>Checking a radio button unchecks the others of its group (or, without a group, of its parent).</summary>
        protected override void OnChecked(RoutedEventArgs e)
        {
            List<RadioButton> others;
            lock (_all)
            {
                _all.RemoveAll(w => { RadioButton r; return !w.TryGetTarget(out r); });
                others = _all.Select(w => { RadioButton r; w.TryGetTarget(out r); return r; })
                    .Where(r => r != null && r != this && r.IsChecked == true
                        && (string.IsNullOrEmpty(GroupName) ? string.IsNullOrEmpty(r.GroupName) && r.Parent == Parent && Parent != null : r.GroupName == GroupName))
                    .ToList();
            }
            foreach (var other in others) other.IsChecked = false;
        }

        protected override void OnToggle()
        {
            IsChecked = true;
        }
    }

    public class ProgressBar : RangeBase
    {
        public bool IsIndeterminate { get; set; }
    }

    public class Slider : RangeBase
    {
        public Orientation Orientation { get; set; } = Orientation.Horizontal;
        public bool IsDirectionReversed { get; set; }
    }
}
