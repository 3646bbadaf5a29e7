/*
 * Bit flags that can be combined: RevertHidden sets both Revert (2) and InvisibleHidden (4),
 * giving the value 6.
 */
using System;

namespace ElviLor.Infrastructure.Extensions
{
    [Flags]
    public enum BoolToVisibilityEnums
    {
        None = 0,

        Revert = 2,

        InvisibleHidden = 4,
        RevertHidden = Revert | InvisibleHidden,
    }
}
