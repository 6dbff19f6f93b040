using System.Windows;

namespace Alrovia.UI.Controls
{
    /// <summary>
    /// Closes the popup container a content is shown in
    /// </summary>
    public class PopupManager
    {
        /// <summary>
        /// Walks up from the content to the popup container holding it and closes it
        /// </summary>
        public static void CloseMeAsPopup(FrameworkElement content)
        {
            DependencyObject parent = content.Parent;
            while (null != parent)
            {
                PopupContainer container = parent as PopupContainer;
                if (null != container)
                {
                    container.Close();
                    return;
                }

                FrameworkElement element = parent as FrameworkElement;
                parent = (null != element) ? element.Parent : null;
            }
        }
    }
}
