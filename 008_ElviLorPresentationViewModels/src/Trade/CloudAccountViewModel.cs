using System;
using System.Windows.Threading;
using ElviLor.Core;
using ElviLor.DataManager;
using ElviLor.Infrastructure.Models.WebResposeModels.Trade.CloudQuant;
using ElviLor.Infrastructure.ViewModels;

namespace ElviLor.Presentation.ViewModels.Trade
{
    /// <summary>
    /// A cloud account tab of the trade window (the manual account or a strategy account): the
    /// account's funds, refreshed by its follow account while the tab is selected.
    /// </summary>
    public class CloudAccountViewModel : ViewModel
    {
        private CloudAccount _fundInfo;

        protected CloudAccountViewModel(CloudAccount accountModel)
        {
            _fundInfo = accountModel;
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
        /// 查询账户资金；没有账户时不查询
        /// </summary>
        protected void QryFundDetail()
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
                TradeErrorBaseModel.DoTradeError(model.ErrorNo, model.ErrorInfo, GetType().Name + "->OnQryFundDetailBack():", false);
                return;
            }
            ServiceManager.MainDispatcher.BeginInvoke(VDispatcherPriority.Normal, new Action(() => FundInfo = model.Data));
        }
    }
}
