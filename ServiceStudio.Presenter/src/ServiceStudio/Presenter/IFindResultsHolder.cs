/*
 * Sink for find results: items arrive one at a time through AddItem, and two parameterless calls
 * mark completion or stopping.
 */
using ServiceStudio.Presenter.Commands;

namespace ServiceStudio.Presenter
{
    public interface IFindResultsHolder
    {
        void NotifyFindCompleted();
        void NotifyFindStopped();
        void AddItem(FindResult result);

        bool SupportsCancel { get; }
        bool HasResults { get; }
    }
}
