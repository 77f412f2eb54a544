/*
 * Describes a design-time table widget and manages its columns and data binding. The widget has a
 * header row placeholder and a row placeholder that iterates over the Source list. A column is a
 * header cell and a row cell at the same index in those two placeholders. AddNewColumn,
 * DeleteColumn and MoveColumn always change both cells, so the two rows stay in step. Drops of
 * screen data, structure fields, structure types and reference actions each have a CanHandleDrop
 * preview and a HandleDrop action. SelectDataBinding builds the columns for a dropped element, and
 * the replace paths clear Source and delete every column before rebinding.
 */
namespace ServiceStudio.Plugin.NRWidgets
{
    using System.Collections.Generic;
    using System.Linq;
    using BridaNia.MetaModel.ModelFeatures;
    using BridaNia.Model.Plugins;
    using BridaNia.Model.UI.Mobile.Widgets;
    using BridaNia.RuntimeCommon;
    using ServiceStudio.Model;
    using ServiceStudio.Plugin.NRWidgets;
    using ServiceStudio.PluginAPI;
    using ServiceStudio.PluginAPI.DataSourceReplace;
    using ServiceStudio.PluginAPI.DragDrop;
    using ServiceStudio.PluginAPI.Descriptors;
    using ServiceStudio.PluginAPI.Descriptors.Builtin;
    using ServiceStudio.PluginAPI.Descriptors.Properties;
    using ServiceStudio.PluginAPI.Model;
    using ServiceStudio.PluginAPI.Model.UI;
    using IPlaceholderWidget = ServiceStudio.PluginAPI.Model.UI.IPlaceholderWidget;
    using TypeKind = BridaNia.Model.Plugins.TypeKind;
    using UpdateReason = ServiceStudio.PluginAPI.UpdateReason;
    using IKey = BridaNia.Model.IKey;

    /// <summary>
    /// These attributes supply the toolbox name, description and icon, and let the widget exist
    /// without a name. The CustomObject id identifies this descriptor's object type.
    /// </summary>
    [CustomServiceStudioObject(DisplayName = "Table",
    Description = "Displays a list in a tabular layout.",
    Icon = "TableRecords.ico",
    IsShownInTools = true,
    NameIsOptional = true)]
    [CustomObject("{98e54ba3-0cd3-01d3-896f-ef4b33c324be}")]
    internal sealed class TableRecordsDescriptor :
            CustomWidgetDescriptor<TableRecordsDescriptor>,
            ITableRecordsWidgetDescriptor,
            ISelectDataToReplaceHandler<IStructureType>,
            ISelectDataToReplaceHandler<IScreenDataElement>
    {
        #region Property Descriptors

        /// <summary>
        /// Holds the list expression the table is bound to. RowPlaceholder iterates over it,
        /// GetDefaultPropertyName returns it, and header cells copy its DisplayValue when it is
        /// valid.
        /// </summary>
        public static readonly RecordListProperty SourceProperty = new RecordListProperty(
          @"Source", string.Empty,
          @"Specifies a list with records to populate the widget.",
          true,
          string.Empty);
        /// <summary>
        /// AddNewColumn and MoveColumn read this flag to choose which cell to return. They return
        /// the header cell when it is set and the row cell when it is not.
        /// </summary>
        public static readonly BooleanProperty ShowHeaderProperty = new BooleanProperty(
          "ShowHeader", "Show Header",
          "Set as Yes to display the header row of the table.",
          false, string.Empty, true, true, true);
        /// <summary>
        /// This is also the DesignModeProperty, and ExpandedInEditor reads it.
        /// </summary>
        public static readonly BooleanProperty ExpandedInWebEditorProperty = new BooleanProperty("ExpandedInWebEditor", "ExpandedInWebEditor"
        , "Determines whether the table blank elements are displayed or not."
        , false, "", true, false);
        /// <summary>
        /// The default text keeps its double quotes, so the property starts as a quoted text value.
        /// The same pattern holds for the header and row style properties below.
        /// </summary>
        public static readonly StyleProperty StyleProperty = new StyleProperty(
          "Style",
          "Style Classes",
          @"""table""",
          "Specifies one or more style classes to apply to the table. Separate multiple values with spaces.");

        public static readonly StyleProperty StyleHeaderProperty = new StyleProperty(
          "StyleHeader",
          "Style Header",
          @"""table-header""",
          "Specifies one or more style classes to apply to the table header. Separate multiple values with spaces.");

        public static readonly StyleProperty StyleRowProperty = new StyleProperty(
          "StyleRow",
          "Style Row",
          @"""table-row""",
          "Specifies one or more style classes to apply to the table row. Separate multiple values with spaces.");
        #endregion

        #region Event Descriptors
        /// <summary>
        /// Declares a single non-primary event that passes the clicked column as a Text parameter.
        /// </summary>
        internal static readonly ServiceStudio.PluginAPI.Descriptors.Event OnSortEvent = new ServiceStudio.PluginAPI.Descriptors.Event("OnSort", "On Sort", false,
                "Screen action to be executed to sort the table.",
                false, // not primary
                     new[] { new EventParameter("ClickedColumn", TypeKind.Text, "Column clicked in runtime to be sorted") });
        #endregion

        #region Placeholders

        /// <summary>
        /// Holds one header cell per column. GetHeaderRowPlaceholder reads it by index.
        /// </summary>
        internal static readonly Placeholder HeaderRowPlaceholder = new Placeholder("headerRow", "Header Row", "HeaderRow.ico", true);
        /// <summary>
        /// Is tied to SourceProperty, so its cells belong to the iterated list. GetRowPlaceholder
        /// reads it by index.
        /// </summary>
        internal static readonly IteratorPlaceholder RowPlaceholder = new IteratorPlaceholder("row", "Row", "Row.ico", true, SourceProperty);

        #endregion

        /// <summary>
        /// Design-time rendering uses the DesignTimeTableRecords component and loads both the
        /// plugin bundle and the plugin's design-time script.
        /// </summary>
        private class RenderingDefinition : AbstractRenderingDefinition<ITableRecordsSignature>
        {
            public RenderingDefinition(TableRecordsDescriptor owner) : base(owner) { }

            public override string[] JavascriptFileNames => new[] { this.PluginDescriptor.JavascriptBundleName, this.PluginDescriptor.JavascriptDesignTime };
            public override string ComponentName => "DesignTimeTableRecords";
        }

        /// <summary>
        /// Exposes the six properties declared above. Any new property must also be yielded here to
        /// appear on the widget.
        /// </summary>
        protected sealed override IEnumerable<Property> GetBasePropertyDefinitions()
        {
            yield return SourceProperty;
            yield return ShowHeaderProperty;
            yield return ExpandedInWebEditorProperty;
            yield return StyleProperty;
            yield return StyleHeaderProperty;
            yield return StyleRowProperty;
        }

        /// <summary>
        /// Returns early for objects that are not initialized yet. Otherwise it casts to
        /// ITableRecords, and each listed property name falls through to a plain break, so no
        /// property triggers further work.
        /// </summary>
        public sealed override void OnPropertyUpdate(ICustomObject obj, Property property, object value, UpdateReason reason)
        {
            if (!obj.IsInitialized)
                return;

            var _ = (ITableRecords)obj;

            switch (property.Name)
            {
                case "Source":
                case "ShowHeader":
                case "ExpandedInWebEditor":
                case "Style":
                case "StyleHeader":
                case "StyleRow":
                    break;
            }
        }

        /// <summary>
        /// Casts to ITableRecords and then breaks on each listed name, so no validation message is
        /// ever created for these properties.
        /// </summary>
        public sealed override void ValidateProperty(ICustomObject obj, Property property, object value, IValidationMessageCreator validationMessageCreator)
        {
            var _ = (ITableRecords)obj;

            switch (property.Name)
            {
                case "Source":
                case "ShowHeader":
                case "ExpandedInWebEditor":
                case "Style":
                case "StyleHeader":
                case "StyleRow":
                    break;
            }
        }

        public override IEnumerable<RuntimeProperty> RuntimeProperties
        {
            get { return base.RuntimeProperties; }
        }

        /// <summary>
        /// OnSort is the only event.
        /// </summary>
        public override IEnumerable<ServiceStudio.PluginAPI.Descriptors.Event> Events
        {
            get
            {
                yield return OnSortEvent;
            }
        }

        /// <summary>
        /// The table neither carries validation properties nor aggregates them.
        /// </summary>
        public override bool HasValidationProperties => false;
        public override bool IsValidationAggregator => false;

        /// <summary>
        /// Placeholders are yielded header row first, then row.
        /// </summary>
        public override IEnumerable<Placeholder> Placeholders
        {
            get
            {
                yield return HeaderRowPlaceholder;
                yield return RowPlaceholder;
            }
        }

        /// <summary>
        /// The designer offers no width or left/top margin settings for this widget.
        /// </summary>
        public override bool SupportsWidth
        {
            get { return false; }
        }

        public override bool SupportsMarginLeft => false;
        public override bool SupportsMarginTop => false;

        /// <summary>
        /// The designer gets its rendering setup from RenderingDefinition.
        /// </summary>
        protected override IWidgetRenderingDefinition CreateRenderingDefinition()
        {
            return new RenderingDefinition(this);
        }

        /// <summary>
        /// Both private helpers cast back to ICustomObject so that the public overrides below
        /// handle the call.
        /// </summary>
        private string GetHelpUrl(ITableRecords obj)
        {
            return this.GetHelpUrl((ICustomObject)obj);
        }
        private string GetHelpUrlForProperties(ITableRecords obj, string propertyName)
        {
            return this.GetHelpUrlForProperties((ICustomObject)obj, propertyName);
        }

        /// <summary>
        /// The model uses ITableRecords as the interface and TableRecords as the class for
        /// instances of this widget.
        /// </summary>
        public override System.Type ConcreteInterfaceType => typeof(ITableRecords);

        public override System.Type ConcreteClassType => typeof(TableRecords);

        /// <summary>
        /// The eSpace tree tab is taken from the TableRecords kind, not set here.
        /// </summary>
        public override string GetESpaceTab()
        {
            return TableRecords.Kind.Instance.ESpaceTreeTab;
        }

        /// <summary>
        /// Registering in the constructor lets WidgetFactory hand this instance out wherever an
        /// ITableRecordsWidgetDescriptor is requested.
        /// </summary>
        public TableRecordsDescriptor()
        {
            // Register us in the widget factory as the implementors of the widget
            ServiceStudio.PluginAPI.Model.UI.UIProviders.WidgetFactory.RegisterImplementation<ITableRecordsWidgetDescriptor>(this);
        }

        public bool CanUseExtendedSelectData => true;

        /// <summary>
        /// The table may be placed in email screens. The reference-action drops below still refuse
        /// data binding there.
        /// </summary>
        public override bool IsAllowedInEmails => true;

        /// <summary>
        /// Adds three parent types to the base placement rules: the table can't sit inside
        /// interactive widgets, button groups or radio groups.
        /// </summary>
        public override bool IsAllowedIn(ICustomWidgetDescriptor descriptor)
        {
            return base.IsAllowedIn(descriptor) &&
                   !(descriptor is IInteractiveWidgetDescriptor) && //Forms not supported (Crashes WebEditor)
                   !(descriptor is IButtonGroupWidgetDescriptor) &&
                   !(descriptor is IRadioGroupWidgetDescriptor);
        }

        /// <summary>
        /// A child is accepted only when the base rules allow it and it is a header cell or row
        /// cell. Every other custom widget is refused, even if the base rules allow it.
        /// </summary>
        public override bool AllowsChild(ICustomWidgetDescriptor customWidgetDescriptor, IWidget originalTarget)
        {
            //If IHeaderCellWidgetDescriptor or IRowCellWidgetDescriptor, then the widget can be dropped in the respective placeholder
            if (base.AllowsChild(customWidgetDescriptor, originalTarget) && (customWidgetDescriptor is IHeaderCellWidgetDescriptor || customWidgetDescriptor is IRowCellWidgetDescriptor))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// No built-in widget kind is accepted as a direct child, so only the cell widgets accepted
        /// above can be nested.
        /// </summary>
        public override bool AllowsChildBuiltinWidgetKind(IBuiltinWidgetKind kind, IWidget originalTarget)
        {
            return false;
        }

        public override string GetDefaultPropertyName(ICustomObject obj)
        {
            return SourceProperty.Name;
        }

        public IPlaceholderWidget GetHeaderRowPlaceholder(ICustomWidget widget)
        {
            return HeaderRowPlaceholder.Get(widget);
        }

        public IPlaceholderWidget GetRowPlaceholder(ICustomWidget widget)
        {
            return RowPlaceholder.Get(widget);
        }

        public bool ShowHeader(ICustomWidget widget)
        {
            return ShowHeaderProperty.GetValue(widget);
        }

        public bool ExpandedInEditor(ICustomWidget widget)
        {
            return ExpandedInWebEditorProperty.GetValue(widget);
        }

        /// <summary>
        /// Takes the source as expression text, not as an expression object.
        /// </summary>
        public void SetSource(ICustomWidget widget, string value)
        {
            SourceProperty.SetValue(widget, value);
        }

        public ServiceStudio.PluginAPI.Model.IExpression GetSource(ICustomWidget widget)
        {
            return SourceProperty.GetValue(widget);
        }

        /// <summary>
        /// Uses the clicked cell's index in its own row to find the matching cell in both rows. For
        /// example, deleting the row cell at index 2 also deletes the header cell at index 2.
        /// Null-conditional calls skip a placeholder or cell that comes back null.
        /// </summary>
        public void DeleteColumn(ICustomWidget table, ICustomWidget cell)
        {
            int index = cell.GetIndexInParent();
            IWidget DeleteHeader = GetHeaderRowPlaceholder(table)?.GetChildAtIndex(index);
            IWidget DeleteContent = GetRowPlaceholder(table)?.GetChildAtIndex(index);
            DeleteHeader?.Delete();
            DeleteContent?.Delete();
        }

        /// <summary>
        /// Creates a header cell in the header row and a row cell in the row placeholder. It binds
        /// the header cell to the current source text when the source is valid. Then it moves both
        /// cells to moveToIndex, but only when both can move there, so they keep the same index.
        /// With the default of -1, the cells stay where the factory put them. A widget that isn't
        /// ITableRecords is returned unchanged.
        /// </summary>
        public ICustomWidget AddNewColumn(ICustomWidget table, int moveToIndex = -1)
        {
            if (table is ITableRecords tableRecords)
            {
                var headerRowPlaceholder = GetHeaderRowPlaceholder(table);
                var rowPlaceholder = GetRowPlaceholder(table);
                var source = SourceProperty.GetValue(table);
                var headerCell = ServiceStudio.PluginAPI.Model.UI.UIProviders.WidgetFactory.CreateWidget<IHeaderCellWidgetDescriptor>(headerRowPlaceholder) as IHeaderCell;
                var rowCell = ServiceStudio.PluginAPI.Model.UI.UIProviders.WidgetFactory.CreateWidget<IRowCellWidgetDescriptor>(rowPlaceholder) as ICustomWidget;

                if (source != null && source.IsValid)
                {
                    headerCell.SetSource(source.DisplayValue);
                }

                if (moveToIndex >= 0 && headerCell.CanMoveToIndex(moveToIndex) && rowCell.CanMoveToIndex(moveToIndex))
                {
                    headerCell.MoveToIndex(moveToIndex);
                    rowCell.MoveToIndex(moveToIndex);
                }

                // Returns the visible cell of the new column: the header cell when the header is
                // shown, otherwise the row cell.
                return tableRecords.ShowHeader ? (ICustomWidget)headerCell : rowCell;
            }
            else
            {
                return table;
            }
        }

        /// <summary>
        /// Finds the column from the given cell's index and moves its header and row cells in the
        /// same direction. This keeps header and row aligned. It returns the header cell or the row
        /// cell depending on ShowHeader, and returns the table itself for other widget types.
        /// </summary>
        public IWidget MoveColumn(ICustomWidget table, ICustomWidget cellWidget, bool moveLeft)
        {
            if (table is ITableRecords tableRecords)
            {
                int index = cellWidget.GetIndexInParent();
                IWidget headerWidget = GetHeaderRowPlaceholder(table).GetChildAtIndex(index);
                IWidget rowWidget = GetRowPlaceholder(table).GetChildAtIndex(index);

                if (moveLeft)
                {
                    headerWidget?.MoveBefore();
                    rowWidget?.MoveBefore();
                }
                else
                {
                    headerWidget?.MoveAfter();
                    rowWidget?.MoveAfter();
                }

                return tableRecords.ShowHeader ? headerWidget : rowWidget;
            }
            return table;
        }

        /// <summary>
        /// Copies the source's DisplayValue to every header cell in the header row. Nothing happens
        /// when the source is null or invalid, and children that aren't header cells are skipped.
        /// </summary>
        public void SetHeaderCellsSource(ICustomWidget widget)
        {
            var source = SourceProperty.GetValue(widget);
            if (source != null && source.IsValid)
            {
                var headerRowPlaceholder = GetHeaderRowPlaceholder(widget);
                // ToList takes a snapshot of the children before they are walked.
                headerRowPlaceholder.Widgets.ToList().Apply(cell =>
                {
                    if (cell is IHeaderCell headerCell)
                    {
                        headerCell.SetSource(source.DisplayValue);
                    }
                });
            }
        }

        /// <summary>
        /// Whether a drop should select data is decided by the customizable data source, not by the
        /// table.
        /// </summary>
        public bool ShouldSelectDataOnDrop(IWidgetDataSource widgetDataSource, ICustomizableDataSource customizableDataSource)
        {
            return customizableDataSource.ShouldSelectDataOnDrop(widgetDataSource);
        }

        /// <summary>
        /// Previews a drop of exactly one screen data element, because Single throws otherwise. The
        /// drop is refused when the element is neither a structure field nor a structure type, the
        /// table already has a source, and the element's root is not the object that source refers
        /// to. It is also refused when the element has no fields fit to become columns.
        /// </summary>
        public override DropFeedback CanHandleDrop(UIDropParameters<IScreenDataElement> dropParameters)
        {
            var screenDataElement = dropParameters.ObjectsToDrop.Single();
            var tableRecords = (dropParameters.WidgetHandlingDrop as ICustomWidget);
            var source = SourceProperty.GetValue(tableRecords);

            if (!(screenDataElement is IStructureField || screenDataElement is IStructureType) && source != null && screenDataElement.Root != source.GetReferencedObject())
            {
                return null;
            }
            if (GetAllowedFields(screenDataElement).Count() == 0)
            {
                return null;
            }

            string icon = GetDragIcon(dropParameters);
            var originalDropFeedback = new DropFeedback(icon, $"Insert {screenDataElement.Name} Column");
            // DragDropHelper gets the final say for list binding. Its feedback is then retargeted
            // next to the cell under the pointer.
            var dropFeedback = DragDropHelper.CanHandleDropForList(screenDataElement, source, originalDropFeedback);

            if (dropFeedback != null)
            {
                return CreateDropFeedbackWithTargetOverride(dropFeedback, dropParameters);
            }

            return null;
        }

        /// <summary>
        /// Builds the columns for a dropped element. When Source is missing or invalid, it is first
        /// set from the element's parent list, and without a parent list the drop yields null. Each
        /// allowed field then gets a column at the drop index, and the index advances by one per
        /// column. For example, three fields dropped after the cell at index 1 become columns 2, 3
        /// and 4.
        /// </summary>
        private DropFeedback SelectDataBinding(UIDropParameters<IScreenDataElement> dropParameters, IEnumerable<IKey> fieldKeys = null)
        {
            var screenDataElement = dropParameters.ObjectsToDrop.Single();
            var tableRecords = (dropParameters.WidgetHandlingDrop as ICustomWidget);
            var source = SourceProperty.GetValue(tableRecords);
            if (source == null || !source.IsValid)
            {
                var parentList = DragDropHelper.GetParentList(screenDataElement);
                if (parentList == null)
                {
                    return null;
                }

                SourceProperty.SetValue(tableRecords, parentList.GetExpressionText(tableRecords));
            }

            var allowedFields = GetAllowedFields(screenDataElement, fieldKeys);
            var addedColumns = new List<IScreenDataElement>();
            int index = GetIndexInParent(dropParameters);

            foreach (var field in allowedFields)
            {
                // A field that refers to a structure which isn't an internal entity first gets a
                // multi-row data source on the screen. The outputs of that call are discarded.
                var structureType = field.Type?.GetIdentifierReferencedStructure();
                if (structureType != null && !ServiceStudio.PluginAPI.Model.UI.ModelExtensions.isInternalEntity(structureType))
                {
                    // Select the data for the screen
                    ServiceStudio.PluginAPI.Model.UI.UIProviders.DataSourceOperations.TryCreateOrUpdateDataSource(
                        dropParameters.ContentNode,
                        GetDataSources(dropParameters.WidgetHandlingDrop),
                        structureType,
                        DataSourceMultiplicity.MultipleRows,
                        false,
                        out _, out _, out _
                    );
                }

                // Fields that resolve to the same effective field produce only one column. A null
                // effective field produces none.
                var effectiveField = field.GetEffectiveFieldToDrop();
                if (effectiveField != null && !addedColumns.Contains(effectiveField))
                {
                    addedColumns.Add(effectiveField);
                    // Order matters: AddNewColumn creates the cells at index, and only then can
                    // CreateHeaderWidgets and CreateRowWidgets find them by that index.
                    AddNewColumn(tableRecords, index);
                    CreateHeaderWidgets(tableRecords, field, index);
                    CreateRowWidgets(effectiveField, tableRecords, index, dropParameters.Context);
                    index++;
                }
            }

            return new DropFeedback(GetDragIcon(dropParameters), $"Insert {screenDataElement.Name} Column");
        }
        public override DropFeedback HandleDrop(UIDropParameters<IScreenDataElement> dropParameters)
        {
            return SelectDataBinding(dropParameters);
        }

        /// <summary>
        /// Replaces the table's data with a dropped structure type. It needs a single dropped
        /// object and a widget that exposes a replaceable data source. The data source is created
        /// or updated before the old columns are removed.
        /// </summary>
        public DropFeedback SelectDataReplace(UIDropParameters<IStructureType> dropParameters, IEnumerable<IKey> fieldKeys = null)
        {
            var widgetHandlingDrop = dropParameters.WidgetHandlingDrop as ICustomWidget;
            var oldSource = SourceProperty.GetValue(widgetHandlingDrop);

            var newStructInfo = dropParameters.ObjectsToDrop.FirstIfSingleOrDefault();
            if (newStructInfo == null)
            {
                return null;
            }
            if (!(dropParameters.WidgetHandlingDrop is IWidgetWithReplaceableDataDescriptor widgetContainerDataDescriptor))
            {
                return null;
            }


            var dataSourceToReplace = widgetContainerDataDescriptor.DataSource;

            bool createNewDataSource = ServiceStudio.PluginAPI.Model.UI.UIProviders.DataSourceOperations.TryCreateOrUpdateDataSource(widgetContainerDataDescriptor, dropParameters.ContentNode, dataSourceToReplace, newStructInfo, false, out IScreenDataElement screenDataElement);

            // Delete old table
            if (oldSource != null && dataSourceToReplace != null)
            {
                // Clearing Source before deleting the columns means the rebinding below sees no
                // valid source and sets it again from the new element's parent list.
                SourceProperty.SetValue(widgetHandlingDrop, (string)null);
                DeleteTableStruct(dropParameters.WidgetHandlingDrop);
            }
            if (createNewDataSource)
            {
                // Rebinds through SelectDataBinding using a copy of the drop parameters that
                // carries the new screen data element instead of the structure type.
                return SelectDataBinding(dropParameters.CloneWithOverridingObjectsToDrop(new[] { screenDataElement }), fieldKeys);
            }

            return null;
        }

        /// <summary>
        /// If the table already has a source, it clears Source and removes all columns, then binds
        /// the dropped element as a fresh drop.
        /// </summary>
        public DropFeedback SelectDataReplace(UIDropParameters<IScreenDataElement> dropParameters, IEnumerable<IKey> fieldKeys = null)
        {
            var tableRecords = dropParameters.WidgetHandlingDrop as ICustomWidget;
            var source = SourceProperty.GetValue(tableRecords);
            if (source != null)
            {
                SourceProperty.SetValue(tableRecords, (string)null);
                DeleteTableStruct(tableRecords);
            }
            return SelectDataBinding(dropParameters, fieldKeys);
        }

        /// <summary>
        /// Removes every column by walking the widget's first placeholder. The children are copied
        /// to a list because each DeleteColumn call removes cells. Each call reads the child's
        /// current index, so earlier deletions do not misalign later ones.
        /// </summary>
        private void DeleteTableStruct(ICustomWidget table)
        {
            foreach (var child in table.Placeholders.First().Children.ToList())
            {
                DeleteColumn(table, child as ICustomWidget);
            }
        }

        /// <summary>
        /// Keeps fields in their model order that are fit to display and are not lists. When keys
        /// are given, only fields with those keys are kept. Without keys the result is capped at
        /// MaxColumnCreatedOnDrop. For example, six qualifying attributes give four columns, while
        /// five explicit keys give all five.
        /// </summary>
        private static IEnumerable<IScreenDataElement> GetAllowedFields(IScreenDataElement screenDataElement, IEnumerable<IKey> entityAttributeKeys = null)
        {
            var fields = from f in screenDataElement.GetAllFieldsInOrder()
                         where f.IsAppropriateToBeDisplayed() && f.Type.TypeKind != TypeKind.List && (entityAttributeKeys.IsNullOrEmpty() || entityAttributeKeys.Contains(f.ObjectKey))
                         select f;

            return entityAttributeKeys.IsNullOrEmpty() ? fields.Take(MaxColumnCreatedOnDrop) : fields;
        }

        /// <summary>
        /// Caps the number of columns created automatically when no explicit field keys are given.
        /// </summary>
        private const int MaxColumnCreatedOnDrop = 4;

        /// <summary>
        /// Handling the drop of a reference action only returns Replace feedback aimed at the
        /// widget itself and makes no change to the model here. The conditions match the
        /// CanHandleDrop overload below.
        /// </summary>
        public override DropFeedback HandleDrop(UIDropParameters<IReferenceAction> dropParameters)
        {
            var widgetHandlingDrop = dropParameters.WidgetHandlingDrop as ICustomWidget;
            var referenceAction = dropParameters.ObjectsToDrop.FirstOrDefault();
            if (widgetHandlingDrop is IWidgetWithReplaceableDataDescriptor widgetContainerDataDescriptor
                && referenceAction != null
                && ShouldSelectDataOnDrop(widgetContainerDataDescriptor.DataSource, referenceAction))
            {
                // Email screens never take data from a reference action dropped on the table.
                if (widgetHandlingDrop.Owner is IEmailScreen)
                {
                    return null;
                }

                // The feedback text says Replace when the widget already has a data source, and
                // Add when it has none.
                string prefix = widgetContainerDataDescriptor.DataSource != null ? "Replace" : "Add";

                return new DropFeedback(DropType.Replace,
                                        GetIcon(),
                                        $"{prefix} data with {referenceAction.Name}",
                                        widgetHandlingDrop,
                                        widgetHandlingDrop);
            }
            return null;
        }

        public override DropFeedback CanHandleDrop(UIDropParameters<IReferenceAction> dropParameters)
        {
            var widgetHandlingDrop = dropParameters.WidgetHandlingDrop as ICustomWidget;
            var referenceAction = dropParameters.ObjectsToDrop.FirstOrDefault();

            if (widgetHandlingDrop is IWidgetWithReplaceableDataDescriptor widgetContainerDataDescriptor
                && referenceAction != null
                && ShouldSelectDataOnDrop(widgetContainerDataDescriptor.DataSource, referenceAction))
            {
                if (widgetHandlingDrop.Owner is IEmailScreen)
                {
                    return null;
                }

                string prefix = widgetContainerDataDescriptor.DataSource != null ? "Replace" : "Add";
                return new DropFeedback(DropType.Replace,
                                        GetIcon(),
                                        $"{prefix} data with {referenceAction.Name}",
                                        widgetHandlingDrop,
                                        widgetHandlingDrop);
            }
            return null;
        }
        /// <summary>
        /// Accepts only a single structure field that is fit to display in the content node. It
        /// runs the field drop in test mode and then rewrites the feedback with the header-cell
        /// icon and a target next to the nearest cell.
        /// </summary>
        public override DropFeedback CanHandleDrop(UIDropParameters<IStructureField> dropParameters)
        {
            if (dropParameters.ObjectsToDrop.Count() != 1)
            {
                return null;
            }

            var structureField = dropParameters.ObjectsToDrop.Single();

            if (!structureField.IsAppropriateToBeDisplayed(dropParameters.ContentNode))
            {
                return null;
            }

            var result = TryDragDropIStructureField(dropParameters, true);

            if (result != null)
            {
                return CreateDropFeedbackWithTargetOverride(result.DropType, GetDragIcon(dropParameters), $"Insert {structureField.Name} Column", dropParameters);
            }
            return null;
        }
        /// <summary>
        /// Runs the same field drop as the preview, but for real.
        /// </summary>
        public override DropFeedback HandleDrop(UIDropParameters<IStructureField> dropParameters)
        {
            return TryDragDropIStructureField(dropParameters, false);
        }
        /// <summary>
        /// Accepts exactly one structure type and retargets the test-mode result next to the
        /// nearest cell.
        /// </summary>
        public override DropFeedback CanHandleDrop(UIDropParameters<IStructureType> dropParameters)
        {
            if ((dropParameters.ObjectsToDrop.Count() != 1))
            {
                return null;
            }

            var result = TryDragDropIStructureType(dropParameters, true);
            if (result != null)
            {
                return CreateDropFeedbackWithTargetOverride(result, dropParameters);
            }

            return null;
        }
        public override DropFeedback HandleDrop(UIDropParameters<IStructureType> dropParameters)
        {
            return TryDragDropIStructureType(dropParameters, false);
        }
        /// <summary>
        /// In test mode the replace shortcut is skipped entirely. On a real drop with no initial
        /// flow target, Replace feedback is returned in three cases. The first is when there is no
        /// data source yet. The second is when replacing on the existing data source succeeds. The
        /// third is when no data source is found for the type but it equals the existing one. In
        /// every other case the base handler is tried first, then DragDropIStructureType.
        /// </summary>
        protected override DropFeedback TryDragDropIStructureType(UIDropParameters<IStructureType> dropParameters, bool testOnly)
        {
            var dragItem = dropParameters.ObjectsToDrop.First();
            if (!testOnly && dropParameters.InitialDropTargetFlow == null)
            {
                if (dropParameters.WidgetHandlingDrop is IWidgetWithReplaceableDataDescriptor widgetContainerDataDescriptor
                    && this.ShouldSelectDataOnDrop(widgetContainerDataDescriptor.DataSource, dragItem))
                {
                    var dataSourceToReplace = widgetContainerDataDescriptor.DataSource;
                    var result = new DropFeedback(DropType.Replace,
                                                dragItem.Icon,
                                                $"Replace data with {dragItem.Name}",
                                                dropParameters.WidgetHandlingDrop,
                                                dropParameters.WidgetHandlingDrop);

                    if (dataSourceToReplace == null)
                    {
                        return result;
                    }

                    if (ServiceStudio.PluginAPI.Model.UI.UIProviders.DataSourceOperations.TryReplaceOnDataSource(widgetContainerDataDescriptor, dropParameters.ContentNode, dataSourceToReplace, dragItem, true, true))
                    {
                        return result;
                    }

                    if (ServiceStudio.PluginAPI.Model.UI.UIProviders.DataSourceOperations.GetDataSourceForType(dropParameters.ContentNode, dataSourceToReplace.ToEnumerable(), dragItem, DataSourceMultiplicity.SingleRow, out IScreenDataElement _, out bool isEqualToExisting) == null && isEqualToExisting)
                    {
                        return result;
                    }
                }
            }

            var tryDropIStructureTypeResults = base.TryDragDropIStructureType(dropParameters, testOnly);

            if (tryDropIStructureTypeResults != null)
            {
                return tryDropIStructureTypeResults;
            }

            return DragDropIStructureType(dropParameters, testOnly);
        }

        protected override string GetIcon(IScreenDataElement screenDataElement, IUIDropParameters dropParameters)
        {
            return GetDragIcon(dropParameters);
        }

        /// <summary>
        /// Structure type and structure field drops show the header-cell widget's icon, and all
        /// other drops show the table's own icon.
        /// </summary>
        private string GetDragIcon(IUIDropParameters dropParameters)
        {
            if (dropParameters is UIDropParameters<IStructureType> || dropParameters is UIDropParameters<IStructureField>)
            {
                return ServiceStudio.PluginAPI.Model.UI.UIProviders.WidgetFactory.GetWidgetDescriptor<IHeaderCellWidgetDescriptor>().GetIcon();
            }
            else
            {
                return GetIcon();
            }
        }

        /// <summary>
        /// Yields at most one data source: the widget's own DataSource, and only when the widget is
        /// a TableRecords with a non-null DataSource.
        /// </summary>
        protected override IEnumerable<IWidgetDataSource> GetDataSources(ICustomWidget widget)
        {
            if (widget is TableRecords tableRecords)
            {
                if (widget is IWidgetWithReplaceableDataDescriptor widgetWithDataSource)
                {
                    var dataSource = widgetWithDataSource.DataSource;
                    if (dataSource != null)
                        yield return dataSource;
                }
            }
        }

        private DropFeedback CreateDropFeedbackWithTargetOverride<T>(DropFeedback dropFeedback, UIDropParameters<T> dropParameters)
        {
            return CreateDropFeedbackWithTargetOverride(dropFeedback.DropType, dropFeedback.Icon, dropFeedback.Text, dropParameters);
        }

        /// <summary>
        /// Places the drop before or after the cell enclosing the original target, depending on the
        /// drop position. When a drop type is given, it is carried into the new feedback.
        /// </summary>
        private DropFeedback CreateDropFeedbackWithTargetOverride<T>(DropType? dropType, string icon, string text, UIDropParameters<T> dropParameters)
        {
            IModelObject parentCell = GetCell(dropParameters.OriginalDropTargetWidget);
            bool insertAfter = dropParameters.Position == DropRelativePosition.After;
            var newTarget = new BeforeOrAfterChildDropTargetRelativeLocation(parentCell, insertAfter);

            if (dropType.HasValue)
            {
                return new DropFeedback(dropType.Value, icon, text, dropParameters.WidgetHandlingDrop, newTarget);
            }
            else
            {
                return new DropFeedback(icon, text, dropParameters.WidgetHandlingDrop, newTarget);
            }
        }

        /// <summary>
        /// Turns the drop position into a column index. For example, dropping after the cell at
        /// index 2 gives 3, dropping before it gives 2, and a drop with no enclosing cell gives 0.
        /// </summary>
        private int GetIndexInParent<T>(UIDropParameters<T> dropParameters)
        {
            int index = 0;
            var cell = GetCell(dropParameters.OriginalDropTargetWidget);

            if (cell != null)
            {
                index = (cell as IWidget).GetIndexInParent();
                index += dropParameters.Position == DropRelativePosition.After ? 1 : 0;
            }

            return index;
        }

        /// <summary>
        /// Walks up from the target until it reaches a row cell, a header cell or the table. It
        /// returns the cell, or null when the walk reaches the table or runs out of parents.
        /// </summary>
        private static IModelObject GetCell(IModelObject originalDropTargetWidget)
        {
            var cellParent = originalDropTargetWidget;
            while (cellParent != null && !(cellParent is ITableRecords) && !(cellParent is IRowCell || cellParent is IHeaderCell))
            {
                cellParent = cellParent.GetParent();
            }

            if (!(cellParent is ITableRecords))
            {
                return cellParent;
            }
            return null;
        }

        /// <summary>
        /// The alignment of a field's column: numbers are aligned to the right, everything else (and a field whose
        /// type is unknown) to the left.
        /// </summary>
        private static Alignment GetAlign(IScreenDataElement field)
        {
            switch (field.Type?.TypeKind)
            {
                case TypeKind.Integer:
                case TypeKind.LongInteger:
                case TypeKind.Decimal:
                case TypeKind.Currency:
                    return Alignment.Right;
                default:
                    return Alignment.Left;
            }
        }

        /// <summary>
        /// Fills the header cell that AddNewColumn just created at widgetIndex. Outside reactive
        /// emails it sets a sort attribute, it applies right alignment for numeric fields, and it
        /// adds a text widget showing the field label.
        /// </summary>
        private void CreateHeaderWidgets(ICustomWidget table, IScreenDataElement field, int widgetIndex)
        {
            var headerCell = GetHeaderRowPlaceholder(table).GetChildAtIndex(widgetIndex) as IHeaderCell;
            if (!table.IsInsideReactiveEmail())
            {
                headerCell.SetSortAttribute(GetSortAttributeExpression(field));
            }
            var fieldAlign = GetAlign(field);

            if (fieldAlign != Alignment.Left)
            {
                WidgetCustomStyleHelper.SetTextAlign(headerCell, fieldAlign);
            }
            headerCell.CreateWidget<ITextWidget>().Text = field.Label;
        }

        /// <summary>
        /// Drops the first dot-separated segment of the field's full name. For example,
        /// "Orders.Customer.Name" becomes "Customer.Name", a single segment like "Name" stays as it
        /// is, and a null field gives an empty string.
        /// </summary>
        private static string GetSortAttributeExpression(IScreenDataElement field)
        {
            string fullName = field?.FullName ?? string.Empty;
            if (!fullName.IsEmpty())
            {
                // Retrive the identifier to use in xml
                string[] identifiers = fullName.Split('.');

                if (identifiers.Length > 1)
                {
                    identifiers = identifiers.Skip(1).ToArray();
                    fullName = string.Join(".", identifiers);
                }
            }
            return fullName;
        }

        /// <summary>
        /// Fills the row cell at widgetIndex. A structure field with no children gets an expression
        /// widget, and other fields get the widget the factory picks for their type kind. When no
        /// descriptor is found, the cell is left empty.
        /// </summary>
        private void CreateRowWidgets(IScreenDataElement field, ICustomWidget table, int widgetIndex, IContext context)
        {
            var rowPlaceholder = GetRowPlaceholder(table).GetChildAtIndex(widgetIndex) as IRowCell;
            var rowCellPlaceholder = rowPlaceholder.GetPlaceholders().Single();
            ICustomWidgetDescriptor descriptor =
            field.Type != null && field.Type.TypeKind == TypeKind.Structure && field.Children.Count() == 0 ?
                ServiceStudio.PluginAPI.Model.UI.UIProviders.WidgetFactory.GetWidgetDescriptor<IExpressionWidgetDescriptor>() :
                ServiceStudio.PluginAPI.Model.UI.UIProviders.WidgetFactory.GetWidgetDescriptorForType(field.Type.TypeKind, rowCellPlaceholder.Owner, false);

            if (descriptor == null)
            {
                return;
            }

            Alignment fieldAlign = GetAlign(field);
            // For non-left alignment, the widget goes inside a container that fills the cell and
            // carries the alignment. The container's placeholder then replaces the cell's
            // placeholder as the drop target.
            if (fieldAlign != Alignment.Left)
            {
                ICustomWidget container = ServiceStudio.PluginAPI.Model.UI.UIProviders.WidgetFactory.CreateWidget<IContainerWidgetDescriptor>(rowCellPlaceholder);
                IContainerWidgetDescriptor containerDescriptor = (IContainerWidgetDescriptor)container.CustomWidgetDescriptor;
                ((IWidgetWithWidthDescriptor)containerDescriptor).SetWidth(container, "(fill parent)");
                containerDescriptor.SetAlign(container, fieldAlign);

                rowCellPlaceholder = container.Placeholders.Single();
            }

            ICustomWidget widget = ServiceStudio.PluginAPI.Model.UI.UIProviders.WidgetFactory.CreateWidget(rowCellPlaceholder, descriptor);

            var dropParameters = new UIDropParameters<IScreenDataElement>(rowCellPlaceholder.Owner, widget, new[] { field }, rowCellPlaceholder, DropRelativePosition.Within, context);

            // Handing the field to the new widget's own drop handler lets that widget bind itself
            // to the field.
            descriptor.HandleDrop(dropParameters);
        }

        /// <summary>
        /// Returns the same fixed help identifier for every object.
        /// </summary>
        public override string GetHelpUrl(ICustomObject obj)
        {
            return "30198";
        }

        /// <summary>
        /// ExpandedInWebEditor acts as the widget's design-mode switch.
        /// </summary>
        public override BooleanProperty DesignModeProperty => ExpandedInWebEditorProperty;
        /// <summary>
        /// The widget opens automatically on drop only if no records widget has been dropped
        /// before.
        /// </summary>
        public override bool ShouldAutoOpenOnDrop => !Extensions.HasDroppedRecordsWidgetBefore();
    }
}
