/*
 * Wraps a list of StopOrderPosTotal items on the shared response base; no constructor sets Data,
 * so it is null until assigned.
 */
using System.Collections.Generic;

namespace ElviLor.Infrastructure.Models.WebResposeModels.Trade.StopOrder
{
    /// <summary>
    /// 委托止盈仓位统计
    /// </summary>
    public class StopOrderPosTotalModel : WebResposeBaseModel
    {

        private List<StopOrderPosTotal> _data;

        public List<StopOrderPosTotal> Data
        {
            get { return _data; }
            set { _data = value; }
        }
    }
}
