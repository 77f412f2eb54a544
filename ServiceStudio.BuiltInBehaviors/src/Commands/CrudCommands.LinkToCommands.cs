/*
 * Builds the "Link to" commands offered for a widget inside a list or record widget of a web
 * screen or block. Each command is a label, an icon and an action that points the widget's click
 * event at a delete screen action or an edit screen for that widget's entity. GetLinkToCommands
 * gathers the shared inputs (theme, flow, entity, record path prefix, list screen) and asks
 * GetLinkToScreenCommand for a delete command and then an edit command, yielding each one that is
 * not null. When run, a command either reuses an existing screen action or screen, or builds a new
 * one from templates. It then calls SetAnimationAndSetupSubmitWidget to fill in the click event's
 * arguments, visibility, title or label, method and confirmation.
 */
using ServiceStudio.DragDrop;
using ServiceStudio.Model;
using static ServiceStudio.Model.EntityActions;
using static ServiceStudio.Model.Flows;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Nodes;
using ServiceStudio.Model.PropertyDescriptors;
using static ServiceStudio.Model.Variables;
using static ServiceStudio.Model.WebWidgetEvents;
using static ServiceStudio.Model.WebWidgets;
using ServiceStudio.Commands.LegacyIntelliWarp;
using ServiceStudio.Presenter;
using BridaNia.Model.Implementation.Enumerations;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ServiceStudio.Commands {
    public static partial class CrudCommands {
        #region Helpers

        /// <summary>
        /// Delete stands for a single-record delete and is switched to DeleteFromList when the
        /// enclosing widget is a TableRecords; the type later selects the click method and the
        /// confirmation text.
        /// </summary>
        private enum LinkToScreenCommandType
        {
            Edit,
            Delete,
            DeleteFromList
        }


        /// <summary>
        /// Puts newNode directly in front of existantNode, so that every former predecessor of
        /// existantNode now flows into newNode and newNode flows into existantNode.
        /// </summary>
        private static void InsertBefore(AbstractNode existantNode, AbstractNode newNode) {
            // The in-link whose source is horizontally closest to the target is the one split by
            // newNode; First throws if existantNode has no incoming links.
            FlowArrange.PlaceNodeInLink(existantNode.InLinks.OrderBy(link => Math.Abs(link.SourceNode.X - link.TargetNode.X)).First(), newNode, false);
            // The remaining in-links are copied with ToArray before retargeting, and links coming
            // from newNode are skipped so that its new link to existantNode is kept.
            existantNode.InLinks.Where(link => link.SourceNode != newNode).ToArray().Apply(link => link.TargetNode = newNode);
        }

        /// <summary>
        /// Lazily yields at most two commands, delete first and then edit. It yields nothing when
        /// there is no master entity, legacy theme or owning web flow, or when the entity has no
        /// identifier.
        /// </summary>
        public static IEnumerable<Triplet<string, Icon, Action<IObjectWithDestinationProperty, Action<IDestination>>>> GetLinkToCommands(IPresenter presenter, AbstractWebWidget widget, AbstractBuiltinWebWidgetEvent widgetEvent, IDestination existingDestination) {
            var themeBeingUsed = widget.Owner?.GetThemeBeingUsed();
            var theme = themeBeingUsed?.ToLegacyTheme();
            // Only screens and blocks of a web flow qualify; any other owner yields no commands.
            var eventOwner = widget.Owner as AbstractWebInteractiveContentNode;
            var webFlow = eventOwner is WebScreen || eventOwner is WebBlock ? eventOwner.GetParent() as WebFlow : null;
            // The entity is the one whose records the enclosing list or record widget shows.
            var compositeWidget = widget.FindParentWidgetThatBehavesAs<ICompositeWidget>(true);
            var entity = (compositeWidget as ICompositeWidget)?.GetMasterEntity();
            if (entity == null || theme == null || webFlow == null)
                yield break;
            // Falls back to a proxy when the theme has no menu, so the later lookups still receive
            // a menu object.
            var menu = Menu.TryGetMenuOrProxyWhenThereIsNoMenu(themeBeingUsed);
            var entityPrettyName = entity.GetPrettyNameAllowingInvalidChars();
            var entityPrettyNamePlural = entity.GetPrettyNamePluralAllowingInvalidChars();
            // Record widgets read ".Record." and list widgets ".List.Current.", so a TableRecords
            // named T over Order gives "T.List.Current.Order.".
            var prefix = compositeWidget.Name + (compositeWidget.BehavesAs<IRecordCompositeWidget>() ? ".Record." : ".List.Current.") + entity.Name + ".";
            // The list screen is looked up by the entity's plural pretty name and may be null; the
            // delete and edit paths each decide whether they need it.
            var listScreen = TryGetListScreen(menu, webFlow, entityPrettyNamePlural);

            // Both commands build expressions from the identifier attribute, such as the click
            // argument and the visibility test.
            if (entity.GetIdentifier() != null) {
                var deleteCommand = GetLinkToScreenCommand(theme, LinkToScreenCommandType.Delete, widget, compositeWidget, webFlow, entity, presenter, menu, entityPrettyName, entityPrettyNamePlural, existingDestination, prefix, listScreen);
                if (deleteCommand != null)
                    yield return deleteCommand;
                var editCommand = GetLinkToScreenCommand(theme, LinkToScreenCommandType.Edit, widget, compositeWidget, webFlow, entity, presenter, menu, entityPrettyName, entityPrettyNamePlural, existingDestination, prefix, listScreen);
                if (editCommand != null)
                    yield return editCommand;
            }
        }

        /// <summary>
        /// Returns null whenever no command applies. The delete branch returns on every path, so
        /// the edit region runs only for the Edit type.
        /// </summary>
        private static Triplet<string, Icon, Action<IObjectWithDestinationProperty, Action<IDestination>>> GetLinkToScreenCommand(AbstractTheme theme, LinkToScreenCommandType type, AbstractWebWidget widget, AbstractWidget compositeWidget, WebFlow webFlow, AbstractEntity entity, IPresenter presenter, Menu menu, string entityPrettyName, string entityPrettyNamePlural, IDestination existingDestination, string prefix, WebScreen listScreen) {
            IInputParameter idParam;

            if (type == LinkToScreenCommandType.Delete) {
                //  Delete
                if (compositeWidget == null)
                    return null;
                var eventOwner = compositeWidget.Owner as AbstractWebInteractiveContentNode;
                if (eventOwner == null)
                    return null;
                // Only a Button, or a Text whose value contains "delete" in any case, is offered a
                // delete link.
                if (!(widget is Button || (widget is Text && ((Text) widget).Value != null && ((Text) widget).Value.ContainsIgnoreCase("delete"))))
                    return null;
                // Single requires the entity to have exactly one DeleteEntity action and throws
                // otherwise.
                var deleteAction = entity.EntityActions.OfType<DeleteEntity>().Single();
                var deleteScreenActionName = "Delete" + entityPrettyName;
                bool forList = (compositeWidget is TableRecords);
                if (forList)
                {
                    type = LinkToScreenCommandType.DeleteFromList;
                }
                else
                {
                    // A single-record delete sends the user to the list screen afterwards, so it
                    // is offered only when a list screen was found.
                    if (listScreen == null)
                        return null;
                }
                // A reusable action must have the expected name, directly execute the entity's
                // delete, and take either one integer input (list case) or no input.
                // FirstIfSingleOrDefault gives null when several actions match, which leads to the
                // "New" command.
                var existingScrenAction = forList
                    ? eventOwner.ScreenActions.Where(screenAction => screenAction.Name == deleteScreenActionName && screenAction.InputParameters.IsSingle() && screenAction.InputParameters.Single().Type == entity.OwnerESpace.GetIntegerType() && screenAction.GetDirectChildrenOfType<AbstractExecuteAction>().Any(executeAction => executeAction.Action == deleteAction)).FirstIfSingleOrDefault()
                    : eventOwner.ScreenActions.Where(screenAction => screenAction.Name == deleteScreenActionName && screenAction.InputParameters.IsEmpty() && screenAction.GetDirectChildrenOfType<AbstractExecuteAction>().Any(executeAction => executeAction.Action == deleteAction)).FirstIfSingleOrDefault();
                if (existingScrenAction != null) {
                    // When the widget already points at this action, offering to link to it again
                    // would change nothing.
                    if (existingScrenAction == existingDestination)
                        return null;
                    return Triplet.Create("Link to '" + existingScrenAction.GetDisplayNameUsedInReference(widget).Replace("_", "__") + "' " + AbstractScreenActionFlowKind<WebScreenAction.Kind>.Instance.DisplayName, existingScrenAction.Icon, new Action<IObjectWithDestinationProperty, Action<IDestination>>((obj, destinationSetter) => {
                        destinationSetter(existingScrenAction);

                        SetAnimationAndSetupSubmitWidget(type, obj, entity, entityPrettyName, prefix, presenter.Aggregator, null);
                    }));
                }
                return Triplet.Create("Link to New '" + deleteScreenActionName.Replace("_", "__") + "' " + AbstractScreenActionFlowKind<WebScreenAction.Kind>.Instance.DisplayName, AbstractScreenActionFlowKind<WebScreenAction.Kind>.Instance.Icon, new Action<IObjectWithDestinationProperty, Action<IDestination>>((obj, destinationSetter) => {

                    // The list template is chosen by the TableRecords check, matching the forList
                    // decision above.
                    var template = eventOwner.GetIntelliWarpProvider().GetTemplateScreenAction(compositeWidget is TableRecords ? "DeleteFromTableRecords" : "Delete");
                    var screenAction = presenter.Aggregator.CloneFromTemplate(template, eventOwner);
                    screenAction.SetName(deleteScreenActionName);

                    var entityPrettyNameAllowingInvalidChars = entity.GetPrettyNameAllowingInvalidChars();
                    presenter.Aggregator.ReplaceText(screenAction, "R_EntityPrettyNameAllowingInvalidCharsLowerCase_R", entityPrettyNameAllowingInvalidChars.ToLower());
                    // The template's delete slot is its one direct execute action with no action
                    // assigned yet; Single fails if the template has none or several.
                    var deleteExecuteAction = screenAction.GetDirectChildrenOfType<AbstractExecuteAction>().Single(act => act.Action == null);
                    deleteExecuteAction.Action = deleteAction;
                    // For prefix "T.List.Current.Order." and identifier Id, the argument becomes
                    // "T.List.Current.Order.Id".
                    deleteExecuteAction.Arguments.Single().SetValue(prefix + entity.GetIdentifier().Name);
                    // Skip(1) drops the entity itself, leaving only the entities it extends, each
                    // needing its own delete.
                    var extendedEntities = entity.GetSelfAndAllExtendedEntities().Skip(1);
                    if (!extendedEntities.IsEmpty()) {
                        // LastIndexOf starts before the trailing dot, so "T.List.Current.Order."
                        // cuts back to "T.List.Current", and an extended entity Ext is addressed
                        // as "T.List.Current.Ext.Id".
                        var startPath = prefix.Substring(0, prefix.LastIndexOf(".", prefix.Length - 2));
                        foreach (var extendedEntity in extendedEntities) {
                            var extendedDelete = new ExecuteAction(screenAction, null) {Action = extendedEntity.EntityActions.OfType<DeleteEntity>().Single()};
                            extendedDelete.Arguments.Single().SetValue(startPath + "." + extendedEntity.Name + "." + extendedEntity.GetIdentifier().Name);
                            // Each new delete goes just after the previous one, before that
                            // action's successor, so the deletes run in the order of
                            // GetSelfAndAllExtendedEntities.
                            InsertBefore(deleteExecuteAction.Links.Single().TargetNode, extendedDelete);
                            deleteExecuteAction = extendedDelete;
                        }
                    }

                    if (forList) {
                        // The text up to the first dot is the TableRecords name, for example "T"
                        // from "T.List.Current.Order.".
                        var shortPrefix = prefix.Substring(0, prefix.IndexOf('.'));
                        presenter.Aggregator.ReplaceText(screenAction, "R_TableRecords_R", shortPrefix);
                    }
                    else {
                        var webDestination = screenAction.GetDirectChildrenOfType<WebDestination>().Single();
                        // The single-record template ends in a destination, which is pointed at
                        // the list screen found earlier.
                        webDestination.DestinationProperty.AsPropertyDescriptor.SetValue(webDestination, listScreen);
                    }

                    presenter.Aggregator.StartStarsAnimation(screenAction);
                    presenter.Aggregator.RegisterIntelliwarpOperation(LegacyIntelliWarpOperationType.Create, AbstractScreenActionFlowKind<WebScreenAction.Kind>.Instance);
                    destinationSetter(screenAction);
                    SetAnimationAndSetupSubmitWidget(type, obj, entity, entityPrettyName, prefix, presenter.Aggregator, null);
                }));
            }

            #region Edit

            // EDIT

            var isFormType = type == LinkToScreenCommandType.Edit;
            // isFormType is always true here, since only the Edit type reaches this code; no
            // matching attributes means no edit screen can be generated.
            var relevantAttributes = LegacyWidgetDropHandler
                .GetAttributes(theme, entity, isFormType, false, ((AbstractWebContentNode) widget.Owner).AbstractContentNodeKind, _ => true, null)
                .Cast<AbstractEntityAttribute>()
                .ToArray();
            if (relevantAttributes.IsEmpty())
                return null;

            var screenName = GetEditScreenName(entityPrettyName);
            // idParam receives the existing screen's identifier parameter, which the reuse command
            // binds to the record's identifier.
            var existingScreen = TryGetExistingEditScreen(menu, listScreen, entity, entityPrettyNamePlural, screenName, out idParam);
            if (existingScreen != null) {
                if (existingScreen == existingDestination)
                    return null;
                // When the widget already sits on that edit screen and reads the same entity's
                // record, a link would just reopen the current screen, so none is offered.
                if (widget.Owner == existingScreen && prefix.EndsWith("." + entity.Name + "."))
                    return null;
                return Triplet.Create("Link to '" + existingScreen.GetDisplayNameUsedInReference(widget).Replace("_", "__") + "' " + WebScreen.Kind.Instance.DisplayName, existingScreen.Icon, new Action<IObjectWithDestinationProperty, Action<IDestination>>((obj, destinationSetter) => {
                    destinationSetter(existingScreen);

                    SetAnimationAndSetupSubmitWidget(type, obj, entity, entityPrettyName, prefix, presenter.Aggregator, idParam);
                }));
            }

            if (entity.GetIdentifier() == null)
                return null;

            var layout = theme.GetEditScreenLayout(isFormType, false);
            if (layout == null)
                return null;
            // The new screen is tied to the list screen only when that list screen shows this same
            // entity.
            var entityListScreen = TryGetMasterEntity(listScreen, compositeWidget as ICompositeWidget) == entity ? listScreen : null;
            return Triplet.Create("Link to New '" + screenName.Replace("_", "__") + "' " + WebScreen.Kind.Instance.DisplayName, WebScreen.Kind.Instance.Icon, new Action<IObjectWithDestinationProperty, Action<IDestination>>((obj, destinationSetter) => {
                var editScreen = CreateDetailsScreen(theme, presenter, webFlow, screenName, entity, entityListScreen, true, relevantAttributes, layout);
                AutomaticallyPlaceNewDetailsScreen(editScreen, listScreen);
                destinationSetter(editScreen);
                // The new edit screen's single SerializableInputParameter is its identifier input,
                // which receives the clicked record's identifier.
                SetAnimationAndSetupSubmitWidget(type, obj, entity, entityPrettyName, prefix, presenter.Aggregator, editScreen.InputParameters.OfType<SerializableInputParameter>().Single());
            }));

            #endregion
        }

        private static void SetVisibleProperty(AbstractEntity entity, string prefix, INonReferenceSubmitWidget submitWidget) {
            // Builds an expression such as "T.List.Current.Order.Id <> " followed by the entity's
            // null identifier, so the widget only shows when there is a current record.
            submitWidget.SetVisible(prefix + entity.GetIdentifier().Name + " <> " + entity.GetNullIdentifier());
        }

        private static void SetAnimationAndSetupSubmitWidget(LinkToScreenCommandType type, IObjectWithDestinationProperty obj, AbstractEntity entity, string entityPrettyName, string prefix, ServiceStudio.Presenter.IBaseAggregatorPresenter aggregator, IInputParameter idParam) {
            // obj must be the on-click event of a submit widget; its parent is the widget being
            // configured.
            var submitWidget = (INonReferenceSubmitWidget)((AbstractSubmitWidgetOnClickEvent)obj).GetParent();

            var submitWidgetIntelliWarpProvider = submitWidget.AsAbstractObject.GetIntelliWarpProvider();

            aggregator.StartStarsAnimation(submitWidget.AsAbstractObject);
            aggregator.RegisterIntelliwarpOperation(LegacyIntelliWarpOperationType.Create, submitWidget.AsAbstractObject.AbstractObjectKind);

            // Remove unused arguments
            submitWidget.GetOnClickEvent().Arguments.Where(arg => arg.Parameter == null).ToArray().Apply(arg => arg.Delete());
            // For Edit, exactly one remaining argument must be bound to idParam, or Single throws.
            // Delete types leave arguments alone after the cleanup above.
            if (!type.IsOneOf(LinkToScreenCommandType.Delete, LinkToScreenCommandType.DeleteFromList))
                submitWidget.GetOnClickEvent().Arguments.Single(arg => arg.Parameter == idParam).SetValue(prefix + entity.GetIdentifier().Name);

            SetVisibleProperty(entity, prefix, submitWidget);

            var labelOrFirstSmallTextAttribute = entity.GetLabelOrFirstSmallTextAttribute();
            var uiGenericParameter = entity.GetPrettyNameAllowingInvalidChars();

            string message;
            // With label attribute Name and prefix "T.List.Current.Order.", the text concatenates
            // the quoted literals around T.List.Current.Order.Name into one expression. Without a
            // label attribute, it uses the entity's pretty name only.
            if (type.IsOneOf(LinkToScreenCommandType.Delete, LinkToScreenCommandType.DeleteFromList)) {
                if (labelOrFirstSmallTextAttribute == null)
                    message = "\"This operation can't be undone. Are you sure you want to delete this " + uiGenericParameter + "? Click OK to proceed.\"";
                else
                    message = "\"This operation can't be undone. Are you sure you want to delete the '\" + " + prefix + labelOrFirstSmallTextAttribute.Name + " + \"' " + uiGenericParameter + "? Click OK to proceed.\"";
            }
            else
                message = null;

            // Template strings are fetched with a null theme from the submit widget's own
            // provider, giving the words used in titles and labels.
            var editTemplateString = submitWidgetIntelliWarpProvider.GetTemplateString("Edit", (ITheme) null);
            var deleteTemplateString = submitWidgetIntelliWarpProvider.GetTemplateString("Delete", (ITheme) null);

            // Links receive a title naming the record; all other submit widgets are handled in the
            // else branch.
            var referenceSubmitWidget = submitWidget as Link;
            if (referenceSubmitWidget != null) {
                if (labelOrFirstSmallTextAttribute == null) {
                    if (type == LinkToScreenCommandType.Edit)
                        referenceSubmitWidget.SetTitle("\"" + editTemplateString + " " + uiGenericParameter + "\"");
                    else
                        referenceSubmitWidget.SetTitle("\"" + deleteTemplateString + " " + uiGenericParameter + "\"");
                }
                else {
                    if (type == LinkToScreenCommandType.Edit)
                        referenceSubmitWidget.SetTitle("\"" + editTemplateString + " '\" + " + prefix + labelOrFirstSmallTextAttribute.Name + " + \"'\"");
                    else
                        referenceSubmitWidget.SetTitle("\"" + deleteTemplateString + " '\" + " + prefix + labelOrFirstSmallTextAttribute.Name + " + \"'\"");
                }
                // Delete posts the page without validation, DeleteFromList uses Ajax without
                // validation, and Edit simply navigates with the confirmation cleared.
                if (type == LinkToScreenCommandType.Delete) {
                    referenceSubmitWidget.OnClick.Method = Method.Submit;
                    referenceSubmitWidget.OnClick.Validation = Validation.None;
                    referenceSubmitWidget.OnClick.SetConfirmationMessage(message);
                }
                else if (type == LinkToScreenCommandType.DeleteFromList) {
                    referenceSubmitWidget.OnClick.Method = Method.Ajax;
                    referenceSubmitWidget.OnClick.Validation = Validation.None;
                    referenceSubmitWidget.OnClick.SetConfirmationMessage(message);
                }
                else {
                    referenceSubmitWidget.OnClick.Method = Method.Navigate;
                    referenceSubmitWidget.OnClick.SetConfirmationMessage(null);
                }
            }
            else {
                // An EmailLink keeps its arguments and visibility but is given no label, method or
                // confirmation.
                if (submitWidget is EmailLink)
                    return;
                var button = (Button) submitWidget;
                // The label is only replaced when it is unset or still the default, so a label set
                // by the user survives.
                if (button.Label == null || button.Label.GetText() == button.LabelDefaultValue) {
                    if (type == LinkToScreenCommandType.Edit)
                        button.SetLabel("\"" + editTemplateString + "\"");
                    else
                        button.SetLabel("\"" + deleteTemplateString + "\"");
                }
                // Buttons get the same method, validation and confirmation rules as links.
                if (type == LinkToScreenCommandType.Delete)
                {
                    button.OnClick.Method = Method.Submit;
                    button.OnClick.Validation = Validation.None;
                    button.OnClick.SetConfirmationMessage(message);
                }
                else if (type == LinkToScreenCommandType.DeleteFromList)
                {
                    button.OnClick.Method = Method.Ajax;
                    button.OnClick.Validation = Validation.None;
                    button.OnClick.SetConfirmationMessage(message);
                }
                else
                {
                    button.OnClick.Method = Method.Navigate;
                    button.OnClick.SetConfirmationMessage(null);
                }
            }
        }

        #endregion
    }
}
