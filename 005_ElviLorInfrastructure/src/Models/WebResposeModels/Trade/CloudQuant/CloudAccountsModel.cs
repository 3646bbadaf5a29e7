/*
 * Three response wrappers over the shared base model. CloudAccountsModel holds a list of
 * CloudAccount, CloudAccountModel holds a single CloudAccount, and HisAccountsModel holds a list
 * of HisAccount. Each constructor pre-fills Data, so a fresh instance never has null Data until a
 * setter replaces it.
 */
using ElviLor.Infrastructure.Models.WebResposeModels.Trade.CloudQuant;

namespace ElviLor.Infrastructure.Models.WebResposeModels.Trade.CloudQuant
{
    using System.Collections.Generic;

    public class CloudAccountsModel : WebResposeBaseModel
    {
        public CloudAccountsModel()
        {
            Data = new List<CloudAccount>();
        }

        /// <summary>
        /// 获取或设置 云账户
        /// </summary>
        public List<CloudAccount> Data { get; set; }
    }

    public class CloudAccountModel : WebResposeBaseModel
    {
        public CloudAccountModel()
        {
            // A default CloudAccount object is created here rather than left null, so Data's
            // members can be read before any assignment.
            Data = new CloudAccount();
        }

        /// <summary>
        /// 获取或设置 云账户
        /// </summary>
        public CloudAccount Data { get; set; }
    }

    public class HisAccountsModel : WebResposeBaseModel
    {
        public HisAccountsModel()
        {
            Data = new List<HisAccount>();
        }

        /// <summary>
        /// 获取或设置 历史账户
        /// </summary>
        public List<HisAccount> Data { get; set; }
    }
}
