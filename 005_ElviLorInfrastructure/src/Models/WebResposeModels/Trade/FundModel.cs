/*
 * Wraps a single fund record, raising a property change when it is replaced, plus a refresh
 * interval defaulting to 30.
 */
namespace ElviLor.Infrastructure.Models.WebResposeModels.Trade
{
    public class FundModel: WebResposeBaseModel
    {
        private FundInfo _fundInfo;
        public FundInfo FundInfo
        {
            get { return _fundInfo; }
            set
            {
                _fundInfo = value;
                this.RaisePropertyChanged(() => FundInfo);
            }
        }

        public FundModel()
        {
            // Goes through the setter rather than the field, so a change notification is raised
            // during construction.
            FundInfo = new FundInfo();
        }
        private int refreshInterval = 30;

        public int RefreshInterval
        {
            get { return refreshInterval; }
            set { refreshInterval = value; }
        }
    }
}
