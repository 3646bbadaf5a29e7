namespace ElviLor.Infrastructure.Models.WebResposeModels.Trend
{
    /// <summary>
    /// 期货K线返回
    /// </summary>
    public class FutureKLineModel : BaseKLineModel
    {
    }
}
