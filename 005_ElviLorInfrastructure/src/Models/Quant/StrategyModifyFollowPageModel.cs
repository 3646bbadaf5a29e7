/*
 * Response model for the modify-follow page. Unlike the create page it carries the plain
 * BaseFollowPageModel, created in the constructor so Page starts non-null.
 */
using ElviLor.Infrastructure.Models.WebResposeModels;

namespace ElviLor.Infrastructure.Models.Quant
{
    /// <summary>
    /// 修改跟单信息页面数据
    /// </summary>
    public class StrategyModifyFollowPageModel : WebResposeBaseModel
    {
        private BaseFollowPageModel page;
        public BaseFollowPageModel Page 
        {
            get { return page; }
            set { page = value; }
        }
        public StrategyModifyFollowPageModel()
        {
            Page = new BaseFollowPageModel();
        }
        
    }
}
