/*
 * Internal contract exposing an object as a scope entry through AsScopeEntry.
 */
using ServiceStudio.Scope;

namespace ServiceStudio.Model.Interfaces
{
    interface IListTypeScopeEntry
    {
        ScopeEntry AsScopeEntry { get; }
    }
}
