/*
 * Requests the message categories as soon as the pop-up is built, selects one, and loads its
 * messages into ObsMsg twenty at a time. Selecting a different category clears the list and asks
 * for page 1. LoadMoreCommand asks for the page after _page while fewer than Total messages are
 * shown. Server replies are handed to the Dispatcher before they touch bound data. Each
 * message-page reply carries the sender id and page that were requested, so a reply for a category
 * that is no longer selected is dropped. The first page of a category flagged unread sends a read
 * mark; when that succeeds, the category's badge is cleared.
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
    /// 消息中心：the message categories (one per sender) and, page by page, the messages of the
    /// selected one. Opening a category with unread messages marks them read on the server.
    /// </summary>
    public class MsgCenterViewModel : PopWinViewModel
    {
        /// <summary>
        /// Messages requested per page. With Total 45 and full pages, ObsMsg holds 20 and then 40
        /// messages, so page 3 is still requested. Once the count reaches 45, LoadMoreCommand stops
        /// asking.
        /// </summary>
        private const int PageSize = 20;

        private ObservableCollection<MsgCategory> _obsMsgCategory = new ObservableCollection<MsgCategory>();
        private MsgCategory _selectCategory;
        /// <summary>
        /// Last page accepted for the selected category. It changes only when a page reply is
        /// shown, and LoadMoreCommand asks for the page after it.
        /// </summary>
        private int _page;
        private int _total;
        private bool _isShowEmptyMsg;

        public MsgCenterViewModel()
        {
            WinTitle = "消息中心";
            ObsMsg = new ObservableCollection<SingleMsg>();
            LoadMoreCommand = new Command("加载更多消息", OnLoadMoreCommand);
            MsgSetCommand = new Command("消息设置", o => UserCommon.CreatePopWindow(new MsgSetViewModel()));
            QryMsgCategoryList();
        }

        /// <summary>
        /// 消息类别
        /// </summary>
        public ObservableCollection<MsgCategory> ObsMsgCategory
        {
            get { return _obsMsgCategory; }
            set
            {
                _obsMsgCategory = value;
                RaisePropertyChanged(() => ObsMsgCategory);
            }
        }

        /// <summary>
        /// 选中的类别；选中另一类别时从第一页读它的消息
        /// </summary>
        public MsgCategory SelectCategory
        {
            get { return _selectCategory; }
            set
            {
                // The comparison is by reference, so assigning the same category object again does
                // not reload its messages.
                var changed = _selectCategory != value;
                _selectCategory = value;
                RaisePropertyChanged(() => SelectCategory);
                if (changed && value != null)
                {
                    // Clearing the list and zeroing Total at once makes Count < Total false. This
                    // stops LoadMoreCommand from asking for a further page of the old category
                    // before page 1 of the new one arrives.
                    ObsMsg.Clear();
                    Total = 0;
                    QryMsgList(value.FromUserId, 1);
                }
            }
        }

        /// <summary>
        /// 选中类别已读到的消息
        /// </summary>
        public ObservableCollection<SingleMsg> ObsMsg { get; private set; }

        /// <summary>
        /// 选中类别的消息总数
        /// </summary>
        public int Total
        {
            get { return _total; }
            set
            {
                _total = value;
                RaisePropertyChanged(() => Total);
            }
        }

        /// <summary>
        /// 没有消息时显示提示
        /// </summary>
        public bool IsShowEmptyMsg
        {
            get { return _isShowEmptyMsg; }
            set
            {
                _isShowEmptyMsg = value;
                RaisePropertyChanged(() => IsShowEmptyMsg);
            }
        }

        /// <summary>
        /// 读下一页消息
        /// </summary>
        public Command LoadMoreCommand { get; set; }

        /// <summary>
        /// 打开消息设置
        /// </summary>
        public Command MsgSetCommand { get; set; }

        private void QryMsgCategoryList()
        {
            var uiService = ServiceManager.Instance.GetService<IUiService>();
            if (uiService == null)
            {
                return;
            }
            CommunicationFactory.GetMsgCategoryList(uiService.LoginToken, OnGetMsgCategoryListBack);
        }

        private void QryMsgList(int fromUserId, int page)
        {
            var uiService = ServiceManager.Instance.GetService<IUiService>();
            if (uiService == null)
            {
                return;
            }
            // The lambda captures fromUserId and page, so the reply can be checked against the
            // selection that is current when it arrives.
            CommunicationFactory.GetMsgListByCategoryId(uiService.LoginToken, fromUserId, PageSize, page,
                model => OnGetMsgListBack(fromUserId, page, model));
        }

        private void OnLoadMoreCommand(object obj)
        {
            if (SelectCategory != null && ObsMsg.Count < Total)
            {
                QryMsgList(SelectCategory.FromUserId, _page + 1);
            }
        }

        private void OnGetMsgCategoryListBack(MsgCategoryListModel model)
        {
            // Handling is queued on the view model's Dispatcher because ObsMsgCategory is bound to
            // the view. A null reply is ignored without any message.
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
                UpdateCategories(model);
            }));
        }

        private void OnGetMsgListBack(int fromUserId, int page, MsgListByCategoryIdModel model)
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
                UpdateMsgList(fromUserId, page, model);
            }));
        }

        /// <summary>
        /// Shows the categories; the category selected before stays selected (by sender), else
        /// the first is selected.
        /// </summary>
        public void UpdateCategories(MsgCategoryListModel model)
        {
            // The sender is remembered before the list is replaced. Nulling the backing field
            // makes the setter below see a change, so page 1 is requested for whichever category
            // gets picked.
            var fromUserId = SelectCategory == null ? (int?)null : SelectCategory.FromUserId;
            _selectCategory = null;
            ObsMsgCategory = new ObservableCollection<MsgCategory>(model.Data);
            // If sender 7 was selected and the new list still holds sender 7, that entry is
            // selected again. If the list no longer holds it, the first category is selected. An
            // empty list leaves the selection null, and no messages are requested.
            SelectCategory = ObsMsgCategory.FirstOrDefault(x => x.FromUserId == fromUserId) ?? ObsMsgCategory.FirstOrDefault();
        }

        /// <summary>
        /// Shows a page of messages of a category; a page of a category no longer selected is
        /// dropped. The first page of a category with unread messages marks them read.
        /// </summary>
        public void UpdateMsgList(int fromUserId, int page, MsgListByCategoryIdModel model)
        {
            var category = SelectCategory;
            // Replies are matched by sender id, not by object. A page for sender 7 is therefore
            // still accepted after the categories are reloaded with sender 7 reselected.
            if (category == null || category.FromUserId != fromUserId)
            {
                return;
            }

            // Page 1 replaces whatever is shown; later pages are appended after it.
            if (page == 1)
            {
                ObsMsg.Clear();
            }
            foreach (var msg in model.Data)
            {
                ObsMsg.Add(msg);
            }
            _page = page;
            Total = model.Total;
            IsShowEmptyMsg = ObsMsg.Count == 0;

            // Only page 1 sends the read mark, so loading more pages does not repeat it. The
            // captured category is the object whose badge is cleared, even if another category is
            // selected by the time the reply arrives.
            if (page == 1 && category.IsShowUnReadFlag)
            {
                var uiService = ServiceManager.Instance.GetService<IUiService>();
                if (uiService != null)
                {
                    CommunicationFactory.RefreshMsgUnReadCount(uiService.LoginToken, fromUserId,
                        result => OnRefreshMsgUnReadCountBack(category, result));
                }
            }
        }

        private void OnRefreshMsgUnReadCountBack(MsgCategory category, WebResposeBaseModel model)
        {
            // A failed read mark is only logged, and the unread badge stays on the category.
            if (model == null || model.ErrorNo != 0)
            {
                Logger.WriteLineError("RefreshMsgUnReadCount:" + (model == null ? "null" : model.ErrorInfo));
                return;
            }
            Dispatcher.BeginInvoke(new Action(() =>
            {
                // UnReadCount holds text, so zero is written as the string "0".
                category.UnReadCount = "0";
                category.IsShowUnReadFlag = false;
            }));
        }
    }
}
