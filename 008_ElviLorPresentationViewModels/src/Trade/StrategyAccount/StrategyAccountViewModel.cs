using System;
using System.Windows;
using ElviLor.DataManager;
using ElviLor.Infrastructure.Models.WebResposeModels.Trade.CloudQuant;
using ElviLor.Infrastructure.ViewModels;

namespace ElviLor.Presentation.ViewModels.Trade.StrategyAccount
{
    /// <summary>
    /// 策略账户: a cloud account that follows a strategy. The trade window creates one per strategy
    /// tab; it shows the account's funds (refreshed by the window's timer while its tab is
    /// selected) and, on the right, its positions, orders and operation log.
    /// </summary>
    public class StrategyAccountViewModel : ViewModel
    {
        private CloudAccount _fundInfo;
        private StrategyAccountRightViewModel _rightViewModel;

        public StrategyAccountViewModel(CloudAccount accountModel)
        {
            _fundInfo = accountModel;
            _rightViewModel = new StrategyAccountRightViewModel(this);
        }

        /// <summary>
        /// 账户资金信息
        /// </summary>
        public CloudAccount FundInfo
        {
            get { return _fundInfo; }
            set
            {
                _fundInfo = value;
                RaisePropertyChanged(() => FundInfo);
            }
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
            CommunicationFactory.QryAccountFundDetail(FundInfo.FollowAccount, OnQryFundDetailBack);
        }

        private void OnQryFundDetailBack(CloudAccountModel model)
        {
            if (model.ErrorNo != 0)
            {
                TradeErrorBaseModel.DoTradeError(model.ErrorNo, model.ErrorInfo, "OnQryStrategyAccountFundDetailBack():", false);
                return;
            }
            Application.Current.Dispatcher.BeginInvoke((Action)(() => FundInfo = model.Data));
        }
    }
}
