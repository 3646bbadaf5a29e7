using System.Windows.Controls;
using System.Windows.Data;

namespace ElviLor.Presentation.Controls.Primitives
{
    /// <summary>
    /// A tab button whose DataContext is the command it runs: the command is its Command and the
    /// command's IsChecked its check state.
    /// </summary>
    public class CustomRadioButton : RadioButton
    {
        public CustomRadioButton()
        {
            SetBinding(CommandProperty, new Binding());
            SetBinding(IsCheckedProperty, new Binding("IsChecked"));
        }
    }
}
