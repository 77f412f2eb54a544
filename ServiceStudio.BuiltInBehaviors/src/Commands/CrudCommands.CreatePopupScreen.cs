/*
 * Builds a popup screen for an entity from a template and, in the edit variant, generates the
 * logic of its Save action. CreatePopupScreen fills either a form or a ShowRecord widget by
 * dropping each chosen attribute onto it. When the entity exposes create and change actions, it
 * also moves the buttons container and retypes the Save action's local variable. It then calls
 * PrepareDetailsScreenActions, which rewires the template's save node across the entity and its
 * extended entities and inserts email and unique-index checks ahead of the form-validity branch.
 * MoveButtonsContainer only repositions widgets and clears one style.
 */
#nullable disable
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using ServiceStudio.Commands.LegacyIntelliWarp;
using ServiceStudio.DragDrop;
using ServiceStudio.Model;
using static ServiceStudio.Model.EntityActions;
using static ServiceStudio.Model.Flows;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Nodes;
using static ServiceStudio.Model.Variables;
using static ServiceStudio.Model.WebWidgets;
using ServiceStudio.Presenter;
using ServiceStudio.Undo;

namespace ServiceStudio.Commands
{
    public static partial class CrudCommands
    {
        /// <summary>
        /// The screen template must hold exactly one execute-action node bound to a
        /// CreateOrUpdateEntity, one screen action named Save and, in Save, exactly one direct If
        /// whose condition reads form.Name + ".Valid". LINQ Single throws InvalidOperationException
        /// if any of these is missing or repeated. The save chain starts from entity and reads
        /// entities from the second element on, so the first element is expected to be entity.
        /// </summary>
        private static void PrepareDetailsScreenActions(AbstractEntity entity, AbstractEntityAttribute[] relevantAttributes,
            IEnumerable<AbstractEntity> entities, ILegacyIntelliWarp iwprovider, WebScreen screen, string entityPrettyNameAllowingInvalidChars, CustomWidget form)
        {
            var createDashboardEntryOrUpdateAction = screen.GetAllChildrenOfType<AbstractExecuteAction>().Single(n => n.Action is CreateOrUpdateEntity);
            // Rebinds the template's save node to this entity's own CreateOrUpdateEntity action,
            // and the entity must expose exactly one.
            createDashboardEntryOrUpdateAction.Action = entity.EntityActions.OfType<CreateOrUpdateEntity>().Single();
            // The single argument is the record expression, for example Form1.Record.Customer for
            // form Form1 and entity Customer.
            createDashboardEntryOrUpdateAction.Arguments.Single().SetValue(form.Name + ".Record." + entity.Name);
            var parent = entity;
            // insertPoint tracks the earliest save in the chain, so each new parent save and its
            // Id assignment go ahead of it.
            AbstractExecuteAction insertPoint = createDashboardEntryOrUpdateAction;
            foreach (var createParent in entities.Skip(1))
            {
                // A new ExecuteAction is created for each parent entity, but its node is placed
                // ahead of the previous save in the chain by InsertBefore below.
                var parentCreateOrUpdate = new ExecuteAction(createDashboardEntryOrUpdateAction.Parent, null)
                {
                    Action = createParent.EntityActions.OfType<CreateOrUpdateEntity>().Single()
                };

                parentCreateOrUpdate.Arguments.Single().SetValue(form.Name + ".Record." + createParent.Name);

                InsertBefore(insertPoint, parentCreateOrUpdate);

                var assign = new Assign(createDashboardEntryOrUpdateAction.Parent);
                var assignment = new Assignment(assign);
                // The identifier of the previous entity in the chain (parent) takes the Id of the
                // record just saved. For the chain A, B, C the flow is: save C, B.Id = C.Id, save
                // B, A.Id = B.Id, save A.
                assignment.SetVariable(form.Name + ".Record." + parent.Name + "." + parent.GetIdentifier().Name);
                // Reads the Id output of the parent's save node through that node's name.
                assignment.SetValue(parentCreateOrUpdate.Name + "." + "Id");
                InsertBefore(insertPoint, assign);
                insertPoint = parentCreateOrUpdate;
                parent = createParent;
            }

            screen.OwnerESpace.GetAnonymousStructure(relevantAttributes.Select(att => att.GetParent()).Distinct());

            var saveAction = screen.ScreenActions.Single(action => action.Name == "Save");

            // Must match the template's If condition text exactly, because the lookup below
            // compares condition text as a string.
            var ifValidAttributes = $"{form.Name}.Valid";

            var validationStartingIf = saveAction.GetDirectChildrenOfType<ServiceStudio.Model.Nodes.If>().Single(branch => branch.Condition.GetText() == ifValidAttributes);

            var emailType = screen.OwnerESpace.GetEmailType();
            // Attributes typed as the basic Email type, or whose final type is the eSpace's email
            // type, each get their own check.
            foreach (var attr in relevantAttributes.Where(a => a.AttributeType is var aDataType && (aDataType is BasicTypes.Email || AbstractType.GetFinalType(aDataType) == emailType)))
            {
                var emailIf = new ServiceStudio.Model.Nodes.If(saveAction);
                emailIf.Label = "Valid " + attr.Label;
                var attrName = $"{form.Name}.Record.{attr.GetParent().Name}.{attr.Name}";
                // Empty values pass, so an optional email field is not rejected, while any other
                // value must pass EmailAddressValidate.
                emailIf.SetCondition($"{attrName} = \"\" or EmailAddressValidate({attrName})");

                InsertBefore(validationStartingIf, emailIf);

                emailIf.SwapConnectors();

                // Failure branch, placed 1553 units to the right of its If and then arranged
                // within the Save flow.
                var emailAssign = new Assign(saveAction)
                {
                    Label = "Invalid " + attr.Label,
                    X = emailIf.X + 1553,
                    Y = emailIf.Y
                };
                // Rejoins the flow at the form-validity If, so both outcomes of the email check
                // continue to it.
                emailAssign.LinkTo(validationStartingIf);
                FlowArrange.ArrangeNodesInFlow(saveAction, emailAssign.ToEnumerable());

                // Finds the one validated form widget bound to this attribute, whose Valid and
                // ValidationMessage are set on failure. Single throws if there is not exactly one,
                // so the attribute drops must already have created it.
                var validationWidgetAttribute = (AbstractObject)form.GetAllChildrenOfType<IWidgetWithVariables>().Single(w => w is IWidgetWithParentEditRecordAndValidation
                    && w.TryGetAttribute() == attr);

                var assignValidity = new Assignment(emailAssign);
                assignValidity.SetVariable(validationWidgetAttribute.Name + ".Valid");
                assignValidity.SetValue("False");

                var assignValidationMessage = new Assignment(emailAssign);
                assignValidationMessage.SetVariable(validationWidgetAttribute.Name + ".ValidationMessage");
                // The InvalidEmail template string is wrapped in quotes so it becomes a text
                // literal in the expression.
                assignValidationMessage.SetValue($"\"{iwprovider.GetTemplateString("InvalidEmail", null)}\"");

                emailIf.LinkTo(emailAssign);
            }

            // Collects unique indexes of the chain's entities that include at least one shown
            // attribute. Reversing here and reversing the result again below keeps the entity
            // order but reverses each entity's indexes. For entities [A, B] with indexes a1, a2
            // and b1, b2, the loop visits a2, a1, b2, b1.
            var entityIndexes = entities.Reverse().SelectMany(entity => entity.GetEntityIndices())
                .Where(i => i.Unique && i.GetIndexAttributes().Any(x => relevantAttributes.Contains(x.GetAttribute()))).ToArray();

            // With no such index, nothing more is added to Save.
            if (entityIndexes.IsEmpty())
                return;

            foreach (var index in entityIndexes.Reverse())
            {
                // attrs keeps only the index attributes shown on the form. They drive the node
                // names, labels and messages, while the query filters below use every index
                // attribute.
                IEnumerable<AbstractEntityAttribute> attrs = index.GetIndexAttributes().Select(x => x.GetAttribute()).Intersect(relevantAttributes);

                // The aggregate is named from the first shown attribute's label in Pascal case and
                // plural form.
                var readRepeatedAttributes = new DataSet(saveAction, "GetRepeated" + attrs.First().Label.ToPascalCase().ToPlural());
                var dataSetDataTable = new DataTable(readRepeatedAttributes);
                InsertBefore(validationStartingIf, readRepeatedAttributes);

                var attrEntity = index.GetParent();
                var attrIdentifier = attrEntity.GetIdentifier();
                var addOperation = dataSetDataTable.AddSource(attrEntity);
                // Excludes the record being saved, so an update that keeps its own values is not
                // reported as a duplicate.
                var filter = dataSetDataTable.PrefixWithAlias(addOperation, attrIdentifier.Name) +
                             " <> " +
                             form.Name + ".Record." + attrEntity.Name + "." +
                             attrIdentifier.Name;
                dataSetDataTable.AddFilter(filter);

                // For a unique index on Email of Customer with form Form1, the filters are
                // <alias>.Id <> Form1.Record.Customer.Id and <alias>.Email =
                // Form1.Record.Customer.Email. The alias prefix comes from PrefixWithAlias. A
                // multi-attribute index matches only when every attribute is equal.
                foreach (var indAttribute in index.GetIndexAttributes().Select(x => x.GetAttribute()))
                {
                    filter =
                        dataSetDataTable.PrefixWithAlias(addOperation, indAttribute.Name) +
                        " = " + form.Name + ".Record." + attrEntity.Name +
                        "." + indAttribute.Name;
                    dataSetDataTable.AddFilter(filter);
                }

                dataSetDataTable.MakeAttributesInUseVisible();

                var ifUniqueAtribute = new ServiceStudio.Model.Nodes.If(saveAction);
                ifUniqueAtribute.Label = "Unique " + attrs.First().Label;
                // The record counts as unique when the aggregate returns no rows.
                ifUniqueAtribute.SetCondition($"{readRepeatedAttributes.Name}.List.Empty");

                InsertBefore(validationStartingIf, ifUniqueAtribute);

                ifUniqueAtribute.SwapConnectors();

                // Same shape as the email check: a failure branch at the same offset that rejoins
                // the form-validity If.
                var assignValue = new Assign(saveAction)
                {
                    Label = "Repeated " + attrs.First().Label,
                    X = ifUniqueAtribute.X + 1553,
                    Y = ifUniqueAtribute.Y
                };
                assignValue.LinkTo(validationStartingIf);
                FlowArrange.ArrangeNodesInFlow(saveAction, assignValue.ToEnumerable());

                // Every shown attribute of the index is marked invalid with the same message.
                foreach (var attr in attrs)
                {
                    var attribute = (AbstractObject)form.GetAllChildrenOfType<IWidgetWithVariables>().Single(w => w is IWidgetWithParentEditRecordAndValidation
                        && w.TryGetAttribute() == attr);

                    var assignValidity = new Assignment(assignValue);
                    assignValidity.SetVariable(attribute.Name + ".Valid");
                    assignValidity.SetValue("False");

                    var assignValidationMessage = new Assignment(assignValue);
                    assignValidationMessage.SetVariable(attribute.Name + ".ValidationMessage");
                    var and = " " + iwprovider.GetTemplateString("And", null) + " ";
                    // The message is the Duplicate_Prefix text, the entity's pretty name, the
                    // Duplicate_Middle text, and the attributes' pretty names joined by the And
                    // template text, all wrapped in quotes.
                    assignValidationMessage.SetValue("\"" + iwprovider.GetTemplateString("Duplicate_Prefix", null) + " " +
                            entityPrettyNameAllowingInvalidChars + " " + iwprovider.GetTemplateString("Duplicate_Middle", null) + " " +
                            attrs.Select(x => x.Name.CalculatePrettyNameAllowingInvalidChars()).StrCat(and) + "\"");
                }

                ifUniqueAtribute.LinkTo(assignValue);
            }
        }

        /// <summary>
        /// Asserts two preconditions up front: the theme is not mobile, and foreignAttr, when
        /// given, is not among relevantAttributes. forPopupEdit chooses between an editable form
        /// body and a ShowRecord body.
        /// </summary>
        private static WebScreen CreatePopupScreen(AbstractTheme theme, bool forPopupEdit, IPresenter presenter, WebFlow webFlow, string screenName,
            AbstractEntity entity, AbstractEntityAttribute foreignAttr,
            AbstractWebInteractiveContentNode linkedFrom, bool creatingLink,
            AbstractEntityAttribute[] relevantAttributes, IWebBlock layout)
        {
            theme.Mobile.MustBeFalse();

            if (foreignAttr != null)
                relevantAttributes.Contains(foreignAttr).MustBeFalse();

            // The entity together with its extended entities, used both for the template and for
            // the save chain.
            var entityParents = entity.GetSelfAndAllExtendedEntities();
            var intelliwarpProvider = webFlow.GetIntelliWarpProvider();
            var entityPrettyName = entity.GetPrettyName();
            var entityPrettyNameAllowingInvalidChars = entity.GetPrettyNameAllowingInvalidChars();

            var screen = GetInitializedPopupScreenFromTemplate(
                theme, forPopupEdit, presenter.Aggregator, webFlow, screenName, entity, foreignAttr, layout,
                entityParents, intelliwarpProvider, entityPrettyName, entityPrettyNameAllowingInvalidChars);

            if (forPopupEdit)
            {
                // The template must contain exactly one CustomWidget form, and that form must hold
                // exactly one Container for the buttons.
                var form = screen.GetAllChildrenOfType<AbstractWidget>().OfType<CustomWidget>().Single();
                var buttonsContainer = form.GetAllChildrenOfType<ServiceStudio.Model.WebWidgets.Container>().Single();

                // Drops each attribute onto the form through the regular drop handler, run inside
                // UndoManager.IgnoreIntelliWarpOperationsIn.
                UndoManager.IgnoreIntelliWarpOperationsIn(presenter.Aggregator, () =>
                {
                    foreach (var attr in relevantAttributes)
                    {
                        DropHandler.HandleDrop(presenter.GetPresenterContext(), form, OverDropTargetRelativeLocation.Instance,
                            new DropParameters(attr, presenter, AllowedDropTypes.CopyOrCreate, false, null));
                    }
                });

                // Entities without create and change actions get a read-only screen, and no Save
                // logic is generated.
                if (!ExposesCreateAndChangeActions(entity))
                    SetDetailScreenAsReadOnly(screen, buttonsContainer);
                else
                {
                    MoveButtonsContainer(form, buttonsContainer);

                    // Retypes the Save action's single local variable to an anonymous structure
                    // built from the distinct entities owning the shown attributes.
                    var structure =
                        screen.OwnerESpace.GetAnonymousStructure(
                            relevantAttributes.Select(att => att.GetParent()).Distinct());
                    // Fix screen variable type
                    screen.ScreenActions.
                                Single(action => action.Name == "Save").
                                LocalVariables.Single().Type = structure;

                    // Runs after the drops, because it looks up the validation widgets those drops
                    // created.
                    PrepareDetailsScreenActions(entity, relevantAttributes, entityParents, intelliwarpProvider, screen, entityPrettyNameAllowingInvalidChars, form);
                }
            }
            else
            {
                var showRecord = screen.GetAllChildrenOfType<ShowRecord>().Single();

                UndoManager.IgnoreIntelliWarpOperationsIn(presenter.Aggregator, () =>
                {
                    foreach (var attr in relevantAttributes)
                    {
                        DropHandler.HandleDrop(presenter.GetPresenterContext(), showRecord, OverDropTargetRelativeLocation.Instance,
                            new DropParameters(attr, presenter, AllowedDropTypes.CopyOrCreate, false, null));
                    }
                });

                // The ShowRecord displays records of this entity.
                showRecord.MasterEntity = entity;
                // Mobile doesn't have an ending block, therefore no action is done when seetting fill to false and resizable to true, we need to set it manually
                if (theme.Mobile)
                {
                    showRecord.Width = showRecord.WidthDefaultValue;
                }
            }

            // Both paths finish with the stars animation, registration of an IntelliWarp Create
            // operation and filling of the layout placeholders.
            presenter.Aggregator.StartStarsAnimation(screen);
            presenter.Aggregator.RegisterIntelliwarpOperation(LegacyIntelliWarpOperationType.Create, AbstractWebInteractiveContentNodeKind<WebScreen.Kind>.Instance);
            screen.FillLayoutPlaceholders();
            return screen;
        }

        /// <summary>
        /// Moves the buttons container forward one step at a time until CanMoveAfter reports false.
        /// Then, if FirstIfSingleOrDefault yields a CustomPlaceholderWidget whose first child is a
        /// Container, that container's CustomStyle is cleared. Any other widget shape is left as it
        /// is.
        /// </summary>
        private static void MoveButtonsContainer(CustomWidget form, ServiceStudio.Model.WebWidgets.Container buttonsContainer)
        {
            while (buttonsContainer.CanMoveAfter())
            {
                buttonsContainer.MoveAfter();
            }
            var placeholder = ((AbstractWidget)form).GetChildWidgets().FirstIfSingleOrDefault() as CustomPlaceholderWidget;
            var cont = placeholder == null ? null : (((AbstractWidget)placeholder)).GetChildWidgets().FirstOrDefault() as ServiceStudio.Model.WebWidgets.Container;
            if (cont != null)
            {
                cont.CustomStyle = "";
            }
        }
    }
}
