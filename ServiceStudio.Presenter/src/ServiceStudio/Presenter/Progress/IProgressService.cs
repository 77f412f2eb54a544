using System;

namespace ServiceStudio.Presenter.Progress
{
    public interface IProgressService
    {
        /// <summary>
        /// Raised when the runner ends.
        /// </summary>
        event Action RunnerTerminated;
        /// <summary>
        /// Raised when the operation ends.
        /// </summary>
        event Action OperationTerminated;

        /// <summary>
        /// Executes the action inside a worker thread, using a background worker and a execution manager
        /// </summary>
        bool RunWorkerThread(ITopLevelPresenter topLevelPresenter, VerySlowOperation operation);

        /// <summary>
        /// Attempts to cancel the currently active worker thread, if it exists
        /// </summary>
        void Cancel();
    }
}
