/*
 * Bit flags for module tree tabs; NonUI is 2+4+8 = 14, All adds Interface for 15, and no member is
 * 0.
 */
using System;

namespace ServiceStudio.Presenter
{
    [Flags]
    public enum ModuleTreeTabs
    {
        Interface = 1,
        Logic = 2,
        Data = 4,
        Processes = 8,
        NonUI = Logic | Data | Processes,
        All = Interface | Logic | Data | Processes
    }
}
