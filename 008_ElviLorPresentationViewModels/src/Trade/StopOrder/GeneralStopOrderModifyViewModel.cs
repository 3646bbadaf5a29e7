using ElviLor.Infrastructure.Models.WebResposeModels.Trade.StopOrder;

namespace ElviLor.Presentation.ViewModels.Trade.StopOrder
{
    /// <summary>
    /// The former name of StopLossOrderModifyViewModel (its log lines and GeneralStopOrderModifyEvent
    /// still carry it): modifying a general stop-profit or stop-loss order is the same work.
    /// </summary>
    public class GeneralStopOrderModifyViewModel : StopLossOrderModifyViewModel
    {
        public GeneralStopOrderModifyViewModel(StopOrderNotTrigger order, double lastPrice, double avgPx, int positionQty = 1)
            : base(order, lastPrice, avgPx, positionQty)
        {
        }
    }
}
