/*
 * Describes one indicator's settings: title, name and description text, a read-only IndicatorType,
 * IsUserDefine and IsForMain flags, its IndicatorParameter list, and string lists for color hex
 * values and places.
 */
using System.Collections.Generic;
using ElviLor.Infrastructure.Enums;
using ElviLor.Infrastructure.Models.Parameter;

namespace ElviLor.Infrastructure.Interfaces
{
    public interface IIndicatorSetting
    {
        string Title { get; set; }
        string Name { get; set; }
        string Description { get; set; }
        IndicatorType IndicatorType { get; }
        bool IsUserDefine { get; set; }
        bool IsForMain { get; set; }
        List<IndicatorParameter> Parameters { get; set; }
        List<string> ColorHex { get; set; }
        List<string> Place { get; set; }
    }
}
