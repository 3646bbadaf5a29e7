/*
 * Holds one broker company's details for display and inherits change notification from
 * NotificationObject. Only CompanyName and Icon announce their changes, so a bound view refreshes
 * when those two are set but not when any other field is set.
 */
using ElviLor.Infrastructure.Enums;

namespace ElviLor.Infrastructure.Models.WebResposeModels.Trade
{
    public class CompanyInfo : NotificationObject
    {
        private int _brokerType;

        public int CompanyId { get; set; }
        public int IsOnLine { get; set; }

        /// <summary>
        /// 后台期货公司类型(IB、CTP、XTP、回测系统Simulaor)
        /// </summary>
        public int BrokerType
        {
            get
            {
                return _brokerType;
            }
            // Setting BrokerType raises no change notification, unlike CompanyName.
            set
            {
                _brokerType = value;
            }
        }

        private string _companyName;

        public string CompanyName
        {
            get
            {
                return _companyName;
            }
            set
            {
                _companyName = value;
                RaisePropertyChanged(() => CompanyName);
            }
        }
        public string Description { get; set; }

        // 获取图标副标题
        private string icon;
        public string Icon
        {
            get { return icon; }
            // The literal "Icon" must match the property name, because unlike the lambda form used
            // by CompanyName it is not updated by a rename.
            set { icon = value; RaisePropertyChanged("Icon"); }
        }

        public string Phone { get; set; }

        public string OpenAccountAddress { get; set; }

        public TradeCounterType TradeCounter { get; set; }

        public string GroupKey { get; set; }

    }
}
