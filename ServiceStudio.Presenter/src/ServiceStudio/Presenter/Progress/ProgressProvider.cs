/*
 * Supplies the concrete factory for AbstractProgressProvider, building a new ProgressService
 * whenever no cached service is found for the presenter.
 */
using ServiceStudio.Common;

namespace ServiceStudio.Presenter.Progress
{
    public class ProgressProvider : AbstractProgressProvider
    {
        protected override IProgressService CreateProgressService(ITopLevelPresenter topLevelPresenter,
            VerySlowOperation operation, ExecutionBehavior behavior = null)
        {
            return new ProgressService(topLevelPresenter, operation, behavior);
        }
    }
}
