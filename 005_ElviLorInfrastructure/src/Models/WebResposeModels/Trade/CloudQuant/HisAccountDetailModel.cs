using System.Collections.Generic;

namespace ElviLor.Infrastructure.Models.WebResposeModels.Trade.CloudQuant
{
    /// <summary>
    /// 历史账户详情
    /// </summary>
    public class HisAccountDetailModel : WebResposeBaseModel
    {
        /// <summary>
        /// Data starts as an empty list so callers can iterate without a null check.
        /// </summary>
        public HisAccountDetailModel()
        {
            // A reply may still assign null to Data later.
            Data = new List<HisAccountDetail>();
        }

        /// <summary>
        /// 账户名称
        /// </summary>
        public string AccountName { get; set; }

        /// <summary>
        /// 跟投账户
        /// </summary>
        public long FollowAccount { get; set; }

        /// <summary>
        /// 收益
        /// </summary>
        public double Profit { get; set; }

        /// <summary>
        /// 代投数
        /// </summary>
        public int Copies { get; set; }

        /// <summary>
        /// 详情列表
        /// </summary>
        public List<HisAccountDetail> Data { get; set; }
    }
}
