/*
 * Response model for the create-follow page. StrategyCreateFollowPage adds a risk agreement URL to
 * the shared follow page fields, and StrategyCreateFollowPageModel wraps one, created in its
 * constructor so Page starts non-null.
 */
using ElviLor.Infrastructure.Models.WebResposeModels;

namespace ElviLor.Infrastructure.Models.Quant
{
    /// <summary>
    /// 创建跟单信息页面数据
    /// </summary>
    public class StrategyCreateFollowPage : BaseFollowPageModel
    {
        /// <summary>
        /// Null until assigned, and assigning it raises no change notification.
        /// </summary>
        private string riskAgrtUrl;
        public string RiskAgrtUrl
        {
            get { return riskAgrtUrl; }
            set { riskAgrtUrl = value; }
        }
    }
    public class StrategyCreateFollowPageModel : WebResposeBaseModel
    {
        private StrategyCreateFollowPage page;
        public StrategyCreateFollowPage Page
        {
            get { return page; }
            set { page = value; }
        }
        public StrategyCreateFollowPageModel()
        {
            Page = new StrategyCreateFollowPage();
        }
    }
}
