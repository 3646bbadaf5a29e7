/*
 * Holds done records in an observable collection whose replacement raises a property change
 * through the inherited RaisePropertyChanged, alongside a refresh interval.
 */
using System.Collections.ObjectModel;
namespace ElviLor.Infrastructure.Models.WebResposeModels.Trade
{
    public class DoneModel : WebResposeBaseModel
    {
        private ObservableCollection<DoneInfo> _doneInfos;
        public ObservableCollection<DoneInfo> DoneInfos
        {
            get { return _doneInfos; }
            set
            {
                _doneInfos = value;
                this.RaisePropertyChanged(() => DoneInfos);
            }
        }

        public DoneModel()
        {
            // Sets the field directly, so building the model raises no notification.
            _doneInfos = new ObservableCollection<DoneInfo>();
        }
        /// <summary>
        /// Defaults to 30; changing it raises no notification.
        /// </summary>
        private int refreshInterval = 30;

        public int RefreshInterval
        {
            get { return refreshInterval; }
            set { refreshInterval = value; }
        }
    }
}
