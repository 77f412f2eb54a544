/*
 * Creates a delete screen action for an entity by cloning an IntelliWarp template into the owner,
 * then filling in its delete calls and its follow-up target. It is then made the destination of
 * obj. The small predicates below match table records, attributes and parameters against entities
 * by identity or by identifier type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BridaNia.RuntimeCommon;
using ServiceStudio.Commands.LegacyIntelliWarp;
using ServiceStudio.Model;
using static ServiceStudio.Model.EntityActions;
using static ServiceStudio.Model.Flows;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Nodes;
using ServiceStudio.Model.PropertyDescriptors;
using static ServiceStudio.Model.Variables;
using static ServiceStudio.Model.WebWidgets;
using ServiceStudio.Presenter;

namespace ServiceStudio.Commands;

public static partial class CrudCommands
{
	private static void SetupDeleteScreenAction(IObjectWithDestinationProperty obj, Action<IDestination> destinationSetter,
		IPresenter presenter, AbstractEntity entity, string entityPrettyName, string prefix, LinkToScreenCommandType type,
		ICompositeWidget compositeWidget, IDestination listScreen, AbstractWebInteractiveContentNode owner,
		DeleteEntity deleteAction, string deleteScreenActionName, bool forList)
	{
		// Tables of records get the "DeleteFromTableRecords" template; any other widget gets
		// "Delete".
		WebScreenAction template = owner.GetIntelliWarpProvider().GetTemplateScreenAction(compositeWidget is TableRecords ? "DeleteFromTableRecords" : "Delete");
		WebScreenAction deleteScreenAction = presenter.Aggregator.CloneFromTemplate<WebScreenAction>(template, owner);
		deleteScreenAction.SetName(deleteScreenActionName);
		string prettyNameAllowingInvalidChars = entity.GetPrettyNameAllowingInvalidChars();
		presenter.Aggregator.ReplaceText(deleteScreenAction, "R_EntityPrettyNameAllowingInvalidCharsLowerCase_R", prettyNameAllowingInvalidChars.ToLower());
		// The template must hold exactly one execute node with no action set; that node is the
		// slot for the entity's own delete, and Single throws otherwise.
		AbstractExecuteAction lastExecuteAction = deleteScreenAction.GetDirectChildrenOfType<AbstractExecuteAction>().Single((AbstractExecuteAction act) => act.Action == null);
		lastExecuteAction.Action = deleteAction;
		lastExecuteAction.Arguments.Single().SetValue(prefix + entity.GetIdentifier().Name);
		// Skip(1) drops the entity itself, leaving only the entities it extends.
		IEnumerable<AbstractEntity> extendedEntities = entity.GetSelfAndAllExtendedEntities(null).Skip(1);
		if (!extendedEntities.IsEmpty())
		{
			// The search starts at Length-2 to pass over prefix's trailing dot. For example,
			// "T.List.Current.Order." gives "T.List.Current", so a Customer entity's argument
			// becomes "T.List.Current.Customer.Id". The prefix needs a dot before its last
			// character.
			string basePrefix = prefix.Substring(0, prefix.LastIndexOf(".", prefix.Length - 2));
			foreach (AbstractEntity extendedEntity in extendedEntities)
			{
				ExecuteAction executeAction = new ExecuteAction(deleteScreenAction, null)
				{
					Action = extendedEntity.EntityActions.OfType<DeleteEntity>().Single()
				};
				executeAction.Arguments.Single().SetValue(basePrefix + "." + extendedEntity.Name + "." + extendedEntity.GetIdentifier().Name);
				// Each new delete goes just before the node that the previous one links to, so the
				// extended deletes run in order after the main delete.
				InsertBefore(lastExecuteAction.Links.Single().TargetNode, executeAction);
				lastExecuteAction = executeAction;
			}
		}
		if (forList)
		{
			// The text before the first dot of prefix names the table of records.
			string tableRecordsName = prefix.Substring(0, prefix.IndexOf('.'));
			presenter.Aggregator.ReplaceText(deleteScreenAction, "R_TableRecords_R", tableRecordsName);
		}
		else
		{
			// On a single-record screen, the action's one destination is set to the list screen.
			WebDestination destination = deleteScreenAction.GetDirectChildrenOfType<WebDestination>().Single();
			((IModelObjectPropertyDescriptor)destination.DestinationProperty).AsPropertyDescriptor.SetValue(destination, listScreen);
		}
		presenter.Aggregator.StartStarsAnimation(deleteScreenAction);
		presenter.Aggregator.RegisterIntelliwarpOperation(LegacyIntelliWarpOperationType.Create, AbstractScreenActionFlowKind<WebScreenAction.Kind>.Instance);
		destinationSetter(deleteScreenAction);
		SetAnimationAndSetupSubmitWidget(type, obj, entity, entityPrettyName, prefix, presenter.Aggregator, null);
	}

	private static bool IsTableRecordsOfEntity(TableRecords tableRecords, AbstractEntity entity)
	{
		return tableRecords.GetMasterEntity() == entity;
	}

	private static bool IsForeignKeyToMaster(AbstractEntityAttribute attr, AbstractEntity entity, AbstractEntity masterEntity)
	{
		// An attribute whose type is the master's identifier type counts, but not the entity's own
		// identifier.
		return attr.Type == masterEntity.IdentifierType && attr != entity.GetIdentifier();
	}

	private static bool IsMasterIdentifierParameter(SerializableInputParameter param, AbstractEntity masterEntity)
	{
		return param.Type == masterEntity.IdentifierType;
	}

	private static bool IsNotForeignAttribute(AbstractAttribute attr, AbstractEntityAttribute foreignAttr)
	{
		return attr != foreignAttr;
	}
}
