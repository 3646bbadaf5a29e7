/*
 * Holds one quant strategy's summary as a bindable object for the strategy detail and follow
 * pages. Every property setter stores the value and then raises a change notification through the
 * inherited RaisePropertyChanged, using the property's own name, so bound views refresh.
 * Performance figures are kept as ready-to-show text, so this class does no parsing, rounding or
 * formatting. Two setters do more than store: IsFollow also rewrites FollowBtnText, and RiskInfo
 * ignores null or empty input.
 */
namespace ElviLor.Infrastructure.Models.Quant
{
    ///<summary>
    ///主要用于策略详情和跟单页面的详情显示
    ///</summary>
    public class QuantStrategyDetail : NotificationObject
    {
        /// <summary>
        /// Total is the only numeric count here; it is 0 until a value is assigned.
        /// </summary>
        private int _total;

        /// <summary>
        /// 总购买人数
        /// </summary>
        public int Total
        {
            get { return _total; }
            set
            {
                _total = value;
                // The notification is raised on every assignment, even when the new value equals
                // the old one. The name string must match the property name exactly, or bindings
                // will not update.
                RaisePropertyChanged("Total");
            }
        }
        private string _strategyId;
        /// <summary>
        /// 策略Id
        /// </summary>
        public string StrategyId
        {
            get { return _strategyId; }
            set
            {
                _strategyId = value;
                RaisePropertyChanged("StrategyId");
            }
        }

        private string _strategyName;
        /// <summary>
        /// 策略名称
        /// </summary>
        public string StrategyName
        {
            get { return _strategyName; }
            set
            {
                _strategyName = value;
                RaisePropertyChanged("StrategyName");
            }
        }
        private string _strategyDesc;
        /// <summary>
        /// 策略描述
        /// </summary>
        public string StrategyDesc
        {
            get { return _strategyDesc; }
            set
            {
                _strategyDesc = value;
                RaisePropertyChanged("StrategyDesc");
            }
        }

        /// <summary>
        /// Kept as a string although it describes a count, so whatever text is assigned is shown as
        /// it is.
        /// </summary>
        private string _followUnits;
        /// <summary>
        /// 构成策略的组合数
        /// </summary>
        public string FollowUnits
        {
            get { return _followUnits; }
            set
            {
                _followUnits = value;
                RaisePropertyChanged("FollowUnits");
            }
        }
        /// <summary>
        /// ProfitRatio and the metrics below it are plain strings, so any percent sign, plus or
        /// minus sign, or decimal places must already be in the assigned text.
        /// </summary>
        private string _profitRatio;
        /// <summary>
        /// 收益率
        /// </summary>
        public string ProfitRatio
        {
            get { return _profitRatio; }
            set
            {
                _profitRatio = value;
                RaisePropertyChanged("ProfitRatio");
            }
        }
        private string _maxDrawdown;
        /// <summary>
        /// 最大回撤
        /// </summary>
        public string MaxDrawdown
        {
            get { return _maxDrawdown; }
            set
            {
                _maxDrawdown = value;
                RaisePropertyChanged("MaxDrawdown");
            }
        }
        private string _sharpeRatio;
        /// <summary>
        /// 夏普比率
        /// </summary>
        public string SharpeRatio
        {
            get { return _sharpeRatio; }
            set
            {
                _sharpeRatio = value;
                RaisePropertyChanged("SharpeRatio");
            }
        }
        private string _avgTradeFreq;
        /// <summary>
        /// 平均月交易频率
        /// </summary>
        public string AvgTradeFreq
        {
            get { return _avgTradeFreq; }
            set
            {
                _avgTradeFreq = value;
                RaisePropertyChanged("AvgTradeFreq");
            }
        }
        private string _winRate;
        /// <summary>
        /// 胜率
        /// </summary>
        public string WinRate
        {
            get { return _winRate; }
            set
            {
                _winRate = value;
                RaisePropertyChanged("WinRate");
            }
        }
        private string _avgOpenLots;
        /// <summary>
        /// 平均开仓手数
        /// </summary>
        public string AvgOpenLots
        {
            get { return _avgOpenLots; }
            set
            {
                _avgOpenLots = value;
                RaisePropertyChanged("AvgOpenLots");
            }
        }
        private string _avgProfit;
        /// <summary>
        /// 平均盈利
        /// </summary>
        public string AvgProfit
        {
            get { return _avgProfit; }
            set
            {
                _avgProfit = value;
                RaisePropertyChanged("AvgProfit");
            }
        }
        private string _avgLoss;
        /// <summary>
        /// 平均亏损
        /// </summary>
        public string AvgLoss
        {
            get { return _avgLoss; }
            set
            {
                _avgLoss = value;
                RaisePropertyChanged("AvgLoss");
            }
        }
        private string _hotVariety;
        /// <summary>
        /// 热点品种
        /// </summary>
        public string HotVariety
        {
            get { return _hotVariety; }
            set
            {
                _hotVariety = value;
                RaisePropertyChanged("HotVariety");
            }
        }
        /// <summary>
        /// IsSub and IsFollow are independent flags; setting one does not change the other.
        /// </summary>
        private bool _isSub;
        /// <summary>
        /// 是否已购买策略
        /// </summary>
        public bool IsSub
        {
            get { return _isSub; }
            set
            {
                _isSub = value;
                RaisePropertyChanged("IsSub");
            }
        }
        private bool _isFollow;
        /// <summary>
        /// 是否已托管策略
        /// </summary>
        public bool IsFollow 
        {
            get { return _isFollow; }
            set
            {
                _isFollow = value;
                // The button text is derived from the flag: true gives "修改托管" (modify), false
                // gives "创建托管" (create). It is assigned before the IsFollow notification, so the
                // FollowBtnText change is announced first and listeners reacting to IsFollow
                // already see the new text.
                FollowBtnText = value ? "修改托管" : "创建托管";
                RaisePropertyChanged("IsFollow");
            }
        }
        
        /// <summary>
        /// "查看托管" (view) is only the starting text. The first assignment to IsFollow, true or
        /// false, replaces it.
        /// </summary>
        private string _followBtnText = "查看托管";
        /// <summary>
        /// 托管按钮上的文字
        /// </summary>
        public string FollowBtnText
        {
            get { return _followBtnText; }
            set
            {
                _followBtnText = value;
                RaisePropertyChanged("FollowBtnText");
            }
        }
        
        private bool _hasFollowRight;
        /// <summary>
        /// 是否具有托管跟投权
        /// </summary>
        public bool HasFollowRight 
        {
            get { return _hasFollowRight; }
            set
            {
                _hasFollowRight = value;
                RaisePropertyChanged("HasFollowRight");
            }
        }
        /// <summary>
        /// Starts with a default disclaimer ("data for reference only, not a basis for trading"),
        /// so the property has text before any assignment.
        /// </summary>
        private string _riskInfo = "*数据仅供参考，不作买卖依据";
        /// <summary>
        /// 风险提示
        /// </summary> 
        public string RiskInfo
        {
            get { return _riskInfo; }
            set
            {
                // Null or empty input is ignored and raises no notification, so the previous text
                // stays, which at first is the default disclaimer. Any other string, even
                // whitespace, replaces it.
                if (!string.IsNullOrEmpty(value))
                {
                    _riskInfo = value;
                    RaisePropertyChanged("RiskInfo");
                }
            }
        }
    }
}
