/*
 * Handles legacy web widget drops: it works out what happens when a model object or an external
 * file is dragged onto a widget parent, and builds the widget, expression or menu entry that
 * results. TryDropOnWidgetParent is the entry point and tries a fixed chain of creators: web block
 * instance, image, then expression drops for variables, static records and functions, then entity
 * drags. The first non-null result wins, and a top-level widget fallback runs when none applies.
 * Every creator takes a testOnly flag; when it is set, the creators return feedback for the drag
 * without adding model objects. The remaining helpers build attribute and static record
 * expressions and place menu entries inside a theme's menu block.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BridaNia.RuntimeCommon;
using static ServiceStudio.Model.Variables;
using ServiceStudio.Model;
using static ServiceStudio.Model.Flows;
using static ServiceStudio.Model.WebWidgets;
using ServiceStudio.Properties;
using ServiceStudio.Commands;
using System.Collections;
using System.IO;
using ServiceStudio.Presenter;
using ServiceStudio.Commands.LegacyIntelliWarp;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using static ServiceStudio.Model.Nodes;
using BridaNia.ObjectKeys;
using Image = ServiceStudio.Model.WebWidgets.Image;
using IWidgetDataSource = ServiceStudio.PluginAPI.Model.IWidgetDataSource;

#nullable enable

namespace ServiceStudio.DragDrop
{
    public sealed partial class LegacyWidgetDropHandler : OverDropTargetAbstractDropHandler<LegacyWidgetDropHandler, AbstractWidget>
    {
        /// <summary>
        /// Builds a dotted expression naming an attribute as seen from the widget. For example, a
        /// list widget "Table1" with no parent attribute gives "Table1.List.Current.&lt;attr&gt;",
        /// and a record widget "Form1" gives "Form1.Record.&lt;attr&gt;". The last segment comes
        /// from GetAttrExpressionAndEnsureDataSourceExists. When the widget is not composite and
        /// dataSource is null, no name segment is added, so the expression starts at
        /// "List.Current".
        /// </summary>
        public static string GetAttributeExpressionAndCreateDataSourcesIfNeeded(IWidget widget, AbstractAttribute attribute, AbstractAttribute? parentAttribute, bool forEdit, ITheme theme, IServerContentNodeKind contentNodeKind, IBaseAggregatorPresenter aggregator, IWidgetDataSource? dataSource = null, bool createDataSourceIfNeeded = true)
        {
            List<string> expressionSegments = new List<string>();

            ICompositeWidget? compositeWidget = widget as ICompositeWidget;
            if (compositeWidget != null)
            {
                expressionSegments.Add(compositeWidget.AsAbstractObject.Name);
            }
            else if (dataSource != null)
            {
                expressionSegments.Add(dataSource.Name);
            }

            // This is null for non-composite widgets as well, so those also take the
            // "List.Current" path.
            IRecordCompositeWidget? recordCompositeWidget = compositeWidget as IRecordCompositeWidget;
            if (recordCompositeWidget != null)
            {
                expressionSegments.Add("Record");
            }
            else
            {
                expressionSegments.Add("List");
                expressionSegments.Add("Current");
            }

            // A parent attribute inserts "<parent's owner>.<parent>" before the attribute. When
            // the parent is itself a record list, an extra "Current" comes first.
            if (parentAttribute != null)
            {
                if (parentAttribute.AttributeType is IRecordListType)
                {
                    expressionSegments.Add("Current"); // Pass through inner list, if existing
                }
                expressionSegments.Add(parentAttribute.GetParent().Name);
                expressionSegments.Add(parentAttribute.Name);
            }

            AbstractDataSet? dataSet = compositeWidget?.TryGetDataSet();
            // The flag passed here is true only for composite widgets that are not record
            // composites, which are the list-based ones. createDataSourceIfNeeded is passed
            // through unchanged.
            expressionSegments.Add(GetAttrExpressionAndEnsureDataSourceExists(theme, widget.Owner, compositeWidget, dataSet,
                contentNodeKind, aggregator, attribute,
                forEdit, recordCompositeWidget == null && compositeWidget != null, createDataSourceIfNeeded));

            string expression = expressionSegments.StrCat(".");

            // Formatting applies only to display expressions. Editable inputs keep the raw
            // attribute path.
            if (!forEdit)
            {
                ESpace espace = widget.AsAbstractObject.OwnerESpace;
                ILegacyIntelliWarp legacyIntelliWarp = widget.AsAbstractObject.GetIntelliWarpProvider();
                bool isServiceCenter = attribute.OwnerESpace.IsServiceCenter;
                // The separator formatter may rewrite the expression through the ref argument.
                // When it reports success, or the attribute belongs to a service center espace,
                // the date wrapping below is skipped. Otherwise a Date or DateTime expression E
                // becomes "F(E)", where F is the pretty-format function name supplied by the
                // intelliwarp provider.
                if (!FormatExprBasedOnSeparatorSiteProperties(espace, attribute.AttributeType.UnderlyingType, ref expression) && !isServiceCenter)
                {
                    if (attribute.AttributeType.UnderlyingType == TypeKind.Date && !isServiceCenter)
                    {
                        expression = legacyIntelliWarp.TryGetDatePrettyFormat().Name + "(" + expression + ")";
                    }
                    else if (attribute.AttributeType.UnderlyingType == TypeKind.DateTime && !attribute.OwnerESpace.IsServiceCenter)
                    {
                        expression = legacyIntelliWarp.TryGetDateTimePrettyFormat().Name + "(" + expression + ")";
                    }
                }
            }
            return expression;
        }

        /// <summary>
        /// Returns null when there is no parent. Otherwise the handlers below run in a fixed order,
        /// and an object accepted by an earlier handler never reaches a later one, so reordering
        /// them changes which widget a drop produces.
        /// </summary>
        internal static DropResult? TryDropOnWidgetParent(ITheme theme, IServerContentNodeKind contentNodeKind, ITopLevelWidgetParent? parent, IDraggableObject objectBeingDragged, AllowedDropTypes allowedDropTypes, bool testOnly, IPresenter dropTargetPresenter, IDropLocationExtraInfo extraInfo, ref string? intelliWarpErrorMessage)
        {
            if (parent == null)
                return null;

            // Each expression drop takes three lambdas: the text to insert, a filter that greys
            // out objects from elsewhere, and the expression's type. For a function with three
            // inputs the text is "Name(,,)", built as two commas between the parentheses. A
            // function with no inputs gives "Name()".
            DropResult? dropResult = AutoRegistryType<LegacyWidgetDropHandler>.Instance.TryCreateWebBlockInstance(theme, contentNodeKind, parent.AsAbstractObject, objectBeingDragged, allowedDropTypes, testOnly, dropTargetPresenter, ref intelliWarpErrorMessage) ??
                                     AutoRegistryType<LegacyWidgetDropHandler>.Instance.TryCreateImage(theme, contentNodeKind, parent.AsAbstractObject, objectBeingDragged, allowedDropTypes, testOnly, dropTargetPresenter, extraInfo) ??
                                     TryDropOnExpression<AbstractScopedVariable>(theme, contentNodeKind, parent.AsAbstractObject, dropTargetPresenter.Aggregator, dropTargetPresenter, objectBeingDragged,
                                                       allowedDropTypes, testOnly,
                                                       scopedVariable => scopedVariable.GetNameUsedInReference(parent.AsAbstractObject),
                                                       scopedVariable => scopedVariable.GetParent() == (parent as IWidgetOwner ?? ((AbstractWidget)parent).Owner).AsAbstractObject, // Only variables of the current web screen, layout or block can be dropped.
                                                       scopedVariable => scopedVariable.VariableType) ??

                                     TryDropOnExpression<AbstractGlobalVariable>(theme, contentNodeKind, parent.AsAbstractObject, dropTargetPresenter.Aggregator, dropTargetPresenter, objectBeingDragged,
                                                         allowedDropTypes,
                                                         testOnly,
                                                         globalVariable => globalVariable.GetNameUsedInReference(parent.AsAbstractObject),
                                                         globalVariable => globalVariable.OwnerESpace == parent.AsAbstractObject.OwnerESpace, // Grey out global variables which are from another espace
                                                         globalVariable => globalVariable.VariableType) ??

                                     TryDropOnExpression<AbstractStaticRecord>(theme, contentNodeKind, parent.AsAbstractObject, dropTargetPresenter.Aggregator, dropTargetPresenter, objectBeingDragged,
                                                       allowedDropTypes,
                                                       testOnly,
                                                       staticRecord => GetStaticRecordExpression(staticRecord),
                                                       staticRecord => staticRecord.OwnerESpace == parent.AsAbstractObject.OwnerESpace, // Grey out static records which are from another espace
                                                       staticRecord => GetStaticRecordType(staticRecord)) ??

                                     TryDropOnExpression<IExecuteActionTarget>(theme, contentNodeKind, parent.AsAbstractObject, dropTargetPresenter.Aggregator, dropTargetPresenter, objectBeingDragged,
                                                       allowedDropTypes,
                                                       testOnly,
                                                       udf => udf.AsAbstractObject.GetNameUsedInReference(parent.AsAbstractObject) + "(" + (udf.InputParameters.IsEmpty() ? string.Empty : new string(',', udf.InputParameters.Count() - 1)) + ")",
                                                       udf => udf.IsFunction && udf.AsAbstractObject.OwnerESpace == parent.AsAbstractObject.OwnerESpace, // Grey out functions from another espace.
                                                       udf => udf.OutputParameters.Single().VariableType) ??

                                     // Dragging entities
                                     CrudCommands.TryDragEntityToContentNode(contentNodeKind, parent, objectBeingDragged, allowedDropTypes, testOnly, dropTargetPresenter, ref intelliWarpErrorMessage);

            // A found result is passed through SetWidgetProperties. If nothing matched and the
            // parent can hold top-level widgets, TryDropOnWebWidgetParent gets a last try, and its
            // result, possibly null, also goes through SetWidgetProperties.
            return dropResult != null ? SetWidgetProperties(dropResult) : parent is IParent<AbstractTopLevelWidget> topLevelWidgetParent ? SetWidgetProperties(TryDropOnWebWidgetParent(topLevelWidgetParent, objectBeingDragged, allowedDropTypes, testOnly, dropTargetPresenter)) : null;
        }

        /// <summary>
        /// Without a label attribute the expression is just the record's reference name. With one
        /// it reads the label through the entity's Get action, in the form
        /// "GetAction(Record).Entity.Label", so the dropped value shows the record's label.
        /// </summary>
        private static string GetStaticRecordExpression(AbstractStaticRecord staticRecord)
        {
            AbstractEntity entity = (AbstractEntity)staticRecord.GetParent();
            AbstractEntityAttribute? label = entity.GetLabel();
            if (label == null)
            {
                return staticRecord.GetNameUsedInReference(null);
            }

            // Exactly one GetEntity action is expected among the entity's actions.
            EntityActions.GetEntity getAction = entity.EntityActions.OfType<EntityActions.GetEntity>().Single();
            string getName = getAction.Name;
            string entityName = entity.Name;
            string labelName = label.Name;

            return getName + "(" + staticRecord.GetNameUsedInReference(null) + ")." + entityName + "." + labelName;
        }

        /// <summary>
        /// Returns the label's type only when a label exists and its type is the espace's text
        /// type. In every other case it returns the entity's identifier type.
        /// </summary>
        private static AbstractType GetStaticRecordType(AbstractStaticRecord staticRecord)
        {
            AbstractEntity entity = (AbstractEntity)staticRecord.GetParent();
            AbstractEntityAttribute? label = entity.GetLabel();
            return label == null || label.Type != label.OwnerESpace.GetTextType() ?
                 entity.IdentifierType :
                 label.Type;
        }

        /// <summary>
        /// Only web content node kinds can hold block instances, so any other kind yields null. The
        /// setter stores the dragged block as the new instance's default property. A non-null
        /// result is then passed to OnWebBlockInstanceDropped, which may replace it.
        /// </summary>
        private DropResult? TryCreateWebBlockInstance(ITheme theme, IServerContentNodeKind contentNodeKind, AbstractObject dropTarget, IDraggableObject objectBeingDragged, AllowedDropTypes allowedDropTypes, bool testOnly, IPresenter dropTargetPresenter, ref string? intelliWarpErrorMessage)
        {
            DropResult? dropResult = contentNodeKind is IServerWebContentNodeKind webContentNodekind ?
                                     TryCreateReference<IWebBlock, IWebBlockInstanceWidget>(dropTarget, objectBeingDragged, allowedDropTypes, testOnly,
                                                                                            webContentNodekind.WebBlockInstanceWidgetKind,
                                                                                            (webBlockInstance, webBlock) => webBlockInstance.AsAbstractObject.DefaultProperty.SetValue(webBlockInstance, webBlock)) :
                                     null;
            if (dropResult != null)
            {
                dropResult = CrudCommands.OnWebBlockInstanceDropped(theme.ToLegacyTheme(), objectBeingDragged, dropTarget, dropResult, dropTargetPresenter, testOnly, ref intelliWarpErrorMessage);
            }
            return dropResult;
        }

        private DropResult? TryCreateImage(ITheme theme, IServerContentNodeKind contentNodeKind, AbstractObject dropTarget, IDraggableObject objectBeingDragged, AllowedDropTypes allowedDropTypes, bool testOnly, IPresenter dropTargetPresenter, IDropLocationExtraInfo extraInfo)
        {
            // Nothing is tried when an Image widget is not allowed in the target.
            if (!Image.Kind.Instance.IsAllowedIn(dropTarget))
                return null;

            Func<ServiceStudio.Model.Image>? createActualImageAction = null;
            Func<AbstractImage>? imageResolver = null;
            string? text = null;
            DropType dropType = DropType.Undefined;

            // A model image needs CopyOrCreate. TryCreateReference may swap in a copy created in
            // the target espace through its callback. The resolver is a lambda so that it reads
            // the variable after that swap.
            if (objectBeingDragged is AbstractImage image)
            {
                if (AllowedDropTypes.CopyOrCreate.IsSetIn(allowedDropTypes))
                {
                    AbstractImage imageThatWillBeDropped = image;
                    if (ModelExtensions.TryCreateReference(dropTarget.OwnerESpace,
                           imageInEspace =>
                           {
                               // The created image was local of another ESpace
                               imageThatWillBeDropped = imageInEspace;
                           }, image, testOnly))
                    {
                        // The resolver yields null when the image to drop is not a concrete model
                        // Image.
                        imageResolver = () => imageThatWillBeDropped is ServiceStudio.Model.Image imageThatWillBeDroppedImage ? imageThatWillBeDroppedImage : null;
                        text = imageThatWillBeDropped.Name;
                        dropType = DropType.Create;
                    }
                }
            }
            else if (objectBeingDragged is DraggedFiles draggedFiles && draggedFiles.Paths.FirstIfSingleOrDefault() is var filePath and not null && AllowedDropTypes.CopyOrCreate.IsSetIn(allowedDropTypes))
            {
                // Drop external image
                byte[]? imageBinary = Runtime.Instance.TryGetImageBinary(filePath);
                if (imageBinary != null)
                {
                    ServiceStudio.Model.Image? newImage = null;
                    // In test mode no image is created in the espace. The resolver then yields
                    // null, but the text and drop type are still set so the drag feedback shows
                    // the file name.
                    if (!testOnly)
                        newImage = ServiceStudio.Model.Image.Create(dropTarget.OwnerESpace, imageBinary, filePath, null, null);

                    createActualImageAction = () => newImage;
                    imageResolver = () => newImage;
                    text = Path.GetFileName(filePath);
                    dropType = DropType.Create;
                }
            }

            // Neither source produced an image, so there is nothing to drop.
            if (imageResolver == null)
                return null;

            // The check looks at the widget owner, which is the target itself when it is an owner
            // or else the target widget's owner, and asks whether the presenter has it as its
            // root.
            bool isAddingImageToPage = dropTargetPresenter.IsRoot(dropTarget is IWidgetOwner ? dropTarget : ((AbstractWidget)dropTarget).Owner.AsAbstractObject);

            // Only external files take this path, because createActualImageAction is set only for
            // them. Inside a non-service-center composite widget with a master entity, the image
            // is stored through a picture entity and an image widget bound to it, instead of as a
            // static image.
            if (createActualImageAction != null && !isAddingImageToPage)
            {
                ICompositeWidget? compositeWidget = dropTarget.FindParentOrSelf<ICompositeWidget>();
                if (compositeWidget != null &&
                    AllowedDropTypes.CopyOrCreate.IsSetIn(allowedDropTypes) &&
                    !compositeWidget.AsAbstractObject.OwnerESpace.IsServiceCenter)
                {
                    AbstractEntity? masterEntity = compositeWidget.GetMasterEntity();
                    if (masterEntity != null &&
                        PictureEntityCommands.TryCreatePictureEntity(masterEntity, createActualImageAction, testOnly, out string entityExpression, out Entity picturesEntity, dropTargetPresenter.Aggregator))
                    {
                        IEnumerable<AbstractWidget> widgetsToSelect = Enumerable.Empty<AbstractWidget>();
                        Image? February2019ImageLabel = null;
                        AbstractWidget? widget = (AbstractWidget)dropTarget;
                        bool isDroppedOnLeft = false;

                        // isDroppedOnLeft becomes true when the drop location lies before the
                        // enclosing composite widget cell, and it is passed on to the widget
                        // creation.
                        if (extraInfo != null)
                        {
                            ICompositeWidgetCell? compositeWidgetCell = widget.FindParentOrSelf<ICompositeWidgetCell>();
                            if (compositeWidgetCell != null && extraInfo.IsBefore(compositeWidgetCell))
                            {
                                isDroppedOnLeft = true;
                            }
                        }

                        // CreateImageWidget receives the widget by ref and may replace it. The
                        // replaced widget is the one handed to GetDropResult.
                        if (!testOnly)
                        {
                            widgetsToSelect = PictureEntityCommands.CreateImageWidget(theme, compositeWidget, picturesEntity,
                                                                                      ref widget, out February2019ImageLabel,
                                                                                      dropTargetPresenter.Aggregator, dropTargetPresenter,
                                                                                      isDroppedOnLeft);
                        }
                        // The feedback uses the image icon with a star overlay and the text
                        // "Picture".
                        return GetDropResult(theme, compositeWidget, widget, Image.Kind.Instance.Icon.WithOverlay("ServiceStudio.BuiltInBehaviors/Images/StarsOverlay.ico"), "Picture", widgetsToSelect, DropType.Create, isDroppedOnLeft);
                    }
                }
            }

            // A plain Image widget goes directly under the target. imageResolver runs at this
            // point, after any cross-espace reference has been created.
            Image? widgetBeingCreated;
            if (testOnly)
                widgetBeingCreated = null;
            else widgetBeingCreated = new Image((IParent<AbstractTopLevelWidget>)dropTarget, null)
            {
                ActualImage = imageResolver()
            };

            return new DropResult(new DropFeedback(dropType, Image.Kind.Instance.Icon, text), Image.Kind.Instance, widgetBeingCreated, true);
        }

        private DropResult? TryCreateButton(AbstractObject dropTarget, IDraggableObject objectBeingDragged, AllowedDropTypes allowedDropTypes, bool testOnly)
        {
            // Only screen action flows make buttons. The filter accepts web destinations whose
            // parent is the dragged flow, and the setter points the button's OnClick at that
            // destination.
            if (objectBeingDragged is AbstractScreenActionFlow flow)
            {
                DropResult? dropResult = TryCreateReference<IDestination, Button>(dropTarget, objectBeingDragged, allowedDropTypes, testOnly,
                AbstractSubmitWidgetKind<Button.Kind>.Instance, (button, dest) => button.OnClick.Destination = (IWebDestination)dest,
                                                            dest => dest is IWebDestination && ((AbstractObject)dest).GetParent() == flow);
                // The label is the flow's display name wrapped in quotes, so a flow shown as Save
                // gives the text literal "Save".
                if (dropResult != null && !testOnly)
                {
                    ((Button)dropResult.NewOrUpdatedObjects.Single()).SetLabel(string.Concat("\"", ((AbstractObject)objectBeingDragged).DisplayName, "\""));
                }

                return dropResult;
            }

            return null;
        }

        private DropResult? TryCreateLink<LinkWidgetType>(AbstractObject dropTarget, IDraggableObject objectBeingDragged, AllowedDropTypes allowedDropTypes, bool testOnly, IDraggableKind linkWidgetKind, IDraggableKind textWidgetKind, Action<LinkWidgetType, IDestination> setter, Func<IDestination, bool>? isValid, IBaseAggregatorPresenter aggregator) where LinkWidgetType : AbstractWidget
        {
            // Only web screens are linked. After the link is created, a text widget holding the
            // screen's display name is added inside it.
            if (!(objectBeingDragged is IWebScreen))
            {
                return null;
            }

            DropResult? dropResult = TryCreateReference(dropTarget, objectBeingDragged, allowedDropTypes, testOnly, linkWidgetKind, setter, isValid);
            if (dropResult != null && !testOnly)
            {
                ((IWidgetWithEditableText)(ITextWidget)textWidgetKind.CreateInstanceInParent(dropResult.NewOrUpdatedObjects.Single())).Text = ((AbstractObject)objectBeingDragged).DisplayName;
            }

            return dropResult;
        }

        private static DropResult? TryCreateMenuOrSubMenu(AbstractObject dropTarget, IDraggableObject objectBeingDragged, AllowedDropTypes allowedDropTypes, bool testOnly, IPresenter dropTargetPresenter)
        {
            // A menu entry needs CopyOrCreate and a dragged destination that has a URL.
            if (!(AllowedDropTypes.CopyOrCreate.IsSetIn(allowedDropTypes) &&
                objectBeingDragged is IWebDestinationWithUrl destinationBeingDragged))
            {
                return null;
            }

            AbstractWebWidget? menuContainer;
            WebBlock? menuWebblock;

            // Dropping on a block instance targets the first top menu container inside the
            // instance's source block. No such container means null.
            if (dropTarget is AbstractWebBlockInstance widgetBeingDroppedOn)
            {
                if (!(widgetBeingDroppedOn.SourceWebBlock is WebBlock sourceWebBlock))
                {
                    return null;
                }
                menuWebblock = sourceWebBlock;

                if ((menuContainer = sourceWebBlock.GetAllChildrenOfType<Container>().FirstOrDefault(cnt => Commands.Menu.IsTopMenuContainer(cnt))) == null)
                {
                    return null;
                }
            }
            else
            {
                // When the target is an if branch, its single child container is used if it has
                // exactly one.
                Container? dropTargetContainer = dropTarget is IIfBranchWidget ifBranch ? ifBranch.GetChildWidgets().FirstIfSingleOrDefault() as Container : dropTarget as Container;

                // Drop a sub-menu on a sub menu container
                if (dropTargetContainer != null && dropTargetContainer.Style != null && dropTargetContainer.Style.IndexOf("Menu") > -1)
                {
                    menuContainer = dropTargetContainer;
                }
                // Drop a menu/sub-menu inside the menu of the web block
                else if (IsDropDownMenuItemPH(dropTarget) || IsDropDownMenuSubItemsPH(dropTarget))
                {
                    menuContainer = dropTarget as PlaceholderArgument;
                }
                else
                {
                    return null;
                }

                // The container's owner must be a web block, because that block is matched against
                // the theme's menu block below.
                if ((menuWebblock = menuContainer!.Owner as WebBlock) == null)
                {
                    return null;
                }
            }

            ITheme? targetTheme = menuWebblock.GetThemeBeingUsed();
            if (targetTheme == null)
            {
                // There are no themes in the web block
                return null;
            }

            // The entry is placed only when the block is the menu block of the theme that block
            // uses.
            Commands.Menu? webBlockMenu = Commands.Menu.TryGetMenuOrProxyWhenThereIsNoMenu(targetTheme);
            if (webBlockMenu == null || webBlockMenu.MenuBlock != menuWebblock)
            {
                return null;
            }

            // menuContainer is non-null here because every branch that leaves it null has already
            // returned.
            return InnerTryCreateMenuOrSubMenu(menuContainer!, destinationBeingDragged, webBlockMenu, dropTargetPresenter, testOnly);

        }

        /// <summary>
        /// Returns true only when obj is a placeholder argument with the given name whose parent is
        /// a web block instance. That instance's source block must be the drop-down menu reference
        /// returned by the intelliwarp provider, and the provider must also output a parameter.
        /// </summary>
        private static bool InnerIsDropDownMenuPH(AbstractObject obj, string name)
        {
            if (!(obj is PlaceholderArgument placeholder && placeholder.Name == name))
                return false;

            WebBlockInstance? parentWidget = placeholder.GetParent() as WebBlockInstance;
            if (parentWidget == null)
                return false;

            ReferenceWebBlock dropDownMenu = parentWidget!.GetIntelliWarpProvider().TryGetDropDownMenu(out IInputParameter? parameter)!;

            return (parentWidget != null && parameter != null &&
                    parentWidget.SourceWebBlock == dropDownMenu);
        }
    }
}
