namespace ElviLor.Infrastructure.Models.WebResposeModels.PosRanking
{
    /// <summary>
    /// 品种数据model
    /// </summary>
    public class PosContractData
    {
        /// <summary>
        /// 品种ID
        /// </summary>
        public string Symbol { get; set; }


        /// <summary>
        /// 品种名 
        /// </summary>
        public string ContractName { get; set; }
    }
}
