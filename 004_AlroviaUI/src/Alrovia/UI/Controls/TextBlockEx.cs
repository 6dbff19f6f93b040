using System.Windows;
using System.Windows.Controls;

namespace Alrovia.UI.Controls
{
    /// <summary>
    /// A text that can be bound and placed as the content of other controls (a marquee): its text is its content
    /// </summary>
    public class TextBlockEx : ContentControl
    {
        public static readonly DependencyProperty TextProperty = ContentProperty;

        public string Text
        {
            get
            {
                return Content as string;
            }
            set
            {
                Content = value;
            }
        }
    }
}
