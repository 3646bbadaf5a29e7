/*
 * Bit flags for modifier keys, so Ctrl and Shift combined give 0x0002 | 0x0004 = 0x0006.
 */
using System;

namespace ElviLor.Infrastructure.Utilities
{
    [Flags]
    public enum KeyModifiers
    {
        None = 0x0000,
        Alt = 0x0001,
        Ctrl = 0x0002,
        Shift = 0x0004,
        WindowsKey = 0x0008
    }
}
