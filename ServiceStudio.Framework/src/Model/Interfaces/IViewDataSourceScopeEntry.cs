using ServiceStudio.Scope;

namespace ServiceStudio.Model.Interfaces {
    /** Hides views of dependencies */
    internal interface IViewDataSourceScopeEntry {
        /// <summary>
        /// Exposes this entry as a scope entry for scope resolution.
        /// </summary>
        ScopeEntry AsScopeEntry { get; }
    }
}
