/*
 * Backs the order-entry panel of the trade window. A symbol arrives from selection events, a
 * search box, a position row or the static MainOrderCommand entry. It goes through QueryOrderPage
 * into the ContractCode setter, which subscribes push quotes and queues an order-page query;
 * OnTradeOrderPageBack then fills PageInfo, price limits, margin and decimal places.
 * ShowPriceByOrderType picks the displayed buy and sell prices from the order type and starts or
 * stops the timer that refreshes them from a price query. OnBtnCommand checks the button and lot
 * count, builds the price, asks for confirmation and sends the order. Initialize and UnInitialize
 * must be paired because they attach to singleton event sources.
 */
#region

using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Threading;
using ElviLor.Core;
using ElviLor.Core.Interfaces;
using ElviLor.DataManager;
using ElviLor.DataManager.Apis;
using ElviLor.DataManager.DataCache;
using ElviLor.DataManager.Models;
using ElviLor.DataManager.Msg;
using ElviLor.DataManager.TCP;
using ElviLor.Infrastructure.Commands;
using ElviLor.Infrastructure.Events;
using ElviLor.Infrastructure.Events.CustomEvents;
using ElviLor.Infrastructure.Extensions;
using ElviLor.Infrastructure.Interfaces;
using ElviLor.Infrastructure.ViewModels;
using System.Timers;
using ElviLor.Infrastructure.Models;
using ElviLor.Infrastructure.Models.ContractModels;
using System.Xml.XPath;
using ElviLor.Infrastructure.Enums;
using System.Collections.ObjectModel;
using ElviLor.Infrastructure.Models.WebResposeModels.Trade;
using ElviLor.Infrastructure.Utilities;
using ElviLor.Infrastructure.Models.WebResposeModels;
using ElviLor.Presentation.ViewModels.Common;
using ElviLor.Presentation.ViewModels.Trade.TotalAccount;
#endregion

namespace ElviLor.Presentation.ViewModels.Trade
{
    /// <summary>
    /// Each instance is owned by a TotalAccountViewModel, whose FundInfo.Avaiable supplies the
    /// funds used for the openable-lot counts.
    /// </summary>
    public class TradeLeftViewModel : ViewModel
    {
        /// <summary>
        /// Shared by all instances and resolved once from ServiceManager when the type is first
        /// used.
        /// </summary>
        private static readonly ITaskManager Task;
        /// <summary>
        /// Contract id of the last successful ContractCode assignment. OnQuoteSubscribed ignores
        /// quotes for any other id, and an unknown symbol leaves the previous id in place.
        /// </summary>
        private int _lastSubContractId;

        #region private variable

        /// <summary>
        /// Starts true and is set false on every order-page response, whether it succeeds or fails.
        /// </summary>
        private bool _isShowDefaultBtn = true;
        private double buyPrice;
        private string contractCode;
        private string contractName;
        private int decimalPlaces;
        private string description;
        private double downBoardPrice;
        private double _longMargin;
        private double _shortMargin;
        private bool _isShowMargin;
        private int emptyPosHand;
        private Exchange exchange;
        private bool isDrawBtns;
        private double lastPrice;
        private int morePosHand;
        /// <summary>
        /// Starts at one lot so an order can be sent without editing the quantity first.
        /// </summary>
        private int orderHand = 1;
        /// <summary>
        /// Holds an OrderType value as int; the setter casts it and reacts to LMT, DST, PDT and
        /// UpLimit.
        /// </summary>
        private int orderTypeValue;
        public PositionInfo posInfo = null;
        private double sellPrice;
        /// <summary>
        /// Placeholder step until an order-page response replaces it with PageInfo.PriceStep.
        /// </summary>
        private double stepPrice = 0.01;
        /// <summary>
        /// Created in Initialize and started only for DST and PDT orders; its ticks re-query the
        /// best bid and ask.
        /// </summary>
        private System.Timers.Timer timerContractDetail;
        private int todayEmptyPosHand;
        private int todayMorePosHand;
        private double upBoardPrice;

        #endregion

        #region public property
        /// <summary>
        /// 可开多仓手数
        /// </summary>
        public int _longHand { get; set; }
        /// <summary>
        /// 可开空仓手数
        /// </summary>
        public int _shortHand { get; set; }
        /// <summary>
        /// 手数
        /// </summary>
        public double Lots { get; set; }

        /// <summary>
        /// Runs once per type before first use, so every instance shares the same task manager.
        /// </summary>
        static TradeLeftViewModel()
        {
            if (Task == null)
            {
                Task = ServiceManager.Instance.GetService<ITaskManager>();
            }
        }
        /// <summary>
        /// 上层容器
        /// </summary>
        public TotalAccountViewModel Parent { get; set; }
        #endregion
        #region construct func

        /// <summary>
        ///     构造函数
        /// </summary>
        /// <param name="parent">TotalAccount</param>
        public TradeLeftViewModel(TotalAccountViewModel parent)
        {
            // Parent is set before Initialize because the margin setters read Parent.FundInfo when
            // a margin is computed.
            Parent = parent;
            Initialize();
        }

        /// <summary>
        /// 多仓保证金
        /// </summary>
        public double LongMargin
        {
            get { return _longMargin; }
            set
            {
                _longMargin = value;
                if (value != 0)
                {
                    // Truncates available funds over the margin of one lot. Example: Avaiable
                    // 10000 and margin 3000 give 3.333, cast to 3. A zero margin skips the
                    // division and leaves LongHand at its previous value.
                    LongHand = (int)(Parent.FundInfo.Avaiable / value);
                }
                AutoRaisePropertyChanged("LongMargin");
            }
        }
        /// <summary>
        /// 空仓保证金
        /// </summary>
        public double ShortMargin
        {
            get { return _shortMargin; }
            set
            {
                _shortMargin = value;
                if (value != 0)
                {
                    // Same rule as LongMargin: Avaiable 10000 and a short margin of 4000 give 2
                    // lots, and zero leaves ShortHand unchanged.
                    ShortHand = (int)(Parent.FundInfo.Avaiable / value);
                }
                AutoRaisePropertyChanged("ShortMargin");
            }
        }
        /// <summary>
        /// 是否显示保证金和可开手数
        /// </summary>
        public bool IsShowMargin
        {
            get { return _isShowMargin; }
            set
            {
                _isShowMargin = value;
                AutoRaisePropertyChanged("IsShowMargin");
            }
        }

        public bool IsShowDefaultBtn
        {
            get { return _isShowDefaultBtn; }
            set
            {
                _isShowDefaultBtn = value;
                RaisePropertyChanged("IsShowDefaultBtn");
            }
        }

        /// <summary>
        ///     合约
        /// </summary>
        public string ContractCode
        {
            get { return contractCode; }
            set
            {
                contractCode = value;

                // SingleOrDefault throws if two contracts share the symbol. Callers wrap this
                // setter in try blocks for that reason.
                ContractInfo contract = ElviLor.DataManager.DataCache.DataCache.TradeContractList.Where(p => p.Symbol == value).SingleOrDefault();
                if (contract == null)
                {
                    // The field already holds the new symbol here, but no subscription, query or
                    // change notification happens for a symbol missing from the cache.
                    return;
                }
                _lastSubContractId = contract.ContractId;
                // No equality check comes first, so assigning the same symbol again re-subscribes
                // and re-queries.
                PushQuoteSubscriber.Subscribe(TradeApi.uiService.LoginToken, PageID.Trade, new long[] { _lastSubContractId });

                // Runs the order-page request on a pool thread so the setter returns at once. The
                // result arrives in OnTradeOrderPageBack through the callback passed in
                // DoQueryOrderPage.
                ThreadPool.QueueUserWorkItem(DoQueryOrderPage, contractCode);
                RaisePropertyChanged("ContractCode");
            }
        }

        /// <summary>
        ///     合约名称
        /// </summary>
        public string ContractName
        {
            get { return contractName; }
            set
            {
                contractName = value;
                RaisePropertyChanged("ContractName");
            }
        }

        /// <summary>
        ///     下单手数
        /// </summary>
        public int OrderHand
        {
            get { return orderHand; }
            set
            {
                orderHand = value;
                RaisePropertyChanged("OrderHand");
            }
        }

        /// <summary>
        ///     多仓可开手数
        /// </summary>
        public int LongHand
        {
            get { return _longHand; }
            set
            {
                _longHand = value;
                AutoRaisePropertyChanged("LongHand");
            }
        }

        /// <summary>
        ///     空仓可开手数
        /// </summary>
        public int ShortHand
        {
            get { return _shortHand; }
            set
            {
                _shortHand = value;
                AutoRaisePropertyChanged("ShortHand");
            }
        }

        /// <summary>
        ///     描述
        /// </summary>
        public string Description
        {
            get { return description; }
            set
            {
                description = value;
                RaisePropertyChanged("Description");
            }
        }

        /// <summary>
        ///     市场最新价格
        /// </summary>
        public double LastPrice
        {
            get { return lastPrice; }
            set
            {
                lastPrice = value;
                // Any write to LastPrice overwrites both order prices with the same value.
                BuyPrice = value;
                SellPrice = value;
                RaisePropertyChanged("LastPrice");
            }
        }

        /// <summary>
        ///     最小变动单位
        /// </summary>
        public double StepPrice
        {
            get { return stepPrice; }
            set
            {
                stepPrice = value;
                RaisePropertyChanged("StepPrice");
            }
        }

        /// <summary>
        ///     涨停价格
        /// </summary>
        public double UpBoardPrice
        {
            get { return upBoardPrice; }
            set
            {
                upBoardPrice = value;
                RaisePropertyChanged("UpBoardPrice");
            }
        }

        /// <summary>
        ///     委托类型
        /// </summary>
        public int OrderTypeValue
        {
            get { return orderTypeValue; }
            set
            {
                orderTypeValue = value;
                // Only LMT enables the price input; every other type locks it.
                OrderType type = (OrderType)value;
                if (type == OrderType.LMT)
                {
                    IsLMTPrice = true;
                }
                else
                {
                    IsLMTPrice = false;
                }
                // Reads PageInfo, so PageInfo must exist before the first assignment; Initialize
                // creates it before reading the saved order type.
                ShowPriceByOrderType();
                RaisePropertyChanged("OrderTypeValue");
            }
        }

        /// <summary>
        ///     跌停价格
        /// </summary>
        public double DownBoardPrice
        {
            get { return downBoardPrice; }
            set
            {
                downBoardPrice = value;
                RaisePropertyChanged("DownBoardPrice");
            }
        }

        /// <summary>
        ///     交易所
        /// </summary>
        public Exchange Exchange
        {
            get { return exchange; }
            set
            {
                exchange = value;
                RaisePropertyChanged("Exchange");
            }
        }

        public int DecimalPlaces
        {
            get { return decimalPlaces; }
            set
            {
                decimalPlaces = value;
                RaisePropertyChanged("DecimalPlaces");
            }
        }

        #region Fromworkflow des

        /// <summary>
        /// Its parameter must be a TradeBtn describing the pressed button; see OnBtnCommand.
        /// </summary>
        public Command BtnCommand { get; private set; }
        public Command CallConOrderCommand { get; set; }
        public List<EnumCombox> OrderTypeList { get; set; }

        /// <summary>
        ///     是否启用价格输入
        /// </summary>
        public bool IsLMTPrice
        {
            get { return isLMTPrice; }
            set
            {
                isLMTPrice = value;
                RaisePropertyChanged("IsLMTPrice");
            }
        }

        /// <summary>
        ///     画面中下单按钮是否显示
        /// </summary>
        public bool IsDrawBtns
        {
            get { return isDrawBtns; }
            set
            {
                isDrawBtns = value;
                RaisePropertyChanged("IsDrawBtns");
            }
        }

        /// <summary>
        ///     委托买价格
        /// </summary>
        public double BuyPrice
        {
            get { return buyPrice; }
            set
            {
                buyPrice = value;
                RaisePropertyChanged("BuyPrice");
            }
        }

        /// <summary>
        ///     委托卖价格
        /// </summary>
        public double SellPrice
        {
            get { return sellPrice; }
            set
            {
                sellPrice = value;
                RaisePropertyChanged("SellPrice");
            }
        }

        public OrderPageModel PageInfo { get; set; }

        /// <summary>
        /// Price input starts enabled, matching an LMT default before any order type is set.
        /// </summary>
        private bool isLMTPrice = true;

        /// <summary>
        ///     客户端界面上增加多头和空头的 持仓手数显示
        /// </summary>
        public int MorePosHand
        {
            get { return morePosHand; }
            set
            {
                morePosHand = value;
                RaisePropertyChanged("MorePosHand");
            }
        }

        /// <summary>
        ///     客户端界面上增加多头和空头的 持仓手数显示
        /// </summary>
        public int EmptyPosHand
        {
            get { return emptyPosHand; }
            set
            {
                emptyPosHand = value;
                RaisePropertyChanged("EmptyPosHand");
            }
        }

        /// <summary>
        ///     交易下单界面中显示今日可平手数
        /// </summary>
        public int TodayMorePosHand
        {
            get { return todayMorePosHand; }
            set
            {
                todayMorePosHand = value;
                RaisePropertyChanged("TodayMorePosHand");
            }
        }

        /// <summary>
        ///     交易下单界面中显示今日可平手数
        /// </summary>
        public int TodayEmptyPosHand
        {
            get { return todayEmptyPosHand; }
            set
            {
                todayEmptyPosHand = value;
                RaisePropertyChanged("TodayEmptyPosHand");
            }
        }

        /// <summary>
        /// Static so a symbol chosen before login survives until login completes; MainOrderCommand
        /// writes it when no account is logged in.
        /// </summary>
        public static string BeforeLoginOrderSymbol { get; set; }

        #endregion

        #endregion

        public void Initialize()
        {
            // Fills the order-type combo from the OrderType enum.
            OrderTypeList = Utility.GetEnumTypeListExcept<OrderType>(null);

            BtnCommand = new Command("委托命令", OnBtnCommand);
            CallConOrderCommand = new Command("条件单命令", OnCallConOrderCommand);

            // Each subscription here has a matching Unsubscribe in UnInitialize; the aggregator is
            // a singleton, so a missing Unsubscribe would keep this instance alive.
            EventAggregator.Instance.GetEvent<TradeContractInfoSelectedChangedEvent>().Subscribe(OnTradeContractInfoSelectedChangedEvent);
            EventAggregator.Instance.GetEvent<TradeContractInfoComboxSelectChangedEvent>().Subscribe(OnTradeContractInfoComboxSelectChangedEvent);
            EventAggregator.Instance.GetEvent<PositionInfoSelectedChangedEvent>().Subscribe(OnPositionInfoSelectedChanged);
            EventAggregator.Instance.GetEvent<QryPositionBackChangedEvent>().Subscribe(OnQryPositionBackChangedEvent);


            EventAggregator.Instance.GetEvent<ContractSelectedChangedEvent>().Subscribe(OnContractSelectedChanged);

            EventAggregator.Instance.GetEvent<SearchBoxItemSelectedEvent>().Subscribe(OnSearchBoxItemSelectedEvent);

            // Must come before OrderTypeValue is set below, because that setter calls
            // ShowPriceByOrderType, which reads PageInfo.
            PageInfo = new OrderPageModel();

            if (timerContractDetail == null)
            {
                // A 1 ms first interval makes the first refresh fire almost at once after
                // StartRefresh. The tick handler then lengthens it to 500 ms.
                timerContractDetail = new System.Timers.Timer(1);
            }
            timerContractDetail.Elapsed += TimerContractDetailElaped;
            // Stays off until ShowPriceByOrderType calls StartRefresh for a DST or PDT type.
            timerContractDetail.Enabled = false;

            //使用市价单还是限价单
            if (TradeApi.DicOrderConfig.ContainsKey(1))
            {
                // Key 1 of the saved order config holds the preferred order type. When present, it
                // also sets IsLMTPrice and the price display through the setter.
                OrderTypeValue = TradeApi.DicOrderConfig[1];
            }

            // PushQuoteSubscriber's event is static, so this handler must be removed in
            // UnInitialize.
            PushQuoteSubscriber.OnReceiveQuoteMsg += OnQuoteSubscribed;
        }

        /// <summary>
        /// 条件单命令方法
        /// </summary>
        /// <param name="obj"></param>
        private void OnCallConOrderCommand(object obj)
        {
            // Checks the same two conditions as order entry before opening the conditional-order
            // window for the contract id.
            if (string.IsNullOrEmpty(ContractCode))
            {
                TradeApi.uiService.ShowEx("请输入合约号码", CyneVioMessageBoxButton.OK);
                return;
            }

            ContractInfo contract = DataCache.TradeContractList.FirstOrDefault(x => x.Symbol == ContractCode);
            if (contract == null)
            {
                TradeApi.uiService.ShowEx("输入的合约号码不存在", CyneVioMessageBoxButton.OK);
                return;
            }

            UserCommon.OpenConOrderWindow(contract.ContractId);
        }

        /// <summary>
        /// System.Timers.Timer raises Elapsed on a pool thread, so the price setters below raise
        /// change notifications from that thread. Exceptions are logged, not rethrown, so the timer
        /// keeps running.
        /// </summary>
        private void TimerContractDetailElaped(object sender, ElapsedEventArgs e)
        {
            try
            {
                //拉长时间，等待窗口初始化完成，数据自动填充，防止等不到界面初始化完成把数据填充了
                if (timerContractDetail.Interval == 1)
                {
                    // Only the first tick sees 1 ms. Later ticks, and any later StartRefresh, use
                    // 500 ms because nothing resets the interval.
                    timerContractDetail.Interval = 500;
                }
                if (string.IsNullOrEmpty(ContractCode))
                {
                    return;
                }
                //获取合约id
                ContractInfo contract = DataCache.TradeContractList.Where(p => p.Symbol == ContractCode).SingleOrDefault();
                if (contract == null)
                {
                    Logger.WriteLineError("TimerContractDetailElaped():contract is null,ContractCode=" + contractCode);
                    return;
                }
                //获取合约详细价格
                ContractWithPriceModel model = CommunicationFactory.TradeContractModelWithPrice(contract.ContractId.ToString());
                if (model.ErrorNo != 0)
                {
                    Logger.WriteLineError("TimerContractDetailElaped():model.ErrorInfo=" + model.ErrorInfo);
                    return;
                }
                // PDT (queue price) keeps each side on its own side of the book: buy at best bid, sell at
                // best ask. DST (opposing price) below crosses the book: buy at best ask, sell at best bid.
                // This must match the mapping in ShowPriceByOrderType. Math.Abs turns a signed
                // quote into its magnitude, and an empty Data makes First() throw into the catch
                // below.
                if (OrderTypeValue == (int)OrderType.PDT)
                {
                    ContractWithPrice contractWithPrice = model.Data.First();
                    BuyPrice = Math.Abs(Convert.ToDouble(contractWithPrice.BidPrice1));
                    SellPrice = Math.Abs(Convert.ToDouble(contractWithPrice.AskPrice1));
                }
                else if (OrderTypeValue == (int)OrderType.DST)
                {
                    ContractWithPrice contractWithPrice = model.Data.First();
                    BuyPrice = Math.Abs(Convert.ToDouble(contractWithPrice.AskPrice1));
                    SellPrice = Math.Abs(Convert.ToDouble(contractWithPrice.BidPrice1));
                }
            }
            catch (Exception ex)
            {
                Logger.WriteLineError(ex.ToString());
            }
        }
        private void OnSearchBoxItemSelectedEvent(IContent content)
        {
            // Search-box picks and contract selection both go through OnContractChanged.
            OnContractChanged(content);
        }

        private void OnContractSelectedChanged(IContent content)
        {
            OnContractChanged(content);
        }
        private void OnContractChanged(IContent context)
        {
            try
            {
                //期权不查询
                if (context.BoardCategory == BoardCategory.Option)
                {
                    return;
                }

                // The order page is only queried while the trade main window is visible, so
                // picking contracts elsewhere with the window hidden does nothing here.
                var window = TradeApi.uiService.CreateOrGetWindow(TradeApi.tradeMainWindowName) as Window;
                if (window != null && window.Visibility == Visibility.Visible)
                {
                    QueryOrderPage(context.Symbol);
                }
            }
            catch (Exception ex)
            {
                Logger.WriteLineError("TradeLeftViewModel->OnContractChanged():" + ex);
            }
        }

        /// <summary>
        /// Stops the timer but leaves its Elapsed handler attached. Without this call the static
        /// quote event and the aggregator would still reach this instance.
        /// </summary>
        public void UnInitialize()
        {
            if (timerContractDetail != null)
            {
                timerContractDetail.Enabled = false;
            }
            PushQuoteSubscriber.OnReceiveQuoteMsg -= OnQuoteSubscribed;

            EventAggregator.Instance.GetEvent<TradeContractInfoSelectedChangedEvent>().Unsubscribe(OnTradeContractInfoSelectedChangedEvent);
            EventAggregator.Instance.GetEvent<TradeContractInfoComboxSelectChangedEvent>().Unsubscribe(OnTradeContractInfoComboxSelectChangedEvent);
            EventAggregator.Instance.GetEvent<PositionInfoSelectedChangedEvent>().Unsubscribe(OnPositionInfoSelectedChanged);
            EventAggregator.Instance.GetEvent<QryPositionBackChangedEvent>().Unsubscribe(OnQryPositionBackChangedEvent);
            EventAggregator.Instance.GetEvent<ContractSelectedChangedEvent>().Unsubscribe(OnContractSelectedChanged);
            EventAggregator.Instance.GetEvent<SearchBoxItemSelectedEvent>().Unsubscribe(OnSearchBoxItemSelectedEvent);
        }
        /// <summary>
        /// Only NavitagionQuoteMsg quotes for the last subscribed contract count, and only while
        /// margins are shown. Other quote types and contracts are ignored.
        /// </summary>
        private void OnQuoteSubscribed(IMsg obj)
        {
            var msg = obj as IQuoteMsg;
            if (msg == null)
            {
                return;
            }

            if (msg is NavitagionQuoteMsg)
            {
                NavitagionQuoteMsg navitagionQuoteModel = obj as NavitagionQuoteMsg;
                if (navitagionQuoteModel.ContractId == _lastSubContractId)
                {
                    if (IsShowMargin)
                    {
                        double contractMargin = Convert.ToDouble(navitagionQuoteModel.LastPx.Replace("+", "").Replace("-", "")) * Lots;
                        // Setting the margins also recalculates LongHand and ShortHand through
                        // their setters.
                        LongMargin = Math.Round(contractMargin * PageInfo.LongMarginRatio, 0);
                        ShortMargin = Math.Round(contractMargin * PageInfo.ShortMarginRatio, 0);
                    }
                }
            }
        }

        /// <summary>
        /// 可用资金更改-开平仓触发
        /// </summary>
        public void OnFundAvaiableChange()
        {
            if (IsShowMargin)
            {
                LongHand = (int)(Parent.FundInfo.Avaiable / LongMargin);
                ShortHand = (int)(Parent.FundInfo.Avaiable / ShortMargin);
            }
        }

        #region 订阅事件

        /// <summary>
        /// A returned position list re-queries the current contract so held lots and margins follow
        /// the new positions. Null lists or no contract do nothing.
        /// </summary>
        private void OnQryPositionBackChangedEvent(ObservableCollection<PositionInfo> postitons)
        {
            try
            {
                if (postitons != null && ContractCode != null)
                {
                    if (ContractCode.Length > 0)
                    {
                        QueryOrderPage(contractCode);
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.WriteLineError("OnQryPositionBackChangedEvent()" + ex);
            }
        }
        /// <summary>
        /// Clicking a position row loads that row's symbol into the order panel.
        /// </summary>
        private void OnPositionInfoSelectedChanged(PositionInfo model)
        {
            if (model == null)
            {
                Logger.WriteLineError("TradeLeftViewModel->OnPositionInfoSelectedChanged():model is null");
                return;
            }

            QueryOrderPage(model.Symbol);
        }


        private void OnTradeContractInfoSelectedChangedEvent(string symbol)
        {
            QueryOrderPage(symbol);
        }

        private void OnTradeContractInfoComboxSelectChangedEvent(string symbol)
        {
            QueryOrderPage(symbol);
        }

        /// <summary>
        /// Entry point shared by all symbol sources. Unknown symbols are dropped before
        /// ContractCode is touched, and lookup exceptions are logged.
        /// </summary>
        public void QueryOrderPage(string symbol)
        {
            try
            {
                ContractInfo contract = DataCache.TradeContractList.Where(p => p.Symbol == symbol).SingleOrDefault();
                if (contract == null)
                {
                    return;
                }
                ContractCode = symbol;
            }
            catch (Exception ex)
            {
                Logger.WriteLineError("QueryOrderPage:" + ex);
            }
        }

        #endregion

        /// <summary>
        /// obj is the symbol passed to QueueUserWorkItem by the ContractCode setter.
        /// </summary>
        private void DoQueryOrderPage(object obj)
        {
            CommunicationFactory.TradeOrderPage(obj.ToString(), OnTradeOrderPageBack);
        }

        /// <summary>
        /// Both button sets are hidden first, and IsDrawBtns turns true only as the last step of a
        /// successful response. A null, failed or throwing response therefore leaves the buttons
        /// hidden.
        /// </summary>
        private void OnTradeOrderPageBack(OrderPageModel pageInfoModel)
        {
            try
            {
                IsShowDefaultBtn = false;
                IsDrawBtns = false;
                if (pageInfoModel == null)
                {
                    Logger.WriteLineError("OnTradeOrderPageBack():pageInfoModel is null");
                    return;
                }
                if (pageInfoModel.ErrorNo != 0)
                {
                    // Server errors go to the shared trade error handler, and PageInfo keeps its
                    // previous value.
                    TradeErrorBaseModel.DoTradeError(pageInfoModel.ErrorNo, pageInfoModel.ErrorInfo, "OnTradeOrderPageBack");
                    return;
                }

                PageInfo = pageInfoModel;

                // The contract lookup only feeds lot size, description and margin. Limits and
                // exchange are taken from the response even if the lookup finds nothing.
                ContractInfo contract = DataCache.TradeContractList.Where(p => p.Symbol == PageInfo.Symbol).SingleOrDefault();
                UpBoardPrice = PageInfo.UpLimitPx;
                DownBoardPrice = PageInfo.LowLimitPx;
                Exchange = PageInfo.Exchange;

                if (contract != null)
                {
                    Lots = contract.Lots;
                    Description = string.Format("{0},{1},{2}", PageInfo.Name, contract.TradingUnit, PageInfo.Exchange.Description());

                    // Only the long ratio decides visibility: a zero long ratio hides both margins
                    // and lot counts.
                    if (pageInfoModel.LongMarginRatio == 0)
                    {
                        //保证金显示与否
                        IsShowMargin = false;
                    }
                    else
                    {
                        IsShowMargin = true;
                        // Example: LastPx 3500, Lots 10 and LongMarginRatio 0.12 give 35000 × 0.12
                        // = 4200 as LongMargin.
                        double contractMargin = PageInfo.LastPx * contract.Lots;
                        LongMargin = Math.Round(contractMargin * PageInfo.LongMarginRatio, 0);
                        ShortMargin = Math.Round(contractMargin * PageInfo.ShortMarginRatio, 0);
                    }
                }

                // Runs after PageInfo is replaced so the displayed prices come from the new
                // response and the timer follows the current order type.
                ShowPriceByOrderType();

                ContractName = PageInfo.Name;
                StepPrice = PageInfo.PriceStep;

                string[] stepValues = StepPrice.ToString().Split(new char[] { '.' });
                // Counts digits after '.' in the printed step. For example 0.01 gives 2, 0.2 gives
                // 1, and 5 prints as "5" and gives 0. Any printed form without '.' gives 0.
                DecimalPlaces = stepValues.Length == 2 ? stepValues[1].Length : 0;
                IsDrawBtns = true;
            }
            catch (Exception ex)
            {
                Logger.WriteLineError("OnTradeOrderPageBack():" + ex);
            }
        }
        /// <summary>
        /// 根据委托类型显示委托价格
        /// </summary>
        private void ShowPriceByOrderType()
        {
            // PDT and DST keep refreshing from the timer, while LMT and UpLimit stop it.
            // Any other value leaves prices and timer untouched.
            switch ((OrderType)OrderTypeValue)
            {
                case OrderType.LMT:
                    StopRefresh();
                    // The LastPrice setter already copies the price into both sides; the next two
                    // lines set them again to the same value.
                    LastPrice = PageInfo.LastPx;
                    BuyPrice = LastPrice;
                    SellPrice = LastPrice;
                    break;
                case OrderType.DST:
                    StartRefresh();
                    BuyPrice = Math.Abs(PageInfo.AskPx);
                    SellPrice = Math.Abs(PageInfo.BidPx);
                    break;
                case OrderType.PDT:
                    StartRefresh();
                    BuyPrice = Math.Abs(PageInfo.BidPx);
                    SellPrice = Math.Abs(PageInfo.AskPx);
                    break;
                case OrderType.UpLimit:
                    StopRefresh();
                    // The buy side shows the upper limit and the sell side the lower limit,
                    // matching the price OnBtnCommand sends for UpLimit.
                    BuyPrice = PageInfo.UpLimitPx;
                    SellPrice = PageInfo.LowLimitPx;
                    break;
            }
        }

        /// <summary>
        ///     委托下单
        /// </summary>
        private void OnBtnCommand(object obj)
        {
            // obj is the TradeBtn bound to the pressed button. A non-TradeBtn value fails the cast
            // below and is only logged by the catch.
            if (obj == null)
            {
                TradeApi.uiService.ShowEx("未知的委托命令", CyneVioMessageBoxButton.OK);
                return;
            }

            try
            {
                if (string.IsNullOrEmpty(ContractCode))
                {
                    TradeApi.uiService.ShowEx("请输入合约号码", CyneVioMessageBoxButton.OK);
                    return;
                }

                var model = (TradeBtn)obj;
                // Rejects zero and negative lots before any button-specific check.
                if (OrderHand <= 0)
                {
                    TradeApi.uiService.ShowEx("手数最低为1手", CyneVioMessageBoxButton.OK);
                    return;
                }
                // Used as owner of the dialogs below and of the confirm box; CreateOrGetWindow's
                // result is cast with as, so it may be null.
                Window mainWindow = TradeApi.uiService.CreateOrGetWindow(TradeApi.tradeMainWindowName) as Window;

                #region 买

                TradeBtnType type = model.BtnType;
                OrderSide side = model.OrderSide;
                OffSet secondSide = 0;

                double price = 0;

                switch (type)
                {
                    // Every open button opens a position. The close buttons keep the side carried
                    // by the button, except CloseTodayMorePos, which always sends a sell. A type not
                    // listed keeps secondSide at the zero value of OffSet.
                    case TradeBtnType.BuyMore:
                    case TradeBtnType.SellEmpty:
                    case TradeBtnType.AddMore:
                    case TradeBtnType.AddEmpty:
                    case TradeBtnType.LockPos:
                        secondSide = OffSet.Open;
                        break;
                    case TradeBtnType.CloseEmptyPos:
                        // BtnPosition is the held lot count carried by the button; closing more
                        // than that is refused with a message.
                        if (OrderHand > model.BtnPosition)
                        {
                            TradeApi.uiService.ShowEx(string.Format("您输入的平空仓手数{0}大于所持仓手数{1}", OrderHand, model.BtnPosition), CyneVioMessageBoxButton.OK,mainWindow, "平仓提示");
                            return;
                        }
                        secondSide = OffSet.Close;
                        break;
                    case TradeBtnType.CloseMorePos:
                        if (OrderHand > model.BtnPosition)
                        {
                            TradeApi.uiService.ShowEx(string.Format("您输入的平多仓手数{0}大于所持仓手数{1}", OrderHand, model.BtnPosition), CyneVioMessageBoxButton.OK, mainWindow, "平仓提示");
                            return;
                        }
                        secondSide = OffSet.Close;
                        break;
                    case TradeBtnType.CloseToayEmptyPos:
                        if (OrderHand > model.BtnPosition)
                        {
                            TradeApi.uiService.ShowEx(string.Format("您输入的平今空仓手数{0}大于所持仓手数{1}", OrderHand, model.BtnPosition), CyneVioMessageBoxButton.OK, mainWindow, "平仓提示");
                            return;
                        }
                        secondSide = OffSet.CloseToday;
                        break;
                    case TradeBtnType.CloseTodayMorePos:
                        if (OrderHand > model.BtnPosition)
                        {
                            TradeApi.uiService.ShowEx(string.Format("您输入的平今多仓手数{0}大于所持仓手数{1}", OrderHand, model.BtnPosition), CyneVioMessageBoxButton.OK, mainWindow, "平仓提示");
                            return;
                        }
                        side = OrderSide.Sell;
                        secondSide = OffSet.CloseToday;
                        break;
                }

                #endregion

                #region Quantity

                int quantity = OrderHand;
                if (quantity == 0)
                {
                    TradeApi.uiService.ShowEx("委托数量不能为0", CyneVioMessageBoxButton.OK, mainWindow, "下单提示");
                    return;
                }

                #endregion

                #region Price

                // PDT and DST are sent as plain limit orders at the displayed buy or sell
                // price. LMT sends LastPrice for either side. UpLimit sends the upper limit for
                // a buy and the lower limit for a sell.
                OrderType orderPriceType = (OrderType)OrderTypeValue;
                switch (orderPriceType)
                {
                    case OrderType.LMT:
                        price = LastPrice;
                        break;
                    case OrderType.UpLimit:
                        price = side == OrderSide.Buy ? UpBoardPrice : DownBoardPrice;
                        break;
                    //询价
                    case OrderType.DST:
                        orderPriceType = OrderType.LMT;
                        price = side == OrderSide.Buy ? BuyPrice : SellPrice;
                        break;
                    //比价
                    case OrderType.PDT:
                        orderPriceType = OrderType.LMT;
                        price = side == OrderSide.Buy ? BuyPrice : SellPrice;
                        break;
                }

                #endregion
                // The confirm box shows the price as printed by double.ToString and the offset
                // chosen above.
                EntrustConfirmBoxViewModel vm = new EntrustConfirmBoxViewModel(side, secondSide, ContractName, price.ToString(), quantity);

                // The order is built and sent only when the user confirms. Cancelling ends the
                // command with nothing logged or sent.
                if (TradeCommon.ShowConfirmBox(vm, mainWindow))
                {
                    SendOrder sendOrder = new SendOrder
                    {
                        Symbol = ContractCode,
                        Exchange = this.Exchange,
                        OrderSide = side,
                        OffSet = secondSide,
                        OrderType = orderPriceType,
                        Price = price,
                        Quantity = quantity,
                    };
                    // The same text is written as begin and end log lines around the send, and is
                    // recorded as a count point for real accounts.
                    string packContent = string.Format("[委托下单] Symbol={0},Exchange={1},OffSet={2},OrderSide={3},OrderType={4},Price={5},Quantity={6}", sendOrder.Symbol, sendOrder.Exchange.Description(), sendOrder.OffSet.Description(), sendOrder.OrderSide.Description(), sendOrder.OrderType.Description(), sendOrder.Price, sendOrder.Quantity);
                    Logger.ForceWriteLine("begin {0}", packContent);
                    // Count points are recorded only for real-trade accounts, both here and in the
                    // send callback.
                    if (TradeApi.IsRealTrade)
                    {
                        UserCountPointMonitor.AddUserCountPoint(101, TradeApi.TradeAccount, packContent);
                    }
                    CommunicationFactory.TradeSendOrder(sendOrder, OnTradeSendOrderBack);
                    Logger.ForceWriteLine("end {0}", packContent);
                }
            }
            catch (Exception ex)
            {
                Logger.WriteLineError("TradeLeftViewModel->OnBtnCommand():" + ex);
            }
        }

        /// <summary>
        /// On success, TradeCommandChangedEvent is published with a null payload and the current
        /// contract is re-queried so lots and margins refresh. The message box is shown through the
        /// application dispatcher, so it runs on the UI thread.
        /// </summary>
        private void OnTradeSendOrderBack(WebResposeBaseModel resp)
        {
            if (resp.ErrorNo != 0)
            {
                TradeErrorBaseModel.DoTradeError(resp.ErrorNo, resp.ErrorInfo, "OnTradeSendOrderBack");
            }
            else
            {
                EventAggregator.Instance.GetEvent<TradeCommandChangedEvent>().Publish(null);
                QueryOrderPage(ContractCode);

                #region 交易下单界面点击委托成功后返回消息提醒，比如提示“委托成功【委托编号：xxxxx】”
                Application.Current.Dispatcher.BeginInvoke((Action)(() =>
                {
                    // A non-empty ErrorInfo on success is shown as the confirmation text;
                    // otherwise a default message is shown.
                    string msg = string.IsNullOrEmpty(resp.ErrorInfo) ? "委托已报送" : resp.ErrorInfo;
                    TradeApi.uiService.ShowEx(msg, CyneVioMessageBoxButton.OK);
                }));
                #endregion
            }
            // Runs after both success and failure, so a real account records every response.
            if (TradeApi.IsRealTrade)
            {
                UserCountPointMonitor.AddUserCountPoint(101, TradeApi.TradeAccount, "[委托下单]返回结果:" + resp.ErrorInfo);
            }
            
        }


        #region UI call func

        /// <summary>
        /// Static entry for ordering a symbol from outside the trade window. A logged-in account,
        /// real or virtual, gets the trade window shown and the symbol loaded. Without one, the
        /// symbol is stored in BeforeLoginOrderSymbol and the login window is opened.
        /// </summary>
        public static void MainOrderCommand(string symbol)
        {
            if (string.IsNullOrEmpty(symbol))
            {
                Logger.WriteLineError("TradeLeftViewModel MainOrderCommand():symbol is null or empty");
                return;
            }

            try
            {
                if (TradeApi.TradeAccount != null || TradeApi.VirtualTradeAccount != null)
                {
                    IWindow window = TradeApi.uiService.CreateOrGetWindow(TradeApi.tradeMainWindowName);
                    if (window == null)
                    {
                        Logger.WriteLineError("MainOrderCommand():tradeMainWindow is null");
                        return;
                    }

                    TradeViewModel tradeViewModel = window.ViewModel as TradeViewModel;
                    if (tradeViewModel == null)
                    {
                        Logger.WriteLineError("MainOrderCommand():viewModel is null");
                        return;
                    }
                    // Assumes the window returned by the UI service is a WPF Window; any other
                    // type throws and is logged by the catch.
                    Window tradeMainWindow = (Window)window;
                    if (tradeMainWindow.Visibility == Visibility.Hidden)
                    {
                        tradeMainWindow.Visibility = Visibility.Visible;
                    }

                    if (tradeViewModel.ExistFollow)
                    {
                        // With followers present, the account tab is switched to index 1 before
                        // the symbol is loaded.
                        if (tradeViewModel.AccountTabSelectedIndex != 1)
                        {
                            tradeViewModel.AccountTabSelectedIndex = 1;
                        }
                    }
                    // The symbol is loaded into the left panel of the window's own
                    // TotalAccountViewModel, not into the instance the call came through.
                    TradeLeftViewModel TradeLeftViewModel = tradeViewModel.TotalAccountViewModel.LeftViewModel;
                    TradeLeftViewModel.QueryOrderPage(symbol);
                    return;
                }
                BeforeLoginOrderSymbol = symbol;
                IWindow tradeLoginWindow = TradeApi.uiService.CreateOrGetWindow(TradeApi.tradeLoginName);
                if (tradeLoginWindow == null)
                {
                    Logger.WriteLineError("MainOrderCommand():tradeLoginWindow is null");
                    return;
                }

                // The login window is shown only when its BeforeWindowShow check passes.
                if (tradeLoginWindow.BeforeWindowShow())
                {
                    tradeLoginWindow.Show();
                }
            }
            catch (Exception ex)
            {
                Logger.WriteLineError("MainOrderCommand():" + ex);
            }
        }
        #endregion

        #region 下单界面中新增加询价比价委托按钮

        /// <summary>
        /// Used for LMT and UpLimit so a running refresh cannot overwrite the prices those types
        /// set.
        /// </summary>
        public void StopRefresh()
        {
            if (timerContractDetail != null)
            {
                timerContractDetail.Stop();
            }
        }

        /// <summary>
        /// Only runs the timer for PDT and DST; other types leave it as it is.
        /// </summary>
        public void StartRefresh()
        {
            OrderType type = (OrderType)OrderTypeValue;
            if (type == OrderType.DST || type == OrderType.PDT)
            {
                if (timerContractDetail != null)
                {
                    // A restart keeps the interval from the previous run, so after the first run
                    // the first refresh comes 500 ms after the restart.
                    timerContractDetail.Start();
                }
            }

        }


        #endregion

    }
}
