/*
 * Describes one A-share contract entry used for navigation. It holds plain identity and type
 * fields and a BoardCategory that is fixed to AStock. Its LastPrice and UpDownRate strings raise a
 * change notification on every set, even when the new value equals the old one. The other
 * properties are plain auto-properties that notify no one.
 */
using ElviLor.Infrastructure.Enums;


namespace ElviLor.Infrastructure.Models.ContractModels
{
    /// <summary>
    /// 合约导航
    /// </summary>
    public class AStockNavigationContract : NotificationObject, INavigationContract, IContent
    {
        private string _lastPrice = default(string);
        private string _upDownRate = default(string);

        /// <summary>
        /// 合约Id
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
        /// 上次最新价,获取昨天收盘价用
        /// </summary>
        public double OldLastPrice
        {
            get;
            set;
        }

        /// <summary>
        /// 合约类型
        /// </summary>
        public ContractTypeEnum ContractType { get; set; }

        /// <summary>
        /// 连主标记，是否是连主合约
        /// </summary>
        public string MainContinueFlag { get; set; }

        /// <summary>
        /// 股票
        /// </summary>
        public BoardCategory BoardCategory
        {
            // There is no setter, so every instance reports AStock regardless of how it was built.
            get
            {
                return BoardCategory.AStock;
            }
        }

        /// <summary>
        /// 最新价
        /// </summary>
        public string LastPrice {
            get { return this._lastPrice; }
            set {
                this._lastPrice = value;
                // The lambda names LastPrice without a string literal, so the notified name
                // follows the property itself.
                RaisePropertyChanged(() => this.LastPrice);
            }
        }

        /// <summary>
        /// 涨跌幅
        /// </summary>
        public string UpDownRate {
            get { return this._upDownRate; }
            set {
                this._upDownRate = value;
                // The field is written before the notification, so listeners that read UpDownRate
                // get the new value.
                RaisePropertyChanged(() => this.UpDownRate);
            }
        }
    }
}
