using System;

namespace ServiceStudio.Presenter.Debugger
{
    /// <summary>
    /// This enum contains the possible targets that the debugger should debug.
    /// This flags will be OR-ed and passed to the debugger, so the debugger can be
    /// informed of which servers it should debug.
    /// </summary>
    [Flags]
    public enum DebugSessionTarget
    {
        /// <summary>
        /// Zero means no target, so test for it by equality rather than with HasFlag.
        /// </summary>
        None = 0,
        PersonalArea = 1,
        /// <summary>
        /// Combined with PersonalArea it gives 3, which targets both areas.
        /// </summary>
        PublicArea = 2,
        // chosen: the tree holds no value for this
        Devices = 1 << 2,
        SuiteCenter = 1 << 3
    }
}
