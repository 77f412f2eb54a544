/*
 * Defines the table widget and the records-table cell and row types: their properties, how merges
 * and undo/redo refresh them, and how the table builds its grid layout. The table builds a layout
 * view and a table-operations object only when first read. It caches both and drops them whenever
 * rows are created, deleted or moved, so later reads rebuild them from the current rows. Merge
 * steps copy each property from the matched foreign object unless the match says to skip it, and
 * the refresh steps then bump preview generations for any property that was set. The records cell
 * adds a Width property and threads it through serialization, XML attributes, validation, merge
 * and undo. Property descriptor lists are cached in static fields, so all instances of a type
 * share one list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BridaNia.Model.Enumerations;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using ServiceStudio.Import;
using ServiceStudio.Merge;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;

namespace ServiceStudio.Model
{
    public static partial class WebWidgets
    {
        public abstract partial class AbstractTable : AbstractTopLevelWidget, Interfaces.WebWidgetInterfaces.IAbstractTable, PluginAPI.Model.UI.IBuiltinWidget
        {
            /// <summary>
            /// Built from the layout view on first read of TableOperations and cleared with it, so
            /// the two always describe the same layout.
            /// </summary>
            private TableOperations.ITableOperations tableOperations;
            /// <summary>
            /// Built on first read of LayoutView and set back to null by
            /// InvalidateTableLayoutCache, which forces the next reader to rebuild it.
            /// </summary>
            private TableOperations.LayoutGridView.TableLayoutView layoutView;
            /// <summary>
            /// Static: one list shared by every table instance, built on the first read of
            /// SpecificPropertyCollection.
            /// </summary>
            private static List<PropertyDescriptors.IPropertyDescriptor> specificProperties;
            /// <summary>
            /// Stays an empty list for the table, so the combined collection holds only the
            /// specific descriptors.
            /// </summary>
            private static List<PropertyDescriptors.IPropertyDescriptor> inheritedProperties;
            /// <summary>
            /// Cached result of PropertyCollection: inherited descriptors, then specific ones,
            /// after CustomizePropertiesOrder has reordered them.
            /// </summary>
            private static List<PropertyDescriptors.IPropertyDescriptor> propertyCollection;
            /// <summary>
            /// The base merge runs first. Each table property then goes one of two ways: it is
            /// copied from the matched foreign table with SetReason.Merge, or it is added to
            /// skippedProperties when the match says to skip it. Callers can then tell which
            /// properties were left at the local value.
            /// </summary>
            internal override void MergeRegularProperties(HashSet<PropertyMetadata> skippedProperties)
            {
                base.MergeRegularProperties(skippedProperties);

                // The foreign object is cast to AbstractTable, so the match must pair this table
                // with another table.
                var matchObject = ((WebWidgets.AbstractTable)Match.ForeignObject);

                if (Match.SkipProperty(CellHeightPropertyMetadata))
                {
                    skippedProperties.Add(CellHeightPropertyMetadata);
                }
                else
                {
                    SetCellHeight(matchObject.CellHeight, SetReason.Merge);
                }

                if (Match.SkipProperty(CellSpacingPropertyMetadata))
                {
                    skippedProperties.Add(CellSpacingPropertyMetadata);
                }
                else
                {
                    SetCellSpacing(matchObject.CellSpacing, SetReason.Merge);
                }

                if (Match.SkipProperty(WidthPropertyMetadata))
                {
                    skippedProperties.Add(WidthPropertyMetadata);
                }
                else 
                {
                    SetWidth(matchObject.Width, SetReason.Merge);
                }

                if (Match.SkipProperty(MarginLeftPropertyMetadata))
                {
                    skippedProperties.Add(MarginLeftPropertyMetadata);
                }
                else
                {
                    SetMarginLeft(matchObject.MarginLeft, SetReason.Merge);
                }

                if (Match.SkipProperty(MarginTopPropertyMetadata))
                {
                    skippedProperties.Add(MarginTopPropertyMetadata);
                }
                else 
                {
                    SetMarginTop(matchObject.MarginTop, SetReason.Merge);
                }

                if (Match.SkipProperty(EffectiveWidthPropertyMetadata))
                {
                    skippedProperties.Add(EffectiveWidthPropertyMetadata);
                }
                else
                {
                    SetEffectiveWidth(matchObject.EffectiveWidth, SetReason.Merge);
                }

                if (Match.SkipProperty(EffectiveMarginLeftPropertyMetadata))
                {
                    skippedProperties.Add(EffectiveMarginLeftPropertyMetadata);
                }
                else
                {
                    SetEffectiveMarginLeft(matchObject.EffectiveMarginLeft, SetReason.Merge);
                }
            }

            /// <summary>
            /// Runs the table's own cache fixes before the base refresh, then raises preview
            /// generations for the seven table properties.
            /// </summary>
            protected override void InnerRefreshState(RefreshReason reason, Func<PropertyMetadata, bool> wasSet, Func<string, IImportAdditionalData> additionalDataGetter)
            {
                // Imported or merged tables may have any layout value changed, so the cached
                // layout properties are dropped outright.
                if (reason == RefreshReason.ImportedObject || reason == RefreshReason.MergedObject)
                {
                    InvalidateLayoutCacheProperties();
                }                
                else if (reason == RefreshReason.UndoRedo)
                {
                    // After undo/redo of Width, both this table's cached layout and its siblings'
                    // layout depend on the restored value, so both are invalidated.
                    if (wasSet(WidthPropertyMetadata))
                    {
                        InvalidateLayoutCacheProperties();
                        GridLayout.InvalidateSiblingsLayout();
                    }
                    if (wasSet(MarginLeftPropertyMetadata))
                    {
                        // Undo/redo of MarginLeft restores only the raw margin, so the effective
                        // margin is computed again from the grid layout.
                        EffectiveMarginLeft = GridLayout.ComputeEffectiveMarginLeft();
                    }
                }

                base.InnerRefreshState(reason, wasSet, additionalDataGetter);

                // A change to any of the seven table properties marks this table's preview and the
                // previews of objects that refer to it as needing regeneration.
                if (wasSet(CellHeightPropertyMetadata) || wasSet(CellSpacingPropertyMetadata) || wasSet(WidthPropertyMetadata) || wasSet(MarginLeftPropertyMetadata) ||
                    wasSet(MarginTopPropertyMetadata) || wasSet(EffectiveWidthPropertyMetadata) || wasSet(EffectiveMarginLeftPropertyMetadata))
                {
                    IncreasePreviewGeneration(ContentObjectChangeType.Self);
                    IncreaseReferersPreviewGeneration();
                }
            }

            protected override List<PropertyDescriptors.IPropertyDescriptor> SpecificPropertyCollection
            {
                get
                {
                    // Lazy: the first reader builds the list, and every later reader of any table
                    // instance gets the same list.
                    if (specificProperties == null)
                    {
                        // Holds the seven table properties in declaration order plus a wrapper
                        // exposing the ExtendedProperties child collection.
                        specificProperties = new List<PropertyDescriptors.IPropertyDescriptor> {
                                                                                                    CellHeightPropertyDescriptor,
                                                                                                    CellSpacingPropertyDescriptor,
                                                                                                    WidthPropertyDescriptor,
                                                                                                    MarginLeftPropertyDescriptor,
                                                                                                    MarginTopPropertyDescriptor,
                                                                                                    EffectiveWidthPropertyDescriptor,
                                                                                                    EffectiveMarginLeftPropertyDescriptor,
                                                                                                    new PropertyDescriptors.ChildrenWrapperPropertyDescriptor(BridaNia.Model.Implementation.CollectionIndex.ExtendedProperties, "ExtendedProperties"),
                                                                                               };
                    }
                    return specificProperties;
                }
            }

            protected override List<PropertyDescriptors.IPropertyDescriptor> PropertyCollection
            {
                get
                {
                    // The lock on the type object serializes the first build of the static lists,
                    // so concurrent readers get one combined list.
                    lock (typeof(WebWidgets.AbstractTable))
                    {
                        if (inheritedProperties == null)
                        {
                            inheritedProperties = new List<PropertyDescriptors.IPropertyDescriptor>();
                        }

                        if (propertyCollection == null)
                        {
                            propertyCollection = new List<PropertyDescriptors.IPropertyDescriptor>();
                            // Inherited descriptors come first and specific ones are appended;
                            // CustomizePropertiesOrder may then move entries.
                            propertyCollection.AddRange(inheritedProperties);
                            propertyCollection.AddRange(SpecificPropertyCollection);

                            CustomizePropertiesOrder(propertyCollection);
                        }

                        return propertyCollection;
                    }
                }
            }

            /// <summary>
            /// Created on demand with this table as its source; RowCount, ColumnCount,
            /// GetCellInPosition and TableOperations all go through it.
            /// </summary>
            private TableOperations.LayoutGridView.TableLayoutView LayoutView
            {
                get
                {
                    if (layoutView == null)
                    {
                        layoutView = new TableOperations.LayoutGridView.TableLayoutView(this);
                    }
                    return layoutView;
                }
            }

            public TableOperations.ITableOperations TableOperations
            {
                get
                {
                    if (tableOperations == null)
                    {
                        // Reading LayoutView here builds the view first if needed, so operations
                        // are created against the same cached view.
                        tableOperations = CreateTableOperations(LayoutView);
                    }
                    return tableOperations;
                }
            }

            /// <summary>
            /// Virtual factory: subclasses can return another ITableOperations implementation over
            /// the same layout view.
            /// </summary>
            protected virtual TableOperations.ITableOperations CreateTableOperations(TableOperations.LayoutGridView.TableLayoutView layoutView)
            {
                return new TableOperations.TableOperations(layoutView);
            }

            /// <summary>
            /// Maps the row and column to TableCoordinates, asks the layout view for that grid slot
            /// and returns the widget of the cell that fills it.
            /// </summary>
            public AbstractCell GetCellInPosition(int row, int column)
            {
                return LayoutView.GetCell(new TableOperations.TableCoordinates(row, column)).CellWidget;
            }

            /// <summary>
            /// Only changes to the RowList collection that add, remove or move a row change the
            /// grid, so only those invalidate the layout cache; other collection updates pass
            /// through to the base.
            /// </summary>
            protected override void OnAfterCollectionUpdate(CollectionMetadata collection, UpdateReason reason)
            {
                base.OnAfterCollectionUpdate(collection, reason);
                if (collection.Index == BridaNia.Model.Implementation.CollectionIndex.RowList && (reason == UpdateReason.ChildCreated || reason == UpdateReason.ChildDeleted || reason == UpdateReason.ChildMoved))
                {
                    OnTableLayoutChange();
                }
            }

            IEnumerable<Interfaces.WebWidgetInterfaces.IAbstractRow> Interfaces.WebWidgetInterfaces.IAbstractTable.Rows
            {
                // Exposes AllRows through the interface by casting each row, without copying them
                // into a new list.
                get { return AllRows.Cast<Interfaces.WebWidgetInterfaces.IAbstractRow>(); }
            }

            /// <summary>
            /// Virtual hook: subclasses can react to layout changes, and the base version only
            /// invalidates the cached layout.
            /// </summary>
            public virtual void OnTableLayoutChange()
            {
                InvalidateTableLayoutCache();
            }

            private void InvalidateTableLayoutCache()
            {
                // Registers an undo cache operation that runs this invalidation again on the table
                // it receives, so undo and redo also drop the stale layout.
                Undo.Operations.CreateInvalidateCache(this, Undo.Operations.CacheType.TableLayout, tableWidget => tableWidget.InvalidateTableLayoutCache());
                // Both caches are cleared together, so the next access to TableOperations rebuilds
                // it from a fresh layout view.
                layoutView = null;
                tableOperations = null;
            }

            /// <summary>
            /// Reading this builds the layout view if it is not cached.
            /// </summary>
            public int RowCount { get { return LayoutView.Rows; } }

            public int ColumnCount { get { return LayoutView.Columns; } }

            public virtual bool IsInDualColumnDisplay { get { return false; } }

            /// <summary>
            /// Adds an empty row and then fills it with its initial cells; callers get the row
            /// already populated.
            /// </summary>
            public AbstractRow AddRow()
            {
                var row = AddEmptyRow();
                row.CreateInitialCells();
                return row;
            }

            /// <summary>
            /// After the base refresh, a changed table CellHeight reaches only cells whose own
            /// Height is empty. Cells with an explicit Height are skipped. For example, with three
            /// cells where one has Height set, only the other two get a new preview generation.
            /// </summary>
            internal override void RefreshState(RefreshReason reason, Func<PropertyMetadata, bool> wasSet, Func<string, IImportAdditionalData> additionalDataGetter)
            {
                base.RefreshState(reason, wasSet, additionalDataGetter);

                if (wasSet(CellHeightPropertyMetadata))
                {
                    foreach (var cell in AllRows.SelectMany(row => row.AllCells).Where(cell => StringUtils.IsEmpty(cell.Height)))
                    {
                        cell.IncreasePreviewGeneration(ContentObjectChangeType.Self);
                    }
                }
            }

            public IEnumerable<string> GetBasicExtendedPropertiesPredefinedValues()
            {
                // Returns the common widget suggestions followed by the table-kind ones. When the
                // kind has no entry, the empty array is used, so only the common suggestions come
                // back.
                return PropertyDescriptors.PropertyDescriptor.WidgetCommonExtendedPropertiesSuggestions.Concat(PropertyDescriptors.PropertyDescriptor.WidgetExtendedPropertiesSuggestionsByKind.GetValueOrDefault(AbstractTableKind<Table.Kind>.Instance, EmptyArray<string>.Instance));
            }

            PluginAPI.Model.UI.IBuiltinWidgetKind PluginAPI.Model.UI.IBuiltinWidget.Kind
            {
                // The plugin API's built-in kind is the table's AbstractTableKind.
                get { return AbstractTableKind; }
            }
        }

        public abstract partial class AbstractTableRecordsCell : AbstractCellWithColumnSpan, BridaNia.Model.UI.IWidget, BridaNia.Model.UI.IWidgetSignature, Interfaces.WebWidgetInterfaces.IAbstractTableRecordsCell
        {
            /// <summary>
            /// Reads the raw _width field, bypassing SetWidth, so the undo change operation can
            /// capture the old value.
            /// </summary>
            private static readonly Func<AbstractTableRecordsCell, string> _widthGetter;
            /// <summary>
            /// Writes the raw _width field directly, so undo can restore a value without
            /// normalization, notifications or a new undo entry.
            /// </summary>
            private static readonly Action<AbstractTableRecordsCell, string> _widthSetter;
            /// <summary>
            /// Width metadata, used to decide what to serialize, save, skip in merges and refresh.
            /// </summary>
            public static readonly PropertyMetadata WidthPropertyMetadata;
            /// <summary>
            /// Descriptor exposing Width in the property grid; its accessors go through the public
            /// Width property and so through SetWidth.
            /// </summary>
            public static readonly PropertyDescriptors.NonGridSizePropertyDescriptor<AbstractTableRecordsCell> WidthPropertyDescriptor;
            /// <summary>
            /// Per-instance cache of the base properties plus Width, built on the first read of
            /// Properties.
            /// </summary>
            private IEnumerable<PropertyDescriptors.PropertyDescriptor> properties;
            private static List<PropertyDescriptors.IPropertyDescriptor> specificProperties;
            private static List<PropertyDescriptors.IPropertyDescriptor> inheritedProperties;
            private static List<PropertyDescriptors.IPropertyDescriptor> propertyCollection;
            BridaNia.Model.ISequence<BridaNia.Model.IMetadata> BridaNia.Model.UI.IWidget.Metadata
            {
                // Wraps the Metadata collection in a sequence whose source is read through the
                // delegate, with no cast applied to each element.
                get { return new API.SequenceOfModelObjects<BridaNia.Model.IMetadata, AbstractMetadata>(() => Metadata, c => c); }
            }

            T BridaNia.Model.UI.IWidget.CreateMetadata<T>(string name, string managedBy)
            {
                // Creates the metadata object through the model factory with this cell as its
                // owner.
                return API.ModelFactory.Create<T>(this, null, name, managedBy);
            }

            IEnumerable<BridaNia.Model.ITextResource> BridaNia.Model.UI.IWidgetSignature.TextResources
            {
                // A missing TextResources object gives an empty sequence rather than null.
                get { return TextResources?.Resources ?? Enumerable.Empty<BridaNia.Model.ITextResource>(); }
            }


            void BridaNia.Model.UI.IWidgetSignature.CreateOrUpdateTranslation(BridaNia.Model.Enumerations.Culture culture, string id, string value)
            {
                // Converts the API culture enum to a CultureInfo before using the cell's own
                // translation method.
                CreateOrUpdateTranslation(culture.ToCultureInfo(), id, value);
            }

            void BridaNia.Model.UI.IWidgetSignature.SetTranslationBehavior(string id, BridaNia.Model.Enumerations.TranslationBehavior behavior)
            {
                CreateOrUpdateTranslationBehavior(id, behavior);
            }

            public abstract AbstractTableRecordsCellKind AbstractTableRecordsCellKind { get; }

            /// <summary>
            /// Sealed so that every records cell reports the records-cell kind as its column-span
            /// cell kind.
            /// </summary>
            sealed public override AbstractCellWithColumnSpanKind AbstractCellWithColumnSpanKind
            {
                get { return AbstractTableRecordsCellKind; }
            }

            #region Width

            /// <summary>
            /// Normalizes the value, then changes state only when it differs from the current
            /// width, so setting the same value adds no undo entry and sends no notification.
            /// </summary>
            private void SetWidth(string value, SetReason reason) 
            {
                // After normalization, values that differ only by an empty form or embedded
                // newlines compare equal to the stored width.
                value = value.FixEmptyStringAndRemoveNewLines();
                
                if (_width != value)
                {
                    EnterWriteLock();
                    try
                    {
                        // The undo change is recorded before the assignment, so the getter
                        // captures the old value for undo to restore.
                        Operations.CreateChangeField(this, _widthGetter, _widthSetter, WidthPropertyDescriptor.PropertyCSharpType);
                        _width = value;
                        // Notifies listeners while the write lock is still held, after the new
                        // value is stored.
                        OnPropertyUpdate(WidthPropertyMetadata);
                    }
                    finally
                    {
                        ExitWriteLock();
                    }
                }
            }

            public string Width
            {
                get { return _width; }
                // Assignments through the property are tagged PropertyChanged, unlike merges,
                // which use SetReason.Merge.
                set { SetWidth(value, SetReason.PropertyChanged); }
            }

            #endregion

            public override IEnumerable<PropertyDescriptors.PropertyDescriptor> Properties
            {
                get
                {
                    if (properties == null)
                    {
                        // Width is appended after the base properties; ToArray stores the result
                        // so the concatenation is done only once per instance.
                        properties = base.Properties.Concat(new[] { WidthPropertyDescriptor }).ToArray();
                    }
                    return properties;
                }
            }

            public override PropertyDescriptors.PropertyDescriptor GetPropertyByName(string name)
            {
                // Width is matched first, by descriptor name, and any other name goes to the base
                // lookup.
                if (name == WidthPropertyDescriptor.Name)
                    return WidthPropertyDescriptor;

                return base.GetPropertyByName(name);
            }

            protected override void ValidateProperties(Action<Verify.VerifyMessage> addMessage)
            {
                base.ValidateProperties(addMessage);

                // Width validation runs after the inherited checks and reports through the same
                // message callback.
                WidthPropertyDescriptor.ValidateValue(this, addMessage);
            }

            /// <summary>
            /// Initializes the field accessors, metadata and descriptor once per type, before any
            /// instance or static member is used.
            /// </summary>
            static AbstractTableRecordsCell()
            {
                _widthGetter = obj => obj._width;
                _widthSetter = (obj, val) => obj._width = val;
                // The metadata is named Width and has an empty-string default.
                WidthPropertyMetadata = new PropertyMetadata("Width", "Width", false, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, false, null);
                // The descriptor treats Width as a Size-type property; its getter and setter go
                // through the Width property, so edits from the grid are normalized and recorded
                // for undo.
                WidthPropertyDescriptor = new PropertyDescriptors.NonGridSizePropertyDescriptor<WebWidgets.AbstractTableRecordsCell>(
                    new PropertyDescriptors.PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.Size, "Width", "Width", (string)null, (string)null, false, false, false, true, true, true, false, obj => null, null),
                    o => WidthPropertyMetadata,
                    obj => obj.Width,
                    (obj, val) => obj.Width = val);
            }

            protected AbstractTableRecordsCell(AbstractObject parent, string name)
                : base(parent, name)
            {
                EnterWriteLock();
                try
                {
                }
                finally
                {
                    ExitWriteLock();
                }
            }

            protected AbstractTableRecordsCell(ObjectKey key)
                : base(key)
            {
            }


            protected internal AbstractTableRecordsCell(AbstractObject parent, ObjectKey key, string name) : base(parent, key, name) 
            {
                EnterWriteLock();
                try
                {
                }
                finally
                {
                    ExitWriteLock();
                }
            }

            /// <summary>
            /// Restores the width right after the base state, in the same position where Serialize
            /// writes it.
            /// </summary>
            protected AbstractTableRecordsCell(IUndoDeserializer reader) : base(reader)
            {
                reader.Read(out _width);
            }

            public override void Serialize(IBinarySerializer writer)
            {
                base.Serialize(writer);

                // The width is written only when the serializer asks for this property.
                if (writer.ShouldSerialize(WidthPropertyMetadata))
                {
                    writer.Write(_width);
                }
            }

            public override void LoadPropertyAttributes(IObjectAttributeReader loader)
            {
                base.LoadPropertyAttributes(loader);

                // Loads the width straight into the field, so loading creates no undo entry and
                // raises no property update.
                _width = loader.GetString(WidthPropertyMetadata);
            }

            public override void SavePropertyAttributes(IXmlSerializer saver)
            {
                base.SavePropertyAttributes(saver);

                // The attribute is written only when the saver reports that Width should be saved
                // for this object.
                if (saver.ShouldSave(this, WidthPropertyMetadata))
                {
                    saver.AddAttribute(WidthPropertyMetadata, _width);
                }
            }

            /// <summary>
            /// Because merges write through the normal paths, this replays the Width update event
            /// after a merge that set it.
            /// </summary>
            protected override void CallEventsForMergedProperties(Func<PropertyMetadata, bool> wasSet)
            {
                base.CallEventsForMergedProperties(wasSet);

                if (wasSet(WidthPropertyMetadata))
                {
                    OnPropertyUpdate(WidthPropertyMetadata);
                }
            }

            #region Merge Methods

            /// <summary>
            /// Copies Width from the matched foreign cell unless the match skips it; skipped Width
            /// is recorded so callers know it kept the local value.
            /// </summary>
            internal override void MergeRegularProperties(HashSet<PropertyMetadata> skippedProperties)
            {
                base.MergeRegularProperties(skippedProperties);

                // The cast requires the matched foreign object to be a records cell too.
                var matchObject = ((WebWidgets.AbstractTableRecordsCell)Match.ForeignObject);

                if (Match.SkipProperty(WidthPropertyMetadata))
                {
                    skippedProperties.Add(WidthPropertyMetadata);
                }
                else
                {
                    SetWidth(matchObject.Width, SetReason.Merge);
                }
            }

            protected override void InnerRefreshState(RefreshReason reason, Func<PropertyMetadata, bool> wasSet, Func<string, IImportAdditionalData> additionalDataGetter)
            {
                base.InnerRefreshState(reason, wasSet, additionalDataGetter);

                // A changed Width changes how this cell and any referring objects render, so both
                // get new preview generations.
                if (wasSet(WidthPropertyMetadata))
                {
                    IncreasePreviewGeneration(ContentObjectChangeType.Self);
                    IncreaseReferersPreviewGeneration();
                }
            }

            #endregion

            protected override List<PropertyDescriptors.IPropertyDescriptor> SpecificPropertyCollection
            {
                get
                {
                    if (specificProperties == null)
                    {
                        // Static and shared by all records cells: the only property this type adds
                        // is Width.
                        specificProperties = new List<PropertyDescriptors.IPropertyDescriptor> { WidthPropertyDescriptor };
                    }
                    return specificProperties;
                }
            }

            protected override List<PropertyDescriptors.IPropertyDescriptor> PropertyCollection
            {
                get
                {
                    // The type lock serializes the one-time build of the shared static lists.
                    lock (typeof(WebWidgets.AbstractTableRecordsCell))
                    {
                        if (inheritedProperties == null)
                        {
                            // Inherited descriptors listed in order: Name, Height,
                            // VerticalAlignment, Style and ColumnSpan.
                            inheritedProperties = new List<PropertyDescriptors.IPropertyDescriptor> {
                            NamePropertyDescriptor,
                            HeightPropertyDescriptor,
                            VerticalAlignmentPropertyDescriptor,
                            StylePropertyDescriptor,
                            ColumnSpanPropertyDescriptor };
                        }

                        if (propertyCollection == null)
                        {
                            propertyCollection = new List<PropertyDescriptors.IPropertyDescriptor>();
                            propertyCollection.AddRange(inheritedProperties);
                            // Width is appended last, and CustomizePropertiesOrder then moves it.
                            propertyCollection.AddRange(SpecificPropertyCollection);

                            CustomizePropertiesOrder(propertyCollection);
                        }

                        return propertyCollection;
                    }
                }
            }

            /// <summary>
            /// The width comes from this cell's own Width property.
            /// </summary>
            public override string GetWidth()
            {
                return Width;
            }

            /// <summary>
            /// Runs the base ordering first, then places Width. For example, Name, Height,
            /// VerticalAlignment, Style, ColumnSpan, Width becomes Name, Width, Height,
            /// VerticalAlignment, Style, ColumnSpan if the base ordering leaves Height second.
            /// </summary>
            protected override void CustomizePropertiesOrder(List<PropertyDescriptors.IPropertyDescriptor> properties)
            {
                base.CustomizePropertiesOrder(properties);

                // Show Width right before Height
                properties.MoveBefore(WidthPropertyDescriptor, HeightPropertyDescriptor);

            }
        }

        public abstract partial class AbstractTableRecordsRow : AbstractRow, BridaNia.Model.UI.IWidget, BridaNia.Model.UI.IWidgetSignature, Interfaces.WebWidgetInterfaces.IAbstractTableRecordsRow
        {
            /// <summary>
            /// Same sequence wrapper over Metadata as on the records cell.
            /// </summary>
            BridaNia.Model.ISequence<BridaNia.Model.IMetadata> BridaNia.Model.UI.IWidget.Metadata
            {
                get { return new API.SequenceOfModelObjects<BridaNia.Model.IMetadata, AbstractMetadata>(() => Metadata, c => c); }
            }

            T BridaNia.Model.UI.IWidget.CreateMetadata<T>(string name, string managedBy)
            {
                // Creates metadata through the model factory with this row as owner.
                return API.ModelFactory.Create<T>(this, null, name, managedBy);
            }

            IEnumerable<BridaNia.Model.ITextResource> BridaNia.Model.UI.IWidgetSignature.TextResources
            {
                // A null TextResources gives an empty sequence.
                get { return TextResources?.Resources ?? Enumerable.Empty<BridaNia.Model.ITextResource>(); }
            }


            void BridaNia.Model.UI.IWidgetSignature.CreateOrUpdateTranslation(BridaNia.Model.Enumerations.Culture culture, string id, string value)
            {
                // Converts the culture enum to a CultureInfo before delegating.
                CreateOrUpdateTranslation(culture.ToCultureInfo(), id, value);
            }

            void BridaNia.Model.UI.IWidgetSignature.SetTranslationBehavior(string id, BridaNia.Model.Enumerations.TranslationBehavior behavior)
            {
                CreateOrUpdateTranslationBehavior(id, behavior);
            }

            public abstract AbstractTableRecordsRowKind AbstractTableRecordsRowKind { get; }

            /// <summary>
            /// Sealed so every records row reports its records-row kind as its row kind.
            /// </summary>
            sealed override public AbstractRowKind AbstractRowKind
            {
                get { return AbstractTableRecordsRowKind; }
            }

            static AbstractTableRecordsRow()
            {

            }

            protected AbstractTableRecordsRow(AbstractObject parent)
                : base(parent)
            {
                EnterWriteLock();
                try
                {
                }
                finally
                {
                    ExitWriteLock();
                }
            }

            protected AbstractTableRecordsRow(ObjectKey key)
                : base(key)
            {
            }


            protected internal AbstractTableRecordsRow(AbstractObject parent, ObjectKey key) : base(parent, key)
            {
                EnterWriteLock();
                try
                {
                }
                finally
                {
                    ExitWriteLock();
                }
            }

            protected AbstractTableRecordsRow(IUndoDeserializer reader) : base(reader)
            {
            }

            #region Layout Methods & Validate

            /// <summary>
            /// The parent table is cast to AbstractTable, which throws if the parent is another
            /// type. A drop is allowed only when the table's layout has zero columns; any column
            /// makes it false.
            /// </summary>
            public override bool CanDropInside()
            {
                // If there are no columns on the row, then it is empty
                return ((AbstractTable)GetParentTable()).ColumnCount == 0;
            }

            #endregion
        }
    }
}
