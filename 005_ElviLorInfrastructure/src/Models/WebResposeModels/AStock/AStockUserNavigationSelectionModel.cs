/*
 * Response model that adds a list of AStockNavigationContract entries to the base response fields,
 * starting it empty so Data is not null after construction.
 */
using System.Collections.Generic;
using ElviLor.Infrastructure.Models.ContractModels;

namespace ElviLor.Infrastructure.Models.WebResposeModels.AStock
{
    public class AStockUserNavigationSelectionModel : WebResposeBaseModel
    {
        public List<AStockNavigationContract> Data { get; set; }

        public AStockUserNavigationSelectionModel()
        {
            Data = new List<AStockNavigationContract>();
        }
    }
}
