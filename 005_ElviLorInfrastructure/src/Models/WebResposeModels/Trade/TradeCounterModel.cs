/*
 * Trading counter response shapes. TradeCounterModel holds TradeCounterEntity items, each carrying
 * an id, a name, a TradeCounterType value and a list of TradeApiEntity records. Each of those
 * records holds an address, a name and an id. Both list-owning constructors create empty lists, so
 * an object that is never filled yields zero counters, or a counter with zero APIs, rather than
 * nulls.
 */
using System.Collections.Generic;

namespace ElviLor.Infrastructure.Models.WebResposeModels.Trade
{
    /// <summary>
    /// 交易柜台
    /// </summary>
    public class TradeCounterEntity
    {
        private int _counterId;

        public int CounterId
        {
            get { return _counterId; }
            set { _counterId = value; }
        }

        private string _counterName;

        public string CounterName
        {
            get { return _counterName; }
            set { _counterName = value; }
        }

        private Enums.TradeCounterType _tradeCounterType;

        /// <summary>
        /// The property is named TradeCounter, not after its field, so code and any name-based
        /// mapping must use that name.
        /// </summary>
        public Enums.TradeCounterType TradeCounter
        {
            get { return _tradeCounterType; }
            set { _tradeCounterType = value; }
        }

        private List<TradeApiEntity> _apiList;

        public List<TradeApiEntity> ApiList
        {
            get { return _apiList; }
            set { _apiList = value; }
        }

        public TradeCounterEntity()
        {
            ApiList = new List<TradeApiEntity>();
        }
    }

    public class TradeApiEntity
    {
        /// <summary>
        /// The address is kept as a plain string with no format check.
        /// </summary>
        private string _apiAddr;

        public string ApiAddr
        {
            get { return _apiAddr; }
            set { _apiAddr = value; }
        }

        private string _apiName;

        public string ApiName
        {
            get { return _apiName; }
            set { _apiName = value; }
        }

        private int _apiInfoId;

        public int ApiInfoId
        {
            get { return _apiInfoId; }
            set { _apiInfoId = value; }
        }

    }

    /// <summary>
    /// 交易柜台集合返回Model
    /// </summary>
    public class TradeCounterModel : WebResposeBaseModel
    {
        /// <summary>
        /// Unlike the other response models here, this list is named CounterList rather than Data.
        /// </summary>
        private List<TradeCounterEntity> _counterList;

        public List<TradeCounterEntity> CounterList
        {
            get { return _counterList; }
            set { _counterList = value; }
        }

        public TradeCounterModel()
        {
            CounterList = new List<TradeCounterEntity>();
        }

    }
}
