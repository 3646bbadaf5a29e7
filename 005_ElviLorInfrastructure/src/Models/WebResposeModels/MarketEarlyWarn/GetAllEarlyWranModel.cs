/*
 * Extends WebResposeBaseModel with a Data list of EarylWarnInfo entries.
 */
using System.Collections.Generic;

namespace ElviLor.Infrastructure.Models.WebResposeModels.MarketEarlyWarn
{
    public class GetAllEarlyWranModel : WebResposeBaseModel
    {
        public List<EarylWarnInfo> Data { get; set; }
        public GetAllEarlyWranModel()
        {
            // Data starts as an empty list, so it is non-null until reassigned.
            Data = new List<EarylWarnInfo>();
        }
    }
}
