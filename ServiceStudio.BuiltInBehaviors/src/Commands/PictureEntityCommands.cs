/*
 * Creates and finds "picture entities". For an entity X, a picture entity is a second entity whose
 * identifier has X's identifier type. It holds a binary picture attribute plus filename and
 * filetype text attributes, and it comes with a default image named after X. Three commands
 * (entity tree context menu, single-record table context menu, Import menu) import an image file
 * through ResourceCommands.AddResourceOrImage and then call TryCreatePictureEntity. Each command
 * first runs that method with testOnly true to decide whether it applies and what its label says.
 * The lookup helpers find an existing picture entity by attribute names, attribute types and the
 * default image name, so creation and lookup must stay in step. CreateImageWidget and
 * CreateChangePictureLink then build screen widgets bound to the picture attribute.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BridaNia.Model.Implementation;
using BridaNia.Model.Implementation.Enumerations;
using BridaNia.RuntimeCommon;
using ServiceStudio.Clone;
using ServiceStudio.Commands.LegacyIntelliWarp;
using ServiceStudio.DragDrop;
using ServiceStudio.Import;
using ServiceStudio.Model;
using static ServiceStudio.Model.EntityActions;
using static ServiceStudio.Model.Flows;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Nodes;
using static ServiceStudio.Model.Variables;
using static ServiceStudio.Model.WebWidgetEvents;
using static ServiceStudio.Model.WebWidgets;
using ServiceStudio.PluginAPI.Model.UI;
using ServiceStudio.Presenter;
using static ServiceStudio.Runtime;
using Image = ServiceStudio.Model.WebWidgets.Image;
using If = ServiceStudio.Model.WebWidgets.If;
using ITheme = ServiceStudio.Model.Interfaces.ITheme;
using static ServiceStudio.Model.Interfaces.WebWidgetInterfaces;

namespace ServiceStudio.Commands
{
    public static class PictureEntityCommands
    {
        /// <summary>
        /// Entity tree context menu entry that imports an image file and builds a picture entity
        /// for the right-clicked entity. It is offered only when a dry run of
        /// TryCreatePictureEntity succeeds.
        /// </summary>
        [Command(InteractionType.ESpaceTreeContextMenu, Icon=@"ServiceStudio.Framework/Images/Image.ico", ParentDisplayName = "Advanced")]
        public sealed class ImportImageFromEntityContextMenu : AutoRegistryCommand<ImportImageFromEntityContextMenu, AbstractEntity>
        {
            /// <summary>
            /// Client entities and entities of service eSpaces are excluded before the dry run. A
            /// dry run with testOnly true needs no image factory, so null is passed.
            /// </summary>
            protected override bool InnerAppliesTo(AbstractEntity target, IPresenter targetPresenter)
            {
                string pictureEntityName;
                Entity pictureEntity;
                return !target.IsClientEntity && !target.OwnerESpace.IsServiceEspace && TryCreatePictureEntity(target, null, true, out pictureEntityName, out pictureEntity, targetPresenter.Aggregator);
            }

            /// <summary>
            /// Only the out name from the dry run is needed here. TryCreatePictureEntity assigns it
            /// before any check, so it is set even when the dry run returns false.
            /// </summary>
            protected override string GetDisplayName(AbstractEntity target, IPresenter targetPresenter)
            {
                string pictureEntityName;
                Entity pictureEntity;
                TryCreatePictureEntity(target, null, true, out pictureEntityName, out pictureEntity, targetPresenter.Aggregator);
                // Underscores in the entity name are doubled so that they show as literal
                // underscores, while the single underscore before "Image" marks the menu access
                // key. For example, "My_Entity" becomes "Import _Image for 'My__Entity'
                // Entity...".
                return $"Import _Image for '{pictureEntityName.Replace("_", "__")}' Entity...";
            }

            protected override CommandResult InnerExecute(AbstractEntity target, IPresenter targetPresenter)
            {
                // The description passed in is the menu label with access-key markers removed.
                // Doubled underscores are first parked as non-breaking spaces, the remaining
                // single underscores are dropped, and the parked ones come back as one underscore.
                // Finally the trailing dots are trimmed. For "My_Entity" this gives "Import Image
                // for 'My_Entity' Entity".
                CommandResult result = ResourceCommands.AddResourceOrImage(
                    targetPresenter.Aggregator,
                    target.OwnerESpace,
                    CollectionIndex.Images,
                    GetDisplayName(target, targetPresenter).Replace("__", '\u00A0'.ToString()).Replace("_", null).Replace('\u00A0'.ToString(), "_").TrimEnd('.'),
                    LastUsedFolder.OpenImage,
                    FileDialogFilter.Image);
                // With no result from the import there is nothing to attach the picture entity to,
                // so the command ends with no result.
                if (result == null)
                    return null;

                // The picture entity is built only when the import yielded a single Image object.
                // Any other outcome is returned to the caller as the import produced it.
                ServiceStudio.Model.Image image = result.Objects.FirstIfSingleOrDefault() as ServiceStudio.Model.Image;
                if (image == null)
                    return result;

                string pictureEntityName;
                Entity pictureEntity;
                // The same checks already passed in InnerAppliesTo, so the real run is expected to
                // succeed. AndCheckResult asserts that on the returned bool. The lambda hands over
                // the imported image, which TryCreatePictureEntity renames to the default picture
                // name.
                TryCreatePictureEntity(target, () => image, false, out pictureEntityName, out pictureEntity, targetPresenter.Aggregator).AndCheckResult();

                return CommandResult.Select(pictureEntity);
            }
        }

        /// <summary>
        /// Context menu entry on a single-record table such as a form or edit record. It creates a
        /// picture entity for the table's master entity and places an image widget for it just
        /// above the table, outside the table.
        /// </summary>
        [Command(InteractionType.ESpaceTreeContextMenu, Icon = @"ServiceStudio.Framework/Images/Image.ico")]
        public sealed class ImportImageFromSingleRecordTableContextMenu : AutoRegistryCommand<ImportImageFromSingleRecordTableContextMenu, AbstractSingleRecordTable>
        {
            protected override bool InnerAppliesTo(AbstractSingleRecordTable target, IPresenter targetPresenter)
            {
                // A table with no master entity has nothing to build a picture entity for, so the
                // command is not offered.
                AbstractEntity entity = ((ICompositeWidget)target).GetMasterEntity();
                if (entity == null)
                    return false;

                string pictureEntityName;
                Entity pictureEntity;
                return TryCreatePictureEntity(entity, null, true, out pictureEntityName, out pictureEntity, targetPresenter.Aggregator);
            }

            protected override string GetDisplayName(AbstractSingleRecordTable target, IPresenter targetPresenter)
            {
                string pictureEntityName;
                Entity pictureEntity;
                TryCreatePictureEntity(((ICompositeWidget)target).GetMasterEntity(), null, true, out pictureEntityName, out pictureEntity, targetPresenter.Aggregator);
                // The entity name in the label is escaped the same way as in the entity context
                // menu, so that its underscores are not taken as access keys.
                return $"Import _Image Widget for '{pictureEntityName.Replace("_", "__")}' Entity...";
            }

            protected override CommandResult InnerExecute(AbstractSingleRecordTable target, IPresenter targetPresenter)
            {
                // The description is cleaned of access-key underscores and trailing dots exactly
                // as in ImportImageFromEntityContextMenu.InnerExecute.
                CommandResult result = ResourceCommands.AddResourceOrImage(
                    targetPresenter.Aggregator,
                    target.OwnerESpace,
                    CollectionIndex.Images,
                    GetDisplayName(target, targetPresenter).Replace("__", '\u00A0'.ToString()).Replace("_", null).Replace('\u00A0'.ToString(), "_").TrimEnd('.'),
                    LastUsedFolder.OpenImage,
                    FileDialogFilter.Image);

                if (result == null)
                    return null;

                ServiceStudio.Model.Image image = result.Objects.FirstIfSingleOrDefault() as ServiceStudio.Model.Image;
                if (image == null)
                    return result;

                // The cast is kept because GetMasterEntity, Owner and AsAbstractWidget are reached
                // through ICompositeWidget.
                ICompositeWidget compositeWidget = (ICompositeWidget)target;

                string pictureEntityName;
                Entity pictureEntity;
                // The master entity passed the dry run in InnerAppliesTo, so creation is asserted
                // to succeed here.
                TryCreatePictureEntity(compositeWidget.GetMasterEntity(), () => image, false, out pictureEntityName, out pictureEntity, targetPresenter.Aggregator)
                    .AndCheckResult();

                // CreateImageWidget takes its parent by ref, so a local copy of the target is
                // passed.
                AbstractWidget widget = target;
                // With before set to true, the new cells are created inside the table. The created
                // widgets are later treated as AbstractSingleRecordCell items.
                IEnumerable<AbstractWidget> createdWidgets = CreateImageWidget(compositeWidget.Owner.GetThemeBeingUsed(), compositeWidget, pictureEntity, ref widget, out _, targetPresenter.Aggregator, targetPresenter, true);

                // The second created cell has exactly one child, the widget that is kept. Single
                // throws if that child count is not one. It is moved out of the table into the
                // table's own parent.
                AbstractWidget newWidget = ObjectCloner.MoveObject(createdWidgets.Second().GetChildWidgets().Single(),
                    (IImportTarget)compositeWidget.AsAbstractObject
                        .GetParent()) as
                    AbstractWidget;
                // The moved widget is placed directly before the table, so it appears just above
                // it.
                newWidget.MoveBeforeSibling(compositeWidget.AsAbstractWidget);
                // Once their useful child has been moved out, the created cells are removed from
                // the table, so the table is left without a new row.
                target.TableOperations.DeleteItem(createdWidgets.Cast<AbstractSingleRecordCell>());

                return CommandResult.Select(newWidget);
            }
        }

        /// <summary>
        /// Import menu entry that imports an image file. Depending on the editor's selection it
        /// either creates a picture entity for the entity being edited, adds a picture entity with
        /// a matching image widget to a composite widget, or inserts a plain Image widget.
        /// </summary>
        [Command(InteractionType.Menu, Icon = @"ServiceStudio.Framework/Images/Image.ico", ParentDisplayName = "_Import")]
        public sealed class ImportImageFromInsertMenu : AutoRegistryCommand<ImportImageFromInsertMenu, IBaseAggregatorPresenter>
        {
            /// <summary>
            /// The OwnerESpace null check comes first so that the IsServiceEspace test never
            /// dereferences a null eSpace.
            /// </summary>
            protected override bool InnerAppliesTo(IBaseAggregatorPresenter target)
            {
                return target.OwnerESpace != null && base.InnerAppliesTo(target) && !target.OwnerESpace.IsServiceEspace;
            }

            protected override bool InnerCanExecute(IBaseAggregatorPresenter target)
            {
                return target.ActiveESpace != null;
            }

            /// <summary>
            /// The label follows the same decision order as InnerExecute: first an entity being
            /// edited, then a composite widget around the selection in a web editor, then a plain
            /// widget. The lambda given to TryInsertInWebEditor only records a label and returns
            /// null, so no widget is created while the menu text is built.
            /// </summary>
            protected override string GetDisplayName(IBaseAggregatorPresenter target, IPresenter targetPresenter)
            {
                string displayName = "_Image from File...";

                IEditorPresenter presenter = target.ActiveEditor;
                if (presenter != null)
                {
                    AbstractEntity entity = presenter.CommandTarget as AbstractEntity;
                    string pictureEntityName;
                    Entity pictureEntity;
                    if (entity != null && TryCreatePictureEntity(entity, null, true, out pictureEntityName, out pictureEntity, target))
                        return $"_Image for '{pictureEntityName.Replace("_", "__")}' Entity from File...";
                }

                TryInsertInWebEditor(target, parent =>
                    {
                        ICompositeWidget compositeWidget = parent.FindParentOrSelf<ICompositeWidget>();
                        if (compositeWidget != null)
                        {
                            AbstractEntity entity = compositeWidget.GetMasterEntity();
                            string pictureEntityName;
                            Entity pictureEntity;
                            if (entity != null && TryCreatePictureEntity(entity, null, true, out pictureEntityName, out pictureEntity, target))
                            {
                                // The label depends on where the image would go. A TableRecords
                                // ancestor gives "Column". A composite widget that is itself the
                                // insertion parent gives "Widget". A composite found above the
                                // parent gives "Row". For entity "Order" inside an edit record
                                // row, the label is "_Image Row for 'Order' Entity from File...".
                                displayName = $"_Image {(compositeWidget is TableRecords ? "Column" : (compositeWidget == parent ? "Widget" : "Row"))} for '{pictureEntityName.Replace("_", "__")}' Entity from File...";
                                return null;
                            }
                        }

                        // This is reached when no composite widget with a usable master entity
                        // encloses the insertion point.
                        displayName = "_Image Widget from File...";
                        return null;
                    });

                // If TryInsertInWebEditor never calls the lambda, the default "_Image from
                // File..." label stays.
                return displayName;
            }

            protected override CommandResult InnerExecute(IBaseAggregatorPresenter target, IPresenter targetPresenter)
            {
                // The label is computed again from the current selection, so the description and
                // the actions taken follow the same case as the menu text.
                string displayName = GetDisplayName(target, targetPresenter);

                Command.ChangeCurrentCommandDescription(target, $"Import {displayName}");

                // Unlike the context menus, the cleaned label here gets its own "Import " prefix,
                // because this label does not start with it.
                CommandResult result = ResourceCommands.AddResourceOrImage(
                    target,
                    target.ActiveESpace,
                    CollectionIndex.Images,
                    $"Import {displayName.Replace("__", '\u00A0'.ToString()).Replace("_", null).Replace('\u00A0'.ToString(), "_").TrimEnd('.')}",
                    LastUsedFolder.OpenImage,
                    FileDialogFilter.Image);
                if (result == null)
                    return null;

                ServiceStudio.Model.Image image = result.Objects.FirstIfSingleOrDefault() as ServiceStudio.Model.Image;
                if (image == null)
                    return result;

                // The entity-editor case takes priority. If its picture entity cannot be created,
                // execution falls through to the web editor placement below.
                IEditorPresenter presenter = target.ActiveEditor;
                if (presenter != null)
                {
                    AbstractEntity entity = presenter.CommandTarget as AbstractEntity;
                    string pictureEntityName;
                    Entity pictureEntity;
                    if (entity != null && TryCreatePictureEntity(entity, () => image, false, out pictureEntityName, out pictureEntity, target))
                        return CommandResult.Select(pictureEntity);
                }

                // The lambda returns a widget only for the plain-image case, so
                // TryInsertInWebEditor selects that widget. In the picture-entity case it assigns
                // result itself and returns null, which makes TryInsertInWebEditor return null.
                // The trailing "?? result" then returns the assigned selection, or the bare import
                // result when no widget could be placed.
                return TryInsertInWebEditor(target, parent =>
                    {
                        // The content node that owns the insertion point supplies the theme for
                        // the image widget, and its presence is asserted.
                        AbstractWebContentNode abstractWebContentNode = parent.FindParentOrSelf<AbstractWebContentNode>().AndCheckNotNull();
                        ICompositeWidget compositeWidget = parent.FindParentOrSelf<ICompositeWidget>();
                        if (compositeWidget != null)
                        {
                            AbstractEntity entity = compositeWidget.GetMasterEntity();
                            if (entity != null)
                            {
                                string pictureEntityName;
                                Entity pictureEntity;
                                if (TryCreatePictureEntity(entity, () => image, false, out pictureEntityName, out pictureEntity, target))
                                {
                                    AbstractWidget widgetParent = (AbstractWidget)parent; // Passing a 'ref' parameter is not allowed with an expression for the first argument
                                    IEnumerable<AbstractWidget> createdWidgets = CreateImageWidget(abstractWebContentNode.GetThemeBeingUsed(),
                                        compositeWidget, pictureEntity, ref widgetParent, out _, target, targetPresenter, true);

                                    // widgetParent equal to the composite widget is the "Widget"
                                    // case. For a single-record table, the new image is moved out
                                    // above the table as in
                                    // ImportImageFromSingleRecordTableContextMenu, so that one
                                    // widget is selected instead of the created cells.
                                    if (widgetParent == compositeWidget)
                                    {
                                        AbstractSingleRecordTable singleRecordTable = compositeWidget as AbstractSingleRecordTable;
                                        if (singleRecordTable != null)
                                        {
                                            AbstractWidget newWidget = ObjectCloner.MoveObject(createdWidgets.Second().GetChildWidgets().Single(), 
                                                (IImportTarget)compositeWidget.AsAbstractObject.GetParent()) as AbstractWidget;
                                            newWidget.MoveBeforeSibling(compositeWidget.AsAbstractWidget);
                                            singleRecordTable.TableOperations.DeleteItem(createdWidgets.Cast<AbstractSingleRecordCell>());
                                            createdWidgets = newWidget.ToEnumerable();
                                        }
                                    }

                                    result = CommandResult.Select(createdWidgets);
                                    return null;
                                }
                            }
                        }

                        // Fallback when no picture entity applies: a plain Image widget under the
                        // nearest top-level widget parent, showing the imported image.
                        return new Image(parent.FindParentOrSelf<IParent<AbstractTopLevelWidget>>(), null) { ActualImage = image };
                    }) ?? result;
            }

            /// <summary>
            /// Finds where a new widget should go in the active web editor and calls createWidget
            /// with the chosen parent. It selects the returned widget, or returns null when no case
            /// yields one. The editor must have a command target, no property being edited, and a
            /// content node as its object in edition.
            /// </summary>
            private static CommandResult TryInsertInWebEditor(IBaseAggregatorPresenter target, Func<AbstractObject, AbstractWidget> createWidget)
            {
                IEditorPresenter editorPresenter = target.ActiveEditor;
                if (editorPresenter != null && editorPresenter.CommandTarget != null && editorPresenter.PropertyInEdition == null)
                {
                    AbstractContentNode contentNode = editorPresenter.ObjectInEdition as AbstractContentNode;
                    if (contentNode != null)
                    {
                        // Wrapped command targets are unwrapped so that the type checks below see
                        // the real selection.
                        ICommandTarget commandTarget = editorPresenter.CommandTarget;
                        if (commandTarget != null)
                            if (commandTarget is ICommandTargetWrapper)
                                commandTarget = ((ICommandTargetWrapper)commandTarget).WrappedCommandTarget;

                        // There is no selection: Add the widget to the content node being edited
                        if (commandTarget is NoSelectionCommandTarget)
                        {
                            AbstractWidget createdWidget = createWidget(contentNode);
                            if (createdWidget != null)
                                return CommandResult.SelectNew(createdWidget).NotAllowingToChangeESpaceTreeTab();
                        }

                        // Find the closest top-level widget parent, composite widget or composite widget row of the selection
                        ITopLevelWidgetParent topLevelWidgetParent = commandTarget as ITopLevelWidgetParent;
                        // The walk starts at the selected widget itself. It stops at the first
                        // widget that is a top-level widget parent, a composite widget or a
                        // composite widget row. When the selection itself is a top-level widget
                        // parent, the loop is skipped and the selection becomes the parent.
                        AbstractWidget topWidget = commandTarget as AbstractWidget;
                        if (topLevelWidgetParent == null)
                            while (topWidget != null && topLevelWidgetParent == null && !(topWidget is ICompositeWidget || topWidget is ICompositeWidgetRow))
                            {
                                topWidget = topWidget.GetParent() as AbstractWidget;
                                topLevelWidgetParent = topWidget as ITopLevelWidgetParent;
                            }

                        // When the walk ran off the top without a match, no branch here applies
                        // and the caret and text cases are tried next.
                        if (topLevelWidgetParent != null || topWidget is ICompositeWidget || topWidget is ICompositeWidgetRow)
                        {
                            AbstractWidget createdWidget = createWidget(topWidget);
                            if (createdWidget != null)
                                return CommandResult.SelectNew(createdWidget).NotAllowingToChangeESpaceTreeTab();
                        }

                        // There is a WidgetCaretPosition (which is always a text widget and has managed text selection): Add the Image next to the text widget
                        WidgetCaretPosition widgetCaretPosition = commandTarget as WidgetCaretPosition;
                        if (widgetCaretPosition != null)
                        {
                            // The widget is created under the text widget's parent and then placed
                            // before or after that text widget, as the caret side says.
                            AbstractWidget createdWidget = createWidget(widgetCaretPosition.Widget.GetParent());
                            if (createdWidget != null)
                            {
                                if (widgetCaretPosition.After)
                                    createdWidget.MoveAfterSibling(widgetCaretPosition.Widget);
                                else
                                    createdWidget.MoveBeforeSibling(widgetCaretPosition.Widget);
                                return CommandResult.SelectNew(createdWidget).NotAllowingToChangeESpaceTreeTab();
                            }
                        }

                        // There is a text widget in we can apply text edition: Split text widget from the selection start position and add Image there
                        IWidgetWithEditableTextInEditModeCommandTarget textInEditModeCommandTarget = commandTarget as IWidgetWithEditableTextInEditModeCommandTarget;
                        if (textInEditModeCommandTarget != null)
                        {
                            ITextWidget textWidget = textInEditModeCommandTarget.WidgetWithEditableText as ITextWidget;
                            if (textWidget != null)
                            {
                                // The widget is created under the text widget's parent and then
                                // spliced into the text at the selection start.
                                AbstractWidget createdWidget = createWidget(textWidget.AsAbstractObject.GetParent());
                                if (createdWidget != null)
                                {
                                    // Selected text is removed first, so the image takes its
                                    // place. For "Hello World" with SelectionStart 6 and "World"
                                    // selected, the five characters go and the image is inserted
                                    // at offset 6.
                                    if (!textInEditModeCommandTarget.SelectedText.IsEmpty())
                                        textWidget.Text.Remove(textInEditModeCommandTarget.SelectionStart, textInEditModeCommandTarget.SelectedText.Length);

                                    textWidget.InsertInTheMiddle(textInEditModeCommandTarget.SelectionStart, createdWidget.ToEnumerable());
                                    return CommandResult.SelectNew(createdWidget).NotAllowingToChangeESpaceTreeTab();
                                }
                            }
                        }
                    }
                }

                // Null tells callers that nothing was inserted. ImportImageFromInsertMenu then
                // falls back to its own result.
                return null;
            }
        }

        /// <summary>
        /// Builds, or with testOnly only checks, a picture entity for entity. The name is always
        /// assigned first, so labels can use it even when the result is false. When testOnly is
        /// false, createImage must not be null. On success with testOnly false, pictureEntity holds
        /// the new entity; otherwise it is null.
        /// </summary>
        public static bool TryCreatePictureEntity(this AbstractEntity entity, Func<ServiceStudio.Model.Image> createImage, bool testOnly, out string pictureEntityName, out Entity pictureEntity, IBaseAggregatorPresenter aggregator)
        {
            // An all-caps name gets a "_PICTURE" suffix: "CUSTOMER" gives "CUSTOMER_PICTURE". Any
            // other name uses the pretty name plus "Picture", so "Customer" gives the pretty name
            // followed by "Picture".
            pictureEntityName = entity.Name.ToUpper() == entity.Name
                ? $"{entity.Name}_PICTURE"
                : $"{entity.GetPrettyName()}Picture";

            // Entities without an identifier type, hidden entities and static entities are
            // refused. So is any entity that already has a picture entity or an image under the
            // default picture name, which keeps a second picture entity from being made.
            if (entity.IdentifierType == null || !entity.IsUserVisible || entity.IsStaticEntity || 
                entity.GetPictureEntityPictureAttribute() != null || entity.GetPictureEntityDefaultImage() != null)
            {
                pictureEntity = null;
                return false;
            }

            // An entity whose identifier refers to another entity that already has a picture
            // attribute is refused. This covers a picture entity itself, whose Id has its source
            // entity's identifier type.
            EntityIdentifierType parentIdentifierType = entity.GetIdentifier().AttributeType as EntityIdentifierType;
            if (parentIdentifierType != null && parentIdentifierType.Parent.GetPictureEntityPictureAttribute() != null)
            {
                pictureEntity = null;
                return false;
            }

            if (!testOnly)
            {
                // The imported image takes the default name "Default<PrettyName>Picture", which
                // GetPictureEntityDefaultImage later looks up.
                createImage().SetName(GetPictureEntityDefaultImageName(entity));

                pictureEntity = new Entity(entity.OwnerESpace, pictureEntityName) { UpdateBehavior = UpdateEntityBehaviorType.Full };
                aggregator.StartStarsAnimation(pictureEntity);
                aggregator.RegisterIntelliwarpOperation(LegacyIntelliWarpOperationType.Create, Entity.Kind.Instance);

                // The Id shares the source entity's identifier type, which links the two entities
                // one to one. Its delete rule is Delete.
                pictureEntity.Identifier = new EntityAttribute(pictureEntity, "Id") { Type = entity.IdentifierType, DeleteRule = DeleteRule.Delete };
                // The binary picture attribute and the filename and filetype text attributes are
                // exactly what InnerTryGetPictureEntityAttributeFor checks for, so their names and
                // types must match it.
                EntityAttribute pictureAttribute = new EntityAttribute(pictureEntity, CommandConstants.PictureEntityPictureAttributeName) { Type = pictureEntity.OwnerESpace.GetBinaryDataType() };
                new EntityAttribute(pictureEntity, CommandConstants.PictureEntityFilenameAttributeName) { Type = pictureEntity.OwnerESpace.GetTextType() };
                new EntityAttribute(pictureEntity, CommandConstants.PictureEntityFiletypeAttributeName) { Type = pictureEntity.OwnerESpace.GetTextType() };

                // Confirms that the lookup now finds the newly created picture attribute for the
                // source entity.
                entity.GetPictureEntityPictureAttribute().MustBe(pictureAttribute);
            }
            else
                pictureEntity = null;

            return true;
        }

        /// <summary>
        /// Adds a change-picture control next to imageWidget. It clones a template container and
        /// screen action, fills in their text, and wires the block notification, refresh, record
        /// variable and save action. The image is then moved into the container's If so it shows
        /// only for an existing record.
        /// </summary>
        public static void CreateChangePictureLink(string sourceWidgetName, AbstractEntityAttribute attribute, Image imageWidget, string idExpression, IBaseAggregatorPresenter aggregator)
        {
            ILegacyIntelliWarp intelliWarpProvider = imageWidget.GetIntelliWarpProvider();
            IInputParameter editorOutputId;
            intelliWarpProvider.GetPopupEditor(out editorOutputId);
            _ = intelliWarpProvider.GetPopupUpload();
            intelliWarpProvider.GetPopupUploadGetFile();

            AbstractEntity entity = attribute.GetParent();
            string pictureEntityName = entity.Name;

            // The widget name joins entity and attribute names, for example "Order_Picture" for
            // entity "Order" and attribute "Picture". The link name adds "_Change".
            imageWidget.SetName(pictureEntityName + "_" + attribute.Name);
            string changeLink = $"{imageWidget.Name}_Change";
            // The null identifier comes from the source entity, because the id expression refers
            // to the source record's identifier.
            string entityNullIdentitifer = GetSourceEntityFromPictureEntity(entity).GetNullIdentifier();

            WebBlock exportedBlock = intelliWarpProvider.GetTemplateBlock(LegacyIntelliWarpContentSnippets.ChangePicture, null);
            // The template block must hold exactly one widget, a Container, and exactly one screen
            // action, or Single and the cast throw.
            Container containerWidget = aggregator.CloneFromTemplateAndFixWidths((Container)exportedBlock.Widgets.Single(), (IImportTarget)imageWidget.GetParent());
            containerWidget.MoveAfterSibling(imageWidget);
            WebScreenAction actionForNotification = aggregator.CloneFromTemplateAndFixWidths(exportedBlock.ScreenActions.Single(), (IImportTarget)imageWidget.Owner);

            // Each text is replaced in both the action and the container, so the cloned pieces
            // refer to the same entity, link, id expression and record widget.
            aggregator.ReplaceText(actionForNotification, "R_PictureEntityName_R", pictureEntityName);
            aggregator.ReplaceText(actionForNotification, "R_LinkName_R", changeLink);
            aggregator.ReplaceText(actionForNotification, "R_IdExpr_R", idExpression);
            aggregator.ReplaceText(actionForNotification, "R_EditRecordName_R", sourceWidgetName);

            aggregator.ReplaceText(containerWidget, "R_PictureEntityName_R", pictureEntityName);
            aggregator.ReplaceText(containerWidget, "R_LinkName_R", changeLink);
            aggregator.ReplaceText(containerWidget, "R_IdExpr_R", idExpression);
            aggregator.ReplaceText(containerWidget, "R_EditRecordName_R", sourceWidgetName);

            // The block instance's notification is routed to the cloned action, and that action's
            // AjaxRefresh is pointed at the image widget so the picture refreshes after a change.
            containerWidget.GetAllChildrenOfType<WebBlockInstance>().Single().OnNotify.Destination = actionForNotification;
            actionForNotification.NodesNotShownInESpaceTree.OfType<AjaxRefresh>().Single().WidgetOrWebBlock = imageWidget;
            actionForNotification.LocalVariables.Single().Type = entity.SingletonAnonymousStructure;

            // Of the action's execute-action nodes, exactly one must have no action set. It is
            // bound to the entity's only CreateOrUpdate action.
            actionForNotification.NodesNotShownInESpaceTree.OfType<AbstractExecuteAction>().Single(executeAction => executeAction.Action == null)
                .Action = entity.EntityActions.OfType<CreateOrUpdateEntity>().Single();

            // The container's only child must be an If. Its condition text gets the null
            // identifier, and the image is moved to the start of its true branch.
            If emptyIfWidget = (If) containerWidget.ChildWidgets.Single();
            aggregator.ReplaceText(emptyIfWidget, "R_EntityNullIdentifier_R", entityNullIdentitifer);
            imageWidget = (Image) ObjectCloner.MoveObject(imageWidget, emptyIfWidget.TrueBranch) as Image;
            imageWidget.MoveToNewAbsoluteIndex(0);
            
            // Hide the row when using edit widgets inside tables
            if (containerWidget.GetParent() is IObjectWithExtendedProperties editWidget)
            {
                // For id expression E and null identifier N, the style is If(E = N, "display:
                // none;", ""), which hides the row while the record has no identifier.
                string styleValue = $"If({idExpression} = {entityNullIdentitifer}, \"display: none;\", \"\")";
                AddStyleExtendedProperty(editWidget, styleValue);
                // For an edit record cell, the sibling cell found with TryGetSiblingWidget(true)
                // is cast to EditRecordCell and gets the same style, so both cells of the row hide
                // together.
                if (editWidget is EditRecordCell editRecordCell)
                {
                    EditRecordCell labelRecordCell = (EditRecordCell)editRecordCell.TryGetSiblingWidget(true);
                    AddStyleExtendedProperty(labelRecordCell, styleValue);
                }
            }
        }

        /// <summary>
        /// Creates a "style" extended property on obj with the given value. obj must also be an
        /// IParent&lt;ExtendedProperty&gt;, or the cast throws.
        /// </summary>
        private static void AddStyleExtendedProperty(IObjectWithExtendedProperties obj, string value)
        {
            ExtendedProperty extendedProperty = new((IParent<ExtendedProperty>)obj)
            {
                AttributeName = "style"
            };
            extendedProperty.SetValue(value);
        }

        /// <summary>
        /// The picture entity's identifier type names the source entity. The cast throws if the
        /// identifier is not an entity identifier type.
        /// </summary>
        public static AbstractEntity GetSourceEntityFromPictureEntity(this AbstractEntity pictureEntity)
        {
            EntityIdentifierType identifierType = (EntityIdentifierType)pictureEntity.GetIdentifier().AttributeType;
            return identifierType.Parent;
        }

        /// <summary>
        /// For a pretty name "Customer", this gives "DefaultCustomerPicture".
        /// </summary>
        public static string GetPictureEntityDefaultImageName(AbstractEntity entity)
        {
            return "Default" + entity.GetPrettyName() + "Picture";
        }

        /// <summary>
        /// Searches every AbstractImage in the owning eSpace for a user-visible one with the
        /// default picture name of entity.
        /// </summary>
        public static AbstractImage GetPictureEntityDefaultImage(this AbstractEntity entity)
        {
            string imageName = GetPictureEntityDefaultImageName(entity);
            
            return entity.OwnerESpace.GetAllChildrenOfType<AbstractImage>()
                .FirstIfSingleOrDefault(img => img.IsUserVisible && (img.Name == imageName));
        }

        /// <summary>
        /// Creates the widgets for a picture entity's attribute inside compositeWidget and returns
        /// all of them. parent may be changed by the widget factory. imageWidget is the Image among
        /// the created widgets.
        /// </summary>
        public static IEnumerable<AbstractWidget> CreateImageWidget(ITheme theme, ICompositeWidget compositeWidget, AbstractEntity pictureEntity, ref AbstractWidget parent, out Image imageWidget, IBaseAggregatorPresenter aggregator, IPresenter presenter, bool before)
        {
            AbstractContentNode abstractContentNode = (AbstractContentNode)compositeWidget.Owner;
            // The attribute list is filtered to accept everything, and it must contain exactly one
            // attribute, or Single throws.
            AbstractAttribute pictureAttribute = LegacyWidgetDropHandler
                .GetAttributes(theme, pictureEntity, compositeWidget is EditRecord, compositeWidget is IRecordListCompositeWidget, abstractContentNode.AbstractContentNodeKind, _ => true, null)
                .Single();

            List<AbstractWidget> createdWidgets = new();
            createdWidgets.AddRange(LegacyWidgetDropHandler.CreateWidgetsFromAttribute(theme, abstractContentNode.AbstractContentNodeKind, ref parent, compositeWidget, pictureAttribute, null, before, aggregator, presenter));

            // Either the single created widget is the Image, or exactly one Image must be nested
            // inside the created widgets.
            imageWidget = createdWidgets.FirstIfSingleOrDefault() as Image
                          ?? createdWidgets.SelectMany(widget => widget.GetAllChildrenOfType<Image>()).Single();

            aggregator.StartStarsAnimation(imageWidget);
            aggregator.RegisterIntelliwarpOperation(LegacyIntelliWarpOperationType.Create, Image.Kind.Instance);

            return createdWidgets;
        }

        /// <summary>
        /// Applies the same entity guard as TryCreatePictureEntity, then asks each entity in the
        /// eSpace whether it is a picture entity for entity, keeping the non-null answers.
        /// </summary>
        public static AbstractEntityAttribute GetPictureEntityPictureAttribute(this AbstractEntity entity)
        {
            if (entity.IdentifierType == null || !entity.IsUserVisible || entity.IsStaticEntity)
                return null;

            return entity.OwnerESpace.GetAllChildrenOfType<AbstractEntity>()
                .Select(ent => ent.InnerTryGetPictureEntityAttributeFor(entity))
                .Where(attr => attr != null)
                .FirstIfSingleOrDefault();
        }

        /// <summary>
        /// ent counts as a picture entity for entity when it exposes create and change actions, its
        /// identifier has entity's identifier type, and it has filename and filetype text
        /// attributes. The result is its binary attribute with an image-attribute name, or null.
        /// </summary>
        private static AbstractEntityAttribute InnerTryGetPictureEntityAttributeFor(this AbstractEntity ent, AbstractEntity entity)
        {
            if (!ent.ExposeCreateAndChangeActions) return null;
            if (ent.GetIdentifier() == null) return null;
            if (ent.GetIdentifier().AttributeType != entity.IdentifierType) return null;
            if (ent.EntityAttributes.FirstIfSingleOrDefault(attr => 
                    attr.Name == CommandConstants.PictureEntityFilenameAttributeName && 
                    attr.Type == entity.OwnerESpace.GetTextType()) == null)
                return null;
            if (ent.EntityAttributes.FirstIfSingleOrDefault(attr => 
                    attr.Name == CommandConstants.PictureEntityFiletypeAttributeName && 
                    attr.Type == entity.OwnerESpace.GetTextType()) == null)
                return null;
            return ent.EntityAttributes.FirstIfSingleOrDefault(attr => 
                attr.Type == entity.OwnerESpace.GetBinaryDataType() && attr.Name.IsImageAttributeName());
        }

        /// <summary>
        /// A picture attribute can be dragged only when its source entity has a default image. For
        /// edit use, the target must also be an interactive web content node.
        /// </summary>
        public static bool CanDragPictureAttribute(AbstractEntityAttribute pictureAttribute, ICommonContentNodeKind contentNodeKind, bool forEdit)
        {
            if (GetSourceEntityFromPictureEntity(pictureAttribute.GetParent()).GetPictureEntityDefaultImage() == null)
                return false;

            if (!forEdit)
                return true;

            if (!(contentNodeKind is AbstractWebInteractiveContentNodeKind))
                return false;

            return true;
        }

        /// <summary>
        /// Returns entity's picture attribute when entity is the picture entity of the entity its
        /// identifier refers to and the attribute can be dragged. Otherwise it returns null.
        /// </summary>
        public static AbstractEntityAttribute TryGetPictureAttribute(AbstractEntity entity, ICommonContentNodeKind contentNodeKind, bool forEdit)
        {
            AbstractAttribute identifier = entity.GetIdentifier();
            if (identifier == null)
                return null;

            if (identifier.AttributeType is EntityIdentifierType identifierType)
            {
                AbstractEntityAttribute pictureAttribute = identifierType.Parent.GetPictureEntityPictureAttribute();
                // The parent check makes sure the attribute found for the source entity belongs to
                // this entity and not to another picture entity.
                if (pictureAttribute != null && pictureAttribute.GetParent() == entity && CanDragPictureAttribute(pictureAttribute, contentNodeKind, forEdit))
                    return pictureAttribute;
            }

            return null;
        }
    }
}
