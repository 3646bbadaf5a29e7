/*
 * Edits an untriggered take-profit or stop-loss order in a popup. The constructor copies the
 * order's fields, looks up the contract by symbol to get decimal places, price step and lot size,
 * and subscribes to pushed quotes so LastPrice stays current. Every change to Price, Quantity or
 * IsAll recomputes PredictValue through Utility.CalcStopPredictValue, and its sign sets
 * PredictText. OK checks the trigger price against the last price for the stop type and side, then
 * sends the change, using -1 for the whole position. Both success and close go through
 * OnCloseComamnd, which unsubscribes before closing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using ElviLor.Infrastructure.Utilities;
using ElviLor.Infrastructure.Enums;
using ElviLor.Infrastructure.Commands;
using ElviLor.Infrastructure.Models.WebResposeModels.Trade.StopOrder;
using ElviLor.DataManager.Apis;
using ElviLor.Infrastructure.Models.WebResposeModels;
using ElviLor.DataManager.Msg;
using ElviLor.Presentation.ViewModels.Common;
using ElviLor.DataManager.TCP;
using ElviLor.Infrastructure.Events;
using ElviLor.DataManager.DataCache;
using ElviLor.Infrastructure.Events.CustomEvents;
using ElviLor.Core;

namespace ElviLor.Presentation.ViewModels.Trade.StopOrder
{
    /// <summary>
    /// 修改止盈止损
    /// </summary>
    public class StopLossOrderModifyViewModel : PopWinViewModel
    {
        private List<EnumCombox> orderTypeList;
        /// <summary>
        /// 止盈单类型列表
        /// </summary>
        public List<EnumCombox> OrderTypeList
        {
            get { return orderTypeList; }
            set { orderTypeList = value; RaisePropertyChanged("OrderTypeList"); }
        }

        private List<EnumCombox> stopOrderList;

        private int stopOrderTypeValue;

        /// <summary>
        /// Position size used for the projection when the whole position is chosen; the
        /// constructor's positionQty defaults to 1.
        /// </summary>
        private int _allHandQty;

        /// <summary>
        /// True when the order covers the whole position; set only through StopOrderTypeValue when
        /// it becomes -1.
        /// </summary>
        private bool isAll;
        public ElviLor.Infrastructure.Commands.Command CloseCommand { get; set; }
        public ElviLor.Infrastructure.Commands.Command OkCommand { get; set; }


        public StopLossOrderModifyViewModel(StopOrderNotTrigger order, double lastPrice,double avgPx,int positionQty=1)
        {
           // Written to the field directly because Order is not yet assigned and the Quantity
           // setter reads Order.StopType.
           _quantity = 1;
            // StopType 1 is treated as take-profit everywhere in this class, both in the title and
            // in the OK checks; any other value is stop-loss.
            if (order.StopType == 1)
            {
                WinTitle = "修改止盈单";
            }
            else
            {
                WinTitle = "修改止损单";
            }
            _allHandQty = positionQty;
            Order = order;
            LastPrice = lastPrice;
            AvgPx = avgPx;
            // A stored quantity of -1 means the whole position. Setting -1 turns IsAll on, which
            // projects with _allHandQty; otherwise the stored quantity goes through the Quantity
            // setter.
            if (order.Quantity == -1)
            {
                StopOrderTypeValue = -1;
            }
            else
            {
                StopOrderTypeValue = 0;
                Quantity = order.Quantity;
            }
            OrderTypeList = Utility.GetEnumTypeListExcept<StopProfitOrLossOrderType>();
            stopOrderList = Utility.GetEnumTypeListExcept<StopOrderType>();
            CloseCommand = new Command("关闭修改止盈/损", OnCloseComamnd);
            OkCommand = new Command("确定修改止盈/损", OnOkCommand);
            DefaultTypeValue = order.OrderType;
            PosSide = order.PosSide;
            // The contract is matched by symbol. If none is found, ContractId stays 0, Price stays
            // 0, and no quotes are subscribed.
            var contractInfo = DataCache.TradeContractList.FirstOrDefault(x => x.Symbol == order.Symbol);
            if (contractInfo != null)
            {
                ContractId = contractInfo.ContractId;
                var tuple = UserCommon.GetPointStepLotByContractId(contractInfo.ContractId);
                if (tuple != null)
                {
                    DecimalPoint = tuple.Item1;
                    PriceStep = tuple.Item2;
                    Lots = tuple.Item3;
                    ContractDes = string.Format("{0}({1})", contractInfo.ContractName, contractInfo.Symbol);
                    // Assigned after step and lots are known, so the projection made by the Price
                    // setter uses the contract's real values.
                    Price = order.TriggerPrice;
                }
                // The handler is attached to a shared static event and the contract is subscribed
                // under PageID.BuySellModify; UnInitialize undoes both.
                PushQuoteSubscriber.OnReceiveQuoteMsg += new Action<ElviLor.DataManager.Msg.IMsg>(OnQuoteSubscribed);
                PushQuoteSubscriber.Subscribe(TradeApi.uiService.LoginToken, PageID.BuySellModify, new long[] { contractInfo.ContractId });

            }
        }

        public override void UnInitialize()
        {
            base.UnInitialize();
            PushQuoteSubscriber.Unsubscribe(TradeApi.uiService.LoginToken, PageID.BuySellModify, new long[] { ContractId });
            PushQuoteSubscriber.OnReceiveQuoteMsg -= new Action<ElviLor.DataManager.Msg.IMsg>(OnQuoteSubscribed);
        }

        public int ContractId { get; set; }


        /// <summary>
        /// Every quote pushed through the shared event arrives here. This handler only takes
        /// navigation quotes for this page and this contract.
        /// </summary>
        private void OnQuoteSubscribed(IMsg obj)
        {
            var m = obj as IQuoteMsg;
            if (m == null || m.PageID != PageID.BuySellModify)
            {
                return;
            }
            var model = obj as NavitagionQuoteMsg;
            if (model != null)
            {
                if (model.ContractId == ContractId)
                {
                    // The pushed last price is a string that may carry a sign, which is stripped
                    // before parsing, e.g. "+3520.5" becomes 3520.5.
                    LastPrice =Convert.ToDouble(model.LastPx.TrimStart(new char[] { '+', '-' }));
                }
            }

        }
        /// <summary>
        /// 持仓方向
        /// </summary>
        public PosSide PosSide { get; set; }
        private double lastPrice;
        public double LastPrice
        {
            get { return lastPrice; }
            set { lastPrice = value; AutoRaisePropertyChanged("LastPrice"); }
        }

        /// <summary>
        /// Trigger rules: a long take-profit must be above the last price and a short one below it.
        /// A long stop-loss must be below and a short one above. Equal prices are rejected, e.g. a
        /// long take-profit at 3500 with the last price at 3500.
        /// </summary>
        private void OnOkCommand(object obj)
        {
            ResetErrorEmpty();
            if (Order.StopType == 1)
            {
                if (Order.PosSide == PosSide.Long)
                {
                    if (Price <= LastPrice)
                    {
                        ErrorInfo = "止盈触发价必须大于合约最新价";
                        return;
                    }
                }
                else
                {
                    if (Price >= LastPrice)
                    {
                        ErrorInfo = "止盈触发价必须小于合约最新价";
                        return;
                    }
                }
            }
            else
            {
                if (Order.PosSide == PosSide.Long)
                {
                    if (Price >= LastPrice)
                    {
                        ErrorInfo = "止损触发价必须小于合约最新价";
                        return;
                    }
                }
                else
                {
                    if (Price <= LastPrice)
                    {
                        ErrorInfo = "止损触发价必须大于合约最新价";
                        return;
                    }
                }
            }
            // -1 is sent to mean the whole position, matching how the constructor reads a stored
            // -1.
            int quantity = IsAll ? -1 : Quantity;
            TradeApi.ModifyPosStopOrder(Order.StopId, Price, DefaultTypeValue, quantity, OnModifyBack);
        }


        private string _predictText;
        public string PredictText
        {
            get { return _predictText; }
            set { _predictText = value; AutoRaisePropertyChanged("PredictText"); }
        }

        public string ContractDes { get; set; }


        private double _price;
        public double Price
        {
            get { return _price; }
            // Changing the price recomputes the projection from the typed quantity, or from the
            // full position size when IsAll is set.
            set { _price = value; PredictValue = Utility.CalcStopPredictValue(Order.StopType, (int)Order.PosSide, value, AvgPx, PriceStep, Lots, IsAll ? _allHandQty : Quantity); AutoRaisePropertyChanged("Price"); }
        }

        private int _quantity;
        public int Quantity
        {
            get { return _quantity; }
            // Unlike Price, this projection always uses the typed value passed in.
            set { _quantity = value; PredictValue = Utility.CalcStopPredictValue(Order.StopType, (int)Order.PosSide, Price, AvgPx, PriceStep, Lots, value); AutoRaisePropertyChanged("Quantity"); }
        }

        public int Lots { get; set; }
        public int DecimalPoint { get; set; }
        public double PriceStep { get; set; }

        private double _predictValue;
        public double PredictValue
        {
            get { return _predictValue; }
            set
            {
                _predictValue = value;
                // Zero is shown as a loss, since only a strictly positive value counts as profit.
                if (value > 0)
                {
                    PredictText = "盈利";
                }
                else
                {
                    PredictText = "亏损";
                }
                AutoRaisePropertyChanged("PredictValue");
            }
        }
        public int StopOrderTypeValue
        {
            get { return stopOrderTypeValue; }
            set
            {
                stopOrderTypeValue = value;
                // Picking the -1 entry in the stop-order type list is what switches to
                // whole-position mode.
                IsAll = value == -1;
                RaisePropertyChanged("StopOrderTypeValue");
            }
        }
        public bool IsAll
        {
            get { return isAll; }
            set
            {
                isAll = value;
                // Only switching on recomputes here, using the full position size; switching off
                // keeps the current projection until Price or Quantity changes.
                if (value)
                {
                    PredictValue = Utility.CalcStopPredictValue(Order.StopType, (int)Order.PosSide, Price, AvgPx, PriceStep, Lots, _allHandQty);
                }
                RaisePropertyChanged("IsAll");
            }
        }
        /// <summary>
        /// 止盈止损类型
        /// </summary>
        public List<EnumCombox> StopOrderList
        {
            get { return stopOrderList; }
            set { stopOrderList = value; RaisePropertyChanged("StopOrderList"); }
        }

        private int _defaultTypeValue;
        public int DefaultTypeValue
        {
            get { return _defaultTypeValue; }
            set { _defaultTypeValue = value; AutoRaisePropertyChanged("DefaultTypeValue"); }
        }

        public double AvgPx { get; set; }

        /// <summary>
        /// The reply is read directly. On success the refresh and close run on the UI thread; on
        /// failure the error code and text go to the shared trade-error handler with a caller tag.
        /// </summary>
        private void OnModifyBack(WebResposeBaseModel model)
        {
            if (model.ErrorNo == 0)
            {
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        var tradeView = TradeApi.uiService.CreateOrGetWindow(TradeApi.tradeMainWindowName) as ElviLor.Infrastructure.Interfaces.IWindow;
                        var viewModel = tradeView.ViewModel as TradeViewModel;
                        if (viewModel != null)
                        {
                            // The refresh matches the visible tab: the position tab is refreshed
                            // through an event, the conditional-order tab by querying again.
                            if (viewModel.TotalAccountViewModel.RightViewModel.PosTabSelected)
                            {//持仓页
                                EventAggregator.Instance.GetEvent<GeneralStopOrderModifyEvent>().Publish(true);
                            }
                            else
                            {//条件单页
                                viewModel.TotalAccountViewModel.RightViewModel.QueryStopOrderNotTrigger();
                            }
                        }
                        // Closes through OnCloseComamnd so the quote subscription is released as
                        // well.
                        OnCloseComamnd(null);
                    }));
            }
            else
            {
                TradeErrorBaseModel.DoTradeError(model.ErrorNo, model.ErrorInfo, "GeneralStopOrderModifyViewModel->OnModifyBack()");
            }

        }

        private void OnCloseComamnd(object obj)
        {
            // Unsubscribes before the window closes, so no more quotes reach this instance through
            // the static event.
            UnInitialize();
            CloseAction();
        }

        private StopOrderNotTrigger _order;
        public StopOrderNotTrigger Order
        {
            get { return _order; }
            set { _order = value; AutoRaisePropertyChanged("Order"); }
        }
    }
}
