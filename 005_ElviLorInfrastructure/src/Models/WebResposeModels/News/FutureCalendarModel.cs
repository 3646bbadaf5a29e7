using System.Collections.Generic;

namespace ElviLor.Infrastructure.Models.WebResposeModels.News
{
    /// <summary>
    /// 财经日历：一天的事件列表；详情的回复只有一项，带 Content
    /// </summary>
    public class FutureCalendarModel : WebResposeBaseModel
    {
        public List<FutureCalendarItem> Items { get; set; }

        public FutureCalendarModel()
        {
            Items = new List<FutureCalendarItem>();
        }
    }

    /// <summary>
    /// 财经日历的一项事件
    /// </summary>
    public class FutureCalendarItem
    {
        public string Id { get; set; }

        /// <summary>
        /// 公布时间
        /// </summary>
        public string Time { get; set; }

        public string Country { get; set; }

        public string Title { get; set; }

        /// <summary>
        /// 重要性（星级）
        /// </summary>
        public int Importance { get; set; }

        /// <summary>
        /// 前值
        /// </summary>
        public string Previous { get; set; }

        /// <summary>
        /// 预测值
        /// </summary>
        public string Forecast { get; set; }

        /// <summary>
        /// 公布值
        /// </summary>
        public string Actual { get; set; }

        /// <summary>
        /// 详情（解读），只在详情的回复里
        /// </summary>
        public string Content { get; set; }
    }
}
