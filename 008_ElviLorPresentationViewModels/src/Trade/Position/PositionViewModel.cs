// PositionViewModel.cs

using ElviLor.Core;
using ElviLor.DataManager.Apis;
using ElviLor.DataManager.Common;
using ElviLor.DataManager.DataCache;
using ElviLor.DataManager.Msg;
using ElviLor.DataManager.TCP;
using ElviLor.Infrastructure.Commands;
using ElviLor.Infrastructure.Models.WebResposeModels;
using ElviLor.Infrastructure.Models.WebResposeModels.Trade;
using ElviLor.Infrastructure.ViewModels;
using ElviLor.Presentation.ViewModels.Common;
using ElviLor.Presentation.ViewModels.Trade.ManualAccount;
using ElviLor.Presentation.ViewModels.Trade.StopOrder;
using ElviLor.Presentation.ViewModels.Trade.StrategyAccount;
using System; 
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;

namespace ElviLor.Presentation.ViewModels.Trade.Position
{
    public class PositionViewModel : GridCommonViewModel
    {
        /// <summary>
        /// Builds the five commands and stores the parent. Live quote handlers are attached only
        /// when the parent is a TradeRightViewModel, so positions shown under other parents get no
        /// last-price or floating-P&amp;L updates here.
        /// </summary>
        public PositionViewModel(ViewModel viewModel)
        {
            ClosePosCommand = new Command("平仓", OnClosePosCommand);
            SetStopCommand = new Command("持仓设置止盈/损", OnSetStopCommand);
            RefreshCommand = new Command("手动刷新持仓", OnRefreshCommand);
            BackHandOrderCommand = new Command("反手下单",OnBackHandOrderCommand);
            RealTimeCommand = new Command("查看分时", OnRealTimeCommand);
            ParentViewModel = viewModel;
            if (ParentViewModel is TradeRightViewModel)
            {
                PushQuoteSubscriber.OnReceiveQuoteMsg += OnQuoteSubscribed;
                PushQuoteSubscriber.OnError += OnPushError;
            }

        }

        /// <summary>
        /// 打开实时行情列表
        /// </summary>
        /// <param name="obj"></param>
        private void OnRealTimeCommand(object obj)
        {
            // Needs a selected row. The selected position's contract is looked up in the cached
            // contract list and the real-time page is opened for it.
            if (CurrentSelctedPositionInfo != null)
            {
                //将合约信息传递到实时册目界面上
                var vm = TradeApi.uiService.Top.DataContext as Presentation.ViewModels.CenterContentViews.QuotationsViewModel;
                if (vm != null)
                {
                    // FirstOrDefault yields null when no cached contract has this ContractId, and
                    // that null is passed on to OpenRealTimePage unchanged.
                    var contractInfo = DataCache.TradeContractList.FirstOrDefault(x => x.ContractId == CurrentSelctedPositionInfo.ContractId);

                    // The quotations view's current tab command is stored in the static
                    // LastTimeCommmand before the real-time page opens.
                    Presentation.ViewModels.CenterContentViews.QuotationsViewModel.LastTimeCommmand = vm.UserSelectionTabCommand;
                    //打开行情查询
                    UserCommon.OpenRealTimePage(contractInfo);
                }
            }
            else
            {
                TradeApi.uiService.ShowEx("请先选择一行持仓");
            }
        }

        /// <summary>
        /// 持仓行情订阅推送错误消息
        /// </summary>
        /// <param name="obj"></param>
        private void OnPushError(Exception obj)
        {
            Logger.WriteLineError("PositionViewModel->OnPushError" + obj.ToString());
        }

        private void OnQuoteSubscribed(IMsg obj)
        {
            // Messages arrive for every page subscribed to the pusher, so anything that is not a
            // quote for the position page is dropped here.
            var itemObj = obj as IQuoteMsg;
            if (itemObj == null || itemObj.PageID != PageID.Trade_Position) return;
           
            var firstObj = obj as NavitagionQuoteMsg;
            if (firstObj != null && ObsPosition != null && ObsPosition.Count > 0)
            {
                double totalVal = 0d;
                foreach (var pos in ObsPosition)
                {
                    // Every row on the pushed contract is updated, not just the first. A contract
                    // held both long and short appears as two rows.
                    if (pos.ContractId == firstObj.ContractId)
                    {
                        //更新最新价到持仓
                        pos.LastPx = Convert.ToDouble(firstObj.LastPx);                        
                        // Recomputes the row's value fields from the new LastPx. DropIncome, which
                        // the total below reads, is taken after this call.
                        BusinessCommon.CalcPositionValue(pos);
                    }
                }

                //计算浮动盈亏
                if (FundAction != null)
                {
                    // The total covers every held position, not only the ones just updated. For
                    // example, DropIncome values of 12.5 and -2.333 sum to 10.167, and the
                    // callback receives 10.17.
                    totalVal += ObsPosition.Sum(pos => pos.DropIncome);                   
                    FundAction(Math.Round(totalVal, 2));
                }
               
            }
        }

        private Command cmdSet;
        private Command cmdBackHandOrder;
        private Command cmdClose;
        private Command cmdRealTime;
        private ViewModel parentVM;

        public Command SetStopCommand
        {
            get { return this.cmdSet; }
            set { this.cmdSet = value; }
        }

        public Command BackHandOrderCommand
        {
            get { return this.cmdBackHandOrder; }
            set { this.cmdBackHandOrder = value; }
        }

        public Command ClosePosCommand
        {
            get { return this.cmdClose;}
            set { this.cmdClose = value; }
        }

        public Command RealTimeCommand {
            get { return this.cmdRealTime; }
            set { this.cmdRealTime = value; }
        }

        public ViewModel ParentViewModel
        {
            get { return parentVM; }
            set { parentVM = value; }
        }

        /// <summary>
        /// A bindable enable flag for the close command. It starts true and raises change
        /// notification whenever it is set.
        /// </summary>
        public bool ClosePosCommandEnable
        {
            get { return _closePosCommandEnable; }
            set { _closePosCommandEnable = value;
            RaisePropertyChanged(() => ClosePosCommandEnable);
            }
        }
        bool _closePosCommandEnable = true;      
        
   /// <summary>
   /// 浮动盈亏更新回调
   /// </summary>
   public Action<double> FundAction; 
   
   private ObservableCollection<PositionInfo> _obsPosition;
   public ObservableCollection<PositionInfo> ObsPosition
   {
       get { return _obsPosition; }
       set
       {
           // The new collection is stored first, then quotes are requested for the ContractIds of
           // all its rows under the position page ID, and only then are bindings notified.
           _obsPosition = value;

           //开始订阅行情
           if (value != null && value.Count >= 0)
           {
               // ContractIds are cast to long because that is the array type Subscribe is given.
               var array = value.Select(t => t.ContractId).Select(x =>(long)x).ToArray();
               PushQuoteSubscriber.Subscribe(TradeApi.uiService.LoginToken, PageID.Trade_Position, array);
           }

           RaisePropertyChanged(() => this.ObsPosition);
       }
   }

   /// <summary>
   /// 图表选项卡显示标题
   /// </summary>
   private string _itemHeader = "持仓";
   public string ItemHeader
   {
       get { return _itemHeader; }
       set
       {
           _itemHeader = value;

           RaisePropertyChanged("ItemHeader");
       }
   }

   private PositionInfo _currentSelctedPositionInfo;
   public PositionInfo CurrentSelctedPositionInfo
   {
       get { return _currentSelctedPositionInfo; }
       set
       {
           // Setting null is ignored, so once a row has been chosen the selection can only move to
           // another row, never clear. Setting the same instance raises no notification.
           if (_currentSelctedPositionInfo != value)
           {
               if (value != null)
               {
                   _currentSelctedPositionInfo = value;
                   RaisePropertyChanged(()=>CurrentSelctedPositionInfo);
               }
           }
       }
   }

   /// <summary>
   /// Called with each fresh position query result. It swaps in the collection, which also
   /// resubscribes quotes, updates the tab title with the row count, and carries the old selection
   /// over to the matching new row.
   /// </summary>
   public void UpdateData(System.Collections.ObjectModel.ObservableCollection<PositionInfo> data)
   {
       ObsPosition = data;

       if (data == null || data.Count <= 0)
       {
           // Covers both a null and an empty result. A list of 3 positions gives the title "持仓(3)"
           // in the else branch below.
           ItemHeader = "持仓(0)";
       }
       else
       {
           ItemHeader = string.Format("持仓({0})", ObsPosition.Count);

           // With nothing selected there is no selection to carry over.
           if (CurrentSelctedPositionInfo == null)
           {
               return;
           }

           foreach (var item in ObsPosition)
           {
               // Rows are matched by Symbol and PosSide because the new collection holds new
               // instances. Matching on Symbol alone would confuse a long and a short row on the
               // same instrument.
               if (item.Symbol == CurrentSelctedPositionInfo.Symbol && item.PosSide == CurrentSelctedPositionInfo.PosSide)
               {
                   // The reassignment is queued on the UI dispatcher rather than run inline. The
                   // selection therefore changes after UpdateData returns, once the grid has taken
                   // the new collection.
                   Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                   {
                       CurrentSelctedPositionInfo = item;
                   }));

                   // Only the first matching row is reselected.
                   break;
               }
           }
       }
   }
 
        /// <summary>
        /// Opens the close-position popup for the selected row. A row whose CanCloseVol is exactly
        /// 0 is refused with a message.
        /// </summary>
        public void OnClosePosCommand(object obj)
        {
            // With no selection the user is asked to choose a row first.
            if (CurrentSelctedPositionInfo == null)
            {
                TradeApi.uiService.ShowEx("请先选择一行持仓");
            }
            else if (CurrentSelctedPositionInfo.CanCloseVol == 0)
            {
                TradeApi.uiService.ShowEx("可用数量为0，无法平仓");
            }
            else
            {
                var vm = new ClosePosViewModel(CurrentSelctedPositionInfo);
                    UserCommon.CreatePopWindow(vm);
              
            }           
        }

        /// <summary>
        /// 反手下单
        /// </summary>
        /// <param name="obj"></param>
        private void OnBackHandOrderCommand(object obj) {
            // Reversing needs a closable volume just as closing does, and it also asks for a
            // selected row first.
            if (CurrentSelctedPositionInfo == null)
            {
                TradeApi.uiService.ShowEx("请先选择一行持仓");
            }
            else if (CurrentSelctedPositionInfo.CanCloseVol == 0)
            {
                TradeApi.uiService.ShowEx("可用数量为0，无法下反手单");
            }
            else {
                // The reverse-order popup gets the same selected position instance that the grid
                // holds.
                var vm = new BackHandOrderViewModel(CurrentSelctedPositionInfo);
                UserCommon.CreatePopWindow(vm);
            }

        }

        /// <summary>
        /// 刷新
        /// </summary>
        /// <param name="obj"></param>
        private void OnRefreshCommand(object obj)
        {            
            // Dispatches to the parent's own position query. A parent of any other type makes this
            // command do nothing.
            if (ParentViewModel is TradeRightViewModel)
            {
                (ParentViewModel as TradeRightViewModel).QryPosInfo(0);
            }
            else if (ParentViewModel is ManualAccountRightViewModel)
            {
                (ParentViewModel as ManualAccountRightViewModel).QueryPosition();
            } 
            else if(ParentViewModel is StrategyAccountRightViewModel)
            {
                (ParentViewModel as StrategyAccountRightViewModel).QueryPosition();
            }                  
        }

        /// <summary>
        /// 设置止盈/损
        /// </summary>
        /// <param name="obj"></param>
        public void OnSetStopCommand(object obj)
        {
            // Unlike closing and reversing, having no selection here gives no message. Closable
            // volume is not checked either.
            if (CurrentSelctedPositionInfo != null)
            {                
                var vm = new StopLossOrProfitViewModel(CurrentSelctedPositionInfo);
                UserCommon.CreatePopWindow(vm);
            }
        }
       
        /// <summary>
        /// Detaches the two handlers attached in the constructor so the pusher stops calling this
        /// instance. It is harmless when they were never attached.
        /// </summary>
        public void Dispose()
        {
            PushQuoteSubscriber.OnReceiveQuoteMsg -= OnQuoteSubscribed;
            PushQuoteSubscriber.OnError -= OnPushError;
        }
    }
}
