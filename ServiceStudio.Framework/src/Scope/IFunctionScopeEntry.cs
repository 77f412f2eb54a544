/*
 * A function in scope. Its parameters can be looked up by name, which also gives out the position,
 * or by position, and it has a signature string.
 */
using System.Collections.Generic;

namespace ServiceStudio.Scope {
    public interface IFunctionScopeEntry {
        IEnumerable<IParameterScopeEntry> Parameters { get; }
        IParameterScopeEntry LookupParameter(string name, out int position);
        IParameterScopeEntry LookupParameter(int position);
        bool IsValidConstant { get; }
        string Signature { get; }
    }
}
