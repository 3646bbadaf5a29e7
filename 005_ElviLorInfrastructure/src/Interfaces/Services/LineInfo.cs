using System;

namespace ElviLor.Infrastructure.Interfaces.Services
{
    /// <summary>
    /// 绘线信息
    /// </summary>
    public class LineInfo
    {
        /// <summary>
        /// 绘线类型
        /// </summary>
        public int LineType { get; set; }
        /// <summary>
        /// 绘线提醒
        /// </summary>
        public string LineTip { get; set; }
        /// <summary>
        /// 绘线按钮图标
        /// </summary>
        public string LineIcon { get; set; }
        /// <summary>
        /// 绘线的类型
        /// </summary>
        public Type AnnotationType { get; set; }
        /// <summary>
        /// 自由绘线的最大线条数量
        /// </summary>
        public int MaxFreeDraw { get; set; }
        /// <summary>
        /// 线条可吸附行情值
        /// </summary>
        public bool IsAttachBeginEnd { get; set; }
        /// <summary>
        /// 是否直接显示绘线标签
        /// </summary>
        public bool DirectEnd { get; set; }
    }
}
