using System.ComponentModel;

namespace ElviLor.Infrastructure.Enums
{
    /// <summary>
    /// 成交量排名枚举
    /// </summary>
    public enum PosRankTopEnum
    {
        /// <summary>
        /// top5
        /// </summary>
        [Description("Top5统计")]
        TopFive = 5,
        /// <summary>
        /// top10
        /// </summary>
        [Description("Top10统计")]
        TopTen = 10,
        /// <summary>
        /// top20
        /// </summary>
        [Description("Top20统计")]
        TopTwenty = 20,
    }
}
