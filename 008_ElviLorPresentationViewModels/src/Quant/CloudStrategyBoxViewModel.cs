using ElviLor.DataManager.Msg;
using ElviLor.Infrastructure.Commands;
using ElviLor.Presentation.ViewModels.Common;

namespace ElviLor.Presentation.ViewModels.Quant
{
    /// <summary>
    /// Message box of a pushed cloud strategy signal; "查看" opens the strategy's detail in the
    /// quant list of the live tab.
    /// </summary>
    public class CloudStrategyBoxViewModel : BaseMsgBoxViewModel
    {
        private StrategyMsg _msg;

        public CloudStrategyBoxViewModel(StrategyMsg msg)
        {
            Msg = msg;
            if (!string.IsNullOrEmpty(msg.Title))
            {
                Title = msg.Title;
            }
            GoCommand = new Command("查看策略详情", OnGoCommand);
        }

        /// <summary>
        /// 策略消息
        /// </summary>
        public StrategyMsg Msg
        {
            get { return _msg; }
            set
            {
                _msg = value;
                RaisePropertyChanged(() => Msg);
            }
        }

        private void OnGoCommand(object obj)
        {
            CloseWindow();
            UserCommon.GoCloudStrategyDetail(Msg.StrategyId);
        }
    }
}
