/*
 * Response model that adds a list of AStockEntity records to the base response fields.
 */
using System.Collections.Generic;

namespace ElviLor.Infrastructure.Models.WebResposeModels.AStock
{
    public class AStockEntityModel : WebResposeBaseModel
    {
        public List<AStockEntity> Data { get; set; }

        public AStockEntityModel()
        {
            // Data starts as an empty list rather than null.
            Data = new List<AStockEntity>();
        }
    }
}
