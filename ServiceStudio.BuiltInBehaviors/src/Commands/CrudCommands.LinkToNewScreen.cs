/*
 * Handles IntelliWarp wiring for CRUD screens: one helper turns a widget inside a list or table of
 * records into a link to a given screen, and a drop handler upgrades a web block drop into a wired
 * popup. The drop handler takes the drop result already produced for a web block and keeps only
 * drops of the info balloon, popup editor or auto complete blocks that the target's IntelliWarp
 * provider resolves. For the two popups it then finds an expression or button, works out the
 * entity and the expression prefix of its record, and checks the theme, layout and entity. When
 * `testOnly` is false, all model edits run in one slow operation: wrap in a link, fill the block
 * arguments, then call LinkToPopupScreen. Any failed check returns the drop result unchanged, so
 * the plain drop still happens.
 */
using BridaNia.Model.Implementation.Enumerations;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using ServiceStudio.Commands.LegacyIntelliWarp;
using ServiceStudio.DragDrop;
using ServiceStudio.Model;
using static ServiceStudio.Model.Flows;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Nodes;
using static ServiceStudio.Model.Variables;
using static ServiceStudio.Model.WebWidgetEvents;
using static ServiceStudio.Model.WebWidgets;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ServiceStudio.Commands
{
	public static partial class CrudCommands
	{
		/// <summary>
		/// Mobile screens wrap the "ListItem" container of a ListRecords, and web screens wrap the
		/// expression in the first data cell of a TableRecords. In both cases the new Link's
		/// OnClick goes to `screen`, which must have exactly one input parameter, because
		/// `Single()` throws otherwise. No link is added when the list or table already has a link
		/// to an internal destination.
		/// </summary>
		private static void LinkToNewScreen(AbstractWebInteractiveContentNode linkedFrom, AbstractEntity entity, IEnumerable<AbstractEntity> entities, string entityPrettyName, WebScreen screen, bool isMobile, Presenter.IBaseAggregatorPresenter aggregator)
		{
			if (isMobile)
			{
				ListRecords listRecords = linkedFrom.GetAllChildrenOfType<ListRecords>().FirstIfSingleOrDefault();
				//We need to check if it's ok to link or not, using the ModelBase will always return the list of links
				//If we don't check it, the command will applied to all Link's as it was working before
				if (listRecords != null && !listRecords.GetAllChildrenOfType<Link>().Any(existingLink => existingLink.OnClick.Destination != null && !(existingLink.OnClick.Destination is WebExternalSite)))
				{
					// Only a container styled "ListItem" is wrapped; without one, nothing is
					// changed.
					Container container = listRecords.GetAllChildrenOfType<Container>().Where(c => c.Style == "ListItem").FirstOrDefault();
					if (container != null)
					{
						Link link = (Link) container.EncloseIn(AbstractSubmitWidgetKind<Link.Kind>.Instance);
						AbstractSubmitWidgetOnClickEvent.DestinationPropertyDescriptor.SetValue(link.OnClick, screen);
						// The prefix names the current row's record, e.g. list "ListRecords1" and
						// entity "Customer" give "ListRecords1.List.Current.Customer.".
						SetAnimationAndSetupSubmitWidget(LinkToScreenCommandType.Edit, link.OnClick, entity, entityPrettyName, listRecords.Name + ".List.Current." + entity.Name + ".", aggregator, screen.InputParameters.Single());
						return;
					}
				}
			}
			else
			{
				TableRecords tableRecords = linkedFrom.GetAllChildrenOfType<TableRecords>().FirstIfSingleOrDefault();
				//We need to check if it's ok to link or not, using the ModelBase will always return the list of links within the TableRecords
				//If we don't check it, the command will applied to all Link's as it was working before
				if (tableRecords != null && !tableRecords.DataRow.Cells.SelectMany(cell => cell.GetAllChildrenOfType<Link>()).Any(existingLink => existingLink.OnClick.Destination != null && !(existingLink.OnClick.Destination is WebExternalSite)))
				{
					// Only the first cell of the data row is considered for linking.
					TableRecordsDataCell cell = tableRecords.DataRow.Cells.FirstOrDefault();
					if (cell != null)
					{
						InlineExpression widget = cell.GetAllChildrenOfType<InlineExpression>().FirstIfSingleOrDefault();
						// An expression whose parent is already a link widget is skipped, so that
						// no link ends up inside a link.
						if (widget != null && !(widget.GetParent() is ILinkWidget))
						{
							AbstractEntityAttribute entityAttribute = widget.Value.TryGetAttribute() as AbstractEntityAttribute;
							// The expression must show an attribute of one of the given entities;
							// otherwise the cell stays unlinked.
							if (entityAttribute != null && entities.Contains(entityAttribute.GetParent()))
							{
								Link link = (Link) widget.EncloseIn(AbstractSubmitWidgetKind<Link.Kind>.Instance);
								AbstractSubmitWidgetOnClickEvent.DestinationPropertyDescriptor.SetValue(link.OnClick, screen);
								SetAnimationAndSetupSubmitWidget(LinkToScreenCommandType.Edit, link.OnClick, entity, entityPrettyName, tableRecords.Name + ".List.Current." + entity.Name + ".", aggregator, screen.InputParameters.Single());
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Returns null only for a null `dropResult`. Every rejected case returns `dropResult`
		/// unchanged, and some of them explain why through `intelliWarpErrorMessage`. On success it
		/// returns a copy whose icon carries a stars overlay.
		/// </summary>
		public static DropResult OnWebBlockInstanceDropped(AbstractTheme theme, IDraggableObject objectBeingDragged, AbstractObject dropTarget, DropResult dropResult, Presenter.IPresenter dropTargetPresenter, bool testOnly, ref string intelliWarpErrorMessage)
		{
			if (dropResult == null)
				return null;

			// Drops into a Service Center eSpace get no IntelliWarp wiring.
			if (dropTarget.OwnerESpace.IsServiceCenter)
				return dropResult;

			if (!(objectBeingDragged is ReferenceWebBlock webBlockBeingDragged))
				return dropResult;

			// The out parameters carry the block input that receives the submit widget's Id, and
			// the auto complete's screen input and action.
			ReferenceWebBlock popupInfoBalloon = dropTarget.GetIntelliWarpProvider().TryGetPopupInfoBalloon(out IInputParameter popupInfoBalloonLinkId);
			ReferenceWebBlock popupEditor = dropTarget.GetIntelliWarpProvider().TryGetPopupEditor(out IInputParameter popupEditorLinkId);
			ReferenceWebBlock autoComplete = dropTarget.GetIntelliWarpProvider().TryGetAutoComplete(out IInputParameter autoCompleteScreenInputParameter, out AbstractReferenceAction autoCompleteTargetScreenAction);

			if (webBlockBeingDragged != popupInfoBalloon && webBlockBeingDragged != popupEditor && webBlockBeingDragged != autoComplete)
				return dropResult;

			// Skips wiring when the target already holds another matching instance, not counting
			// the one just dropped. For the auto complete, a match is another auto complete
			// instance. For either popup, a match is an instance of the popup editor or the info
			// balloon, so the two popups count together.
			if (dropTarget.GetAllChildrenOfType<AbstractWebBlockInstance>().Any(webBlockInstance => webBlockInstance != dropResult.NewOrUpdatedObjects.SingleOrDefault() && (webBlockBeingDragged == autoComplete && webBlockInstance.SourceWebBlock == autoComplete || webBlockBeingDragged.IsOneOf(new[] { popupEditor, popupInfoBalloon }) && webBlockInstance.SourceWebBlock.IsOneOf(new IServerWebBlock[] { popupEditor, popupInfoBalloon }))))
				return dropResult;

			AbstractWebInteractiveContentNode linkedFrom = dropTarget.FindParentOrSelf<AbstractWebInteractiveContentNode>();
			if (linkedFrom == null)
				return dropResult;

			// The auto complete is handled by its own routine, before any theme checks.
			if (webBlockBeingDragged == autoComplete)
				return OnAutoCompleteBlockDropped(theme, linkedFrom, testOnly, dropResult, dropTarget, autoCompleteScreenInputParameter, autoCompleteTargetScreenAction, dropTargetPresenter.Aggregator, ref intelliWarpErrorMessage);

			if (theme == null)
			{
				WebFlow webFlow = dropTarget.FindParent<WebFlow>();
				intelliWarpErrorMessage = $"{webFlow.DisplayNameWithKind()} does not have the {WebFlow.ThemePropertyDescriptor.GetDisplayName(webFlow)} set and the eSpace does not have the {ESpace.DefaultThemePropertyDescriptor.GetDisplayName(webFlow.OwnerESpace)} set";
				return dropResult;
			}

			if (theme.Mobile)
			{
				intelliWarpErrorMessage = $"{theme.DisplayNameWithKind()} is Mobile";
				return dropResult;
			}

			// The layout depends on whether the dropped block is the editor. A null layout stops
			// the wiring, and the callee gets the error message by reference.
			IWebBlock layout = theme.GetEditScreenLayout(webBlockBeingDragged == popupEditor, true, ref intelliWarpErrorMessage);
			if (layout == null)
				return dropResult;

			if (webBlockBeingDragged == popupInfoBalloon && theme.InfoBalloonImage == null)
			{
				intelliWarpErrorMessage = $"{theme.DisplayNameWithKind()} does not have the {AbstractTheme.InfoBalloonImagePropertyDescriptor.GetDisplayName(theme).ToLower()} set";
				return dropResult;
			}

			// Expressions are searched in this order: a single direct expression, then (for the
			// balloon only) one inside a single direct link, then one inside a single direct
			// container.
			InlineExpression expressionWidget = dropTarget.GetDirectChildrenOfType<InlineExpression>().FirstIfSingleOrDefault();

			// An info balloon may also go on an expression that is already wrapped in the single
			// link under the target.
			if (expressionWidget == null && webBlockBeingDragged == popupInfoBalloon)
			{
				Link link = dropTarget.GetDirectChildrenOfType<Link>().FirstIfSingleOrDefault();
				if (link != null)
					expressionWidget = link.GetDirectChildrenOfType<InlineExpression>().FirstIfSingleOrDefault();
			}

			if (expressionWidget == null)
			{
				Container container = dropTarget.GetDirectChildrenOfType<Container>().FirstIfSingleOrDefault();
				if (container != null)
					expressionWidget = container.GetDirectChildrenOfType<InlineExpression>().FirstIfSingleOrDefault();
			}

			// For the popup editor, an expression already inside a link is left unwired; linking
			// it again would put a link inside a link.
			expressionWidget = expressionWidget != null && (webBlockBeingDragged == popupInfoBalloon || expressionWidget.FindParent<Link>() == null) ? expressionWidget : null;
			// The button path is taken only for a popup editor whose link id input is named
			// "LinkOrButtonWidgetId" and when no usable expression was found.
			Button button = null;

			string prefix = null;
			AbstractEntity entity = null;
			ICompositeWidget compositeWidget = null;

			if (expressionWidget != null)
			{
				compositeWidget = expressionWidget.FindParent<ICompositeWidget>();
			}
			else if (webBlockBeingDragged == popupEditor && popupEditorLinkId.Name == "LinkOrButtonWidgetId")
			{
				button = dropTarget.GetDirectChildrenOfType<Button>().FirstIfSingleOrDefault();
				if (button == null)
					return dropResult;

				compositeWidget = button.FindParent<ICompositeWidget>();
			}
			else
			{
				return dropResult;
			}

			if (compositeWidget == null)
				return dropResult;

			// The master entity is the one the enclosing list or record widget shows; the popup
			// editor always uses it.
			AbstractEntity currentEntity = TryGetMasterEntity(null, compositeWidget);

			if (webBlockBeingDragged == popupEditor)
			{
				entity = currentEntity;
			}
			else if (expressionWidget != null)
			{
				AbstractAttribute attribute = expressionWidget.Value.TryGetAttribute();
				if (attribute == null)
					return dropResult;

				// For the info balloon, the entity comes from the attribute the expression shows,
				// and GetPrefix gives the path to that attribute's record.
				prefix = GetPrefix(expressionWidget, attribute);
				entity = attribute.GetParent() as AbstractEntity;
			}

			if (entity == null)
				return dropResult;

			// An identifier is required because its name is appended to the prefix to build the id
			// expression passed to LinkToPopupScreen.
			if (entity.GetIdentifier() == null)
			{
				intelliWarpErrorMessage = $"{entity.DisplayNameWithKind()} does not have an identifier";
				return dropResult;
			}


			// `&&` binds tighter than `||`. The master entity is used when no prefix was found and
			// the entity is the master, or when the entity is one of the master's extended
			// entities (Skip(1) drops the master itself). Example: a TableRecords "Table1" showing
			// "Order" gives "Table1.List.Current.Order.", and a record widget "Form1" gives
			// "Form1.Record.Order.".
			if (prefix == null && entity == currentEntity || currentEntity != null && currentEntity.GetSelfAndAllExtendedEntities().Skip(1).Contains(entity))
			{
				entity = currentEntity;
				prefix = $"{((IObject)compositeWidget).AsAbstractObject.Name}{(compositeWidget is IRecordCompositeWidget ? ".Record." : ".List.Current.")}{entity.Name}.";
			}

			if (webBlockBeingDragged == popupEditor)
			{
				// Editing needs create and change actions on every entity in the hierarchy,
				// including the entity itself.
				foreach (AbstractEntity hierarchyEntity in entity.GetSelfAndAllExtendedEntities())
				{
					if (!hierarchyEntity.ExposeCreateAndChangeActions)
					{
						intelliWarpErrorMessage = $"{hierarchyEntity.DisplayNameWithKind()} is read only";
						return dropResult;
					}
				}

				// This first call passes true, before any change is made; a false result stops the
				// wiring.
				if (!TrySetOnNotify(linkedFrom, entity, true, null, false, false))
					return dropResult;
			}

			AbstractEntityAttribute foreignAttr = null;
			IInputParameter foreignIdParam = null;
			AbstractEntity masterEntity = null;

			// Master-detail case: in a table on a screen with a single single-record table, look
			// for exactly one attribute of the master's identifier type (other than the entity's
			// own identifier) and exactly one screen input of that type. When the input is
			// missing, the foreign attribute is cleared, so it is neither excluded from the
			// attributes nor passed on.
			if (compositeWidget is TableRecords)
			{
				AbstractSingleRecordTable singleRecordTable = linkedFrom.GetAllChildrenOfType<AbstractSingleRecordTable>().FirstIfSingleOrDefault();
				if (singleRecordTable != null)
				{
					masterEntity = (singleRecordTable as ICompositeWidget)?.GetMasterEntity();
					if (masterEntity != null)
					{
						foreignAttr = entity.EntityAttributes.Where(attr => attr.Type == masterEntity.IdentifierType && attr != entity.GetIdentifier()).FirstIfSingleOrDefault();
						if (foreignAttr != null)
						{
							foreignIdParam = linkedFrom.InputParameters.Where(param => param.Type == masterEntity.IdentifierType).FirstIfSingleOrDefault();
							if (foreignIdParam == null)
								foreignAttr = null;
						}
					}
				}
			}

			AbstractEntityAttribute[] relevantAttributes = LegacyWidgetDropHandler.GetAttributes(theme, entity, webBlockBeingDragged == popupEditor, false, linkedFrom.AbstractContentNodeKind, attr => attr != foreignAttr, null).Cast<AbstractEntityAttribute>().ToArray();
			// Without attributes to show, the popup would be empty, so the drop stays plain.
			if (relevantAttributes.IsEmpty())
				return dropResult;

			// Assigned only inside the slow operation, so it stays null when `testOnly` is true;
			// the return statement reads it.
			AbstractSubmitWidget submitWidget = null;
			if (!testOnly)
			{
				Runtime.Instance.DoSlowOperation(dropTargetPresenter.Aggregator, () =>
				{
					WebBlockInstance infoBalloonOrEditorInstance = (WebBlockInstance) dropResult.NewOrUpdatedObjects.Single();
					// For the balloon, the theme's info balloon image is dropped next to the new
					// instance. The single new object of that drop is taken as the Image that the
					// link will enclose.
					ServiceStudio.Model.WebWidgets.Image infoBalloonImage = webBlockBeingDragged == popupInfoBalloon ? (ServiceStudio.Model.WebWidgets.Image) DropHandler.HandleDrop(dropTargetPresenter.GetPresenterContext(), dropTarget, new BeforeOrAfterChildDropTargetRelativeLocation(infoBalloonOrEditorInstance, false), new DropParameters(theme.InfoBalloonImage, dropTargetPresenter, AllowedDropTypes.CopyOrCreate)).NewOrUpdatedObjects.Single() : null;

					if (webBlockBeingDragged == popupInfoBalloon)
					{
						submitWidget = (Link) infoBalloonImage.EncloseIn(AbstractSubmitWidgetKind<Link.Kind>.Instance);
					}
					else
					{
						AbstractEntityAttribute labelOrSmallTextAttribute = entity.GetLabelOrFirstSmallTextAttribute();
						string intelliWarpEditString = dropTarget.GetIntelliWarpProvider().GetTemplateString("Edit", theme);
						// Example: if the template string is "Edit", the label attribute is "Name"
						// and the prefix is "Table1.List.Current.Order.", the title expression is
						// "Edit '" + Table1.List.Current.Order.Name + "'". Without a label
						// attribute, it is the literal "Edit Order".
						string title = labelOrSmallTextAttribute == null ? $"\"{intelliWarpEditString} {entity.GetPrettyName().ToLabel()}\"" : $"\"{intelliWarpEditString} '\" + {prefix}{labelOrSmallTextAttribute.Name} + \"'\"";
						
						if (button == null)
						{
							Link link = (Link) expressionWidget.EncloseIn(AbstractSubmitWidgetKind<Link.Kind>.Instance);
							link.SetTitle(title);
							submitWidget = link;
						}
						else
						{
							// The button is relabelled, made to navigate, and loses any
							// confirmation message, so the click goes straight to the popup.
							button.SetLabel($"\"{intelliWarpEditString}\"");
							button.OnClick.Method = Method.Navigate;
							button.OnClick.SetConfirmationMessage(null);
							submitWidget = button;
						}

						infoBalloonOrEditorInstance.Arguments.Single(arg => arg.Parameter.Name == "Title").SetValue(title);
						// This second call passes false and the new instance, after the widget is
						// wired; AndCheckResult is applied to its result.
						TrySetOnNotify(linkedFrom, entity, false, () => infoBalloonOrEditorInstance, false, false).AndCheckResult();
					}

					string entityPrettyName = entity.GetPrettyName();
					SetVisibleProperty(entity, prefix, submitWidget);
					submitWidget.SetName(webBlockBeingDragged == popupInfoBalloon ? "PopupInfoBalloonLink" : "PopupEditorLink");
					// The instance's link id argument gets the widget's name after SetName, e.g.
					// "PopupEditorLink.Id".
					infoBalloonOrEditorInstance.Arguments.Single(arg => arg.Parameter == (webBlockBeingDragged == popupInfoBalloon ? popupInfoBalloonLinkId : popupEditorLinkId)).SetValue($"{submitWidget.Name}.Id");
					// The id expression joins the prefix and the identifier name, e.g.
					// "Table1.List.Current.Order.Id".
					LinkToPopupScreen(theme, webBlockBeingDragged == popupInfoBalloon, entity, entityPrettyName, linkedFrom, foreignAttr, foreignIdParam, dropTargetPresenter, submitWidget, prefix + entity.GetIdentifier().Name, relevantAttributes, layout);

					dropTargetPresenter.Aggregator.StartStarsAnimation(infoBalloonOrEditorInstance);
				});
			}

			// The feedback keeps the original type, text and overrides but adds a stars overlay to
			// the icon. For the balloon, the new Link kind and object are also reported.
			return new DropResult(new DropFeedback(dropResult.Feedback.DropType, dropResult.Feedback.Elements.Single().Icon.WithOverlay("ServiceStudio.BuiltInBehaviors/Images/StarsOverlay.ico"), dropResult.Feedback.Elements.Single().Text, dropResult.Feedback.DropTargetOverride, dropResult.Feedback.DropTargetRelativeLocationOverride), webBlockBeingDragged == popupInfoBalloon ? dropResult.NewOrUpdatedObjectKinds.Concat(AbstractSubmitWidgetKind<Link.Kind>.Instance) : dropResult.NewOrUpdatedObjectKinds, webBlockBeingDragged == popupInfoBalloon ? dropResult.NewOrUpdatedObjects.Concat(submitWidget) : dropResult.NewOrUpdatedObjects, dropResult.AllowReorder, dropResult.TextSelection.AndCheckNull(), dropResult.PropertyToSelect.AndCheckNull());
		}
	}
}
