using System;
using System.Collections.Generic;

namespace ElviLor.Infrastructure.Models.WebResposeModels.PosRanking
{
    /// <summary>
    /// PosRankChartData.
    /// </summary>
    public class PosRankChartData
    {
        /// <summary>
        /// The constructor sets all three values at once, so a chart point is made whole in one
        /// step.
        /// </summary>
        public PosRankChartData(double bVolume, double sVolume, DateTime time)
        {
            BVolume = bVolume;
            SVolume = sVolume;
            Time = time;
        }

        /// <summary>
        /// the multi kaicang count .
        /// </summary>
        public double BVolume { get; set; }

        /// <summary>
        /// the empty kaicang count .
        /// </summary>
        public double SVolume { get; set; }

        /// <summary>
        /// request time.
        /// </summary>
        public DateTime Time { get; set; }
    }

    /// <summary>
    /// PosRankChartDataModel.
    /// </summary>
    public class PosRankChartDataModel : WebResposeBaseModel
    {
        /// <summary>
        /// chartData.
        /// </summary>
        public List<PosRankChartData> Data { get; set; }

        /// <summary>
        /// AxisXCollection.
        /// </summary>
        public Dictionary<int, string> AxisXCollection { get; set; }

        /// <summary>
        /// max value.
        /// </summary>
        public double MaxValue { get; set; }

        /// <summary>
        /// min value.
        /// </summary>
        public double MinValue { get; set; }
    }
}
