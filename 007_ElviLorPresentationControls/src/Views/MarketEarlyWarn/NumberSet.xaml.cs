using System.Windows.Controls;

namespace ElviLor.Presentation.Controls.Views.MarketEarlyWarn
{
    /// <summary>
    /// 预警条件行: a condition with a value, switched on or off.
    /// </summary>
    public partial class NumberSet : UserControl
    {
        public NumberSet()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 预警条件ID
        /// </summary>
        public int ConditionId { get; set; }
    }
}
