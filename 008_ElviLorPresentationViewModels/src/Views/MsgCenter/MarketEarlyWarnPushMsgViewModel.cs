/*
 * Backs the popup for a pushed market early-warning message. The go command looks up the message's
 * contract and opens its real-time page, closing the popup only if the page opened. The
 * message-center command closes the popup and opens the message center as a new popup.
 */
using ElviLor.Infrastructure.Commands;
using ElviLor.DataManager.Msg;
using ElviLor.Infrastructure.Enums;
using ElviLor.Presentation.ViewModels.Common;
using ElviLor.Presentation.ViewModels;
namespace ElviLor.Presentation.ViewModels.Views.MsgCenter
{
    /// <summary>
    /// 行情预警模型
    /// </summary>
    public class MarketEarlyWarnPushMsgViewModel : BaseMsgBoxViewModel
    {
        public MarketEarlyWarnPushMsgViewModel(MarketEarlyWarnMsg msg)
        {
            _msg = msg;
            GoCommand = new Command("去看看", OnGoCommand);
            GoMsgCenterCommand = new Command("去消息中心", OnGoMsgCenterCommand); 
        }

        /// <summary>
        /// 点击去消息中心
        /// </summary>
        /// <param name="obj"></param>
        private void OnGoMsgCenterCommand(object obj)
        {
            // The popup is closed before the message-center window is created.
            CloseWindow();
            UserCommon.CreatePopWindow(new MsgCenterViewModel());
            
            
        }

        /// <summary>
        /// 点击去看看
        /// </summary>
        /// <param name="obj"></param>
        private void OnGoCommand(object obj)
        {
            // If no contract is found for the message's ContractId, nothing happens and the popup
            // stays open.
            var cont = UserCommon.GetContractInfo(Msg.ContractId, BoardCategory.None);
            if (cont != null)
            {
                bool isOpen= UserCommon.OpenRealTimePage(cont);
                // The popup stays open when the real-time page could not be opened.
                if (isOpen)
                {
                    CloseWindow();
                }
            }


        }

        #region 属性

        private MarketEarlyWarnMsg _msg;
        /// <summary>
        /// 预警消息
        /// </summary>
        public MarketEarlyWarnMsg Msg
        {
            get { return _msg; }
            set 
            { 
                _msg = value;
                RaisePropertyChanged("Msg"); 
            }
        }


        /// <summary>
        /// 去消息中心
        /// </summary>
        public Command GoMsgCenterCommand { get; set; }

        #endregion

    }
}
