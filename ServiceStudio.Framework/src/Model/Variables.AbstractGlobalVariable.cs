/*
 * Holds the shared persistence, merge and property-editing logic for an abstract global variable.
 * The variable carries a description, a default-value expression, created/modified/merged stamps
 * and a collection of metadata children. A static constructor builds the field accessor delegates,
 * per-property metadata objects and property descriptors once. The instance methods then use those
 * metadata objects as keys on every path: binary undo snapshots (the reader constructor paired
 * with Serialize), XML attributes and XML child elements. The default value is written either as
 * an attribute or as a child element, and the load and save methods must make the same choice.
 * Merging copies values from the matched foreign object, and CallEventsForMergedProperties raises
 * update events for whatever the merge reports as set.
 */
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.ModelFeatures;
using ServiceStudio.Properties;
using ServiceStudio.Undo;
using BridaNia.Internal.Db;
using ServiceStudio.Common;
using ServiceStudio.Commands;
using ServiceStudio.Expressions;
using ServiceStudio.Import;
using global::ServiceStudio.Serialization;
using ServiceStudio.WeakReferences;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Text;
using global::BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using BridaNia.MetaModel.Enumerations;
using BridaNia.Model.Implementation;
using ServiceStudio.Merge;
using ServiceStudio.PluginAPI.Commands;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.Telemetry;
using static ServiceStudio.Merge.MatchTree;

namespace ServiceStudio.Model {
    public static partial class Variables {
        public abstract partial class AbstractGlobalVariable : AbstractVariable, IObjectWithChangeTracking, IObjectWithDefaultValue, IObjectWithDescription {
            /// <summary>
            /// Lazily built descriptor list for the properties declared at this level, shared by
            /// every instance because it is static; see SpecificPropertyCollection.
            /// </summary>
            private static List<IPropertyDescriptor> specificProperties;
            /// <summary>
            /// Lazily built list holding the descriptors taken from AbstractVariable (only the name
            /// descriptor), built under the type lock in PropertyCollection.
            /// </summary>
            private static List<IPropertyDescriptor> inheritedProperties;
            /// <summary>
            /// Cached full descriptor list (inherited plus specific, after
            /// CustomizePropertiesOrder), built once and then returned to every caller.
            /// </summary>
            private static List<IPropertyDescriptor> propertyCollection;
            /// <summary>
            /// Accessor delegates that read or write the backing fields directly, without going
            /// through the public property setters; each getter has a matching setter for the same
            /// field.
            /// </summary>
            internal static readonly Func<AbstractGlobalVariable, string> _descriptionGetter;

            internal static readonly Action<AbstractGlobalVariable, string> _descriptionSetter;

            internal static readonly Func<AbstractGlobalVariable, string> _createdByGetter;

            internal static readonly Action<AbstractGlobalVariable, string> _createdBySetter;

            internal static readonly Func<AbstractGlobalVariable, string> _lastModifiedByGetter;

            internal static readonly Action<AbstractGlobalVariable, string> _lastModifiedBySetter;

            internal static readonly Func<AbstractGlobalVariable, DateTime> _lastModifiedDateGetter;

            internal static readonly Action<AbstractGlobalVariable, DateTime> _lastModifiedDateSetter;

            internal static readonly Func<AbstractGlobalVariable, string> _lastMergedByGetter;

            internal static readonly Action<AbstractGlobalVariable, string> _lastMergedBySetter;

            internal static readonly Func<AbstractGlobalVariable, DateTime> _lastMergedDateGetter;

            internal static readonly Action<AbstractGlobalVariable, DateTime> _lastMergedDateSetter;

            /// <summary>
            /// Metadata objects that identify each property to the serializers, the merge matcher
            /// and OnPropertyUpdate; the same instance is the key on every one of those paths.
            /// </summary>
            public static readonly PropertyMetadata DescriptionPropertyMetadata;

            public static readonly PropertyMetadata DefaultValuePropertyMetadata;

            public static readonly PropertyMetadata CreatedByPropertyMetadata;

            public static readonly PropertyMetadata LastModifiedByPropertyMetadata;

            public static readonly PropertyMetadata LastModifiedDatePropertyMetadata;

            public static readonly PropertyMetadata LastMergedByPropertyMetadata;

            public static readonly PropertyMetadata LastMergedDatePropertyMetadata;

            /// <summary>
            /// Direct accessors for the metadata child collection field, paired with
            /// MetadataCollectionMetadata below.
            /// </summary>
            internal static readonly Func<AbstractGlobalVariable, ISSSequence<AbstractMetadata>> _metadataGetter;

            internal static readonly Action<AbstractGlobalVariable, ISSSequence<AbstractMetadata>> _metadataSetter;

            /// <summary>
            /// Describes the metadata children under CollectionIndex.Metadata, with
            /// AbstractMetadataKind as the element kind; used by InnerLoadChildren, SaveChildren
            /// and Serialize.
            /// </summary>
            public static readonly CollectionMetadata MetadataCollectionMetadata;

            /// <summary>
            /// Direct accessors for the default-value expression field, paired with
            /// DefaultValueCollectionMetadata.
            /// </summary>
            internal static readonly Func<AbstractGlobalVariable, AbstractExpression> _defaultValueGetter;

            internal static readonly Action<AbstractGlobalVariable, AbstractExpression> _defaultValueSetter;

            /// <summary>
            /// Describes the default value as a child collection of AbstractExpressionKind under
            /// CollectionIndex.DefaultValue, so the expression can be held as a child object rather
            /// than as plain text.
            /// </summary>
            public static readonly CollectionMetadata DefaultValueCollectionMetadata;

            /// <summary>
            /// Property-grid descriptors; each one pairs a PropertyDescriptorInfo with a metadata
            /// lookup and getter/setter lambdas that go through the public properties.
            /// </summary>
            public static readonly DescriptionPropertyDescriptor<AbstractGlobalVariable> DescriptionPropertyDescriptor;

            public static readonly SiteOrSessionDefaultValuePropertyDescriptor<AbstractGlobalVariable> DefaultValuePropertyDescriptor;

            public static readonly StringPropertyDescriptor<AbstractGlobalVariable> CreatedByPropertyDescriptor;

            public static readonly StringPropertyDescriptor<AbstractGlobalVariable> LastModifiedByPropertyDescriptor;

            public static readonly DateTimePropertyDescriptor<AbstractGlobalVariable> LastModifiedDatePropertyDescriptor;

            public static readonly StringPropertyDescriptor<AbstractGlobalVariable> LastMergedByPropertyDescriptor;

            public static readonly DateTimePropertyDescriptor<AbstractGlobalVariable> LastMergedDatePropertyDescriptor;

            /// <summary>
            /// Runs once per AppDomain before any member of the type is used, so every static field
            /// above is set before the first instance exists.
            /// </summary>
            static AbstractGlobalVariable() {
                _descriptionGetter = obj => obj._description;
                _descriptionSetter = (obj, val) => obj._description = val;
                _createdByGetter = obj => obj._createdBy;
                _createdBySetter = (obj, val) => obj._createdBy = val;
                _lastModifiedByGetter = obj => obj._lastModifiedBy;
                _lastModifiedBySetter = (obj, val) => obj._lastModifiedBy = val;
                _lastModifiedDateGetter = obj => obj._lastModifiedDate;
                _lastModifiedDateSetter = (obj, val) => obj._lastModifiedDate = val;
                _lastMergedByGetter = obj => obj._lastMergedBy;
                _lastMergedBySetter = (obj, val) => obj._lastMergedBy = val;
                _lastMergedDateGetter = obj => obj._lastMergedDate;
                _lastMergedDateSetter = (obj, val) => obj._lastMergedDate = val;

                // The boolean flags are positional arguments to PropertyMetadata; when editing a
                // line, match each flag against the constructor's parameter order, not against the
                // neighbouring lines.
                DescriptionPropertyMetadata = new PropertyMetadata("Description", "Description", true, string.Empty, true, false, false, false, true, false, false, false, false, false, false, false, false, false, null);
                DefaultValuePropertyMetadata = new PropertyMetadata("DefaultValue", "DefaultValue", false, string.Empty, true, false, false, false, false, true, false, false, false, false, false, false, false, false, null);
                CreatedByPropertyMetadata = new PropertyMetadata("CreatedBy", "CreatedBy", false, string.Empty, false, false, false, false, true, false, true, false, true, false, false, false, false, true, null);
                LastModifiedByPropertyMetadata = new PropertyMetadata("LastModifiedBy", "LastModifiedBy", true, string.Empty, false, false, false, false, true, false, true, false, true, false, false, false, false, true, null);
                LastModifiedDatePropertyMetadata = new PropertyMetadata("LastModifiedDate", "LastModifiedDate", true, string.Empty, false, false, false, false, true, false, true, false, true, false, false, false, false, true, null);
                LastMergedByPropertyMetadata = new PropertyMetadata("LastMergedBy", "LastMergedBy", true, string.Empty, false, false, false, false, true, false, true, false, true, false, false, false, false, true, null);
                LastMergedDatePropertyMetadata = new PropertyMetadata("LastMergedDate", "LastMergedDate", true, string.Empty, false, false, false, false, true, false, true, false, true, false, false, false, false, true, null);

                _metadataGetter = obj => obj._metadata;
                _metadataSetter = (obj, val) => obj._metadata = val;
                // The collection index passed here must match the one used by
                // ChildrenWrapperPropertyDescriptor in SpecificPropertyCollection and by the
                // load/save child paths.
                MetadataCollectionMetadata = new CollectionMetadata(CollectionIndex.Metadata, null, false, false, true, false, false, false, false, null, "All", false, typeof(AbstractMetadataKind), false, true, false, false, true, false, false, false, false, false);

                _defaultValueGetter = obj => obj._defaultValue;
                _defaultValueSetter = (obj, val) => obj._defaultValue = val;
                DefaultValueCollectionMetadata = new CollectionMetadata(CollectionIndex.DefaultValue, "DefaultValue", false, false, false, true, false, false, false, null, null, false, typeof(AbstractExpressionKind), false, false, false, true, false, false, false, false, false, false);

                // Each descriptor reads and writes through the public properties rather than the
                // raw-field delegates above, so edits made through the descriptor get whatever
                // handling those properties apply.
                DescriptionPropertyDescriptor = new DescriptionPropertyDescriptor<AbstractGlobalVariable>(
                    new PropertyDescriptorInfo(PropertyType.Description, "Description", "Description", null, null, false, false, false, true, true, true, false, obj => null, null),
                    o => DescriptionPropertyMetadata,
                    obj => obj.Description,
                    (obj, val) => obj.Description = val);
                // Unlike the other descriptors, no setter delegate is passed. The descriptor is
                // given the DefaultValue collection index and metadata instead, so it works on the
                // child expression collection.
                DefaultValuePropertyDescriptor = new SiteOrSessionDefaultValuePropertyDescriptor<AbstractGlobalVariable>(
                    new PropertyDescriptorInfo(PropertyType.DefaultValue, "DefaultValue", "Default Value", null, null, false, false, false, true, true, true, false, obj => null, null),
                    o => DefaultValuePropertyMetadata,
                    obj => obj.DefaultValue,
                    null,
                    null,
                    CollectionIndex.DefaultValue,
                    DefaultValuePropertyMetadata);
                // The stamp descriptors use the same info layout. Their default-value lambda
                // returns null for strings and default(DateTime) for dates.
                CreatedByPropertyDescriptor = new StringPropertyDescriptor<AbstractGlobalVariable>(
                    new PropertyDescriptorInfo(PropertyType.CreatedBy, "CreatedBy", "Created By", null, null, false, false, false, false, false, true, false, obj => null, null),
                    o => CreatedByPropertyMetadata,
                    obj => obj.CreatedBy,
                    (obj, val) => obj.CreatedBy = val,
                    false);
                LastModifiedByPropertyDescriptor = new StringPropertyDescriptor<AbstractGlobalVariable>(
                    new PropertyDescriptorInfo(PropertyType.LastModifiedBy, "LastModifiedBy", "Last Modified By", null, null, false, false, false, false, false, true, false, obj => null, null),
                    o => LastModifiedByPropertyMetadata,
                    obj => obj.LastModifiedBy,
                    (obj, val) => obj.LastModifiedBy = val,
                    false);
                LastModifiedDatePropertyDescriptor = new DateTimePropertyDescriptor<AbstractGlobalVariable>(
                    new PropertyDescriptorInfo(PropertyType.LastModifiedDate, "LastModifiedDate", "Last Modified Date", null, null, false, false, false, false, false, true, false, obj => default(DateTime), null),
                    o => LastModifiedDatePropertyMetadata,
                    obj => obj.LastModifiedDate,
                    (obj, val) => obj.LastModifiedDate = val);
                LastMergedByPropertyDescriptor = new StringPropertyDescriptor<AbstractGlobalVariable>(
                    new PropertyDescriptorInfo(PropertyType.LastMergedBy, "LastMergedBy", "Last Merged By", null, null, false, false, false, false, false, true, false, obj => null, null),
                    o => LastMergedByPropertyMetadata,
                    obj => obj.LastMergedBy,
                    (obj, val) => obj.LastMergedBy = val,
                    false);
                LastMergedDatePropertyDescriptor = new DateTimePropertyDescriptor<AbstractGlobalVariable>(
                    new PropertyDescriptorInfo(PropertyType.LastMergedDate, "LastMergedDate", "Last Merged Date", null, null, false, false, false, false, false, true, false, obj => default(DateTime), null),
                    o => LastMergedDatePropertyMetadata,
                    obj => obj.LastMergedDate,
                    (obj, val) => obj.LastMergedDate = val);
            }

            /// <summary>
            /// Every constructor starts the metadata collection as an empty sequence, so Metadata
            /// is never null before children are added.
            /// </summary>
            protected AbstractGlobalVariable(AbstractObject parent, string name)
                : base( parent,  name) {
                    _metadata = Collections.EmptySequence<AbstractMetadata>();
                // Takes the object's write lock and releases it in finally, so the lock is freed
                // even if the body throws.
                EnterWriteLock();
                try {
                }
                finally {
                    ExitWriteLock();
                }
            }
            /// <summary>
            /// Key-only constructor: sets no parent or name and takes no lock; it only prepares the
            /// empty metadata collection.
            /// </summary>
            protected AbstractGlobalVariable(ObjectKey key)
                : base( key) {
                    _metadata = Collections.EmptySequence<AbstractMetadata>();
            }
            /// <summary>
            /// Same as the name-only constructor but with an explicit key, and it is also visible
            /// inside the assembly.
            /// </summary>
            protected internal AbstractGlobalVariable(AbstractObject parent, ObjectKey key, string name)
                : base( parent,  key,  name) {
                    _metadata = Collections.EmptySequence<AbstractMetadata>();
                EnterWriteLock();
                try {
                }
                finally {
                    ExitWriteLock();
                }
            }
            /// <summary>
            /// Rebuilds the variable from an undo snapshot. The reads must follow the exact order
            /// in which Serialize writes: description, default value, created by, last modified by
            /// and date, last merged by and date, then metadata. Changing one side without the
            /// other shifts every following value.
            /// </summary>
            protected AbstractGlobalVariable(IUndoDeserializer reader)
                : base( reader) {
                    _metadata = Collections.EmptySequence<AbstractMetadata>();
                reader.Read(out _description);
                reader.Read(out _defaultValue);
                reader.Read(out _createdBy);
                reader.Read(out _lastModifiedBy);
                reader.Read(out _lastModifiedDate);
                reader.Read(out _lastMergedBy);
                reader.Read(out _lastMergedDate);
                reader.Read(out _metadata);
                // A snapshot can yield a null metadata sequence; it is replaced with an empty one
                // so later code can use Count and Any without null checks.
                if (_metadata == null) {
                    _metadata = Collections.EmptySequence<AbstractMetadata>();
                }
            }
            /// <summary>
            /// The base fields are written first, and each field is written only if the writer
            /// accepts that property's metadata. The order here is the order the undo-reader
            /// constructor expects.
            /// </summary>
            public override void Serialize(IBinarySerializer writer) {
                base.Serialize(writer);
                if (writer.ShouldSerialize(DescriptionPropertyMetadata)) {
                    writer.Write(_description);
                }
                if (writer.ShouldSerialize(DefaultValuePropertyMetadata)) {
                    writer.Write(_defaultValue);
                }
                if (writer.ShouldSerialize(CreatedByPropertyMetadata)) {
                    writer.Write(_createdBy);
                }
                if (writer.ShouldSerialize(LastModifiedByPropertyMetadata)) {
                    writer.Write(_lastModifiedBy);
                }
                if (writer.ShouldSerialize(LastModifiedDatePropertyMetadata)) {
                    writer.Write(_lastModifiedDate);
                }
                if (writer.ShouldSerialize(LastMergedByPropertyMetadata)) {
                    writer.Write(_lastMergedBy);
                }
                if (writer.ShouldSerialize(LastMergedDatePropertyMetadata)) {
                    writer.Write(_lastMergedDate);
                }
                if (writer.ShouldSerialize(MetadataCollectionMetadata)) {
                    // Writes through the Metadata property, whereas the reader constructor fills
                    // the _metadata field.
                    writer.Write(Metadata);
                }
            }
            /// <summary>
            /// Reads the scalar attributes straight into the fields, bypassing setters, so no
            /// change events fire while loading.
            /// </summary>
            public override void LoadPropertyAttributes(IObjectAttributeReader loader) {
                base.LoadPropertyAttributes( loader);
                _description = loader.GetString(DescriptionPropertyMetadata);
                _createdBy = loader.GetString(CreatedByPropertyMetadata);
                _lastModifiedBy = loader.GetString(LastModifiedByPropertyMetadata);
                _lastModifiedDate = loader.GetDateTime(LastModifiedDatePropertyMetadata);
                _lastMergedBy = loader.GetString(LastMergedByPropertyMetadata);
                _lastMergedDate = loader.GetDateTime(LastMergedDatePropertyMetadata);
                // If the loader reports that the default value is stored as a child element, it is
                // read later in InnerLoadChildren. Otherwise the attribute text goes to
                // SetDefaultValue, deferred through ExecuteDuringLoadOrImport rather than run
                // inline.
                if (!loader.LoadExpressionOrSQLExpressionAsElement(DefaultValuePropertyMetadata)) {
                    ExecuteDuringLoadOrImport(() => SetDefaultValue(loader.GetString(DefaultValuePropertyMetadata)));
                }
            }
            /// <summary>
            /// Mirrors LoadPropertyAttributes. Each attribute is written only when the saver
            /// reports it should be saved for this object.
            /// </summary>
            public override void SavePropertyAttributes(IXmlSerializer saver) {
                base.SavePropertyAttributes( saver);
                if (saver.ShouldSave(this, DescriptionPropertyMetadata)) {
                    saver.AddAttribute( DescriptionPropertyMetadata, _description);
                }
                if (saver.ShouldSave(this, CreatedByPropertyMetadata)) {
                    saver.AddAttribute( CreatedByPropertyMetadata, _createdBy);
                }
                if (saver.ShouldSave(this, LastModifiedByPropertyMetadata)) {
                    saver.AddAttribute( LastModifiedByPropertyMetadata, _lastModifiedBy);
                }
                if (saver.ShouldSave(this, LastModifiedDatePropertyMetadata)) {
                    saver.AddAttribute( LastModifiedDatePropertyMetadata, _lastModifiedDate);
                }
                if (saver.ShouldSave(this, LastMergedByPropertyMetadata)) {
                    saver.AddAttribute( LastMergedByPropertyMetadata, _lastMergedBy);
                }
                if (saver.ShouldSave(this, LastMergedDatePropertyMetadata)) {
                    saver.AddAttribute( LastMergedDatePropertyMetadata, _lastMergedDate);
                }
                // The default value is written as an attribute only when the saver is not in
                // element mode. SaveChildren covers the opposite case, so the value is written
                // once, in one place.
                if (!saver.SaveExpressionOrSQLExpressionAsElement(DefaultValuePropertyMetadata) && saver.ShouldSave(this, DefaultValuePropertyMetadata)) {
                    saver.AddAttribute( DefaultValuePropertyMetadata, _defaultValue);
                }
            }
            /// <summary>
            /// Children are loaded after the base children. The default expression is read as a
            /// child only in element mode, the counterpart of the attribute path in
            /// LoadPropertyAttributes.
            /// </summary>
            protected override void InnerLoadChildren(IXmlDeserializer loader) {
                base.InnerLoadChildren( loader);
                if (loader.LoadExpressionOrSQLExpressionAsElement(DefaultValuePropertyMetadata)) {
                    loader.LoadChildren(this, DefaultValuePropertyDescriptor.CollectionIndex);
                }
                if (loader.ShouldLoad(MetadataCollectionMetadata)) {
                    loader.LoadChildren(this, MetadataCollectionMetadata.CollectionIndex);
                }
            }
            /// <summary>
            /// Writes the default expression as a child only under the same element-mode condition
            /// that SavePropertyAttributes negates. The metadata children are then written with
            /// their current count.
            /// </summary>
            public override void SaveChildren(IXmlSerializer saver) {
                base.SaveChildren( saver);
                if (saver.SaveExpressionOrSQLExpressionAsElement(DefaultValuePropertyMetadata) && saver.ShouldSave(this, DefaultValuePropertyMetadata)) {
                    saver.SaveChild( DefaultValuePropertyMetadata, DefaultValuePropertyDescriptor.CollectionIndex, DefaultValue);
                }
                if (saver.ShouldSave(this, MetadataCollectionMetadata)) {
                    saver.SaveChildren(this, MetadataCollectionMetadata, Metadata, Metadata.Count);
                }
            }
            /// <summary>
            /// After a merge, raises OnPropertyUpdate for each of the seven properties that wasSet
            /// reports. The metadata collection is not included here.
            /// </summary>
            protected override void CallEventsForMergedProperties(Func<PropertyMetadata, bool> wasSet) {
                base.CallEventsForMergedProperties( wasSet);
                if (wasSet(DescriptionPropertyMetadata)) {
                    OnPropertyUpdate(DescriptionPropertyMetadata);
                }
                if (wasSet(DefaultValuePropertyMetadata)) {
                    OnPropertyUpdate(DefaultValuePropertyMetadata);
                }
                if (wasSet(CreatedByPropertyMetadata)) {
                    OnPropertyUpdate(CreatedByPropertyMetadata);
                }
                if (wasSet(LastModifiedByPropertyMetadata)) {
                    OnPropertyUpdate(LastModifiedByPropertyMetadata);
                }
                if (wasSet(LastModifiedDatePropertyMetadata)) {
                    OnPropertyUpdate(LastModifiedDatePropertyMetadata);
                }
                if (wasSet(LastMergedByPropertyMetadata)) {
                    OnPropertyUpdate(LastMergedByPropertyMetadata);
                }
                if (wasSet(LastMergedDatePropertyMetadata)) {
                    OnPropertyUpdate(LastMergedDatePropertyMetadata);
                }
            }
            /// <summary>
            /// The cast assumes the matched foreign object is an AbstractGlobalVariable. Each
            /// scalar property is either added to skippedProperties when the matcher says skip, or
            /// copied from the foreign object with SetReason.Merge. The default value is left to
            /// MergeExpressionsAndSQLExpressions.
            /// </summary>
            internal override void MergeRegularProperties(HashSet<PropertyMetadata> skippedProperties) {
                base.MergeRegularProperties( skippedProperties);
                AbstractGlobalVariable foreignObject = (AbstractGlobalVariable) Match.ForeignObject;
                if (Match.SkipProperty(DescriptionPropertyMetadata)) {
                    skippedProperties.Add(DescriptionPropertyMetadata);
                }
                else {
                    SetDescription( foreignObject.Description, SetReason.Merge);
                }
                if (Match.SkipProperty(CreatedByPropertyMetadata)) {
                    skippedProperties.Add(CreatedByPropertyMetadata);
                }
                else {
                    SetCreatedBy( foreignObject.CreatedBy, SetReason.Merge);
                }
                if (Match.SkipProperty(LastModifiedByPropertyMetadata)) {
                    skippedProperties.Add(LastModifiedByPropertyMetadata);
                }
                else {
                    SetLastModifiedBy( foreignObject.LastModifiedBy, SetReason.Merge);
                }
                if (Match.SkipProperty(LastModifiedDatePropertyMetadata)) {
                    skippedProperties.Add(LastModifiedDatePropertyMetadata);
                }
                else {
                    SetLastModifiedDate( foreignObject.LastModifiedDate, SetReason.Merge);
                }
                if (Match.SkipProperty(LastMergedByPropertyMetadata)) {
                    skippedProperties.Add(LastMergedByPropertyMetadata);
                }
                else {
                    SetLastMergedBy( foreignObject.LastMergedBy, SetReason.Merge);
                }
                if (Match.SkipProperty(LastMergedDatePropertyMetadata)) {
                    skippedProperties.Add(LastMergedDatePropertyMetadata);
                }
                else {
                    SetLastMergedDate( foreignObject.LastMergedDate, SetReason.Merge);
                }
            }
            /// <summary>
            /// The foreign default value is passed to SkipProperty, so the skip decision can depend
            /// on the expression itself and not only on the property.
            /// </summary>
            internal override void MergeExpressionsAndSQLExpressions(HashSet<PropertyMetadata> skippedProperties) {
                base.MergeExpressionsAndSQLExpressions( skippedProperties);
                AbstractGlobalVariable foreignObject = (AbstractGlobalVariable) Match.ForeignObject;
                if (Match.SkipProperty(DefaultValuePropertyMetadata, foreignObject?.DefaultValue)) {
                    skippedProperties.Add(DefaultValuePropertyMetadata);
                }
                else {
                    // Copies the foreign expression into the local DefaultValue slot, mapping each
                    // foreign object it refers to onto its local counterpart through
                    // MatchTree.ForeignToLocal.
                    AbstractExpression.SetExpression(this, DefaultValuePropertyDescriptor, foreignObject.DefaultValue, obj => MatchTree.ForeignToLocal(obj));
                    // When the foreign expression is non-null, the local DefaultValue is
                    // dereferenced here, so SetExpression is expected to have produced a local
                    // expression. The match is then shared and its LocalObject is repointed to the
                    // new local copy, linking the local and foreign expressions.
                    if (foreignObject.DefaultValue != null) {
                        DefaultValue.Match = foreignObject.DefaultValue.Match;
                        DefaultValue.Match.LocalObject = DefaultValue;
                    }
                }
            }
            /// <summary>
            /// Explicit interface member: exposes the static description metadata through
            /// IObjectWithDescription.
            /// </summary>
            PropertyMetadata IObjectWithDescription.DescriptionPropertyMetadata {
                get {
                    return DescriptionPropertyMetadata;
                }
            }
            /// <summary>
            /// For this type the complete description is just Description, with nothing added.
            /// </summary>
            string IObjectWithDescription.CompleteDescription {
                get {
                    return Description;
                }
            }
            /// <summary>
            /// Built on first read and kept in a static field. The order of the list is the order
            /// the descriptors are listed in before PropertyCollection applies
            /// CustomizePropertiesOrder. The metadata children appear as a wrapper descriptor over
            /// CollectionIndex.Metadata.
            /// </summary>
            protected override List<IPropertyDescriptor> SpecificPropertyCollection {
                get {
                    if (specificProperties == null) {
                        specificProperties = new List<IPropertyDescriptor> {
                            DescriptionPropertyDescriptor,
                            DefaultValuePropertyDescriptor,
                            CreatedByPropertyDescriptor,
                            LastModifiedByPropertyDescriptor,
                            LastModifiedDatePropertyDescriptor,
                            LastMergedByPropertyDescriptor,
                            LastMergedDatePropertyDescriptor,
                            new ChildrenWrapperPropertyDescriptor(CollectionIndex.Metadata, "Metadata")
                        };
                    }
                    return specificProperties;
                }
            }
            /// <summary>
            /// Locks on the type object, so concurrent first reads build the lists only once. The
            /// result is cached statically, so the instance that first reads it runs
            /// CustomizePropertiesOrder, and every later caller gets that same list.
            /// </summary>
            protected override List<IPropertyDescriptor> PropertyCollection {
                get {
                    lock (typeof(AbstractGlobalVariable)) {
                        if (inheritedProperties == null) {
                            inheritedProperties = new List<IPropertyDescriptor> {
                                AbstractVariable.NamePropertyDescriptor
                            };
                        }
                        if (propertyCollection == null) {
                            propertyCollection = new List<IPropertyDescriptor>();
                            // Inherited descriptors go first, so before customizing, Name comes
                            // ahead of Description, DefaultValue and the stamps.
                            propertyCollection.AddRange(inheritedProperties);
                            propertyCollection.AddRange(SpecificPropertyCollection);
                            CustomizePropertiesOrder(propertyCollection);
                        }
                        return propertyCollection;
                    }
                }
            }
            /// <summary>
            /// Adds the ElementsMetadata feature usage when any metadata child's kind has a feature
            /// that is null or differs from ElementsMetadata. With no children nothing is added. A
            /// single child whose kind has feature ElementsMetadata also adds nothing, while one
            /// child with a null feature adds the usage once.
            /// </summary>
            protected override void InnerAddModelFeaturesUsages(Action<BridaNia.MetaModel.ModelFeatures.ModelFeature, PropertyDescriptor> addUsage) {
                base.InnerAddModelFeaturesUsages( addUsage);
                if (Metadata.Any(c => c.AbstractObjectKind.ModelFeature == null || c.AbstractObjectKind.ModelFeature != ModelFeatures.ModelFeatures.ElementsMetadata)) {
                    addUsage(ModelFeatures.ModelFeatures.ElementsMetadata, null);
                }
            }
            /// <summary>
            /// Sealed, so subclasses keep this behaviour: instead of locating individual referrers,
            /// it invalidates the top-level scope caches of the whole owning eSpace.
            /// </summary>
            public sealed override void InvalidateTopLevelScopeEntriesCachesOfPossibleReferers() {
                OwnerESpace.InvalidateTopLevelScopeEntriesCaches();
            }
        }
    }
}
