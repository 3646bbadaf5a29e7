/*
 * Carries one discussion topic from a web response and also serves as a bindable object through
 * NotificationObject. HeadPic, IsLiked, CommentCount and LikeCount raise a change notification on
 * every set, even when the value is unchanged. All other properties are auto-properties and raise
 * none, so a change to them after display goes unannounced. JSON names are bound explicitly, and
 * string fields go through StringConverter.
 */
using ElviLor.Infrastructure.JsonConverters;
using Newtonsoft.Json;

namespace ElviLor.Infrastructure.Models.WebResposeModels.Discuss
{
    public class ContractDiscussionEntity : NotificationObject
    {
        [JsonProperty("topicId")]
        public int TopicId { get; set; }

        [JsonProperty("userId")]
        public int UserId { get; set; }

        [JsonProperty("userName")]
        [JsonConverter(typeof(StringConverter))]
        public string UserName { get; set; }

        /// <summary>
        /// The name passed to AutoRaisePropertyChanged is a literal, so renaming the property means
        /// updating the string by hand.
        /// </summary>
        string _headPic;
        [JsonProperty("headPic")]
        [JsonConverter(typeof(StringConverter))]
        public string HeadPic
        {
            get
            {
                return _headPic;
            }
            set
            {
                _headPic = value;
                AutoRaisePropertyChanged("HeadPic");
            }
        }

        /// <summary>
        /// Bound to "topicContent", not "content", so the JSON key and the property name differ
        /// here, as they also do for Title and Time.
        /// </summary>
        [JsonProperty("topicContent")]
        [JsonConverter(typeof(StringConverter))]
        public string Content { get; set; }
        /// <summary>
        /// 标题
        /// </summary>
        [JsonProperty("topicTitle")]
        [JsonConverter(typeof(StringConverter))]
        public string Title { get; set; }
        /// <summary>
        /// 显示标题
        /// </summary>
        [JsonProperty("isShowTitle")]
        public bool IsShowTitle { get; set; }
        /// <summary>
        /// 显示图片
        /// </summary>
        [JsonProperty("isShowPic")]
        public bool IsShowPic { get; set; }
        /// <summary>
        /// 发表时间
        /// </summary>
        [JsonProperty("addTime")]
        [JsonConverter(typeof(StringConverter))]
        public string Time { get; set; }
        /// <summary>
        /// 是否喜欢 0 否 1是
        /// </summary>
        [JsonProperty("isLiked")]
        public bool IsLiked
        {
            get { return _isLiked; }
            set { _isLiked = value; AutoRaisePropertyChanged("IsLiked"); }
        }

        /// <summary>
        /// Backing fields for the notifying counters; _isLiked and _likeCount are declared further
        /// down, and that order has no effect.
        /// </summary>
        int _commentCount;
        /// <summary>
        /// 评论量      
        /// </summary>
        [JsonProperty("commentCount")]
        public int CommentCount
        {
            get { return _commentCount; }
            set { _commentCount = value; AutoRaisePropertyChanged("CommentCount"); }
        }
        bool _isLiked;
        int _likeCount;
        /// <summary>
        /// 喜欢量
        /// </summary>
        [JsonProperty("likeCount")]
        public int LikeCount
        {
            get { return _likeCount; }
            set { _likeCount = value; AutoRaisePropertyChanged("LikeCount"); }
        }
    }
}
