/*
 * Holds position records in an observable collection with a refresh interval defaulting to 30;
 * item changes are reported by the collection itself, while replacing it raises PropertyChanged.
 */
using System.Collections.ObjectModel;
namespace ElviLor.Infrastructure.Models.WebResposeModels.Trade
{
    public class PositionModel : WebResposeBaseModel
    {
        private ObservableCollection<PositionInfo> _positionInfos;
        public ObservableCollection<PositionInfo> PositionInfos
        {
            get { return _positionInfos; }
            set
            {
                _positionInfos = value;
                this.RaisePropertyChanged(() => PositionInfos);
            }
        }

        public PositionModel()
        {
            // Assigned through the field, so no notification fires while the model is built.
            _positionInfos = new ObservableCollection<PositionInfo>();
        }
        private int refreshInterval = 30;

        public int RefreshInterval
        {
            get { return refreshInterval; }
            set { refreshInterval = value; }
        }
    }
}
