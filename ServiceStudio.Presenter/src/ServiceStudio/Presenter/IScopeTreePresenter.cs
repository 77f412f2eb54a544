/*
 * Scope tree presenter with a selection confirmation event and a wrapper that runs an action while
 * refreshes are ignored.
 */
using ServiceStudio.Scope;

namespace ServiceStudio.Presenter
{
    public interface IScopeTreePresenter : ITreeEditorPresenter<ScopeEntry>
    {
        event System.Action SelectionConfirmed;

        void IgnoreRefreshIn(System.Action action);
    }
}
