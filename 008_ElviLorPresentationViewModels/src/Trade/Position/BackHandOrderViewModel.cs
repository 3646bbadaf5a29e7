/*
 * Drives a confirmation popup that reverses an open position in one order. The constructor sets
 * both the maximum and the chosen quantity to the position's closable volume, then fills the
 * order-type list. In real trading it asks the server for the back-hand order configuration and
 * fills the list in a callback. Otherwise it builds the list locally from the OrderType enum. Both
 * paths end in SetDefaultOrderType. On OK it fetches the contract's prices, disables the button
 * and sends the reverse order; the callback re-enables the button on the UI thread and closes the
 * window on success.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using ElviLor.Infrastructure.Commands;
using ElviLor.Infrastructure.Extensions;
using ElviLor.Infrastructure.Models.WebResposeModels.Trade;
using ElviLor.Infrastructure.Models.WebResposeModels.Trade.More;
using ElviLor.Infrastructure.Enums;
using ElviLor.Infrastructure.Utilities;
using ElviLor.Presentation.ViewModels.Common;
using ElviLor.DataManager.Apis;
using ElviLor.DataManager;
using ElviLor.Infrastructure.Models.WebResposeModels;
using System.Collections.ObjectModel;

namespace ElviLor.Presentation.ViewModels.Trade.Position
{
    public class BackHandOrderViewModel : PopWinViewModel
    {
        #region 属性
        /// <summary>
        /// Options bound to the order-type selector, filled once, either from the server callback
        /// or from the local enum list.
        /// </summary>
        private ObservableCollection<OrderTypeEntity> _obsOrderType;

        /// <summary>
        /// Order type sent with the reverse order; SetDefaultOrderType sets it first, and the view
        /// may change it.
        /// </summary>
        private int _defaultOrderType;

        private PositionInfo _posInfo;

        /// <summary>
        /// Upper bound for the quantity the user may enter, taken from the position's closable
        /// volume.
        /// </summary>
        private int _maxHand;

        private string _btnText = "确定";

        private bool _btnIsEnabled = true;

        /// <summary>
        /// Starts at 1, but the constructor replaces it with the full closable volume, so by
        /// default the whole position is reversed.
        /// </summary>
        private int _realBackHand = 1;

        public BackHandOrderViewModel(PositionInfo pos)
        {
            _posInfo = pos;
            MaxHand = pos.CanCloseVol;
            RealBackHand = pos.CanCloseVol;
            WinTitle = "反手下单确认";
            OkCommand = new Command("反手下单确定", OnOkCommand);
            _obsOrderType = new ObservableCollection<OrderTypeEntity>();
            if (TradeApi.IsRealTrade)
            {
                CommunicationFactory.QryOrderConfigByType(OrderConfigTypeEnum.BackHandOrder, OnQryOrderConfigByTypeBack);
            }
            else
            {
                // The simulated list leaves out FullyOrKill and FullyCommission; each remaining
                // value becomes one OrderTypeEntity below.
                var orderTypes = Utility.GetEnumTypeListExcept<OrderType>(new List<System.Enum> { OrderType.FullyOrKill, OrderType.FullyCommission });
                var types = new List<OrderTypeEntity>(orderTypes.Count);
                foreach (var orderType in orderTypes)
                {
                    var item = new OrderTypeEntity(orderType.Value, orderType.Text);
                    types.Add(item);
                }
                ObsOrderType.AddRange(types);
                // Must run after the list is filled, because its fallback reads the first entry.
                SetDefaultOrderType();
            }
        }
        #endregion

        #region 属性
        /// <summary>
        /// 确定按钮显示文本
        /// </summary>
        public string BtnText
        {
            get { return _btnText; }
            set
            {
                _btnText = value;
                RaisePropertyChanged(() => BtnText);
            }
        }

        /// <summary>
        /// 反手下单确认按钮是否启用
        /// </summary>
        public bool BtnIsEnabled
        {
            get { return _btnIsEnabled; }
            set
            {
                _btnIsEnabled = value;
                // The setter also swaps the button label, so callers only toggle this flag: false
                // shows "处理中..." and true restores "确定".
                if (value)
                {
                    BtnText = "确定";
                }
                else
                {
                    BtnText = "处理中...";
                }
                RaisePropertyChanged(() => BtnIsEnabled);
            }
        }
        #endregion

        #region 事件回调
        private void OnQryOrderConfigByTypeBack(OrderConfigByTypeModel model)
        {
            // The body runs through the dispatcher, so the collection and the error text are
            // changed on the UI thread.
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                // A null reply is dropped without a message, which leaves the list empty and the
                // default unset.
                if (model == null)
                {
                    return;
                }
                if (model.ErrorNo == 0)
                {
                    ObsOrderType.AddRange(model.Data);
                    SetDefaultOrderType();
                }
                else
                {
                    ErrorInfo = model.ErrorInfo;
                }
            }));
        }
        #endregion

        /// <summary>
        /// 设置默认报单类型
        /// </summary>
        private void SetDefaultOrderType()
        {
            // Saved defaults are keyed by the enum's integer value, so this key only finds the
            // back-hand setting.
            int type = (int)OrderConfigTypeEnum.BackHandOrder;
            if (TradeApi.DicOrderConfig.ContainsKey(type))
            {
                DefaultOrderType = TradeApi.DicOrderConfig[type];
            }
            else
            {
                // First() throws on an empty list, so this fallback needs at least one order type
                // to have been added.
                DefaultOrderType = ObsOrderType.First().OrderType;
            }
        }

        public ObservableCollection<OrderTypeEntity> ObsOrderType
        {
            get { return _obsOrderType; }
            set { _obsOrderType = value; RaisePropertyChanged("ObsOrderType"); }
        }

        public int DefaultOrderType
        {
            get { return _defaultOrderType; }
            set { _defaultOrderType = value; RaisePropertyChanged("DefaultOrderType"); }
        }

        public ElviLor.Infrastructure.Commands.Command OkCommand { get; set; }

        public PositionInfo PosInfo
        {
            get { return _posInfo; }
            set { _posInfo = value; RaisePropertyChanged("PosInfo"); }
        }

        /// <summary>
        /// 反手手数
        /// </summary>
        public int RealBackHand
        {
            get { return _realBackHand; }
            set { _realBackHand = value; RaisePropertyChanged("RealBackHand"); }
        }

        public int MaxHand
        {
            get { return _maxHand; }
            set { _maxHand = value; RaisePropertyChanged("MaxHand"); }
        }
        private void OnOkCommand(object obj)
        {
            // The quote is fetched on each click from the position's contract id, and the result
            // is read straight from the returned entity.
            var resEntity = CommunicationFactory.TradeContractModelWithPrice(PosInfo.ContractId.ToString());
            if (resEntity.ErrorNo != 0)
            {
                TradeApi.uiService.ShowEx(string.Format("反手下单获取[{0}]行情失败:失败原因:{1}", PosInfo.ContractId, resEntity.ErrorInfo));
                return;
            }
            // If no price row comes back, nothing is sent and the button stays enabled.
            ContractWithPrice cwp = resEntity.Data.FirstOrDefault();
            if (cwp != null)
            {
                // Disabled before sending so the order cannot be sent again while a request is
                // pending; OnOkCommandBack turns it back on.
                BtnIsEnabled = false;
                CommunicationFactory.BackOrderHandOrder(PosInfo.Symbol, PosInfo.Exchange,
                      RealBackHand, DefaultOrderType, PosInfo.PosSide, cwp.DownBoardPrice, cwp.UpBoardPrice, OnOkCommandBack);
            }

        }

        private void OnOkCommandBack(WebResposeBaseModel model)
        {
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                // The button is re-enabled first, so it becomes usable again whatever the outcome.
                BtnIsEnabled = true;
                if (model == null)
                {
                    string errorInfo = "BackOrderHandOrder back model is null";
                    ErrorInfo = errorInfo;
                    return;
                }
                if (model.ErrorNo == 0)
                {
                    if (TradeApi.IsRealTrade)
                    {
                        // A user-action record for the sent order is written only for real
                        // accounts.
                        UserCountPointMonitor.AddUserCountPoint((int)UserActionEventEnum.TradeSendOrder, TradeApi.TradeAccount, "[反手下单]返回结果:" + model.ErrorInfo);
                    }
                    CloseAction();
                }
                else
                {
                    ErrorInfo = model.ErrorInfo;
                }
            }));
        }
    }
}
