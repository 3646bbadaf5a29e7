using ElviLor.DataManager.Msg;
using ElviLor.Infrastructure.Commands;

namespace ElviLor.Presentation.ViewModels.Quant
{
    /// <summary>
    /// Message box of a pushed strategy message (cloud or live); the message's title, when it has
    /// one, is the box's title, and "查看" closes the box before it goes where the kind says.
    /// </summary>
    public abstract class StrategyBoxViewModel : BaseMsgBoxViewModel
    {
        private StrategyMsg _msg;

        protected StrategyBoxViewModel(StrategyMsg msg, string goDescription)
        {
            Msg = msg;
            if (!string.IsNullOrEmpty(msg.Title))
            {
                Title = msg.Title;
            }
            GoCommand = new Command(goDescription, OnGoCommand);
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
            Go();
        }

        /// <summary>
        /// 查看消息所指的内容
        /// </summary>
        protected abstract void Go();
    }
}
