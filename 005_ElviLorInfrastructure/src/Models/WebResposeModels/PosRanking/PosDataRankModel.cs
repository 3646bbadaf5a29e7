using System.Collections.Generic;

namespace ElviLor.Infrastructure.Models.WebResposeModels.PosRanking
{
    /// <summary>
    /// pos rank data.
    /// </summary>
    public class PosRankData
    {
        /// <summary>
        /// rank index.
        /// </summary>
        public int Rank { get; set; }

        /// <summary>
        /// company name.
        /// </summary>
        public string BCompanyName { get; set; }

        /// <summary>
        /// volume.
        /// </summary>
        public long BVolume { get; set; }

        /// <summary>
        /// tongbi.
        /// </summary>
        public string BUpDown { get; set; }

        /// <summary>
        /// company.
        /// </summary>
        public string SCompanyName { get; set; }

        /// <summary>
        /// volume.
        /// </summary>
        public long SVolume { get; set; }

        /// <summary>
        /// tongbi.
        /// </summary>
        public string SUpDown { get; set; }

        /// <summary>
        /// Gets or sets rate.
        /// </summary>
        public string Rate { get; set; }
    }

    /// <summary>
    /// pos rank data.
    /// </summary>
    public class PosRankDataModel : WebResposeBaseModel
    {
        /// <summary>
        /// PosRankData.
        /// </summary>
        public List<PosRankData> Data { get; set; }

        /// <summary>
        /// Max Rate.
        /// </summary>
        public double MaxRate { get; set; }
    }
}
