/*
 * Response model adding one integer TradeAccount to the shared base response fields.
 */
namespace ElviLor.Infrastructure.Models.WebResposeModels.Trade
{
    /// <summary>
    /// 添加
    /// </summary>
    public class AddLoginModel : WebResposeBaseModel
    {
        public int TradeAccount { get; set; }
    }
}
