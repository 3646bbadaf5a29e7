/*
 * Drives a popup that creates a new conditional order or edits an existing one. The order fires on
 * a trigger time and/or on the price rising above or falling below a threshold. The constructor
 * chooses the mode and calls Init, which fills the choice lists, loads the contract, asks the
 * server which offset choices to offer (answered in OnQryConOrderPageBack), and starts a timer
 * that polls the latest price. In edit mode UpdateData then copies the stored order into the bound
 * properties. OnOkCommand assembles a request from those properties and sends it.
 * OnCreateConOrderBack handles the reply, re-sending after a confirmed warning.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ElviLor.Infrastructure.Commands;
using ElviLor.Infrastructure.Models.WebResposeModels;
using ElviLor.Infrastructure.Models.WebResposeModels.Trade.ConditionOrder;
using ElviLor.Infrastructure.Enums;
using ElviLor.Infrastructure.Utilities;
using ElviLor.Infrastructure.Events;
using System.Timers;
using ElviLor.Presentation.ViewModels.Common;
using ElviLor.DataManager.DataCache;
using System.Threading;
using System.Windows;
using ElviLor.DataManager;
using ElviLor.Infrastructure.Events.CustomEvents;
using System.Windows.Controls;
using ElviLor.Core;
using ElviLor.DataManager.Apis;
using Timer = System.Timers.Timer;

namespace ElviLor.Presentation.ViewModels.Trade.ConditionOrder
{
    /// <summary>
    /// 创建条件单 View Model
    /// </summary>
    public class CreateOrModifyConOrderViewModel : PopWinViewModel
    {
        /// <summary>
        /// Polls the contract's latest price. It is created only when Init finds the contract, and
        /// it keeps firing until Dispose stops it.
        /// </summary>
        Timer timerContractDetail;
        /// <summary>
        /// Stops and releases the price-polling timer. The owner must call this when the popup
        /// closes, or the timer keeps querying prices. It is a no-op if Init returned before
        /// creating the timer.
        /// </summary>
        public void Dispose()
        {
            if (timerContractDetail != null)
            {
                timerContractDetail.Stop();
                timerContractDetail.Dispose();
            }
        }
        /// <summary>
        /// 确定命令
        /// </summary>
        public Command OkCommand { get; set; }
        /// <summary>
        /// 合约编码
        /// </summary>
        string contractCode;
        public string ContractCode
        {
            get { return contractCode; }
            set
            {
                contractCode = value;
                this.RaisePropertyChanged("ContractCode");
            }
        }
        /// <summary>
        /// 合约ID
        /// </summary>
        public int ContractId { get; set; }

        /// <summary>
        /// 条件ID（用于修改）
        /// </summary>
        public int ConditionId { get; set; }
        /// <summary>
        /// 当前交易信息
        /// </summary>
        string _latestPrice;
        public string LatestPrice
        {
            get { return _latestPrice; }
            set
            {
                _latestPrice = value;
                this.RaisePropertyChanged("LatestPrice");
            }
        }
        /// <summary>
        /// 涨跌幅
        /// </summary>
        string _upDownRate;
        public string UpDownRate
        {
            get { return _upDownRate; }
            set
            {
                _upDownRate = value;
                this.RaisePropertyChanged("UpDownRate");
            }
        }
        /// <summary>
        /// 真实的品种列表
        /// </summary>
        List<ContractInfo> _searchSectionsList;
        public List<ContractInfo> SearchSectionsList
        {
            get { return _searchSectionsList; }
            set
            {
                _searchSectionsList = value;
                this.RaisePropertyChanged("SearchSectionsList");
            }
        }
        /// <summary>
        /// 是否创建条件单，非创建为修改
        /// </summary>
        public bool IsCreate { get; set; } = true;
        /// <summary>
        /// 类型
        /// </summary>
        List<EnumCombox> orderTypeList;
        /// <summary>
        /// Every assignment selects the first entry as the current order type when the list is
        /// non-empty, in both modes. In edit mode UpdateData must therefore run after this setter.
        /// </summary>
        public List<EnumCombox> OrderTypeList
        {
            get { return orderTypeList; }
            set
            {
                orderTypeList = value;
                if (value.Count > 0)
                {
                    OrderTypeValue = value.First().Value;
                }
                this.RaisePropertyChanged("OrderTypeList");
            }
        }

        int orderTypeValue;
        public int OrderTypeValue
        {
            get { return orderTypeValue; }
            set
            {
                orderTypeValue = value;
                this.RaisePropertyChanged("OrderTypeValue");
            }
        }
        /// <summary>
        /// 方向
        /// </summary>
        List<EnumCombox> orderSideList;
        /// <summary>
        /// Like OrderTypeList, this always selects the first side when the list is non-empty, so an
        /// edited order's side is restored only later by UpdateData.
        /// </summary>
        public List<EnumCombox> OrderSideList
        {
            get { return orderSideList; }
            set
            {
                orderSideList = value;
                if (value.Count > 0)
                {
                    OrderSideValue = value.First().Value;
                }
                this.RaisePropertyChanged("OrderSideList");
            }
        }

        int orderSideValue;
        public int OrderSideValue
        {
            get { return orderSideValue; }
            set
            {
                orderSideValue = value;
                this.RaisePropertyChanged("OrderSideValue");
            }
        }
        /// <summary>
        /// 开平
        /// </summary>
        List<EnumCombox> offSetList;
        /// <summary>
        /// The first entry is selected only in create mode, so in edit mode the offset loaded from
        /// the order survives a later reassignment of the list by OnQryConOrderPageBack.
        /// </summary>
        public List<EnumCombox> OffSetList
        {
            get { return offSetList; }
            set
            {
                offSetList = value;
                if (IsCreate && value.Count > 0)
                {
                    OffSetValue = value.First().Value;
                }
                this.RaisePropertyChanged("OffSetList");
            }
        }

        int offSetValue;
        public int OffSetValue
        {
            get { return offSetValue; }
            set
            {
                offSetValue = value;
                this.RaisePropertyChanged("OffSetValue");
            }
        }
        /// <summary>
        /// 高于
        /// </summary>
        List<EnumCombox> priceMoreList;
        /// <summary>
        /// In create mode, assigning the list defaults the comparison to its first entry. In edit
        /// mode the comparison is left to UpdateData.
        /// </summary>
        public List<EnumCombox> PriceMoreList
        {
            get { return priceMoreList; }
            set
            {
                priceMoreList = value;
                if (IsCreate && value.Count > 0)
                {
                    PriceMoreConValue = value.First().Value;
                }
                this.RaisePropertyChanged("PriceMoreList");
            }
        }

        int priceMoreConValue;
        public int PriceMoreConValue
        {
            get { return priceMoreConValue; }
            set
            {
                priceMoreConValue = value;
                this.RaisePropertyChanged("PriceMoreConValue");
            }
        }
        /// <summary>
        /// 低于
        /// </summary>
        List<EnumCombox> priceLessList;
        /// <summary>
        /// Same create-only defaulting as PriceMoreList, for the lower-price comparison.
        /// </summary>
        public List<EnumCombox> PriceLessList
        {
            get { return priceLessList; }
            set
            {
                priceLessList = value;
                if (IsCreate && value.Count > 0)
                {
                    PriceLessConValue = value.First().Value;
                }
                this.RaisePropertyChanged("PriceLessList");
            }
        }

        int priceLessConValue;
        public int PriceLessConValue
        {
            get { return priceLessConValue; }
            set
            {
                priceLessConValue = value;
                this.RaisePropertyChanged("PriceLessConValue");
            }
        }

        /// <summary>
        /// 时间有效Enum
        /// </summary>
        ConOrderTimeValidTypeEnum _expireTypeValue = ConOrderTimeValidTypeEnum.CurrentTradingDayValid;
        public ConOrderTimeValidTypeEnum ExpireTypeValue
        {
            get { return _expireTypeValue; }
            set
            {
                _expireTypeValue = value;
                this.RaisePropertyChanged("ExpireTypeValue");
            }
        }
        /// <summary>
        /// 触发时间是否选择
        /// </summary>
        bool _triggerTimeIsChecked;
        public bool TriggerTimeIsChecked
        {
            get { return _triggerTimeIsChecked; }
            set
            {
                _triggerTimeIsChecked = value;
                this.RaisePropertyChanged("TriggerTimeIsChecked");
            }
        }
        /// <summary>
        /// PriceMore是否选择
        /// </summary>
        bool _priceMoreIsChecked;
        public bool PriceMoreIsChecked
        {
            get { return _priceMoreIsChecked; }
            set
            {
                _priceMoreIsChecked = value;
                if (value && IsCreate)
                {
                    PriceMoreValue = Convert.ToDouble(LatestPrice);
                }
                else
                {
                    PriceMoreValue = 0;
                }
                this.RaisePropertyChanged("PriceMoreIsChecked");
            }
        }
        /// <summary>
        /// PriceLess是否选择
        /// </summary>
        bool _priceLessIsChecked;
        /// <summary>
        /// Mirrors PriceMoreIsChecked for the lower threshold: a seed from the latest price only
        /// when checked in create mode, otherwise 0.
        /// </summary>
        public bool PriceLessIsChecked
        {
            get { return _priceLessIsChecked; }
            set
            {
                _priceLessIsChecked = value;
                if (value && IsCreate)
                {
                    PriceLessValue = Convert.ToDouble(LatestPrice);
                }
                else
                {
                    PriceLessValue = 0;
                }
                this.RaisePropertyChanged("PriceLessIsChecked");
            }
        }
        /// <summary>
        /// 触发时间
        /// </summary>
        DateTime _timeValue = DateTime.Now;
        public DateTime TimeValue
        {
            get { return _timeValue; }
            set
            {
                _timeValue = value;
                this.RaisePropertyChanged("TimeValue");
            }
        }
        /// <summary>
        /// 大于等于条件
        /// </summary>
        double _priceMoreValue;
        public double PriceMoreValue
        {
            get { return _priceMoreValue; }
            set
            {
                _priceMoreValue = value;
                this.RaisePropertyChanged("PriceMoreValue");
            }
        }
        /// <summary>
        /// 小于等于条价
        /// </summary>
        double _priceLessValue;
        public double PriceLessValue
        {
            get { return _priceLessValue; }
            set
            {
                _priceLessValue = value;
                this.RaisePropertyChanged("PriceLessValue");
            }
        }
        /// <summary>
        /// 价格调阶
        /// </summary>
        double _increment;
        public double Increment
        {
            get { return _increment; }
            set
            {
                _increment = value;
                this.RaisePropertyChanged("Increment");
            }
        }
        /// <summary>
        /// 价格小数位数
        /// </summary>
        int _decimalPlaces;
        public int DecimalPlaces
        {
            get { return _decimalPlaces; }
            set
            {
                _decimalPlaces = value;
                this.RaisePropertyChanged("DecimalPlaces");
            }
        }
        /// <summary>
        /// 手数
        /// </summary>
        int _quantity = 1;
        /// <summary>
        /// Starts at one lot for a new order. Edit mode overwrites it from the stored order.
        /// </summary>
        public int Quantity
        {
            get { return _quantity; }
            set
            {
                _quantity = value;
                this.RaisePropertyChanged("Quantity");
            }
        }
        /// <summary>
        /// 当前设置的委托单
        /// </summary>
        public ConOrderBase Order { get; set; }

        /// <summary>
        /// Create mode: IsCreate is set before Init because Init's list setters and the window
        /// title read it.
        /// </summary>
        public CreateOrModifyConOrderViewModel(int contractId)
        {
            IsCreate = true;
            Init(contractId);
        }

        /// <summary>
        /// Edit mode: IsCreate is cleared first so Init's list setters skip their defaults.
        /// UpdateData runs after Init so the stored order's values replace the defaults that the
        /// order type and side lists select.
        /// </summary>
        public CreateOrModifyConOrderViewModel(ConditionOrderEntity order)
        {
            IsCreate = false;
            ConditionId = order.ConditionId;
            Init(order.ContractId);
            UpdateData(order);

        }

        void QryConOrderPage(object obj)
        {
        }
        /// <summary>
        /// Server reply to the page query sent from OnContractChanged. It is marshalled onto the UI
        /// thread because it assigns bound properties. On success it stores the description link
        /// and rebuilds the offset choices; on failure it only logs.
        /// </summary>
        void OnQryConOrderPageBack(ConOrderPageModel model)
        {
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                if (model.ErrorNo == 0)
                {
                    //说明
                    this.TipUrl = model.DescUrl;
                    //开平
                    if (model.HasCloseToday)
                    {
                        // With close-today support, the exclusion list omits Close, so Close stays
                        // among the choices; without it, Close is excluded as well.
                        List<Enum> list = new List<Enum>() { OffSet.UnKnown, OffSet.CloseToday, OffSet.Open };
                        this.OffSetList = Infrastructure.Utilities.Utility.GetEnumTypeListExcept<OffSet>(list);
                    }
                    else
                    {
                        List<Enum> list = new List<Enum>() { OffSet.UnKnown, OffSet.CloseToday, OffSet.Close, OffSet.Open };
                        this.OffSetList = Infrastructure.Utilities.Utility.GetEnumTypeListExcept<OffSet>(list);
                    }
                    // The old value is read after the list setter has run. In create mode that
                    // setter has already moved the offset to the first entry, so it stays there.
                    // In edit mode the loaded offset is kept if it is still offered, otherwise it
                    // falls back to the first entry, or is left unchanged if the list is empty.
                    var old = offSetValue;
                    if (OffSetList.Any(r => r.Value == old))
                    {
                        OffSetValue = OffSetList.First(r => r.Value == old).Value;
                    }
                    else if(OffSetList.Any())
                    {
                        OffSetValue = OffSetList.First().Value;
                    }
                    
                }
                else
                {
                    Logger.WriteLineError("OnQryConOrderPageBack():" + model.ErrorInfo);
                }
            }));
        }
        /// <summary>
        /// 初始化
        /// </summary>
        /// <param name="contractId"></param>
        void Init(int contractId)
        {
            #region 初始化基本数据

            // Builds every choice list before any order data is applied. List setters pick
            // defaults, and in edit mode UpdateData overwrites them afterward.
            WinTitle = IsCreate ? "创建条件单" : "修改条件单";
            SearchSectionsList = DataCache.TradeContractList.ToList();
            // Invalid and Stop are never offered as conditional order types.
            OrderTypeList = Utility.GetEnumTypeListExcept<OrderType>(new List<Enum>() { OrderType.Invalid, OrderType.Stop });
            // Passes null rather than an exclusion list for the side choices.
            OrderSideList = Utility.GetEnumTypeListExcept<OrderSide>(null);
            // The first entry of each comparison list is the strict comparison, so ">" and "<" are
            // the defaults.
            PriceMoreList = new List<EnumCombox>() { new EnumCombox() { Text = ">", Value = (int)ConOrderKeyEnum.PriceMoreThan }, new EnumCombox() { Text="≥",Value=(int)ConOrderKeyEnum.PriceMoreThanOrEqual } };
            PriceLessList = new List<EnumCombox>() { new EnumCombox() { Text = "<", Value = (int)ConOrderKeyEnum.PriceLessThan }, new EnumCombox() { Text = "≤", Value = (int)ConOrderKeyEnum.PriceLessThanOrEqual} };
            OkCommand = new Command("确定", OnOkCommand);
            #endregion
            #region 初始化交易数据
            // SingleOrDefault throws if two cached contracts share the id. If none matches, Init
            // returns here: no page query is sent, no timer starts, and ContractId stays 0.
            var contractCurrent = DataCache.TradeContractList.SingleOrDefault(p => p.ContractId == contractId);
            if (contractCurrent == null)
                return;
            ThreadPool.QueueUserWorkItem(new WaitCallback(QryConOrderPage), contractCurrent.Symbol);
            OnContractChanged(contractCurrent);
            if (timerContractDetail == null)
            {
                // A 1 ms first interval makes the first price poll happen almost at once. The
                // handler then switches the interval to 500 ms.
                timerContractDetail = new Timer(1);
                timerContractDetail.Elapsed += TimerContractDetailElaped;
                timerContractDetail.Start();
            }
            else
            {
                timerContractDetail.Start();
            }
            #endregion
        }
        /// <summary>
        /// Copies the contract's identity and tick size into the view model and requests its
        /// order-page settings asynchronously. If a price condition is already checked, it fetches
        /// the price synchronously and reseeds the checked thresholds. During construction neither
        /// box is checked yet, so that fetch happens only on later contract switches.
        /// </summary>
        public void OnContractChanged(ContractInfo contract)
        {
            ContractId = contract.ContractId;
            ContractCode = contract.Symbol;
            Increment = contract.PriceStep;
            CommunicationFactory.QryConOrderPage(ContractCode, OnQryConOrderPageBack);
            // The decimal count is the number of digits after the dot in the tick size's text,
            // e.g. 0.05 gives "0.05", then "05", then 2. A whole-number step such as 1 has no dot
            // and leaves DecimalPlaces unchanged.
            string[] str = contract.PriceStep.ToString().Split('.');
            if (str.Length == 2)
            {
                DecimalPlaces = str[1].Length;
            }
            if (PriceMoreIsChecked || PriceLessIsChecked)
            {
                var model = CommunicationFactory.TradeContractModelWithPrice(ContractId.ToString());
                if (model.ErrorNo != 0)
                {
                    Logger.WriteLineError("OnContractChanged():model.ErrorInfo=" + model.ErrorInfo);
                    ErrorInfo = model.ErrorInfo;
                    return;
                }
                var contra = model.Data.First();
                LatestPrice = contra.LastPrice.ToString();
                if (PriceMoreIsChecked)
                {
                    PriceMoreValue = Convert.ToDouble(LatestPrice);
                }
                if (PriceLessIsChecked)
                {
                    PriceLessValue = Convert.ToDouble(LatestPrice);
                }
            }
        }
        /// <summary>
        /// 更新数据
        /// </summary>
        /// <param name="order"></param>
        void UpdateData(ConditionOrderEntity order)
        {
            // Restores each stored condition by its numeric key; keys other than time and the four
            // price comparisons are ignored.
            foreach (var con in order.CondiValues)
            {
                switch ((ConOrderKeyEnum)con.k)
                {
                    case ConOrderKeyEnum.Time:
                        TriggerTimeIsChecked = true;
                        TimeValue = Convert.ToDateTime(con.v);
                        break;
                    case ConOrderKeyEnum.PriceMoreThan:
                    case ConOrderKeyEnum.PriceMoreThanOrEqual:
                        // The comparison is set before checking the box. Checking in edit mode
                        // zeroes the threshold, so the stored threshold must be assigned last, as
                        // the next line does.
                        PriceMoreConValue = con.k;
                        PriceMoreIsChecked = true;
                        PriceMoreValue = Convert.ToDouble(con.v);
                        break;
                    case ConOrderKeyEnum.PriceLessThan:
                    case ConOrderKeyEnum.PriceLessThanOrEqual:
                        PriceLessConValue = con.k;
                        PriceLessIsChecked = true;
                        PriceLessValue = Convert.ToDouble(con.v);
                        break;
                }
            }
            ExpireTypeValue = order.ExpireType;
            Quantity = order.Quantity;
            OrderSideValue = (int)order.OrderSide;
            OrderTypeValue = (int)order.OrderType;
            OffSetValue = (int)order.OffSet;
            // For a price side the stored order did not use, the comparison defaults to the first
            // (strict) entry, because the list setter skipped that default in edit mode.
            if (!PriceMoreIsChecked && PriceMoreList != null)
            {
                PriceMoreConValue = PriceMoreList.FirstOrDefault().Value;
            }
            if (!PriceLessIsChecked && PriceLessList != null)
            {
                PriceLessConValue = PriceLessList.FirstOrDefault().Value;
            }
        }

        /// <summary>
        /// 创建或修改条件单命令
        /// </summary>
        /// <param name="obj"></param>
        void OnOkCommand(object obj)
        {
            //参数检验
            ResetErrorEmpty();
            //全部参数准备
            if (IsCreate)
            {
                // The order is kept in Order so that OnCreateConOrderBack can resend the same
                // object after a warning. Price is always sent as 0; the create request identifies
                // the contract by symbol, while the modify request uses ConditionId.
                Order = new CreateConOrder() { Symbol = ContractCode, OrderSide = OrderSideValue, OffSet = this.OffSetValue, OrderType = orderTypeValue, ExpireType = (int)ExpireTypeValue, Quantity = this.Quantity, Price = 0 };
            }
            else
            {
                Order = new ModifyConOrder() { ConditionId = ConditionId, OrderSide = OrderSideValue, OffSet = this.OffSetValue, OrderType = orderTypeValue, ExpireType = (int)ExpireTypeValue, Quantity = this.Quantity, Price = 0 };
            }
            if (TriggerTimeIsChecked)
            {
                // The trigger time is sent as a 14-digit string, from year down to seconds.
                string strData = Convert.ToDateTime(TimeValue).ToString("yyyyMMddHHmmss");
                Order.ConditionValues.Add(new ConOrderKv() { k = (int)ConOrderKeyEnum.Time, v = strData });
            }
            if (PriceMoreIsChecked)
            {
                // Only checked conditions are added, and each adds exactly one key/value pair
                // matching the selected comparison. A comparison value outside the two known keys
                // adds nothing for that side.
                if (PriceMoreConValue == (int)ConOrderKeyEnum.PriceMoreThan)
                {
                    Order.ConditionValues.Add(new ConOrderKv() { k = (int)ConOrderKeyEnum.PriceMoreThan, v = PriceMoreValue.ToString() });
                }
                else if (PriceMoreConValue == (int)ConOrderKeyEnum.PriceMoreThanOrEqual)
                {
                    Order.ConditionValues.Add(new ConOrderKv() { k = (int)ConOrderKeyEnum.PriceMoreThanOrEqual, v = PriceMoreValue.ToString() });
                }
            }
            if (PriceLessIsChecked)
            {
                if (PriceLessConValue == (int)ConOrderKeyEnum.PriceLessThan)
                {
                    Order.ConditionValues.Add(new ConOrderKv() { k = (int)ConOrderKeyEnum.PriceLessThan, v = PriceLessValue.ToString() });
                }
                else if (PriceLessConValue == (int)ConOrderKeyEnum.PriceLessThanOrEqual)
                {
                    Order.ConditionValues.Add(new ConOrderKv() { k = (int)ConOrderKeyEnum.PriceLessThanOrEqual, v = PriceLessValue.ToString() });
                }
            }
            // The request completes asynchronously through OnCreateConOrderBack. The change event
            // below is published as soon as the request is sent, without waiting for the server's
            // answer.
            if (IsCreate)
            {
                CommunicationFactory.CreateConOrder(Order as CreateConOrder, OnCreateConOrderBack);
            }
            else
            {
                CommunicationFactory.ModifyConOrder(Order as ModifyConOrder, OnCreateConOrderBack);
            }

            EventAggregator.Instance.GetEvent<ConOrderChangeEvent>().Publish(true);
        }

        /// <summary>
        /// Handles both create and modify replies on the UI thread. Error code 2 is a warning the
        /// user may override, any other nonzero code is shown as an error, and 0 closes the popup
        /// and refreshes the main window's conditional order list.
        /// </summary>
        void OnCreateConOrderBack(WebResposeBaseModel model)
        {
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                if(model.ErrorNo==2)
                {
                    var win = UserCommon.GetCurrentPopWindow();
                    string err = model.ErrorInfo;
                    // The warning dialog is owned by the current popup. Cancel just returns and
                    // leaves the popup open with the order unsent.
                    var uiClickResult = TradeApi.uiService.ShowEx(err, Infrastructure.Enums.CyneVioMessageBoxButton.OKCancel, owner: win);
                    if(uiClickResult.Result== Infrastructure.Enums.CyneVioMessageValue.OK)
                    {
                        // SkipWarn is set on the same Order object and the request is repeated
                        // with this method as its callback. The repeated reply comes back here and
                        // is handled as an ordinary result or another warning.
                        Order.SkipWarn = 1;
                        if (IsCreate)
                        {
                            CommunicationFactory.CreateConOrder(Order as CreateConOrder, OnCreateConOrderBack);
                        }
                        else
                        {
                            CommunicationFactory.ModifyConOrder(Order as ModifyConOrder, OnCreateConOrderBack);
                        }
                        EventAggregator.Instance.GetEvent<ConOrderChangeEvent>().Publish(true);
                    }
                    return;
                }
                if (model.ErrorNo != 0)
                {
                    ErrorInfo = model.ErrorInfo;
                }
                else
                {
                    //刷新
                    CloseAction.Invoke();
                   // The list is refreshed only if the main trade window's view model is a
                   // TradeViewModel; otherwise closing the popup is the only effect.
                   var vm= TradeApi.uiService.CreateOrGetWindow(TradeApi.tradeMainWindowName, null).ViewModel as TradeViewModel;
                    if (vm != null)
                    {
                        vm.TotalAccountViewModel.RightViewModel.ConOrderViewModel.QryConOrder();
                    }
                }
            }));
        }
        /// <summary>
        /// 每500毫秒刷新一次最新价
        /// </summary>
        private void TimerContractDetailElaped(object sender, ElapsedEventArgs e)
        {
            // Runs on a timer thread, so bound properties are set off the UI thread. Any
            // exception, including the one First throws when the reply's data list is empty, is
            // logged and that tick is skipped.
            try
            {
                // This completes the switch from the 1 ms start-up delay to the regular 500 ms
                // polling interval.
                if (timerContractDetail.Interval == 1)
                {
                    timerContractDetail.Interval = 500;
                }
                // ContractId is 0 until OnContractChanged has run, so there is nothing to poll
                // yet.
                if (ContractId == 0)
                    return;
                var model = CommunicationFactory.TradeContractModelWithPrice(ContractId.ToString());
                if (model.ErrorNo != 0)
                {
                    Logger.WriteLineError("TimerContractDetailElaped():model.ErrorInfo=" + model.ErrorInfo);
                    ErrorInfo = model.ErrorInfo;
                    return;
                }
                var contra = model.Data.First();
                LatestPrice = contra.LastPrice.ToString();
                UpDownRate = contra.UpDownRate;
            }
            catch (Exception ex)
            {
                Logger.WriteLineError(ex.ToString());
            }
        }

        /// <summary>
        /// 提示说明Url
        /// </summary>
        string tipUrl;
        /// <summary>
        /// Set from the order-page reply. The setter raises no change notification, so a binding
        /// does not update when this value arrives.
        /// </summary>
        public string TipUrl
        {
            get { return tipUrl; }
            set { tipUrl = value; }
        }
    }
}
