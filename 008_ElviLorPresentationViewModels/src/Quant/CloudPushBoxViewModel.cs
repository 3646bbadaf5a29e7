using ElviLor.DataManager.Msg;

namespace ElviLor.Presentation.ViewModels.Quant
{
    /// <summary>
    /// Message box that shows a single cloud-pushed message, set once when the box is built.
    /// </summary>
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
        }

      


    }
}
