/*
 * Groups the strategy detail page's data as a web response: the base class's error fields plus a
 * QuantStrategyDetail, the latest positions and the strategy signals. The constructor creates all
 * three, so a fresh instance has no null members.
 */
using ElviLor.Infrastructure.Models.WebResposeModels;
using System.Collections.ObjectModel;

namespace ElviLor.Infrastructure.Models.Quant
{
    ///<summary>
    ///量化策略详情页面数据模型
    ///</summary>
    public class QuantStrategyDetailModel : WebResposeBaseModel
    {
        public QuantStrategyDetailModel()
        {
            PosList = new ObservableCollection<QuantStrategyPosition>();
            SignalList = new ObservableCollection<QuantStrategySignal>();
            Detail = new QuantStrategyDetail();
        }

        /// <summary>
        /// These setters raise no change notification, so replacing Detail, PosList or SignalList
        /// after binding is not announced; only changes inside the existing objects and collections
        /// are.
        /// </summary>
        private QuantStrategyDetail _detail;
        /// <summary>
        /// 策略详情
        /// </summary>
        public QuantStrategyDetail Detail
        {
            get { return _detail; }
            set { _detail = value; }
        }
        private ObservableCollection<QuantStrategyPosition> _posList;
        /// <summary>
        /// 最新持仓
        /// </summary> 
        public ObservableCollection<QuantStrategyPosition> PosList
        {
            get { return _posList; }
            set { _posList = value; }

        }

        private ObservableCollection<QuantStrategySignal> _signalList;
        /// <summary>
        /// 策略信号
        /// </summary>
        public ObservableCollection<QuantStrategySignal> SignalList 
        {
            get { return _signalList; }
            set { _signalList = value; }
        }
    }
}
