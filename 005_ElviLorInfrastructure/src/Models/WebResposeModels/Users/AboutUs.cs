using ElviLor.Infrastructure.Models;

namespace ElviLor.Infrastructure.Models.WebResposeModels.Users
{
    /// <summary>
    /// Company contact reply; phone and website are kept as raw strings and never validated here.
    /// </summary>
    public class AboutUs : WebResposeBaseModel
    {
        /// <summary>
        /// 公司名称
        /// </summary>
        public string CompanyName { get; set; }
        /// <summary>
        /// 客服电话
        /// </summary>
        public string CustomerPhonte { get; set; }
        /// <summary>
        /// 公司网址
        /// </summary>
        public string Website { get; set; }

    }
}
