using System;
using System.Collections.Generic;

namespace ElviLor.Infrastructure.Models.WebResposeModels.News
{
    public class NewsListModel:WebResposeBaseModel
    {
        /// <summary>
        /// 总数
        /// </summary>
        public int Total { get; set; }

        /// <summary>
        /// 新闻列表
        /// Item1:InfoID ,Item2:InfoTitle ,Item3:PubTime
        /// 新闻Id
        /// 新闻标题
        /// 发布时间
        /// </summary>
        public List<Tuple<string,string,string>> NewList { get; set; } 
        /// <summary>
        /// NewList starts empty, so a model built without news holds zero tuples instead of null.
        /// </summary>
        public NewsListModel()
        {
            NewList = new List<Tuple<string, string, string>>();
        }
    }
}
