using ElviLor.Core;
using ElviLor.DataManager;
using ElviLor.DataManager.Apis;
using ElviLor.Infrastructure.Interfaces.Services;
using ElviLor.Infrastructure.Models.Quant;
using ElviLor.Infrastructure.ViewModels;

namespace ElviLor.Presentation.ViewModels.Quant
{
    /// <summary>
    /// 量化策略详情：the figures and flags of one strategy (the header with the subscribe and
    /// follow buttons reads StrategyDetail); the positions and the signal and profit tabs are fed
    /// from the same reply (see QuantStrategyDetailViewModel.HasAccess.cs).
    /// </summary>
    public partial class QuantStrategyDetailViewModel : ViewModel
    {
        private QuantStrategyDetail _strategyDetail = new QuantStrategyDetail();

        /// <summary>
        /// 策略详情
        /// </summary>
        public QuantStrategyDetail StrategyDetail
        {
            get { return _strategyDetail; }
            set
            {
                _strategyDetail = value;
                RaisePropertyChanged(() => StrategyDetail);
            }
        }

        /// <summary>
        /// 查询策略详情；follow flags are asked for the signed-in trade account
        /// </summary>
        public void QryStrategyDetail(string strategyId)
        {
            var uiService = ServiceManager.Instance.GetService<IUiService>();
            if (string.IsNullOrEmpty(strategyId) || uiService == null)
            {
                return;
            }

            var account = TradeApi.TradeAccount;
            if (account == null)
            {
                CommunicationFactory.GetQuantStrategyDetail(uiService.LoginToken, strategyId, OnGetStrategyDetailBack);
            }
            else
            {
                CommunicationFactory.GetQuantStrategyDetail(uiService.LoginToken, strategyId, OnGetStrategyDetailBack,
                    account.BrokerType, account.AccountID);
            }
        }

        /// <summary>
        /// Shows a detail reply.
        /// </summary>
        public void Update(QuantStrategyDetailModel model)
        {
            StrategyDetail = model.Detail ?? new QuantStrategyDetail();
            OnDetailUpdated(model);
        }

        /// <summary>
        /// Hands the reply's positions on to the positions, signal and profit part.
        /// </summary>
        partial void OnDetailUpdated(QuantStrategyDetailModel model);

        private void OnGetStrategyDetailBack(QuantStrategyDetailModel model)
        {
            QuantStrategyListViewModel.ApplyReply(this, model, () => Update(model));
        }
    }
}
