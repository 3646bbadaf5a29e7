using System;
using ElviLor.Infrastructure.Enums;

namespace ElviLor.Infrastructure.Events.CustomEventAgrs
{
    /// <summary>
    /// 当前激活视图改变参数
    /// </summary>
    public class CurrentActiveViewChangedArgs : EventArgs
    {
        /// <summary>
        /// 激活的视图
        /// </summary>
        public ActiveViewType ViewType { get; set; }
    }
}
