/*
 * Deal analysis response shapes. DealDetailAnalyzeModel holds a start and end time, a HaMore flag
 * and a list of DealDetailAnalyze rows. Every row value, including prices and volume, is a string,
 * so numeric comparison or sorting needs parsing by the caller. No constructor creates Data, so it
 * is null until assigned.
 */
using System.Collections.Generic;

namespace ElviLor.Infrastructure.Models.WebResposeModels.Transaction
{
    /// <summary>
    /// 成交分析
    /// </summary>
    public class DealDetailAnalyze
    {
        /// <summary>
        /// Because values are strings, ordering by Time or Volume compares text: "9" sorts after
        /// "10".
        /// </summary>
        private string _time;

        public string Time
        {
            get { return _time; }
            set { _time = value; }
        }

        private string _buy1;

        public string Buy1
        {
            get { return _buy1; }
            set { _buy1 = value; }
        }

        private string _sell1;

        public string Sell1
        {
            get { return _sell1; }
            set { _sell1 = value; }
        }

        private string _lastPrice;

        public string LastPrice
        {
            get { return _lastPrice; }
            set { _lastPrice = value; }
        }

        private string _volume;

        public string Volume
        {
            get { return _volume; }
            set { _volume = value; }
        }

        private string _position;

        public string Position
        {
            get { return _position; }
            set { _position = value; }
        }

        private string _upDown;

        public string UpDown
        {
            get { return _upDown; }
            set { _upDown = value; }
        }

        private string _upDownRate;
        public string UpDownRate
        {
            get { return _upDownRate; }
            set { _upDownRate = value; }
        }
    }

    public class DealDetailAnalyzeModel : WebResposeBaseModel
    {
        /// <summary>
        /// Both bounds are plain strings, with no check that StartTime precedes EndTime.
        /// </summary>
        private string _startTime;
        public string StartTime
        {
            get { return _startTime; }
            set { _startTime = value; }
        }

        private string _endTime;
        public string EndTime
        {
            get { return _endTime; }
            set { _endTime = value; }
        }

        /// <summary>
        /// The flag is stored apart from Data, so an empty list can still come with HaMore true.
        /// </summary>
        private bool _haMore;
        public bool HaMore
        {
            get { return _haMore; }
            set { _haMore = value; }
        }

        private List<DealDetailAnalyze> _data;
        public List<DealDetailAnalyze> Data
        {
            get { return _data; }
            set { _data = value; }
        }
    }
}
