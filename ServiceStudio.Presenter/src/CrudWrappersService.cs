/*
 * Generates server-action wrappers for the create, update, create-or-update and delete actions of
 * a server entity, placing them in a Logic folder named after the entity, and then shows the
 * result in the tree. The folder lookup is shared by the bulk and single-wrapper paths, so
 * repeated calls reuse an existing folder with that name. Errors from generation are reported
 * visibly, and the single-wrapper overloads return null values instead. After creation, callers
 * can pass the folders to the navigation method, which switches to the backend tab, refreshes the
 * tree, animates each folder and expands its node.
 */
using ServiceStudio.Commands;
using ServiceStudio.CrashAPI;
using ServiceStudio.Model;
using ServiceStudio.Presenter;
using ServiceStudio.Presenter.CrudWrappers;
using ServiceStudio.Presenter.CrudWrappers.Generators;
using ServiceStudio.View;
using BridaNia.Internal.Db;
using BridaNia.Model;
using BridaNia.Model.Data;
using BridaNia.Model.Enumerations;
using BridaNia.Model.Logic;
using BridaNia.RuntimeCommon;
using System.Linq;
using IFolder = BridaNia.Model.IFolder;

internal class CrudWrappersService: ICrudWrappersService
{
    private readonly IAggregatorPresenter _topLevelPresenter;
    public CrudWrappersService(IAggregatorPresenter topLevelPresenter)
    {
        _topLevelPresenter = topLevelPresenter;
    }

    /// <summary>
    /// An action qualifies only when its kind maps to a wrapper kind and its parent entity passes
    /// the entity check below.
    /// </summary>
    public bool SupportsEntityWrappers(AbstractEntityAction entityAction) => GetWrapperKind(entityAction) is { } && entityAction.Parent is { } parent && SupportsEntityWrappers(parent);

    public bool SupportsEntityWrappers(AbstractEntity entity)
    {
        // The entity must be a server entity with an identifier attribute, and it must not come
        // from a library or be static or client-side.
        return entity is IServerEntity { IdentifierAttribute: not null } &&
               !entity.IsFromLibrary &&
               !entity.IsStaticEntity &&
               !entity.IsClientEntity;
    }

    public ModelFolder CreateAllWrappers(IServerEntity entity)
    {
        IESpace eSpace = entity.GetESpace();
        string entityName = entity.Name;
        
        IFolder folder = GetOrCreateCrudWrappersFolder(eSpace, entityName);

        // The four generators run in sequence inside one guarded lambda, so an exception stops the
        // remaining ones. The folder is still returned afterwards.
        Safe.Action(() =>
            {
                new CreateWrapperGenerator(eSpace, entity, folder).GenerateWrapper();
                new CreateOrUpdateWrapperGenerator(eSpace, entity, folder).GenerateWrapper();
                new UpdateWrapperGenerator(eSpace, entity, folder).GenerateWrapper();
                new DeleteWrapperGenerator(eSpace, entity, folder).GenerateWrapper();
            })
            .ExecuteWithFullyVisibleErrorHandling(StudioResources.CrudEntityWrappersMainError);                

        return folder as ModelFolder;
    }

    public ModelFolder CreateWrapper(AbstractEntityAction entityAction)
    {
        // The parent entity and wrapper kind are resolved inside the guarded function, so failures
        // there use the same visible error handling as generation.
        var function = Safe.Function(() =>
        {
            var entity = entityAction.Parent as IServerEntity;
            DebugExtensions.MustBeSet(entity, $"{entityAction.Name} parent not set");

            var wrapperKind = GetWrapperKind(entityAction);
            // The kind's runtime type is used only in the message when no wrapper kind matches.
            var type = entityAction?.AbstractEntityActionKind?.GetType();
            DebugExtensions.MustBeSet(wrapperKind, $"Entity action {type} not supported");

            return CreateWrapper(entity, wrapperKind.Value).Item1;
        });

        // Only the folder from the tuple is returned, and it is null on error.
        return function.OnError(ex => null)
                      .ExecuteWithFullyVisibleErrorHandling(StudioResources.CrudEntityWrappersMainError);
    }

    public (ModelFolder, IServerAction) CreateWrapper(IServerEntity entity, CrudWrapperKind wrapperKind)
    {
        var function = Safe.Function(() =>
        {
            // The eSpace comes from the top-level presenter here, while the bulk path uses the
            // entity's own eSpace.
            var eSpace = _topLevelPresenter.OwnerESpace;
            DebugExtensions.MustBeSet(eSpace, "OwnerESpace not set");
            IFolder folder = GetOrCreateCrudWrappersFolder(eSpace, entity.Name);

            // An unmatched kind yields a null action, but the folder has already been found or
            // created by then.
            IServerAction serverAction = wrapperKind switch
            {
                CrudWrapperKind.Create => new CreateWrapperGenerator(eSpace, entity, folder).GenerateWrapper(),
                CrudWrapperKind.Update => new UpdateWrapperGenerator(eSpace, entity, folder).GenerateWrapper(),
                CrudWrapperKind.CreateOrUpdate => new CreateOrUpdateWrapperGenerator(eSpace, entity, folder).GenerateWrapper(),
                CrudWrapperKind.Delete => new DeleteWrapperGenerator(eSpace, entity, folder).GenerateWrapper(),
                _ => null
            };

            return (folder as ModelFolder, serverAction);
        });
        return function.OnError(ex => (null, null))
                       .ExecuteWithFullyVisibleErrorHandling(StudioResources.CrudEntityActionsMainError);
    }

    public void NavigateAndShowAnimation(System.Collections.Generic.IEnumerable<ModelFolder> folders)
    {
        _topLevelPresenter.SelectESpaceTreePresenter(Constants.BackendTab);

        // The presenter is captured before the context switch, and the callback uses this
        // reference to start the animations.
        IPresenterWithAnimation animationPresenter = _topLevelPresenter.ExecutionContextState.SpaceTreePresenter;

        _topLevelPresenter.ExecuteInContext(
            () =>
            {

                var eSpaceTree = _topLevelPresenter.ExecutionContextState.SpaceTreePresenter;

                // The tree is refreshed before the folders are animated and looked up as nodes.
                eSpaceTree.RefreshView();

                folders.Apply(folder => animationPresenter.StartStarsAnimation(folder));

                IESpaceTreePresenter eSpacePresenter = _topLevelPresenter.ExecutionContextState.SpaceTreePresenter;

                Safe.Action(() =>
                {
                    foreach (var folder in folders)
                    {
                        // Folders without a node are skipped. Any failure while expanding is
                        // logged silently and does not stop the animations already started.
                        TreeViewNode<AbstractObject> node = eSpacePresenter.GetNode(folder, false);

                        if (node != null)
                        {
                            eSpacePresenter.ExpandNode(node, false);
                        }
                    }
                }).ExecuteWithSilentErrorHandling("Unable to expand the wrapper folders");
            }, executeSynchronously: true, executeWhenTopLevelIsIdle: false
        );    
    }

    /// <summary>
    /// Any other action kind maps to null, which makes SupportsEntityWrappers false for that
    /// action.
    /// </summary>
    public CrudWrapperKind? GetWrapperKind(AbstractEntityAction entityAction) => entityAction.AbstractEntityActionKind switch 
    {
        EntityActions.CreateEntity.Kind _ => CrudWrapperKind.Create,
        EntityActions.UpdateEntity.Kind _ => CrudWrapperKind.Update,
        EntityActions.CreateOrUpdateEntity.Kind _ => CrudWrapperKind.CreateOrUpdate,
        EntityActions.DeleteEntity.Kind _ => CrudWrapperKind.Delete,
        _ => null,
    };

    private static IFolder GetOrCreateCrudWrappersFolder(IESpace eSpace, string entityName)
    {
        // Only folders directly under Logic with exactly the entity's name match. If the lookup
        // throws, for example when more than one folder matches, the error is swallowed and a new
        // folder is created.
        var existingFolder = Safe.Function<IFolder>(() => 
                eSpace.Folders.SingleOrDefault(folder => folder.ParentFolder == ESpaceTreeFolder.LOGIC && folder.Name == entityName)
            )
            .OnError(_ => null)
            .ExecuteWithSilentErrorHandling(StudioResources.CrudEntityActionsMainError);

        if (existingFolder != null)
        {
            return existingFolder;
        }

        var newFolder = eSpace.CreateFolder(ESpaceTreeFolder.LOGIC, entityName);
        newFolder.Description = StudioResources.CrudWrapperFolderDescription;
        return newFolder;
    }
}
