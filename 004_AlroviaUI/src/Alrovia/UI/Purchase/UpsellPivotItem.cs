/*
 * Extends PivotItem with a feature image and a description stored as dependency properties, so
 * bindings can read them. It also adds a plain title that UpsellPage compares against the purchase
 * session's type to choose the first item.
 */
using System.Windows;

namespace Alrovia.UI.Purchase
{
    public class UpsellPivotItem : Microsoft.Phone.Controls.PivotItem
    {
        public static readonly DependencyProperty SourceProperty =
            DependencyProperty.Register("FeatureImageSource", typeof(System.Windows.Media.ImageSource), typeof(UpsellPivotItem), null);

        public static readonly DependencyProperty DescripTextProperty =
            DependencyProperty.Register("DescripText", typeof(string), typeof(UpsellPivotItem), null);

        public System.Windows.Media.ImageSource FeatureImageSource
        {
            get
            {
                return (System.Windows.Media.ImageSource)GetValue(SourceProperty);
            }
            set
            {
                SetValue(SourceProperty, value);
            }
        }

        public string DescripText
        {
            get
            {
                return (string)GetValue(DescripTextProperty);
            }
            set
            {
                SetValue(DescripTextProperty, value);
            }
        }

        /// <summary>
        /// Plain property with no change notification; UpsellPage sets it once and compares it when
        /// reordering.
        /// </summary>
        public string PivotTitle { get; set; }
    }
}
