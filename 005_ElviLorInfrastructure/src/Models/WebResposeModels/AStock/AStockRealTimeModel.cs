using ElviLor.Infrastructure.Models.WebResposeModels.Trend;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using ElviLor.Infrastructure.Interfaces;

namespace ElviLor.Infrastructure.Models.WebResposeModels.AStock
{
    /// <summary>
    /// Minute-chart quote for one A-share or index. Bars is what the screen shows; RealTimerBars is
    /// the list that the running average is built from.
    /// </summary>
    public class AStockRealTimeModel : BaseRealTimeModel
    {
        public AStockRealTimeModel()
        {
            // Axis keys are 1-based bar indexes. 120 morning minutes end at 11:30 and 120
            // afternoon minutes start at 13:00, so 121 labels the break and 241 is the close.
            AxisXCollection = new System.Collections.Generic.Dictionary<int, string>();
            AxisXCollection.Add(1, "9:30");
            AxisXCollection.Add(121, "11:30/13:00");
            AxisXCollection.Add(241, "15:00");
            TotalCount = 240;
            DecimalPlace = 2;
        }

        public ObservableCollection<AStockRealTimeBar> Bars { get; set; }
        /// <summary>
        /// 开仓状态：0 交易中 1停盘中
        /// </summary>
        public string OpenStatus { get; set; }
        /// <summary>
        /// 开仓状态文本：0 交易中 1停盘中
        /// </summary>
        public string OpenStatusText { get; set; }
        /// <summary>
        /// 时间
        /// </summary>
        public string Time { get; set; }
        /// <summary>
        /// 是否停牌过（停牌开关） 1.是 0.否
        /// </summary>
        public string Suspend { get; set; }
        /// <summary>
        /// 是否停牌中 1.是 0.否
        /// </summary>
        public string SuspendClue { get; set; }
        /// <summary>
        /// 停牌原因
        /// </summary>
        public string SuspendText { get; set; }
        /// <summary>
        /// 股票状态：N newly 上证 D switch 深证
        /// </summary>
        public string Update { get; set; }
        /// <summary>
        /// 沪股通：0 R
        /// </summary>
        public string Hugangtong { get; set; }
        /// <summary>
        /// 深股通：0 SR
        /// </summary>
        public string Shengangtong { get; set; }
        /// <summary>
        /// 市场代码：OSS USZA SGE CFF
        /// </summary>
        public string Market { get; set; }
        /// <summary>
        /// 昨日收盘价
        /// </summary>
        public string PreClose { get; set; }
        /// <summary>
        /// 换手率
        /// </summary>
        public string TurnOverRate { get; set; }
        /// <summary>
        /// 成交量
        /// </summary>
        public string LiTotalVolumeTrade { get; set; }
        /// <summary>
        /// 成交额
        /// </summary>
        public string LiTotalValueTrade { get; set; }
        /// <summary>
        /// 量比
        /// </summary>
        public string Qratio { get; set; }
        /// <summary>
        /// 总股本
        /// </summary>
        public string TotalStockNum { get; set; }
        /// <summary>
        /// 流通股本
        /// </summary>
        public string PublicFloatShareQty { get; set; }
        /// <summary>
        /// 总市值
        /// </summary>
        public string TotalStockValue { get; set; }
        /// <summary>
        /// 流通市值
        /// </summary>
        public string TotalFloatShareVal { get; set; }
        /// <summary>
        /// 可交易市值
        /// </summary>
        public string CanTransactionValue { get; set; }
        /// <summary>
        /// 振幅
        /// </summary>
        public string Amplitude { get; set; }
        /// <summary>
        /// 内盘
        /// </summary>
        public string InnerVol { get; set; }
        /// <summary>
        /// 外盘
        /// </summary>
        public string OuterVol { get; set; }
        /// <summary>
        /// 发行价格
        /// </summary>
        public string IssuingVal { get; set; }

        public string LimitDown { get; set; }

        public string IsFinancial { get; set; }

        public int Count { get; set; }
        /// <summary>
        /// 上涨数
        /// </summary>
        public string UpCount { get; set; }
        /// <summary>
        /// 平盘数
        /// </summary>
        public string MidCount { get; set; }
        /// <summary>
        /// 下跌数
        /// </summary>
        public string DownCount { get; set; }

        public override bool AddBar(IRealTimeBar ibar)
        {
            if (Bars != null)
            {
                // Index is 1-based, to match the axis keys. It assumes Bars and RealTimerBars hold
                // the same bars, because the sum comes from one list and the divisor from the
                // other.
                var index = Bars.Count+1;
                ibar.Index =index;
                var bar = ibar as AStockRealTimeBar;
                // RealTimerBars must be non-null and non-empty, or Last() throws. The incoming bar
                // must be an AStockRealTimeBar, or bar is null when AveragePrice is set.
                var lastBar = RealTimerBars.Last();
                // Running total of prices up to this bar. For example, a previous total of 30.00
                // over 2 bars plus a price of 10.30 gives 40.30, index 3, and an average of 13.43.
                var currentTotalAmount = lastBar.CurrentTotalValue + ibar.Price;
                // Math.Round rounds midpoints to even by default, and it throws if DecimalPlace
                // falls outside 0 to 15.
                bar.AveragePrice = Math.Round(currentTotalAmount / (index), DecimalPlace);
                bar.CurrentTotalValue = currentTotalAmount;
                Bars.Add(bar);
                RealTimerBars.Add(bar);
                // Cleared only after the total has been carried into the new bar, so only the
                // newest bar holds the running sum.
                lastBar.CurrentTotalValue =0;
                return true;
            }
            // When Bars is null, nothing is added and Index is left unchanged.
            return false;
        }

    }
}
