/*
 * Context-menu commands that create CRUD wrapper actions, either for whole entities or for
 * individual entity actions, from a single or a multiple selection. Each command appears only when
 * the top-level presenter is an IAggregatorPresenter whose CrudWrappersService supports every
 * target. Execution fetches that same service again, asks it for one wrapper folder per target,
 * and hands the collected folders to CreateCrudWrappersCommandResult. That helper drops null
 * folders, navigates to and animates the rest, and selects one of them. An exception inside the
 * body goes through the Safe chain, whose OnError handler yields a null command result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BridaNia.Model.Data;
using ServiceStudio.Commands;
using ServiceStudio.CrashAPI;
using ServiceStudio.Framework;
using ServiceStudio.Presenter.CrudWrappers;
using ServiceStudio.Model;

namespace ServiceStudio.Presenter.Commands.CrudWrappers;

public static class CrudWrappersCommands
{
    const string CreateEntityActionsWrappersText = "Create Entity Actions Wrappers";
    const string CreateEntityActionWrapperText = "Create Entity Action Wrapper";

    /// <summary>
    /// Shares its menu text with the multiple-entity variant, so the same label appears whether one
    /// entity or several are selected.
    /// </summary>
    [Command(InteractionType.ContextMenu, DisplayName = CreateEntityActionsWrappersText, Icon = "ServiceStudio.Framework/Images/Action.ico")]
    public sealed class CreateCrudWrappersForSingleEntity : AutoRegistryCommand<CreateCrudWrappersForSingleEntity, AbstractEntity>
    {
        protected override bool InnerAppliesTo(AbstractEntity entity, IPresenter targetPresenter)
            =>  targetPresenter.TopLevelPresenter is IAggregatorPresenter presenter
                && presenter.CrudWrappersService.SupportsEntityWrappers(entity);

        protected override CommandResult InnerExecute(AbstractEntity entity, IPresenter targetPresenter)
            => Safe.Function(() =>
                {
                    var crudWrappersService = ((IAggregatorPresenter)targetPresenter.TopLevelPresenter).CrudWrappersService;
                    var wrappersFolder = crudWrappersService.CreateAllWrappers(entity as IServerEntity);
                    // Wrapping the single folder in a set sends it through the same null filtering
                    // and navigation as the multi-selection commands.
                    return CreateCrudWrappersCommandResult(crudWrappersService, new HashSet<ModelFolder> { wrappersFolder });
                }).OnError(_ => null)
                    .ExecuteWithFullyVisibleErrorHandling(Constants.Command_CreateCrudWrappersForThisEntity);
    }

    [Command(InteractionType.ContextMenu, DisplayName = CreateEntityActionsWrappersText, Icon = "ServiceStudio.Framework/Images/Action.ico")]
    public sealed class CreateCrudWrappersForMultipleEntities : AutoRegistryCommand<CreateCrudWrappersForMultipleEntities, MultipleSelectionCommandTarget>
    {
        /// <summary>
        /// All returns true for an empty selection, so in that case only the aggregator check
        /// decides whether the command applies.
        /// </summary>
        protected override bool InnerAppliesTo(MultipleSelectionCommandTarget target, IPresenter targetPresenter)
            =>  targetPresenter.TopLevelPresenter is IAggregatorPresenter aggregator
                && target.Objects.All(o => o is AbstractEntity e && aggregator.CrudWrappersService.SupportsEntityWrappers(e));

        protected override CommandResult InnerExecute(MultipleSelectionCommandTarget targets, IPresenter targetPresenter)
            => Safe.Function(() =>
                {
                    var crudWrappersService = ((IAggregatorPresenter)targetPresenter.TopLevelPresenter).CrudWrappersService;

                    var entities = targets.Objects.Cast<IServerEntity>();
                    // A set, so entities whose wrappers end up in the same folder contribute it
                    // once: two entities that both return folder F leave a single entry.
                    var wrappersFolders = new HashSet<ModelFolder>();
                    foreach (var entity in entities)
                    {
                        var wrappersFolder = crudWrappersService.CreateAllWrappers(entity);
                        wrappersFolders.Add(wrappersFolder);
                    }

                    return CreateCrudWrappersCommandResult(crudWrappersService, wrappersFolders);
                }).OnError(_ => null)
                    .ExecuteWithFullyVisibleErrorHandling(
                        Constants.Command_CreateSelectedEntityWrappers);
    }

    [Command(InteractionType.ContextMenu, DisplayName = CreateEntityActionWrapperText, Icon = "ServiceStudio.Framework/Images/Action.ico")]
    public sealed class CreateSingleCrudWrapperFromEntityAction : AutoRegistryCommand<CreateSingleCrudWrapperFromEntityAction, AbstractEntityAction> {

        protected override bool InnerAppliesTo(AbstractEntityAction entityAction, IPresenter targetPresenter)
            =>  targetPresenter.TopLevelPresenter is IAggregatorPresenter presenter
                && presenter.CrudWrappersService.SupportsEntityWrappers(entityAction);
        
        protected override CommandResult InnerExecute(AbstractEntityAction entityAction, IPresenter targetPresenter)
            => Safe.Function(() =>
                {
                    var crudWrappersService = ((IAggregatorPresenter)targetPresenter.TopLevelPresenter).CrudWrappersService;
                    // CreateWrapper also yields a ModelFolder, so its result is handled exactly
                    // like the folders from CreateAllWrappers.
                    var wrapper = crudWrappersService.CreateWrapper(entityAction);

                    return CreateCrudWrappersCommandResult(crudWrappersService, new HashSet<ModelFolder> { wrapper });
                })
                .OnError(_ => null)
                .ExecuteWithFullyVisibleErrorHandling(
                    Constants.Command_CreateOneEntityWrapper);
    }

    [Command(InteractionType.ContextMenu, DisplayName = CreateEntityActionsWrappersText, Icon = "ServiceStudio.Framework/Images/Action.ico")]
    public sealed class CreateMultipleCrudWrappersFromEntityActions : AutoRegistryCommand<CreateMultipleCrudWrappersFromEntityActions, MultipleSelectionCommandTarget> {

        protected override bool InnerAppliesTo(MultipleSelectionCommandTarget targets, IPresenter targetPresenter)
            =>  targetPresenter.TopLevelPresenter is IAggregatorPresenter aggregator
                && targets.Objects.All(o => o is AbstractEntityAction { } entityAction && aggregator.CrudWrappersService.SupportsEntityWrappers(entityAction));
                

        protected override CommandResult InnerExecute(MultipleSelectionCommandTarget targets, IPresenter targetPresenter)
            => Safe.Function(() =>
                {
                    var crudWrappersService = ((IAggregatorPresenter)targetPresenter.TopLevelPresenter).CrudWrappersService;
                    
                    // Cast is safe in the sense that InnerAppliesTo accepts a selection only when
                    // every object is an AbstractEntityAction.
                    var entityActions = targets.Objects.Cast<AbstractEntityAction>();
                    var wrappersFolders = new HashSet<ModelFolder>();
                    foreach (var entityAction in entityActions)
                    {
                        var wrapper = crudWrappersService.CreateWrapper(entityAction);
                        wrappersFolders.Add(wrapper);
                    }

                    return CreateCrudWrappersCommandResult(crudWrappersService, wrappersFolders);
                })
                .OnError(_ => null)
                .ExecuteWithFullyVisibleErrorHandling(
                    Constants.Command_CreateSelectedEntityActionWrappers);
    }

    /// <summary>
    /// Turns the folders produced by any of the four commands into the command result, navigating
    /// to them as a side effect; the set passed in is modified.
    /// </summary>
    static CommandResult CreateCrudWrappersCommandResult(ICrudWrappersService crudWrappersService, HashSet<ModelFolder> wrappersFolders) {
        // Creation may yield null folders; for results F, F, null the set holds {F, null}, and
        // after this removal only {F} remains.
        wrappersFolders.Remove(null);
        // Nothing was created, so there is nothing to navigate to or select.
        if (wrappersFolders.Count == 0) {
            return null;
        }
        crudWrappersService.NavigateAndShowAnimation(wrappersFolders);

        // Selects whichever folder the set enumerates first; HashSet does not promise insertion
        // order, so with several folders the chosen one is not fixed.
        return CommandResult.Select(wrappersFolders.First());
    }
}
