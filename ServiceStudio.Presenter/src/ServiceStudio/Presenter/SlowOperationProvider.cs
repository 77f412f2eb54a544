/*
 * Runs very slow operations by passing them to the shared progress provider, which shows a
 * progress dialog, and returns that call's result.
 */
using ServiceStudio.Common;
using ServiceStudio.Presenter.Progress;

namespace ServiceStudio.Presenter
{
    public class SlowOperationProvider : AbstractSlowOperationProvider
    {
        protected override bool InnerDoVerySlowOperation(ITopLevelPresenter topLevelPresenter, VerySlowOperation operation,
            ExecutionBehavior behavior = null)
        {
            return AbstractProgressProvider.Instance.ShowProgressDialog(topLevelPresenter, operation, behavior);
        }
    }
}
