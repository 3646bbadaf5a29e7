/*
 * Wraps a label so callers can set and read its tip text as a string. The getter throws if the
 * label's content is null.
 */
using System.Windows.Controls;

namespace ElviLor.Presentation.Controls.Trade.Left
{
    /// <summary>
    /// BottomTip.xaml 的交互逻辑
    /// </summary>
    public partial class BottomTip
    {
        public BottomTip()
        {
            InitializeComponent();
        }

        public string Content
        {
            get
            {
                return LabelTip.Content.ToString();
            }
            set
            {
                LabelTip.Content = value;
            }
        }
    }
}
