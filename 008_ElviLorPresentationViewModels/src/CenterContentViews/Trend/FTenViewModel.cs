/*
 * Shows the news list of one contract together with its discussion area. Setting ContractId to a
 * new value raises the change, loads news through the base class and passes the id to
 * DisViewModel, which reloads its topics. Setting the same id again does nothing.
 */
using ElviLor.Infrastructure.ViewModels;

namespace ElviLor.Presentation.ViewModels.CenterContentViews.Trend
{
    /// <summary>
    /// F10 面板：当前合约的资讯列表和讨论区
    /// </summary>
    public class FTenViewModel : NewsPageViewModel
    {
        private bool _isShow;
        private int _contractId = -1;

        /// <summary>
        /// 合约讨论区
        /// </summary>
        public ContractDiscussionViewModel DisViewModel { get; private set; }

        /// <summary>
        /// Whether the panel is shown; block contracts have none.
        /// </summary>
        public bool IsShow
        {
            get { return _isShow; }
            set
            {
                _isShow = value;
                RaisePropertyChanged(() => IsShow);
            }
        }

        /// <summary>
        /// 当前合约；换合约时重新加载资讯和讨论
        /// </summary>
        public int ContractId
        {
            get { return _contractId; }
            set
            {
                // This guard matters because ContractDiscussionViewModel reloads on every set,
                // even of an unchanged id.
                if (_contractId == value)
                    return;
                _contractId = value;
                RaisePropertyChanged(() => ContractId);
                LoadNews(value);
                DisViewModel.ContractId = value;
            }
        }

        public FTenViewModel(ActivableViewModel parent)
        {
            DisViewModel = new ContractDiscussionViewModel();
        }
    }
}
