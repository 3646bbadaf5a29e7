/*
 * A contract quote row that adds live market fields to ContractInfo, whose constructor takes the
 * board category. Most quote properties store the value and then raise a change notification, and
 * ColumnGenerator attributes give each one its column settings. Prices, rates and positions are
 * kept as strings, counts as nullable ints and the two previous-day prices as nullable doubles.
 * The Old* doubles hold earlier values for colour comparison and raise no notification. A string
 * indexer reads and writes any public property by name through reflection, so callers can address
 * columns dynamically.
 */
using System;
using System.Linq.Expressions;
using ElviLor.Infrastructure.Enums;
using ElviLor.Infrastructure.Models.WebResposeModels;
using ElviLor.Infrastructure.Utilities;

namespace ElviLor.Infrastructure.Models.ContractModels
{
    public class ContractInfoModel : ContractInfo
    {
        #region private Variables

        /// <summary>
        /// Nullable fields let an unset count stay null, which is different from zero.
        /// </summary>
        private int? _index;
        /// <summary>
        /// String prices are displayed as assigned; any numeric comparison has to parse them or use
        /// the Old* doubles.
        /// </summary>
        private string _lastPrice;
        private int? _shares;// 现手
        private string _bidPx1;// 买价1
        private string _askPx1;// 卖价1
        private int? _buyQuantity;// 买量1
        private int? _sellQuantity;// 卖量1
        private int? _volume;// 成交量

        private string _upDown;// 涨跌额
        private string _upDownRate;// 涨跌幅
        private string _position;// 持仓量
        private int? _buildUpPerDay;// 日增仓

        private string _openPrice;// 开盘价
        private string _highPrice;// 最高价
        private string _lowPrice;// 最低价
        private string _settlementPrice; //结算价
        /// <summary>
        /// These are the only price fields held as numbers rather than strings.
        /// </summary>
        private double? _preSettlementPrice; //昨结算
        private double? _preClosePrice; //昨收

        private string _precipitationFunds; //沉淀资金
        private string _fundFlow; // 资金流向

        //辅助确定长期涨跌幅实时颜色
        private double _oldLastPrice;
        /// <summary>
        /// Plain doubles with no change notification; assigning them updates nothing on screen by
        /// itself.
        /// </summary>
        private double _oldUpDown;
        private double _oldUpDownRate;
        private double _oldBidPx1;
        private double _oldAskPx1;

        /// <summary>
        /// A plain int id with no link to ExchangeTab or to ContractInfoList.IndustryCategory
        /// inside this class.
        /// </summary>
        private int _industryCategoryId;

        private ExchangeTabs _exchangeTab;

        #endregion private Variables

        #region 计算的属性

        /// <summary>
        /// Unlike the quote properties, setting ExchangeTab raises no change notification.
        /// </summary>
        public ExchangeTabs ExchangeTab
        {
            get { return _exchangeTab; }
            set { _exchangeTab = value; }
        }
        #endregion

        #region Constructor

        /// <summary>
        /// The only public constructor, so outside code must always supply a BoardCategory.
        /// </summary>
        public ContractInfoModel(BoardCategory category)
            : base(category)
        {
        }

        /// <summary>
        /// Private, so new ContractInfoModel() is not possible outside this class; only code here
        /// or reflection that reaches non-public constructors can use it.
        /// </summary>
        private ContractInfoModel()
        {
        }

        #endregion Constructor

        #region Public Properties

        /// <summary>
        /// 序号
        /// </summary>
        [ColumnGenerator("序号", null, true, false, true, false, null)]
        public int? Index
        {
            get { return _index; }
            set
            {
                _index = value;
                // The lambda names the property through an expression instead of a string, so a
                // rename keeps the notification in step; it is raised even when the value did not
                // change.
                RaisePropertyChanged(() => Index);
            }
        }

        /// <summary>
        /// 最新
        /// </summary>
        [ColumnGenerator("最新价格")]
        public string LastPrice
        {
            get { return _lastPrice; }
            set
            {
                _lastPrice = value;
                RaisePropertyChanged(() => LastPrice);
            }
        }

        /// <summary>
        /// 现手
        /// </summary>
        [ColumnGenerator("现手", EditAble = false, IsHidden = false)]
        public int? Shares
        {
            get { return _shares; }
            set
            {
                _shares = value;
                RaisePropertyChanged(() => Shares);
            }
        }

        /// <summary>
        /// 买价1
        /// </summary>
        [ColumnGenerator("买价", typeof(ElviLor.Infrastructure.Extensions.PriceTrimColorConverter))]
        public string BidPx1
        {
            get { return _bidPx1; }
            set
            {
                _bidPx1 = value;
                RaisePropertyChanged(() => BidPx1);
            }
        }

        /// <summary>
        /// 卖价1
        /// </summary>
        [ColumnGenerator("卖价", typeof(ElviLor.Infrastructure.Extensions.PriceTrimColorConverter))]
        public string AskPx1
        {
            get { return _askPx1; }
            set
            {
                _askPx1 = value;
                RaisePropertyChanged(() => AskPx1);
            }
        }

        /// <summary>
        /// 买量1
        /// </summary>
        [ColumnGenerator("买量", EditAble = false, IsHidden = false)]
        public int? BuyQuantity
        {
            get { return _buyQuantity; }
            set
            {
                _buyQuantity = value;
                RaisePropertyChanged(() => BuyQuantity);
            }
        }

        /// <summary>
        /// 卖量1
        /// </summary>
        [ColumnGenerator("卖量", EditAble = false, IsHidden = false)]
        public int? SellQuantity
        {
            get { return _sellQuantity; }
            set
            {
                _sellQuantity = value;
                RaisePropertyChanged(() => SellQuantity);
            }
        }

        /// <summary>
        /// 成交量
        /// </summary>
        [ColumnGenerator("成交量", EditAble = false, IsHidden = false)]
        public int? Volume
        {
            get { return _volume; }
            set
            {
                _volume = value;
                RaisePropertyChanged(() => Volume);
            }
        }

        /// <summary>
        /// 涨跌额
        /// </summary>
        [ColumnGenerator("涨跌额")]
        public string UpDown
        {
            get { return _upDown; }
            set
            {
                _upDown = value;
                RaisePropertyChanged(() => UpDown);
            }
        }

        /// <summary>
        /// 涨跌幅
        /// </summary>
        [ColumnGenerator("涨跌幅")]
        public string UpDownRate
        {
            get { return _upDownRate; }
            set
            {
                _upDownRate = value;
                RaisePropertyChanged(() => UpDownRate);
            }
        }

        /// <summary>
        /// 持仓量
        /// </summary>
        [ColumnGenerator("持仓量", EditAble = false, IsHidden = false)]
        public string Position
        {
            get { return _position; }
            set
            {
                _position = value;
                RaisePropertyChanged(() => Position);
            }
        }

        /// <summary>
        /// 日增仓
        /// </summary>
        [ColumnGenerator("日增仓", EditAble = false, IsHidden = false)]
        public int? BuildUpPerDay
        {
            get { return _buildUpPerDay; }
            set
            {
                _buildUpPerDay = value;
                RaisePropertyChanged(() => BuildUpPerDay);
            }
        }

        /// <summary>
        /// 开盘
        /// </summary>
        [ColumnGenerator("开盘", typeof(ElviLor.Infrastructure.Extensions.PriceTrimColorConverter), IsHidden = true)]
        public string OpenPrice
        {
            get { return _openPrice; }
            set
            {
                _openPrice = value;
                RaisePropertyChanged(() => OpenPrice);
            }
        }

        /// <summary>
        /// 最高
        /// </summary>
        [ColumnGenerator("最高", typeof(ElviLor.Infrastructure.Extensions.PriceTrimColorConverter), IsHidden = true)]
        public string HighPrice
        {
            get { return _highPrice; }
            set
            {
                _highPrice = value;
                RaisePropertyChanged(() => HighPrice);
            }
        }

        /// <summary>
        /// 最低
        /// </summary>
        [ColumnGenerator("最低", typeof(ElviLor.Infrastructure.Extensions.PriceTrimColorConverter), IsHidden = true)]
        public string LowPrice
        {
            get { return _lowPrice; }
            set
            {
                _lowPrice = value;
                RaisePropertyChanged(() => LowPrice);
            }
        }

        /// <summary>
        /// 结算
        /// </summary>
        [ColumnGenerator("结算", typeof(ElviLor.Infrastructure.Extensions.PriceTrimColorConverter), false, true, true, true, null)]
        public string SettlementPrice
        {
            get { return _settlementPrice; }
            set
            {
                _settlementPrice = value;
                RaisePropertyChanged(() => SettlementPrice);
            }
        }

        /// <summary>
        /// 昨结算
        /// </summary>
        [ColumnGenerator("昨结算", EditAble = false, IsHidden = false)]
        public double? PreSettlementPrice
        {
            get { return _preSettlementPrice; }
            set
            {
                _preSettlementPrice = value;
                RaisePropertyChanged(() => PreSettlementPrice);
            }
        }

        /// <summary>
        /// 昨收
        /// </summary>
        [ColumnGenerator("昨收", EditAble = false, IsHidden = false)]
        public double? PreClosePrice
        {
            get { return _preClosePrice; }
            set
            {
                // Only a non-null value that differs from the stored one is kept, and it is kept
                // as its absolute value: setting -3500.0 stores 3500.0, and setting null leaves
                // the earlier value in place.
                if (_preClosePrice != value && value != null)
                {
                    _preClosePrice = Math.Abs(value.Value);
                }
                // The notification fires in every case, even when nothing was stored.
                RaisePropertyChanged(() => PreClosePrice);
            }
        }

        /// <summary>
        /// 沉淀资金
        /// </summary>
        [ColumnGenerator("沉淀资金", null, true, false, false, false, null)]
        public string PrecipitationFunds
        {
            get { return _precipitationFunds; }
            set
            {
                _precipitationFunds = value;
                RaisePropertyChanged(() => PrecipitationFunds);
            }
        }

        /// <summary>
        /// 资金流向
        /// </summary>
        [ColumnGenerator("资金流向", null, true, false, false, false, null)]
        public string FundFlow
        {
            get { return _fundFlow; }
            set
            {
                _fundFlow = value;
                RaisePropertyChanged(() => FundFlow);
            }
        }

        public double OldLastPrice
        {
            get { return _oldLastPrice; }
            set { _oldLastPrice = value; }
        }

        public double OldUpDown
        {
            get { return _oldUpDown; }
            set { _oldUpDown = value; }
        }

        public double OldUpDownRate
        {
            get { return _oldUpDownRate; }
            set { _oldUpDownRate = value; }
        }

        public double OldBidPx1
        {
            get { return _oldBidPx1; }
            set { _oldBidPx1 = value; }
        }

        public double OldAskPx1
        {
            get { return _oldAskPx1; }
            set { _oldAskPx1 = value; }
        }

        public int IndustryCategoryId
        {
            get { return _industryCategoryId; }
            set { _industryCategoryId = value; }
        }

        private string _oneMinUpDown;

        public string OneMinUpDown
        {
            get { return _oneMinUpDown; }
            set
            {
                _oneMinUpDown = value;
                // This property alone notifies through AutoRaisePropertyChanged with a string
                // name, which must match the property name exactly.
                AutoRaisePropertyChanged("OneMinUpDown");
            }
        }
        private string _curValue;
        /// <summary>
        /// CurValue raises no change notification, so bound views see a new value only after
        /// another refresh.
        /// </summary>
        public string CurValue { get { return _curValue; } set { _curValue = value; } }

        /// <summary>
        /// 按属性名读写属性值
        /// </summary>
        public object this[string propertyName]
        {
            // GetProperty matches a public property name exactly and case-sensitively; an unknown
            // name returns null, so the call throws NullReferenceException. For example,
            // this["LastPrice"] returns the string.
            get { return GetType().GetProperty(propertyName).GetValue(this, null); }
            // Writing goes through the real setter, so notifications still fire; the value must
            // fit the property type, e.g. assigning an int to "LastPrice" throws
            // ArgumentException.
            set { GetType().GetProperty(propertyName).SetValue(this, value, null); }
        }

        #endregion Public Properties
    }

}
