/*
 * Builds context-menu commands that add to an entity diagram any entity of its eSpace that the
 * diagram does not show yet. GetCommands gathers the eSpace's user-visible, non-meta entities in
 * sorted order and drops those already referenced by a DiagramEntity child of the diagram. It
 * wraps each remaining entity as a client or server show command. Both kinds inherit from
 * ShowEntity, which places a new DiagramEntity at the mouse position captured before the menu
 * opened and selects it. The subclasses only set the parent submenu name and icon.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BridaNia.RuntimeCommon;
using ServiceStudio.Commands;
using ServiceStudio.Common;
using ServiceStudio.Model;
using static ServiceStudio.Model.Flows;
using static ServiceStudio.Model.Nodes;
using ServiceStudio.Presenter;

namespace ServiceStudio.Commands
{
	/// <summary>
	/// The command provider for the Entity Diagram context menu
	/// </summary>
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification = "Is necessary since we are retrieving a relatively high number of commands")]
    public sealed class EntityDiagramCommandProvider : AutoRegistryCommandProvider<EntityDiagramCommandProvider>
    {
        public override bool AppliesTo(InteractionType interactionType)
        {
            // This is a flags test, so the provider also applies when ContextMenu is combined with
            // other interaction bits.
            return ((interactionType & InteractionType.ContextMenu) != 0);
        }

        protected override System.Collections.Generic.IEnumerable<ICommand> GetCommands(ICommandTarget target, IPresenter targetPresenter)
        {
            // Any other target type, or a diagram that is not an EntityDiagram, gets an empty
            // command list.
            if (!(target is NoSelectionCommandTarget theTarget))
                return Enumerable.Empty<ICommand>();

            if (!(theTarget.ObjectInEdition is EntityDiagram theEntityDiagram))
                return Enumerable.Empty<ICommand>();

            // Except keeps the sorted order of the first sequence. For example, with entities A, B
            // and C where the diagram already shows B, only commands for A and C are produced, in
            // that order.
            return GetAllEntities(theEntityDiagram).Except(from diagramEntity in theEntityDiagram.GetDirectChildrenOfType<DiagramEntity>() select diagramEntity.Entity).Select(entity =>
                entity.IsClientEntity ? (ICommand)new ShowClientEntity(entity) : new ShowServerEntity(entity)
            );


            IEnumerable<AbstractEntity> GetAllEntities(EntityDiagram entityDiagram)
            {
                // Ordering relies on AbstractEntity's own comparison, which decides the order of
                // the menu items.
                return from entity in entityDiagram.OwnerESpace.GetAllChildrenOfType<AbstractEntity>() where entity.IsUserVisible && !entity.IsMetaObject orderby entity select entity;
            }
        }

		/// <summary>
		/// The command to Show an Entity in the Entity Diagram
		/// </summary>
        public class ShowEntity : ParameterizedCommand<NoSelectionCommandTarget>
        {
            private readonly AbstractEntity entity;

            public ShowEntity(AbstractEntity entity)
            {
                this.entity = entity;
            }
            #region Applicability Rules

            /// <summary>
            /// Execution casts ObjectInEdition to EntityDiagram, so this check must hold before
            /// InnerExecute runs.
            /// </summary>
            protected override bool InnerAppliesTo(NoSelectionCommandTarget target)
            {
                return (target.ObjectInEdition is EntityDiagram);
            }

            #endregion

            protected override CommandResult InnerExecute(NoSelectionCommandTarget target, IPresenter targetPresenter)
            {
                // The cast holds because InnerAppliesTo admits only EntityDiagram targets.
                var diagramEntity = new DiagramEntity((EntityDiagram)target.ObjectInEdition, entity);
                // Gets the mouse position before opening the context menu and applies it to the new diagram entity
                Pair<int, int> position = ((IFrameworkFlowEditorPresenter)targetPresenter).GetMousePositionBeforeOpeningContextMenu().AndCheckNotNull();
                diagramEntity.X = position.First;
                diagramEntity.Y = position.Second;

                // The new diagram entity is returned so that it becomes the selection after the
                // command runs.
                return CommandResult.SelectNew(diagramEntity);
            }

            protected override string GetDisplayName(NoSelectionCommandTarget target, IPresenter targetPresenter)
            {
                // Underscores are doubled so the menu does not read them as access-key markers;
                // "Order_Item" displays as "Order__Item".
                return entity.DisplayName.Replace("_", "__");
            }

            protected override Icon GetIcon(NoSelectionCommandTarget target, IPresenter targetPresenter)
            {
                return entity.Icon;
            }
        }

        [Command(InteractionType.ContextMenu)]
        public sealed class ShowServerEntity : ShowEntity
        {
            /// <summary>
            /// One static icon is shared by every server command under the same parent submenu.
            /// </summary>
            private static Icon parentIcon = new Icon("ServiceStudio.Framework/Images/database.ico", true);

            protected override string GetParentDisplayName(NoSelectionCommandTarget target, IPresenter targetPresenter)
            {
                // The leading underscore marks S as the access key, and the label names the
                // database only when the owning eSpace is on the new runtime.
                return target.ObjectInEdition.OwnerESpace.IsNewRuntime ? "_Show Entity in Database" : "_Show Entity";
            }

            protected override Icon GetParentIcon(NoSelectionCommandTarget target, IPresenter targetPresenter)
            {
                return parentIcon;
            }

            public ShowServerEntity(AbstractEntity entity) : base(entity) { }
        }

        [Command(InteractionType.ContextMenu)]
        public sealed class ShowClientEntity : ShowEntity
        {
            private static Icon parentIcon = new Icon("ServiceStudio.Framework/Images/localstorage.ico", true);

            protected override string GetParentDisplayName(NoSelectionCommandTarget target, IPresenter targetPresenter)
            {
                // Here the underscore makes L the access key of the local-storage submenu.
                return "Show Entity in _Local Storage";
            }

            protected override Icon GetParentIcon(NoSelectionCommandTarget target, IPresenter targetPresenter)
            {
                return parentIcon;
            }

            public ShowClientEntity(AbstractEntity entity) : base(entity) { }
        }
    }
}
