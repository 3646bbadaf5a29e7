/*
 * Holds one message category entry: sender id, title, push time, unread count as text, description
 * and icon are plain properties. Only IsShowUnReadFlag raises a change notification through
 * NotificationObject, so bound views refresh when it toggles.
 */
namespace ElviLor.Infrastructure.Models.WebResposeModels.MsgCenter
{
    public class MsgCategory : NotificationObject
    {
        private bool _isShowUnReadFlag;

        /// <summary>
        /// 用户Id
        /// </summary>
        public int FromUserId { get; set; }

        /// <summary>
        /// 系统消息
        /// </summary>
        public string TitleContent { get; set; }

        /// <summary>
        /// 更新时间
        /// </summary>
        public string PushTime { get; set; }

        /// <summary>
        /// 未读消息数
        /// </summary>
        public string UnReadCount { get; set; }

        /// <summary>
        /// 描述信息
        /// </summary>
        public string MsgDescribe { get; set; }

        /// <summary>
        /// 类型图片
        /// </summary>
        public string Icon { get; set; }

        public bool IsShowUnReadFlag
        {
            get { return _isShowUnReadFlag; }
            // Notifies on every assignment, even an unchanged value; the string must match the
            // property name.
            set { _isShowUnReadFlag = value; RaisePropertyChanged("IsShowUnReadFlag"); }
        }
    }
}
