/*
 * Gives the Anonymous role to web flow nodes whose permissions lack it, in the module selected in
 * the owning aggregator window. Candidate nodes come from filtering every node of every web flow,
 * and the additions run inside one named command on that presenter's context. The action returns
 * true even when nothing changed.
 */
using BridaNia.GuidedTour.Framework.Actions;
using BridaNia.GuidedTour.Framework.Model;
using BridaNia.Model.Implementation;
using BridaNia.RuntimeCommon;
using ServiceStudio.Commands;
using ServiceStudio.GuidedTourFramework.Model;
using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.NRFlows;
using ServiceStudio.Presenter;

namespace ServiceStudio.GuidedTourFramework.Actions;

/// <summary>
/// Iterates over all the screens of a ESpace and checks "Anonymous" permission.
/// This helps ensure that the user doesn't miss all his screens being accessible by anonymous users when running the application.
/// </summary>
public sealed class CheckAllScreensAsAnonymous : AbstractGuidedTourAction<ITopLevelPresenter, IGuidedTourSession>
{
    public CheckAllScreensAsAnonymous(ITopLevelPresenter topLevelPresenter)
        : base(topLevelPresenter, null) { }

    protected override bool InnerExecute()
    {
        AddAnonymousRoleToScreens();
        return true;
    }

    private void AddAnonymousRoleToScreens()
    {
        // The owning window's selected top-level presenter is used, not TopLevelPresenter itself,
        // so the change lands in whichever module is currently selected.
        var selectedTopLevelPresenter = TopLevelPresenter.GetOwnerAggregatorWindow().SelectedTopLevelPresenter;
        var webFlows = selectedTopLevelPresenter.OwnerESpace?.NRWebFlows;

        if (webFlows is null || !webFlows.Any())
        {
            return;
        }

        // The query is deferred: Any() runs it once, and the command lambda runs it again when the
        // command executes.
        IEnumerable<AbstractNode> screensWithoutAnonymousRole = webFlows
            .SelectMany(static flow => flow.Nodes)
            .Where(node => node.AsAbstractObject() is INodeWithPermissions { Permissions: var permissions }
                                && !permissions.Any(static perm => perm.Role.IsAnonymous));

        if (screensWithoutAnonymousRole.Any())
        {
            Command.Execute(CommandExtensions.GetPresenterContext(selectedTopLevelPresenter), "GuidedTour - Set screens as anonymous",
                () => screensWithoutAnonymousRole.Apply(
                    screen =>
                    {
                        if (screen is INodeWithPermissions modifiablePermissionsObj)
                        {
                            // The role comes from the SystemRoles of the node's own eSpace, under
                            // the FixedKeys.Anonymous key.
                            var anonymousRole = (AbstractRole)modifiablePermissionsObj.AsAbstractObject.OwnerESpace.SystemRoles[FixedKeys.Anonymous];
                            modifiablePermissionsObj.AddPermissionIfNeeded(anonymousRole);
                        }
                    }));
        }
    }
}
