namespace ElviLor.Presentation.Controls.LayoutControls
{
    using System.Windows.Controls;

    /// <summary>
    /// NewsControl.xaml 的交互逻辑
    /// </summary>
    public partial class NewsControl : UserControl
    {
        /// <summary>
        /// All layout and content of this panel come from the XAML.
        /// </summary>
        public NewsControl()
        {
            this.InitializeComponent();
        }
    }
}
