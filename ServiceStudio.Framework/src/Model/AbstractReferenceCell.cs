/*
 * Models grid-cell widgets in three layers. AbstractReferenceCell supplies the vertical-alignment
 * and padding CSS, merge and refresh handling for Height, VerticalAlignment and Style, cached
 * property descriptor lists, a lazily built grid layout helper and plugin access to child widgets.
 * AbstractReferenceCellWithColumnSpan adds a nullable ColumnSpan, and
 * AbstractReferenceCellWithColumnAndRowSpan adds a nullable RowSpan on top of it. Each override in
 * the shown code calls its base first, so merging, refreshing, binary serialization and XML
 * load/save run from the base cell outward to the row-span layer. An unset span counts as 1
 * wherever an integer span is needed.
 */
using BridaNia.Model.UI;
using ServiceStudio.CopyPaste;
using ServiceStudio.Merge;
using ServiceStudio.Model.HtmlModel;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Interfaces.WebWidgetInterfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.UIProviders;
using ServiceStudio.WeakReferences;
using BridaNia.ObjectKeys;
using System;
using System.Collections.Generic;
using System.Linq;
using PluginAPI = ServiceStudio.PluginAPI;
using static BridaNia.Model.Enumerations.CultureExtensions;

namespace ServiceStudio.Model
{
    public static partial class WebWidgets
    {
        public abstract partial class AbstractReferenceCell : AbstractReferenceServerWebWidget, BridaNia.Model.UI.Web.Widgets.IWebWidgetSignature, IAbstractCell
        {
            /// <summary>
            /// Cached layout helper for this cell. GridLayout builds it on first read, and
            /// InvalidateGridLayout clears it so the next read builds a fresh one.
            /// </summary>
            private AbstractGridLayoutHelper gridLayout;
            /// <summary>
            /// Static, so one list is shared by every instance of every subclass. It is built once
            /// by SpecificPropertyCollection and then reused.
            /// </summary>
            private static List<IPropertyDescriptor> specificProperties;
            /// <summary>
            /// Created empty inside PropertyCollection and copied into propertyCollection ahead of
            /// the specific descriptors, before the order is customized.
            /// </summary>
            private static List<IPropertyDescriptor> inheritedProperties;
            /// <summary>
            /// Combined descriptor list, built once under the type lock in PropertyCollection and
            /// then returned to every caller.
            /// </summary>
            private static List<IPropertyDescriptor> propertyCollection;
            public virtual void GetCssPropertiesFromWidgetProperties(CssPropertyDictionary dictionary)
            {
                // The alignment value is turned into its CSS form and parsed into the caller's
                // dictionary. ExtraGetCssPropertiesFromWidgetProperties then adds to that same
                // dictionary, so its entries are written after the alignment entries.
                CssParser.ParseVerticalAlign(VerticalAlignment.ToCssProperty(), dictionary);
                ExtraGetCssPropertiesFromWidgetProperties(dictionary);
            }

            private void ExtraGetInheritedCssPropertiesFromWidgetProperties(CssPropertyDictionary dictionary)
            {
                // Padding is taken from GetCellPadding, not from a field of this class, and is
                // parsed into the dictionary that the caller passed in.
                CssParser.ParsePadding(this.GetCellPadding().ToCssProperty(), dictionary);
            }

            /// <summary>
            /// At this level the inherited CSS holds only the cell padding. It is virtual so that
            /// subclasses can add to or replace it.
            /// </summary>
            public virtual void GetInheritedCssPropertiesFromWidgetProperties(CssPropertyDictionary dictionary)
            {
                ExtraGetInheritedCssPropertiesFromWidgetProperties(dictionary);
            }

            protected override void InnerOnAfterCollectionUpdate(CollectionMetadata collection, UpdateReason reason)
            {
                base.InnerOnAfterCollectionUpdate(collection, reason);

                // Only a change to the child-widgets collection fires OnWidgetCollectionUpdated.
                // Updates to any other collection are left to the base handling.
                if (collection == ChildWidgetsCollectionMetadata)
                {
                    this.OnWidgetCollectionUpdated(reason);
                }
            }

            /// <summary>
            /// Runs after a merge. For each of Height, VerticalAlignment and Style that the merge
            /// set, a property update is raised, after the base class has raised its own.
            /// </summary>
            protected override void CallEventsForMergedProperties(Func<PropertyMetadata, bool> wasSet)
            {
                base.CallEventsForMergedProperties(wasSet);

                if (wasSet(HeightPropertyMetadata))
                {
                    this.OnPropertyUpdate(HeightPropertyMetadata);
                }
                if (wasSet(VerticalAlignmentPropertyMetadata))
                {
                    this.OnPropertyUpdate(VerticalAlignmentPropertyMetadata);
                }
                if (wasSet(StylePropertyMetadata))
                {
                    this.OnPropertyUpdate(StylePropertyMetadata);
                }
            }

            internal override void MergeRegularProperties(HashSet<PropertyMetadata> skippedProperties)
            {
                base.MergeRegularProperties(skippedProperties);

                // The matched foreign object is cast to this class. If the match pairs this cell
                // with an object of another type, the cast throws InvalidCastException before any
                // property is copied.
                var foreignObject = (AbstractReferenceCell)Match.ForeignObject;
                // For each property, one of two things happens. Either the match says to skip it
                // and its metadata goes into skippedProperties so the caller knows it was not
                // copied, or the foreign value is applied with SetReason.Merge.
                if (Match.SkipProperty(HeightPropertyMetadata))
                {
                    skippedProperties.Add(HeightPropertyMetadata);
                }
                else
                {
                    SetHeight(foreignObject.Height, SetReason.Merge);
                }
                if (Match.SkipProperty(VerticalAlignmentPropertyMetadata))
                {
                    skippedProperties.Add(VerticalAlignmentPropertyMetadata);
                }
                else
                {
                    SetVerticalAlignment(foreignObject.VerticalAlignment, SetReason.Merge);
                }
                if (Match.SkipProperty(StylePropertyMetadata))
                {
                    skippedProperties.Add(StylePropertyMetadata);
                }
                else
                {
                    SetStyle(foreignObject.Style, SetReason.Merge);
                }
            }

            protected override void InnerRefreshState(RefreshReason reason, Func<PropertyMetadata, bool> wasSet, Func<string, Import.IImportAdditionalData> additionalDataGetter)
            {
                base.InnerRefreshState(reason, wasSet, additionalDataGetter);

                // A single preview-generation bump covers the case where several of these
                // properties were set at once. Referring objects are bumped as well, so their
                // previews are also marked as changed.
                if (wasSet(HeightPropertyMetadata) || wasSet(VerticalAlignmentPropertyMetadata) || wasSet(StylePropertyMetadata))
                {
                    this.IncreasePreviewGeneration(ContentObjectChangeType.Self);
                    this.IncreaseReferersPreviewGeneration();
                }
            }
            protected override List<IPropertyDescriptor> SpecificPropertyCollection
            {
                get
                {
                    // Built lazily without the lock that PropertyCollection uses. The two
                    // ChildrenWrapperPropertyDescriptor entries wrap the child-widget and
                    // extended-property collections under those names.
                    if (specificProperties == null)
                    {
                        specificProperties = new List<IPropertyDescriptor>()
                        {
                            new ChildrenWrapperPropertyDescriptor(BridaNia.Model.Implementation.CollectionIndex.ChildWidgets, "ChildWidgets"),
                            new ChildrenWrapperPropertyDescriptor(BridaNia.Model.Implementation.CollectionIndex.ExtendedProperties, "ExtendedProperties"),
                        };
                    }
                    return specificProperties;
                }
            }

            protected override List<IPropertyDescriptor> PropertyCollection
            {
                get
                {
                    // The lock is taken on the type object, so every instance of every subclass
                    // serializes on the same lock while the shared list is built.
                    lock (typeof(AbstractReferenceCell))
                    {
                        if (inheritedProperties == null)
                        {
                            inheritedProperties = new List<IPropertyDescriptor>();
                        }
                        if (propertyCollection == null)
                        {
                            propertyCollection = new List<IPropertyDescriptor>();
                            propertyCollection.AddRange(inheritedProperties);

                            // Specific descriptors come after the inherited ones.
                            // CustomizePropertiesOrder then gets the list once, and because the
                            // result is cached, its order holds for the rest of the process.
                            propertyCollection.AddRange(SpecificPropertyCollection);
                            CustomizePropertiesOrder(propertyCollection);
                        }

                        return propertyCollection;
                    }
                }
            }

            /// <summary>
            /// Default integer span for cells that have no span property.
            /// AbstractReferenceCellWithColumnSpan overrides this to read ColumnSpan.
            /// </summary>
            public virtual int ColumnSpanIntValue => 1;

            /// <summary>
            /// Default integer row span. AbstractReferenceCellWithColumnAndRowSpan overrides this
            /// to read RowSpan.
            /// </summary>
            public virtual int RowSpanIntValue => 1;

            public AbstractGridLayoutHelper GridLayout
            {
                get
                {
                    if (gridLayout == null)
                    {
                        // The helper is created for this cell and kept until InvalidateGridLayout
                        // clears the field.
                        gridLayout = AbstractGridLayoutHelper.CreateInstance(this);
                    }
                    return gridLayout;
                }
            }

            public void InvalidateGridLayout()
            {
                gridLayout = null;
            }

            /// <summary>
            /// Explicit implementations for the plugin interface. The non-generic CreateWidget is
            /// forwarded to this cell's CreateWidget, and the generic one asks
            /// WidgetFactory.Instance for a built-in widget with this cell as parent.
            /// </summary>
            PluginAPI.Model.UI.ICustomWidget PluginAPI.Model.UI.IObjectWithWidgets.CreateWidget(PluginAPI.Descriptors.CustomObjectDescriptor customObjectDescriptor) =>
                this.CreateWidget(customObjectDescriptor);

            WidgetType PluginAPI.Model.UI.IObjectWithWidgets.CreateWidget<WidgetType>() =>
                WidgetFactory.Instance.CreateBuiltinWidget<WidgetType>(this);

            PluginAPI.Model.UI.IWidget PluginAPI.Model.UI.IObjectWithWidgets.GetChildAtIndex(int index)
            {
                // An index out of range returns null and does not throw. With three children, for
                // example, index 3 or -1 gives null and index 2 gives the last child.
                if (index < 0 || index >= ChildWidgets.Count)
                {
                    return null;
                }

                return ChildWidgets[index];
            }

        }

        public abstract partial class AbstractReferenceCellWithColumnAndRowSpan : AbstractReferenceCellWithColumnSpan, BridaNia.Model.UI.Web.Widgets.IWebWidgetSignature, IAbstractCellWithColumnAndRowSpan
        {
            /// <summary>
            /// Backing value for RowSpan. Null means no row span was set, and RowSpanIntValue then
            /// reports 1.
            /// </summary>
            private int? _rowSpan;
            /// <summary>
            /// Field-level delegates handed to CreateChangeField. They read and write _rowSpan
            /// directly and do not go through SetRowSpan.
            /// </summary>
            private static readonly Func<AbstractReferenceCellWithColumnAndRowSpan, int?> _rowSpanGetter;
            private static readonly Action<AbstractReferenceCellWithColumnAndRowSpan, int?> _rowSpanSetter;
            /// <summary>
            /// Metadata used to key update events, serialization checks, merge skipping and refresh
            /// checks for the row span.
            /// </summary>
            public static readonly PropertyMetadata RowSpanPropertyMetadata;
            /// <summary>
            /// Descriptor whose getter and setter go through the public RowSpan property, so a
            /// write through the descriptor goes through SetRowSpan.
            /// </summary>
            public static readonly NullableIntegerPropertyDescriptor<AbstractReferenceCellWithColumnAndRowSpan> RowSpanPropertyDescriptor;
            /// <summary>
            /// Per-instance cache of the base properties plus the row-span descriptor, filled on
            /// first read of Properties.
            /// </summary>
            private IEnumerable<PropertyDescriptor> properties;
            /// <summary>
            /// When TextResources is null, an empty sequence is returned, so callers never get
            /// null.
            /// </summary>
            IEnumerable<BridaNia.Model.ITextResource> BridaNia.Model.UI.IWidgetSignature.TextResources => TextResources?.Resources ?? Enumerable.Empty<BridaNia.Model.ITextResource>();

            /// <summary>
            /// The culture enumeration value is converted to a CultureInfo before the translation
            /// is stored.
            /// </summary>
            void BridaNia.Model.UI.IWidgetSignature.CreateOrUpdateTranslation(BridaNia.Model.Enumerations.Culture culture, string id, string value) =>
                CreateOrUpdateTranslation(culture.ToCultureInfo(), id, value);

            void BridaNia.Model.UI.IWidgetSignature.SetTranslationBehavior(string id, BridaNia.Model.Enumerations.TranslationBehavior behavior) =>
                CreateOrUpdateTranslationBehavior(id, behavior);

            public abstract AbstractReferenceCellWithColumnAndRowSpanKind AbstractReferenceCellWithColumnAndRowSpanKind { get; }

            /// <summary>
            /// Sealed, so subclasses supply only the row-span kind, and the column-span kind is
            /// derived from it.
            /// </summary>
            public sealed override AbstractReferenceCellWithColumnSpanKind AbstractReferenceCellWithColumnSpanKind => AbstractReferenceCellWithColumnAndRowSpanKind;

            // RowSpan
            private void SetRowSpan(int? value, SetReason reason)
            {
                // Nullable comparison, so null equals null and null differs from 1. An unchanged
                // value takes no lock, records no change and raises no update.
                if (_rowSpan != value)
                {
                    EnterWriteLock();
                    try
                    {
                        // The change is recorded before the assignment so that the old value is
                        // captured. The update is raised after the assignment so that handlers see
                        // the new value.
                        this.CreateChangeField(_rowSpanGetter, _rowSpanSetter, RowSpanPropertyDescriptor.PropertyCSharpType);
                        _rowSpan = value;
                        OnPropertyUpdate(RowSpanPropertyMetadata);
                    }
                    finally
                    {
                        // The lock is released even if recording the change or a handler throws.
                        ExitWriteLock();
                    }
                }
            }

            public int? RowSpan
            {
                get => _rowSpan;
                // Assignments through the public property use SetReason.PropertyChanged. Merges
                // call SetRowSpan directly with SetReason.Merge.
                set => SetRowSpan(value, SetReason.PropertyChanged);
            }

            public override IEnumerable<PropertyDescriptors.PropertyDescriptor> Properties
            {
                get
                {
                    if (properties == null)
                    {
                        // The row-span descriptor is appended after everything from the base
                        // chain, and ToArray fixes the result so the concatenation is not
                        // evaluated again.
                        properties = base.Properties.Concat(new PropertyDescriptors.PropertyDescriptor[] {
                            RowSpanPropertyDescriptor,
                        }).ToArray();
                    }
                    return properties;
                }
            }

            public override PropertyDescriptors.PropertyDescriptor GetPropertyByName(string name)
            {
                // Checked before the base lookup, so the row-span name resolves here without
                // walking the base chain.
                if (name == RowSpanPropertyDescriptor.Name)
                {
                    return RowSpanPropertyDescriptor;
                }

                return base.GetPropertyByName(name);
            }

            static AbstractReferenceCellWithColumnAndRowSpan()
            {
                // These lambdas reach the private field, which is why they must be built inside
                // the class.
                _rowSpanGetter = (obj) => obj._rowSpan;
                _rowSpanSetter = (obj, val) => obj._rowSpan = val;

                RowSpanPropertyMetadata = new PropertyMetadata("RowSpan", "RowSpan", false, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, false, null);

                // These lambdas go through the property and its setter logic. They back the
                // descriptor, not the change record.
                Func<AbstractReferenceCellWithColumnAndRowSpan, int?> rowSpanGetter = (obj) => obj.RowSpan;
                Action<AbstractReferenceCellWithColumnAndRowSpan, int?> rowSpanSetter = (obj, val) => obj.RowSpan = val;
                RowSpanPropertyDescriptor = new NullableIntegerPropertyDescriptor<AbstractReferenceCellWithColumnAndRowSpan>(
                    new PropertyDescriptorInfo
                    (
                        BridaNia.MetaModel.Enumerations.PropertyType.AvailableAtRuntime,
                        RowSpanPropertyMetadata.Name,
                        "Row Span",
                        null,
                        null,
                        false, false, false, true, false, true, false,
                        obj => null,
                        null
                    ),
                o => RowSpanPropertyMetadata,
                rowSpanGetter,
                rowSpanSetter);
            }

            protected AbstractReferenceCellWithColumnAndRowSpan(AbstractObject parent) : base(parent)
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

            protected AbstractReferenceCellWithColumnAndRowSpan(ObjectKey key) : base(key)
            {
            }

            protected internal AbstractReferenceCellWithColumnAndRowSpan(AbstractObject parent, ObjectKey key) : base(parent, key)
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

            protected AbstractReferenceCellWithColumnAndRowSpan(IUndoDeserializer reader) : base(reader)
            {
                // Read after the base constructor has consumed its own data, which matches
                // Serialize writing the base data before _rowSpan.
                reader.Read(out _rowSpan);
            }

            public override void Serialize(IBinarySerializer writer)
            {
                base.Serialize(writer);
                // The row span is written only when the writer asks for this property.
                if (writer.ShouldSerialize(RowSpanPropertyMetadata))
                {
                    writer.Write(_rowSpan);
                }
            }

            public override void LoadPropertyAttributes(IObjectAttributeReader loader)
            {
                base.LoadPropertyAttributes(loader);
                // Overwrites the field directly, so loading raises no update and records no
                // change.
                _rowSpan = loader.GetNullableInteger(RowSpanPropertyMetadata);
            }

            public override void SavePropertyAttributes(IXmlSerializer saver)
            {
                base.SavePropertyAttributes(saver);
                // The attribute is added only when the saver decides this property should be saved
                // for this object.
                if (saver.ShouldSave(this, RowSpanPropertyMetadata))
                {
                    saver.AddAttribute(RowSpanPropertyMetadata, _rowSpan);
                }
            }

            protected override void CallEventsForMergedProperties(Func<PropertyMetadata, bool> wasSet)
            {
                base.CallEventsForMergedProperties(wasSet);

                // Raises the row-span update only when the merge actually set it, after the
                // column-span and base cell updates.
                if (wasSet(RowSpanPropertyMetadata))
                {
                    this.OnPropertyUpdate(RowSpanPropertyMetadata);
                }
            }

            internal override void MergeRegularProperties(HashSet<PropertyMetadata> skippedProperties)
            {
                base.MergeRegularProperties(skippedProperties);

                // Same cast as in the base merge. The foreign object must also be a row-span cell.
                var foreignObject = (AbstractReferenceCellWithColumnAndRowSpan)Match.ForeignObject;

                // A skipped property is only recorded here, and the current row span is kept.
                if (Match.SkipProperty(RowSpanPropertyMetadata))
                {
                    skippedProperties.Add(RowSpanPropertyMetadata);
                }
                else
                {
                    SetRowSpan(foreignObject.RowSpan, SetReason.Merge);
                }
            }

            protected override void InnerRefreshState(RefreshReason reason, Func<PropertyMetadata, bool> wasSet, Func<string, Import.IImportAdditionalData> additionalDataGetter)
            {
                base.InnerRefreshState(reason, wasSet, additionalDataGetter);

                // A row-span change marks this cell's preview and its referers' previews as
                // changed, as the other cell properties do in the base class.
                if (wasSet(RowSpanPropertyMetadata))
                {
                    this.IncreasePreviewGeneration(ContentObjectChangeType.Self);
                    this.IncreaseReferersPreviewGeneration();
                }
            }

            /// <summary>
            /// Null maps to 1, and any stored value is returned unchanged. For example, RowSpan 3
            /// gives 3, and RowSpan 0 gives 0, not 1.
            /// </summary>
            public override int RowSpanIntValue => RowSpan.HasValue ? RowSpan.Value : 1;
        }

        public abstract partial class AbstractReferenceCellWithColumnSpan : AbstractReferenceCell, BridaNia.Model.UI.Web.Widgets.IWebWidgetSignature, IAbstractCellWithColumnSpan
        {
            /// <summary>
            /// Backing value for ColumnSpan. Null means unset, and ColumnSpanIntValue then reports
            /// 1.
            /// </summary>
            private int? _columnSpan;
            /// <summary>
            /// Direct field access for CreateChangeField, bypassing SetColumnSpan.
            /// </summary>
            private static readonly Func<AbstractReferenceCellWithColumnSpan, int?> _columnSpanGetter;
            private static readonly Action<AbstractReferenceCellWithColumnSpan, int?> _columnSpanSetter;
            public static readonly PropertyMetadata ColumnSpanPropertyMetadata;
            /// <summary>
            /// Descriptor wired to the public ColumnSpan property, so a write through it goes
            /// through SetColumnSpan.
            /// </summary>
            public static readonly NullableIntegerPropertyDescriptor<AbstractReferenceCellWithColumnSpan> ColumnSpanPropertyDescriptor;
            /// <summary>
            /// Per-instance cache of the base properties plus the column-span descriptor.
            /// </summary>
            private IEnumerable<PropertyDescriptor> properties;
            IEnumerable<BridaNia.Model.ITextResource> BridaNia.Model.UI.IWidgetSignature.TextResources => TextResources?.Resources ?? Enumerable.Empty<BridaNia.Model.ITextResource>();

            void BridaNia.Model.UI.IWidgetSignature.CreateOrUpdateTranslation(BridaNia.Model.Enumerations.Culture culture, string id, string value) =>
                CreateOrUpdateTranslation(culture.ToCultureInfo(), id, value);

            void BridaNia.Model.UI.IWidgetSignature.SetTranslationBehavior(string id, BridaNia.Model.Enumerations.TranslationBehavior behavior) =>
                CreateOrUpdateTranslationBehavior(id, behavior);

            public abstract AbstractReferenceCellWithColumnSpanKind AbstractReferenceCellWithColumnSpanKind { get; }

            /// <summary>
            /// Sealed, so subclasses provide only the column-span kind, and it also serves as the
            /// cell kind.
            /// </summary>
            public sealed override AbstractReferenceCellKind AbstractReferenceCellKind => AbstractReferenceCellWithColumnSpanKind;

            // ColumnSpan
            private void SetColumnSpan(int? value, SetReason reason)
            {
                // Equal values, including null against null, leave the object untouched and raise
                // nothing.
                if (_columnSpan != value)
                {
                    EnterWriteLock();
                    try
                    {
                        // The old value is recorded before the assignment, and the update is
                        // raised after it, all inside the write lock.
                        this.CreateChangeField(_columnSpanGetter, _columnSpanSetter, ColumnSpanPropertyDescriptor.PropertyCSharpType);
                        _columnSpan = value;
                        OnPropertyUpdate(ColumnSpanPropertyMetadata);
                    }
                    finally
                    {
                        ExitWriteLock();
                    }
                }
            }

            public int? ColumnSpan
            {
                get => _columnSpan;
                set => SetColumnSpan(value, SetReason.PropertyChanged);
            }

            public override IEnumerable<PropertyDescriptors.PropertyDescriptor> Properties
            {
                get
                {
                    if (properties == null)
                    {
                        // The column-span descriptor is appended after the base cell's properties.
                        // The row-span layer later appends its own descriptor after this one.
                        properties = base.Properties.Concat(new PropertyDescriptors.PropertyDescriptor[] {
                            ColumnSpanPropertyDescriptor,
                        }).ToArray();
                    }
                    return properties;
                }
            }

            public override PropertyDescriptors.PropertyDescriptor GetPropertyByName(string name)
            {
                // Resolved before the base lookup. A row-span cell checks its own name first, then
                // reaches this check.
                if (name == ColumnSpanPropertyDescriptor.Name)
                {
                    return ColumnSpanPropertyDescriptor;
                }

                return base.GetPropertyByName(name);
            }

            static AbstractReferenceCellWithColumnSpan()
            {
                _columnSpanGetter = (obj) => obj._columnSpan;
                _columnSpanSetter = (obj, val) => obj._columnSpan = val;

                // Metadata keying the column-span update events, serialization checks, merge
                // skipping and refresh checks.
                ColumnSpanPropertyMetadata = new PropertyMetadata("ColumnSpan", "ColumnSpan", false, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, false, null);

                Func<AbstractReferenceCellWithColumnSpan, int?> columnSpanGetter = (obj) => obj.ColumnSpan;
                Action<AbstractReferenceCellWithColumnSpan, int?> columnSpanSetter = (obj, val) => obj.ColumnSpan = val;
                ColumnSpanPropertyDescriptor = new NullableIntegerPropertyDescriptor<AbstractReferenceCellWithColumnSpan>(
                    new PropertyDescriptorInfo
                    (
                        BridaNia.MetaModel.Enumerations.PropertyType.AvailableAtRuntime,
                        ColumnSpanPropertyMetadata.Name,
                        "Column Span",
                        null,
                        null,
                        false, false, false, true, false, true, false,
                        obj => null,
                        null
                    ),
                o => ColumnSpanPropertyMetadata,
                columnSpanGetter,
                columnSpanSetter);
            }

            protected AbstractReferenceCellWithColumnSpan(AbstractObject parent) : base(parent)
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

            protected AbstractReferenceCellWithColumnSpan(ObjectKey key) : base(key)
            {
            }

            protected internal AbstractReferenceCellWithColumnSpan(AbstractObject parent, ObjectKey key) : base(parent, key)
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

            protected AbstractReferenceCellWithColumnSpan(IUndoDeserializer reader) : base(reader)
            {
                // Read after the base cell data and before any row-span data, in the order that
                // Serialize writes them.
                reader.Read(out _columnSpan);
            }

            public override void Serialize(IBinarySerializer writer)
            {
                base.Serialize(writer);
                // Writes the column span only when the writer asks for this property.
                if (writer.ShouldSerialize(ColumnSpanPropertyMetadata))
                {
                    writer.Write(_columnSpan);
                }
            }

            public override void LoadPropertyAttributes(IObjectAttributeReader loader)
            {
                base.LoadPropertyAttributes(loader);
                // Set directly from the loaded attributes, without change tracking or update
                // events.
                _columnSpan = loader.GetNullableInteger(ColumnSpanPropertyMetadata);
            }

            public override void SavePropertyAttributes(IXmlSerializer saver)
            {
                base.SavePropertyAttributes(saver);
                // The attribute is written only when the saver chooses to save this property.
                if (saver.ShouldSave(this, ColumnSpanPropertyMetadata))
                {
                    saver.AddAttribute(ColumnSpanPropertyMetadata, _columnSpan);
                }
            }

            protected override void CallEventsForMergedProperties(Func<PropertyMetadata, bool> wasSet)
            {
                base.CallEventsForMergedProperties(wasSet);

                // Raised after the base cell's merge updates, and before any row-span update from
                // the subclass.
                if (wasSet(ColumnSpanPropertyMetadata))
                {
                    this.OnPropertyUpdate(ColumnSpanPropertyMetadata);
                }
            }

            internal override void MergeRegularProperties(HashSet<PropertyMetadata> skippedProperties)
            {
                base.MergeRegularProperties(skippedProperties);

                // The foreign object must be a column-span cell for this cast to succeed.
                var foreignObject = (AbstractReferenceCellWithColumnSpan)Match.ForeignObject;

                if (Match.SkipProperty(ColumnSpanPropertyMetadata))
                {
                    skippedProperties.Add(ColumnSpanPropertyMetadata);
                }
                else
                {
                    // Applied through SetColumnSpan, so an equal value is ignored and a different
                    // value is recorded under the write lock.
                    SetColumnSpan(foreignObject.ColumnSpan, SetReason.Merge);
                }
            }

            protected override void InnerRefreshState(RefreshReason reason, Func<PropertyMetadata, bool> wasSet, Func<string, Import.IImportAdditionalData> additionalDataGetter)
            {
                base.InnerRefreshState(reason, wasSet, additionalDataGetter);

                // A merged or imported column span refreshes this cell's preview and its referers'
                // previews.
                if (wasSet(ColumnSpanPropertyMetadata))
                {
                    this.IncreasePreviewGeneration(ContentObjectChangeType.Self);
                    this.IncreaseReferersPreviewGeneration();
                }
            }

            /// <summary>
            /// Null maps to 1, and other values pass through unchanged. For example, ColumnSpan 2
            /// gives 2 and an unset span gives 1.
            /// </summary>
            public override int ColumnSpanIntValue => ColumnSpan.HasValue ? ColumnSpan.Value : 1;
        }
    }
}
