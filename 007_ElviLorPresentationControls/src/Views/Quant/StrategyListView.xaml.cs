/*
 * Code-behind for the list control; StrategyDetailTop finds it as a visual parent and reads its
 * DataContext.
 */
using System.Windows;
using System.Windows.Controls;



namespace ElviLor.Presentation.Controls.Views.Quant
{
	/// <summary>
	/// StrategyListView.xaml 的交互逻辑
	/// </summary>
	public partial class StrategyListView : UserControl
	{
		public StrategyListView()
		{
			this.InitializeComponent();
		}
	}
}
