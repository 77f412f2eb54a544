/*
 * Builds the widgets that appear when an attribute is dropped on a record widget: an edit record,
 * show record, table records or list records. CreateWidgetsFromAttribute picks the branch by the
 * composite widget's runtime type. It first calls RefreshRecordDefinitionAndMasterEntity to update
 * the widget's master entity, element type and default name. It then inserts a two-cell row
 * (single-record tables) or a column (table records) and fills it with a header text and a show or
 * edit widget, writing the new drop target back through the ref parent. SetWidgetProperties runs
 * afterwards on the DropResult to fill parent edit records, choose the property to select and add
 * a mobile style.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BridaNia.RuntimeCommon;
using BridaNia.ObjectKeys;
using ServiceStudio.Commands;
using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.WebWidgets;
using static ServiceStudio.Model.Variables;
using ServiceStudio.Presenter;
using BridaNia.Model.Implementation.Enumerations;

namespace ServiceStudio.DragDrop 
{
    public sealed partial class LegacyWidgetDropHandler : OverDropTargetAbstractDropHandler<LegacyWidgetDropHandler, AbstractWidget >
    {
        /// <summary>
        /// Branches are tried in a fixed order: edit record, show record, table records, list
        /// records. A null or unmatched compositeWidget falls through to the exception. The ref
        /// parent is both the drop reference on entry and, for the table kinds, the widget the
        /// caller should treat as the target on exit.
        /// </summary>
        public static IEnumerable<AbstractWidget> CreateWidgetsFromAttribute(ITheme theme, IServerContentNodeKind contentNodeKind, ref AbstractWidget parent, ICompositeWidget compositeWidget, AbstractAttribute attribute, AbstractAttribute parentAttribute, bool before, IBaseAggregatorPresenter aggregator, IPresenter presenter)
        {
            EditRecord? editRecord = compositeWidget as EditRecord;
            if (editRecord != null)
            {
                // Measured before the refresh and the insertion, because the insertion adds cells
                // and would always make this false.
                bool wasTableEmpty = editRecord.AllRows.SelectMany(row => row.AllCells).IsEmpty();
                RefreshRecordDefinitionAndMasterEntity(editRecord, attribute);
                // Walks up from the drop target to its enclosing cell; a null parent leaves cell
                // null, so the row is inserted beside every existing cell.
                AbstractSingleRecordCell? cell = parent?.FindParentOrSelf<AbstractSingleRecordCell>();
                // Dropping on the row itself rather than inside a cell uses the row's first cell
                // as the reference.
                if (cell == null && parent is EditRecordRow editRecordRow)
                    cell = editRecordRow.Cells[0];
                // cell goes in as the reference and comes back as the new label or widget cell,
                // whichever matches the reference's type.
                var newWidgets = CreateSingleRecordTableRow(theme, contentNodeKind, editRecord, ref cell, attribute, parentAttribute, before, aggregator);
                
                // In an empty table there is no original widget to keep, so the caller is pointed
                // at the freshly created cell.
                if (wasTableEmpty)
                    parent = cell;
                else if (parent is AbstractSingleRecordCell || (parent != null && parent.IsLoaded == false))
                {
                    // The outer condition already guarantees parent is not null here. For an
                    // insert before, parent keeps the dropped-on widget, swapped for its
                    // replacement only when it is not loaded; for an insert after, parent moves to
                    // the new cell.
                    if (before)
                    {
                        if (!parent.IsLoaded) //have to do this because the Preview is done on the ORIGINAL widget not the replaced one
                            parent = (AbstractWidget)parent.TryGetReplacement().AndCheckNotNull();
                        //don't have to do this for 'after' because I always get it.
                    }
                    else
                        parent = cell;
                }
                // Returns both new cells, not the widgets placed inside them.
                return newWidgets;
            }

            // Same steps as the edit record branch, but for show record rows; its value cell gets
            // a show widget instead of an input.
            ShowRecord? showRecord = compositeWidget as ShowRecord;
            if (showRecord != null)
            {
                bool wasTableEmpty = showRecord.AllRows.SelectMany(row => row.AllCells).IsEmpty();
                RefreshRecordDefinitionAndMasterEntity(showRecord, attribute);
                AbstractSingleRecordCell? cell = parent?.FindParentOrSelf<AbstractSingleRecordCell>();
                if (cell == null && parent is ShowRecordRow showRecordRow)
                    cell = showRecordRow.Cells[0];
                var newWidgets = CreateSingleRecordTableRow(theme, contentNodeKind, showRecord, ref cell, attribute, parentAttribute, before, aggregator);

                if (wasTableEmpty)
                    parent = cell;
                else if (parent is AbstractSingleRecordCell || (parent != null && parent.IsLoaded == false))
                {
                    if (before)
                    {
                        if (!parent.IsLoaded) //have to do this because the Preview is done on the ORIGINAL widget not the replaced one
                            parent = (AbstractWidget)parent.TryGetReplacement().AndCheckNotNull();
                        //don't have to do this for 'after' because I always get it.
                    }
                    else
                        parent = cell;
                }
                return newWidgets;
            }

            // Table records grow by a column instead of a row, and there is no fallback from a row
            // to its first cell.
            TableRecords? tableRecords = compositeWidget as TableRecords;
            if (tableRecords != null)
            {
                bool wasTableEmpty = tableRecords.AllRows.SelectMany(row => row.AllCells).IsEmpty();
                RefreshRecordDefinitionAndMasterEntity(tableRecords, attribute);
                // When parent is null or outside any table cell, parentCell stays null and the
                // column is inserted beside all cells.
                AbstractTableRecordsCell? parentCell = parent?.FindParentOrSelf<AbstractTableRecordsCell>();
                // Unlike the row version, this returns the header text and show widget rather than
                // the cells, when an attribute is given.
                var newWidgets = CreateTableRecordsColumn(theme, contentNodeKind, tableRecords, ref parentCell, attribute, parentAttribute, before, aggregator, presenter);

                if (wasTableEmpty)
                    parent = parentCell;
                else if (parent is AbstractTableRecordsCell || (parent != null && parent.IsLoaded == false))
                {
                    if (before)
                    {
                        if (!parent.IsLoaded) //have to do this because the Preview is done on the ORIGINAL widget not the replaced one
                            parent = (AbstractWidget)parent.TryGetReplacement().AndCheckNotNull();
                        //don't have to do this for 'after' because I always get it.
                    }
                    else
                        parent = parentCell;
                }
                return newWidgets;
            }

            // List records get no new row or column: a single show widget is created directly
            // under parent, and parent is left unchanged.
            ListRecords? listRecords = compositeWidget as ListRecords;
            if (listRecords != null)
            {
                RefreshRecordDefinitionAndMasterEntity(listRecords, attribute);
                return CreateShowWidget(theme, contentNodeKind, parent, listRecords, attribute, parentAttribute, aggregator).ToEnumerable();
            }

            // Reached for any composite widget kind not handled above, including null.
            throw new InvalidOperationException();
        }

        /// <summary>
        /// Lazy iterator yielding the attribute's own record, then, when the referenced entity has
        /// a label or first text attribute, the record owning it. Each enumeration runs it again.
        /// </summary>
        private static IEnumerable<AbstractNamedRecord> GetSimpleRecords(AbstractAttribute attribute)
        {
            // The null-forgiving operator assumes every dropped attribute has a parent record.
            yield return attribute.ParentRecord!;
            AbstractEntityAttribute? commonLabelAttributeToSet = attribute.GetLabelOrFirstTextAttributeForReferedEntity();
            if (commonLabelAttributeToSet != null)
                yield return commonLabelAttributeToSet.GetParent();
        }

        /// <summary>
        /// Works in a fixed order: take the master entity from a data set or prune unused anonymous
        /// structure attributes; drop a master entity the element type no longer uses; fall back to
        /// the attribute's record; rename default-named tables; and finally rebuild the element
        /// type when no typed source is bound.
        /// </summary>
        private static void RefreshRecordDefinitionAndMasterEntity(ICompositeWidget compositeWidget, AbstractAttribute attributeThatWillBeAdded)
        {
            var records = GetSimpleRecords(attributeThatWillBeAdded);
            // Null when the attribute's record is not an entity, in which case no master entity is
            // set from it.
            var firstRecord = records.First() as AbstractEntity;
            var sourceRecordWidget = compositeWidget as IRecordCompositeWidget;
            // At most one of the two is non-null: a record widget is never also treated as a
            // record list widget.
            var sourceRecordListWidget = sourceRecordWidget is not null ? null : compositeWidget as IRecordListCompositeWidget;

            // When a data set is attached, its master entity wins and the anonymous structure is
            // not pruned.
            var datasetWidget = compositeWidget.TryGetDataSet();
            if (datasetWidget != null)
            {
                var objectReference = datasetWidget.GetMasterEntity();
                if (objectReference != null)
                    compositeWidget.MasterEntity = objectReference;
            }
            else if (compositeWidget.ElementType != null && firstRecord != null && (sourceRecordWidget != null && (sourceRecordWidget.SourceRecord == null || sourceRecordWidget.SourceRecord.Type == null)
                                                                                    || (sourceRecordListWidget != null && (sourceRecordListWidget.SourceRecordList == null || sourceRecordListWidget.SourceRecordList.Type == null) && compositeWidget.ElementType is AnonymousStructure)))
            {
                // Pruning only happens when the widget has no typed source record or record list,
                // so its element type is an anonymous structure built from dropped attributes.
                HashSet<AnonymousStructureAttribute> structureAttributes = ((AnonymousStructure)compositeWidget.ElementType).Attributes.LegacyToHashSet();
                bool changed = false;
                foreach (AnonymousStructureAttribute attribute in structureAttributes.ToArray())
                {
                    // An attribute stays only while at least one of its referers lies inside this
                    // composite widget.
                    if (!attribute.Referers.Any(r => compositeWidget.AsAbstractObject.IsAncestorOf(r))) //remove non used attributes
                    {
                        structureAttributes.Remove(attribute);
                        changed = true;
                    }
                }
                // With no attributes left, the element type is cleared so a new structure can be
                // built further down; otherwise a structure is looked up from the remaining name
                // and type pairs.
                if (changed)
                {
                    //if there are no more attributes, then delete the old structure, so that a new one can be created.
                    if (structureAttributes.IsEmpty())
                        compositeWidget.ElementType = null;
                    else   
                        compositeWidget.ElementType = (AbstractType)compositeWidget.AsAbstractObject.OwnerESpace.GetAnonymousStructure(structureAttributes.Select(f => Pair.Create(f.Name, f.Type)));
                }
            }

            // A master entity that the element type no longer uses is dropped. A table whose name
            // still matches the generated pattern is renamed to its default name plus "1" first,
            // so the old entity's name does not linger.
            if (compositeWidget.MasterEntity != null)
            {
                if (compositeWidget.ElementType is null || !compositeWidget.ElementType.GetNamedRecordsInUse().Contains(compositeWidget.MasterEntity))
                {
                    if (compositeWidget is AbstractTable)
                    {
                        // Suffix used in generated names: "Edit" for edit records, "Show" for show
                        // records, "Table" for other tables.
                        string tableName = "Table";
                        if (compositeWidget is EditRecord)
                            tableName = "Edit";
                        else if (compositeWidget is ShowRecord)
                            tableName = "Show";

                        // Renames only when the name equals the generated one, e.g. "CustomerEdit"
                        // for master entity Customer on an edit record; user-chosen names are
                        // kept.
                        if (compositeWidget.AsAbstractObject.Name == compositeWidget.MasterEntity.GetPrettyName() + tableName)
                            ((IObjectWithWritableName)compositeWidget).SetName(compositeWidget.AsAbstractObject.AbstractObjectKind.GetDefaultName(compositeWidget.AsAbstractObject) + "1");
                    }
                    compositeWidget.MasterEntity = null;
                }
            }

            // Falls back to the dropped attribute's entity, which may itself be null.
            if (compositeWidget.MasterEntity == null)
            {
                compositeWidget.MasterEntity = firstRecord;
            }

            // Only tables still carrying a default name are renamed; e.g. a show record with
            // master entity Customer becomes "CustomerShow".
            if (compositeWidget.MasterEntity != null && compositeWidget is AbstractTable && compositeWidget.AsAbstractObject.HasDefaultName())
            {
                string tableName = "Table";
                if (compositeWidget is EditRecord)
                    tableName = "Edit";
                else if (compositeWidget is ShowRecord)
                    tableName = "Show";
                ((IObjectWithWritableName)compositeWidget).SetName(compositeWidget.MasterEntity.GetPrettyName() + tableName);
            }

            // The element type is rebuilt only when there is no typed source for it to follow.
            if ((sourceRecordWidget != null && (sourceRecordWidget.SourceRecord == null || sourceRecordWidget.SourceRecord.Type == null))
                || (sourceRecordListWidget != null && (sourceRecordListWidget.SourceRecordList == null || sourceRecordListWidget.SourceRecordList.Type == null)))
            {
                if (compositeWidget.ElementType is not null)
                {
                    // Records already used by the element type go first. The attribute's own
                    // record is skipped if it is already among them, so it is not listed twice.
                    var attributesInUse = compositeWidget.ElementType.GetNamedRecordsInUse();
                    if (attributesInUse.Contains(records.First()))
                        records = records.Skip(1);

                    records = attributesInUse.Concat(records);
                }

                // A single record maps to its singleton anonymous structure; several records give
                // a combined anonymous structure from the owning eSpace.
                AbstractNamedRecord? anonymousStructure = records.FirstIfSingleOrDefault();
                if (anonymousStructure != null)
                    compositeWidget.ElementType = anonymousStructure.SingletonAnonymousStructure;
                else                        
                    compositeWidget.ElementType = compositeWidget.AsAbstractObject.OwnerESpace.GetAnonymousStructure(records);
            }
        }

        /// <summary>
        /// Recursive: a widget exposing the parent edit record property is handled and its children
        /// are not visited; any other widget passes the call to each child. The input is returned
        /// so calls can be chained.
        /// </summary>
        public static AbstractWebWidget? SetParentEditRecordIfNeeded(AbstractWebWidget? webWidget)
        {
            if (webWidget != null)
            {
                if (webWidget is IWidgetWithParentEditRecord widget)
                {
                    // Sets the value only when the property is shown to the user and still empty,
                    // so an existing choice is never overwritten.
                    if (widget.ParentEditRecordPropertyIsUserVisible)
                        if (widget.ParentEditRecord == null)
                        {
                            // The nearest enclosing validation widget is used, and only if it
                            // actually has validation behavior.
                            var parentValidationWidget = widget.AsAbstractObject.FindParent<IValidationWidget>();
                            if (parentValidationWidget != null && parentValidationWidget.HasValidationBehavior)
                                widget.ParentEditRecord = parentValidationWidget;
                        }
                }
                else
                    foreach (AbstractWebWidget webWidgetChild in webWidget.GetChildWidgets())
                        SetParentEditRecordIfNeeded(webWidgetChild);
            }
            // Returns the same widget, or null when given null.
            return webWidget;
        }

        /// <summary>
        /// Post-processes a drop: fills parent edit records in all new or updated widgets, then
        /// adjusts the selected property and the mobile style. A null result passes through
        /// unchanged.
        /// </summary>
        public static DropResult? SetWidgetProperties(DropResult? dropResult)
        {
            if(dropResult != null)
            {
                // Non-web objects become null through the cast, which SetParentEditRecordIfNeeded
                // ignores.
                foreach (var item in dropResult.NewOrUpdatedObjects)
                    SetParentEditRecordIfNeeded(item as AbstractWebWidget);

                //for button we want to change the label property
                if (dropResult.PropertyToSelect == null)
                {
                    // Only a drop yielding exactly one object qualifies; when it is a button, the
                    // result is rebuilt with the same fields but the label property selected.
                    AbstractObject? objectToSelect = dropResult.NewOrUpdatedObjects.FirstIfSingleOrDefault();
                    if (objectToSelect is Button)
                    {
                        dropResult = new DropResult(dropResult.Feedback, dropResult.NewOrUpdatedObjectKinds, dropResult.NewOrUpdatedObjects, dropResult.AllowReorder, dropResult.TextSelection, Button.LabelPropertyDescriptor);
                    }
                }

                // A single new single-record table on a mobile theme gets the "CaptionsOnTop"
                // style.
                if (dropResult.NewOrUpdatedObjects.FirstIfSingleOrDefault() is AbstractSingleRecordTable table)
                {
                    ITheme? theme = table.Owner.GetThemeBeingUsed();
                    if (theme != null && theme.Mobile)
                    {
                        // Appended with a space separator: style "Form" becomes "Form
                        // CaptionsOnTop", an empty style becomes "CaptionsOnTop", and a style
                        // already containing it is left alone.
                        string captionsOnTop = "CaptionsOnTop";
                        string style = ((ILegacyWidgetWithFormatting)table).Style;
                        
                        //to avoid adding style twice when adding widget on preview-->move to legacy-->undo the move-->move again-->undo
                        if (StringUtils.IsEmpty(style) || !style.Contains(captionsOnTop))
                            ((ILegacyWidgetWithFormatting)table).Style = (StringUtils.IsEmpty(style) ? "":style + " ") + captionsOnTop;
                    }
                }
            }
            // May be a new DropResult instance when the button label branch ran.
            return dropResult;
        }

        /// <summary>
        /// Inserts a column into a table records widget, before or after the reference cell's column
        /// (or beside all cells when there is none), and gives the reference back as the new cell of
        /// the same row kind (header or data). With an attribute, the header cell gets its caption
        /// and the data cell a widget showing it; those widgets are returned. Without one, only the
        /// new reference cell is returned.
        /// </summary>
        internal static IEnumerable<AbstractWidget> CreateTableRecordsColumn(ITheme theme, IServerContentNodeKind contentNodeKind, TableRecords table,
            ref AbstractTableRecordsCell? referenceCell, AbstractAttribute attribute, AbstractAttribute parentAttribute, bool before, IBaseAggregatorPresenter aggregator, IPresenter presenter)
        {
            // With a reference cell the column goes next to that cell's column; without one, every
            // cell is passed as the reference.
            var cells = referenceCell != null ? ((AbstractCell)referenceCell).ToEnumerable() : table.AllRows.SelectMany(row => row.AllCells);
            // Only table records cells are kept from the inserted cells, so the header and data
            // cell lookups below work on that type.
            var newCells = (before ? table.TableOperations.InsertColumnBefore(cells) : table.TableOperations.InsertColumnAfter(cells))
                .OfType<AbstractTableRecordsCell>().ToList();
            // headerCell is null when the table has no header row; dataCell is null when the
            // insert yields only header cells.
            AbstractTableRecordsCell headerCell = newCells.FirstOrDefault(cell => cell.GetParent() is TableRecordsHeaderRow);
            AbstractTableRecordsCell dataCell = newCells.FirstOrDefault(cell => !(cell.GetParent() is TableRecordsHeaderRow));
            // The reference keeps its row kind: a header reference becomes the new header cell,
            // and anything else, including no reference, becomes the new data cell.
            referenceCell = referenceCell != null && referenceCell.GetParent() is TableRecordsHeaderRow ? headerCell : dataCell;

            if (attribute == null)
                return ((AbstractWidget)referenceCell).ToEnumerable();

            var createdWidgets = new List<AbstractWidget>();
            // Each created widget goes through SetParentEditRecordIfNeeded before being added, so
            // inputs inside a validating form get it as their parent edit record.
            if (headerCell != null)
                createdWidgets.Add(SetParentEditRecordIfNeeded((AbstractWebWidget)CreateHeaderTextWidget(contentNodeKind, headerCell, attribute)));
            if (dataCell != null)
                createdWidgets.Add(SetParentEditRecordIfNeeded((AbstractWebWidget)CreateShowWidget(theme, contentNodeKind, dataCell, table, attribute, parentAttribute, aggregator)));
            return createdWidgets;
        }

        /// <summary>
        /// The input for an attribute in an edit record's value cell: a check box for Booleans, a
        /// text input otherwise, bound to the attribute's expression.
        /// </summary>
        private static AbstractWebWidget CreateEditWidget(AbstractSingleRecordCell parent, IRecordCompositeWidget compositeWidget, AbstractAttribute attribute, AbstractAttribute parentAttribute, ITheme theme, IServerContentNodeKind contentNodeKind, IBaseAggregatorPresenter aggregator)
        {
            // The expression binding the input to the attribute; this helper may also create data
            // sources.
            string expression = GetAttributeExpressionAndCreateDataSourcesIfNeeded(compositeWidget, attribute, parentAttribute, true, theme, contentNodeKind, aggregator);
            // Boolean attributes get a check box; every other type gets a text input.
            IDraggableKind kind = attribute.AttributeType.UnderlyingType == TypeKind.Boolean ? CheckBox.Kind.Instance : Input.Kind.Instance;
            AbstractObject widget = kind.CreateInstanceInParent(parent);
            // The widget's default property receives the expression, binding it to the attribute.
            widget.DefaultProperty.SetValue(widget, expression);
            return (AbstractWebWidget)widget;
        }

        /// <summary>
        /// Inserts a new row before or after the reference cell (or beside all cells when there is
        /// none) and splits it into a label cell and a widget cell. The label cell holds the
        /// attribute's caption, and the widget cell holds an input for edit records or a show
        /// widget otherwise.
        /// </summary>
        internal static IEnumerable<AbstractWidget> CreateSingleRecordTableRow(ITheme theme, IServerContentNodeKind contentNodeKind, AbstractSingleRecordTable table, 
            ref AbstractSingleRecordCell? referenceCell, AbstractAttribute attribute, AbstractAttribute parentAttribute, bool before, IBaseAggregatorPresenter aggregator)
        {
            //create row
            IEnumerable<AbstractSingleRecordCell> childCells;
            // Same reference choice as the column version: the given cell, or every cell when
            // there is none.
            var cells = referenceCell != null ? referenceCell.ToEnumerable() : table.AllRows.SelectMany(row => row.AllCells).Cast<AbstractSingleRecordCell>();
            if (before)
                childCells = table.TableOperations.InsertItemBefore(cells);
            else
                childCells = table.TableOperations.InsertItemAfter(cells);

            //split into two cells
            AbstractSingleRecordCell? singleRecordCell = childCells.FirstIfSingleOrDefault();
            // A single inserted cell is split into two; when the insert already yields several
            // cells, they are used as they are.
            if (singleRecordCell != null)
                childCells = singleRecordCell.GetParentTable().TableOperations.SplitCells(childCells.Cast<AbstractCell>(), 1, 2).Cast<AbstractSingleRecordCell>();

            // Asserts exactly two cells at this point; any other count makes the following steps
            // invalid.
            childCells.Count().MustBeEqualTo(2);
            AbstractSingleRecordCell firstCell = childCells.First();
            AbstractSingleRecordCell secondCell = childCells.Second();

            //define cell type (maintain focus if previous cell focus as same cell type)
            firstCell.Type = SingleRecordCellType.Label;
            // The first cell always carries the label and the second the value widget, whatever
            // types the cells had before.
            secondCell.Type = SingleRecordCellType.Widget;
            // The reference keeps its role: a label cell or no reference maps to the new label
            // cell, and a widget cell maps to the new widget cell.
            referenceCell = referenceCell == null || referenceCell.Type == SingleRecordCellType.Label ? firstCell : secondCell;

            // Without an attribute the row stays empty, and only the reference cell is returned.
            if (attribute == null)
                return ((AbstractWidget)referenceCell).ToEnumerable();

            //create text widget for header (label)
            SetParentEditRecordIfNeeded((AbstractWebWidget)CreateHeaderTextWidget(contentNodeKind, firstCell, attribute));

            //create widget widget for body (input|show)
            if (table is not EditRecord)
                SetParentEditRecordIfNeeded((AbstractWebWidget)CreateShowWidget(theme, contentNodeKind, secondCell, (IRecordCompositeWidget)table, attribute, parentAttribute, aggregator));
            else
                SetParentEditRecordIfNeeded(CreateEditWidget(secondCell, (IRecordCompositeWidget)table, attribute, parentAttribute, theme, contentNodeKind, aggregator));

            // Returns the two cells rather than the widgets inside them.
            return childCells.Cast<AbstractWidget>();
        }

        private static ITextWidget CreateHeaderTextWidget(IServerContentNodeKind contentNodeKind, IObject parent, AbstractAttribute attribute)
        {
            // The text widget kind comes from the content node kind, so the header fits the kind
            // of screen it is placed on.
            ITextWidget textWidget = (ITextWidget)contentNodeKind.TextWidgetKind.CreateInstanceInParent(parent.AsAbstractObject);
            // Uses the attribute's label, or, when that is empty, a label built from its name by
            // StringUtils.ToLabel.
            textWidget.Text = StringUtils.IsEmpty(attribute.GetLabel()) ? StringUtils.ToLabel(attribute.Name) : attribute.GetLabel();
            return textWidget;
        }

        /// <summary>
        /// Wrapper for callers that need no proposed name: the out value is discarded and null goes
        /// as the last argument.
        /// </summary>
        private static AbstractWidget CreateShowWidget(ITheme theme, IServerContentNodeKind contentNodeKind, IObject parent, ICompositeWidget compositeWidget, AbstractAttribute attribute, AbstractAttribute parentAttribute, IBaseAggregatorPresenter aggregator)
        {
            // ignored variable
            string proposedName;
            return CreateShowWidget(theme, contentNodeKind, parent, compositeWidget, attribute, parentAttribute, aggregator, out proposedName, null);
        }
    }
}
