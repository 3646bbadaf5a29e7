using ElviLor.DataManager.Msg;
using ElviLor.Presentation.ViewModels.Common;

namespace ElviLor.Presentation.ViewModels.Quant
{
    /// <summary>
    /// Message box of a pushed live strategy message (type 106); "查看" opens the live tab.
    /// </summary>
    public class LiveStrategyBoxViewModel : StrategyBoxViewModel
    {
        public LiveStrategyBoxViewModel(StrategyMsg msg)
            : base(msg, "查看直播")
        {
        }

        protected override void Go()
        {
            UserCommon.OpenLiveTab();
        }
    }
}
