using ElviLor.Infrastructure.Models.WebResposeModels.Trade;
using ElviLor.Infrastructure.ViewModels;

namespace ElviLor.Presentation.ViewModels.Trade.TotalAccount
{
    /// <summary>
    /// The total account tab of the trade window: the order-entry panel on the left, the
    /// position / entrust / done / conditional-order lists on the right, and the fund figures that
    /// the right panel's fund query writes here and the left panel reads to work out the openable
    /// lots.
    /// </summary>
    public class TotalAccountViewModel : ViewModel
    {
        private TradeRightViewModel _rightViewModel;
        private TradeLeftViewModel _leftViewModel;
        private FundInfo _fundInfo;

        public TotalAccountViewModel()
        {
            // The funds start empty so the left panel can divide by margins before the first fund
            // reply has arrived.
            _fundInfo = new FundInfo();
            _rightViewModel = new TradeRightViewModel();
            _leftViewModel = new TradeLeftViewModel(this);
        }

        /// <summary>
        /// 右侧列表（持仓、委托、成交、条件单……）
        /// </summary>
        public TradeRightViewModel RightViewModel
        {
            get { return _rightViewModel; }
            set
            {
                _rightViewModel = value;
                RaisePropertyChanged(() => RightViewModel);
            }
        }

        /// <summary>
        /// 左侧下单区
        /// </summary>
        public TradeLeftViewModel LeftViewModel
        {
            get { return _leftViewModel; }
        }

        /// <summary>
        /// 资金账户信息
        /// </summary>
        public FundInfo FundInfo
        {
            get { return _fundInfo; }
            set
            {
                _fundInfo = value;
                RaisePropertyChanged(() => FundInfo);
            }
        }

        /// <summary>
        /// 启动右侧列表的定时刷新
        /// </summary>
        public void StartRefresh()
        {
            RightViewModel.StartRefresh();
        }

        /// <summary>
        /// 停止右侧列表的定时刷新
        /// </summary>
        public void StopRefresh()
        {
            RightViewModel.StopRefresh();
        }

        /// <summary>
        /// Releases the subscriptions of both panels when the trade window drops this view model.
        /// </summary>
        public void Dispose()
        {
            StopRefresh();
            RightViewModel.UnInitialize();
            LeftViewModel.UnInitialize();
        }
    }
}
