using System;
using System.Collections.ObjectModel;
using System.Linq;
using ElviLor.Core;
using ElviLor.DataManager;
using ElviLor.DataManager.Apis;
using ElviLor.Infrastructure.Interfaces.Services;
using ElviLor.Infrastructure.Models.Quant;
using ElviLor.Infrastructure.Models.WebResposeModels;
using ElviLor.Infrastructure.ViewModels;

namespace ElviLor.Presentation.ViewModels.Quant
{
    /// <summary>
    /// 量化策略列表：the strategies with the user's subscription and follow flags, and the detail
    /// of the selected one. Follow flags are asked for the signed-in trade account.
    /// </summary>
    public class QuantStrategyListViewModel : ViewModel
    {
        private ObservableCollection<QuantStrategyInfo> _obsStrategyInfo = new ObservableCollection<QuantStrategyInfo>();
        private QuantStrategyInfo _selectItem;
        private bool _isShowEmptyTip;

        public QuantStrategyListViewModel()
        {
            DetailViewModel = new QuantStrategyDetailViewModel();
        }

        /// <summary>
        /// 策略列表
        /// </summary>
        public ObservableCollection<QuantStrategyInfo> ObsStrategyInfo
        {
            get { return _obsStrategyInfo; }
            set
            {
                _obsStrategyInfo = value;
                RaisePropertyChanged(() => ObsStrategyInfo);
            }
        }

        /// <summary>
        /// 选中的策略；选中另一个策略时查询它的详情
        /// </summary>
        public QuantStrategyInfo SelectItem
        {
            get { return _selectItem; }
            set
            {
                var changed = _selectItem != value;
                _selectItem = value;
                RaisePropertyChanged(() => SelectItem);
                if (changed && value != null)
                {
                    DetailViewModel.QryStrategyDetail(value.StrategyId);
                }
            }
        }

        /// <summary>
        /// 选中策略的详情
        /// </summary>
        public QuantStrategyDetailViewModel DetailViewModel { get; private set; }

        /// <summary>
        /// 列表为空时显示提示
        /// </summary>
        public bool IsShowEmptyTip
        {
            get { return _isShowEmptyTip; }
            set
            {
                _isShowEmptyTip = value;
                RaisePropertyChanged(() => IsShowEmptyTip);
            }
        }

        /// <summary>
        /// A strategy to select once the list has come (set when the list is opened from a pushed
        /// message); used once.
        /// </summary>
        public string GotoStrategyId { get; set; }

        /// <summary>
        /// 查询策略列表
        /// </summary>
        public void QryStrategyList()
        {
            var uiService = ServiceManager.Instance.GetService<IUiService>();
            if (uiService == null)
            {
                return;
            }

            var account = TradeApi.TradeAccount;
            if (account == null)
            {
                CommunicationFactory.GetStrategyList(uiService.LoginToken, OnGetStrategyListBack);
            }
            else
            {
                CommunicationFactory.GetStrategyList(uiService.LoginToken, OnGetStrategyListBack, account.BrokerType, account.AccountID);
            }
        }

        /// <summary>
        /// Selects the strategy with this id; when the list has none, the current row stays, or
        /// the first row is taken when none is selected.
        /// </summary>
        public void SetCureentSelectItem(string strategyId)
        {
            var item = ObsStrategyInfo.FirstOrDefault(x => x.StrategyId == strategyId);
            if (item == null && SelectItem == null)
            {
                item = ObsStrategyInfo.FirstOrDefault();
            }
            if (item != null)
            {
                SelectItem = item;
            }
        }

        /// <summary>
        /// Shows a strategy list reply: the strategy asked for by GotoStrategyId is selected, else
        /// the one selected before (by id), else the first.
        /// </summary>
        public void Update(QuantStrategyListModel model)
        {
            var strategyId = !string.IsNullOrEmpty(GotoStrategyId)
                ? GotoStrategyId
                : (SelectItem == null ? null : SelectItem.StrategyId);
            GotoStrategyId = null;

            // The old row objects are gone with the old list.
            _selectItem = null;
            ObsStrategyInfo = model.QuantStrategyInfos ?? new ObservableCollection<QuantStrategyInfo>();
            IsShowEmptyTip = ObsStrategyInfo.Count == 0;
            SetCureentSelectItem(strategyId);
        }

        private void OnGetStrategyListBack(QuantStrategyListModel model)
        {
            ApplyReply(this, model, () => Update(model));
        }

        /// <summary>
        /// Applies a reply through <paramref name="update"/>, or shows its error.
        /// </summary>
        internal static void ApplyReply(ViewModel owner, WebResposeBaseModel model, Action update)
        {
            // The lists are bound, so the reply is applied on the thread that made the view model.
            owner.Dispatcher.BeginInvoke(new Action(() =>
            {
                if (model == null)
                {
                    return;
                }
                if (model.ErrorNo != 0)
                {
                    var uiService = ServiceManager.Instance.GetService<IUiService>();
                    if (uiService != null)
                    {
                        uiService.ShowEx(model.ErrorInfo);
                    }
                    return;
                }
                update();
            }));
        }
    }
}
