/*
 * Adds a list of AStockWithPriceEntity items, named Data, to what WebResposeBaseModel already
 * carries.
 */
using System.Collections.Generic;
using ElviLor.Infrastructure.Models.WebResposeModels.Trend;

namespace ElviLor.Infrastructure.Models.WebResposeModels.AStock
{
    public class AStockWithPriceModel : WebResposeBaseModel
    {
        public AStockWithPriceModel()
        {
            // Data starts as an empty list rather than null, so it can be enumerated before being
            // assigned.
            Data = new List<AStockWithPriceEntity>();
        }

        public List<AStockWithPriceEntity> Data { get; set; }
    }
}
