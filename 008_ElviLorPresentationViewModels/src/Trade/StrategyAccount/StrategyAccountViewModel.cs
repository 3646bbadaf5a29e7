using ElviLor.Infrastructure.Models.WebResposeModels.Trade.CloudQuant;

namespace ElviLor.Presentation.ViewModels.Trade.StrategyAccount
{
    /// <summary>
    /// 策略账户: a cloud account that follows a strategy. The trade window creates one per strategy
    /// tab; it shows the account's funds (refreshed by the window's timer while its tab is
    /// selected) and, on the right, its positions, orders and operation log.
    /// </summary>
    public class StrategyAccountViewModel : CloudAccountViewModel
    {
        private StrategyAccountRightViewModel _rightViewModel;

        public StrategyAccountViewModel(CloudAccount accountModel)
            : base(accountModel)
        {
            _rightViewModel = new StrategyAccountRightViewModel(this);
        }

        /// <summary>
        /// 右侧持仓、委托与操作记录
        /// </summary>
        public StrategyAccountRightViewModel RightViewModel
        {
            get { return _rightViewModel; }
            set
            {
                _rightViewModel = value;
                RaisePropertyChanged(() => RightViewModel);
            }
        }

        /// <summary>
        /// 查询策略账户资金
        /// </summary>
        public void QryStrategyAccountFundDetail()
        {
            QryFundDetail();
        }
    }
}
