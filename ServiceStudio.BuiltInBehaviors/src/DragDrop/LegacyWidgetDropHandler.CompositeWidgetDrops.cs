/*
 * Builds the results of dropping widget kinds, web blocks and entity attributes onto composite
 * record widgets: table records, list records, and edit and show record tables. Each TryDrop
 * method runs a chain of guards that return null to refuse the drop. When testOnly is false, it
 * also creates the needed columns, rows or cells and then the widgets inside them. GetAttributes
 * chooses and orders which attributes of a record become widgets, recursing through extended
 * entities. GetDropResult turns the created widgets and the drop position into the feedback and
 * result handed back to the caller.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using ServiceStudio.Commands;
using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.WebWidgets;
using ServiceStudio.Presenter;
using ServiceStudio.Presenter.Editors;
using BridaNia.Model.Implementation;
using BridaNia.Model.Implementation.Enumerations;
using Debug = System.Diagnostics.Debug;
using static ServiceStudio.BuiltInBehaviors.Providers.DataSourceOperationsProvider;
using PluginApiWidgetData = ServiceStudio.PluginAPI.Model.IWidgetDataSource;

namespace ServiceStudio.DragDrop
{
    public sealed partial class LegacyWidgetDropHandler : OverDropTargetAbstractDropHandler<LegacyWidgetDropHandler, AbstractWidget>
    {
        #region Class helpers

        /// <summary>
        /// Works out where the drop feedback points inside a table records or single-record table,
        /// then reduces the created widgets to the widget that wholly contains them. When
        /// compositeWidget is null or is neither table type, the target and location stay null and
        /// only the widget list is adjusted.
        /// </summary>
        private static DropResult GetDropResult(ITheme theme, ICompositeWidget compositeWidget, AbstractWidget parent, Icon iconOverride, string textOverride, IEnumerable<AbstractWidget> createdWidgets, DropType dropType, bool before)
        {
            IDropTarget dropTarget = null;
            DropTargetRelativeLocation dropLocation = null;
            if (compositeWidget != null)
            {
                var ttr = compositeWidget as TableRecords;
                if (ttr != null)
                {
                    // A table with no columns has no cell to anchor to, so the feedback gets no
                    // target.
                    if (ttr.ColumnCount != 0)
                    {
                        // A drop on the table itself is treated as a drop on its last data cell,
                        // so the new column is shown at the end.
                        if (parent == ttr)
                            parent = ttr.DataRow.Cells.Last;

                        // The target is the cell's parent. The location is after the cell unless
                        // before was requested.
                        var dropOn = parent.FindParentOrSelf<AbstractTableRecordsCell>(parent.Owner);
                        if (dropOn != null)
                        {
                            dropTarget = dropOn.GetParent();
                            dropLocation = new BeforeOrAfterChildDropTargetRelativeLocation(dropOn, !before);
                        }
                    }
                }
                else
                {
                    var single = compositeWidget as AbstractSingleRecordTable;
                    if (single != null && single.RowCount != 0)
                    {
                        // As with table records, a drop on the whole single-record table resolves
                        // to the last cell of its last row.
                        if (parent == single)
                        {
                            parent = single.AllRows.Last().AllCells.Last();
                        }

                        var dropOn = parent.FindParentOrSelf<AbstractSingleRecordCell>(parent.Owner);
                        if (dropOn != null)
                        {
                            // A label cell is swapped for its sibling when it has one, so the next
                            // check sees the other cell of the pair.
                            if (dropOn.Type == SingleRecordCellType.Label)
                            {
                                dropOn = (AbstractSingleRecordCell)dropOn.TryGetSiblingWidget(false) ?? dropOn;
                            }

                            // A value cell is anchored to its sibling, or to its parent when there
                            // is none, with true passed in place of !before. Any other cell type
                            // follows the before flag.
                            if (dropOn.Type == SingleRecordCellType.Value)
                            {
                                dropLocation = new BeforeOrAfterChildDropTargetRelativeLocation(dropOn.TryGetSiblingWidget(true) ?? dropOn.GetParent(), true);
                            }
                            else
                            {
                                dropLocation = new BeforeOrAfterChildDropTargetRelativeLocation(dropOn, !before);
                            }

                            dropTarget = dropOn.GetParent();
                        }
                    }
                }

                // When the number of created widgets equals the total number of cells over all
                // rows, the composite widget itself is reported instead. For example, a table of 2
                // rows with 3 cells each and 6 created widgets reports just the table.
                var table = compositeWidget as AbstractTable;
                if (table != null)
                {
                    if (createdWidgets.CountEquals(table.AllRows.SelectMany(row => row.AllCells).Count()))
                        createdWidgets = compositeWidget.AsAbstractWidget.ToEnumerable();
                    else if (createdWidgets.All(widget => widget is AbstractCell && !(widget is AbstractTableRecordsCell)))
                    {
                        // When every created widget is a non-table-records cell and all of them
                        // share one parent, that parent row is reported instead of its cells.
                        // Distinct with FirstIfSingleOrDefault gives null when the cells span
                        // several rows, which leaves the list unchanged.
                        var row = (AbstractRow)createdWidgets.Select(widget => widget.GetParent()).Distinct().FirstIfSingleOrDefault();
                        if (row != null)
                            createdWidgets = row.ToEnumerable();
                    }
                }
            }

            // The result names the parent's kind as the affected kind and the created widgets as
            // new objects, and SetWidgetProperties adjusts it before it is returned.
            return SetWidgetProperties(new DropResult(
                new DropFeedback(dropType, iconOverride, textOverride, dropTarget, dropLocation),
                parent.AbstractObjectKind.ToEnumerable(),
                createdWidgets.Cast<AbstractObject>(),
                false, null, null));
        }
             
        /// <summary>
        /// Handles dropping a widget kind or web block into a table-records row whose table has no
        /// columns yet, or into a single-record table with no rows. It first creates the missing
        /// column or row, then builds the widget in the chosen new cell. With testOnly set, only
        /// the checks run and no widget is created.
        /// </summary>
        private static DropResult TryDropKindOnEmptyCompositeWidget(ITheme theme, IServerContentNodeKind contentNodeKind, AbstractWidget parent, IDraggableObject objectBeingDragged, AllowedDropTypes allowedDropTypes, bool testOnly, IBaseAggregatorPresenter aggregator, IPresenter presenter)
        {
            if (!AllowedDropTypes.CopyOrCreate.IsSetIn(allowedDropTypes))
                return null;

            IDraggableKind kind = objectBeingDragged as IDraggableKind;

            Func<AbstractWidget, AbstractWidget> createKindInstance;

            // Web blocks are created through the web block path, which returns a whole drop
            // result; its single new widget is taken from it. kind is then set to the web block
            // instance kind, so the checks below and the icon and name use that kind.
            if (objectBeingDragged is IWebBlock)
            {
                string intelliWarpErrorMessage = null;
                createKindInstance = (newWidgetParent) =>
                {
                    var dropResult = LegacyWidgetDropHandler.Instance.TryCreateWebBlockInstance(theme, contentNodeKind, newWidgetParent, objectBeingDragged, allowedDropTypes, testOnly, aggregator.SelectedEditor, ref intelliWarpErrorMessage);
                    return dropResult == null ? null : dropResult.NewOrUpdatedObjects.SingleOrDefault() as AbstractWidget;
                };
                kind = WebBlockInstance.Kind.Instance;
            }
            else
            {
                // The lambda reads kind when it is called, which only happens after the null check
                // below.
                createKindInstance = (newWidgetParent) => kind.CreateInstanceInParent(newWidgetParent) as AbstractWidget;
            }

            if (kind == null) return null;

            ICompositeWidget compositeWidget = GetCompositeWidget(parent);
            if (compositeWidget == null)
                return null;

            AbstractWidget widget = null;
            var row = parent as AbstractTableRecordsRow;
            if (row != null)
            {
                TableRecords table = (TableRecords) row.GetParentTable();
                // The drop is refused unless the table still has no columns, the kind fits in a
                // data cell and in this row, and the kind is not itself a table or record widget.
                if (table.ColumnCount != 0 || !kind.IsAllowedInKind(TableRecordsDataCell.Kind.Instance) || !kind.IsAllowedIn(parent) || kind.IsOneOf(
                        TableRecords.Kind.Instance, 
                        ListRecords.Kind.Instance, 
                        EditRecord.Kind.Instance, 
                        ShowRecord.Kind.Instance))
                {
                    return null;
                }
                if (!testOnly)
                {
                    AbstractTableRecordsCell newColumn = null;
                    // Adding the first column gives the table its first header and data cells. The
                    // widget goes into the header cell when the drop was on the header row, and
                    // into the data cell otherwise.
                    CreateTableRecordsColumn(theme, contentNodeKind, table, ref newColumn, null, null, false, aggregator, presenter);

                    AbstractWidget cell = row is TableRecordsHeaderRow ? (AbstractWidget)table.HeaderRow.Cells[0] : table.DataRow.Cells[0];
                    widget = createKindInstance(cell);
                }
            }
            else
            {
                var single = compositeWidget as AbstractSingleRecordTable;
                if (single != null)
                {
                    // Only a single-record table with no rows is handled here; one that already
                    // has rows gets null.
                    if (single.RowCount != 0)
                        return null;

                    // The cell kind checked depends on whether the table is an edit record or a
                    // show record.
                    if (
                        single.RowCount == 0 &&
                        kind.IsAllowedInKind(single is EditRecord ? (AbstractObjectKind)AbstractSingleRecordCellKind<EditRecordCell.Kind>.Instance : (AbstractObjectKind)AbstractSingleRecordCellKind<ShowRecordCell.Kind>.Instance)
                        && !kind.IsOneOf(
                            TableRecords.Kind.Instance, 
                            ListRecords.Kind.Instance, 
                            EditRecord.Kind.Instance, 
                            ShowRecord.Kind.Instance

                        ))
                    {
                        if (!testOnly)
                        {
                            AbstractSingleRecordCell newRow = null;
                            CreateSingleRecordTableRow(theme, contentNodeKind, single, ref newRow, null, null, false, aggregator);

                            // Text widgets go into the first cell of the new row, and every other
                            // kind goes into the second.
                            AbstractCell cell = kind == AbstractTopLevelWidgetKind<Text.Kind>.Instance ? single.AllRows.First().AllCells.First() : single.AllRows.First().AllCells.Second();
                            widget = createKindInstance(cell);
                        }
                    }
                    else
                    {
                        return null;
                    }
                }
                else
                {
                    return null;
                }
            }
            return GetDropResult(theme, parent, kind.GetIconForObject(parent, false), kind.DisplayName, widget.ToEnumerable(), DropType.Create);
        }

        /// <summary>
        /// A parent that is a single-record row never counts as being inside a composite widget.
        /// Any other parent resolves to the nearest composite widget at or above it, or to null
        /// when there is none.
        /// </summary>
        private static ICompositeWidget GetCompositeWidget(AbstractWidget parent)
        {
            return parent is AbstractSingleRecordRow ? null : parent.FindParentOrSelf<ICompositeWidget>(parent.Owner);
        }

        #endregion

        #region Class helpers

        /// <summary>
        /// Chooses the attributes of a record that become widgets when it is dropped, in creation
        /// order. forEdit applies edit-form rules, forList applies the grid and mobile limits, and
        /// filter runs before base-entity attributes are prepended. visitedEntities is shared down
        /// the recursion into extended entities.
        /// </summary>
        public static IEnumerable<AbstractAttribute> GetAttributes(ITheme theme,
            AbstractNamedRecord record,
            bool forEdit, bool forList,
            ICommonContentNodeKind contentNodeKind,
            Func<AbstractAttribute, bool> filter,
            HashSet<ObjectKey> visitedEntities = null)
        {
            var entity = record as AbstractEntity;
            visitedEntities ??= [];

            // An entity reached a second time yields nothing, which ends the recursion on a loop
            // of extensions. An entity with a null key is never recorded in the set.
            if (entity != null && entity.Key != null && !visitedEntities.Add(entity.Key))
                return [];

            IEnumerable<AbstractAttribute> attributesUnfiltered;
            // When the entity has a picture attribute for this context, that attribute alone is
            // returned and every rule below is skipped.
            if (entity != null && !entity.OwnerESpace.IsServiceCenter)
            {
                AbstractEntityAttribute pictureAttribute = PictureEntityCommands.TryGetPictureAttribute(
                    entity,
                    contentNodeKind,
                    forEdit);

                if (pictureAttribute != null)
                    return new AbstractAttribute[] { pictureAttribute };
            }

            // Attributes of types that cannot be shown in one widget are removed, as are those
            // whose names contain a Password or Pwd segment. The query is lazy and only runs when
            // the result is enumerated.
            attributesUnfiltered = record.GetAttributes().Where(
                attr => attr.AttributeType != null &&
                    attr.AttributeType.UnderlyingType != TypeKind.Unknown &&
                    attr.AttributeType.UnderlyingType != TypeKind.BinaryData &&
                    attr.AttributeType.UnderlyingType != TypeKind.Record &&
                    attr.AttributeType.UnderlyingType != TypeKind.List &&
                    !attr.Name.ContainsSegment("Password") && !attr.Name.ContainsSegment("Pwd")
            );

            if (entity != null && entity.GetIdentifier() != null)
            {
                // The identifier is removed in every case except editing an identifier that is
                // neither an EntityIdentifierType nor auto-number. So a show form never lists it,
                // and an edit form lists it only when the value must be typed.
                if (!forEdit || entity.GetIdentifier().AttributeType is EntityIdentifierType || ((AbstractEntityAttribute)entity.GetIdentifier()).GetIsAutoNumber())
                {
                    attributesUnfiltered = attributesUnfiltered.Where(attr => attr != entity.GetIdentifier());
                }
            }

            // A reference attribute stays only if the referred entity has a label or text
            // attribute to display. Other attributes with an Id segment in their name stay only
            // for edit forms.
            attributesUnfiltered = attributesUnfiltered.Where(attr => attr.AttributeType is IEntityReferenceType ? attr.GetLabelOrFirstTextAttributeForReferedEntity() != null : forEdit || !attr.Name.ContainsSegment("Id"));

            // The picture attribute is appended after all the others when it can be dragged in
            // this context, so it ends up last.
            if (entity != null && !entity.OwnerESpace.IsServiceCenter)
            {
                AbstractEntityAttribute pictureAttribute = PictureEntityCommands.GetPictureEntityPictureAttribute(entity);

                if (pictureAttribute != null && PictureEntityCommands.CanDragPictureAttribute(
                    pictureAttribute,
                    contentNodeKind,
                    forEdit)
                )
                {
                    attributesUnfiltered = attributesUnfiltered.Concat([pictureAttribute]);
                }
            }

            IEnumerable<AbstractAttribute> attributes = attributesUnfiltered.Where(filter);

            // Attributes of the extended entity come first, followed by this entity's own, and
            // ToArray fixes the combined list.
            AbstractEntity baseEntity = entity == null ? null : entity.TryGetExtendedEntity();

            if (baseEntity != null)
            {
                attributes = GetAttributes(
                    theme,
                    baseEntity,
                    forEdit,
                    forList,
                    contentNodeKind,
                    filter,
                    visitedEntities).Concat(attributes).ToArray();
            }

            // Lists in a theme with a grid use the grid cap. Everything else, including grid lists
            // under that cap, is checked against the widget cap. Both caps keep the first
            // attributes in order.
            if (theme != null && theme.GetFirstThemeWithGrid() != null && forList && (attributes.CountBiggerThan(CommandConstants.DefaultMaxAttributesDropInTableRecordsWithGrid)))
            {
                attributes = attributes.Take(CommandConstants.DefaultMaxAttributesDropInTableRecordsWithGrid);
            }
            else if (attributes.CountBiggerThan(CommandConstants.DefaultMaxAttributesDropInWidgets))
            {
                attributes = attributes.Take(CommandConstants.DefaultMaxAttributesDropInWidgets);
            }

            // Mobile lists get at most two columns, with the label attribute first when it
            // survived the steps above. For example, with [Name, Email, Phone] and label Email,
            // the result is [Email, Name].
            if (forList && theme != null && theme.Mobile)
            {
                const int defaultMaxColumnsDropInMobileList = 2;

                IEnumerable<AbstractAttribute> mobileListAttributes = Enumerable.Empty<AbstractAttribute>();

                AbstractEntityAttribute labelAttribute = entity == null ? null : entity.GetLabel();
                if (labelAttribute != null && attributes.Contains(labelAttribute))
                    mobileListAttributes = mobileListAttributes.Concat([labelAttribute]);

                // The count is checked before each add, so the loop stops once two attributes are
                // chosen. The label is skipped here so it is not listed twice.
                foreach (AbstractAttribute attribute in attributes)
                {
                    if (mobileListAttributes.Count() >= defaultMaxColumnsDropInMobileList)
                        break;

                    if (attribute != labelAttribute)
                        mobileListAttributes = mobileListAttributes.Concat([attribute]);
                }
                return mobileListAttributes;
            }
            else
                return attributes;
        }

        /// <summary>
        /// Handles dropping an entity or structure attribute onto a composite widget. It creates
        /// widgets for the attribute, or for each of its members when it is a record or list. Each
        /// guard below returns null to refuse the drop.
        /// </summary>
        private static DropResult TryDropAttributeOnCompositeWidget(ITheme theme, IServerContentNodeKind contentNodeKind, AbstractWidget parent, IDraggableObject objectBeingDragged, AllowedDropTypes allowedDropTypes, bool testOnly, IBaseAggregatorPresenter aggregator, IPresenter presenter, IDropLocationExtraInfo extraInfo)
        {
            if (!AllowedDropTypes.LinkCreateOrLinkUpdate.IsSetIn(allowedDropTypes))
                return null;

            if (!(objectBeingDragged is AbstractAttribute attribute))
                return null;

            if (parent is IInlineExpressionWidget)
                return null;

            if (attribute.AttributeType == null)
                return null;

            // A reference to an entity that is missing or not user-visible is refused, and so is
            // an attribute whose OwnerESpace differs from the parent's.
            if (attribute.AttributeType is IEntityReferenceType rt && (rt.Parent == null || !rt.Parent.IsUserVisible))
                return null;

            if (attribute.OwnerESpace != parent.OwnerESpace)
                return null;

            ICompositeWidget compositeWidget = GetCompositeWidget(parent);
            if (compositeWidget == null)
                return null;

            if (compositeWidget is ListRecords && !AbstractTopLevelWidgetKind<InlineExpression.Kind>.Instance.IsAllowedIn(parent))
                return null;

            // A binary attribute is accepted only when it is the entity's picture attribute for
            // this widget, using edit rules when the widget is an EditRecord.
            if (attribute.AttributeType.UnderlyingType == TypeKind.BinaryData)
            {
                var parentEntity = attribute.GetParent() as AbstractEntity;

                if (parentEntity == null || parentEntity.OwnerESpace.IsServiceCenter || PictureEntityCommands.TryGetPictureAttribute(parentEntity, contentNodeKind, compositeWidget is EditRecord) != attribute)
                    return null;
            }

            bool before = false;
            var createdWidgets = new List<AbstractWidget>();
            // Record and list attributes are expanded into their members. Edit rules apply for
            // edit records and list rules for record-list widgets, with no filter. An empty
            // expansion refuses the drop.
            if (attribute.AttributeType.UnderlyingType == TypeKind.Record || attribute.AttributeType.UnderlyingType == TypeKind.List)
            {
                var compoundType = (ICompoundType) attribute.AttributeType;
                if (compoundType == null)
                {
                    return null;
                }

                IEnumerable<AbstractAttribute> compoundAttributes = ((AbstractType)compoundType).GetNamedRecordsInUse().SelectMany(rec => GetAttributes(theme, rec, compositeWidget is EditRecord, compositeWidget is IRecordListCompositeWidget, contentNodeKind, _ => true));
                if (compoundAttributes.IsEmpty())
                    return null;

                // extraInfo decides whether the new widgets go before the cell under the pointer;
                // without it they go after.
                if (extraInfo != null)
                {
                    ICompositeWidgetCell dropOn = parent.FindParentOrSelf<ICompositeWidgetCell>();
                    if (dropOn != null && extraInfo.IsBefore(dropOn))
                        before = true;
                }

                if (!testOnly)
                {
                    // parent is passed by reference, so the widgets made for one member can move
                    // the anchor used by the next member.
                    foreach (AbstractAttribute subattribute in compoundAttributes)
                    {
                        createdWidgets.AddRange(CreateWidgetsFromAttribute(theme, contentNodeKind, ref parent, compositeWidget, subattribute, attribute, before, aggregator, presenter));
                    }
                }
            }
            else
            {
                if (extraInfo != null)
                {
                    ICompositeWidgetCell dropOn = parent.FindParentOrSelf<ICompositeWidgetCell>();
                    if (dropOn != null && extraInfo.IsBefore(dropOn))
                        before = true;
                }

                if (!testOnly)
                {
                    createdWidgets.AddRange(CreateWidgetsFromAttribute(theme, contentNodeKind, ref parent, compositeWidget, attribute, null, before, aggregator, presenter));
                }
            }

            // When the attribute belongs to an entity, that entity is offered to the widget's data
            // source. This also runs in test mode, where nothing is added.
            var widgetEntity = attribute.ParentRecord as AbstractEntity;
            if (widgetEntity != null)
            {
                PluginAPI.Model.IWidgetDataSource src = TryGetDataSource(compositeWidget);
                TryJoinEntityOnSource(widgetEntity, src, testOnly);
            }

            // A created widget may have been replaced while it was built, so each one is followed
            // through its replacements until a loaded widget is reached.
            createdWidgets = createdWidgets.Select(w =>
            {
                while (!w.IsLoaded)
                    w = (AbstractWidget)w.TryGetReplacement().AndCheckNotNull();
                return w;
            }).ToList();

            return GetDropResult(theme, compositeWidget, parent, attribute, createdWidgets, DropType.LinkUpdate, before);
        }

        /// <summary>
        /// Adds the dragged entity to a data-set source only when the data set has an attribute
        /// referring to that entity and the source does not already contain it. It returns true
        /// whenever the entity qualifies, even in test mode where nothing is added. Any other
        /// source type returns false.
        /// </summary>
        private static bool TryJoinEntityOnSource(AbstractEntity draggedEntity, PluginApiWidgetData dataSource, bool testOnly)
        {
            if (dataSource is DataSetDataSource dataSetSource)
            {
                var dataSet = dataSetSource.DataSet;
                if (dataSet != null && dataSet.GetAttributeReferringEntity(draggedEntity) != null)
                {
                    bool isDraggedEntityAlreadyInSource = dataSource.Contains(draggedEntity);
                    if (!isDraggedEntityAlreadyInSource)
                    {
                        if (!testOnly)
                            dataSource.Add(draggedEntity);
                        return true;
                    }
                }
            }
            return false;
        }

        #endregion
    }
}
