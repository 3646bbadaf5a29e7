/*
 * Two choices: the quotation list or the trend chart.
 */
namespace ElviLor.Infrastructure.Enums
{
    /// <summary>
    /// 走势下行情右边的视图选择
    /// </summary>
    public enum LayoutCenterView
    {
        Quotations=1,


        TrendChart = 2


    }
}
