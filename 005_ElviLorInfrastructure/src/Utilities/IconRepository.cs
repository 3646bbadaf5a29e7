/*
 * Builds icon file paths from IconEnum values, reading each value's DifferIconAttr to choose the
 * file extension and whether the file sits in a subfolder named after ClientConfig.ClientSoftware.
 */
using System;
using System.IO;
using System.Reflection;
using ElviLor.Core;
using ElviLor.Infrastructure.Enums;

namespace ElviLor.Infrastructure.Utilities
{
    /// <summary>
    /// 图标路径：图片在 Resources\Images 下，名为枚举名加扩展名；
    /// 随产品不同的图在以产品命名的子目录中
    /// </summary>
    public static class IconRepository
    {
        private static string _imagesPath;

        /// <summary>
        /// 设置图片目录；为空时用 ServiceManager.ImagesPath
        /// </summary>
        public static void Initialize(string imagesPath = null)
        {
            _imagesPath = imagesPath;
        }

        /// <summary>
        /// 图标文件的完整路径
        /// </summary>
        public static string GetIconImage(IconEnum icon)
        {
            string name = icon.ToString();
            // An undefined numeric value has no matching field, so it yields null here and falls
            // back to its name plus .png in the root folder.
            FieldInfo field = typeof(IconEnum).GetField(name);
            var attr = field == null ? null : (DifferIconAttr)Attribute.GetCustomAttribute(field, typeof(DifferIconAttr));
            string fileName = name + (attr == null ? ".png" : attr.Extension);
            string root = _imagesPath ?? ServiceManager.ImagesPath;
            return attr != null && attr.IsDiffer
                ? Path.Combine(root, ClientConfig.ClientSoftware.ToString(), fileName)
                : Path.Combine(root, fileName);
        }
    }
}
