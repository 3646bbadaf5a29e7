using ElviLor.DataManager.Msg;
using ElviLor.Presentation.ViewModels.Common;

namespace ElviLor.Presentation.ViewModels.Quant
{
    /// <summary>
    /// Message box of a pushed cloud strategy signal; "查看" opens the strategy's detail in the
    /// quant list of the live tab.
    /// </summary>
    public class CloudStrategyBoxViewModel : StrategyBoxViewModel
    {
        public CloudStrategyBoxViewModel(StrategyMsg msg)
            : base(msg, "查看策略详情")
        {
        }

        protected override void Go()
        {
            UserCommon.GoCloudStrategyDetail(Msg.StrategyId);
        }
    }
}
