/*
 * Exposes the icon and name of a scope entry that can be watched.
 */
using ServiceStudio.Model;

namespace ServiceStudio.Scope {
    public interface IWatchableScopeEntry {
        Icon Icon { get; }
        string Name { get; }
    }
}
