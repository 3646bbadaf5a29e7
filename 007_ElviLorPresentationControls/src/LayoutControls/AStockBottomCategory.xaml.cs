namespace ElviLor.Presentation.Controls.LayoutControls
{
    using System.Windows.Controls;

    /// <summary>
    /// AStockBottomCategory.xaml 的交互逻辑
    /// </summary>
    public partial class AStockBottomCategory : UserControl
    {
        #region Constructors and Destructors

        /// <summary>Initializes a new instance of the <see cref="AStockBottomCategory"/> class.
        /// 构造函数
        /// </summary>
        public AStockBottomCategory()
        {
            // Only loads the XAML; this control has no code-behind logic.
            this.InitializeComponent();
        }

        #endregion
    }
}
