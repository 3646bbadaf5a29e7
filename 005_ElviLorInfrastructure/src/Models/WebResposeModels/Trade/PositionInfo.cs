using ElviLor.Infrastructure.Enums;

namespace ElviLor.Infrastructure.Models.WebResposeModels.Trade
{
    /// <summary>
    /// 持仓查询
    /// </summary>
    public class PositionInfo : NotificationObject
    {
        #region Fields

        /// <summary>
        /// 合约号
        /// </summary>
        private int _contractId;

        /// <summary>
        /// 合约代码
        /// </summary>
        private string _symbol;

        /// <summary>
        /// 持仓量
        /// </summary>
        private int _volume;

        /// <summary>
        /// 今日持仓量
        /// </summary>
        private int _todayVol;

        /// <summary>
        /// 可平合约的仓位
        /// </summary>
        private int _canCloseVol;

        /// <summary>
        /// 今日可平量
        /// </summary>
        private int _toadayEnableVol;

        /// <summary>
        /// 合约名称
        /// </summary>
        private string _name;

        /// <summary>
        /// 交易所
        /// </summary>
        private Exchange _exchange;

        /// <summary>
        /// 持仓方向,对应PositionSideType
        /// </summary>
        private PosSide _posSide;

        /// <summary>
        /// 市价（结算价）
        /// </summary>
        private double _lastPx;

        /// <summary>
        /// 持仓均价
        /// </summary>
        private string _avgPx;

        /// <summary>
        /// 持仓均价，计算时没有包括手续费
        /// </summary>
        private double _holdAvgPx;

        /// <summary>
        /// 平仓收益
        /// </summary>
        private double _dropIncome;

        /// <summary>
        /// 浮动盈亏
        /// </summary>
        private double _dropIncomeFloat;

        /// <summary>
        /// 合约市值，浮动盈亏+平仓收益=合约市值-手续费
        /// </summary>
        private double _marketValue;

        /// <summary>
        /// 保证金
        /// </summary>
        private double _margin;

        /// <summary>
        /// 是否有止盈单  0：否；1：是
        /// </summary>
        private int _stopProfitNum;

        /// <summary>
        /// 是否有止损单 0：否；1：是
        /// </summary>
        private int _stopLossNum;

        #endregion

        #region Props

        /// <summary>
        /// 合约号
        /// </summary>
        public int ContractId
        {
            get { return _contractId; }
            set { _contractId = value; }
        }

        /// <summary>
        /// 合约代码
        /// </summary>
        public string Symbol
        {
            get { return _symbol; }
            set { _symbol = value; }
        }

        /// <summary>
        /// 持仓量
        /// </summary>
        public int Volume
        {
            get { return _volume; }
            set { _volume = value; }
        }

        /// <summary>
        /// 今日持仓量
        /// </summary>
        public int TodayVol
        {
            get { return _todayVol; }
            set { _todayVol = value; }
        }

        /// <summary>
        /// 可平合约的仓位
        /// </summary>
        public int CanCloseVol
        {
            get { return _canCloseVol; }
            // Nothing here keeps CanCloseVol within Volume, or ToadayEnableVol within TodayVol.
            // Values are stored as received.
            set { _canCloseVol = value; }
        }

        /// <summary>
        /// 今日可平量
        /// </summary>
        public int ToadayEnableVol
        {
            get { return _toadayEnableVol; }
            set { _toadayEnableVol = value; }
        }

        /// <summary>
        /// 合约名称
        /// </summary>
        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        /// <summary>
        /// 交易所
        /// </summary>
        public Exchange Exchange
        {
            get { return _exchange; }
            set { _exchange = value; }
        }

        /// <summary>
        /// 持仓方向,对应PositionSideType
        /// </summary>
        public PosSide PosSide
        {
            get { return _posSide; }
            set { _posSide = value; }
        }

        /// <summary>
        /// 市价（结算价）
        /// </summary>
        public double LastPx
        {
            get { return _lastPx; }
            // Only LastPx, DropIncome, DropIncomeFloat and MarketValue raise change notification,
            // and each raises it on every set, even when the value is unchanged. The other
            // properties of a bound position do not refresh in the view when set.
            set { _lastPx = value; RaisePropertyChanged("LastPx"); }
        }

        /// <summary>
        /// 持仓均价
        /// </summary>
        public string AvgPx
        {
            get { return _avgPx; }
            // AvgPx (string) and HoldAvgPx (double, without fees) are separate values, and setting
            // one does not update the other.
            set { _avgPx = value; }
        }

        /// <summary>
        /// 持仓均价，计算时没有包括手续费
        /// </summary>
        public double HoldAvgPx
        {
            get { return _holdAvgPx; }
            set { _holdAvgPx = value; }
        }

        /// <summary>
        /// 平仓收益
        /// </summary>
        public double DropIncome
        {
            get { return _dropIncome; }
            // The name literal must match the property. Renaming DropIncome or another notifying
            // property without updating its string stops bound views from refreshing.
            set { _dropIncome = value; RaisePropertyChanged("DropIncome"); }
        }

        /// <summary>
        /// 浮动盈亏
        /// </summary>
        public double DropIncomeFloat
        {
            get { return _dropIncomeFloat; }
            set { _dropIncomeFloat = value; RaisePropertyChanged("DropIncomeFloat"); }
        }

        /// <summary>
        /// 合约市值，浮动盈亏+平仓收益=合约市值-手续费
        /// </summary>
        public double MarketValue
        {
            get { return _marketValue; }
            // By the relation stated above, DropIncomeFloat + DropIncome should equal MarketValue
            // minus fees, so MarketValue 10000 with fees 15 gives 9985. None of these setters
            // recomputes the others, and the caller must keep them consistent.
            set { _marketValue = value; RaisePropertyChanged("MarketValue"); }
        }

        /// <summary>
        /// 保证金
        /// </summary>
        public double Margin
        {
            get { return _margin; }
            set { _margin = value; }
        }

        /// <summary>
        /// 是否有止盈单  0：否；1：是
        /// </summary>
        public int StopProfitNum
        {
            get { return _stopProfitNum; }
            // StopProfitNum and StopLossNum are read as flags, where 0 means none and 1 means one
            // exists. Nothing here limits them to those two values.
            set { _stopProfitNum = value; }
        }

        /// <summary>
        /// 是否有止损单 0：否；1：是
        /// </summary>
        public int StopLossNum
        {
            get { return _stopLossNum; }
            set { _stopLossNum = value; }
        }

        /// <summary>
        /// 开仓信息：持仓量与持仓均价
        /// </summary>
        public OpenPosition OpenPosition
        {
            get { return new OpenPosition(Volume, HoldAvgPx); }
        }

        /// <summary>
        /// 盈亏（浮动盈亏）
        /// </summary>
        public double ProfitLoss
        {
            get { return DropIncomeFloat; }
        }



        #endregion
    }

    /// <summary>
    /// 开仓信息
    /// </summary>
    public class OpenPosition
    {
        public OpenPosition(int openNums, double openPrice)
        {
            OpenNums = openNums;
            OpenPrice = openPrice;
        }

        /// <summary>
        /// 开仓手数
        /// </summary>
        public int OpenNums { get; private set; }

        /// <summary>
        /// 开仓均价
        /// </summary>
        public double OpenPrice { get; private set; }
    }
}
