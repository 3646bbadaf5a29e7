/*
 * Code-behind for a user control whose constructor only loads its XAML-defined content through
 * InitializeComponent.
 */
using System.Windows;
using System.Windows.Controls;

namespace ElviLor.Presentation.Controls.Views.Quant
{
	/// <summary>
	/// StrategyDetailHasAccess.xaml 的交互逻辑
	/// </summary>
	public partial class StrategyDetailHasAccess : UserControl
	{
		public StrategyDetailHasAccess()
		{
			this.InitializeComponent();
		}
	}
}
