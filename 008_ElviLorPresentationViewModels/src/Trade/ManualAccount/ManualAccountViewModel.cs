using ElviLor.Infrastructure.Models.WebResposeModels.Trade.CloudQuant;

namespace ElviLor.Presentation.ViewModels.Trade.ManualAccount
{
    /// <summary>
    /// 手动交易账户: the cloud account (AccountType 0) that the user trades by hand while strategies
    /// follow on the other cloud accounts. It shows the account's funds, which the trade window's
    /// timer refreshes while its tab is selected, and its positions and the tradable contracts on
    /// the right.
    /// </summary>
    public class ManualAccountViewModel : CloudAccountViewModel
    {
        private ManualAccountRightViewModel _rightViewModel;

        public ManualAccountViewModel(CloudAccount accountModel, ContractViewModel contractVm)
            : base(accountModel)
        {
            _rightViewModel = new ManualAccountRightViewModel(this, contractVm);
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
            QryFundDetail();
        }
    }
}
