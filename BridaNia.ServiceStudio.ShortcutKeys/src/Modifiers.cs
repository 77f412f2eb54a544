using System;

namespace BridaNia.ServiceStudio.ShortcutKeys
{
    /// <summary>
    /// Flag values are combined into ShortcutKey values by addition, so each must be a distinct
    /// bit.
    /// </summary>
    [Flags]
    public enum Modifiers
    {
        None = 0x00,
        Ctrl = 0x01,
        Shift = 0x02,
        Alt = 0x04,
        Meta = 0x08,

        // The name callers give to None.
        NoModifier = None
    }
}
