/*
 * Drop helpers for legacy web widgets: each one takes what is being dragged and a target in the
 * model, and returns a DropResult with feedback, the affected kind and any created objects, or
 * null when the drop does not apply. Most take a testOnly flag, or read it from DropParameters;
 * with it set, they build the same result without creating model objects, so one path serves both
 * hover feedback and the real drop. Between them they handle menu items made from web
 * destinations, wrapping a widget in a link, buttons or links on widget parents, expression,
 * record and combo box widgets built from dragged attributes and variables, drops that ancestor
 * widgets handle themselves, and replacing or showing entity data.
 */
using BridaNia.RuntimeCommon;
using ServiceStudio.Clone;
using ServiceStudio.Commands;
using ServiceStudio.Expressions;
using ServiceStudio.Import;
using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Nodes;
using ServiceStudio.Model.PropertyDescriptors;
using static ServiceStudio.Model.WebWidgets;
using ServiceStudio.PluginAPI;
using ServiceStudio.PluginAPI.Descriptors;
using ServiceStudio.PluginAPI.Descriptors.Builtin;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.PluginAPI.Model.UI;
using static ServiceStudio.PluginAPI.Model.UI.UIProviders;
using ServiceStudio.Presenter;
using ServiceStudio.UIProviders;
using System;
using System.Collections.Generic;
using System.Linq;
using IContentNode = ServiceStudio.PluginAPI.Model.UI.IContentNode;
using ITheme = ServiceStudio.Model.Interfaces.ITheme;
using IWidget = ServiceStudio.Model.Interfaces.IWidget;

namespace ServiceStudio.DragDrop {
    public sealed partial class LegacyWidgetDropHandler : OverDropTargetAbstractDropHandler<LegacyWidgetDropHandler, AbstractWidget> {

        private static bool IsDropDownMenuItemPH(AbstractObject obj) {
            return InnerIsDropDownMenuPH(obj, "MenuItem");
        }

        private static bool IsDropDownMenuSubItemsPH(AbstractObject obj) {
            return InnerIsDropDownMenuPH(obj, "MenuSubItems");
        }

        /// <summary>
        /// First checks that the target's eSpace can reference the dragged destination, passing
        /// testOnly through, and returns null when it cannot. The sub-items placeholder needs a
        /// sub-menu entity and a menu entry found for that placeholder. Any other target gets a new
        /// top-level menu item. Model changes happen only when testOnly is false.
        /// </summary>
        internal static DropResult InnerTryCreateMenuOrSubMenu(AbstractWebWidget dropTargetWidget, IWebDestinationWithUrl webDestinationBeingDragged, Menu menu, IPresenter dropTargetPresenter, bool testOnly) {
            if(!ServiceStudio.Model.ModelExtensions.TryCreateReference<IWebDestinationWithUrl>(dropTargetWidget.OwnerESpace, null, webDestinationBeingDragged, testOnly)) {
                return null;
            }
            string destinationName = webDestinationBeingDragged.AsAbstractObject.Name;
            // The raw name is kept as the item name, and a label form of the same name is used for
            // the item label and the feedback text.
            string destinationLabel = StringUtils.ToLabel(webDestinationBeingDragged.AsAbstractObject.Name);

            bool isSubMenu;

            if(IsDropDownMenuSubItemsPH(dropTargetWidget)) {
                PlaceholderArgument subItemsPlaceholder = (PlaceholderArgument) dropTargetWidget;
                //checked in condition. can't create sub menu item if sub entity is null
                if (menu.SubMenuEntity == null) {
                    return null;
                }

                // try to find the menu item of the sub item instance
                StaticRecord dropDownMenuEntry = menu.TryGetMenuEntry(subItemsPlaceholder);

                if(dropDownMenuEntry == null) {
                    return null;
                }

                if (!testOnly) {
                    //Create the new menu sub item
                    menu.CreateNewMenuSubItem(dropTargetPresenter.Aggregator, destinationName, destinationLabel, webDestinationBeingDragged, subItemsPlaceholder, dropDownMenuEntry);
                }
            } //Otherwise, we are adding a new menu item
            else {
                if (!testOnly) {
                    menu.CreateNewMenuItem(dropTargetPresenter.Aggregator, destinationName, destinationLabel, webDestinationBeingDragged);
                }
            }
            
            // This depends only on whether the presenter can display the Link kind, not on which
            // branch above was taken.
            isSubMenu = !dropTargetPresenter.CanDisplayKind(AbstractSubmitWidgetKind<Link.Kind>.Instance);

            // The drop type is Create either way. Only the reported kind changes: the WebBlock
            // kind when the presenter cannot show links, otherwise the Link kind. No new objects
            // are listed.
            return new DropResult(new DropFeedback((isSubMenu ?DropType.Create : DropType.Create), AbstractSubmitWidgetKind<Link.Kind>.Instance.Icon.WithOverlay("ServiceStudio.BuiltInBehaviors/Images/StarsOverlay.ico"), destinationLabel), (isSubMenu ? (AbstractObjectKind) AbstractWebInteractiveContentNodeKind<WebBlock.Kind>.Instance : (AbstractObjectKind) AbstractSubmitWidgetKind<Link.Kind>.Instance), null, false);
        }
        
        /// <summary>
        /// Applies only when the target's kind is allowed inside the link kind. The link is created
        /// as a sibling, in the target's parent, through TryCreateReference. Test-only and null
        /// results are returned unchanged. Otherwise the target is moved into the new link and the
        /// result is rebuilt from the original feedback, kinds and objects.
        /// </summary>
        private DropResult TryEncloseInLink<LinkWidgetType>(AbstractWidget dropTarget, IDraggableObject objectBeingDragged, AllowedDropTypes allowedDropTypes, bool testOnly, IDraggableKind linkWidgetKind, Action<LinkWidgetType, IDestination> setter, Func<IDestination, bool> isValid) where LinkWidgetType : AbstractWidget {
            if(dropTarget.AbstractObjectKind.IsAllowedInKind(linkWidgetKind.AsAbstractObjectKind)) {
                DropResult result = TryCreateReference(dropTarget.GetParent(), objectBeingDragged, allowedDropTypes, testOnly, linkWidgetKind, setter, isValid);
                if(result == null || testOnly) {
                    return result;
                }
                // Single() requires exactly one new object and throws otherwise.
                AbstractWidget newLink = (AbstractWidget) result.NewOrUpdatedObjects.Single();
                // The link takes the target's slot while the target is still in the parent. Only
                // after that is the target moved inside the link.
                newLink.MoveBeforeSibling(dropTarget);
                // The target moves into the new link.
                ObjectCloner.MoveObject(dropTarget, newLink);
                return new DropResult(result.Feedback, result.NewOrUpdatedObjectKinds, result.NewOrUpdatedObjects);
            }

            return null;
        }

        private static DropResult TryDropOnWebWidgetParent(IParent<AbstractTopLevelWidget> parent, IDraggableObject objectBeingDragged, AllowedDropTypes allowedDropTypes, bool testOnly, IPresenter dropTargetPresenter) {
            // A button is tried first; a link is tried only when the button returns null.
            // Only web destinations are taken as links.
            DropResult textBoxDropResult = AutoRegistryType<LegacyWidgetDropHandler>.Instance.TryCreateButton(parent.AsAbstractObject, objectBeingDragged, allowedDropTypes, testOnly);
            if(textBoxDropResult == null) {
                // The assignment sets the link's OnClick destination, and the cast holds because
                // the validity check only admits IWebDestination values.
                textBoxDropResult = AutoRegistryType<LegacyWidgetDropHandler>.Instance.TryCreateLink<Link>(parent.AsAbstractObject, objectBeingDragged, allowedDropTypes, testOnly, AbstractSubmitWidgetKind<Link.Kind>.Instance, AbstractTopLevelWidgetKind<Text.Kind>.Instance, (link, destination) => link.OnClick.Destination = (IWebDestination)destination, destination => destination is IWebDestination, dropTargetPresenter.Aggregator);
            }

            return textBoxDropResult;
        }

        /// <summary>
        /// Succeeds only when the parent accepts top-level widgets. The kind is set even in
        /// test-only mode, while the widget stays null, so callers can still build feedback from
        /// the kind. On failure both outputs are null.
        /// </summary>
        private static bool TryCreateComboBox(IBaseAggregatorPresenter aggregator, AbstractObject parent, string expression, AbstractEntity entity, bool testOnly, out AbstractObject comboBox, out IDraggableKind comboBoxKind) {
            if(parent is IParent<AbstractTopLevelWidget> topLevelParent) {
                comboBoxKind = AbstractTopLevelWidgetWithParentEditRecordAndValidationKind<ComboBox.Kind>.Instance;
                if(testOnly) {
                    comboBox = null;
                } else {
                    comboBox = CreateComboBox(aggregator, topLevelParent, null, null, expression, entity);
                }
                return true;
            }

            comboBox = null;
            comboBoxKind = null;
            return false;
        }

        /// <summary>
        /// Needs CopyOrCreate to be allowed, a dragged object of SourceType that passes isValid,
        /// and a non-empty expression. A dragged attribute, or a variable that is not read-only,
        /// first tries to replace the target's expression property. If that does not happen, a new
        /// widget is created inside the target, chosen by the expression's type: a record-list or
        /// record composite, a combo box for entity references, a check box, or a plain expression
        /// widget.
        /// </summary>
        private static DropResult TryDropOnExpression<SourceType>(ITheme theme, IServerContentNodeKind contentNodeKind, AbstractObject dropTarget, IBaseAggregatorPresenter aggregator, IPresenter presenter, IDraggableObject objectBeingDragged, AllowedDropTypes allowedDropTypes, bool testOnly, Func<SourceType, string> expressionGetter, Func<SourceType, bool> isValid, Func<SourceType, AbstractType> getType) where SourceType : class, IObject {
            if(!AllowedDropTypesExtensions.IsSetIn(AllowedDropTypes.CopyOrCreate, allowedDropTypes)) {
                return null;
            }

            if(!(objectBeingDragged is SourceType sourceType) || !isValid(sourceType)) {
                return null;
            }

            string expression = expressionGetter(sourceType).AndCheckNotEmpty();
            AbstractType type = getType(sourceType);
            AbstractObject newOrUpdatedObject = null;

            IDraggableKind newOrUpdatedObjectKind = null;
            Icon icon = Icon.Empty;
            PropertyDescriptor newOrUpdatedProperty = null;

            // LinkUpdate works as a marker: it stays set unless the replace path below runs, and
            // it selects the widget-creation path.
            DropType dropType = DropType.LinkUpdate;

            // Read-only variables skip this path and fall through to creating a new widget.
            if(objectBeingDragged is AbstractAttribute || (objectBeingDragged is AbstractVariable && !((AbstractObject)objectBeingDragged).IsReadOnly)) {
                // Expression property
                if(dropTarget.DefaultProperty is IExpressionPropertyDescriptor expressionProperty) {
                    // Fill the expression property with attributes and variables
                    if(dropTarget is IInlineExpressionWidget || dropTarget.GetRequiredExpressionTypes(expressionProperty).Matches(new ExpressionTypeReference(type))) {
                        dropType = DropType.Replace;
                        icon = ((AbstractObject)objectBeingDragged).Icon.WithOverlay("ServiceStudio.BuiltInBehaviors/Images/StarsOverlay.ico");
                        newOrUpdatedObject = dropTarget;
                        newOrUpdatedObjectKind = (IDraggableKind) dropTarget.AbstractObjectKind;
                        newOrUpdatedProperty = expressionProperty.AsPropertyDescriptor;
                        if(!testOnly) {
                            expressionProperty.AsPropertyDescriptor.SetValue(dropTarget, expression);
                        }
                    }
                }
            }

            if(dropType == DropType.LinkUpdate) {
                // In test-only mode only the kind is chosen, and newOrUpdatedObject stays null.
                if(type is IRecordListType && contentNodeKind.DefaultRecordListCompositeWidgetKind != null) {
                    newOrUpdatedObjectKind = contentNodeKind.DefaultRecordListCompositeWidgetKind;
                    if(!testOnly) {
                        IRecordListCompositeWidget recordListCompositeWidget = (IRecordListCompositeWidget)newOrUpdatedObjectKind.CreateInstanceInParent(dropTarget);
                        recordListCompositeWidget.SetSourceRecordList(expression);
                        newOrUpdatedObject = recordListCompositeWidget.AsAbstractObject;
                    }

                    // From here on, expression is reused as the feedback label. For a list of
                    // Customer records with an EditRecord kind it becomes CustomerEdit, with
                    // ShowRecord it becomes CustomerShow, and otherwise CustomerTable. Without an
                    // entity it becomes the kind's display name.
                    ListType listType = type as ListType;
                    // A type that is not a ListType gives no entity, so the label falls back to
                    // the display name.
                    AbstractEntity entityInUse = listType == null ? null : listType.NamedRecordsInUse.OfType<AbstractEntity>().FirstIfSingleOrDefault();
                    if(entityInUse == null) {
                        expression = newOrUpdatedObjectKind.DisplayName;
                    }
                    else {
                        string textNameSuffix = "Table";

                        if(newOrUpdatedObjectKind == AbstractSingleRecordTableKind<EditRecord.Kind>.Instance) {
                            textNameSuffix = "Edit";
                        }
                        else if(newOrUpdatedObjectKind == AbstractSingleRecordTableKind<ShowRecord.Kind>.Instance) {
                            textNameSuffix = "Show";
                        }
                        expression = entityInUse.GetPrettyName() + textNameSuffix;
                    }
                }
                else if(type is AbstractRecord && contentNodeKind.DefaultRecordCompositeWidgetKind != null) {
                    newOrUpdatedObjectKind = contentNodeKind.DefaultRecordCompositeWidgetKind;
                    if(!testOnly) {
                        IRecordCompositeWidget recordCompositeWidget = (IRecordCompositeWidget)newOrUpdatedObjectKind.CreateInstanceInParent(dropTarget);
                        recordCompositeWidget.SetSourceRecord(expression);
                        newOrUpdatedObject = recordCompositeWidget.AsAbstractObject;
                    }

                    // Same labelling rule as the record-list branch, applied to the record type's
                    // named records.
                    AbstractEntity entityInUse = ((AbstractRecord)type).NamedRecordsInUse.OfType<AbstractEntity>().FirstIfSingleOrDefault();
                    if(entityInUse == null) {
                        expression = newOrUpdatedObjectKind.DisplayName;
                    }
                    else {
                        string textNameSuffix = "Table";

                        if(newOrUpdatedObjectKind == AbstractSingleRecordTableKind<EditRecord.Kind>.Instance) {
                            textNameSuffix = "Edit";
                        }
                        else if(newOrUpdatedObjectKind == AbstractSingleRecordTableKind<ShowRecord.Kind>.Instance) {
                            textNameSuffix = "Show";
                        }
                        expression = entityInUse.GetPrettyName() + textNameSuffix;
                    }
                }
                   
                // It is an entity reference type, not a structure. Structure was handled earlier
                else if(typeof(SourceType) != typeof(AbstractStaticRecord) &&
                    type is IEntityReferenceType entityReferenceType &&
                    entityReferenceType.Parent != null &&
                    entityReferenceType.Parent.IsUserVisible &&
                    TryCreateComboBox(aggregator, dropTarget, expression, entityReferenceType.Parent, testOnly, out newOrUpdatedObject, out newOrUpdatedObjectKind)) {
                }
                else {
                    // Only Boolean variables on server web content nodes become check boxes.
                    // Boolean attributes get the content node's expression widget.
                    if(type.UnderlyingType == TypeKind.Boolean && contentNodeKind is IServerWebContentNodeKind && objectBeingDragged is AbstractVariable) {
                        newOrUpdatedObjectKind = AbstractTopLevelWidgetWithParentEditRecordAndValidationKind<CheckBox.Kind>.Instance;
                    } else {
                        newOrUpdatedObjectKind = contentNodeKind.ExpressionWidgetKind;
                    }
                    // Inside a ListRecords ancestor, a dragged attribute's expression is rebuilt
                    // through this call, which is made whether or not testOnly is set.
                    ListRecords liest = dropTarget.FindParent<ListRecords>();
                    if(liest != null && objectBeingDragged is AbstractAttribute) {
                        expression = GetAttributeExpressionAndCreateDataSourcesIfNeeded(liest, (AbstractAttribute)objectBeingDragged, null, false, theme, contentNodeKind, aggregator);
                    }
                    if(!testOnly) {
                        newOrUpdatedObject = newOrUpdatedObjectKind.CreateInstanceInParent(dropTarget);
                        newOrUpdatedObject.DefaultProperty.SetValue(newOrUpdatedObject, expression);
                    }
                }

                // Returns null when the chosen kind may not be placed in the target.
                if(!newOrUpdatedObjectKind.IsAllowedIn(dropTarget)) {
                    return null;
                }

                if(!testOnly) {
                    ICompositeWidget compositeWidget = newOrUpdatedObject as ICompositeWidget;
                    // For a composite widget, one child widget is generated per attribute of each
                    // named record in use by the type.
                    if(compositeWidget != null) {
                        // Composite Widget
                        ICompoundType compoundType = (ICompoundType)type;
                        if(compoundType != null) {
                            foreach(AbstractAttribute attr in ((AbstractType)compoundType).GetNamedRecordsInUse().SelectMany(n => n.GetAttributes())) {
                                AbstractWidget widget = null;
                                CreateWidgetsFromAttribute(theme, contentNodeKind, ref widget, compositeWidget, attr, null, false, aggregator, presenter);
                            }
                        }
                    }
                }
            }

            // The replace path shows the dragged object's icon with the stars overlay, and the
            // create path shows the kind's icon for the target. newOrUpdatedProperty is set only
            // by the replace path.
            return new DropResult(new DropFeedback(dropType, icon.IsEmpty() ? newOrUpdatedObjectKind.GetIconForObject(dropTarget) : icon, expression), newOrUpdatedObjectKind.AsAbstractObjectKind, newOrUpdatedObject, dropType == DropType.LinkUpdate, null, newOrUpdatedProperty);
        }

        /// <summary>
        /// Starts at the target itself and walks up through ancestors that implement
        /// IWidgetThatCanHandleDrop. The first widget whose handleType is not Continue decides. If
        /// every widget returns Continue, the last widget's result is returned and handleType stays
        /// Continue.
        /// </summary>
        private static DropResult TryDropOnWidgetThatCanHandleDrop(AbstractWidget dropTarget, DropParameters dropParameters, out DropHandleType handleType) {
            DropResult result = null;
            handleType = DropHandleType.Continue;

            for(IWidgetThatCanHandleDrop currentWidget = dropTarget; currentWidget != null; currentWidget = currentWidget.AsAbstractWidget.FindParent<IWidgetThatCanHandleDrop>()) {
                result = currentWidget.TryHandleDrop(dropParameters, dropTarget, out handleType);

                if(handleType != DropHandleType.Continue) {
                    return result;
                }
            }
            return result;
        }

        /// <summary>
        /// Needs CopyOrCreate, a dragged data set and a master entity. The record drop runs for
        /// that entity, and its result is kept only when the target resolves to a composite widget;
        /// otherwise null is returned.
        /// </summary>
        private static DropResult TryDropDataSetOnWidget(AbstractWidget dropTarget, DropParameters dropParameters, ITheme theme, IServerContentNodeKind contentNodeKind) {
            if(!AllowedDropTypesExtensions.IsSetIn(AllowedDropTypes.CopyOrCreate, dropParameters.AllowedDropTypes)) {
                return null;
            }

            if(!(dropParameters.ObjectBeingDragged is AbstractDataSet dataSet)) {
                return null;
            }

            AbstractEntity entity = dataSet.GetMasterEntity();
            if(entity == null) {
                return null;
            }

            DropResult result = TryDropRecordOnCompositeWidget(theme, contentNodeKind, dropTarget, entity, dropParameters.AllowedDropTypes, dropParameters.TestOnly, dropParameters.DropTargetPresenter.Aggregator, dropParameters.DropTargetPresenter, dropParameters.ExtraInfo, dropParameters.IsInsideMultipleSelectionDrag);
            if(result != null && GetCompositeWidget(dropTarget) != null) {
                return result;
            }
            return null;
        }

        /// <summary>
        /// A record-list composite is looked up by its SourceRecordList and a record composite by
        /// its SourceRecord. Any other composite gives null.
        /// </summary>
        private static IWidgetDataSource TryGetDataSource(ICompositeWidget widget) {
            IWidgetDataSource widgetDataSource = null;
            if(widget is IRecordListCompositeWidget recordListCompositeWidget) {
                widgetDataSource = PluginAPI.Model.UI.UIProviders.DataSourceOperations.TryGetDataSource(recordListCompositeWidget.SourceRecordList);
            }
            else if(widget is IRecordCompositeWidget recordCompositeWidget) {
                widgetDataSource = PluginAPI.Model.UI.UIProviders.DataSourceOperations.TryGetDataSource(recordCompositeWidget.SourceRecord);
            }
            return widgetDataSource;
        }

        /// <summary>
        /// Needs a widget with replaceable data and a successful TryReplaceOnDataSource, which
        /// receives testOnly. The feedback label reads like "Replace data with Customer", and the
        /// widget itself is reported as the updated object.
        /// </summary>
        private static DropResult InnerReplaceDataHandler(AbstractWidget widget, AbstractEntity entity, bool testOnly) {
            if(!(widget is IWidgetWithReplaceableDataDescriptor widgetWithReplaceableData)) {
                return null;
            }

            // The nearest model content node is converted with as, so it arrives as null when it
            // is not also a plugin IContentNode.
            if(!DataSourceOperations.TryReplaceOnDataSource(widgetWithReplaceableData, widget.FindParent<ServiceStudio.Model.Interfaces.IContentNode>() as IContentNode, widgetWithReplaceableData.DataSource, entity, testOnly)) {
                return null;
            }

            return new DropResult(new DropFeedback(DropType.Replace, entity.DefaultIcon.WithOverlay("ServiceStudio.BuiltInBehaviors/Images/StarsOverlay.ico"), "Replace data with " + entity.Name, widget, OverDropTargetRelativeLocation.Instance), widget.AbstractWidgetKind, widget, false);
        }

        /// <summary>
        /// Builds one row container that holds a label and a show widget bound to the single-row
        /// source.
        /// </summary>
        private static AbstractObject CreateShowAttributeInContainer(ITheme theme, IServerContentNodeKind contentNodeKind, IBaseAggregatorPresenter aggregator, Container container, IWidgetDataSource showRecordSource, AbstractAttribute attr, AbstractWidget originalDropTarget) {

            Container row = new Container(container, "");

            if(originalDropTarget != null) {
                // The row is placed just after the original target. A target at index 2 puts the
                // row at index 3, but only when that move is allowed; otherwise the row keeps the
                // position the constructor gave it.
                if(row.CanMoveToNewAbsoluteIndex(originalDropTarget.GetIndexInParentSequence() + 1)) {
                    row.MoveToNewAbsoluteIndex(originalDropTarget.GetIndexInParentSequence() + 1);
                }
            }

            ILabelWidgetDescriptor labelWidgetDescriptor = ServiceStudio.UIProviders.WidgetFactory.Instance.GetWidgetDescriptor<ILabelWidgetDescriptor>();
            ICustomWidget label = ServiceStudio.UIProviders.WidgetFactory.Instance.CreateWidget(row, labelWidgetDescriptor);
            // The label text is wrapped in double quotes, so an attribute labelled First Name
            // becomes the quoted text "First Name".
            labelWidgetDescriptor.SetText(label, "\"" + attr.GetLabel() + "\"");
            CreateShowWidget(theme, contentNodeKind, row, row, attr, null, aggregator, out _, showRecordSource);

            return row;
        }

        private static DropResult AddAttributesToShowRecordContainer(ITheme theme, IServerContentNodeKind contentNodeKind, bool testOnly, IBaseAggregatorPresenter aggregator, Container container, AbstractEntity entity, IEnumerable<AbstractAttribute> attributes, IEnumerable<IWidgetDataSource> dataSources, IContentNode screen, AbstractWidget originalDropTarget) {

            // Looks for a single-row data source for the entity among the screen's sources.
            // Without one the drop is rejected.
            IWidgetDataSource showRecordSource = PluginAPI.Model.UI.UIProviders.DataSourceOperations.GetDataSourceForType(screen, dataSources, entity, DataSourceMultiplicity.SingleRow, out IScreenDataElement widgetDatasource, out bool hasAnyDataSource);

            if(showRecordSource == null) {
                return null;
            }
            List<AbstractObject> newObjects = new List<AbstractObject>();
            // In test-only mode no rows are created and newObjects stays empty.
            if(!testOnly) {
                // Creates a container
                foreach(AbstractAttribute attr in attributes) {
                    newObjects.Add(CreateShowAttributeInContainer(theme, contentNodeKind, aggregator, container, showRecordSource, attr, originalDropTarget));
                }
            }

            // One attribute gives feedback with its icon and display name, and several give the
            // entity's icon and name. The feedback points at the original target when there is
            // one, otherwise at the container. The result reports the single new row when exactly
            // one was created, and the container in every other case, including test-only mode.
            return new DropResult(new DropFeedback(DropType.Create, attributes.Count() == 1 ? attributes.Single().DefaultIcon : entity.DefaultIcon, attributes.Count() == 1 ? attributes.Single().GetDisplayNameUsedInReference(container) : entity.Name, originalDropTarget ?? container, (originalDropTarget != null) ? new BeforeOrAfterChildDropTargetRelativeLocation(originalDropTarget, true) : null), newObjects.Count() == 1 ? newObjects.Single().AbstractObjectKind : container.AbstractObjectKind, newObjects.Count() == 1 ? newObjects.Single() : container, false);
        }
    }
}
