/*
 * Describes the Editable Table widget to the designer: its properties, events, runtime properties
 * and two placeholders (a header row and a body row). It turns dropped structures and attributes
 * into columns, each made of one header cell and one body cell at the same index in the two rows.
 * While no source record list is set, drops record the first master type and build up an anonymous
 * type from the dropped structures. That state feeds a predefined value that creates a query for
 * the source list, and it is cleared once the user sets a valid list. Moving or deleting a column
 * acts on both cells, so the two rows stay aligned by index.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BridaNia.Model.Plugins;
using ServiceStudio.PluginAPI;
using ServiceStudio.PluginAPI.Commands;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.PluginAPI.Descriptors;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.PluginAPI.Model.UI;
using ServiceStudio.PluginAPI.Model.UI.Legacy;
using ServiceStudio.PluginAPI.Descriptors.Properties;
using static ServiceStudio.PluginAPI.Model.UI.UIProviders;

namespace ServiceStudio.Plugin.Widgets
{
    [CustomObject("{B2C916FE-9E70-4C56-920C-6B8F38AD29AD}")]
    [CustomServiceStudioObject(DisplayName = "Editable Table",
        Description = "Displays content in a tabular layout and allows users to edit and create records.",
        Icon = "EditableTable.ico", IsShownInTools = true,
        NameIsOptional = false, DefaultName = "Table")]
    sealed class EditableTableDescriptor :
        LegacyCustomWidgetDescriptor<EditableTableDescriptor>, IWidgetWithPropagatedCommands,
        IUIDropHandler<IStructureType>, IUIDropHandler<IStructureField>, IUIDropHandler<IScreenDataElement>,
        IUIDropHandler<IContentNode>, IUIDropHandler<IExternalURL>, IUIDropHandler<IScreenClientSideAction>,
        IUIDropHandler<IGlobalClientSideAction>, IUIDropHandler<BridaNia.Model.UI.IImageSignature>, IUIDropHandler<IDraggedFiles>,
        IUIDropHandler<IReferenceAction>
    {
        /// <summary>
        /// Cap on columns created by one drop, counted as pairs of header and body widgets in the
        /// field HandleDrop.
        /// </summary>
        const int MaxNumberFields = 4;

        /// <summary>
        /// Holds the combined, possibly anonymous, type built from structures dropped while no
        /// source record list is set; the constructor makes ListRuntimeProperty depend on it.
        /// </summary>
        internal static readonly TypeReferenceProperty TypesDroppedToTableProperty =
            new TypeReferenceProperty("TypesDroppedToTable", "", null, "");

        /// <summary>
        /// Remembers the parent structure of the first attribute dropped on a table without a
        /// source list; GetSourceRecordListExtraPredefinedValues uses it to offer query creation.
        /// </summary>
        internal static readonly TypeReferenceProperty MasterTypeDroppedToTableProperty =
            new TypeReferenceProperty("MasterTypeDroppedToTable", "", null, "");

        internal static readonly LegacyStyleProperty StyleProperty =
            new LegacyStyleProperty("Style", "Style Classes", "EditableTable",
                "Specifies one or more style classes to apply to the widget. Separate multiple values with spaces.", "");

        public static readonly RecordListProperty SourceRecordListProperty =
            new RecordListProperty("SourceRecordList", "Source Record List",
                "Specifies a list with records to populate the widget.");

        public static readonly BuiltInProperty WidthProperty =
            new BuiltInProperty("Width", "");

        public static readonly BuiltInProperty MarginLeftProperty =
            new BuiltInProperty("MarginLeft", "");

        public static readonly BuiltInProperty MarginTopProperty =
            new BuiltInProperty("MarginTop", "");

        public static readonly ExpressionProperty<int> LineCountProperty =
            new ExpressionProperty<int>("LineCount", "Line Count", PropertyType.Integer,
                "Maximum number of rows to display in the widget.", 50);

        public static readonly BooleanProperty ShowHeaderProperty =
            new BooleanProperty("ShowHeader", "Show Header",
                "Set as Yes to display the header row of the table.");

        public static readonly ExpressionProperty<bool> IsEditableProperty =
            new ExpressionProperty<bool>("IsEditable", "Enabled", PropertyType.Boolean,
                                    "Boolean literal or expression that defines if the widget is editable.", true, true, "", true, true);

        public static readonly ExpressionProperty<string> DeleteConfirmationMessageProperty =
            new ExpressionProperty<string>("DeleteConfirmationMessage", "Delete Confirmation Message", PropertyType.Text,
                "Text literal or expression to be displayed to users to confirm the delete record action.", null, false);

        public static readonly ExpressionProperty<string> AddRecordMessageProperty =
            new ExpressionProperty<string>("AddRecordMessage", "Add Record Message", PropertyType.Text,
                "Text to display in the link to add a new record.", null, false);

        /// <summary>
        /// Typed from SourceRecordList, but the constructor overrides its dependency with
        /// TypesDroppedToTableProperty, so before a list is bound its type comes from the dropped
        /// types.
        /// </summary>
        internal static readonly RuntimeProperty ListRuntimeProperty =
            new RuntimeProperty("List", "Current list of records displayed by the widget.", true,
                                TypeKind.ListRecord, SourceRecordListProperty);

        internal static readonly RuntimeProperty LineCountRuntimeProperty =
            new RuntimeProperty("LineCount", "Maximum number of rows displayed in the widget as defined in the Line Count property.", true, TypeKind.Integer);

        internal static readonly Event OnTableRowSaveEvent =
            new Event("OnTableRowSave", "On Row Save", false,
                      "Screen action to be executed to persist new records or record updates.");

        internal static readonly Event OnTableRowDeleteEvent =
            new Event("OnTableRowDelete", "On Row Delete", false,
                      "Screen action to be executed when a record is removed.");

        /// <summary>
        /// Column k is child k of this placeholder and child k of BodyCellsPlaceholder;
        /// GetCellInSameCol relies on this pairing by index.
        /// </summary>
        internal static readonly Placeholder HeaderCellsPlaceholder =
            new Placeholder("headerCells", "Header Row", "EditableTable_Header.ico");

        internal static readonly Placeholder BodyCellsPlaceholder =
            new Placeholder("bodyCells", "Row", "EditableTable_Body.ico");

        /// <summary>
        /// Registers the query-creation predefined value on the static SourceRecordList property
        /// and points the List runtime property at the dropped-types property; both act on shared
        /// static objects, not on this instance.
        /// </summary>
        public EditableTableDescriptor()
        {
            SourceRecordListProperty.AddExtraPredefinedValuesHandler(GetSourceRecordListExtraPredefinedValues);
            ListRuntimeProperty.DependsOnPropertyOverride = TypesDroppedToTableProperty;
        }

        /// <summary>
        /// Yields the base definitions in order, placing StyleProperty right after ShowHeader, then
        /// appends the two drop-tracking properties at the end.
        /// </summary>
        protected override IEnumerable<Property> GetPropertyDefinitions()
        {
            foreach (var prop in base.GetPropertyDefinitions())
            {
                yield return prop;

                if (prop == ShowHeaderProperty)
                    yield return StyleProperty;
            }

            yield return TypesDroppedToTableProperty;
            yield return MasterTypeDroppedToTableProperty;
        }
        /// <summary>
        /// Test-only path for dropping a structure: more or fewer than one dropped object gives
        /// null, meaning the drop is refused.
        /// </summary>
        public override DropFeedback CanHandleDrop(UIDropParameters<IStructureType> dropParameters)
        {
            if (dropParameters.ObjectsToDrop.Count() != 1)
                return null;

            return TryDragDropIStructureType(dropParameters, true);
        }

        public override DropFeedback CanHandleDrop(UIDropParameters<IStructureField> dropParameters)
        {
            return CanHandleDrop(dropParameters.ObjectsToDrop);
        }

        /// <summary>
        /// Refuses an empty attribute set, because HandleDrop reads the master type from the first
        /// field.
        /// </summary>
        DropFeedback CanHandleDrop(IEnumerable<IStructureField> fields)
        {
            if (fields.Count() == 0)
                return null;

            return NewAttributeDropFeedback(fields);
        }

        public override DropFeedback HandleDrop(UIDropParameters<IStructureType> dropParameters)
        {
            return TryDragDropIStructureType(dropParameters, false);
        }

        /// <summary>
        /// The base handler gets the first chance; any feedback it returns wins. Otherwise only the
        /// fields of the single dropped structure that suit the owner screen are used. In test mode
        /// this gives null when no field qualifies; otherwise it builds the columns and reports an
        /// entity drop.
        /// </summary>
        protected override DropFeedback TryDragDropIStructureType(UIDropParameters<IStructureType> dropParameters, bool testOnly)
        {
            var feedback = base.TryDragDropIStructureType(dropParameters, testOnly);

            if (feedback != null)
                return feedback;

            var dropObjects = dropParameters.ObjectsToDrop;
            var widget = dropParameters.WidgetHandlingDrop;

            var owner = widget.Owner;

            if (testOnly)
                return CanHandleDrop(dropObjects.Single().Fields.Where(f => f.IsAppropriateToBeDisplayed(owner)));

            HandleDrop(dropObjects.Single().Fields.Where(f => f.IsAppropriateToBeDisplayed(owner)), widget, dropParameters.OriginalDropTargetWidget);

            return NewEntityDropFeedback();
        }

        public override DropFeedback HandleDrop(UIDropParameters<IStructureField> dropParameters)
        {
            return HandleDrop(dropParameters.ObjectsToDrop, dropParameters.WidgetHandlingDrop, dropParameters.OriginalDropTargetWidget);
        }

        /// <summary>
        /// Precondition: fields is non-empty, since First() supplies the master type. Without a
        /// bound source list the drop state on the widget is updated; with one, the master type is
        /// added to the list's data source when it is missing and addable. Either way, columns are
        /// then created for the fields.
        /// </summary>
        DropFeedback HandleDrop(IEnumerable<IStructureField> fields, ICustomWidget widget, IWidget realDropTarget)
        {
            var masterType = fields.First().ParentStructure;
            var prettyName = masterType.Name.ToPrettyName();

            var recordList = SourceRecordListProperty.GetValue(widget);

            if (recordList == null)
            {
                //Set the master type and AddRecordMessage in the first Drag and Drop. (Type and At Least One Attribute)
                if (MasterTypeDroppedToTableProperty.GetValue(widget) == null)
                {
                    // Only the first such drop sets the master type; later drops of other
                    // structures keep it.
                    MasterTypeDroppedToTableProperty.SetValue(widget, masterType);

                    if (AddRecordMessageProperty.GetExpressionValue(widget).IsEmpty())
                    {
                        // Inner quotes make the stored value a text literal expression, not a bare
                        // identifier, and an existing message is never overwritten.
                        AddRecordMessageProperty.SetValue(widget, "\"Add " + prettyName + "\"");
                    }
                }

                IEnumerable<IType> types = fields.Select<IStructureField, IType>(f => f.ParentStructure).Distinct();

                var runtimeType = TypesDroppedToTableProperty.GetValue(widget) as IStructureType;

                // Earlier drops are merged in: the field types of the stored anonymous type come
                // first, then the new parent structures, with duplicates removed, so dropping a
                // second entity widens the type instead of replacing it.
                if (runtimeType != null && runtimeType.IsAnonymous)
                {
                    types = runtimeType.Fields.Select(f => f.Type).
                                      Concat(types).
                                      Distinct();
                }

                var type = widget.OwnerESpace.GetAnonymousType(types);

                TypesDroppedToTableProperty.SetValue(widget, type);
            }
            else
            {
                var dataSource = DataSourceOperations.TryGetDataSource(recordList);
                
                if (dataSource != null && !dataSource.Contains(masterType) && dataSource.CanAdd(masterType))
                    dataSource.Add(masterType);
            }


            // A widget still carrying its default name is renamed with the dropped structure's
            // pretty name as a prefix.
            if (HasDefaultName(widget))
                widget.Name = prettyName + GetDefaultName();

            var droppedWidgets = new List<IWidget>();

            foreach (var field in fields)
            {
                // DropStructureField is a lazy iterator, so the cells are created only here, when
                // AddRange enumerates it.
                droppedWidgets.AddRange(DropStructureField(widget, field, realDropTarget).Cast<IWidget>());

                //the widgets count is divided by 2 because each column is composed by an header widget and a body widget.
                if (droppedWidgets.Count / 2 >= MaxNumberFields)
                    break;
            }

            // if dropping inside a cell, move the new widgets to the position that the drop happened
            droppedWidgets.MoveWidgetsToTargetPosition(TryGetTableCell(realDropTarget), true);

            // The feedback text is built from all dropped fields, including any beyond the column
            // cap.
            return NewAttributeDropFeedback(fields);
        }

        DropFeedback NewEntityDropFeedback()
        {
            var description = "Insert Entity columns";

            return new DropFeedback(GetIcon(), description);
        }

        /// <summary>
        /// With exactly one attribute, Single() supplies its name for a text such as "Insert Name
        /// column".
        /// </summary>
        DropFeedback NewAttributeDropFeedback(IEnumerable<IStructureField> attrs)
        {
            var description = attrs.Count() > 1 ?
                                "Insert attribute columns" :
                                "Insert " + attrs.Single().Name + " column";

            return new DropFeedback(GetIcon(), description);
        }

        IEnumerable<ICustomWidget> DropStructureField(ICustomWidget table, IStructureField field, IWidget realDroptarget)
            => CreateColumn(table, field, realDroptarget);

        bool IsAppropriateToBeDisplayed(IStructureField field, IContentNode owner)
        {
            return field.Type != null && field.Type.TypeKind != TypeKind.Boolean && field.IsAppropriateToBeDisplayed(owner);
        }

        /// <summary>
        /// Iterator: nothing is created until a caller enumerates it. The body cell comes first; if
        /// it cannot be made, no header is made either and nothing is yielded. Yields the body
        /// cell, then the header.
        /// </summary>
        public IEnumerable<ICustomWidget> CreateColumn(ICustomWidget widget, IStructureField field,
                                                       IWidget realDroptarget, bool moveToBeginning = false)
        {
            var bodycell = TryCreateColumnBody(widget, field);

            if (bodycell == null)
                yield break;

            var headercell = CreateColumnHeader(widget, field);
            
            if(field != null)
            {
                // Numeric kinds (integer, long integer, decimal, currency) are right-aligned in
                // both cells, unless the type's text contains "Identifier".
                if(field != null && field.Type.ToString().Contains("Identifier") == false && (field.Type.TypeKind == TypeKind.Integer ||
                   field.Type.TypeKind == TypeKind.Currency || field.Type.TypeKind == TypeKind.Decimal || field.Type.TypeKind == TypeKind.LongInteger ))
                {
                    EditableTableCellDescriptor.StyleProperty.SetValue(headercell, "AlignRight");
                    EditableTableCellDescriptor.StyleProperty.SetValue(bodycell, "AlignRight");
                }
            }

            // Moving both cells to index 0 keeps the header and body at the same index, so the new
            // column becomes the first one.
            if(moveToBeginning) 
            {
                headercell.MoveToIndex(0);
                bodycell.MoveToIndex(0);
            }

            yield return bodycell;
            yield return headercell;
        }

        /// <summary>
        /// Walks up from the real drop target to the nearest editable table cell; the caller uses
        /// it to place new columns where the drop happened.
        /// </summary>
        IWidget TryGetTableCell(IWidget realDroptarget)
        {
            return realDroptarget.FindAncestor(w =>
                        w is ICustomWidget &&
                        ((ICustomWidget)w).GetCustomObjectDescriptor() == CustomObjectDescriptor<EditableTableCellDescriptor>.Instance);
        }

        /// <summary>
        /// A null field gives an empty header cell; otherwise a text widget showing the field's
        /// label is placed in it.
        /// </summary>
        ICustomWidget CreateColumnHeader(ICustomWidget widget, IStructureField field)
        {
            var header = HeaderCellsPlaceholder.Get(widget).CreateWidget(CustomObjectDescriptor<EditableTableCellDescriptor>.Instance);

            if (field != null)
                EditableTableCellDescriptor.ContentPlaceholder.Get(header).CreateWidget<IText>().Value = field.Label;

            return header;
        }

        /// <summary>
        /// Creates the body cell lazily through createPlaceholder, so a cell exists only if the
        /// chosen editor factory asks for a container. The editor depends on the field type: a
        /// check box for booleans, a combo box for identifiers, an input for everything else. The
        /// editor is then bound to the current list row.
        /// </summary>
        ICustomWidget TryCreateColumnBody(ICustomWidget widget, IStructureField field)
        {
            IPlaceholderWidget bodyPlaceholder = BodyCellsPlaceholder.Get(widget);

            ICustomWidget bodycell = null;

            IPlaceholderWidget bodyCellPlaceholder = null;

            // Cached in the closure: the first call creates the cell and its content placeholder,
            // and later calls return the same placeholder.
            Func<IWidgetWithChildren> createPlaceholder = () =>
            {
                if (bodycell == null)
                {
                    bodycell = bodyPlaceholder.CreateWidget(CustomObjectDescriptor<EditableTableCellDescriptor>.Instance);
                    bodyCellPlaceholder = EditableTableCellDescriptor.ContentPlaceholder.Get(bodycell);
                }

                return bodyCellPlaceholder;
            };

            if (field != null)
            {
                IGenericInput editor = null;

                if (field.Type.TypeKind == TypeKind.Boolean)
                {
                    editor = field.CreateCheckBoxFor(createPlaceholder());
                }
                else if(field.Type.TypeKind.IsIdentifier())
                {
                    // Receives the factory rather than a container. If no combo box results and
                    // the factory was never invoked, bodycell stays null and CreateColumn adds no
                    // column.
                    var comboBox = field.TryCreateComboBoxFor(createPlaceholder);

                    if (comboBox != null)
                    { 
                        comboBox.Width = "(fill parent)";
                        editor = comboBox;
                    }
                }
                else
                {
                    var input = field.CreateInputFor(createPlaceholder());
                    input.Width = "(fill parent)";
                    editor = input;
                }

                if (editor != null)
                {
                    // Editor name combines the structure and field names, as in "Customer.Name".
                    editor.Name = field.ParentStructure.Name + "." + field.Name;

                    // Falls back to the default name when the widget has none yet.
                    var wName = widget.Name ?? GetDefaultName();

                    if (!String.IsNullOrEmpty(wName))
                    {
                        var addStructName = widget.NeedsStructureNameInExpressions(SourceRecordListProperty);

                        // Binds the editor to the current row. Example: table "Table1" and field
                        // "Name" of "Customer" give "Table1.List.Current.Name", or
                        // "Table1.List.Current.Customer.Name" when the source list needs structure
                        // names.
                        editor.SetVariable(wName + ".List.Current." + (addStructName ? field.ParentStructure.Name + "." : "") + field.Name);
                    }
                }
            }
            else
            {
                // With no field an empty body cell is still created, so the column exists with
                // blank content.
                createPlaceholder();
            }

            return bodycell;
        }

        /// <summary>
        /// Moves the cell one step in the chosen direction and, if the other row has a cell at the
        /// same index, moves that one too, so header and body stay paired.
        /// </summary>
        public void MoveColumn(ICustomWidget table, ICustomWidget cell, bool left = false)
        {
            var neighbour = GetCellInSameCol(table, cell);

            if (left)
            {
                cell.MoveBefore();

                if (neighbour != null)
                    neighbour.MoveBefore();
            }
            else
            {
                cell.MoveAfter();

                if (neighbour != null)
                    neighbour.MoveAfter();
            }
        }

        /// <summary>
        /// Deletes the given cell and its partner at the same index in the other row. It then
        /// returns a cell near the old index, chosen by TryGetCellNearIndex.
        /// </summary>
        public ICustomWidget DeleteColumn(ICustomWidget table, ICustomWidget cell)
        {
            var indexInCol = cell.GetIndexInParent();
            var neighbour = GetCellInSameCol(table, cell);

            cell.Delete();

            if (neighbour != null)
                neighbour.Delete();

            return TryGetCellNearIndex((cell.GetParent() as IPlaceholderWidget), indexInCol);
        }

        /// <summary>
        /// Finds the partner cell by using the cell's index in its own row as an index into the
        /// other row. Gives null when the other row has fewer children, and throws when the cell is
        /// in neither placeholder of this table.
        /// </summary>
        static ICustomWidget GetCellInSameCol(ICustomWidget table, ICustomWidget cell)
        {
            var indexInHeader = cell.GetIndexInParent();
            var placeholderHeader = HeaderCellsPlaceholder.Get(table);
            var placeholderBody = BodyCellsPlaceholder.Get(table);

            if (cell.GetParent() == placeholderHeader)
                return placeholderBody.Widgets.Count() > indexInHeader ?
                                        placeholderBody.GetChildAtIndex(indexInHeader) as ICustomWidget : null;

            if (cell.GetParent() == placeholderBody)
                return placeholderHeader.Widgets.Count() > indexInHeader ?
                                        placeholderHeader.GetChildAtIndex(indexInHeader) as ICustomWidget : null;

            // should never happen
            throw new Exception("This cell doesn't belong to the given table.");
        }

        /// <summary>
        /// Returns the child at index, or the last child when index is past the end. Example: two
        /// cells remaining and index 3 give the second cell. A null or empty placeholder gives
        /// null.
        /// </summary>
        private static ICustomWidget TryGetCellNearIndex(IPlaceholderWidget placeholder, int index)
        {
            if (placeholder != null)
            {
                var widgets = placeholder.Widgets;
                var lastIndex = widgets.Count();

                if (lastIndex > 0)
                {
                    //if not last index, return index. else the last cell.
                    return (lastIndex > index ? widgets.ElementAt(index) : widgets.Last()) as ICustomWidget;
                }
            }

            return null;
        }

        /// <summary>
        /// Only editable table cells may be placed directly in the table, and only if the base also
        /// allows them.
        /// </summary>
        public override bool AllowsChild(ICustomWidgetDescriptor customWidgetDescriptor, IWidget originalTarget)
            => base.AllowsChild(customWidgetDescriptor, originalTarget) && customWidgetDescriptor == CustomObjectDescriptor<EditableTableCellDescriptor>.Instance;

        /// <summary>
        /// No built-in widget kind can be a direct child; content goes inside cells.
        /// </summary>
        public override bool AllowsChildBuiltinWidgetKind(IBuiltinWidgetKind kind, IWidget originalTarget)
            => false;

        /// <summary>
        /// Warns when neither row event has a handler, since edits would then not be saved or
        /// deleted anywhere.
        /// </summary>
        protected override void Validate(ICustomWidget widget, IValidationMessageCreator validationMessageCreator)
        {
            if (OnTableRowSaveEvent.GetEventHandlerTarget((ICustomObjectWithEventHandlers)widget) == null && OnTableRowDeleteEvent.GetEventHandlerTarget((ICustomObjectWithEventHandlers)widget) == null)
            {
                validationMessageCreator.CreateWarningMessage(
                    "Usability suggestion", 
                    string.Format("{0} widget should have at least one action for either {1} or {2} events, otherwise user inputs will be ignored.", widget.Name, OnTableRowSaveEvent.DisplayName, OnTableRowDeleteEvent.DisplayName),
                    "2045");
            }
        }

        /// <summary>
        /// Offered only after a drop has set the master type and while no source list is bound.
        /// TestCreateQuery first checks that a query can be built and supplies its name, kind and
        /// icon. The query itself is created only when the user picks the value, through the
        /// callback.
        /// </summary>
        IEnumerable<Property<IExpression>.PredefinedValue> GetSourceRecordListExtraPredefinedValues(ICustomObject obj)
        {
            var masterType = MasterTypeDroppedToTableProperty.GetValue(obj);
            if (masterType != null && SourceRecordListProperty.GetValue(obj) == null)
            {
                var types = TypesDroppedToTableProperty.GetValue(obj);

                var widget = (ICustomWidget)obj;

                string queryName = null;
                string queryType = null;
                IIcon icon = null;

                if (DataSourceOperations.TestCreateQuery(widget.Owner, widget, masterType, types, out queryName, out queryType, out icon, default(QueryById)))
                {
                    var name = "New " + queryType + " '" + queryName + "'";

                    // The callback runs in the selection context ctx; the source list is set only
                    // if query creation succeeds.
                    yield return new Property<IExpression>.PredefinedValue(ctx =>
                    {
                        string createdQueryName;

                        if (DataSourceOperations.TryCreateQuery(widget.Owner, widget, masterType, types, ctx, out createdQueryName, default(QueryById)))
                            SetSourceRecordList(obj, createdQueryName);
                    }, name, name, null, icon);
                }
            }
        }

        void SetSourceRecordList(ICustomObject obj, string queryName)
        {
            // Binds the source to the created query's output list, as in "GetCustomers.List".
            SourceRecordListProperty.SetValue(obj, queryName + ".List");
        }

        public override string GetHelpUrl(ICustomObject obj)
        {
            return "17195";
        }

        public override string GetHelpUrlForProperties(ICustomObject obj, string propertyName)
        {
            return "17196";
        }

        /// <summary>
        /// Order of the designer's base property list; GetPropertyDefinitions inserts StyleProperty
        /// after ShowHeader.
        /// </summary>
        protected sealed override IEnumerable<Property> GetBasePropertyDefinitions()
        {
            yield return SourceRecordListProperty;
            yield return WidthProperty;
            yield return MarginLeftProperty;
            yield return MarginTopProperty;
            yield return LineCountProperty;
            yield return ShowHeaderProperty;
            yield return IsEditableProperty;
            yield return DeleteConfirmationMessageProperty;
            yield return AddRecordMessageProperty;
        }

        /// <summary>
        /// Ignores updates until the object is initialized; only SourceRecordList changes trigger
        /// extra work.
        /// </summary>
        public sealed override void OnPropertyUpdate(ICustomObject obj, Property property, object value,
                                              UpdateReason reason)
        {
            if (!obj.IsInitialized)
                return;

            var widget = (IEditableTable)obj;

            switch (property.Name)
            {
                case "SourceRecordList":
                    OnSourceRecordListPropertyUpdated(widget, (BridaNia.Model.IExpression)value, reason);
                    break;
                default:
                    break;
            }
        }

        public sealed override void ValidateProperty(ICustomObject obj, Property property, object value,
                                              IValidationMessageCreator validationMessageCreator)
        {
            var widget = (IEditableTable)obj;
        }

        /// <summary>
        /// Drop-driven updates are skipped. When the user sets a valid list, the drop-tracking
        /// properties are cleared, so later drops take the data-source branch of HandleDrop and the
        /// query-creation value is no longer offered.
        /// </summary>
        void OnSourceRecordListPropertyUpdated(IEditableTable obj, BridaNia.Model.IExpression value, UpdateReason reason)
        {
            if (reason == UpdateReason.FromDrop)
                return;

            if (value != null && value.IsValid())
            {
                MasterTypeDroppedToTableProperty.SetValue((ICustomObject)obj, null);
                TypesDroppedToTableProperty.SetValue((ICustomObject)obj, null);
            }
        }

        /// <summary>
        /// Exposes the bound list and the line count to expressions; List is typed through
        /// SourceRecordList or, before binding, the dropped types.
        /// </summary>
        public override IEnumerable<RuntimeProperty> RuntimeProperties
        {
            get
            {
                yield return ListRuntimeProperty;
                yield return LineCountRuntimeProperty;
            }
        }

        public override IEnumerable<Event> Events
        {
            get
            {
                yield return OnTableRowSaveEvent;
                yield return OnTableRowDeleteEvent;
            }
        }

        public override bool HasValidationProperties => false;

        public override bool IsValidationAggregator => false;

        /// <summary>
        /// Header first, then body; columns pair cells across these two by index.
        /// </summary>
        public override IEnumerable<Placeholder> Placeholders
        {
            get
            {
                yield return HeaderCellsPlaceholder;
                yield return BodyCellsPlaceholder;
            }
        }

        /// <summary>
        /// SourceRecordList is the property the designer treats as primary for this widget.
        /// </summary>
        public override string GetDefaultPropertyName(ICustomObject obj)
        {
            return SourceRecordListProperty.Name;
        }

        #region LegacyWidet

        protected override IWidgetRenderingDefinition CreateRenderingDefinition()
        {
            return new LegacyRenderingDefinition(this);
        }


        #region Helpers
        /// <summary>
        /// The cast reaches the virtual overrides above, so these return the same help identifiers
        /// as GetHelpUrl and GetHelpUrlForProperties.
        /// </summary>
        string GetHelpUrl(IEditableTable obj)
        {
            return ((CustomObjectDescriptor)this).GetHelpUrl((ICustomObject)obj);
        }

        string GetHelpUrlForProperties(IEditableTable obj, string propertyName)
        {
            return ((CustomObjectDescriptor)this).GetHelpUrlForProperties((ICustomObject)obj, propertyName);

        }

        /// <summary>
        /// Binds legacy rendering to the IEditableTableSignature signature; all behavior comes from
        /// the base class.
        /// </summary>
        class LegacyRenderingDefinition : AbstractLegacyRenderingDefinition<IEditableTableSignature>
        {

            public LegacyRenderingDefinition(EditableTableDescriptor owner) : base(owner)
            {

            }
        }

        #endregion

        /// <summary>
        /// Model interface and class used for instances of this widget; OnPropertyUpdate casts
        /// objects to this interface.
        /// </summary>
        public override Type ConcreteInterfaceType
        {
            get
            {
                return typeof(IEditableTable);
            }
        }

        public override Type ConcreteClassType
        {
            get
            {
                return typeof(EditableTable);
            }
        }

        /// <summary>
        /// The tab is taken from the EditableTable kind rather than defined here.
        /// </summary>
        public override string GetESpaceTab()
        {
            return EditableTable.Kind.Instance.ESpaceTreeTab;
        }

        #endregion
    }
}
