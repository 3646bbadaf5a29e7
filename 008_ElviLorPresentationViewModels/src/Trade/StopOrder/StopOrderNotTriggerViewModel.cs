/*
 * Shows the stop-profit/stop-loss orders that have not yet triggered, as a grid whose data the
 * parent view model supplies. The parent, when it is a TradeRightViewModel, queries the list and
 * hands each result to ReSetObsData, which replaces the rows, writes the count into the tab header
 * and decides whether load-more is offered. Load-more asks for older rows using the smallest
 * LastUpdateTime already shown and appends them on the main dispatcher. Modify finds the matching
 * position in the parent's position grid to open an edit window, and a confirmed delete calls the
 * trade API and then refreshes through the parent.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using ElviLor.Core;
using ElviLor.DataManager;
using ElviLor.DataManager.Apis;
using ElviLor.Infrastructure.Commands;
using ElviLor.Infrastructure.Enums;
using ElviLor.Infrastructure.Extensions;
using ElviLor.Infrastructure.Models.WebResposeModels.Trade;
using ElviLor.Infrastructure.Models.WebResposeModels.Trade.StopOrder;
using ElviLor.Infrastructure.ViewModels;
using ElviLor.Presentation.ViewModels.Common;

namespace ElviLor.Presentation.ViewModels.Trade.StopOrder
{
    public class StopOrderNotTriggerViewModel : GridCommonViewModel
    {
        #region properties

        /// <summary>
        /// Tab header text; ReSetObsData rewrites it with the current row count in parentheses, so
        /// three loaded rows give the base text followed by "(3)".
        /// </summary>
        private string _itemHeader = "止盈止损"; 
        public string ItemHeader
        {
            get { return _itemHeader; }
            set
            {
                _itemHeader = value;
                this.RaisePropertyChanged("ItemHeader");
            }
        }

        private ObservableCollection<StopOrderNotTrigger> _obsNotTrigger;

        public ObservableCollection<StopOrderNotTrigger> ObsNotTrigger
        {
            get { return _obsNotTrigger; }
            set
            {
                _obsNotTrigger = value;
                this.RaisePropertyChanged(() => ObsNotTrigger);
            }
        }

        /// <summary>
        /// Backs the load-more button; both ReSetObsData and the load-more callback set it by
        /// comparing the number of loaded rows with the server's Total.
        /// </summary>
        private bool _loadMoreIsVisible;

        /// <summary>
        /// 加载更多是否可见
        /// </summary>
        public bool LoadMoreIsVisible
        {
            get { return _loadMoreIsVisible; }
            set
            {
                _loadMoreIsVisible = value;
                this.RaisePropertyChanged("LoadMoreIsVisible");
            }
        }

        /// <summary>
        /// 加载更多按钮
        /// </summary>
        public Command BtnLoadMoreCommand { get; set; }


        /// <summary>
        /// Assigned only when the constructor receives a non-null parent; modify and refresh do
        /// nothing unless it is a TradeRightViewModel.
        /// </summary>
        private readonly ViewModel Parent;

        /// <summary>
        /// Gets or sets the modify command.
        /// </summary>
        /// <value>
        /// The modify command.
        /// </value>

        public Command ModifyCommand { get; set; }

        /// <summary>
        /// Gets or sets the delete command.
        /// </summary>
        /// <value>
        /// The delete command.
        /// </value>

        public Command DeleteCommand { get; set; }

        private StopOrderNotTrigger _currentSelcted;

        /// <summary>
        /// The setter ignores null, so once a row has been selected the view cannot clear the
        /// selection, only move it to another non-null row; modify and delete act on this value.
        /// </summary>
        public StopOrderNotTrigger CurrentSelcted
        {
            get { return _currentSelcted; }
            set
            {
                if (_currentSelcted != value)
                {
                    if (value != null)
                    {
                        _currentSelcted = value;
                        RaisePropertyChanged(() => CurrentSelcted);
                    }
                }
            }
        }
        #endregion

        #region 构造函数
        /// <summary>
        /// Builds an empty collection and the commands; any exception here is logged and not
        /// rethrown, so construction never fails for the caller.
        /// </summary>
        public StopOrderNotTriggerViewModel(ViewModel parentViewModel)
        {
            try
            {
                if (parentViewModel != null)
                {
                    Parent = parentViewModel;
                }
                ObsNotTrigger = new ObservableCollection<StopOrderNotTrigger>();
                BtnLoadMoreCommand = new Command("进行中止盈/损加载更多", OnBtnLoadMoreCommand);
                ModifyCommand = new Command("修改止盈/损命令",OnModifyCommand);
                DeleteCommand = new Command("删除止盈/损命令", OnDeleteCommand);
                RefreshCommand = new Command("刷新止盈/损进行中命令", OnRefreshCommand);
            }
            catch (Exception ex)
            {
                Logger.WriteLineError(ex.ToString());
            }
        }
        #endregion

        /// <summary>
        /// Ons the delete command.
        /// </summary>
        /// <param name="obj">The object.</param>
        private void OnDeleteCommand(object obj)
        {
            if (CurrentSelcted != null)
            {
                // The delete request is sent only when the confirmation box's Result equals OK;
                // the order type text is shown in the prompt.
                if(TradeApi.uiService.ShowEx(string.Format("确定删除该[{0}]单吗？",CurrentSelcted.StopTypeStr), CyneVioMessageBoxButton.OKCancel, null, "", "删除确认", false).Result == CyneVioMessageValue.OK)
                    TradeApi.DeletePosStopOrder(CurrentSelcted.StopId, OnDeleteBack);
            }
        }

        /// <summary>
        /// Callback of DeletePosStopOrder: a nonzero ErrorNo shows the server's ErrorInfo through
        /// the UI dispatcher, while zero re-queries the list via the refresh path.
        /// </summary>
        private void OnDeleteBack(Infrastructure.Models.WebResposeModels.WebResposeBaseModel model)
        {
            if (model.ErrorNo != 0)
            {
                Application.Current.Dispatcher.BeginInvoke(new Action(() => {
                    TradeApi.uiService.ShowEx("删除止盈/损单失败，失败原因:" + model.ErrorInfo);
                    }));
            }
            else
            {
                OnRefreshCommand(null);
            }
        }

        /// <summary>
        /// 修改止盈止损
        /// </summary>
        /// <param name="obj"></param>
        private void OnModifyCommand(object obj)
        {
            if (CurrentSelcted != null)
            {
                var parent = Parent as TradeRightViewModel;
                if (parent != null)
                {
                    // The order is tied to a position by Symbol and PosSide together; the first
                    // match in the parent's position list is used.
                    var pos =
                        parent.PositionViewModel.ObsPosition.FirstOrDefault(
                            x => x.Symbol == CurrentSelcted.Symbol && x.PosSide == CurrentSelcted.PosSide);
                    if (pos == null)
                    {
                        TradeApi.uiService.ShowEx("未找到该单对应的持仓");
                        return;
                    }
                    // Looked up by the position's ContractId; it is only checked for null here and
                    // the window is not opened without it.
                    var minUnitInfo = UserCommon.GetPointStepLotByContractId(pos.ContractId);
                    if (minUnitInfo == null)
                    {
                        TradeApi.uiService.ShowEx("更改止盈/损查询基础信息失败");
                        return;
                    }
                    // The edit window receives the selected order plus the position's last price,
                    // its average price converted to double and its volume.
                    var newWindow = new StopLossOrderModifyViewModel
                         (CurrentSelcted, pos.LastPx, Convert.ToDouble(pos.AvgPx), pos.Volume);
                    UserCommon.CreatePopWindow(newWindow);
                }
            }
        }

        /// <summary>
        /// Refresh does not load data itself; it asks the parent to query again, passing an empty
        /// string.
        /// </summary>
        private void OnRefreshCommand(object obj)
        {
            if (Parent is TradeRightViewModel)
            {
                (Parent as TradeRightViewModel).QueryStopOrderNotTrigger("");
            }
        }

        /// <summary>
        /// 在客户端申报的止盈/损单加载更多
        /// </summary>
        /// <param name="obj"></param>
        private void OnBtnLoadMoreCommand(object obj)
        {
            // Min over strings returns null for an empty collection instead of throwing, so with
            // no rows loaded the check below logs and returns without a request.
            var minTime = ObsNotTrigger.Min(x => x.LastUpdateTime);
            if (string.IsNullOrEmpty(minTime))
            {
                Logger.WriteLineError("NotTriggerViewModel->OnBtnLoadMoreCommand() minTime is null or empty");
                return;
            }
            // Turned off as the first step of the callback, so the loading indicator is hidden on
            // every reply, including null and error replies.
            IsShowLoading = true;
            // The oldest loaded LastUpdateTime is sent as the starting point for the next page of
            // older orders.
            CommunicationFactory.TradeStopOrderNotTriggerModel(OnLoadMoreStopOrderNotTriggerBack, minTime, 2, 10);
        }

        /// <summary>
        /// 在客户端申报的止盈/损单加载更多返回
        /// </summary>
        /// <param name="model"></param>
        private void OnLoadMoreStopOrderNotTriggerBack(StopOrderNotTriggerModel model)
        {
            try
            {
                IsShowLoading = false;
                if (model == null)
                {
                    Logger.WriteLineError("OnLoadMoreStopOrderNotTriggerBack(): model is null");
                    return;
                }
                if (model.ErrorNo != 0)
                {
                    ServiceManager.MainDispatcher.Invoke(() =>
                        TradeErrorBaseModel.DoTradeError(model.ErrorNo, model.ErrorInfo, "OnLoadMoreStopOrderNotTriggerBack()"));
                    return;
                }
                if (model.Data == null)
                    return;
                // ObsNotTrigger is bound to the grid, so it is only changed on the main
                // dispatcher.
                ServiceManager.MainDispatcher.Invoke(() =>
                {
                    ObsNotTrigger.AddRange(model.Data);
                    // Example: Total 25 with 10 rows shown and 10 more returned gives 20, so the
                    // button stays; a final page of 5 makes 25 and hides it.
                    if (ObsNotTrigger.Count == model.Total)
                        LoadMoreIsVisible = false;
                    else
                        LoadMoreIsVisible = true;
                });
            }
            catch (Exception ex)
            {
                Logger.WriteLineError("OnLoadMoreStopOrderNotTriggerBack():" + ex);
            }
        }

        /// <summary>
        /// Reuses the same collection instance (Clear then AddRange) rather than assigning a new
        /// one, so existing bindings keep working.
        /// </summary>
        public void ReSetObsData(StopOrderNotTriggerModel model)
        {
            try
            {
                ObsNotTrigger.Clear();
                // An empty or null data list still resets the view: header shows "(0)" and
                // load-more is hidden.
                if (model.Data == null || model.Data.Count == 0)
                {
                    ItemHeader = "止盈止损(0)";
                    LoadMoreIsVisible = false;
                    return;
                }
                ObsNotTrigger.AddRange(model.Data);
                ItemHeader = string.Format("止盈止损({0})", ObsNotTrigger.Count);
                // If no new row has the previous StopId, the old object stays selected because the
                // setter does not take null.
                if (CurrentSelcted != null)
                {
                    foreach (var item in ObsNotTrigger)
                    {
                        // The item whose StopId matches the previous selection becomes the new
                        // selection, so the highlighted row keeps pointing at an object that is in
                        // the new list.
                        if (item.StopId == CurrentSelcted.StopId)
                        {
                            CurrentSelcted = item;
                            break;
                        }
                    }
                }
                // Example: 10 rows returned with Total 25 shows load-more; 25 rows with Total 25
                // hides it.
                LoadMoreIsVisible = model.Data.Count != model.Total;
            }
            catch (Exception ex)
            {
                Logger.WriteLineError("ReSetObsData():" + ex.ToString());
            }
        }
    }
}
