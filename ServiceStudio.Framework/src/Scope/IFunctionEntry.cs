/*
 * Internal scope contract that exposes a function's input parameters as scope entries.
 */
using System.Collections.Generic;

namespace ServiceStudio.Scope {
    internal interface IFunctionEntry {
        IEnumerable<ScopeEntry> InputParameters { get; }
    }
}
