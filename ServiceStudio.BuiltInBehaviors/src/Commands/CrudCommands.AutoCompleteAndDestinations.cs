/*
 * Scaffolds CRUD wiring for dropped web blocks and links. It turns a combo box into an
 * auto-complete input backed by a cloned template screen action, and it adds identifier lookup and
 * validation steps to a save action's flow. It also builds popup editor and info balloon links and
 * points links, buttons or other destination holders at existing or newly created details screens
 * or screen actions. Small predicates pick out foreign identifier attributes, delete actions and
 * the web block instances that match a drop. Each helper works on a model graph its caller passes
 * in, and it changes that graph directly.
 */
using System;
using System.Linq;
using BridaNia.Model.Implementation.Enumerations;
using BridaNia.RuntimeCommon;
using ServiceStudio.Commands.LegacyIntelliWarp;
using ServiceStudio.DragDrop;
using ServiceStudio.Framework.Expressions;
using ServiceStudio.Import;
using ServiceStudio.Presenter;
using ServiceStudio.Model;
using static ServiceStudio.Model.DataSetOperations;
using static ServiceStudio.Model.EntityActions;
using static ServiceStudio.Model.Flows;
using static ServiceStudio.Model.Nodes;
using static ServiceStudio.Model.Variables;
using static ServiceStudio.Model.WebWidgetEvents;
using static ServiceStudio.Model.WebWidgets;
using ServiceStudio.Model.Interfaces;

namespace ServiceStudio.Commands
{
    public static partial class CrudCommands
    {
        // The popup editor block's input parameter that receives the link's title.
        private const string LinkControlLabelValueInputParameter = "LinkControlLabelValue"; // chosen: the tree holds no value for this

        /// <summary>
        /// Replaces the combo box with an Input in the same slot and with the same name. It binds
        /// the web block instance's widget-id argument to that input, clones the "AutoComplete"
        /// template action as the instance's OnNotify destination, and fills in the template's
        /// placeholders. Before insertionPoint in the save action it adds a GetIdentifier call and
        /// an "Invalid?" If. The If's invalid path sets a validation message, and its other path
        /// stores the converted identifier in the form record. Returns the new input.
        /// </summary>
        private static Model.WebWidgets.Input CreateAutoCompleteInputWith(ILegacyIntelliWarp iwprovider, AbstractEntity entity, AbstractEntityAttribute labelAttr, AbstractTheme theme,
            AbstractWidget form, AbstractDataSet formSourceDataSet, AbstractWebInteractiveContentNode owner, IBaseAggregatorPresenter aggregator, AbstractEntityAttribute foreignIdAttr,
            ComboBox comboBox, string suffix, WebBlockInstance webBlockInstance, IInputParameter autoCompleteInputWidgetId, WebScreenAction save,
            IExecuteActionTarget getIdentifier, AbstractNode insertionPoint)
        {
            // Entities without an order-by attribute are sorted by their label attribute.
            AbstractEntityAttribute orderBy = entity.GetOrderBy() ?? labelAttr;
            var newExpression = LegacyWidgetDropHandler.GetAttrExpressionAndEnsureDataSourceExists(theme, form.Owner, form, formSourceDataSet,
                                owner.AbstractContentNodeKind, aggregator, foreignIdAttr, false, true, true);

            // The input's variable is the combo box's variable text, cut by the suffix length
            // through RightCut, joined with a dot to the attribute expression found above.
            var newVariable = StringUtils.RightCut(comboBox.Variable.GetText(), suffix.Length) + "." + newExpression;
            // Mandatory, name and index are read now because the combo box is deleted on the next
            // line and the new input must reuse them.
            var newMandatory = comboBox.Mandatory?.GetText();
            var comboBoxName = comboBox.Name;
            var comboBoxIndex = comboBox.GetIndexInParentSequence();

            comboBox.Delete();

            var input = new Model.WebWidgets.Input((IParent<AbstractTopLevelWidget>)comboBox.GetParent(), comboBoxName);
            // Moving to the captured index puts the input where the combo box was in the parent
            // sequence, not at the end.
            input.MoveToNewAbsoluteIndex(comboBoxIndex);
            input.SetName(comboBoxName);
            input.SetVariable(newVariable);
            input.SetMandatory(newMandatory);
            input.SetMaxLength(labelAttr.Length.AsIntegerLiteral());

            // Single throws unless exactly one argument targets the widget-id parameter; its value
            // becomes an expression naming the new input's Id.
            webBlockInstance.Arguments.Single(arg => arg.Parameter == autoCompleteInputWidgetId).SetValue($"{input.Name}.Id");
            aggregator.StartStarsAnimation(webBlockInstance);

            // CALL THE INTELLIWARP ANALYTICS FOR THE ZONE 1
            aggregator.RegisterIntelliwarpOperation(LegacyIntelliWarpOperationType.Change, AbstractInputKind<Model.WebWidgets.Input.Kind>.Instance);

            // 2nd - Clone detailed view template Action; add it to the flow; hook it up with OnNotify property in the web block instance;
            var autoCompleteTemplateAction = iwprovider.GetTemplateScreenAction("AutoComplete");
            var autoCompleteAction = aggregator.CloneFromTemplate<WebScreenAction>(autoCompleteTemplateAction, owner);
            // The action name is "AutoComplete" followed by the foreign attribute's label in
            // Pascal case.
            autoCompleteAction.SetName("AutoComplete" + StringUtils.ToPascalCase(foreignIdAttr.Label));

            // From now on, the block instance's notify event runs the cloned action.
            webBlockInstance.OnNotify.Destination = autoCompleteAction;
            aggregator.StartStarsAnimation(autoCompleteAction);

            // CALL THE INTELLIWARP ANALYTICS FOR THE ZONE 2
            aggregator.RegisterIntelliwarpOperation(LegacyIntelliWarpOperationType.Change, AbstractScreenActionFlowKind<WebScreenAction.Kind>.Instance);

            // Replacing all the text occurrences inside the action
            var entityPrettyName = entity.GetPrettyName();
            // These replacements act on the clone only. Each placeholder token in its text becomes
            // the matching entity, label attribute, identifier attribute or input name.
            aggregator.ReplaceText(autoCompleteAction, "R_EntityName_R", entity.Name);
            aggregator.ReplaceText(autoCompleteAction, "R_EntityPrettyName_R", entityPrettyName);
            aggregator.ReplaceText(autoCompleteAction, "R_LabelAttributeName_R", labelAttr.Name);
            aggregator.ReplaceText(autoCompleteAction, "R_IdAttributeName_R", entity.GetIdentifier().Name);
            aggregator.ReplaceText(autoCompleteAction, "R_InputName_R", input.Name);
            // The template must hold exactly one DataSet, or Single throws. Its table gets the
            // entity as a source, ordered by the attribute chosen above.
            var aggregateDataTable = autoCompleteAction.GetAllChildrenOfType<DataSet>().Single().Table;
            var entitySource = aggregateDataTable.AddSource(entity);
            aggregateDataTable.AddOrderBy(aggregateDataTable.PrefixWithAlias(entitySource, orderBy.Name), false);
            aggregateDataTable.MakeAttributesInUseVisible();

            // The call is created inside the save action and named after the input, so two
            // auto-completes on one form get distinct call names.
            var newGetIdentifier = new ExecuteAction(save, input.Name + "_GetIdentifier") {
                Action = getIdentifier
            };

            // 3rd - Connect the new Action to the existing one in the same place
            newGetIdentifier.Arguments.Single(arg => arg.Parameter.IsMandatory).SetValue($"{input.Name}.Id");
            // The called action must have exactly one mandatory and exactly one optional
            // parameter. The mandatory one receives the input's Id and the optional one receives
            // the form's record field.
            newGetIdentifier.Arguments.Single(arg => !arg.Parameter.IsMandatory).SetValue($"{form.Name}.Record{suffix}");
            // The call and then the If are each inserted before insertionPoint, so the flow runs
            // the call, then the If, then insertionPoint.
            InsertBefore(insertionPoint, newGetIdentifier);
            var ifInvalid = new ServiceStudio.Model.Nodes.If(save) {
                Label = "Invalid " + foreignIdAttr.Name + "?"
            };
            // A returned Identifier of -1 is what marks the typed text as not matching any record.
            ifInvalid.SetCondition($"{newGetIdentifier.Name}.Identifier = -1");
            InsertBefore(insertionPoint, ifInvalid);
            ifInvalid.SwapConnectors();

            Assign setValidation = new Assign(save)
            {
                Label = "Set Validation Message",
                X = ifInvalid.X + 1553,
                Y = ifInvalid.Y
            };

            // After marking the input invalid, the flow goes on to insertionPoint just as the
            // valid path does.
            setValidation.LinkTo(insertionPoint);
            FlowArrange.ArrangeNodesInFlow(save, setValidation.ToEnumerable<AbstractNode>());
            // Two assignments mark the input as not valid. They set its message to a literal made
            // of the "AutoComplete_Invalid" template string, a space and the entity's pretty name.
            var assignment = new Assignment(setValidation);
            assignment.SetVariable($"{input.Name}.Valid");
            assignment.SetValue("False");
            assignment = new Assignment(setValidation);
            assignment.SetVariable($"{input.Name}.ValidationMessage");
            assignment.SetValue(ExpressionsBuilder.Instance.Literal($"{iwprovider.GetTemplateString("AutoComplete_Invalid", null)} {entityPrettyName}"));

            ifInvalid.SwapConnectors();
            // The If's link now goes to setValidation. Its FalseLink, taken for a valid
            // identifier, receives the save assign next.
            ifInvalid.LinkTo(setValidation);

            var assignNewIdentifier = new Assign(save) { Label = $"Save {foreignIdAttr.Name}" };

            // The save assign is placed on the False link, so it runs only when the identifier is
            // not -1.
            FlowArrange.PlaceNodeInLink(ifInvalid.FalseLink, assignNewIdentifier, false);

            assignment = new Assignment(assignNewIdentifier);
            assignment.SetVariable($"{form.Name}.Record{suffix}");
            // The conversion follows the foreign attribute's underlying type. For Integer, a
            // result named X_GetIdentifier gives
            // IntegerToIdentifier(TextToInteger(X_GetIdentifier.Identifier)). For Text it goes
            // through TextToIdentifier. Any other type is checked to be LongInteger and converted
            // through TextToLongInteger.
            if (foreignIdAttr.Type.UnderlyingType == TypeKind.Integer)
                assignment.SetValue($"IntegerToIdentifier(TextToInteger({newGetIdentifier.Name}.Identifier))");
            else if (foreignIdAttr.Type.UnderlyingType == TypeKind.Text)
            {
                foreignIdAttr.Type.UnderlyingType.MustBeEqualTo(TypeKind.Text);
                assignment.SetValue($"TextToIdentifier({newGetIdentifier.Name}.Identifier)");
            }
            else
            {
                // Falling through here assumes the type is LongInteger; MustBeEqualTo checks that
                // assumption.
                foreignIdAttr.Type.UnderlyingType.MustBeEqualTo(TypeKind.LongInteger);
                assignment.SetValue($"LongIntegerToIdentifier(TextToLongInteger({newGetIdentifier.Name}.Identifier))");
            }

            aggregator.StartStarsAnimation(save);
            // CALL THE INTELLIWARP ANALYTICS FOR THE ZONE 4
            aggregator.RegisterIntelliwarpOperation(LegacyIntelliWarpOperationType.Change, AbstractScreenActionFlowKind<WebScreenAction.Kind>.Instance);

            // CacheResults is optional. FirstOrDefault leaves the instance untouched when no
            // argument has that name with a Boolean type, and arguments without a parameter are
            // skipped.
            var useCacheParameter = webBlockInstance.Arguments
                .FirstOrDefault(arg =>
                    arg.Parameter != null &&
                    arg.Parameter.Name == "CacheResults" &&
                    arg.Parameter.Type == BasicTypes.GetBooleanType(arg.OwnerESpace));

            if (useCacheParameter != null)
                useCacheParameter.SetValue("True");

            // The combo box no longer exists, so callers must use this input from now on.
            return input;
        }

        /// <summary>
        /// Finds an earlier instance of the same block family as the one just dropped. The
        /// just-dropped object is excluded, and SingleOrDefault throws if the drop produced more
        /// than one object. Auto-complete matches only auto-complete. Popup editor and popup info
        /// balloon match each other, so an existing info balloon counts as a match for a dropped
        /// popup editor.
        /// </summary>
        private static bool IsDroppedWebBlockInstance(AbstractWebBlockInstance webBlockInstance, DropResult dropResult, ReferenceWebBlock webBlock,
            ReferenceWebBlock autoComplete, ReferenceWebBlock popupEditor, ReferenceWebBlock popupInfoBalloon)
        {
            return webBlockInstance != dropResult.NewOrUpdatedObjects.SingleOrDefault() &&
                ((webBlock == autoComplete && webBlockInstance.SourceWebBlock == autoComplete) ||
                (webBlock.IsOneOf(new ReferenceWebBlock[] { popupEditor, popupInfoBalloon }) &&
                    webBlockInstance.SourceWebBlock.IsOneOf(new IServerWebBlock[] { popupEditor, popupInfoBalloon })));
        }

        /// <summary>
        /// An attribute qualifies when it has the master entity's identifier type and is not the
        /// entity's own identifier. A reference to the master counts; the entity's own Id does not.
        /// </summary>
        private static bool IsForeignIdentifierAttribute(AbstractEntityAttribute attr, AbstractEntity masterEntity, AbstractEntity entity)
        {
            return attr.Type == masterEntity.IdentifierType && attr != entity.GetIdentifier();
        }

        private static bool HasIdentifierTypeOf(SerializableInputParameter param, AbstractEntity masterEntity)
        {
            return param.Type == masterEntity.IdentifierType;
        }

        private static bool IsOtherThan(AbstractAttribute attr, AbstractEntityAttribute foreignAttr)
        {
            return attr != foreignAttr;
        }

        /// <summary>
        /// Finishes a popup drop. For an info balloon, it drops the theme's info balloon image next
        /// to the new instance and wraps it in a Link. For a popup editor, it either wraps the
        /// expression widget in a titled Link or reuses the given button, and it hooks linkedFrom's
        /// OnNotify to the instance. Both cases then name the widget, bind it to the block's
        /// link-id argument and link it to the popup screen. The widget is returned.
        /// </summary>
        private static AbstractSubmitWidget CreatePopupInfoBalloonEditorWith(DropResult dropResult, ReferenceWebBlock webBlock, ReferenceWebBlock popupInfoBalloon,
                AbstractEntity entity, AbstractEntityAttribute foreignAttr, IPresenter dropTargetPresenter, AbstractObject dropTarget, AbstractTheme theme,
                string prefix, Button button, InlineExpression expressionWidget, AbstractWebInteractiveContentNode linkedFrom,
                IInputParameter popupInfoBalloonLinkId, IInputParameter popupEditorLinkId, IInputParameter foreignIdParam,
                AbstractEntityAttribute[] relevantAttributes, IWebBlock layout)
        {
            // The drop must have produced exactly one object, and it must be a WebBlockInstance,
            // or this line throws.
            var webBlockInstance = (WebBlockInstance)dropResult.NewOrUpdatedObjects.Single();
            // The image is created only for the info balloon; the popup editor path never reads
            // it.
            var widget = webBlock == popupInfoBalloon
                ? (ServiceStudio.Model.WebWidgets.Image)DropHandler.HandleDrop(
                        dropTargetPresenter.GetPresenterContext(),
                        (IDropTarget)dropTarget, new BeforeOrAfterChildDropTargetRelativeLocation(webBlockInstance, false),
                        new DropParameters(theme.InfoBalloonImage, dropTargetPresenter, AllowedDropTypes.CopyOrCreate, false, null)).NewOrUpdatedObjects.Single()
                : null;

            // setting the new Infoballoon
            AbstractSubmitWidget encloseinthing;
            if (webBlock == popupInfoBalloon)
                encloseinthing = (Link)widget.EncloseIn(AbstractSubmitWidgetKind<Link.Kind>.Instance);
            // IF POPUPEDITOR: we want a label that represents the pointed entity
            else
            {
                var labelAttribute = entity.GetLabelOrFirstSmallTextAttribute();
                var outputExpression = LegacyIntelliWarpModelExtensions.GetIntelliWarpProvider(dropTarget)
                    .GetTemplateString("Edit", null);
                // With no label attribute, the title is a fixed literal: the "Edit" template text
                // plus the entity's pretty name. With a label attribute, it is an expression: the
                // template text, then a quote, then the record's label value, then a closing
                // quote.
                var titleExpression = labelAttribute == null ?
                    $"\"{outputExpression} {StringUtils.ToLabel(entity.GetPrettyName())}\"" :
                    $"\"{outputExpression} '\" + {prefix}{labelAttribute.Name} + \"'\"";

                // if the button is null, then a link is used; the button is used when the buttonlink for the screen was already a button
                if (button == null)
                {
                    var link = (Link)expressionWidget.EncloseIn(AbstractSubmitWidgetKind<Link.Kind>.Instance);
                    link.SetTitle(titleExpression);
                    encloseinthing = link;
                }
                else
                {
                    // A reused button shows only the template text. Its click becomes a plain
                    // Navigate with no confirmation message.
                    button.SetLabel($"\"{outputExpression}\"");
                    button.OnClick.Method = Method.Navigate;
                    button.OnClick.SetConfirmationMessage(null);
                    encloseinthing = button;
                }

                // The block must expose exactly one argument named LinkControlLabelValue. It
                // receives the same title as the link.
                var linkTitle = webBlockInstance.Arguments.Single(arg => arg.Parameter.Name == LinkControlLabelValueInputParameter);
                linkTitle.SetValue(titleExpression);

                // TrySetOnNotify is only called for the popup editor. Its boolean result goes to
                // AndCheckResult.
                global::BridaNia.RuntimeCommon.DebugExtensions.AndCheckResult(TrySetOnNotify(linkedFrom, entity, false, () => webBlockInstance, false, false));
            }

            var titleText = entity.GetPrettyName();

            SetVisibleProperty(entity, prefix, encloseinthing);
            encloseinthing.SetName(webBlock == popupInfoBalloon ? "PopupInfoBalloonLink" : "PopupEditorLink");

            // Set input value to link
            webBlockInstance.Arguments.Single(arg => arg.Parameter == (webBlock == popupInfoBalloon ? popupInfoBalloonLinkId : popupEditorLinkId)).SetValue($"{encloseinthing.Name}.Id");

            // The identifier expression is the prefix plus the identifier name. For example,
            // prefix "Order." with identifier "Id" gives "Order.Id".
            LinkToPopupScreen(theme, webBlock == popupInfoBalloon, entity, titleText,
                linkedFrom, foreignAttr, foreignIdParam, dropTargetPresenter, encloseinthing, $"{prefix}{entity.GetIdentifier().Name}", relevantAttributes, layout);
            dropTargetPresenter.Aggregator.StartStarsAnimation(webBlockInstance);
            return encloseinthing;
        }

        private static void SetExistingDetailsScreenAsDestination(IObjectWithDestinationProperty obj, System.Action<IDestination> destinationSetter,
            LinkToScreenCommandType type, AbstractEntity entity, string entityPrettyName, string prefix, IPresenter presenter, WebScreen existingScreen, IInputParameter idParam)
        {
            // The destination is set before the submit widget is set up, and the given idParam is
            // passed on unchanged.
            destinationSetter(existingScreen);
            SetAnimationAndSetupSubmitWidget(type, obj, entity, entityPrettyName, prefix, presenter.Aggregator, idParam);
        }

        private static void CreateNewDetailsScreenForOutputEntity(IObjectWithDestinationProperty obj, System.Action<IDestination> destinationSetter,
            LinkToScreenCommandType type, AbstractEntity entity, string entityPrettyName, string prefix, IPresenter presenter, WebScreen listScreen,
            AbstractTheme theme, WebFlow webFlow, string screenName, WebScreen entityListScreen, AbstractEntityAttribute[] relevantAttributes, IWebBlock layout)
        {
            // Case we used somebody else's details, we should create our own and link to it
            var newDetailsScreen = CreateDetailsScreen(theme, presenter, webFlow, screenName, entity, entityListScreen, true, relevantAttributes, layout);
            // The new screen is placed relative to listScreen before it becomes the destination.
            AutomaticallyPlaceNewDetailsScreen(newDetailsScreen, listScreen);
            destinationSetter(newDetailsScreen);
            // Single requires the new details screen to have exactly one input parameter. That
            // parameter is passed on as the id parameter.
            SetAnimationAndSetupSubmitWidget(type, obj, entity, entityPrettyName, prefix, presenter.Aggregator, newDetailsScreen.InputParameters.Single());
        }

        private static bool IsDeleteDetailsScreenAction(WebScreenAction screenAction, string deleteScreenActionName, DeleteEntity deleteAction, AbstractEntity entity)
        {
            // A details delete action needs the given name, exactly one Integer input, and a
            // direct child that executes deleteAction. An execute nested deeper does not count.
            return screenAction.Name == deleteScreenActionName && screenAction.InputParameters.IsSingle() &&
                screenAction.InputParameters.Single().Type == BasicTypes.GetIntegerType(entity.OwnerESpace) &&
                screenAction.GetDirectChildrenOfType<AbstractExecuteAction>().Any(executeAction => executeAction.Action == deleteAction);
        }

        private static bool IsDeleteListScreenAction(WebScreenAction screenAction, string deleteScreenActionName, DeleteEntity deleteAction)
        {
            // The list variant matches on name and on a direct execute of deleteAction, but it
            // must have no input parameters.
            return screenAction.Name == deleteScreenActionName && screenAction.InputParameters.IsEmpty() &&
                screenAction.GetDirectChildrenOfType<AbstractExecuteAction>().Any(executeAction => executeAction.Action == deleteAction);
        }

        private static void SetExistingScreenActionAsDestination(IObjectWithDestinationProperty obj, System.Action<IDestination> destinationSetter,
            WebScreenAction existingScreenAction, LinkToScreenCommandType type, AbstractEntity entity, string entityPrettyName, string prefix, IPresenter presenter)
        {
            destinationSetter(existingScreenAction);
            // Screen actions take no id parameter here, so null is passed.
            SetAnimationAndSetupSubmitWidget(type, obj, entity, entityPrettyName, prefix, presenter.Aggregator, null);
        }
    }
}
