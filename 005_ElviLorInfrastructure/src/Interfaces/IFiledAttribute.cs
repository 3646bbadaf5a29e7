/*
 * Describes one displayed property: its name and description, sort, color-change and
 * dynamic-property flags, and two WPF value converters, with Converter documented as the one
 * applied first.
 */
using System.Windows.Data;

namespace ElviLor.Infrastructure.Interfaces
{
    public interface IFiledAttribute
    {
        string Description { get; set; }
        string PropertyName { get; set; }

        /// <summary>
        /// 值转换器(首先会调用）
        /// </summary>
        IValueConverter Converter { get; set; }

        bool CanSort { get; set; }

        bool CanChangeColor { get; set; }

        bool IsDynamicProperty { get; set; }

        /// <summary>
        /// 文本转换器
        /// </summary>
        IValueConverter TextConverter { get; set; }
    }
}
