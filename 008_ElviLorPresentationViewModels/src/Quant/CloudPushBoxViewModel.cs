/*
 * Message box view model for a cloud push message. It holds the message for display, and its go
 * command closes the box and then opens the detail page of the strategy that the message refers
 * to.
 */
using ElviLor.DataManager.Msg;
using ElviLor.Infrastructure.Commands;
using ElviLor.Presentation.ViewModels.Common;

namespace ElviLor.Presentation.ViewModels.Quant
{
    public class CloudPushBoxViewModel:BaseMsgBoxViewModel
    {
       

        CloudPushMsg _reportMsg;
        public CloudPushMsg ReportMsg
        {
            get { return _reportMsg; }
            set
            {
                _reportMsg = value;
                this.RaisePropertyChanged(()=>this.ReportMsg);
            }
        }

        public CloudPushBoxViewModel(CloudPushMsg msgInfo)
        {
            this.ReportMsg = msgInfo;
            this.GoCommand = new Command("查看策略详情", OnGoCommand);
        }

        private void OnGoCommand(object obj)
        {
            // The box is closed before the navigation starts.
            CloseWindow();
            UserCommon.GoCloudStrategyDetail(ReportMsg.StrategyId.ToString());
        }

      


    }
}
