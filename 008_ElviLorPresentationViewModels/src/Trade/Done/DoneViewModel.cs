using System.Collections.ObjectModel;
using ElviLor.Infrastructure.Models.WebResposeModels.Trade;

namespace ElviLor.Presentation.ViewModels.Trade.Done
{
    /// <summary>
    /// 当日成交: the day's fills of the trade window, filled by TradeRightViewModel's query.
    /// </summary>
    public class DoneViewModel : GridCommonViewModel
    {
        private ObservableCollection<DoneInfo> _obsDone;

        public DoneViewModel()
        {
            _obsDone = new ObservableCollection<DoneInfo>();
        }

        /// <summary>
        /// 当日成交列表
        /// </summary>
        public ObservableCollection<DoneInfo> ObsDone
        {
            get { return _obsDone; }
            set
            {
                _obsDone = value;
                RaisePropertyChanged(() => ObsDone);
            }
        }

        /// <summary>
        /// 用查询结果替换成交列表
        /// </summary>
        public void UpdateData(ObservableCollection<DoneInfo> data)
        {
            ObsDone = data ?? new ObservableCollection<DoneInfo>();
        }
    }
}
