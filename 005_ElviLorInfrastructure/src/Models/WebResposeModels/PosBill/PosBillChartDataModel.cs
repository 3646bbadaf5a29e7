using System;
using System.Collections.Generic;

namespace ElviLor.Infrastructure.Models.WebResposeModels.PosBill
{
    /// <summary>
    /// 单独查看某个合约的持仓情况数据model
    /// </summary>
    public class PosBillChartDataModel:WebResposeBaseModel
    {
        /// <summary>
        /// 品种ID
        /// </summary>
        public int VarietyId { get; set; }

        /// <summary>
        /// 合约名 
        /// </summary>
        public string VarietyName { get; set; }

        /// <summary>
        /// 持仓量
        /// </summary>
        public string Volume { get; set; }

        /// <summary>
        /// 持仓变化
        /// </summary>
        public string UpDown { get; set; }

        /// <summary>
        /// 单位
        /// </summary>
        public string Unit { get; set; }

        /// <summary>
        /// X轴的分割点集合
        /// </summary>
        public Dictionary<int, string> AxisXCollection { get; set; }

        /// <summary>
        /// 持仓量-最大值
        /// </summary>
        public double MaxValue { get; set; }

        /// <summary>
        /// 持仓量-最小值
        /// </summary>
        public double MinValue { get; set; }

        /// <summary>
        /// Each tuple pairs a position volume (Item1) with its time (Item2). This class has no
        /// constructor, so Data and AxisXCollection stay null until they are set.
        /// </summary>
        public List<Tuple<double, DateTime>> Data { get; set; } 
    }
}
