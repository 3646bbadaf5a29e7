/*
 * Watch-list contract: a ContractInfoModel built for a given board category that also records
 * which watch-list group it belongs to.
 */
using ElviLor.Infrastructure.Enums;
using ElviLor.Infrastructure.Models.ContractModels;

namespace ElviLor.Infrastructure.Models.WebResposeModels.UserSelection
{
    /// <summary>
    /// 自选合约
    /// </summary>
    public class UserSelectionContract : ContractInfoModel
    {
        public UserSelectionContract(BoardCategory category)
            : base(category)
        {
        }

        /// <summary>
        /// 所属自选组
        /// </summary>
        public int GroupId { get; set; }
    }
}
