using System.Collections.Generic;

namespace ElviLor.Infrastructure.Models.WebResposeModels.Synthesis
{
    /// <summary>
    /// SynthesisDataModel.
    /// </summary>
    public class SynthesisDataModel : WebResposeBaseModel
    {
        /// <summary>
        /// indusdata.
        /// </summary>
        public List<SynIndustryData> IndusData { get; set; }
    }
}
