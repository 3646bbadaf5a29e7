using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace ElviLor.Presentation.Controls.Primitives
{
    /// <summary>
    /// Attached property that carries a PasswordBox's password to and from a binding, as
    /// PasswordBox.Password is no dependency property: Password="{Binding NewPwd}".
    /// </summary>
    public static class PasswordBoxPassword
    {
        public static readonly DependencyProperty PasswordProperty =
            DependencyProperty.RegisterAttached("Password", typeof(string), typeof(PasswordBoxPassword),
                new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnPasswordChanged));

        static PasswordBoxPassword()
        {
            EventManager.RegisterClassHandler(typeof(PasswordBox), PasswordBox.PasswordChangedEvent, new RoutedEventHandler(OnBoxPasswordChanged));
        }

        public static string GetPassword(DependencyObject obj)
        {
            return (string)obj.GetValue(PasswordProperty);
        }

        public static void SetPassword(DependencyObject obj, string value)
        {
            obj.SetValue(PasswordProperty, value);
        }

        /// <summary>
        /// A value from the view model (a cleared form) is shown in the box.
        /// </summary>
        private static void OnPasswordChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var box = d as PasswordBox;
            if (box != null && box.Password != (string)e.NewValue)
            {
                box.Password = (string)e.NewValue ?? string.Empty;
            }
        }

        /// <summary>
        /// What is typed goes to the view model of each box that binds this property.
        /// </summary>
        private static void OnBoxPasswordChanged(object sender, RoutedEventArgs e)
        {
            var box = (PasswordBox)sender;
            if (BindingOperations.IsDataBound(box, PasswordProperty))
            {
                box.SetCurrentValue(PasswordProperty, box.Password);
            }
        }
    }
}
