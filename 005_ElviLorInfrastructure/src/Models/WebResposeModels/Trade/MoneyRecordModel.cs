/*
 * Holds money records in an observable collection, so bound views see both item changes and
 * replacement of the whole collection; unlike the sibling models it has no refresh interval.
 */
using System.Collections.ObjectModel;
namespace ElviLor.Infrastructure.Models.WebResposeModels.Trade
{
    public class MoneyRecordModel : WebResposeBaseModel
    {
        private ObservableCollection<MoneyRecordInfo> _moneyRecordInfos;
        public ObservableCollection<MoneyRecordInfo> MoneyRecordInfos
        {
            get { return _moneyRecordInfos; }
            set
            {
                _moneyRecordInfos = value;
                this.RaisePropertyChanged(() => MoneyRecordInfos);
            }
        }

        public MoneyRecordModel()
        {
            _moneyRecordInfos = new ObservableCollection<MoneyRecordInfo>();
        }
    }
}
