/*
 * Holds one stock-index futures row for the arbitrage view. Only UpDown and UpDownRate notify,
 * through AutoRaisePropertyChanged with string names. The contract fields and FutureType are plain
 * properties that change silently.
 */
using ElviLor.Infrastructure.Enums;
using ElviLor.Infrastructure.Utilities;

namespace ElviLor.Infrastructure.Models.WebResposeModels.Arbitrate
{
    /// <summary>
    /// 股指期限 
    /// </summary>
    public class QixianData : NotificationObject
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
            // The literal must match the property name exactly; renaming UpDown without editing
            // "UpDown" breaks notification for bound views.
            set { _upDown = value; AutoRaisePropertyChanged("UpDown"); }
        }

        private string _upDownRate;
        public string UpDownRate
        {
            get { return _upDownRate; }
            set { _upDownRate = value; AutoRaisePropertyChanged("UpDownRate"); }
        }

        /// <summary>
        /// Enum field set by callers; it has no notification, so changing it after binding is not
        /// reflected.
        /// </summary>
        private ArbitrageFutureTypeEnum futureType;

        public ArbitrageFutureTypeEnum FutureType
        {
            get { return futureType; }
            set { futureType = value; }
        }
    }
}
