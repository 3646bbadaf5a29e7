using System.Windows;
using ElviLor.Infrastructure.Utilities;

namespace ElviLor.Infrastructure.Extensions
{
    /// <summary>
    /// 可视树帮助类
    /// </summary>
    public static class TreeHelper
    {
        /// <summary>
        /// 按名称找 T 类型的子元素
        /// </summary>
        public static T FindChild<T>(DependencyObject parent, string childName) where T : DependencyObject
        {
            return Utility.FindChild<T>(parent, childName);
        }
    }
}
