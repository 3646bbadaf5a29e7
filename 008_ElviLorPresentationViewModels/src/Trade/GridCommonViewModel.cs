using ElviLor.Infrastructure.Commands;
using ElviLor.Infrastructure.ViewModels;

namespace ElviLor.Presentation.ViewModels.Trade
{
    /// <summary>
    /// Base of the trade grids (positions, stop orders ...): the loading and empty-list tips that
    /// TradeRightViewModel sets around each query, the row commands that the grid enables for the
    /// clicked row, and a manual refresh command.
    /// </summary>
    public class GridCommonViewModel : ViewModel
    {
        private bool _isShowLoading;
        private bool _isShowEmptyTip;
        private bool _rowCommandEnabled;

        /// <summary>
        /// 是否显示正在加载的标签
        /// </summary>
        public bool IsShowLoading
        {
            get { return _isShowLoading; }
            set
            {
                _isShowLoading = value;
                RaisePropertyChanged(() => IsShowLoading);
            }
        }

        /// <summary>
        /// 是否显示无数据的提示
        /// </summary>
        public bool IsShowEmptyTip
        {
            get { return _isShowEmptyTip; }
            set
            {
                _isShowEmptyTip = value;
                RaisePropertyChanged(() => IsShowEmptyTip);
            }
        }

        /// <summary>
        /// 行命令（右键菜单）是否可用，选中行时可用
        /// </summary>
        public bool RowCommandEnabled
        {
            get { return _rowCommandEnabled; }
            set
            {
                _rowCommandEnabled = value;
                RaisePropertyChanged(() => RowCommandEnabled);
            }
        }

        /// <summary>
        /// 手动刷新命令
        /// </summary>
        public Command RefreshCommand { get; set; }
    }
}
