namespace ElviLor.Presentation.ViewModels.Trade.StopOrder
{
    /// <summary>
    /// The former name of StopOrderHasTriggerViewModel (the pop-window template selector still
    /// carries it): the triggered stop-profit and stop-loss history is the same list.
    /// </summary>
    public class GeneralStopOrderHasTriggerViewModel : StopOrderHasTriggerViewModel
    {
    }
}
