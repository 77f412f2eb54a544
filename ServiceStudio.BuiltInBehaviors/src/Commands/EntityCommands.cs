/*
 * Defines the entity context-menu commands: converting entities between static and regular, adding
 * attributes and static records, scaffolding list and detail screens, opening editors and data
 * views, building entity diagrams and generating sync actions for client entities. Each command
 * class pairs an applicability check with an execute step that returns a CommandResult saying what
 * to open or select, or null when nothing should open. The diagram commands share
 * AddEntitiesToEntityDiagram for a grid layout. The two sync commands share a base class whose
 * applicability rules the read/write variant narrows further.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using BridaNia.Internal.Db;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using BridaNia.ServiceStudio.ShortcutKeys;
using ServiceStudio.BuiltInBehaviors;
using static ServiceStudio.BuiltInBehaviors.Commands.NewRuntime.ClientEntitySyncCommands;
using ServiceStudio.Common;
using ServiceStudio.EditData;
using ServiceStudio.Framework;
using ServiceStudio.Framework.Messages;
using ServiceStudio.Model;
using static ServiceStudio.Model.BasicTypes;
using static ServiceStudio.Model.EntityActions;
using static ServiceStudio.Model.Flows;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.NRFlows;
using static ServiceStudio.Model.Nodes;
using ServiceStudio.Presenter;
using ServiceStudio.UserSettings;
using Flow = ServiceStudio.Model.Flows.WebFlow;
using ShortcutKey = BridaNia.ServiceStudio.ShortcutKeys.ShortcutKey;
using Text = ServiceStudio.Model.BasicTypes.Text;
using AbstractUserAction = ServiceStudio.Model.Flows.AbstractUserAction;
using Encoding = System.Text.Encoding;

namespace ServiceStudio.Commands {

	public static class EntityCommands {
		/// <summary>
		/// The diagram's owner eSpace is taken from the first entity, so an empty sequence makes
		/// First throw InvalidOperationException before any diagram is created.
		/// </summary>
		static EntityDiagram CreateEntityDiagramWithEntities(IEnumerable<AbstractEntity> entities) {
			EntityDiagram diagram = new EntityDiagram(entities.First().OwnerESpace, null);
			AddEntitiesToEntityDiagram(diagram, entities, 1000, 1000);
			return diagram;
		}

		/// <summary>
		/// Lays entities out in rows of five, 3000 units apart horizontally. A row's height is its
		/// largest attribute count times 300. For example, with the defaults and six entities whose
		/// first row peaks at 4 attributes, the sixth lands at X=1000, Y=1000+4*300=2200.
		/// </summary>
		public static IEnumerable<DiagramEntity> AddEntitiesToEntityDiagram(EntityDiagram entityDiagram, IEnumerable<AbstractEntity> entities, int startX = 1000, int startY = 1000) {
			const int maxEntitiesPerRow = 5;
			const int entityWidth = 3000;
			const int entityHeight = 300;

			var createdEntities = new List<DiagramEntity>();

			int lastHeight = 0;
			int entityColumn = 0;
			foreach (AbstractEntity entity in entities) {
				DiagramEntity diagramEntity = new DiagramEntity(entityDiagram, entity);
				// Tracks the tallest entity of the current row, measured in attributes, so the
				// next row clears it.
				if (lastHeight < entity.EntityAttributes.Count()) {
					lastHeight = entity.EntityAttributes.Count();
				}

				// Only X depends on the column; every entity in a row shares the current startY.
				diagramEntity.X = (entityColumn * entityWidth) + startX;
				diagramEntity.Y = startY;

				entityColumn++;
				// A full row advances startY and resets the row's height and column, so the next
				// entity starts a new row at startX.
				if(entityColumn == maxEntitiesPerRow) {
					startY += lastHeight * entityHeight;
					lastHeight = 0;
					entityColumn = 0;
				}

				createdEntities.Add(diagramEntity);
			}

			return createdEntities;
		}

		public sealed class AddEntityAttribute : NewObjectChildCommand<AddEntityAttribute, ServiceStudio.Model.Entity> {
			protected override AbstractObjectKind AbstractObjectKind {
				get { return AbstractEntityAttributeKind<EntityAttribute.Kind>.Instance; }
			}


			/// <summary>
			/// The new attribute is created directly on the target entity and returned as
			/// SelectNew, so the editor selects it.
			/// </summary>
			protected override CommandResult InnerExecute(ServiceStudio.Model.Entity target) {
				EntityAttribute entityAttribute = new EntityAttribute(target, null);

				// The usage counter in user settings only grows while this feature flag is on; the
				// attribute is created either way.
				if (ServiceStudio.Common.FeatureManagement.FeaturesProvider.Values.PGE_SS_KeyMoment_CreateEntityAttribute) {
					Settings.Instance.CountOfUserCreateEntityAttributes++;
				}

				return CommandResult.SelectNew(entityAttribute);
			}

			public override ShortcutKey GetShortcutKey(ShortcutKeysMappings mappings) {
				return mappings.CreateNewElementShortcutKey;
			}

		}

		[Command(InteractionType.ESpaceTreeContextMenu, "Convert to Static Entity", Icon = "ServiceStudio.Framework/Images/StaticEntity.ico", ParentDisplayName = "Advanced")]
		public sealed class ConvertToStaticEntity : AutoRegistryCommand<ConvertToStaticEntity, ServiceStudio.Model.Entity> {
			protected override bool InnerAppliesTo(ServiceStudio.Model.Entity target) {
				// Client entities are excluded, as are entities that are already static.
				return !target.IsStaticEntity && !target.IsClientEntity;
			}

			protected override CommandResult InnerExecute(ServiceStudio.Model.Entity target) {
				target.IsStaticEntity = true;
				// The property change is the whole effect; a null result means nothing is opened
				// or selected.
				return null;
			}

		}

		[Command(InteractionType.ESpaceTreeContextMenu, "Add Record", Icon = "ServiceStudio.Framework/Images/StaticEntity.ico")]
		public sealed class AddStaticRecord : NewObjectChildWithFolderCommand<AddStaticRecord, ServiceStudio.Model.Entity> {
			protected override bool InnerAppliesTo(ServiceStudio.Model.Entity target) {
				// The base check must also pass, and the entity must already be static.
				return base.InnerAppliesTo(target) && target.IsStaticEntity;
			}

			protected override AbstractObjectKind AbstractObjectKind {
				get { return AbstractReferenceableStaticRecordKind<StaticRecord.Kind>.Instance; }
			}

			protected override CommandResult InnerExecute(ServiceStudio.Model.Entity target) {
				return CommandResult.SelectNew(ExecuteAddRecord(target));
			}

			/// <summary>
			/// When the command target is a folder, the generic create-new-element shortcut is used
			/// instead of the base class's choice.
			/// </summary>
			protected override ShortcutKey GetShortcutKey(ICommandTarget target, IPresenter targetPresenter, ShortcutKeysMappings mappings) {
				return target is IFolder ? mappings.CreateNewElementShortcutKey : base.GetShortcutKey(target, targetPresenter, mappings);
			}

			/// <summary>
			/// Public so callers other than this command can add a record. The label, order and
			/// active flag are filled before the auto-number Id is assigned.
			/// </summary>
			public StaticRecord ExecuteAddRecord(ServiceStudio.Model.Entity target) {
				var staticRecord = new StaticRecord(target, null);
				staticRecord.FillLabelOrderAndIsActive();
				staticRecord.FillIdAutoNumber();
				return staticRecord;
			}

		}


		[Command(InteractionType.ESpaceTreeContextMenu, "Convert to Entity", Icon = "ServiceStudio.Framework/Images/Entity.ico", ParentDisplayName = "Advanced")]
		public sealed class ConvertToNonStaticEntity : AutoRegistryCommand<ConvertToNonStaticEntity, ServiceStudio.Model.Entity> {
			protected override bool InnerAppliesTo(ServiceStudio.Model.Entity target) {
				// Reverting is offered only when a regular entity kind is allowed in the owner
				// eSpace's runtime kind, as checked by IsAllowedInRuntimeKind with both flags
				// false.
				return target.IsStaticEntity && ((AbstractEntityKind)AbstractCoreEntityKind<Model.Entity.Kind>.Instance).IsAllowedInRuntimeKind(target.OwnerESpace, false, false);
			}

			protected override CommandResult InnerExecute(ServiceStudio.Model.Entity target) {
				target.IsStaticEntity = false;
				return null;
			}

		}

		[Command(InteractionType.ESpaceTreeContextMenu, "Create List Screen", Icon = "ServiceStudio.Framework/Images/ListScreen.ico")]
		public sealed class CreateListScreen : AutoRegistryCommand<CreateListScreen, AbstractEntity> {

			protected override bool InnerAppliesTo(AbstractEntity target, IPresenter targetPresenter) {
				// Static entities and non-web eSpaces are excluded.
				return !target.IsStaticEntity && target.OwnerESpace.IsWebEspace;
			}

			protected override CommandResult InnerExecute(AbstractEntity target, IPresenter targetPresenter) {
				ESpace espace = targetPresenter.Aggregator.ActiveESpace;

				Flow flow = null;

				// With no web flows at all, a new flow named after the entity's plural name is
				// created.
				if (espace.WebFlows == null) {
					flow = new Flow(espace, target.GetPrettyNamePlural());
				} else {
					// This takes the first flow, in WebFlows order, that matches any of the three
					// names; MainFlow is not preferred over the entity-named flows.
					flow = espace.WebFlows.Where(item => item.DisplayName == "MainFlow" || item.DisplayName == target.GetPrettyNamePlural() || item.DisplayName == target.GetPrettyName()).FirstOrDefault();
				}

				if (flow == null) {
					flow = new Flow(espace, target.GetPrettyNamePlural());
				}

				if (target != null) {
					string error;

					string screenSuffix = string.Empty;

					// The out error from scaffolding is not read here. The ref suffix starts empty
					// for this single screen.
					var screen = CrudCommands.CreateScreenBasedOnEntity(flow, targetPresenter, target, false, null, CrudCommands.ScaffoldType.List, ref screenSuffix, out error);
					FlowArrange.ArrangeNodesInFlow(flow, screen.ToEnumerable<WebScreen>());
					// Opens the flow holding the new screen, and may switch the eSpace tree tab to
					// show it.
					return CommandResult.Open(flow).AllowingToChangeESpaceTreeTab();
				}

				return null;
			}

			/// <summary>
			/// Scaffolding a list needs the eSpace's default theme and at least one Text attribute,
			/// which the list uses as a link.
			/// </summary>
			protected override bool InnerCanExecute(AbstractEntity target, IPresenter targetPresenter) {
				ESpace espace = targetPresenter.Aggregator.ActiveESpace;

				string pluralName = target.GetPrettyNamePlural();

				// Is there a theme
				if (espace.DefaultTheme == null) {
					return false;
				}

				// Does the entity have a text attribute to use as a link?
				if (!target.EntityAttributes.Any(item => item.AttributeType is Text)) {
					return false;
				}

				return true;
			}
		}


		[Command(InteractionType.ESpaceTreeContextMenu, "Create Detail Screen", Icon = "ServiceStudio.Framework/Images/EditScreen.ico")]
		public sealed class CreateEditScreen : AutoRegistryCommand<CreateEditScreen, AbstractEntity> {
			protected override bool InnerAppliesTo(AbstractEntity target, IPresenter targetPresenter) {
				return !target.IsStaticEntity && target.OwnerESpace.IsWebEspace;
			}

			/// <summary>
			/// Picks the first flow named MainFlow or the entity's plural or singular name. The
			/// lookup is the same as in CreateListScreen, but without the null check on WebFlows.
			/// </summary>
			protected override CommandResult InnerExecute(AbstractEntity target, IPresenter targetPresenter) {
				ESpace espace = targetPresenter.Aggregator.ActiveESpace;
				Flow flow = espace.WebFlows.Where(item => item.DisplayName == "MainFlow" || item.DisplayName == target.GetPrettyNamePlural()
				|| item.DisplayName == target.GetPrettyName()).FirstOrDefault();

				if (flow == null) {
					// A new flow takes the edit-screen name built from the singular name, unlike
					// the list command, which uses the plural name.
					flow = new Flow(espace, CrudCommands.GetEditScreenName(target.GetPrettyName()));
				}

				if (target != null) {
					string error;
					string screenSuffix = string.Empty;
					var screen = CrudCommands.CreateScreenBasedOnEntity(flow, targetPresenter, target, false, null, CrudCommands.ScaffoldType.Details, ref screenSuffix, out error);

					// When a list screen for this entity already exists, the details screen is
					// placed relative to it. Otherwise the flow's automatic arrangement positions
					// it.
					WebScreen listScreen = GetListScreen(target, targetPresenter);
					if (listScreen != null) {
						CrudCommands.AutomaticallyPlaceNewDetailsScreen(screen, listScreen);
					} else {
						FlowArrange.ArrangeNodesInFlow(flow, screen.ToEnumerable<WebScreen>());
					}

					return CommandResult.Open(flow).AllowingToChangeESpaceTreeTab();
				}

				return null;
			}
			/// <summary>
			/// A details screen needs a Text attribute, an identifier attribute and a default
			/// theme. Any one missing disables the command.
			/// </summary>
			protected override bool InnerCanExecute(AbstractEntity target, IPresenter targetPresenter) {
				ESpace espace = targetPresenter.Aggregator.ActiveESpace;

				string pluralName = target.GetPrettyName();
				string pluralNameSpaces = target.GetPrettyNamePlural();
				string listScreenName = CrudCommands.GetEditScreenName(pluralName);

				AbstractTheme theme = espace.DefaultTheme;

				bool hasTextAttribute = target.EntityAttributes.Any(item => item.AttributeType is Text);

				bool hasIdentifierAttribute = target.EntityAttributes.Any(item => item.IsIdentifierAttribute);

				if (!hasTextAttribute || !hasIdentifierAttribute) {
					return false;
				}

				if (theme == null) {
					return false;
				}

				return true;
			}

			/// <summary>
			/// Looks up the existing list screen through the default theme's menu, or a proxy when
			/// there is no menu. The entity's plural name is passed as both the screen name and the
			/// entity name.
			/// </summary>
			private WebScreen GetListScreen(AbstractEntity target, IPresenter targetPresenter) {
				ESpace espace = targetPresenter.Aggregator.ActiveESpace;
				string entityName = target.GetPrettyNamePlural();
				string listScreenNamePlural = entityName;
				Menu menu = Menu.TryGetMenuOrProxyWhenThereIsNoMenu(espace.DefaultTheme);

				return CrudCommands.TryGetExistingListScreen(null, menu, listScreenNamePlural, entityName);
			}


		}

		[Command(InteractionType.ESpaceTreeContextMenu, "Edit Entity", Icon = "ServiceStudio.Framework/Images/EditEntity.ico")]
		public sealed class EditEntity : AutoRegistryCommand<EditEntity, ServiceStudio.Model.Entity> {

			protected override CommandResult InnerExecute(ServiceStudio.Model.Entity entity, IPresenter presenter) {
				return CommandResult.Open(entity);
			}

		}

		[Command(InteractionType.ESpaceTreeContextMenu, "Entity details", Icon = "ServiceStudio.Framework/Images/EditEntity.ico")]
		public sealed class ViewRefEntityProperties : AutoRegistryCommand<ViewRefEntityProperties, ReferenceEntity> {
			protected override bool InnerAppliesTo(ReferenceEntity target) {

				// Beyond the base check, only reference entities marked user-visible show this
				// item.
				return base.InnerAppliesTo(target) && target.IsUserVisible;
			}

			protected override CommandResult InnerExecute(ReferenceEntity target, IPresenter presenter) {
				return CommandResult.Open(target);
			}

		}

		[Command(InteractionType.ESpaceTreeContextMenu, "View Data", ShortcutKey = ShortcutKey.ShiftF11, AlternativeShortcutKey = ShortcutKey.F11, Icon="ServiceStudio.Framework/Images/DataSet.ico")]
		public sealed class ViewEntityData : AutoRegistryCommand<ViewEntityData, AbstractEntity> {
			protected override bool InnerAppliesTo(AbstractEntity target, IPresenter targetPresenter) {
				// Data viewing is excluded for client entities, entities from external
				// integrations, library entities and library reference entities.
				return !target.IsClientEntity && !target.IsFromExternalIntegration && !target.IsFromLibrary && !target.IsReferenceEntityFromLibrary;
			}

			protected override CommandResult InnerExecute(AbstractEntity target, IPresenter targetPresenter) {
				return CommandResult.Open(ViewEntityDataDataSet.GetForEntity(target));
			}

			/// <summary>
			/// The menu label switches to View or Edit Data only when a presenter exists and edit
			/// data is available both at the top-level presenter and for this entity. Otherwise it
			/// reads View Data.
			/// </summary>
			protected override string GetDisplayName(AbstractEntity target, IPresenter targetPresenter) {
				bool isEditDataAvailable = targetPresenter != null && DataSetEditDataUtils.IsEditDataAvailable(targetPresenter.TopLevelPresenter) && DataSetEditDataUtils.IsEditDataAvailableForEntity(target);
				return isEditDataAvailable ? "View or Edit Data" : "View Data";
			}
		}

		[Command(InteractionType.ESpaceTreeContextMenu, "Add to New Entity Diagram", ParentDisplayName = "Advanced", Icon = "ServiceStudio.Framework/Images/EntityDiagram.ico")]
		public sealed class CreateEntityDiagramFromSingleEntity : AutoRegistryCommand<CreateEntityDiagramFromSingleEntity, AbstractEntity> {
			protected override CommandResult InnerExecute(AbstractEntity target, IPresenter targetPresenter) {
				// The single-entity variant selects the new diagram in the tree, while the
				// multi-selection variant opens it.
				return CommandResult.SelectNew(CreateEntityDiagramWithEntities(target.ToEnumerable()));
			}
		}

		[Command(InteractionType.ESpaceTreeContextMenu, "Add to New Entity Diagram", Icon = "ServiceStudio.Framework/Images/EntityDiagram.ico")]
		public sealed class CreateEntityDiagramFromMultipleEntities : AutoRegistryCommand<CreateEntityDiagramFromMultipleEntities, MultipleSelectionCommandTarget> {
			protected override bool InnerAppliesTo(MultipleSelectionCommandTarget target) {
				// Shown only when every selected object is an entity. OfType in the execute step
				// therefore keeps the whole selection.
				return target.Objects.All(obj => obj is AbstractEntity);
			}

			protected override CommandResult InnerExecute(MultipleSelectionCommandTarget target, IPresenter targetPresenter) {
				return CommandResult.OpenNew(CreateEntityDiagramWithEntities(target.Objects.OfType<AbstractEntity>()));
			}
		}

		public abstract class AbstractCreateActionToSyncData<ConcreteCommandType> : AutoRegistryCommand<ConcreteCommandType, AbstractEntity>
			where ConcreteCommandType : AbstractCreateActionToSyncData<ConcreteCommandType>, new() {
			protected override bool InnerAppliesTo(AbstractEntity target, IPresenter targetPresenter) {
				// Sync actions apply to client entities only, and only when they are linked to a
				// server entity and expose their create and change actions.
				if (!target.IsClientEntity) {
					return false;
				}

				if (target.ServerEntity == null) {
					return false;
				}

				if (!target.ExposeCreateAndChangeActions) {
					return false;
				}

				return true;
			}
		}

		[Command(InteractionType.ESpaceTreeContextMenu, "Create Action to Sync Data (Read/Write)", Icon = "ServiceStudio.Framework/Images/ClientAction.ico")]
		public sealed class CreateActionToSyncDataReadWrite : AbstractCreateActionToSyncData<CreateActionToSyncDataReadWrite> {
			protected override bool InnerAppliesTo(AbstractEntity target, IPresenter targetPresenter) {
				if (!base.InnerAppliesTo(target, targetPresenter)) {
					return false;
				}

				// Read/write sync also rules out reference entities, which is what allows the cast
				// to Model.Entity in InnerExecute. It further requires the server entity to expose
				// its create and change actions.
				if (target is ReferenceEntity) {
					return false;
				}

				if (!target.ServerEntity.ExposeCreateAndChangeActions) {
					return false;
				}

				return true;
			}

			protected override CommandResult InnerExecute(AbstractEntity clientEntity, IPresenter targetPresenter) {
				// ToArray fixes each caller set before the sync action is generated and before any
				// caller's Action is reassigned below, so the lazy Where filter is never
				// re-evaluated against changed actions.
				AbstractExecuteAction[] createCallers = GetExecuteEntityActions<CreateOrUpdateEntity>(clientEntity).ToArray();
				AbstractExecuteAction[] updateCallers = GetExecuteEntityActions<UpdateEntity>(clientEntity).ToArray();
				AbstractExecuteAction[] deleteCallers = GetExecuteEntityActions<DeleteEntity>(clientEntity).ToArray();

				AbstractClientActionFlow findActionServerObject;
				AbstractClientActionFlow createOrUpdateServerObject;
				AbstractClientActionFlow deleteServerObject;

				AbstractClientActionFlow syncAction = LastWriteWins.GenerateSyncAction(clientEntity.ServerEntity, (ServiceStudio.Model.Entity)clientEntity, out _, out findActionServerObject, out createOrUpdateServerObject, out deleteServerObject);

				// Confirmation is asked only when existing calls target the client entity's
				// actions. If the user declines, the callers are left unchanged, but the sync
				// action is still generated and opened.
				if (createCallers.Any() || updateCallers.Any() || deleteCallers.Any()) {
					MessageDefinition replaceConfirmationMessage = MessageDefinition.GetMessage(CommandMessageId.OfflineSync_ReplaceEntityActions, clientEntity.AbstractObjectKind.GetDisplayName(clientEntity), clientEntity.Name);
					if (Runtime.Instance.ShowMessage(targetPresenter.Aggregator, replaceConfirmationMessage) == ShowMessageResult.Yes) {
						foreach (AbstractExecuteAction createCaller in createCallers) {
							// GenerateSyncAction's outs come as CreateOrUpdate, Update and Delete<Entity>ForSync,
							// so findActionServerObject holds CreateOrUpdate<Entity>ForSync.
							createCaller.Action = findActionServerObject;
						}
						foreach (AbstractExecuteAction updateCaller in updateCallers) {
							// Calls to the Update entity action are pointed at Update<Entity>ForSync,
							// which createOrUpdateServerObject holds.
							updateCaller.Action = createOrUpdateServerObject;
						}
						// Calls to the client entity's Delete action are redirected to the
						// generated delete flow.
						foreach (AbstractExecuteAction deleteCaller in deleteCallers) {
							deleteCaller.Action = deleteServerObject;
						}
					}
				}

				IBaseAggregatorPresenter aggregatorPresenter = targetPresenter.Aggregator;
				// Star animations highlight the sync action, the find flow and the parent of the
				// create-or-update flow, then the sync action opens in a new editor.
				aggregatorPresenter.StartStarsAnimation(syncAction);
				aggregatorPresenter.StartStarsAnimation(findActionServerObject);
				aggregatorPresenter.StartStarsAnimation(createOrUpdateServerObject.GetParent());

				return CommandResult.OpenNew(syncAction);
			}

			/// <summary>
			/// Referers are filtered by Action equality, so only execute nodes that actually call
			/// this entity action are returned, not objects that refer to it for other reasons.
			/// </summary>
			private static IEnumerable<AbstractExecuteAction> GetExecuteEntityActions<EntityActionType>(AbstractEntity entity) where EntityActionType : AbstractEntityAction {
				EntityActionType entityAction = ModelAPI.GetEntityAction<EntityActionType>(entity);
				return entityAction.ReferersOfType<AbstractExecuteAction>().Where(execAction => execAction.Action == entityAction);
			}
		}

		[Command(InteractionType.ESpaceTreeContextMenu, "Create Action to Sync Data (Read-Only)", Icon = "ServiceStudio.Framework/Images/ClientAction.ico")]
		public sealed class CreateActionToSyncDataReadOnly : AbstractCreateActionToSyncData<CreateActionToSyncDataReadOnly> {
			protected override CommandResult InnerExecute(AbstractEntity clientEntity, IPresenter targetPresenter) {
				Model.Flows.AbstractUserAction findAction;
				// The read-only variant changes no existing callers. It highlights the generated
				// flow and the find action, then opens the flow returned by GenerateSyncAction.
				AbstractClientActionFlow findActionServerObject = ReadOnly.GenerateSyncAction(clientEntity.ServerEntity, clientEntity, out findAction);
				IBaseAggregatorPresenter aggregatorPresenter = targetPresenter.Aggregator;
				aggregatorPresenter.StartStarsAnimation(findActionServerObject);
				aggregatorPresenter.StartStarsAnimation(findAction);
				return CommandResult.OpenNew(findActionServerObject);
			}
		}
	}
}
