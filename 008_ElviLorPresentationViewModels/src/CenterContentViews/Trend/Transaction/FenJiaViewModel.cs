/*
 * Fetches the per-price volume table of one contract each time ContractId is set, and exposes it
 * as Data and as two pane view models built lazily from Data, one with true and one with false.
 * Each reply is checked, then posted to the main dispatcher. There it is kept only if ContractId
 * still names the contract it was asked for. Assigning Data drops the cached panes, so the next
 * read of Panes builds both again from the new list.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Threading;
using ElviLor.Core;
using ElviLor.DataManager.Apis;
using ElviLor.Infrastructure.Models.WebResposeModels.Users;
using ElviLor.Infrastructure.ViewModels;

namespace ElviLor.Presentation.ViewModels.CenterContentViews.Trend.Transaction
{
    /// <summary>
    /// 分价表。
    /// The traded volume of the current contract at each price, long and short, each drawn in its
    /// own pane.
    /// </summary>
    public class FenJiaViewModel : ViewModel
    {
        /// <summary>
        /// -1 until the first assignment, so a reply can never match before a contract is set.
        /// </summary>
        private int _contractId = -1;
        private List<Tuple<string, string, string>> _data;
        private ObservableCollection<PricePointPaneViewModel> _panes;

        /// <summary>
        /// 分价数据：价格、多头量、空头量
        /// </summary>
        public List<Tuple<string, string, string>> Data
        {
            get { return _data; }
            private set
            {
                _data = value;
                // Without this reset, Panes would keep returning panes built from the previous
                // list.
                _panes = null;
                RaisePropertyChanged(() => Data);
                RaisePropertyChanged("Panes");
            }
        }

        /// <summary>
        /// 多头、空头两个分价图, built from Data when the view first asks for them.
        /// </summary>
        public ObservableCollection<PricePointPaneViewModel> Panes
        {
            get
            {
                // Stays null until the first successful reply has set Data.
                if (_panes == null && Data != null)
                {
                    _panes = new ObservableCollection<PricePointPaneViewModel>
                    {
                        new PricePointPaneViewModel(this, Data, true),
                        new PricePointPaneViewModel(this, Data, false)
                    };
                }
                return _panes;
            }
        }

        /// <summary>
        /// 当前合约；每次设置都重新获取分价数据
        /// </summary>
        public int ContractId
        {
            get { return _contractId; }
            set
            {
                _contractId = value;
                // The id is captured per request and compared again on the dispatcher. If
                // ContractId is set to 5 and then 7, a late reply for 5 fails 5 != 7 and is
                // dropped.
                var contractId = value;
                TrendApi.GetTransactionFenJia(contractId, model => OnGetFenJiaBack(contractId, model));
            }
        }

        private void OnGetFenJiaBack(int contractId, LstTupleDataModel model)
        {
            if (model == null || model.ErrorNo != 0 || model.LstData3 == null)
            {
                // The panes keep the last data.
                Logger.WriteLineError("FenJiaViewModel.OnGetFenJiaBack():" + (model == null ? "<null>" : model.ErrorInfo));
                return;
            }
            ServiceManager.MainDispatcher.BeginInvoke(VDispatcherPriority.Background, new Action(() =>
            {
                if (contractId != _contractId)
                    return;
                Data = model.LstData3;
            }));
        }
    }
}
