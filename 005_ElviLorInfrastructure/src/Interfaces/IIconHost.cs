/*
 * Exposes a read-only IconEnum value for any object that hosts an icon.
 */
using ElviLor.Infrastructure.Enums;

namespace ElviLor.Infrastructure.Interfaces
{
    public interface IIconHost
    {
        IconEnum Icon { get; }
    }
}
