/*
 * Static helpers for the visual tree: two breadth-first searches for the first element of a given
 * type, and a lookup of a VisualStateGroup by name.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Alrovia.UI.Search
{
    public class ScrollViewerMonitor
    {
        /// <summary>
        /// must be like BFS
        /// </summary>
        public static T FindChildOfType<T>(DependencyObject root) where T : class
        {
            // The root itself is never tested, and each child is tested before it is enqueued, so
            // the shallowest match wins. Siblings are checked from the last index to the first, so
            // the later sibling wins at equal depth; the method returns null if nothing matches.
            var queue = new Queue<DependencyObject>();
            queue.Enqueue(root);
            while (queue.Count > 0)
            {
                DependencyObject parent = queue.Dequeue();
                for (int i = (VisualTreeHelper.GetChildrenCount(parent) - 1); 0 <= i; i--)
                {
                    var child = VisualTreeHelper.GetChild(parent, i);
                    var typedChild = child as T;
                    if (null != typedChild) return typedChild;

                    queue.Enqueue(child);
                }
            }
            return null;
        }

        /// <summary>
        /// must be like BFS
        /// </summary>
        public static T FindVisualElement<T>(DependencyObject container) where T : DependencyObject
        {
            // Unlike FindChildOfType, nodes are tested when dequeued and children are visited in
            // index order. The container is skipped even if it matches.
            var queue = new Queue<DependencyObject>();
            queue.Enqueue(container);
            while (queue.Count > 0)
            {
                DependencyObject dependencyObject = queue.Dequeue();

                T visualElement = dependencyObject as T;
                if (null != visualElement && visualElement != container)
                    return visualElement;

                //Visit the children
                int childrenCount = VisualTreeHelper.GetChildrenCount(dependencyObject);
                for (int i = 0; i < childrenCount; i++)
                {
                    //Enqueue the child.
                    queue.Enqueue(VisualTreeHelper.GetChild(dependencyObject, i));
                }
            }
            return null;
        }

        /// <summary>
        /// Returns the first group whose Name equals name exactly; a null element or no matching
        /// group yields null.
        /// </summary>
        public static VisualStateGroup FindVisualState(FrameworkElement element, string name)
        {
            if (null == element)
                return null;

            var visualStateGroups = VisualStateManager.GetVisualStateGroups(element);

            foreach (VisualStateGroup group in visualStateGroups)
            {
                if (group.Name == name)
                {
                    return group;
                }
            }

            return null;
        }
    }
}
