/*
 * Carries the data for one basis chart. This includes the contract identity, a list of
 * FutureSpotData series, an int-keyed map of x-axis labels, price bounds, and basis figures held
 * as text. The constructor creates an empty list and dictionary, so callers can add to them at
 * once. The setters still accept null, which would replace those collections. Although the class
 * derives from NotificationObject, none of its setters raise notifications, so a bound view sees
 * new values only when the whole object is swapped.
 */
using System.Collections.Generic;
using ElviLor.Infrastructure;
using ElviLor.Infrastructure.Utilities;

namespace ElviLor.Infrastructure.Models.WebResposeModels.Arbitrate
{
    /// <summary>
    /// 基差图
    /// </summary>
    public class ArbitrateChartData : NotificationObject
    {
        private int _contractId;
        public int ContractId
        {
            get { return _contractId; }
            set { _contractId = value; }
        }

        private string _symbol;
        /// <summary>
        /// 股指代码
        /// </summary>
        public string Symbol
        {
            get { return _symbol; }
            set { _symbol = value; }
        }

        private string _contractName;
        public string ContractName
        {
            get { return _contractName; }
            set { _contractName = value; }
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

        private int _scount;
        public int Scount
        {
            get { return _scount; }
            set { _scount = value; }
        }

        /// <summary>
        /// Stored only; no rounding to this many places is applied to MaxPrice, MinPrice or the
        /// basis strings here.
        /// </summary>
        private int _decimalPlace;
        /// <summary>
        /// 小数位数
        /// </summary>
        public int DecimalPlace
        {
            get { return _decimalPlace; }
            set { _decimalPlace = value; }
        }

        private List<FutureSpotData> _futureSpotData;
        /// <summary>
        /// 期现走势数据  小时 只有一个 分钟有四个
        /// </summary>
        public List<FutureSpotData> FutureSpotData
        {
            get { return _futureSpotData; }
            set { _futureSpotData = value; }
        }

        /// <summary>
        /// Creating both collections up front means a freshly built instance never returns null
        /// from FutureSpotData or AxisXCollection unless a setter later assigns null.
        /// </summary>
        public ArbitrateChartData()
        {
            FutureSpotData = new List<FutureSpotData>();
            AxisXCollection = new Dictionary<int, string>();
        }

        /// <summary>
        /// Maps an int position to an axis label. Dictionary.Add throws on a duplicate key, while
        /// the indexer overwrites, so filling code must choose accordingly.
        /// </summary>
        private Dictionary<int, string> _axisXCollection;
        public Dictionary<int, string> AxisXCollection
        {
            get { return _axisXCollection; }
            set { _axisXCollection = value; }
        }

        /// <summary>
        /// Not computed from FutureSpotData in this class; it stays 0 until a caller sets it, as
        /// MinPrice does.
        /// </summary>
        private double _maxPrice;
        /// <summary>
        /// 最大值
        /// </summary>
        public double MaxPrice
        {
            get { return _maxPrice; }
            set { _maxPrice = value; }
        }

        private double _minPrice;
        /// <summary>
        /// 最小值
        /// </summary>
        public double MinPrice
        {
            get { return _minPrice; }
            set { _minPrice = value; }
        }

        /// <summary>
        /// Basis and basis rate are kept as preformatted strings, so no numeric comparison is
        /// possible without parsing them.
        /// </summary>
        private string _basisDiff;
        /// <summary>
        /// 基差
        /// </summary>
        public string BasisDiff
        {
            get { return _basisDiff; }
            set { _basisDiff = value; }
        }

        private string _basisDiffRate;
        /// <summary>
        /// 基差率
        /// </summary>
        public string BasisDiffRate
        {
            get { return _basisDiffRate; }
            set { _basisDiffRate = value; }
        }

        private string _handRatio;
        /// <summary>
        /// 手数比
        /// </summary>
        public string HandRatio
        {
            get { return _handRatio; }
            set { _handRatio = value; }
        }
    }
}
