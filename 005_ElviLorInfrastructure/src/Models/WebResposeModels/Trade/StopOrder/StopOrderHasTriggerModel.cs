/*
 * Holds the result list of a stop-order query response and creates it empty in the constructor, so
 * Data is non-null until a caller assigns null.
 */
using System.Collections.Generic;

namespace ElviLor.Infrastructure.Models.WebResposeModels.Trade.StopOrder
{
    /// <summary>
    /// 点牌预埋单查询 Model
    /// </summary>
    public class StopOrderHasTriggerModel : WebResposeBaseModel
    {
        private List<StopOrderHasTrigger> _data;

        public StopOrderHasTriggerModel()
        {
            Data = new List<StopOrderHasTrigger>();
        }

        /// <summary>
        /// 查询结果
        /// </summary>
        public List<StopOrderHasTrigger> Data
        {
            get { return _data; }
            set { _data = value; }
        }
    }
}
