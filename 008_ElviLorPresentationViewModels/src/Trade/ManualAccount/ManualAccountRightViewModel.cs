/*
 * Holds the right-hand panel of the manual cloud account: a PositionViewModel created here with
 * this object as its parent, and a ContractViewModel passed in by the caller. QueryPosition shows
 * the loading tip and sends an asynchronous cloud position query for the parent's follow account.
 * The callback moves to the main dispatcher and clears the tip. It then either reports the error
 * or fills the grid and sets the empty tip.
 */
using System;
using System.Windows.Threading;
using ElviLor.Core;
using ElviLor.DataManager;
using ElviLor.Infrastructure.Models.WebResposeModels.Trade;
using ElviLor.Infrastructure.ViewModels;
using ElviLor.Presentation.ViewModels.Trade.Position;

namespace ElviLor.Presentation.ViewModels.Trade.ManualAccount
{
    /// <summary>
    /// Right side of the manual account tab: its positions, queried by the follow account, and
    /// the tradable contracts shared with the total account.
    /// </summary>
    public class ManualAccountRightViewModel : ViewModel
    {
        private PositionViewModel _positionViewModel;
        private ContractViewModel _contractViewModel;

        public ManualAccountRightViewModel(ManualAccountViewModel parent, ContractViewModel contractVm)
        {
            Parent = parent;
            _positionViewModel = new PositionViewModel(this);
            // The contract view model is not created here, so the caller can share one instance,
            // with its single background load, across panels.
            _contractViewModel = contractVm;
        }

        /// <summary>
        /// 上层容器
        /// </summary>
        public ManualAccountViewModel Parent { get; private set; }

        /// <summary>
        /// 持仓ViewModel
        /// </summary>
        public PositionViewModel PositionViewModel
        {
            get { return _positionViewModel; }
            set
            {
                _positionViewModel = value;
                RaisePropertyChanged(() => PositionViewModel);
            }
        }

        /// <summary>
        /// 合约ViewModel
        /// </summary>
        public ContractViewModel ContractViewModel
        {
            get { return _contractViewModel; }
            set
            {
                _contractViewModel = value;
                RaisePropertyChanged(() => ContractViewModel);
            }
        }

        /// <summary>
        /// 查询手动账户持仓
        /// </summary>
        public void QueryPosition()
        {
            // Without fund details there is no follow account to query, so the call does nothing
            // and leaves the loading tip as it was.
            if (Parent.FundInfo == null)
            {
                return;
            }
            PositionViewModel.IsShowLoading = true;
            CommunicationFactory.QueryCloudPosition(Parent.FundInfo.FollowAccount, OnQueryPositionBack);
        }

        private void OnQueryPositionBack(PositionModel model)
        {
            // The query callback is handed to the main dispatcher because it changes properties
            // bound to the grid.
            ServiceManager.MainDispatcher.BeginInvoke(VDispatcherPriority.Normal, new Action(() =>
            {
                PositionViewModel.IsShowLoading = false;
                if (model.ErrorNo != 0)
                {
                    // On error the old rows stay in the grid; only the loading tip is cleared.
                    TradeErrorBaseModel.DoSyncTradeError(model.ErrorNo, model.ErrorInfo, "ManualAccountRightViewModel->OnQueryPositionBack():");
                    return;
                }
                // The empty tip is set before the rows are replaced; for example, 0 positions show
                // it and 3 positions hide it.
                PositionViewModel.IsShowEmptyTip = model.PositionInfos.Count <= 0;
                PositionViewModel.UpdateData(model.PositionInfos);
            }));
        }
    }
}
