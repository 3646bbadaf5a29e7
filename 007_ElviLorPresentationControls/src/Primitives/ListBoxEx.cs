using System.Windows;
using System.Windows.Controls;

namespace ElviLor.Presentation.Controls.Primitives
{
    /// <summary>
    /// The drop-down list of <see cref="SearchTextBox"/>. ItemStyle picks the item container style
    /// from the resources under the name of the enum value; a missing key keeps the default look.
    /// </summary>
    public class ListBoxEx : ListBox
    {
        /// <summary>
        /// 列表项样式
        /// </summary>
        public enum ItemStyles
        {
            BoardCategoryNormalStyle,
            GeneralWhiteStyle,
            MultiMapStyle
        }

        public static readonly DependencyProperty ItemStyleProperty =
            DependencyProperty.Register("ItemStyle", typeof(ItemStyles), typeof(ListBoxEx),
                new PropertyMetadata(ItemStyles.BoardCategoryNormalStyle, OnItemStyleChanged));

        public ItemStyles ItemStyle
        {
            get { return (ItemStyles)GetValue(ItemStyleProperty); }
            set { SetValue(ItemStyleProperty, value); }
        }

        public ListBoxEx()
        {
            // Looked up again once loaded, when the element sees the resources around it.
            Loaded += (sender, e) => ApplyItemStyle();
        }

        private static void OnItemStyleChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((ListBoxEx)d).ApplyItemStyle();
        }

        private void ApplyItemStyle()
        {
            ItemContainerStyle = TryFindResource(ItemStyle.ToString()) as Style;
        }
    }
}
