namespace ElviLor.Infrastructure.Models.WebResposeModels
{
    /// <summary>
    /// 0/1 响应
    /// </summary>
    public class WebZeroOrOneModel : WebResposeBaseModel
    {
        /// <summary>
        /// 0/1
        /// </summary>
        public int Num { get; set; }
    }
}
