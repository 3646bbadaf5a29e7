using System;

namespace ElviLor.Infrastructure.Enums
{
    /// <summary>
    /// 图标文件特性：是否随产品不同而不同，以及文件扩展名
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class DifferIconAttr : Attribute
    {
        /// <summary>
        /// 图标特性构造函数
        /// </summary>
        /// <param name="isDiffer">每个产品各有一张图</param>
        /// <param name="extension">文件扩展名，如 ".png"</param>
        public DifferIconAttr(bool isDiffer, string extension)
        {
            IsDiffer = isDiffer;
            Extension = extension;
        }

        /// <summary>
        /// 每个产品各有一张图
        /// </summary>
        public bool IsDiffer { get; private set; }

        /// <summary>
        /// 文件扩展名
        /// </summary>
        public string Extension { get; private set; }
    }
}
