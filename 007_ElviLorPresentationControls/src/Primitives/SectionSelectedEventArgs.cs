using System.Windows;

namespace ElviLor.Presentation.Controls.Primitives
{
    /// <summary>
    /// Carries the item chosen in a <see cref="SearchTextBox"/> drop-down list.
    /// </summary>
    public class SectionSelectedEventArgs : RoutedEventArgs
    {
        public SectionSelectedEventArgs(object source, object selectedItem) : base(null, source)
        {
            SelectedItem = selectedItem;
        }

        /// <summary>
        /// The chosen item of SectionsList.
        /// </summary>
        public object SelectedItem { get; private set; }
    }
}
