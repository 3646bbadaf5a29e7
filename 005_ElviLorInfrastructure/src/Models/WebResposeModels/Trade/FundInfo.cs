using System;

namespace ElviLor.Infrastructure.Models.WebResposeModels.Trade
{

    /// <summary>
    /// 账户资金情况
    /// </summary>
    public class FundInfo : NotificationObject
    {
        #region Fields

        /// <summary>
        /// 账户ID
        /// </summary>
        private string _accountId;

        /// <summary>
        /// 可用资金
        /// </summary>
        private double _avaiable;

        /// <summary>
        /// 保证金
        /// </summary>
        private double _margin;

        /// <summary>
        /// 总资金
        /// </summary>
        private double _total;

        /// <summary>
        /// 可取资金
        /// </summary>
        private string _withdraw;

        /// <summary>
        /// 冻结资金
        /// </summary>
        private string _frozenBalance;

        /// <summary>
        /// 冻结保证金
        /// </summary>
        private string _frozenMargin;

        /// <summary>
        /// 手续费
        /// </summary>
        private string _commission;

        /// <summary>
        /// 冻结手续费
        /// </summary>
        private string _frozenCommission;

        /// <summary>
        /// 平仓收益
        /// </summary>
        private double _dropIncome;

        /// <summary>
        /// 平仓盈亏(平仓盈亏 == 平仓收益 - 手续费)
        /// </summary>
        private double _closeProfitValue;

        /// <summary>
        /// 昨日资金余额(包含转入资金)
        /// </summary>
        private double _beginBalance;

        /// <summary>
        /// 今日转入资金
        /// </summary>
        private double _inBalance;

        /// <summary>
        /// 今日转出资金，取款和手续费分开计算
        /// </summary>
        private double _outBalance;

        /// <summary>
        /// 资金风险率
        /// </summary>
        private string _riskRate;

        /// <summary>
        /// 跟单是否存在，1表示存在，0表示不存在
        /// </summary>
        private int _existFollow;

        /// <summary>
        /// 手续费真实值
        /// </summary>
        private double _commissionReal;

        /// <summary>
        /// 冻结手续费真实值
        /// </summary>
        private double _frozenCommissionReal;

        #endregion


        #region Props
        /// <summary>
        /// 账户ID
        /// </summary>
        public string AccountId
        {
            get { return _accountId; }
            set { _accountId = value; }
        }

        /// <summary>
        /// 可用资金
        /// </summary>
        public double Avaiable
        {
            get { return _avaiable; }
            set
            {
                _avaiable = value;
                // Notification is raised on every set, even when the value is unchanged. The name
                // string must match the property name, so renaming the property without updating
                // the literal stops bound views from refreshing.
                RaisePropertyChanged("Avaiable");
            }
        }

        /// <summary>
        /// 保证金
        /// </summary>
        public double Margin
        {
            get { return _margin; }
            set
            {
                _margin = value;
                RaisePropertyChanged("Margin");
            }
        }

        /// <summary>
        /// 总资金
        /// </summary>
        public double Total
        {
            get { return _total; }
            set
            {
                _total = value;
                RaisePropertyChanged("Total");
            }
        }

        /// <summary>
        /// 可取资金
        /// </summary>
        public string Withdraw
        {
            // Withdraw through FrozenCommission are strings that raise no notification. A bound
            // view keeps showing the values it read first.
            get { return _withdraw; }
            set { _withdraw = value; }
        }

        /// <summary>
        /// 冻结资金
        /// </summary>
        public string FrozenBalance
        {
            get { return _frozenBalance; }
            set { _frozenBalance = value; }
        }

        /// <summary>
        /// 冻结保证金
        /// </summary>
        public string FrozenMargin
        {
            get { return _frozenMargin; }
            set { _frozenMargin = value; }
        }

        /// <summary>
        /// 手续费
        /// </summary>
        public string Commission
        {
            get { return _commission; }
            set { _commission = value; }
        }

        /// <summary>
        /// 冻结手续费
        /// </summary>
        public string FrozenCommission
        {
            get { return _frozenCommission; }
            set { _frozenCommission = value; }
        }

        /// <summary>
        /// 平仓收益
        /// </summary>
        public double DropIncome
        {
            get { return _dropIncome; }
            set
            {
                _dropIncome = value;
                RaisePropertyChanged("DropIncome");
            }
        }

        /// <summary>
        /// 平仓盈亏(平仓盈亏 == 平仓收益 - 手续费)
        /// </summary>
        public double _closeProfit
        {
            // This public property named _closeProfit is the only path to _closeProfitValue, and
            // CloseProfit reads and writes through it. Setting it directly stores the value
            // without raising a notification for CloseProfit. Because it is public, Json.NET also
            // treats it as a separate member named "_closeProfit".
            get { return _closeProfitValue; }
            set { _closeProfitValue = value; }
        }

        /// <summary>
        /// 平仓盈亏(平仓盈亏 == 平仓收益 - 手续费)
        /// </summary>
        public double CloseProfit
        {
            get { return _closeProfit; }
            set
            {
                // The value goes through the _closeProfit property, and the notification is then
                // raised under the name "CloseProfit".
                _closeProfit = value;
                RaisePropertyChanged("CloseProfit");
            }
        }

        /// <summary>
        /// 昨日资金余额(包含转入资金)
        /// </summary>
        public double BeginBalance
        {
            get { return _beginBalance; }
            set { _beginBalance = value; }
        }

        /// <summary>
        /// 今日转入资金
        /// </summary>
        public double InBalance
        {
            get { return _inBalance; }
            set { _inBalance = value; }
        }

        /// <summary>
        /// 今日转出资金，取款和手续费分开计算
        /// </summary>
        public double OutBalance
        {
            get { return _outBalance; }
            set { _outBalance = value; }
        }

        /// <summary>
        /// 今日净入金 = 今日转入金额 - 今日转出金额
        /// </summary>
        public double InOutBalance
        {
            // Computed on every read and rounded to 2 decimals. For example, InBalance 1500.5 and
            // OutBalance 300.257 give 1200.243, which reads as 1200.24. No notification is raised
            // for it, and InBalance and OutBalance do not notify either, so a bound view will not
            // refresh it after those are set.
            get { return Math.Round((InBalance - OutBalance),2); }
        }

        /// <summary>
        /// 资金风险率
        /// </summary>
        public string RiskRate
        {
            get { return _riskRate; }
            set
            {
                _riskRate = value;
                RaisePropertyChanged("RiskRate");
            }
        }

        /// <summary>
        /// 跟单是否存在，1表示存在，0表示不存在
        /// </summary>
        public int ExistFollow
        {
            get { return _existFollow; }
            set { _existFollow = value; }
        }

        /// <summary>
        /// 手续费真实值
        /// </summary>
        public double CommissionReal
        {
            // CommissionReal and FrozenCommissionReal are numbers set on their own. They are not
            // parsed from the string Commission and FrozenCommission, and nothing keeps the pairs
            // in step.
            get { return _commissionReal; }
            set { _commissionReal = value; }
        }

        /// <summary>
        /// 冻结手续费真实值
        /// </summary>
        public double FrozenCommissionReal
        {
            get { return _frozenCommissionReal; }
            set { _frozenCommissionReal = value; }
        }

        #endregion

    }
}
