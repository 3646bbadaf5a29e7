/*
 * Loads one contract's discussion topics page by page and lets the user like them. Setting
 * ContractId empties the list and calls Request with 0, and LoadMore calls Request with the
 * TopicId of the last topic held. Each reply goes through OnGetDiscussionBack on the main
 * dispatcher. There a reply for an older contract is dropped; otherwise _isLoading is cleared and
 * the page is appended. _hasMore comes from the size of the last page, and _isLoading keeps
 * LoadMore from sending a second request while one is out.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Threading;
using ElviLor.Core;
using ElviLor.DataManager.Apis;
using ElviLor.Infrastructure.Commands;
using ElviLor.Infrastructure.Extensions;
using ElviLor.Infrastructure.Interfaces.Services;
using ElviLor.Infrastructure.Models.WebResposeModels;
using ElviLor.Infrastructure.Models.WebResposeModels.Discuss;
using ElviLor.Infrastructure.ViewModels;

namespace ElviLor.Presentation.ViewModels.CenterContentViews.Trend
{
    /// <summary>
    /// 合约讨论区。
    /// Topics of one contract, newest first, 20 to a page; the next page starts after the last
    /// topic shown. Topics can be liked.
    /// </summary>
    public class ContractDiscussionViewModel : ViewModel
    {
        public const int PageSize = 20;

        private ObservableCollection<ContractDiscussionEntity> _obsDiscussion =
            new ObservableCollection<ContractDiscussionEntity>();

        /// <summary>
        /// Stays -1 until a contract is set; reply callbacks compare the id they captured against
        /// it.
        /// </summary>
        private int _contractId = -1;
        private bool _isLoading;
        /// <summary>
        /// Becomes true only when a page comes back full. A failed or dropped reply leaves it
        /// unchanged, and a contract change resets it to false.
        /// </summary>
        private bool _hasMore;

        public ObservableCollection<ContractDiscussionEntity> ObsDiscussion
        {
            get { return _obsDiscussion; }
            set
            {
                _obsDiscussion = value;
                RaisePropertyChanged(() => ObsDiscussion);
            }
        }

        /// <summary>
        /// 点赞，参数为讨论
        /// </summary>
        public Command LikeCommand { get; private set; }

        /// <summary>
        /// 当前合约；设置后加载第一页
        /// </summary>
        public int ContractId
        {
            get { return _contractId; }
            set
            {
                _contractId = value;
                // The list is cleared before the request so the new contract's first page is not
                // appended after the old topics. Setting the same id again also reloads.
                ObsDiscussion.Clear();
                _hasMore = false;
                Request(0);
            }
        }

        public ContractDiscussionViewModel()
        {
            LikeCommand = new Command("点赞", OnLikeCommand);
        }

        /// <summary>
        /// 加载下一页讨论
        /// </summary>
        public void LoadMore()
        {
            // A short last page means there is nothing after it.
            if (_isLoading || !_hasMore || ObsDiscussion.Count == 0)
                return;
            // Topic ids serve as the cursor. With 20 topics shown and the last one's TopicId 1040,
            // the next request passes 1040 as minTopicId.
            Request(ObsDiscussion.Last().TopicId);
        }

        private static string LoginToken
        {
            get
            {
                var uiService = ServiceManager.Instance.GetService<IUiService>();
                // Gives an empty string when there is no UI service or it has no token.
                return uiService == null ? string.Empty : uiService.LoginToken ?? string.Empty;
            }
        }

        private void Request(int minTopicId)
        {
            _isLoading = true;
            // The id is captured now so the reply can be matched to the contract it was asked for.
            var contractId = _contractId;
            if (!OtherApi.GetDisscussByContractId(model => OnGetDiscussionBack(contractId, model), contractId.ToString(), LoginToken, minTopicId, PageSize))
            {
                // When the call reports it was not sent, the failure path runs at once so
                // _isLoading is reset and the error is logged.
                OnGetDiscussionBack(contractId, null);
            }
        }

        private void OnGetDiscussionBack(int contractId, ContractDiscussionModel model)
        {
            // The list and the flags are changed only inside this dispatched action, at background
            // priority.
            ServiceManager.MainDispatcher.BeginInvoke(VDispatcherPriority.Background, new Action(() =>
            {
                // A reply for a contract that is no longer shown is dropped.
                if (contractId != _contractId)
                    return;
                _isLoading = false;
                if (model == null || model.ErrorNo != 0)
                {
                    // The topics stay as they were; LoadMore asks for the same page again.
                    Logger.WriteLineError("ContractDiscussionViewModel.OnGetDiscussionBack():" + (model == null ? "request failed" : model.ErrorInfo));
                    return;
                }
                // A page of 20 topics sets _hasMore, and a page of 7 clears it, which makes
                // LoadMore stop.
                _hasMore = model.Data.Count >= PageSize;
                ObsDiscussion.AddRange(model.Data);
            }));
        }

        private void OnLikeCommand(object obj)
        {
            var topic = obj as ContractDiscussionEntity;
            // An already liked topic is not sent again. IsLiked is set only after the server
            // confirms.
            if (topic == null || topic.IsLiked)
                return;
            OtherApi.UpdateLikedByTopicId(model => OnLikeBack(topic, model), topic.TopicId, LoginToken);
        }

        private void OnLikeBack(ContractDiscussionEntity topic, WebResposeBaseModel model)
        {
            if (model == null || model.ErrorNo != 0)
            {
                Logger.WriteLineError("ContractDiscussionViewModel.OnLikeBack():" + (model == null ? "<null>" : model.ErrorInfo));
                return;
            }
            // Both the flag and the count change only after a successful reply, so LikeCount grows
            // by exactly one per confirmed like.
            ServiceManager.MainDispatcher.BeginInvoke(VDispatcherPriority.Background, new Action(() =>
            {
                topic.IsLiked = true;
                topic.LikeCount++;
            }));
        }
    }
}
