using ElviLor.DataManager.Msg;
using ElviLor.Infrastructure.Commands;
using ElviLor.Presentation.ViewModels.Common;

namespace ElviLor.Presentation.ViewModels.Views.MsgCenter
{
    /// <summary>
    /// Message box of a pushed system notice; "查看" goes to the message centre.
    /// </summary>
    public class SystemMsgBoxViewModel : BaseMsgBoxViewModel
    {
        private SystemMsg _msg;

        public SystemMsgBoxViewModel(SystemMsg msg)
        {
            Msg = msg;
            if (!string.IsNullOrEmpty(msg.Title))
            {
                Title = msg.Title;
            }
            GoCommand = new Command("去消息中心", OnGoCommand);
        }

        /// <summary>
        /// 系统通知
        /// </summary>
        public SystemMsg Msg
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
            // The box closes before the message centre opens, as for the early warning box.
            CloseWindow();
            UserCommon.CreatePopWindow(new MsgCenterViewModel());
        }
    }
}
