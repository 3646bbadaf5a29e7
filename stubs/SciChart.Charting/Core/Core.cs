// Stand-in for SciChart's mouse and keyboard event data and its extension methods (SciChart is
// not served here).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;

namespace SciChart.Core.Utility.Mouse
{
    /// <summary>
    /// The mouse buttons of a modifier event.
    /// </summary>
    [Flags]
    public enum MouseButtons
    {
        None = 0,
        Left = 1,
        Right = 4
    }

    /// <summary>
    /// A mouse event as chart modifiers receive it.
    /// </summary>
    public class ModifierMouseArgs : EventArgs
    {
        /// <summary>
        /// The mouse position relative to the chart surface.
        /// </summary>
        public Point MousePoint { get; set; }

        public MouseButtons MouseButtons { get; set; }

        /// <summary>
        /// The wheel delta of a wheel event.
        /// </summary>
        public int Delta { get; set; }

        /// <summary>
        /// True on the chart the mouse is over; false where the event is shared to other charts.
        /// </summary>
        public bool IsMaster { get; set; }

        /// <summary>
        /// Where the event came from.
        /// </summary>
        public object Source { get; set; }
    }

    /// <summary>
    /// A keyboard event as chart modifiers receive it.
    /// </summary>
    public class ModifierKeyArgs : EventArgs
    {
        public Key Key { get; set; }

        public bool IsMaster { get; set; }
    }
}

namespace SciChart.Core.Extensions
{
    /// <summary>
    /// Helpers on collections and WPF elements.
    /// </summary>
    public static class EnumerableExtensions
    {
        /// <summary>
        /// True when the sequence has no item.
        /// </summary>
        public static bool IsEmpty<T>(this IEnumerable<T> source)
        {
            return !source.Any();
        }

        /// <summary>
        /// Removes every item that matches the predicate.
        /// </summary>
        public static void RemoveWhere<T>(this ICollection<T> collection, Func<T, bool> predicate)
        {
            foreach (T item in collection.Where(predicate).ToList())
            {
                collection.Remove(item);
            }
        }

        /// <summary>
        /// The nearest ancestor of type T in the visual tree (the logical tree where there is no
        /// visual parent); null when there is none.
        /// </summary>
        public static T FindVisualParent<T>(this DependencyObject element) where T : DependencyObject
        {
            DependencyObject parent = GetParent(element);
            while (parent != null && !(parent is T))
            {
                parent = GetParent(parent);
            }

            return parent as T;
        }

        private static DependencyObject GetParent(DependencyObject element)
        {
            if (element == null)
            {
                return null;
            }

            DependencyObject parent = element is Visual ? VisualTreeHelper.GetParent(element) : null;
            return parent ?? LogicalTreeHelper.GetParent(element);
        }
    }
}
