/*
 * Defines two presenter roles around scope entries. One resolves a ScopeEntry from a debugger
 * VariableContainer. The other selects entries and synchronizes with a scope tree, with separate
 * flags for support and for the current state.
 */
using ServiceStudio.Commands;
using ServiceStudio.Scope;
using ServiceStudio.View.Debugger;

namespace ServiceStudio.Presenter
{
    public interface IPresenterWithScopeEntry : IPresenter
    {
        ScopeEntry TryGetScopeEntry(VariableContainer value);
    }

    public interface IPresenterWithScopeTree : IPresenter, ICommandTarget
    {
        bool AllowsScopeTreeSynchronization { get; }
        bool IsScopeTreeSynchronizationEnabledForCurrentState { get; }
        void SelectScopeEntry(ScopeEntry scopeEntry);
        void SynchronizeWithScopeTree();
    }
}
