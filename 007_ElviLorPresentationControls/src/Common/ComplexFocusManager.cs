/*
 * Defines two attached properties that any DependencyObject can carry: a header horizontal
 * alignment that defaults to Stretch, and a three-state focus flag that defaults to null. Only the
 * values are stored; no change callbacks are registered, so the class itself reacts to neither.
 */
namespace ElviLor.Presentation.Controls.Common
{
    using System.Windows;

    public class ComplexFocusManager
    {
        /// <summary>
        /// Header位置
        /// </summary>
        public static readonly DependencyProperty HeadHorizontalAlignmentProperty =
            DependencyProperty.RegisterAttached(
                "HeadHorizontalAlignment",
                typeof(HorizontalAlignment),
                typeof(ComplexFocusManager),
                new PropertyMetadata(HorizontalAlignment.Stretch));

        /// <summary>
        /// Returns Stretch for an object that never had the value set.
        /// </summary>
        public static HorizontalAlignment GetHeadHorizontalAlignment(DependencyObject obj)
        {
            return (HorizontalAlignment)obj.GetValue(HeadHorizontalAlignmentProperty);
        }

        public static void SetHeadHorizontalAlignment(DependencyObject obj, HorizontalAlignment value)
        {
            obj.SetValue(HeadHorizontalAlignmentProperty, value);
        }

        /// <summary>
        /// 是否得到焦点
        /// </summary>
        public static readonly DependencyProperty IsFocusedProperty =
            DependencyProperty.RegisterAttached(
                "IsFocused",
                typeof(bool?),
                typeof(ComplexFocusManager),
                new PropertyMetadata(null));

        /// <summary>
        /// Null means the flag was never set, which is distinct from an explicit false.
        /// </summary>
        public static bool? GetIsFocused(DependencyObject obj)
        {
            return (bool?)obj.GetValue(IsFocusedProperty);
        }

        public static void SetIsFocused(DependencyObject obj, bool? value)
        {
            obj.SetValue(IsFocusedProperty, value);
        }
    }
}
