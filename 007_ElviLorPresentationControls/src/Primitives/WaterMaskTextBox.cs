/*
 * Text box that keeps a read-only IsEmpty flag in step with its text, so a template can show the
 * WaterMask string while nothing is typed.
 */
using System.Windows;
using System.Windows.Controls;

namespace ElviLor.Presentation.Controls.Primitives
{
    /// <summary>
    /// A TextBox that shows WaterMask while it is empty; the template shows it when IsEmpty is
    /// true.
    /// </summary>
    public class WaterMaskTextBox : TextBox
    {
        public static readonly DependencyProperty WaterMaskProperty =
            DependencyProperty.Register("WaterMask", typeof(string), typeof(WaterMaskTextBox), new PropertyMetadata(string.Empty));

        /// <summary>
        /// Registered read-only, so only this class can set IsEmpty through the key; it starts true
        /// to match an empty box.
        /// </summary>
        private static readonly DependencyPropertyKey IsEmptyPropertyKey =
            DependencyProperty.RegisterReadOnly("IsEmpty", typeof(bool), typeof(WaterMaskTextBox), new PropertyMetadata(true));

        public static readonly DependencyProperty IsEmptyProperty = IsEmptyPropertyKey.DependencyProperty;

        /// <summary>
        /// 水印文字
        /// </summary>
        public string WaterMask
        {
            get { return (string)GetValue(WaterMaskProperty); }
            set { SetValue(WaterMaskProperty, value); }
        }

        public bool IsEmpty
        {
            get { return (bool)GetValue(IsEmptyProperty); }
        }

        protected override void OnTextChanged(TextChangedEventArgs e)
        {
            base.OnTextChanged(e);
            // Updated on every text change, whether typed or set by code or binding.
            SetValue(IsEmptyPropertyKey, string.IsNullOrEmpty(Text));
        }
    }
}
