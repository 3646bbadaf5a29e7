using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Threading;
using ElviLor.Core;
using ElviLor.DataManager.Apis;
using ElviLor.DataManager.Msg.AStock;
using ElviLor.DataManager.TCP;
using ElviLor.Infrastructure.Models.WebResposeModels.AStock;
using ElviLor.Infrastructure.Utilities;
using ElviLor.Infrastructure.ViewModels;

namespace ElviLor.Presentation.ViewModels.CenterContentViews
{
    /// <summary>
    /// 沪深股票自选视图模型。
    /// The stock watch list of the user: loaded from the server, kept current by pushed quotes
    /// while it is shown, and edited with the add / delete commands.
    /// </summary>
    public class AStockUserSelectionViewModel : DataGridContainerViewModel<AStockEntity>
    {
        /// <summary>
        /// Columns asked for; they are the fields the stock rows show.
        /// </summary>
        private const string UserSelectionColumns =
            "innercode,stockcode,stockname,market,nowv,updown,updownrate,ask1p,bid1p,litotalvolumetrade,litotalvaluetrade,highp,lowp,openp,preclose,turnoverrate,qratio,innervol,outervol";

        /// <summary>
        /// The same push type is used to subscribe, to unsubscribe and to filter incoming messages,
        /// so all three stay in step.
        /// </summary>
        private static readonly AStockPushMsgType ResponseType = AStockPushMsgType.RealTimeQuotations;

        private ObservableCollection<AStockEntity> _obsAStock = new ObservableCollection<AStockEntity>();

        /// <summary>
        /// Contracts subscribed for pushed quotes by this list.
        /// </summary>
        private long[] _subscribedIds = new long[0];

        /// <summary>
        /// A list reply subscribes only while this is set, so a reply that arrives after
        /// UnSubAStockQuote does not subscribe again.
        /// </summary>
        private bool _isSubscribed;

        public ObservableCollection<AStockEntity> ObsAStock
        {
            get { return _obsAStock; }
            set
            {
                _obsAStock = value;
                RaisePropertyChanged(() => ObsAStock);
            }
        }

        public AStockUserSelectionViewModel()
        {
            LoadDisplayMemberList();
        }

        /// <summary>
        /// 重新获取自选列表；列表到达后订阅其行情
        /// </summary>
        public void RefreshData()
        {
            _isSubscribed = true;
            AStockApi.GetUserSelection(UserSelectionColumns, OnGetUserSelectionBack);
        }

        private void OnGetUserSelectionBack(AStockUserSelectionModel model)
        {
            // ErrorNo 0 is success here.
            if (model == null || model.ErrorNo != 0)
            {
                // The rows on screen stay as they were.
                Logger.WriteLineError("AStockUserSelectionViewModel.OnGetUserSelectionBack():" + (model == null ? "<null>" : model.ErrorInfo));
                return;
            }
            // The collection and the selection are replaced on the main dispatcher, where the
            // bound grid reads them.
            ServiceManager.MainDispatcher.BeginInvoke(VDispatcherPriority.Normal, new Action(() =>
            {
                // The selection is kept by ContractId across a reload. It falls back to the first
                // row, or to null when the list is empty.
                var selectedId = CurrentSelectItem == null ? (int?)null : CurrentSelectItem.ContractId;
                ObsAStock = new ObservableCollection<AStockEntity>(model.Data);
                var selected = selectedId.HasValue ? ObsAStock.FirstOrDefault(x => x.ContractId == selectedId.Value) : null;
                _currentSelectItem = selected ?? ObsAStock.FirstOrDefault();
                RaisePropertyChanged(() => CurrentSelectItem);
                if (_isSubscribed && ObsAStock.Count > 0)
                {
                    SubAstockQuote();
                }
            }));
        }

        /// <summary>
        /// 订阅自选股行情；列表为空时先获取列表，回调中订阅
        /// </summary>
        public void SubAstockQuote()
        {
            // An empty list is fetched first. The reply calls back here only if it has rows, so an
            // empty reply does not loop.
            if (ObsAStock.Count == 0)
            {
                RefreshData();
                return;
            }
            _isSubscribed = true;
            // Removing the handler before adding it leaves exactly one handler however often this
            // runs.
            AStockPushQuoteSubscriber.OnReceiveQuoteMsg -= OnQuoteSubscribed;
            AStockPushQuoteSubscriber.OnReceiveQuoteMsg += OnQuoteSubscribed;
            var ids = ObsAStock.Select(x => (long)x.ContractId).ToArray();
            // Contracts dropped from the list since the last subscription are released.
            var released = _subscribedIds.Except(ids).ToArray();
            if (released.Length > 0)
            {
                AStockPushQuoteSubscriber.Unsubscribe(ResponseType, released);
            }
            // Every id is subscribed each time. For example, going from {1,2,3} to {2,3,4}
            // releases 1 and subscribes 2, 3 and 4.
            AStockPushQuoteSubscriber.Subscribe(ResponseType, ids);
            _subscribedIds = ids;
        }

        /// <summary>
        /// 取消订阅自选股行情
        /// </summary>
        public void UnSubAStockQuote()
        {
            // The flag is cleared first, so a list reply still in flight does not subscribe again.
            _isSubscribed = false;
            AStockPushQuoteSubscriber.OnReceiveQuoteMsg -= OnQuoteSubscribed;
            if (_subscribedIds.Length > 0)
            {
                AStockPushQuoteSubscriber.Unsubscribe(ResponseType, _subscribedIds);
                _subscribedIds = new long[0];
            }
        }

        private void OnQuoteSubscribed(IAStockMsg obj)
        {
            if (obj == null || obj.ResponseType != ResponseType)
                return;
            var hq = obj as AStockHqUserTQuoteMsg;
            if (hq == null)
                return;
            var data = ObsAStock.FirstOrDefault(x => x.Symbol == hq.Symbol && hq.Market == Utility.GetMarket(x.Market));
            // A quote for a stock that is no longer in the list is ignored.
            if (data == null)
                return;
            AStockQuotationsViewModel.SetQuote(data, hq);
        }

        /// <summary>
        /// AStockEntity carries no generated columns; the stock grid defines its own.
        /// </summary>
        public sealed override void LoadDisplayMemberList()
        {
            DisplayMemberList = new List<string>();
        }
    }
}
