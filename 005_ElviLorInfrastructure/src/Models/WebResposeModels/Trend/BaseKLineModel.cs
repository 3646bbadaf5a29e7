/*
 * Carries the header values of one contract's candlestick series together with its price series.
 * Each assignment to the OHLC prices, volume, previous close or change percentage raises a
 * property-changed notification through the base class, so bound views refresh when these are set.
 * The contract identity fields, NowPrice, TotalCount, DecimalPlace and PriceSeries are plain
 * properties that give no notification.
 */
using ElviLor.Infrastructure.Extensions;
using ElviLor.Infrastructure.Models.WebResposeModels.AStock;
using ElviLor.Infrastructure.Models.SciData;

namespace ElviLor.Infrastructure.Models.WebResposeModels.Trend
{
    public class BaseKLineModel : WebResposeBaseModel
    {
        public int ContractId { get; set; }
        /// <summary>
        /// 合约代码
        /// </summary>
        public string Symbol { get; set; }

        public string ContractName { get; set; }

        private string _upDownRate;

        /// <summary>
        /// 涨跌百分比
        /// </summary>
        public string UpDownRate
        {
            get { return _upDownRate; }
            set
            {
                _upDownRate = value;
                // This is raised on every assignment, even when the new value equals the old one.
                // The lambda names the property, so a rename stays in step with the notification.
                RaisePropertyChanged(() => UpDownRate);
            }
        }

        /// <summary>
        /// This is kept as text and raises no notification, unlike the numeric prices below, so
        /// setting only this value does not refresh bindings.
        /// </summary>
        public string NowPrice { get; set; }

        private double _highPrice;
        /// <summary>
        /// 最高价
        /// </summary>
        public double HighPrice
        {
            get { return _highPrice; }
            set
            {
                _highPrice = value;
                RaisePropertyChanged(() => HighPrice);
            }
        }
        private double _openPirce;
        /// <summary>
        /// 开盘价
        /// </summary>
        public double OpenPirce
        {
            get { return _openPirce; }
            set
            {
                _openPirce = value;
                RaisePropertyChanged(() => OpenPirce);
            }
        }
        private double _lowPrice;
        /// <summary>
        /// 最低价
        /// </summary>
        public double LowPrice
        {
            get { return _lowPrice; }
            set
            {
                _lowPrice = value;
                RaisePropertyChanged(() => LowPrice);
            }
        }
        private double _closePrice;

        /// <summary>
        /// 收盘价
        /// </summary>
        public double ClosePrice
        {
            get { return _closePrice; }

            set
            {
                _closePrice = value;
                RaisePropertyChanged(() => ClosePrice);
            }
        }
        /// <summary>
        /// This is stored as an int, so a volume beyond the int range cannot be held here.
        /// </summary>
        private int _volume;

        /// <summary>
        /// 交易量
        /// </summary>
        public int Volume
        {
            get { return _volume; }
            set
            {
                _volume = value;
                RaisePropertyChanged(() => Volume);
            }
        }

        /// <summary>
        /// 昨日收盘价
        /// </summary>
        private double _preClose;
        public double PreClose
        {
            get { return _preClose; }

            set
            {
                _preClose = value;
                RaisePropertyChanged(() => PreClose);
            }
        }

        /// <summary>
        /// 总个数
        /// </summary>
        public long TotalCount { get; set; }

        /// <summary>
        /// Neither this nor PriceSeries raises a change notification, unlike the price fields
        /// above.
        /// </summary>
        public int DecimalPlace { get; set; }

        /// <summary>
        /// 价格序列
        /// </summary>
        public BasePriceSeries PriceSeries { get; set; }


    }
}
