using System.Collections.Generic;

namespace ElviLor.Infrastructure.Models.WebResposeModels.UserSelection
{
    /// <summary>
    /// Lot count and Num are strings, so parse them before doing any arithmetic.
    /// </summary>
    public class UserRecommendSelectionData
    {
        /// <summary>
        /// 合约ID
        /// </summary>
        public int ContractId { get; set; }

        /// <summary>
        /// 合约代码
        /// </summary>
        public string Symbol { get; set; }

        /// <summary>
        /// 手数
        /// </summary>
        public string UserStockCount { get; set; }

        /// <summary>
        /// 名称
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// 提示
        /// </summary>
        public string Tip { get; set; }

        /// <summary>
        /// 投数 
        /// </summary>
        public string Num { get; set; }
    }

    /// <summary>
    /// Recommendation reply: title, text and button caption, then the contract list.
    /// </summary>
    public class UserRecommendSelectionDataModel : WebResposeBaseModel
    {
        /// <summary>
        /// 标题
        /// </summary>
        public string Title { get; set; }

        /// <summary>
        /// 描述
        /// </summary>
        public string Text { get; set; }

        /// <summary>
        /// 按钮
        /// </summary>
        public string BtnText { get; set; }

        /// <summary>
        /// Data has no initializer and stays null until set, so check it before iterating.
        /// </summary>
        public List<UserRecommendSelectionData> Data { get; set; }

    }
}
