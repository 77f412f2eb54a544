/*
 * Lets the user create a client entity by picking an existing entity from the eSpace and cloning
 * it. Four commands share one path: PickAndCloneEntity shows the entity picker and, when an entity
 * is picked, CloneEntity clones it through ObjectCloner. The commands differ only in where they
 * are offered and in which folder, if any, the result is placed. Each can execute only when
 * GetCopyableEntities finds at least one qualifying entity. A registered attribute selector passes
 * attribute choice to a dialog.
 */
using System.Collections.Generic;
using System.Linq;
using BridaNia.RuntimeCommon;
using ServiceStudio.Clone;
using ServiceStudio.Commands;
using ServiceStudio.Framework.DependencyInjection;
using ServiceStudio.Framework.DependencyInjection.KnownServices;
using ServiceStudio.Import;
using ServiceStudio.Model;
namespace ServiceStudio.Presenter.Commands
{
    public static class ClientEntityCommands
    {
        /// <summary>
        /// Registered as the IClientEntityCreationAttrSelector implementation. It makes no choice
        /// itself and returns whatever the attribute selection dialog produces, with the paste flag
        /// passed through.
        /// </summary>
        public sealed class ClientEntityCreationAttrSelector  : AutoRegistryDependency.Of<IClientEntityCreationAttrSelector, ClientEntityCreationAttrSelector>, IClientEntityCreationAttrSelector
        {
            public IDictionary<string, ICollection<string>> PickAttributesToKeep(IEnumerable<AbstractEntity> entities, IPresenter targetPresenter, bool isPasteOperation)
            {
                IAggregatorPresenter aggregator = targetPresenter.Aggregator();

                return global::ClientEntityDialogHelper.ShowAttributeSelectionDialog(entities, isPasteOperation, aggregator);
            }
        }

        private static Entity PickAndCloneEntity(IPresenter presenter)
        {
            AbstractEntity pickedEntity = EntityPickerProvider.PickEntity((IAggregatorPresenter)presenter.Aggregator, global::ServiceStudio.Commands.CrudCommands.ScaffoldType.CreateClientEntityFromServerEntity);
            // A null pick yields null, which every command turns into a null result.
            if (pickedEntity != null)
            {
                return CloneEntity(pickedEntity, presenter);
            }
            return null;
        }

        internal static IEnumerable<AbstractEntity> GetCopyableEntities(ESpace eSpace, IPresenter presenter)
        {
            // Scans every AbstractEntity under the eSpace; an entity qualifies only if it is
            // user-visible and allows copying to a client entity.
            return eSpace.GetAllChildrenOfType<AbstractEntity>().Where((AbstractEntity entity) => entity.IsUserVisible && entity.AllowToCopyToClientEntity);
        }

        private static Entity CloneEntity(AbstractEntity entity, IPresenter presenter)
        {
            // The clone is imported into a new folder object created in the source entity's own
            // eSpace, with no collection metadata and no additional import data.
            AbstractObjectFolder importTarget = new AbstractObjectFolder(global::StringResources.LookupString(235747), Enumerable.Empty<CollectionMetadata>(), entity.OwnerESpace);
            // The direct cast throws InvalidCastException if the cloned object is not an Entity.
            return (Entity)ObjectCloner.CloneObject(entity, importTarget, null, Enumerable.Empty<Pair<BridaNia.ObjectKeys.ObjectKey, IImportAdditionalData>>(), presenter);
        }

        [Command(InteractionType.ESpaceTreeContextMenu, Icon = "ServiceStudio.Framework/Images/ClientEntity.ico", DisplayName = "Add Entity from Database...")]
        public sealed class AddClientEntityFromServerEntity : AutoRegistryCommand<AddClientEntityFromServerEntity, IFolder>
        {
            protected override bool InnerAppliesTo(IFolder target)
            {
                // Shown only on a folder whose name equals the looked-up string, and only when
                // entities are allowed in the eSpace's runtime kind.
                return Entity.Kind.Instance.IsAllowedInRuntimeKind(target.OwnerESpace) && target.Name == global::StringResources.LookupString(235773);
            }

            protected override bool InnerCanExecute(IFolder target, IPresenter targetPresenter)
            {
                return HasCopyableEntities(target.OwnerESpace, targetPresenter);
            }

            protected override CommandResult InnerExecute(IFolder target, IPresenter targetPresenter)
            {
                Entity entity = ClientEntityCommands.PickAndCloneEntity(targetPresenter);
                if (entity != null)
                {
                    // The new entity is left without a folder, unlike the model-folder variant,
                    // which files it under the target.
                    entity.Folder = null;
                    return CommandResult.Select(entity);
                }
                return null;
            }

            internal static bool HasCopyableEntities(ESpace eSpace, IPresenter presenter)
            {
                // True when at least one copyable entity exists; the diagram and entities-folder
                // commands reuse this copy of the check.
                return !GetCopyableEntities(eSpace, presenter).IsEmpty();
            }
        }

        [Command(InteractionType.ESpaceTreeContextMenu, Icon = "ServiceStudio.Framework/Images/ClientEntity.ico", DisplayName = "Add Entity from Database...")]
        public sealed class AddClientEntityFromServerEntityFromModelFolder : AutoRegistryCommand<AddClientEntityFromServerEntityFromModelFolder, ModelFolder>
        {
            protected override bool InnerAppliesTo(ModelFolder target)
            {
                // Matches the tree folder by its Entities kind rather than by name.
                return Entity.Kind.Instance.IsAllowedInRuntimeKind(target.OwnerESpace) && target.ESpaceTreeFolder == BridaNia.Model.Implementation.Enumerations.ESpaceTreeFolder.Entities;
            }

            protected override bool InnerCanExecute(ModelFolder target, IPresenter targetPresenter)
            {
                return HasCopyableEntities(target.OwnerESpace, targetPresenter);
            }

            protected override CommandResult InnerExecute(ModelFolder target, IPresenter targetPresenter)
            {
                Entity entity = ClientEntityCommands.PickAndCloneEntity(targetPresenter);
                if (entity != null)
                {
                    // Files the clone under the folder the command was invoked on.
                    entity.Folder = target;
                    return CommandResult.Select(entity);
                }
                return null;
            }

            internal static bool HasCopyableEntities(ESpace eSpace, IPresenter presenter)
            {
                return !GetCopyableEntities(eSpace, presenter).IsEmpty();
            }
        }

        [Command(InteractionType.ESpaceTreeContextMenu, "Add Entity to Local Storage from DB...", "ServiceStudio.Framework/Images/ClientEntity.ico")]
        public class AddClientEntityFromServerEntityFromEntityDiagram : global::ServiceStudio.Commands.EntityDiagramCommands.AbstractAddEntityFromEntityDiagram<AddClientEntityFromServerEntityFromEntityDiagram>
        {
            protected override bool InnerAppliesTo(NoSelectionCommandTarget target, IPresenter targetPresenter)
            {
                // Adds a runtime-kind check on the eSpace being edited to the base class's
                // applicability rule.
                return base.InnerAppliesTo(target) && Entity.Kind.Instance.IsAllowedInRuntimeKind(target.ObjectInEdition.OwnerESpace);
            }

            protected override bool InnerCanExecute(NoSelectionCommandTarget target, IPresenter targetPresenter)
            {
                return ClientEntityCommands.AddClientEntityFromServerEntity.HasCopyableEntities(target.ObjectInEdition.OwnerESpace, targetPresenter);
            }

            protected override Entity CreateEntity(ESpace eSpace, IPresenter targetPresenter)
            {
                // The base class calls this to get the entity to add; a null return comes from the
                // picker returning nothing.
                return ClientEntityCommands.PickAndCloneEntity(targetPresenter);
            }
        }

        [Command(InteractionType.ESpaceTreeContextMenu, "Add Entity to Local Storage from DB...", "ServiceStudio.Framework/Images/ClientEntity.ico")]
        public sealed class AddClientEntityFromServerEntityFromEntitiesFolder : AutoRegistryCommand<AddClientEntityFromServerEntityFromEntitiesFolder, IFolder>
        {
            protected override bool InnerAppliesTo(IFolder target, IPresenter targetPresenter)
            {
                // Same shape as the first IFolder command, but matched against a different
                // looked-up folder name.
                return Entity.Kind.Instance.IsAllowedInRuntimeKind(target.OwnerESpace) && target.Name == global::StringResources.LookupString(236303);
            }

            protected override bool InnerCanExecute(IFolder target, IPresenter targetPresenter)
            {
                return ClientEntityCommands.AddClientEntityFromServerEntity.HasCopyableEntities(target.OwnerESpace, targetPresenter);
            }

            protected override CommandResult InnerExecute(IFolder target, IPresenter targetPresenter)
            {
                Entity entity = ClientEntityCommands.PickAndCloneEntity(targetPresenter);
                if (entity != null)
                {
                    // The folder is not changed here, so the entity keeps whatever folder the
                    // clone received.
                    return CommandResult.Select(entity);
                }
                return null;
            }
        }
    }
}
