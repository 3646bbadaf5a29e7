/*
 * Shows a confirmation dialog for closing one position and sends a quick-close order. The
 * constructor fills the hand count from the position's closable volume and loads the order-type
 * list. In real trade that list comes from the server's quick-close config; otherwise it is two
 * local entries. On OK, the code fetches the contract's quote, chooses a price from the selected
 * order type and the position side, then disables the button and calls QuickClose. The callback
 * re-enables the button, then either shows the error or closes the dialog and shows a notice,
 * logging count point 101 in real trade.
 */
using ElviLor.DataManager;
using ElviLor.DataManager.Apis;
using ElviLor.Infrastructure.Commands;
using ElviLor.Infrastructure.Enums;
using ElviLor.Infrastructure.Extensions;
using ElviLor.Infrastructure.Models.WebResposeModels;
using ElviLor.Infrastructure.Models.WebResposeModels.Trade;
using ElviLor.Infrastructure.Models.WebResposeModels.Trade.More;
using ElviLor.Infrastructure.Utilities;
using ElviLor.Presentation.ViewModels.Common;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;

namespace ElviLor.Presentation.ViewModels.Trade
{
    public class ClosePosViewModel : PopWinViewModel
    {
        PositionInfo _posInfo;
        /// <summary>
        /// Starts at 1, but the constructor overwrites it with CanCloseVol.
        /// </summary>
        int _realCloseHand = 1;
        string _btnText = "确定";
        bool _btnIsEnabled = true;
        int _maxHand;
        ObservableCollection<OrderTypeEntity> _obsOrderType;
        int _defaultOrderType;

        public ClosePosViewModel(PositionInfo pos)
        {
            this._posInfo = pos;

            // Both start at CanCloseVol, so the dialog defaults to closing the whole closable
            // volume. The RealCloseHand setter stores any value and does not check it against
            // MaxHand.
            this.MaxHand = pos.CanCloseVol;
            this.RealCloseHand = pos.CanCloseVol;

            WinTitle = "确认平仓";

            OkCommand = new Command("确认平仓确定", OnOkCommand);


            //报价类型 初始化 
            _obsOrderType = new ObservableCollection<OrderTypeEntity>();

            // In real trade the list stays empty and DefaultOrderType stays 0 until the config
            // callback fills them on the dispatcher. Before that, OK would switch on type 0.
            if (TradeApi.IsRealTrade)
            {
                //查询默认信息
                CommunicationFactory.QryOrderConfigByType(OrderConfigTypeEnum.QuickCloseOrder, OnQryOrderConfigByTypeBack);
            }
            else
            {
                var orderTypes = new List<OrderTypeEntity>
                {
                    new OrderTypeEntity{ OrderType=(int)OrderType.UpLimit,OrderTypeStr=OrderType.UpLimit.Description()},
                    new OrderTypeEntity{ OrderType=(int)OrderType.DST,OrderTypeStr=OrderType.DST.Description()}
                };
                ObsOrderType.AddRange(orderTypes);
                // First() cannot fail here because the list was given two entries just above.
                DefaultOrderType = ObsOrderType.First().OrderType;
            }
        }



        /// <summary>
        /// 确认
        /// </summary>
        public Command OkCommand { get; set; }
        /// <summary>
        /// 持仓信息
        /// </summary>
        public PositionInfo PosInfo
        {
            get { return _posInfo; }
            set
            {
                _posInfo = value;
                this.RaisePropertyChanged("PosInfo");
            }
        }
        /// <summary>
        /// 手数
        /// </summary>
        public int RealCloseHand
        {
            get { return _realCloseHand; }
            set
            {
                _realCloseHand = value;
                this.RaisePropertyChanged("RealCloseHand");
            }
        }
        /// <summary>
        /// 最大手数
        /// </summary>
        public int MaxHand
        {
            get { return _maxHand; }
            set
            {
                _maxHand = value;
                this.RaisePropertyChanged("MaxHand");
            }
        }
        /// <summary>
        /// 价格类型
        /// </summary>
        public ObservableCollection<OrderTypeEntity> ObsOrderType
        {
            get { return _obsOrderType; }
            set
            {
                _obsOrderType = value;
                this.RaisePropertyChanged("ObsOrderType");
            }
        }
        /// <summary>
        /// 默认价格类型
        /// </summary>
        public int DefaultOrderType
        {
            get { return _defaultOrderType; }
            set
            {
                _defaultOrderType = value;
                this.RaisePropertyChanged("DefaultOrderType");
            }
        }
        public string BtnText
        {
            get { return _btnText; }
            set
            {
                _btnText = value;
                this.RaisePropertyChanged(() => BtnText);
            }
        }

        /// <summary>
        /// The setter updates BtnText before raising BtnIsEnabled, so the label switches between
        /// its two texts together with the enabled state.
        /// </summary>
        public bool BtnIsEnabled
        {
            get { return _btnIsEnabled; }
            set
            {
                _btnIsEnabled = value;

                if (value)
                {
                    BtnText = "确定";
                }
                else
                {
                    BtnText = "处理中...";
                }

                this.RaisePropertyChanged(() => BtnIsEnabled);

            }
        }

        #region 确定按钮 平仓 

        private void OnOkCommand(object obj)
        {
            ResetErrorEmpty();

            // The quote result is returned directly and checked through ErrorNo. If the call
            // succeeds with no data rows, the method returns without a message and the button
            // stays enabled.
            var contractWithPrice = CommunicationFactory.TradeContractModelWithPrice(PosInfo.ContractId.ToString());

            if (contractWithPrice.ErrorNo != 0)
            {
                TradeApi.uiService.ShowEx(string.Format("快速平仓获取[{0}]行情失败:失败原因:{1}", PosInfo.ContractId, contractWithPrice.ErrorInfo));
                return;
            }

            var contractWithPriceModel = contractWithPrice.Data.FirstOrDefault();
            if (contractWithPriceModel == null)
            {
                return;
            }

            var price = 0.0;
            // Any order type not listed below leaves price at 0.0, and the order is still sent.
            // BoardPrice can only be selected when the server list supplies it, because the local
            // list has only UpLimit and DST.
            switch ((OrderType)DefaultOrderType)
            {
                //涨跌停价
                case OrderType.UpLimit:
                    // A long position is closed at the lower board price and a short position at
                    // the upper board price.
                    if (PosInfo.PosSide == PosSide.Long)
                    {
                        price = contractWithPriceModel.DownBoardPrice;//买卖取反  先平前多  再开后空 且 平开同价 
                    }
                    else
                    {
                        price = contractWithPriceModel.UpBoardPrice;
                    }
                    break;
                //对手价
                case OrderType.DST:
                    // Opponent price: a long closes at bid level 1 and a short at ask level 1,
                    // which is the best quote on the other side.
                    if (PosInfo.PosSide == PosSide.Long)
                    {
                        price = contractWithPriceModel.BidPrice1;
                    }
                    else
                    {
                        price = contractWithPriceModel.AskPrice1;
                    }
                    break;
                //盘口价
                case OrderType.BoardPrice:
                    // This is the reverse of DST: a long uses ask level 1 and a short uses bid
                    // level 1.
                    if (PosInfo.PosSide == PosSide.Long)
                    {
                        price = contractWithPriceModel.AskPrice1;
                    }
                    else
                    {
                        price = contractWithPriceModel.BidPrice1;
                    }
                    break;
            }
            // The button is disabled only after a price has been chosen, so the early returns
            // above leave it usable. OnOkCommandBack enables it again.
            BtnIsEnabled = false;

            CommunicationFactory.QuickClose(PosInfo.Symbol, PosInfo.Exchange, RealCloseHand, PosInfo.PosSide,
                DefaultOrderType, price, OnOkCommandBack);
        }

        private void OnOkCommandBack(WebResposeBaseModel model)
        {
            // Re-enabled at once, before the rest of the handling is queued onto the UI
            // dispatcher.
            BtnIsEnabled = true;

            Application.Current.Dispatcher.BeginInvoke((Action)delegate ()
            {
                if (model == null)
                {
                    var errorMsg = @"[右键平仓]返回 model is null";
                    ErrorInfo = errorMsg;

                    // A null reply is logged as count point 101 with a fixed message, but only in
                    // real trade.
                    if (TradeApi.IsRealTrade)
                    {
                        UserCountPointMonitor.AddUserCountPoint(101, TradeApi.TradeAccount, errorMsg);
                    }
                }
                else
                {
                    if (model.ErrorNo != 0)
                    {
                        ErrorInfo = model.ErrorInfo;
                    }
                    else
                    {
                        // Only success closes the dialog. On failure the server text goes to
                        // ErrorInfo and the dialog stays open, so the user can retry.
                        CloseAction();

                        TradeApi.uiService.ShowEx("委托已报送");
                    }

                    // In real trade, every non-null reply is logged under 101, whether it
                    // succeeded or failed.
                    if (TradeApi.IsRealTrade)
                    {
                        UserCountPointMonitor.AddUserCountPoint(101, TradeApi.TradeAccount, $"[右键平仓]返回结果:{model.ErrorInfo}");
                    }
                }
            });

        }

        private void OnQryOrderConfigByTypeBack(OrderConfigByTypeModel model)
        {

            Application.Current.Dispatcher.BeginInvoke((Action)delegate ()
            {
                // A null model is ignored here. When the call succeeds the server list is
                // appended, so this depends on the list being empty before this runs.
                if (model == null)
                {
                    return;
                }
                if (model.ErrorNo == 0)
                {
                    ObsOrderType.AddRange(model.Data);
                    /*
                     * key 委托类型type 1：开仓类型；2平仓类型；3.持仓止损；4.持仓止赢；5.条件单类型；6.数量交割类型
                     */
                    var type = 2;
                    // Key 2 is the close-order entry in the key list above. A stored preference
                    // there wins; otherwise the first entry of the list becomes the default.
                    if (TradeApi.DicOrderConfig.ContainsKey(type))
                    {
                        DefaultOrderType = TradeApi.DicOrderConfig[type];
                    }
                    else
                    {
                        //默认赋值第一个
                        DefaultOrderType = ObsOrderType.First().OrderType;
                    }

                }
                else
                {
                    ErrorInfo = model.ErrorInfo;
                }


            });
        }

        #endregion
    }
}
