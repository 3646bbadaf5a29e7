using ElviLor.Infrastructure.Models.WebResposeModels.Trade;

namespace ElviLor.Presentation.ViewModels.Trade.StopOrder
{
    /// <summary>
    /// The former name of StopLossOrProfitViewModel (the pop-window template selector still
    /// carries it): setting a general stop-profit or stop-loss order on a position is the same
    /// work.
    /// </summary>
    public class GeneralStopLossOrProfitViewModel : StopLossOrProfitViewModel
    {
        public GeneralStopLossOrProfitViewModel(PositionInfo posInfo)
            : base(posInfo)
        {
        }
    }
}
