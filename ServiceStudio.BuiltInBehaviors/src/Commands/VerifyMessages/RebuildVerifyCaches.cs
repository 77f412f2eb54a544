/*
 * Module-menu command that, inside a slow operation run through the presenter's aggregator,
 * rebuilds the eSpace's verify caches before re-verifying and refreshing its view, so verification
 * uses the rebuilt caches.
 */
using ServiceStudio.Model;
using ServiceStudio.Presenter;

namespace ServiceStudio.Commands.VerifyMessages;

[Command(InteractionType.ModuleMenu, "Rebuild eSpace Verify Caches")]
public sealed class RebuildVerifyCaches : AutoRegistryCommand<RebuildVerifyCaches, ESpace>
{
    protected override CommandResult InnerExecute(ESpace target, IPresenter targetPresenter)
    {
        Runtime.Instance.DoSlowOperation(targetPresenter.Aggregator,
            () =>
            {
                target.RebuildVerifyCaches();
                target.Verify();
                target.ForceViewRefresh();
            }
        );
        return null!;
    }
}
