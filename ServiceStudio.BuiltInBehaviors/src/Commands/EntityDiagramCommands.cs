/*
 * Context-menu commands for an entity diagram editor, each registered through AutoRegistryCommand
 * and attached to either a DiagramEntity node or the empty diagram surface
 * (NoSelectionCommandTarget). The two "show" commands work out which entities are linked to a node
 * through identifier-typed attributes but not yet drawn on the same diagram, and both pass them to
 * CreateDiagramEntities, which adds nodes arranged around the source. The add commands share
 * AbstractAddEntityFromEntityDiagram, where each subclass supplies only CreateEntity and the base
 * places the new node at the mouse position captured before the menu opened. The remaining node
 * commands forward to the matching EntityCommands using the node's underlying Entity.
 */
using System.Collections.Generic;
using System.Linq;
using ServiceStudio.EditData;
using ServiceStudio.Model;
using static ServiceStudio.Model.Flows;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Nodes;
using BridaNia.RuntimeCommon;
using ServiceStudio.Presenter;
using BridaNia.ServiceStudio.ShortcutKeys;

namespace ServiceStudio.Commands
{
    public static class EntityDiagramCommands
    {
        [Command(InteractionType.ContextMenu, Icon = "ServiceStudio.Framework/Images/EntityRefAttribute.ico")]
        public class ShowReferedEntities : AutoRegistryCommand<ShowReferedEntities, DiagramEntity>
        {
            protected override string GetDisplayName(DiagramEntity target, IPresenter targetPresenter)
            {
                var referedEntities = GetNotShownReferedEntities(target).Count();
                // Underscores in the entity name are doubled because other menu labels here use a
                // single '_' as an access-key marker, so 'Order_Line' shows as 'Order__Line'. The
                // count suffix is left out when nothing is missing, so three hidden entities give
                // "Show all entities referenced by 'Order' (3)".
                return "Show all entities referenced by '" + target.DisplayName.Replace("_", "__") + "'" + (referedEntities == 0 ? string.Empty : " (" + referedEntities + ")");
            }

            private IEnumerable<AbstractEntity> GetNotShownReferedEntities(DiagramEntity diagramEntity)
            {
                // Keeps only attributes whose type is an EntityIdentifierType, takes that
                // identifier's Parent as the referenced entity and drops entities that are not
                // user-visible. The hash set collapses duplicates, so an entity referenced by two
                // attributes is counted and added once.
                var shownEntities = diagramEntity.Entity.EntityAttributes.Select(attribute => new { attribute, entityIdentifierType = attribute.Type as EntityIdentifierType}).Where(a => a.entityIdentifierType != null).Select(a => new { a.attribute, referedEntity =  a.entityIdentifierType.Parent }).Where(a => a.referedEntity.IsUserVisible).Select(a => a.referedEntity).LegacyToHashSet();
                // Removes every entity that already has a DiagramEntity as a direct child of this
                // node's diagram, so only entities not yet drawn remain. The IObject cast is what
                // gives access to AsAbstractObject for the child lookup.
                shownEntities.ExceptWith(((IObject)diagramEntity.Parent).AsAbstractObject.GetDirectChildrenOfType<DiagramEntity>().Select(de => de.Entity));
                return shownEntities;
            }

            protected override bool InnerCanExecute(DiagramEntity target)
            {
                // The set is rebuilt on every call, so the enabled state, the label count and the
                // execution each reflect the diagram as it is at that moment.
                return GetNotShownReferedEntities(target).Any();
            }

            protected override CommandResult InnerExecute(DiagramEntity target)
            {
                return CreateDiagramEntities(target, GetNotShownReferedEntities(target));
            }
        }

        [Command(InteractionType.ContextMenu, Icon = "ServiceStudio.Framework/Images/EntityRefAttribute.ico")]
        public class ShowReferingEntities : AutoRegistryCommand<ShowReferingEntities, DiagramEntity>
        {
            protected override string GetDisplayName(DiagramEntity target, IPresenter targetPresenter)
            {
                var referingEntities = GetNotShownReferingEntities(target).Count();
                return "Show all entities that refer '" + target.DisplayName.Replace("_", "__") + "'" + (referingEntities == 0 ? string.Empty : " (" + referingEntities + ")");
            }

            private IEnumerable<AbstractEntity> GetNotShownReferingEntities(DiagramEntity diagramEntity)
            {
                // An entity with no identifier type cannot be the target of a reference attribute,
                // so the empty result disables the command and removes the count from its label.
                if (diagramEntity.Entity.IdentifierType == null)
                {
                    return Enumerable.Empty<AbstractEntity>();
                }

                // Works in the opposite direction from the referenced-entities query: it collects
                // attributes whose type refers to this entity's identifier and takes each
                // attribute's owning entity. The hash set keeps an entity with several such
                // attributes from appearing more than once.
                var shownEntities = diagramEntity.Entity.IdentifierType.ReferersOfType<AbstractEntityAttribute>().Select(attribute => new { attribute, entity =  attribute.GetParent()}).Where(a => a.entity.IsUserVisible).Select(a => a.entity).LegacyToHashSet();
                // Entities that already have a node on the same diagram are removed, as in the
                // referenced-entities query.
                shownEntities.ExceptWith(((IObject)diagramEntity.Parent).AsAbstractObject.GetDirectChildrenOfType<DiagramEntity>().Select(de => de.Entity));
                return shownEntities;
            }

            protected override bool InnerCanExecute(DiagramEntity target)
            {
                return GetNotShownReferingEntities(target).Any();
            }

            protected override CommandResult InnerExecute(DiagramEntity target)
            {
                return CreateDiagramEntities(target, GetNotShownReferingEntities(target));
            }
        }


        /// <summary>
        /// Shared by both "show" commands. The casts assume the source node's parent is an
        /// EntityDiagram. The command returns a selection of the source node, not of the new nodes,
        /// so the focus stays on the entity the user right-clicked.
        /// </summary>
        private static CommandResult CreateDiagramEntities(DiagramEntity source, IEnumerable<AbstractEntity> entities)
        {
            var diagram = (EntityDiagram)source.Parent;
            var nodes = new List<AbstractNode>();

            foreach (var entity in entities)
            {
                // Each new node starts at the source's coordinates. The arrangement call below
                // then repositions the whole batch around the source.
                var nodeEntity = new DiagramEntity(diagram, entity) { X = source.X, Y = source.Y };
                nodes.Add(nodeEntity);
            }

            FlowArrange.ArrangeNodesInFlowAroundSource(source, nodes);
            return CommandResult.Select(source);
        }

        [Command(InteractionType.ContextMenu, "Insert _Comment", "ServiceStudio.Framework/Images/Comment.ico")]
        public class AddComment : AutoRegistryCommand<AddComment, NoSelectionCommandTarget>
        {
            protected override bool InnerAppliesTo(NoSelectionCommandTarget target)
            {
                // Offered only when the editor currently shows an entity diagram, not for other
                // flow editors that share NoSelectionCommandTarget.
                return target.ObjectInEdition is EntityDiagram;
            }

            protected override CommandResult InnerExecute(NoSelectionCommandTarget target, IPresenter targetPresenter)
            {
                var diagram = (EntityDiagram)target.ObjectInEdition;
                
                var comment = new Comment(diagram);
                // The comment is placed where the context menu was opened. This path requires a
                // captured position, unlike AddEntityFromEntityDiagram.InnerExecute, which handles
                // a missing one.
                var mousePosition = ((IFrameworkFlowEditorPresenter)targetPresenter).GetMousePositionBeforeOpeningContextMenu().AndCheckNotNull();
                comment.X = mousePosition.First;
                comment.Y = mousePosition.Second;
                return CommandResult.SelectNew(comment);
            }
        }

        [Command(InteractionType.ContextMenu, "_Add Entity", "ServiceStudio.Framework/Images/Entity.ico")]
        public abstract class AbstractAddEntityFromEntityDiagram<ConcreteCommandType> : AutoRegistryCommand<ConcreteCommandType, NoSelectionCommandTarget> where ConcreteCommandType : AutoRegistryCommand<ConcreteCommandType, NoSelectionCommandTarget>, new()
        {
            protected override bool InnerAppliesTo(NoSelectionCommandTarget target)
            {
                // Besides requiring an entity diagram, the Entity kind must be allowed in the
                // runtime kind of the eSpace that owns the diagram.
                return target.ObjectInEdition is EntityDiagram && Entity.Kind.Instance.IsAllowedInRuntimeKind(target.ObjectInEdition.OwnerESpace);
            }

            protected override CommandResult InnerExecute(NoSelectionCommandTarget target, IPresenter targetPresenter)
            {
                var mousePosition = ((IFrameworkFlowEditorPresenter)targetPresenter).GetMousePositionBeforeOpeningContextMenu().AndCheckNotNull();
                var diagram = (EntityDiagram)target.ObjectInEdition;
                var entity = CreateEntity(diagram.OwnerESpace, targetPresenter);

                // A null entity from CreateEntity ends the command with a null result, and no
                // diagram node is created.
                if (entity == null)
                {
                    return null;
                }

                var entityDiagram = new DiagramEntity(diagram, entity);
                entityDiagram.X = mousePosition.First;
                entityDiagram.Y = mousePosition.Second;

                // Selects the new entity itself rather than its DiagramEntity node.
                return CommandResult.SelectNew(entity);
            }

            protected abstract Entity CreateEntity(ESpace eSpace, IPresenter targetPresenter);
        }

        [Command(InteractionType.ContextMenu, "_Add Entity", "ServiceStudio.Framework/Images/Entity.ico", ShortcutKey = ShortcutKey.InsertEntity)]
        public class AddEntityFromEntityDiagram : AbstractAddEntityFromEntityDiagram<AddEntityFromEntityDiagram>
        {
            protected override string GetDisplayName(NoSelectionCommandTarget target, IPresenter targetPresenter)
            {
                // For a new-runtime eSpace the label names the database as the destination.
                // Otherwise the label falls back to the base label.
                if (((EntityDiagram)target.ObjectInEdition).OwnerESpace.IsNewRuntime)
                {
                    return "_Add Entity to Database";
                }

                return base.GetDisplayName(target, targetPresenter);
            }

            protected override Entity CreateEntity(ESpace eSpace, IPresenter targetPresenter)
            {
                // Passes false where AddClientEntityFromEntityDiagram passes true to the same
                // factory. That flag is the only difference between the two creation paths.
                return NewESpaceChildCommands.AddEntity.CreateEntity(eSpace, false);
            }

            protected override CommandResult InnerExecute(NoSelectionCommandTarget target, IPresenter targetPresenter)
            {
                var mousePosition = ((IFrameworkFlowEditorPresenter)targetPresenter).GetMousePositionBeforeOpeningContextMenu();
                var diagram = (EntityDiagram)target.ObjectInEdition;
                var entity = CreateEntity(diagram.OwnerESpace, targetPresenter);

                if (entity == null)
                {
                    return null;
                }

                var entityNode = new DiagramEntity(diagram, entity);
                // When no position was captured, the node is placed by ArrangeNodesInFlow within
                // the diagram instead of at the pointer.
                if (mousePosition != null)
                {
                    entityNode.X = mousePosition.First;
                    entityNode.Y = mousePosition.Second;
                }
                else
                {
                    FlowArrange.ArrangeNodesInFlow(diagram, entityNode.ToEnumerable());
                }

                return CommandResult.SelectNew(entity);
            }
        }

        [Command(InteractionType.ContextMenu, "Add Static Entity", "ServiceStudio.Framework/Images/StaticEntity.ico")]
        public class AddStaticEntityFromEntityDiagram : AbstractAddEntityFromEntityDiagram<AddStaticEntityFromEntityDiagram>
        {
            protected override string GetDisplayName(NoSelectionCommandTarget target, IPresenter targetPresenter)
            {
                if (((EntityDiagram)target.ObjectInEdition).OwnerESpace.IsNewRuntime)
                {
                    return "_Add Static Entity to Database";
                }

                return base.GetDisplayName(target, targetPresenter);
            }

            protected override Entity CreateEntity(ESpace eSpace, IPresenter targetPresenter)
            {
                return NewESpaceChildCommands.AddStaticEntity.CreateEntity(eSpace);
            }
        }

        [Command(InteractionType.ContextMenu, "Add Entity to Local Storage", "ServiceStudio.Framework/Images/ClientEntity.ico")]
        public class AddClientEntityFromEntityDiagram : AbstractAddEntityFromEntityDiagram<AddClientEntityFromEntityDiagram>
        {
            protected override bool InnerAppliesTo(NoSelectionCommandTarget target)
            {
                // Adds a further condition to the base check, so this entry appears only for
                // mobile eSpaces.
                return base.InnerAppliesTo(target) && target.ObjectInEdition.OwnerESpace.IsMobileEspace;
            }

            protected override Entity CreateEntity(ESpace eSpace, IPresenter targetPresenter)
            {
                return NewESpaceChildCommands.AddEntity.CreateEntity(eSpace, true);
            }
        }

        [Command(InteractionType.ContextMenu, "Create List Screen", "ServiceStudio.Framework/Images/ListScreen.ico")]
        public sealed class CreateListScreen : AutoRegistryCommand<CreateListScreen, DiagramEntity>
        {
            protected override bool InnerAppliesTo(DiagramEntity target, IPresenter targetPresenter)
            {
                return EntityCommands.CreateListScreen.Instance.AppliesTo(target.Entity, targetPresenter);
            }

            protected override bool InnerCanExecute(DiagramEntity target, IPresenter targetPresenter)
            {
                return EntityCommands.CreateListScreen.Instance.CanExecute(target.Entity, targetPresenter);
            }

            protected override CommandResult InnerExecute(DiagramEntity target, IPresenter targetPresenter)
            {
                return EntityCommands.CreateListScreen.Instance.Execute(target.Entity, targetPresenter);
            }
        }

        [Command(InteractionType.ContextMenu, "Create Detail Screen", "ServiceStudio.Framework/Images/ListScreen.ico")]
        public sealed class CreateEditScreen : AutoRegistryCommand<CreateEditScreen, DiagramEntity>
        {
            protected override bool InnerAppliesTo(DiagramEntity target, IPresenter targetPresenter)
            {
                return EntityCommands.CreateEditScreen.Instance.AppliesTo(target.Entity, targetPresenter);
            }

            protected override bool InnerCanExecute(DiagramEntity target, IPresenter targetPresenter)
            {
                return EntityCommands.CreateEditScreen.Instance.CanExecute(target.Entity, targetPresenter);
            }

            protected override CommandResult InnerExecute(DiagramEntity target, IPresenter targetPresenter)
            {
                return EntityCommands.CreateEditScreen.Instance.Execute(target.Entity, targetPresenter);
            }
        }

        [Command(InteractionType.ContextMenu, "Edit Entity", "ServiceStudio.Framework/Images/EditEntity.ico")]
        public sealed class EditEntity : AutoRegistryCommand<EditEntity, DiagramEntity>
        {
            /// <summary>
            /// No AppliesTo or CanExecute override, so the command opens the underlying entity's
            /// editor for any diagram node.
            /// </summary>
            protected override CommandResult InnerExecute(DiagramEntity target, IPresenter targetPresenter)
            {
                return CommandResult.Open(target.Entity);
            }
        }

        [Command(InteractionType.ContextMenu, "View Data", "ServiceStudio.Framework/Images/DataSet.ico")]
        public sealed class ViewEntityData : AutoRegistryCommand<ViewEntityData, DiagramEntity>
        {
            /// <summary>
            /// Visibility follows the entity-level ViewEntityData command. Execution is forwarded
            /// to it as well.
            /// </summary>
            protected override bool InnerAppliesTo(DiagramEntity target, IPresenter targetPresenter)
            {
                return EntityCommands.ViewEntityData.Instance.AppliesTo(target.Entity, targetPresenter);
            }

            protected override CommandResult InnerExecute(DiagramEntity target, IPresenter targetPresenter)
            {
                return EntityCommands.ViewEntityData.Instance.Execute(target.Entity, targetPresenter);
            }

            protected override string GetDisplayName(DiagramEntity target, IPresenter targetPresenter)
            {
                // The label becomes "View or Edit Data" only when a presenter is given, editing is
                // available at its top-level presenter and the entity allows editing. A null
                // presenter always yields "View Data".
                return (targetPresenter != null && DataSetEditDataUtils.IsEditDataAvailable(targetPresenter.TopLevelPresenter) && DataSetEditDataUtils.IsEditDataAvailableForEntity(target.Entity)) ? "View or Edit Data" : "View Data";
            }
        }
    }
}
