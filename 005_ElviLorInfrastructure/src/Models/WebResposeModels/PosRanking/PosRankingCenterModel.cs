using System.Collections.Generic;

namespace ElviLor.Infrastructure.Models.WebResposeModels.PosRanking
{
    /// <summary>
    /// 合约对象
    /// </summary>
    public class PosVarietyData
    {
        /// <summary>
        /// 合约ID.
        /// </summary>
        public int VarietyId { get; set; }

        /// <summary>
        /// 合约名.
        /// </summary>
        public string VarietyName { get; set; }

        /// <summary>
        /// 多头排名
        /// </summary>
        public List<PosContractData> Data { get; set; }

        /// <summary>
        /// The list starts empty, so a variety with no contracts reads as zero rows, not null.
        /// </summary>
        public PosVarietyData()
        {
            Data = new List<PosContractData>();
        }
    }

    /// <summary>
    /// 交易所对象
    /// </summary>
    public class PosExchangeData
    {
        /// <summary>
        /// 交易所ID
        /// </summary>
        public int ExchageId { get; set; }

        /// <summary>
        /// 交易所名称
        /// </summary>
        public string ExchangeName { get; set; }

        /// <summary>
        /// Each exchange holds its varieties, and each variety holds its contracts, in that nesting
        /// order.
        /// </summary>
        public List<PosVarietyData> Data { get; set; }

        /// <summary>
        /// The list starts empty, so an exchange with no varieties still gives a list that can be
        /// walked.
        /// </summary>
        public PosExchangeData()
        {
            Data = new List<PosVarietyData>();
        }
    }

    /// <summary>
    /// RankingData.
    /// </summary>
    public class PosExchangeDataModel : WebResposeBaseModel
    {
        /// <summary>
        /// 交易所合约集合
        /// </summary>
        public List<PosExchangeData> Data { get; set; }

        /// <summary>
        /// 选择的交易所
        /// </summary>
        public int SelectExchange { get; set; }

        /// <summary>
        /// 选择的交易所Symbol
        /// </summary>
        public string SelectSymbol { get; set; }

        /// <summary>
        /// 选择的合约ID
        /// </summary>
        public int SelectVarietyId { get; set; }

        /// <summary>
        /// 选择的合约名
        /// </summary>
        public string SelectContractName { get; set; }
    }
}
