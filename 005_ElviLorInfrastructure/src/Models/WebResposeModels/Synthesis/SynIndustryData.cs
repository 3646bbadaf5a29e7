/*
 * Describes one contract in an industry view. Ids, names, futures type and position change are
 * plain properties that notify nothing. NowV and UpDownRate raise change notifications through
 * AutoRaisePropertyChanged, so a bound view refreshes when these two values are updated in place.
 */
using ElviLor.Infrastructure.Enums;

namespace ElviLor.Infrastructure.Models.WebResposeModels.Synthesis
{
    /// <summary>
    /// 行业数据model
    /// </summary>
    public class SynIndustryData : NotificationObject
    {
        /// <summary>
        /// 品种Id
        /// </summary>
        public int ContractId { get; set; }

        /// <summary>
        /// 品种
        /// </summary>
        public string Symbol { get; set; }

        /// <summary>
        /// 合约名称
        /// </summary>
        public string ContractName { get; set; }

        private string _nowV;
        /// <summary>
        /// 当前行情值
        /// </summary>
        public string NowV
        {
            get
            {
                return _nowV;
            }
            set
            {
                _nowV = value;
                // Raises the notification on every set, even when the value is unchanged; the name
                // must stay equal to the property name.
                AutoRaisePropertyChanged("NowV");
            }
        }

        /// <summary>
        /// 持仓变量
        /// </summary>
        public string UpDown { get; set; }

        private string _upDownRate;
        /// <summary>
        /// 持仓变量比率
        /// </summary>
        public string UpDownRate
        {
            get
            {
                return _upDownRate;
            }
            set
            {
                _upDownRate = value;
                // Same rule as NowV: the string must match the property name.
                AutoRaisePropertyChanged("UpDownRate");                
            }
        }

        /// <summary>
        /// 期货类型
        /// </summary>
        public int FutureType { get; set; }
    }
}
