/*
 * Drives the stop-order dialog for one position. The constructor seeds the form from the position:
 * the opening average price, the contract's price step and lot size, stop-profit, a market order
 * after trigger, the whole position, and the last price as trigger price. It also starts a
 * background count of stops already set. Any change to the stop type, quantity mode, trigger price
 * or lots recomputes the predicted profit or loss. OK checks the trigger price against the live
 * last price and the lots against the position volume, then sends the order; on success it reloads
 * the trade window and closes.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Windows.Threading;
using ElviLor.Core;
using ElviLor.DataManager.Apis;
using ElviLor.Infrastructure.Commands;
using ElviLor.Infrastructure.Enums;
using ElviLor.Infrastructure.Models.WebResposeModels;
using ElviLor.Infrastructure.Models.WebResposeModels.Trade;
using ElviLor.Infrastructure.Utilities;
using ElviLor.Presentation.ViewModels.Common;

namespace ElviLor.Presentation.ViewModels.Trade.StopOrder
{
    /// <summary>
    /// 设置止盈/止损: a new stop-profit (StopType 1) or stop-loss (StopType 2) order on a position,
    /// for the whole position (quantity -1) or a number of lots. The trigger price must lie on the
    /// profit side of the last price for a stop-profit and on the loss side for a stop-loss, as in
    /// StopLossOrderModifyViewModel. After the order is added the trade window reloads its
    /// positions (which carry the stop counts) and its untriggered stop orders.
    /// </summary>
    public class StopLossOrProfitViewModel : PopWinViewModel
    {
        private int _stopTypeValue;
        private int _stopOrderTypeValue;
        private bool _isAll;
        private double _price;
        private int _quantity = 1;
        private int _defaultTypeValue;
        private double _predictValue;
        private string _predictText;
        private string _stopCountText;

        public StopLossOrProfitViewModel(PositionInfo posInfo)
        {
            WinTitle = "设置止盈/止损";
            PosInfo = posInfo;
            ContractDes = string.Format("{0}({1})", posInfo.Name, posInfo.Symbol);
            double avgPx;
            // AvgPx arrives as text; when it does not parse, for example when it is empty,
            // HoldAvgPx is used instead. Invariant culture makes "1234.5" parse the same under any
            // machine locale.
            AvgPx = double.TryParse(posInfo.AvgPx, NumberStyles.Float, CultureInfo.InvariantCulture, out avgPx) ? avgPx : posInfo.HoldAvgPx;
            var tuple = UserCommon.GetPointStepLotByContractId(posInfo.ContractId);
            // Item2 and Item3 become the price step and lot size. With no tuple both stay 0, and
            // those zeros are passed into the profit prediction.
            if (tuple != null)
            {
                PriceStep = tuple.Item2;
                Lots = tuple.Item3;
            }
            StopTypeList = new List<EnumCombox> { new EnumCombox("止盈", 1), new EnumCombox("止损", 2) };
            StopOrderList = Utility.GetEnumTypeListExcept<StopOrderType>();
            OrderTypeList = Utility.GetEnumTypeListExcept<StopProfitOrLossOrderType>();
            // The backing fields are set directly, so their setters do not recompute the
            // prediction yet. Setting StopOrderTypeValue then sets IsAll, whose setter does
            // recompute it while Price is still 0; the next line sets Price and recomputes it with
            // the last price.
            _stopTypeValue = 1;
            _defaultTypeValue = (int)StopProfitOrLossOrderType.MKT;
            StopOrderTypeValue = (int)StopOrderType.All;
            Price = posInfo.LastPx;
            OkCommand = new Command("确定设置止盈/损", OnOkCommand);
            CloseCommand = new Command("关闭设置止盈/损", obj => CloseAction());
            // The count query waits on the server, so it runs on the thread pool. StopCountText
            // stays empty until the query returns, and also stays empty when it fails.
            ThreadPool.QueueUserWorkItem(o => QryStopCount());
        }

        public Command OkCommand { get; set; }
        public Command CloseCommand { get; set; }

        /// <summary>
        /// 持仓
        /// </summary>
        public PositionInfo PosInfo { get; private set; }

        public string ContractDes { get; private set; }

        /// <summary>
        /// 最新价（持仓行情推送更新）
        /// </summary>
        public double LastPrice
        {
            // This is read live from the position, so the OK checks compare against the latest
            // pushed price rather than the price when the dialog opened.
            get { return PosInfo.LastPx; }
        }

        /// <summary>
        /// 开仓均价
        /// </summary>
        public double AvgPx { get; private set; }

        public double PriceStep { get; private set; }
        public int Lots { get; private set; }

        /// <summary>
        /// 止盈 / 止损
        /// </summary>
        public List<EnumCombox> StopTypeList { get; private set; }

        /// <summary>
        /// 全仓 / 手数
        /// </summary>
        public List<EnumCombox> StopOrderList { get; private set; }

        /// <summary>
        /// 触发后的委托价格类型
        /// </summary>
        public List<EnumCombox> OrderTypeList { get; private set; }

        public int StopTypeValue
        {
            get { return _stopTypeValue; }
            set
            {
                _stopTypeValue = value;
                UpdatePredict();
                RaisePropertyChanged(() => StopTypeValue);
            }
        }

        public int StopOrderTypeValue
        {
            get { return _stopOrderTypeValue; }
            set
            {
                _stopOrderTypeValue = value;
                // Choosing the whole position flips IsAll, whose setter makes the prediction use
                // the position volume instead of Quantity.
                IsAll = value == (int)StopOrderType.All;
                RaisePropertyChanged(() => StopOrderTypeValue);
            }
        }

        public bool IsAll
        {
            get { return _isAll; }
            set
            {
                _isAll = value;
                UpdatePredict();
                RaisePropertyChanged(() => IsAll);
            }
        }

        /// <summary>
        /// 触发价
        /// </summary>
        public double Price
        {
            get { return _price; }
            set
            {
                _price = value;
                UpdatePredict();
                RaisePropertyChanged(() => Price);
            }
        }

        /// <summary>
        /// 手数
        /// </summary>
        public int Quantity
        {
            get { return _quantity; }
            set
            {
                _quantity = value;
                UpdatePredict();
                RaisePropertyChanged(() => Quantity);
            }
        }

        public int DefaultTypeValue
        {
            get { return _defaultTypeValue; }
            set
            {
                _defaultTypeValue = value;
                RaisePropertyChanged(() => DefaultTypeValue);
            }
        }

        /// <summary>
        /// 预计盈亏
        /// </summary>
        public double PredictValue
        {
            get { return _predictValue; }
            set
            {
                _predictValue = value;
                // Any value not above zero, including exactly 0, is labelled as a loss.
                PredictText = value > 0 ? "盈利" : "亏损";
                RaisePropertyChanged(() => PredictValue);
            }
        }

        public string PredictText
        {
            get { return _predictText; }
            set
            {
                _predictText = value;
                RaisePropertyChanged(() => PredictText);
            }
        }

        /// <summary>
        /// 该持仓已设置的止盈/止损条数
        /// </summary>
        public string StopCountText
        {
            get { return _stopCountText; }
            set
            {
                _stopCountText = value;
                RaisePropertyChanged(() => StopCountText);
            }
        }

        private void UpdatePredict()
        {
            // For example, a 10-lot position with IsAll true is predicted for 10 lots, even if the
            // Quantity box shows 3.
            int quantity = IsAll ? PosInfo.Volume : Quantity;
            PredictValue = Utility.CalcStopPredictValue(StopTypeValue, (int)PosInfo.PosSide, Price, AvgPx, PriceStep, Lots, quantity);
        }

        private void QryStopCount()
        {
            // Only the total for this symbol and position side is used. An error, a null model or
            // null data leaves the text unchanged.
            var model = TradeApi.QryPosStopOrderTotal(PosInfo.Symbol, (int)PosInfo.PosSide);
            if (model == null || model.ErrorNo != 0 || model.Data == null)
            {
                return;
            }
            var total = model.Data.FirstOrDefault(x => x.Symbol == PosInfo.Symbol && x.PosSide == (int)PosInfo.PosSide);
            if (total != null)
            {
                StopCountText = string.Format("已设置止盈{0}条，止损{1}条", total.StopProfitCount, total.StopLossCount);
            }
        }

        private void OnOkCommand(object obj)
        {
            // Old errors are cleared first, so a check that now passes does not keep showing a
            // stale message.
            ResetErrorEmpty();
            bool isLong = PosInfo.PosSide == PosSide.Long;
            // For example, take a long position with last price 100. A stop-profit needs a trigger
            // above 100, and 100 itself is rejected; a stop-loss needs a trigger below 100. For a
            // short position the two sides swap.
            if (StopTypeValue == 1)
            {
                if (isLong && Price <= LastPrice)
                {
                    ErrorInfo = "止盈触发价必须大于合约最新价";
                    return;
                }
                if (!isLong && Price >= LastPrice)
                {
                    ErrorInfo = "止盈触发价必须小于合约最新价";
                    return;
                }
            }
            else
            {
                if (isLong && Price >= LastPrice)
                {
                    ErrorInfo = "止损触发价必须小于合约最新价";
                    return;
                }
                if (!isLong && Price <= LastPrice)
                {
                    ErrorInfo = "止损触发价必须大于合约最新价";
                    return;
                }
            }
            // Lots are checked only when the whole position is not chosen. With Volume 5, the
            // values 0 and 6 are rejected and 1 to 5 pass.
            if (!IsAll && (Quantity <= 0 || Quantity > PosInfo.Volume))
            {
                ErrorInfo = string.Format("手数必须在1到{0}之间", PosInfo.Volume);
                return;
            }
            // For the whole position, the StopOrderType.All value is sent in the quantity slot
            // instead of the current volume.
            int quantity = IsAll ? (int)StopOrderType.All : Quantity;
            // The tuple items are positional: symbol, exchange, position side, stop type, trigger
            // price, order type after trigger, quantity.
            var order = Tuple.Create(PosInfo.Symbol, (int)PosInfo.Exchange, (int)PosInfo.PosSide, StopTypeValue, Price, DefaultTypeValue, quantity);
            TradeApi.AddPosStopOrder(order, OnAddBack);
        }

        private void OnAddBack(WebResposeBaseModel model)
        {
            // The reply is handled on the main dispatcher because it sets bound properties. On
            // error the dialog stays open and shows the server's message.
            ServiceManager.MainDispatcher.BeginInvoke(VDispatcherPriority.Normal, new Action(() =>
            {
                if (model.ErrorNo != 0)
                {
                    ErrorInfo = model.ErrorInfo;
                    return;
                }
                RefreshTradeWindow();
                CloseAction();
            }));
        }

        /// <summary>
        /// The positions carry the stop counts, so they are queried again with the stop orders.
        /// </summary>
        private static void RefreshTradeWindow()
        {
            // Both reloads run only when a trade window exists; otherwise the dialog just closes.
            var viewModel = TradeCommon.GetTradeViewModel();
            if (viewModel != null)
            {
                viewModel.TotalAccountViewModel.RightViewModel.QryPosInfo(1);
                viewModel.TotalAccountViewModel.RightViewModel.QueryStopOrderNotTrigger();
            }
        }
    }
}
