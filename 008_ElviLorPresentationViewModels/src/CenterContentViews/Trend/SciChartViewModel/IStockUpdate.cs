using ElviLor.Infrastructure.Models.WebResposeModels.Trend;

namespace ElviLor.Presentation.ViewModels.CenterContentViews.Trend.SciChartViewModel
{
    /// <summary>
    /// A chart pane that takes K-line bars as they arrive: a change to an existing bar, a new last
    /// bar, or an older bar put in front.
    /// </summary>
    public interface IStockUpdate
    {
        void UpdateData(BaseKLineBar priceBar);

        void AppendData(BaseKLineBar priceBar);

        void InsertData(int index, BaseKLineBar priceBar);

        bool ExistYValueInXValue(object xValue);
    }
}
