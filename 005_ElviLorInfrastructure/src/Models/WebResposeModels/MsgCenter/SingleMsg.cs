/*
 * Maps one message-center entry from JSON using explicit key names. The text fields and PushTime
 * go through StringConverter, while PushType and FromUserId bind as integers.
 */
using Newtonsoft.Json;
using ElviLor.Infrastructure.JsonConverters;
namespace ElviLor.Infrastructure.Models.WebResposeModels.MsgCenter
{
    public class SingleMsg
    {
        [JsonProperty("title")]
        [JsonConverter(typeof(StringConverter))]
        public string Title { get; set; }

        [JsonProperty("titleContent")]
        [JsonConverter(typeof(StringConverter))]
        public string TitleContent { get; set; }

        [JsonProperty("body")]
        [JsonConverter(typeof(StringConverter))]
        public string Body { get; set; }

        /// <summary>
        /// The integer is kept raw; nothing in this class maps it to a named kind.
        /// </summary>
        [JsonProperty("pushType")]
        public int PushType { get; set; }

        [JsonProperty("fromUserId")]
        public int FromUserId { get; set; }

        [JsonProperty("pushTime")]
        [JsonConverter(typeof(StringConverter))]
        public string PushTime { get; set; }
    }
}
