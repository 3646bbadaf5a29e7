using System;
using System.Collections.Generic;
using ElviLor.Infrastructure.Interfaces;
using ElviLor.Infrastructure.Models.WebResposeModels.AStock;

namespace ElviLor.Infrastructure.Models.WebResposeModels.Trend
{
    /// <summary>
    /// Prices here are kept as the text they arrive in, while PreSettlementPrice is a number.
    /// AddBar and UpdateTimeStamp are the hooks that derived quote models override to append minute
    /// bars.
    /// </summary>
    public class BaseRealTimeModel : WebResposeBaseModel, IRealTimeSerices
    {
        /// <summary>
        /// 合约id
        /// </summary>
        public int ContractId { get; set; }
        /// <summary>
        /// 合约代码
        /// </summary>
        public string Symbol { get; set; }
        /// <summary>
        /// 合约名称
        /// </summary>
        public string ContractName { get; set; }
        /// <summary>
        /// 现价
        /// </summary>
        public string NowPrice { get; set; }
        /// <summary>
        /// 涨跌额
        /// </summary>
        public string UpDown { get; set; }
        /// <summary>
        /// 涨跌率
        /// </summary>
        public string UpDownRate { get; set; }
        /// <summary>
        /// 最高价
        /// </summary>
        public string HighPrice { get; set; }
        /// <summary>
        /// 开盘价
        /// </summary>
        public string OpenPirce { get; set; }
        /// <summary>
        /// 最低价
        /// </summary>
        public string LowPrice { get; set; }
        /// <summary>
        /// 收盘价格
        /// </summary>
        public string ClosePrice { get; set; }
        /// <summary>
        /// 交易日
        /// </summary>
        public DateTime TradeDate { get; set; }
        /// <summary>
        /// X轴刻度
        /// </summary>
        public Dictionary<int, string> AxisXCollection { get; set; }
        /// <summary>
        /// 分时bar集合
        /// </summary>
        public IList<IRealTimeBar> RealTimerBars { get; set; }

        /// <summary>
        /// The bar list handed to the chart panes (the same list as RealTimerBars).
        /// </summary>
        IList<IRealTimeBar> IRealTimeSerices.RealTimeBars
        {
            get { return RealTimerBars; }
            set { RealTimerBars = value; }
        }
        /// <summary>
        /// 最新价小数点
        /// </summary>
        public int DecimalPlace { get; set; }
        /// <summary>
        /// 昨日结算价
        /// </summary>
        public double PreSettlementPrice { get; set; }

        /// <summary>
        /// 总个数
        /// </summary>
        public int TotalCount { get; set; }

        /// <summary>
        /// 最新时间
        /// </summary>
        public DateTime LastDateTime { get; set; }

        /// <summary>
        /// 时间戳
        /// </summary>
        public string LastTimeStamp { get; set; }

        /// <summary>
        /// Adds the bar.
        /// </summary>
        /// <param name="bar">The bar.</param>
        public virtual bool AddBar(IRealTimeBar bar)
        {
            // The base model keeps no bars. It reports success without storing the bar or touching
            // Index, so a model that does not override this silently drops incoming bars.
            return true;
        }

        /// <summary>
        /// 增量更新时间戳
        /// </summary>
        public virtual void UpdateTimeStamp()
        {
        }
    }
}
