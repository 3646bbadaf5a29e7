using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Threading;
using ElviLor.Core;
using ElviLor.DataManager.Apis;
using ElviLor.DataManager.TCP;
using ElviLor.Infrastructure.Commands;
using ElviLor.Infrastructure.Events;
using ElviLor.Infrastructure.Events.CustomEvents;
using ElviLor.Infrastructure.Interfaces.Services;
using ElviLor.Infrastructure.Models.ContractModels;
using ElviLor.Infrastructure.ViewModels;

namespace ElviLor.Presentation.ViewModels.CenterContentViews.Synthesis
{
    /// <summary>
    /// 综合页主力合约列表。
    /// The main contracts of all exchanges, ordered on the server by the checked sort command.
    /// Pushed quotes are applied by the parent SynthesisViewModel; this view model subscribes the
    /// rows the grid loads and releases the rows it unloads.
    /// </summary>
    public class SynthesisMainViewModel : ViewModel
    {
        private readonly IUiService _uiService;
        private ObservableCollection<ContractInfoModel> _obsData = new ObservableCollection<ContractInfoModel>();
        private ContractInfoModel _selectItem;
        private bool _isSortChange;

        /// <summary>
        /// Sort id of the request still waiting for its reply; the same request is not sent twice.
        /// </summary>
        private string _pendingSortId;

        /// <summary>
        /// Rows the grid has loaded, i.e. the contracts subscribed for pushed quotes.
        /// </summary>
        private readonly HashSet<long> _loadedIds = new HashSet<long>();

        public SynthesisViewModel Parent { get; private set; }

        public ObservableCollection<ContractInfoModel> ObsData
        {
            get { return _obsData; }
            set
            {
                _obsData = value;
                RaisePropertyChanged(() => ObsData);
            }
        }

        public ContractInfoModel SelectItem
        {
            get { return _selectItem; }
            set
            {
                // The grid clears its selection while the rows are replaced; the last contract
                // stays selected.
                if (value == null)
                    return;
                _selectItem = value;
                RaisePropertyChanged(() => SelectItem);
                EventAggregator.Instance.GetEvent<ContractSelectedChangedEvent>().Publish(value);
            }
        }

        /// <summary>
        /// Raised with true after every reply of a sort request; the view moves the sorted column
        /// and sets it back to false.
        /// </summary>
        public bool IsSortChange
        {
            get { return _isSortChange; }
            set
            {
                _isSortChange = value;
                RaisePropertyChanged(() => IsSortChange);
            }
        }

        /// <summary>
        /// 排序命令：Description 为排序名称，Tag 0 表示升序样式，1 表示降序样式
        /// </summary>
        public List<SortCommand> SortCommandList { get; private set; }

        public SynthesisMainViewModel(SynthesisViewModel parent)
        {
            Parent = parent;
            _uiService = ServiceManager.Instance.GetService<IUiService>();

            // The sort id is the orderType the server expects; each measure comes in a rising and
            // a falling order.
            SortCommandList = new List<SortCommand>
            {
                new SortCommand("1", "涨幅", 0, OnSortCommand),
                new SortCommand("2", "跌幅", 1, OnSortCommand),
                new SortCommand("3", "1分钟涨幅", 0, OnSortCommand),
                new SortCommand("4", "1分钟跌幅", 1, OnSortCommand),
                new SortCommand("5", "增仓", 0, OnSortCommand),
                new SortCommand("6", "减仓", 1, OnSortCommand),
                new SortCommand("7", "资金流入", 0, OnSortCommand),
                new SortCommand("8", "资金流出", 1, OnSortCommand),
                new SortCommand("9", "成交量", 1, OnSortCommand),
                new SortCommand("10", "持仓量", 1, OnSortCommand)
            };
            foreach (var command in SortCommandList)
            {
                command.IsCheckedChanged += OnSortCommandCheckedChanged;
            }
        }

        /// <summary>
        /// Checking a sort command (also from code, as SynthesisViewModel.InitData does) unchecks
        /// the others and loads the list in that order.
        /// </summary>
        private void OnSortCommandCheckedChanged(object sender, EventArgs e)
        {
            var command = sender as SortCommand;
            if (command == null || !command.IsChecked)
                return;
            foreach (var other in SortCommandList.Where(x => x != command))
            {
                other.IsChecked = false;
            }
            RequestData(command);
        }

        /// <summary>
        /// A click on a sort button checks it (which loads the list) and then executes it; a click
        /// on the button already checked reloads the list.
        /// </summary>
        private void OnSortCommand(object obj)
        {
            var command = SortCommandList.FirstOrDefault(x => x.IsChecked);
            if (command != null && command.SortId != _pendingSortId)
            {
                RequestData(command);
            }
        }

        private void RequestData(SortCommand command)
        {
            _pendingSortId = command.SortId;
            if (!TrendApi.GetMainContractBySortId(command.SortId, OnGetDataBack))
            {
                _pendingSortId = null;
            }
        }

        private void OnGetDataBack(SortMainContractModel model)
        {
            _pendingSortId = null;
            if (model == null || model.ErrorNo != 0 || model.ContractInfos == null)
            {
                // The rows on screen stay as they were.
                Logger.WriteLineError("SynthesisMainViewModel.OnGetDataBack():" + (model == null ? "<null>" : model.ErrorInfo));
                return;
            }
            ServiceManager.MainDispatcher.BeginInvoke(VDispatcherPriority.Normal, new Action(() =>
            {
                var selectedId = SelectItem == null ? (int?)null : SelectItem.ContractId;
                // The collection is kept and refilled, because SynthesisViewModel and the trend
                // navigation read ObsData directly.
                ObsData.Clear();
                foreach (var item in model.ContractInfos)
                {
                    ObsData.Add(item);
                }
                var selected = selectedId.HasValue ? ObsData.FirstOrDefault(x => x.ContractId == selectedId.Value) : null;
                _selectItem = selected ?? ObsData.FirstOrDefault();
                RaisePropertyChanged(() => SelectItem);
                if (Parent.IsMainSelected)
                {
                    PublishSelectItem();
                }
                IsSortChange = true;
            }));
        }

        /// <summary>
        /// Tells the trend views which contract of the list is selected.
        /// </summary>
        public void PublishSelectItem()
        {
            if (SelectItem != null)
            {
                EventAggregator.Instance.GetEvent<QuoteContractSelectedChangedEvent>().Publish(SelectItem);
            }
        }

        /// <summary>
        /// 加行：订阅该合约的行情
        /// </summary>
        public void LoadingRowCommand(ContractInfoModel contract)
        {
            if (contract == null || !_loadedIds.Add(contract.ContractId))
                return;
            PushQuoteSubscriber.Subscribe(LoginToken, PageID.CommodityClass, contract.ContractId);
        }

        /// <summary>
        /// 减行：取消订阅该合约的行情
        /// </summary>
        public void UnLoadingRowCommand(ContractInfoModel contract)
        {
            if (contract == null || !_loadedIds.Remove(contract.ContractId))
                return;
            PushQuoteSubscriber.Unsubscribe(LoginToken, PageID.CommodityClass, contract.ContractId);
        }

        private string LoginToken
        {
            get { return _uiService == null ? string.Empty : _uiService.LoginToken ?? string.Empty; }
        }
    }

    /// <summary>
    /// 综合页排序命令
    /// </summary>
    public class SortCommand : RadioButtonCommand
    {
        public SortCommand(string sortId, string description, int tag, Action<object> executeMethod)
            : base("Sort" + sortId, executeMethod, null, null, description, Infrastructure.Enums.IconEnum.None, "SynthesisSort")
        {
            SortId = sortId;
            Tag = tag;
        }

        /// <summary>
        /// orderType of the sort request
        /// </summary>
        public string SortId { get; private set; }

        /// <summary>
        /// 0 升序样式，1 降序样式
        /// </summary>
        public int Tag { get; private set; }
    }
}
