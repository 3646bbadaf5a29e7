/*
 * Wraps a list of AStockEntity items from a web response. The constructor creates Data empty, so
 * it is null only if a caller sets it to null.
 */
using System.Collections.Generic;

namespace ElviLor.Infrastructure.Models.WebResposeModels.AStock
{
    public class AStockUserSelectionModel : WebResposeBaseModel
    {
        private List<AStockEntity> _data;

        public List<AStockEntity> Data
        {
            get { return _data; }
            set { _data = value; }
        }

        public AStockUserSelectionModel()
        {
            Data = new List<AStockEntity>();
        }
    }

}
