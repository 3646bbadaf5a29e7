// Stand-in for MahApps.Metro's TreeHelper (MahApps.Metro is not served here): a real walk of the
// WPF element tree, limited to the two methods ElviLor calls.
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Media3D;

namespace MahApps.Metro.Controls
{
    /// <summary>
    /// Finds elements above or below a given element in the WPF tree.
    /// </summary>
    public static class TreeHelper
    {
        /// <summary>
        /// Finds the first visual descendant of type T whose Name is childName (any T when
        /// childName is empty); null when there is none.
        /// </summary>
        public static T FindChild<T>(DependencyObject parent, string childName) where T : DependencyObject
        {
            if (parent == null || !(parent is Visual || parent is Visual3D))
            {
                return null;
            }

            int count = VisualTreeHelper.GetChildrenCount(parent);
            for (int i = 0; i < count; i++)
            {
                DependencyObject child = VisualTreeHelper.GetChild(parent, i);
                if (child is T typed)
                {
                    if (string.IsNullOrEmpty(childName))
                    {
                        return typed;
                    }

                    if (child is FrameworkElement element && element.Name == childName)
                    {
                        return typed;
                    }
                }

                T found = FindChild<T>(child, childName);
                if (found != null)
                {
                    return found;
                }
            }

            return null;
        }

        /// <summary>
        /// Returns the nearest ancestor of type T, going up the visual tree and, where an element
        /// has no visual parent, the logical tree; null when there is none.
        /// </summary>
        public static T TryFindParent<T>(this DependencyObject child) where T : DependencyObject
        {
            DependencyObject parent = GetParentObject(child);
            while (parent != null)
            {
                if (parent is T typed)
                {
                    return typed;
                }

                parent = GetParentObject(parent);
            }

            return null;
        }

        private static DependencyObject GetParentObject(DependencyObject child)
        {
            if (child == null)
            {
                return null;
            }

            if (child is ContentElement contentElement)
            {
                DependencyObject parent = ContentOperations.GetParent(contentElement);
                if (parent != null)
                {
                    return parent;
                }

                return (contentElement as FrameworkContentElement)?.Parent;
            }

            if (child is Visual || child is Visual3D)
            {
                DependencyObject parent = VisualTreeHelper.GetParent(child);
                if (parent != null)
                {
                    return parent;
                }
            }

            return LogicalTreeHelper.GetParent(child);
        }
    }
}
