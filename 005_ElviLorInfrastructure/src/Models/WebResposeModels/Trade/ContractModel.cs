/*
 * Response model for the tradable contract list. The list is created with the object and cannot be
 * replaced, so it is never null and callers fill or read it in place.
 */
using System.Collections.Generic;

namespace ElviLor.Infrastructure.Models.WebResposeModels.Trade
{
    /// <summary>
    /// 可交易合约列表返回
    /// </summary>
    public class ContractModel : WebResposeBaseModel
    {
        private readonly List<ContractInfo> _contractInfo = new List<ContractInfo>();

        /// <summary>
        /// 可交易合约
        /// </summary>
        public List<ContractInfo> ContractInfo
        {
            get { return _contractInfo; }
        }
    }
}
