/*
 * Decides what a drag-and-drop onto a legacy web widget does, trying a fixed order of drop
 * attempts and keeping the first non-null DropResult. Handle rejects some targets and dragged
 * objects, switches to the target's best drop target, and lets widgets with their own drop
 * handling go first. It then chains attempts for records, attributes, expressions, data sets,
 * menus, images, links and variables, ending with the base handler. Record and attribute drops
 * onto composite widgets or show-record containers either replace the bound data or build widgets
 * per attribute, and the GetDropResult overloads pick the feedback icon and text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.WebWidgets;
using static ServiceStudio.Model.Variables;
using BridaNia.RuntimeCommon;
using ServiceStudio.PluginAPI.Descriptors.Builtin;
using ServiceStudio.PluginAPI.Model.UI;
using ServiceStudio.Presenter;
using ServiceStudio.PluginAPI.Model;
using ITheme = ServiceStudio.Model.Interfaces.ITheme;
using IPlaceholderWidget = ServiceStudio.Model.Interfaces.IPlaceholderWidget;
using Image = ServiceStudio.Model.WebWidgets.Image;

namespace ServiceStudio.DragDrop
{
    public sealed partial class LegacyWidgetDropHandler : OverDropTargetAbstractDropHandler<LegacyWidgetDropHandler, AbstractWidget>
    {
        /// <summary>
        /// Returns null to refuse the drop, otherwise a copy of the winning attempt's result. When
        /// TestOnly is set, the copy carries no new or updated objects.
        /// </summary>
        protected override DropResult Handle(AbstractWidget dropTarget, DropParameters dropParameters)
        {
            // Quick fix to avoid problems with NRWeb.  There is currently no support for dropping
            // stuff in a NRWidget
            if (dropTarget is AbstractNRWebWidget)
            {
                // NRWeb targets go straight to the base handler, skipping every legacy attempt
                // below.
                return BaseHandle(dropTarget, dropParameters);
            }

            // Reference widgets never accept drops here, and placeholder or placeholder-argument
            // widgets are never dropped by this handler; null refuses the drop.
            if ((dropTarget is AbstractReferenceWidget) ||
                (dropParameters.ObjectBeingDragged is IPlaceholderArgumentWidget || dropParameters.ObjectBeingDragged is IPlaceholderWidget))
            {
                return null;
            }

            // The target is replaced before any later check, so the custom-object rule and every
            // attempt below see the resolved target, not the widget under the cursor.
            dropTarget = dropTarget.GetBestDropTarget();

            // Bail out if the custom object views is not allowed in the drop target
            if (dropParameters.ObjectBeingDragged is ICustomObjectDraggableKind customObject &&
                !customObject.IsAllowedIn(dropTarget))
            {
                return null;
            }

            // Widgets that handle drops themselves get the first chance. A null result with
            // Forbidden ends the drop, while a null result with any other handle type falls
            // through to the generic chain.
            DropResult result = TryDropOnWidgetThatCanHandleDrop(dropTarget, dropParameters, out DropHandleType dropHandleType);
            if (result == null && dropHandleType == DropHandleType.Forbidden)
            {
                return null;
            }

            if (result == null)
            {
                // The owner is cast to IServerContentNode without a type check, so an owner of
                // another type makes this line throw.
                IServerContentNodeKind contentNodeKind = ((IServerContentNode)dropTarget.Owner).ServerContentNodeKind;

                ITheme theme = dropTarget.Owner.GetThemeBeingUsed();

                // we have a dropTarget that can be in a collection
                ICompositeWidget compositeWidget = GetCompositeWidget(dropTarget);

                // Each attempt returns null when it does not apply, and ?? stops at the first
                // non-null result, so this order sets priority. For example, an entity dropped on
                // a composite widget is handled as a record before any attribute or expression
                // attempt runs. The scoped-variable filter only matches variables whose parent is
                // the target's owner (or the target itself).
                result = TryDropRecordOnCompositeWidget(theme, contentNodeKind, dropTarget, dropParameters.ObjectBeingDragged, dropParameters.AllowedDropTypes, dropParameters.TestOnly, dropParameters.DropTargetPresenter.Aggregator, dropParameters.DropTargetPresenter, dropParameters.ExtraInfo, dropParameters.IsInsideMultipleSelectionDrag) ??
                        TryDropRecordOnShowRecordContainer(theme, contentNodeKind, dropTarget, dropParameters.ObjectBeingDragged, dropParameters.AllowedDropTypes, dropParameters.TestOnly, dropParameters.DropTargetPresenter.Aggregator, dropParameters.ExtraInfo, dropParameters.IsInsideMultipleSelectionDrag) ??
                        TryDropAttributeOnCompositeWidget(theme, contentNodeKind, dropTarget, dropParameters.ObjectBeingDragged, dropParameters.AllowedDropTypes, dropParameters.TestOnly, dropParameters.DropTargetPresenter.Aggregator, dropParameters.DropTargetPresenter, dropParameters.ExtraInfo) ??
                        TryDropAttributeOnShowRecordContainer(theme, contentNodeKind, dropTarget, dropParameters.ObjectBeingDragged, dropParameters.AllowedDropTypes, dropParameters.TestOnly, dropParameters.DropTargetPresenter.Aggregator, dropParameters.ExtraInfo, dropParameters.IsInsideMultipleSelectionDrag) ??
                        TryDropOnExpression<AbstractAttribute>(theme, contentNodeKind, dropTarget, dropParameters.DropTargetPresenter.Aggregator, dropParameters.DropTargetPresenter, dropParameters.ObjectBeingDragged, dropParameters.AllowedDropTypes, dropParameters.TestOnly, a => a.Name, a => a.OwnerESpace == dropTarget.OwnerESpace, a => a.AttributeType) ??                            // Attribute
                        TryDropKindOnEmptyCompositeWidget(theme, contentNodeKind, dropTarget, dropParameters.ObjectBeingDragged, dropParameters.AllowedDropTypes, dropParameters.TestOnly, dropParameters.DropTargetPresenter.Aggregator, dropParameters.DropTargetPresenter) ??
                        TryDropDataSetOnWidget(dropTarget, dropParameters, theme, contentNodeKind) ??
                        TryCreateMenuOrSubMenu(dropTarget, dropParameters.ObjectBeingDragged, dropParameters.AllowedDropTypes, dropParameters.TestOnly, dropParameters.DropTargetPresenter) ??
                        TryDropOnWidgetParent(theme, contentNodeKind, dropTarget as ITopLevelWidgetParent, dropParameters.ObjectBeingDragged, dropParameters.AllowedDropTypes, dropParameters.TestOnly, dropParameters.DropTargetPresenter, dropParameters.ExtraInfo, ref dropParameters.IntelliWarpErrorMessage) ??
                        AutoRegistryType<LegacyWidgetDropHandler>.Instance.TryCreateImage(theme, contentNodeKind, dropTarget, dropParameters.ObjectBeingDragged, dropParameters.AllowedDropTypes, dropParameters.TestOnly, dropParameters.DropTargetPresenter, dropParameters.ExtraInfo) ??             // Image
                        AutoRegistryType<LegacyWidgetDropHandler>.Instance.TryEncloseInLink<Link>(dropTarget, dropParameters.ObjectBeingDragged, dropParameters.AllowedDropTypes, dropParameters.TestOnly, AbstractSubmitWidgetKind<Link.Kind>.Instance, (link, destination) => link.OnClick.Destination = (IWebDestination)destination, dest => dest is IWebDestination) ??
                        TryDropOnExpression<AbstractScopedVariable>(theme, contentNodeKind, dropTarget, dropParameters.DropTargetPresenter.Aggregator, dropParameters.DropTargetPresenter, dropParameters.ObjectBeingDragged, dropParameters.AllowedDropTypes, dropParameters.TestOnly, v => v.Name, v => v.GetParent() == (dropTarget is AbstractWidget ownedWidget ? ownedWidget.Owner.AsAbstractObject : dropTarget), v => v.VariableType) ??   // Scoped variable
                        TryDropOnExpression<AbstractGlobalVariable>(theme, contentNodeKind, dropTarget, dropParameters.DropTargetPresenter.Aggregator, dropParameters.DropTargetPresenter, dropParameters.ObjectBeingDragged, dropParameters.AllowedDropTypes, dropParameters.TestOnly, v => v.Name, v => v.OwnerESpace == dropTarget.OwnerESpace, v => v.VariableType) ??   // Global variable
                        BaseHandle(dropTarget, dropParameters);
            }

            if (result == null)
            {
                // If none of the drop handlers could drop the object, cancel the drop
                return null;
            }

            // Only the object list is altered when the result is copied: it is emptied for
            // test-only drops, even if the winning attempt reported objects. Feedback, kinds,
            // reorder, selection and property fields pass through unchanged.
            DropFeedback feedback = result.Feedback;
            IEnumerable<AbstractObjectKind> objectKinds = result.NewOrUpdatedObjectKinds;
            IEnumerable<AbstractObject> flattenedObjects = dropParameters.TestOnly ? Enumerable.Empty<AbstractObject>() : result.NewOrUpdatedObjects.Select(o => o);
            return new DropResult(
                feedback,
                objectKinds,
                flattenedObjects,
                result.AllowReorder,
                result.TextSelection,
                result.PropertyToSelect,
                result.ObjectsToSelect);
        }

        /// <summary>
        /// Applies only when an entity is dropped on a show-record container that also exposes a
        /// replaceable data source. A container that already has children and a data source gets
        /// its data replaced; otherwise every attribute of the entity is added using the content
        /// node's data sources.
        /// </summary>
        private DropResult TryDropRecordOnShowRecordContainer(
            ITheme theme,
            IServerContentNodeKind contentNodeKind,
            AbstractWidget dropTarget,
            IDraggableObject objectBeingDragged,
            AllowedDropTypes allowedDropTypes,
            bool testOnly,
            IBaseAggregatorPresenter aggregator,
            IDropLocationExtraInfo extraInfo,
            bool IsInsideMultipleSelectionDrag)
        {
            if (!(dropTarget is Container container
                && container.IsShowRecordContainer
                && objectBeingDragged is AbstractEntity entity
                && container is IWidgetWithReplaceableDataDescriptor replaceableDataWidget))
            {
                return null;
            }

            if (!container.ChildWidgets.IsEmpty() && replaceableDataWidget.DataSource != null)
            {
                // Replacement takes precedence over adding fields whenever the container is
                // already populated and bound.
                return InnerReplaceDataHandler(container, entity, testOnly);
            }

            // The predicate accepts every attribute. Compared with the composite-widget call, the
            // two flags here take the values an EditRecord (true) that is not a record list
            // (false) would pass, and no theme or content node kind is given.
            var attributes = GetAttributes(null, entity, true, false, null, attribute => true, null);

            if (attributes.IsEmpty())
            {
                // An entity with no attributes yields null, so the drop chain moves on to the next
                // attempt.
                return null;
            }

            // The parent is found through the model interface and then converted with as, so
            // contentNode is null if it does not also implement the plugin interface.
            var contentNode = container.FindParent<ServiceStudio.Model.Interfaces.IContentNode>() as ServiceStudio.PluginAPI.Model.UI.IContentNode;
            var dataSources = PluginAPI.Model.UI.UIProviders.DataSourceOperations.GetDataSources(contentNode);

            return AddAttributesToShowRecordContainer(
                theme,
                contentNodeKind,
                testOnly,
                aggregator,
                container,
                entity,
                attributes,
                dataSources,
                contentNode,
                null);
        }

        /// <summary>
        /// Handles an entity attribute dropped anywhere inside a show-record container that already
        /// has children and a data source. The attribute is added using only that data source, at
        /// the position of the nearest Container around the target.
        /// </summary>
        private DropResult TryDropAttributeOnShowRecordContainer(
            ITheme theme,
            IServerContentNodeKind contentNodeKind,
            AbstractWidget dropTarget,
            IDraggableObject objectBeingDragged,
            AllowedDropTypes allowedDropTypes,
            bool testOnly,
            IBaseAggregatorPresenter aggregator,
            IDropLocationExtraInfo extraInfo,
            bool IsInsideMultipleSelectionDrag)
        {
            Container container = null;
            if (dropTarget is AbstractWebWidget dropTargetWebWidget)
            {
                // Only web widgets can search for an enclosing show-record container; any other
                // target leaves container null and is refused below.
                container = dropTargetWebWidget.GetFirstParentShowRecordContainer();
            }

            // The "is var parentContainer" clause always matches, even when no Container is found,
            // so it only captures the insertion container and never rejects the drop.
            if (!(container is not null &&
                objectBeingDragged is AbstractEntityAttribute entityAttribute &&
                dropTarget.FindParentOrSelf<Container>() is var parentContainer &&
                container is IWidgetWithReplaceableDataDescriptor replaceableDataWidget &&
                !container.ChildWidgets.IsEmpty() &&
                replaceableDataWidget.DataSource != null))
            {
                return null;
            }

            var contentNode = container.FindParent<ServiceStudio.Model.Interfaces.IContentNode>();
            // The entity passed is the attribute's own parent, and only the dragged attribute and
            // the existing data source are supplied, so exactly one field is added.
            return AddAttributesToShowRecordContainer(
                theme,
                contentNodeKind,
                testOnly,
                aggregator,
                container,
                entityAttribute.GetParent(),
                entityAttribute.ToEnumerable(),
                replaceableDataWidget.DataSource.ToEnumerable(),
                contentNode as ServiceStudio.PluginAPI.Model.UI.IContentNode,
                parentContainer);
        }

        /// <summary>
        /// Turns a dropped record into widgets inside a composite widget. It requires
        /// copy-or-create drops, a record from the same eSpace as the target, and a target that is
        /// a top-level parent, a composite widget or a composite row whose composite widget can be
        /// found.
        /// </summary>
        private static DropResult TryDropRecordOnCompositeWidget(
             ITheme theme,
             IServerContentNodeKind contentNodeKind,
             AbstractWidget parent,
             IDraggableObject objectBeingDragged,
             AllowedDropTypes allowedDropTypes,
             bool testOnly,
             IBaseAggregatorPresenter aggregator,
             IPresenter presenter,
             IDropLocationExtraInfo extraInfo,
             bool IsInsideMultipleSelectionDrag)
        {
            if (!AllowedDropTypes.CopyOrCreate.IsSetIn(allowedDropTypes))
            {
                return null;
            }

            if (!(objectBeingDragged is AbstractNamedRecord namedRecord))
            {
                return null;
            }

            if (namedRecord.OwnerESpace != parent.OwnerESpace)
            {
                return null;
            }

            // Only can drop in container or composite widgets or rows
            if (!(parent is ITopLevelWebWidgetParent || parent is ICompositeWidget || parent is WebWidgetInterfaces.ICompositeWidgetRow))
            {
                return null;
            }

            var parentCompositeWidget = GetCompositeWidget(parent);
            if (parentCompositeWidget == null)
            {
                return null;
            }

            if (objectBeingDragged is AbstractEntity entity)
            {
                // A dragged entity first tries to replace the data of an already bound widget.
                // Only if that replacement returns null does the code fall through to creating one
                // widget set per attribute.
                if (parentCompositeWidget is IWidgetWithReplaceableDataDescriptor replaceableDataWidget &&
                    replaceableDataWidget.DataSource != null)
                {
                    DropResult result = InnerReplaceDataHandler(parentCompositeWidget.AsAbstractWidget, entity, testOnly);
                    if (result != null)
                    {
                        return result;
                    }
                }
            }

            // The flags tell GetAttributes whether the target is an EditRecord and whether it
            // lists records, which can change which attributes are returned.
            var attributes = GetAttributes(
                theme,
                namedRecord,
                parentCompositeWidget is EditRecord,
                parentCompositeWidget is IRecordListCompositeWidget,
                contentNodeKind,
                attribute => true,
                null);

            if (attributes.IsEmpty())
            {
                return null;
            }

            var createdWidgets = new List<AbstractWidget>();

            var insertAtBeginning = false;
            // Without extra location info, widgets are appended. With it, they go at the beginning
            // only when the drop point lies before the enclosing cell.
            if (extraInfo != null)
            {
                var parentCell = parent.FindParentOrSelf<ICompositeWidgetCell>();
                if (parentCell != null && extraInfo.IsBefore(parentCell))
                {
                    insertAtBeginning = true;
                }
            }

            string friendlyText = null;

            // Captured before any widget is created, so MasterEntity is set below only if it was
            // empty when the drop started.
            var masterEntityWasEmpty = parentCompositeWidget.MasterEntity == null;
            if (!testOnly)
            {
                foreach (var attribute in attributes)
                {
                    // parent is passed by ref, so a call may reassign it, and later attributes
                    // then use the updated parent.
                    createdWidgets.AddRange(CreateWidgetsFromAttribute(theme,
                        contentNodeKind,
                        ref parent,
                        parentCompositeWidget,
                        attribute,
                        null,
                        insertAtBeginning,
                        aggregator,
                        presenter));
                }
            }

            var dataSource = TryGetDataSource(parentCompositeWidget);
            if (namedRecord is AbstractEntity abstractEntity)
            {
                // When the entity is joined onto the widget's data source, the feedback text names
                // that source instead of the record.
                if (TryJoinEntityOnSource(abstractEntity, dataSource, testOnly))
                {
                    friendlyText = "Add entity in " + dataSource.Name;
                }

                if (!testOnly && masterEntityWasEmpty)
                {
                    parentCompositeWidget.MasterEntity = abstractEntity;
                }
            }
            
            createdWidgets = createdWidgets.Select(w =>
            {
                AbstractWidget abstractWidget = w;
                // Follows each widget's replacement chain until it reaches a loaded widget, so the
                // result lists widgets that are current in the model rather than ones that were
                // replaced.
                for (; !abstractWidget.IsLoaded; abstractWidget = (AbstractWidget)abstractWidget.TryGetReplacement().AndCheckNotNull<AbstractObject>())
                {
                }

                return abstractWidget;
            }).ToList();

            // DropType.Undefined is used for record drops; the last flag makes the feedback
            // reflect insertion at the beginning.
            return GetDropResult(theme, parentCompositeWidget, parent, namedRecord, createdWidgets, DropType.Undefined, insertAtBeginning, friendlyText);
        }

        /// <summary>
        /// Builds feedback for a single attribute. Binary-data attributes show the image icon and
        /// the attribute's name; other attributes get a label by widget type, e.g. "Insert Name
        /// column" for a TableRecords, with empty text for other composite types.
        /// </summary>
        private static DropResult GetDropResult(
              ITheme theme,
              ICompositeWidget compositeWidget,
              AbstractWidget parent,
              AbstractAttribute attribute,
              IEnumerable<AbstractWidget> createdWidgets,
              DropType dropType,
              bool before)
        {
            // This is a special case since it allows you to drop a file attribute (Binary Data) directly in the container
            if (attribute.AttributeType.UnderlyingType == TypeKind.BinaryData)
            {
                return GetDropResult(theme, compositeWidget, parent, Image.Kind.Instance.Icon, attribute.Name, createdWidgets, dropType, before);
            }

            var text = compositeWidget is TableRecords ? $"Insert {attribute.DisplayName} column"
                : compositeWidget is EditRecord ? $"Insert {attribute.DisplayName} input"
                : compositeWidget is ShowRecord ? $"Insert {attribute.DisplayName} field"
                : "";

            return GetDropResult(theme, compositeWidget, parent, attribute.Icon, text, createdWidgets, dropType, before);
        }

        /// <summary>
        /// Builds feedback for a record. If the record yields exactly one attribute and it is
        /// binary data, the image icon is shown; otherwise the record's own icon is used. In both
        /// cases textOverride wins over the name.
        /// </summary>
        private static DropResult GetDropResult(
            ITheme theme,
            ICompositeWidget compositeWidget,
            AbstractWidget parent,
            AbstractNamedRecord record,
            IEnumerable<AbstractWidget> createdWidgets,
            DropType dropType,
            bool before,
            string textOverride = null)
        {
            // The attribute list is recomputed with the same flags as in the record drop, and the
            // content node kind comes from casting parent.Owner, which throws for owners of other
            // types.
            var singleAttribute = GetAttributes(theme, record, compositeWidget is EditRecord, compositeWidget is IRecordListCompositeWidget, ((IServerContentNode)parent.Owner).ServerContentNodeKind, attribute => true, null).FirstIfSingleOrDefault();
            if (singleAttribute != null && singleAttribute.AttributeType.UnderlyingType == TypeKind.BinaryData)
            {
                return GetDropResult(theme, compositeWidget, parent, Image.Kind.Instance.Icon, textOverride ?? singleAttribute.Name, createdWidgets, dropType, before);
            }

            return GetDropResult(theme, compositeWidget, parent, record.Icon, textOverride ?? record.Name, createdWidgets, dropType, before);
        }

        /// <summary>
        /// Shorthand for drops without a composite widget: compositeWidget is null and the position
        /// is never "before".
        /// </summary>
        private static DropResult GetDropResult(ITheme theme, AbstractWidget parent, Icon iconOverride, string textOverride, IEnumerable<AbstractWidget> createdWidgets, DropType dropType)
        {
            return GetDropResult(theme, null, parent, iconOverride, textOverride, createdWidgets, dropType, false);
        }
    }
}
