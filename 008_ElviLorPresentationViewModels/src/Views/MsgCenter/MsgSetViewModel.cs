/*
 * Loads each message category's push switch from the server when the window is built, lets the
 * user flip the switches locally, and sends the whole list back on save. Both server replies are
 * handed to Dispatcher.BeginInvoke before they touch ObsMsgSet or ErrorInfo. Flipping a switch
 * only edits a MsgSet item in ObsMsgSet. Nothing is sent until SaveCommand runs, and a successful
 * save closes the window through CloseAction.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using ElviLor.Core;
using ElviLor.DataManager;
using ElviLor.Infrastructure.Commands;
using ElviLor.Infrastructure.Interfaces.Services;
using ElviLor.Infrastructure.Models.WebResposeModels;
using ElviLor.Infrastructure.Models.WebResposeModels.MsgCenter;
using ElviLor.Presentation.ViewModels.Common;

namespace ElviLor.Presentation.ViewModels.Views.MsgCenter
{
    /// <summary>
    /// 消息设置：the push switch of each message category (IsOn 1 = pushed), saved together.
    /// </summary>
    public class MsgSetViewModel : PopWinViewModel
    {
        private ObservableCollection<MsgSet> _obsMsgSet = new ObservableCollection<MsgSet>();

        public MsgSetViewModel()
        {
            WinTitle = "消息设置";
            SwitchCommand = new Command("消息推送开关", OnSwitchCommand);
            SaveCommand = new Command("保存消息设置", OnSaveCommand);
            // The query starts from the constructor, so the list stays empty until the reply
            // lands; without an IUiService no request is made and it stays empty.
            QryMsgSetList();
        }

        /// <summary>
        /// 各类消息的推送开关
        /// </summary>
        public ObservableCollection<MsgSet> ObsMsgSet
        {
            get { return _obsMsgSet; }
            set
            {
                _obsMsgSet = value;
                RaisePropertyChanged(() => ObsMsgSet);
            }
        }

        /// <summary>
        /// 切换参数所给类别的开关
        /// </summary>
        public Command SwitchCommand { get; set; }

        /// <summary>
        /// 保存全部开关
        /// </summary>
        public Command SaveCommand { get; set; }

        private void QryMsgSetList()
        {
            var uiService = ServiceManager.Instance.GetService<IUiService>();
            if (uiService == null)
            {
                return;
            }
            CommunicationFactory.GetMsgSetList(uiService.LoginToken, OnGetMsgSetListBack);
        }

        private void OnGetMsgSetListBack(MsgSetListModel model)
        {
            Dispatcher.BeginInvoke(new Action(() =>
            {
                if (model == null)
                {
                    return;
                }
                if (model.ErrorNo != 0)
                {
                    ErrorInfo = model.ErrorInfo;
                    return;
                }
                // The collection is replaced rather than refilled, so the setter raises the change
                // for whatever is bound to ObsMsgSet.
                ObsMsgSet = new ObservableCollection<MsgSet>(model.Data);
            }));
        }

        private void OnSwitchCommand(object obj)
        {
            var set = obj as MsgSet;
            if (set != null)
            {
                // Any value other than 1 counts as off: IsOn 1 becomes 0, while 0 or 2 becomes 1.
                set.IsOn = set.IsOn == 1 ? 0 : 1;
            }
        }

        private void OnSaveCommand(object obj)
        {
            var uiService = ServiceManager.Instance.GetService<IUiService>();
            if (uiService == null)
            {
                return;
            }
            ResetErrorEmpty();
            // Every category in ObsMsgSet is sent, not only the ones that changed, as a list taken
            // at this moment.
            CommunicationFactory.SetMsgSwitch(uiService.LoginToken, ObsMsgSet.ToList(), OnSetMsgSwitchBack);
        }

        private void OnSetMsgSwitchBack(WebResposeBaseModel model)
        {
            Dispatcher.BeginInvoke(new Action(() =>
            {
                if (model == null || model.ErrorNo != 0)
                {
                    // A null reply carries no ErrorInfo, so a fixed message is shown instead;
                    // either way the window stays open for another try.
                    ErrorInfo = model == null ? "保存消息设置失败" : model.ErrorInfo;
                    return;
                }
                if (CloseAction != null)
                {
                    CloseAction();
                }
            }));
        }
    }
}
