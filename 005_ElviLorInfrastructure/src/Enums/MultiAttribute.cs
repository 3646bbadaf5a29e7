/*
 * Attribute that attaches a description and an optional icon name to whatever it decorates. Both
 * values are set through the constructor and can also be reassigned through their public setters.
 */
using System;

namespace ElviLor.Infrastructure.Enums
{
    /// <summary>
    /// 多语言支持
    /// </summary>
    public class MultiAttribute : Attribute
    {
        /// <summary>
        /// 多语言支持
        /// </summary>
        /// <param name="des">描述</param>
        /// <param name="icon">Icon（名称）</param>
        public MultiAttribute(string des, string icon = "")
        {
            Des = des;
            // When no icon argument is given, the parameter's default value is stored here
            // unchanged.
            Icon = icon;
        }

        private string des;
        /// <summary>
        /// 描述
        /// </summary>
        public string Des
        {
            get { return des; }
            set { des = value; }
        }
        private string _icon;
        /// <summary>
        /// Icon（名称）
        /// </summary>
        public string Icon
        {
            get
            {
                return _icon;
            }
            set
            {
                _icon = value;
            }
        }

    }
}
