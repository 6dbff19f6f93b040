using System;
using System.Windows;
using System.Windows.Controls;

namespace Alrovia.UI.Controls
{
    /// <summary>
    /// A text block that can be used as the content of other controls (Marquee ...)
    /// </summary>
    public class TextBlockEx : ContentControl
    {
        public static readonly DependencyProperty TextProperty = DependencyProperty.Register("Text", typeof(string), typeof(TextBlockEx), new PropertyMetadata(string.Empty, OnTextChanged));

        public string Text
        {
            get { return (string)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }

        private static void OnTextChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            ((TextBlockEx)sender).Content = e.NewValue;
        }
    }
}
