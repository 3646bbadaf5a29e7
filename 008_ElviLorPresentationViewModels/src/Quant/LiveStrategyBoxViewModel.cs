using ElviLor.DataManager.Msg;
using ElviLor.Infrastructure.Commands;
using ElviLor.Presentation.ViewModels.Common;

namespace ElviLor.Presentation.ViewModels.Quant
{
    /// <summary>
    /// Message box of a pushed live strategy message (type 106); "查看" opens the live tab.
    /// </summary>
    public class LiveStrategyBoxViewModel : BaseMsgBoxViewModel
    {
        private StrategyMsg _msg;

        public LiveStrategyBoxViewModel(StrategyMsg msg)
        {
            Msg = msg;
            if (!string.IsNullOrEmpty(msg.Title))
            {
                Title = msg.Title;
            }
            GoCommand = new Command("查看直播", OnGoCommand);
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
            UserCommon.OpenLiveTab();
        }
    }
}
