/*
 * Message-center response models: both list models inherit the shared base response and start with
 * an empty Data list, so Data is never null unless a caller reassigns it.
 */
using System.Collections.Generic;

namespace ElviLor.Infrastructure.Models.WebResposeModels.MsgCenter
{
    public class MsgCategoryListModel : WebResposeBaseModel
    {
        public List<MsgCategory> Data { get; set; }

        public MsgCategoryListModel()
        {
            Data = new List<MsgCategory>();
        }
    }

    public class MsgSet
    {
        public int FromUserId { get; set; }

        public string MsgDescribe { get; set; }

        /// <summary>
        /// Stored as an int rather than a bool.
        /// </summary>
        public int IsOn { get; set; }
    }

    public class MsgSetListModel : WebResposeBaseModel
    {
        public List<MsgSet> Data { get; set; }
        public MsgSetListModel()
        {
            Data = new List<MsgSet>();
        }
    }
}
