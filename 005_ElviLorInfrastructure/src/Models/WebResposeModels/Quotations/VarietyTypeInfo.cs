/*
 * Describes one tradable variety for binding: its name, code, numeric id and exchange. Each setter
 * stores the value and calls RaisePropertyChanged with a lambda naming the property, so a rename
 * keeps the notified name in step at compile time. No setter skips an unchanged value.
 */
using ElviLor.Infrastructure.Enums;

namespace ElviLor.Infrastructure.Models.WebResposeModels.Quotations
{
    /// <summary>
    /// 品种名称
    /// </summary>
    public class VarietyTypeInfo : NotificationObject
    {
        private string _varietyName;
        private Exchange _exchange;
        private string _varietyCode;
        /// <summary>
        /// An int defaulting to 0, so a fresh instance has id 0 until one is assigned.
        /// </summary>
        private int _varietyID;

        /// <summary>
        /// 品种名字
        /// </summary>
        public string VarietyName
        {
            get { return _varietyName; }
            set
            {
                _varietyName = value;
                RaisePropertyChanged(() => VarietyName);
            }
        }

        /// <summary>
        /// 所属交易所
        /// </summary>
        public Exchange Exchange
        {
            get { return _exchange; }
            set
            {
                _exchange = value;
                // Inside the lambda, Exchange resolves to this property, not to the enum type of
                // the same name.
                RaisePropertyChanged(() => Exchange);
            }
        }

        /// <summary>
        /// 品种代码英文
        /// </summary>
        public string VarietyCode
        {
            get { return _varietyCode; }
            set
            {
                _varietyCode = value;
                RaisePropertyChanged(() => VarietyCode);
            }
        }

        /// <summary>
        /// 品种ID
        /// </summary>
        public int VarietyID
        {
            get { return _varietyID; }
            set
            {
                _varietyID = value;
                RaisePropertyChanged(() => VarietyID);
            }
        }
    }
}
