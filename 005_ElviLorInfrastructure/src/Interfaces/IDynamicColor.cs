/*
 * Exposes a color as hex text with a description, plus a settable QuotaColorEnum value.
 */
using ElviLor.Infrastructure.Enums;

namespace ElviLor.Infrastructure.Interfaces
{
    public interface IDynamicColor
    {
        string ColorHex { get; }
        string Description { get; }
        QuotaColorEnum  QuotaColor { get; set; }
    } 
}
