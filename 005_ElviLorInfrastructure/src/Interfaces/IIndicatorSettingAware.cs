/*
 * Lets an object carry an IndicatorType value that can be both read and set.
 */
using ElviLor.Infrastructure.Enums;

namespace ElviLor.Infrastructure.Interfaces
{
    public interface IIndicatorSettingAware
    {
        IndicatorType IndicatorType { get; set; }
    }
}
