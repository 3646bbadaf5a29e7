using System.Windows.Controls;

namespace ElviLor.Presentation.Controls.Views.MarketEarlyWarn
{
    /// <summary>
    /// 预警条件行: a condition that is only switched on or off.
    /// </summary>
    public partial class TextSet : UserControl
    {
        public TextSet()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 预警条件ID
        /// </summary>
        public int ConditionId { get; set; }
    }
}
