/*
 * Offers "Expose as Service Action" on user actions in the tree, but only in aggregate-type
 * modules and only when the base rules allow it. Running it first clears the action's Public flag
 * and then builds a service method that calls the action, returning the result that opens that
 * method.
 */
using BridaNia.MetaModel.Enumerations;
using BridaNia.RuntimeCommon;
using ServiceStudio.Clone;
using ServiceStudio.Commands;
using ServiceStudio.Model;
using static ServiceStudio.Model.Flows;
using static ServiceStudio.Model.Nodes;
using ServiceStudio.Model.PropertyDescriptors;
using static ServiceStudio.Model.Variables;

namespace ServiceStudio.Presenter.Commands;

[Command(InteractionType.ESpaceTreeContextMenu, "Expose as Service Action", "ServiceStudio.Framework/Images/ServiceAPIMethod.ico")]
public class ExposeActionCommands : AutoRegistryCommand<ExposeActionCommands, UserAction>
{
    #region Protected methods

    protected override bool InnerAppliesTo(UserAction target, IPresenter targetPresenter)
    {
        // The segmentation check runs before the base check.
        return target.OwnerESpace.ESpaceType.IsOneOf(SegmentationKind.Aggregate) && base.InnerAppliesTo(target, targetPresenter);
    }

    protected override CommandResult InnerExecute(UserAction target, IPresenter targetPresenter)
    {
        // The result of clearing the flag is discarded, and the service method is created even
        // when the flag was read-only.
        ServiceActionExposer.ResetPublicFlag(target, targetPresenter);

        CommandResult createServiceMethodResult = ServiceActionExposer.CreateServiceApiMethodFromAction(target, targetPresenter);
        return createServiceMethodResult;
    }
    #endregion
}
