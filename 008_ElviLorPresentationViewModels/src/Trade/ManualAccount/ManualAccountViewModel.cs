using System;
using System.Windows;
using ElviLor.DataManager;
using ElviLor.Infrastructure.Models.WebResposeModels.Trade.CloudQuant;
using ElviLor.Infrastructure.ViewModels;

namespace ElviLor.Presentation.ViewModels.Trade.ManualAccount
{
    /// <summary>
    /// 手动交易账户: the cloud account (AccountType 0) that the user trades by hand while strategies
    /// follow on the other cloud accounts. It shows the account's funds, which the trade window's
    /// timer refreshes while its tab is selected, and its positions and the tradable contracts on
    /// the right.
    /// </summary>
    public class ManualAccountViewModel : ViewModel
    {
        private CloudAccount _fundInfo;
        private ManualAccountRightViewModel _rightViewModel;

        public ManualAccountViewModel(CloudAccount accountModel, ContractViewModel contractVm)
        {
            _fundInfo = accountModel;
            _rightViewModel = new ManualAccountRightViewModel(this, contractVm);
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
        /// 右侧持仓与合约
        /// </summary>
        public ManualAccountRightViewModel RightViewModel
        {
            get { return _rightViewModel; }
            set
            {
                _rightViewModel = value;
                RaisePropertyChanged(() => RightViewModel);
            }
        }

        /// <summary>
        /// 查询手动账户资金
        /// </summary>
        public void QryManualAccountFundDetail()
        {
            if (FundInfo == null)
            {
                return;
            }
            CommunicationFactory.QryAccountFundDetail(FundInfo.FollowAccount, OnQryFundDetailBack);
        }

        private void OnQryFundDetailBack(CloudAccountModel model)
        {
            if (model.ErrorNo != 0)
            {
                TradeErrorBaseModel.DoTradeError(model.ErrorNo, model.ErrorInfo, "OnQryManualAccountFundDetailBack():", false);
                return;
            }
            Application.Current.Dispatcher.BeginInvoke((Action)(() => FundInfo = model.Data));
        }
    }
}
