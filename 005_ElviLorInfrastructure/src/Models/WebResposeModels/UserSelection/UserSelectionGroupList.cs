using System.Collections.Generic;

namespace ElviLor.Infrastructure.Models.WebResposeModels.UserSelection
{
    /// <summary>
    /// 自选组列表返回
    /// </summary>
    public class UserSelectionGroupList : WebResposeBaseModel
    {
        /// <summary>
        /// 自选组
        /// </summary>
        public List<UserSelectionGroup> UserSelectionGroups { get; set; }
    }

    /// <summary>
    /// 自选组
    /// </summary>
    public class UserSelectionGroup
    {
        /// <summary>
        /// 组ID
        /// </summary>
        public int GroupId { get; set; }

        /// <summary>
        /// 组名
        /// </summary>
        public string GroupName { get; set; }
    }
}
