using System.Windows;
using System.Windows.Controls;

namespace Alrovia.UI.Controls
{
    /// <summary>
    /// A text that can be bound and placed as the content of other controls (a marquee)
    /// </summary>
    public class TextBlockEx : ContentControl
    {
        public static readonly DependencyProperty TextProperty = DependencyProperty.Register("Text", typeof(string), typeof(TextBlockEx), new PropertyMetadata(string.Empty, OnTextChanged));

        public string Text
        {
            get
            {
                return (string)GetValue(TextProperty);
            }
            set
            {
                SetValue(TextProperty, value);
            }
        }

        private static void OnTextChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((TextBlockEx)d).Content = e.NewValue;
        }
    }
}
