/*
 * Holds one quant strategy's display data: its id, name, half-year return, max drawdown and Sharpe
 * ratio as text, plus subscription and hosting flags. Every setter stores the value and then calls
 * RaisePropertyChanged with the property's name, with no check for an unchanged value. IsFollow
 * also drives FollowText, so the two stay paired unless FollowText is set directly.
 */
namespace ElviLor.Infrastructure.Models.Quant
{
    /// <summary>
    /// 策略信息
    /// </summary>
    public class QuantStrategyInfo : NotificationObject
    {
        /// <summary>
        /// 策略id
        /// </summary>
        public string StrategyId
        {
            get { return _strategyId; }
            set
            {
                _strategyId = value;
                // The name is passed as a string literal here and in every other setter of this
                // class, so renaming a property means editing its literal to match.
                RaisePropertyChanged("StrategyId");
            }
        }

        private string _strategyId;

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

        private string _strategyName;

        /// <summary>
        /// 近半年收益
        /// </summary>
        public string ProfitRatio
        {
            get { return _profitRatio; }
            set
            {
                // The return, drawdown and Sharpe values are kept as strings, so nothing in this
                // class parses, rounds or compares them.
                _profitRatio = value;
                RaisePropertyChanged("ProfitRatio");
            }
        }

        private string _profitRatio;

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

        private string _maxDrawdown;

        /// <summary>
        /// 夏普系数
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

        private string _sharpeRatio;

        /// <summary>
        /// 是否已订阅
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

        private bool _isSub;

        /// <summary>
        /// 是否已托管
        /// </summary>
        public bool IsFollow
        {
            get { return _isFollow; }
            set
            {
                _isFollow = value;
                // FollowText is set before IsFollow's own notification call: true gives "托管中" and
                // false gives an empty string. Setting FollowText directly afterwards breaks this
                // pairing until IsFollow is set again.
                FollowText = value ? "托管中" : "";
                RaisePropertyChanged("IsFollow");
            }
        }

        private bool _isFollow;

        public string FollowText
        {
            get { return _followText; }
            set
            {
                _followText = value;
                RaisePropertyChanged("FollowText");
            }
        }

        private string _followText;
    }
}
