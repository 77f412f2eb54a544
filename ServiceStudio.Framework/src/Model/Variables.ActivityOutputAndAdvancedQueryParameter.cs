/*
 * Defines two nested model classes of the static Variables class. ActivityOutput is an output
 * parameter owned by a process activity (Activity, HumanActivity, WaitActivity, ConditionalStart
 * or any other IParent of ActivityOutput). It carries five audit properties (CreatedBy,
 * LastModifiedBy, LastModifiedDate, LastMergedBy, LastMergedDate) and a child Metadata collection.
 * Its static constructor builds one PropertyMetadata or CollectionMetadata per member, and every
 * persistence path keys on those objects: binary undo serialization, XML attribute and child
 * loading and saving, merge, and post-merge update events. The same class supplies scope entries,
 * keeps a synthetic input parameter in step with ActivityInput on refresh, and adds a verification
 * message. AdvancedQueryParameter only implements IParameter and ISQLInputParameter explicitly,
 * forwarding each member to its own properties.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text;
using BridaNia.Model;
using BridaNia.Model.Implementation;
using BridaNia.Model.Implementation.Enumerations;
using BridaNia.Model.Implementation.Keys;
using BridaNia.Model.Logic;
using BridaNia.Model.Processes;
using BridaNia.Model.Types;
using BridaNia.MetaModel;
using BridaNia.MetaModel.Enumerations;
using BridaNia.MetaModel.ModelFeatures;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using ServiceStudio.CopyPaste;
using ServiceStudio.Import;
using ServiceStudio.Merge;
using ServiceStudio.Model;
using ServiceStudio.Model.API;
using ServiceStudio.Model.API.V1;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.ModelFeatures;
using ServiceStudio.PluginAPI;
using ServiceStudio.Scope;
using ServiceStudio.Serialization;
using ServiceStudio.Verify;
using ServiceStudio.WeakReferences;
using ServiceStudio.Common;
using ServiceStudio.Properties;
using ServiceStudio.DragDrop;
using ServiceStudio.Hashes;
using ServiceStudio.Undo;
using ServiceStudio.ExpressionParser;

namespace ServiceStudio.Model {
    public static partial class Variables
    {
        public sealed partial class ActivityOutput: AbstractActivityOutput, IParameter, IOutputParameter, IActivityOutputParameter, Interfaces.IParent<AbstractMetadata>
        {
            /// <summary>
            /// Static accessor delegates, assigned once in the static constructor; each reads or
            /// writes the backing field directly and skips the public property setters and their
            /// notifications.
            /// </summary>
            private static readonly Func<ActivityOutput, string> _createdByGetter;
            private static readonly Func<ActivityOutput, string> _lastModifiedByGetter;
            private static readonly Func<ActivityOutput, DateTime> _lastModifiedDateGetter;
            private static readonly Func<ActivityOutput, string> _lastMergedByGetter;
            private static readonly Func<ActivityOutput, DateTime> _lastMergedDateGetter;
            private static readonly Func<ActivityOutput, ISSSequence<AbstractMetadata>> _metadataGetter;
            private static readonly Action<ActivityOutput, string> _createdBySetter;
            private static readonly Action<ActivityOutput, string> _lastModifiedBySetter;
            private static readonly Action<ActivityOutput, DateTime> _lastModifiedDateSetter;
            private static readonly Action<ActivityOutput, string> _lastMergedBySetter;
            private static readonly Action<ActivityOutput, DateTime> _lastMergedDateSetter;
            private static readonly Action<ActivityOutput, ISSSequence<AbstractMetadata>> _metadataSetter;
            /// <summary>
            /// Per-property metadata objects shared by all instances; Serialize, the XML load and
            /// save methods, MergeRegularProperties and CallEventsForMergedProperties all use them
            /// as keys to decide whether each field takes part.
            /// </summary>
            public static readonly PropertyMetadata CreatedByPropertyMetadata;
            public static readonly PropertyMetadata LastModifiedByPropertyMetadata;
            public static readonly PropertyMetadata LastModifiedDatePropertyMetadata;
            public static readonly PropertyMetadata LastMergedByPropertyMetadata;
            public static readonly PropertyMetadata LastMergedDatePropertyMetadata;
            /// <summary>
            /// Describes the Metadata child collection; GetChildCollectionMetadataForKind,
            /// Serialize, InnerLoadChildren and SaveChildren all go through it.
            /// </summary>
            public static readonly CollectionMetadata MetadataCollectionMetadata;
            /// <summary>
            /// Editor-facing descriptors that wrap the public properties;
            /// SpecificPropertyCollection lists them with a wrapper for the Metadata children.
            /// </summary>
            public static readonly StringPropertyDescriptor<ActivityOutput> CreatedByPropertyDescriptor;
            public static readonly StringPropertyDescriptor<ActivityOutput> LastModifiedByPropertyDescriptor;
            public static readonly DateTimePropertyDescriptor<ActivityOutput> LastModifiedDatePropertyDescriptor;
            public static readonly StringPropertyDescriptor<ActivityOutput> LastMergedByPropertyDescriptor;
            public static readonly DateTimePropertyDescriptor<ActivityOutput> LastMergedDatePropertyDescriptor;
            /// <summary>
            /// Lazily built descriptor lists, static and so shared by every ActivityOutput; once
            /// built they are reused and never rebuilt.
            /// </summary>
            private static List<IPropertyDescriptor> specificProperties;
            private static List<IPropertyDescriptor> inheritedProperties;
            private static List<IPropertyDescriptor> propertyCollection;
            #region --- Constructors ---
            
            /// <summary>
            /// Every child is routed to the Metadata collection; the child argument is not
            /// inspected, so any AbstractMetadata gets the same collection.
            /// </summary>
            ISSCollection<AbstractMetadata> Interfaces.IParent<AbstractMetadata>.GetChildCollection(AbstractMetadata child)
            {
                return Metadata;
            }

            /// <summary>
            /// Any AbstractMetadataKind maps to the Metadata collection, matching the kind type in
            /// MetadataCollectionMetadata; every other kind falls back to the base class mapping.
            /// </summary>
            public override CollectionMetadata GetChildCollectionMetadataForKind(AbstractObjectKind kind)
            {
                return (kind is AbstractMetadataKind) ? MetadataCollectionMetadata : base.GetChildCollectionMetadataForKind(kind);
            }

            /// <summary>
            /// Runs once per process before first use of the type, so every static metadata and
            /// descriptor field below is set before any constructor, serializer or merge call reads
            /// it.
            /// </summary>
            static ActivityOutput()
            {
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

                // The arguments are positional flags whose meaning lives in PropertyMetadata;
                // CreatedBy differs from the other four audit properties only in its third
                // argument, false here and true for the rest.
                CreatedByPropertyMetadata = new PropertyMetadata("CreatedBy", "CreatedBy", false, string.Empty, false, false, false, false, true, false, true, false, true, false, false, false, false, true, null);
                LastModifiedByPropertyMetadata = new PropertyMetadata("LastModifiedBy", "LastModifiedBy", true, string.Empty, false, false, false, false, true, false, true, false, true, false, false, false, false, true, null);
                LastModifiedDatePropertyMetadata = new PropertyMetadata("LastModifiedDate", "LastModifiedDate", true, string.Empty, false, false, false, false, true, false, true, false, true, false, false, false, false, true, null);
                LastMergedByPropertyMetadata = new PropertyMetadata("LastMergedBy", "LastMergedBy", true, string.Empty, false, false, false, false, true, false, true, false, true, false, false, false, false, true, null);
                LastMergedDatePropertyMetadata = new PropertyMetadata("LastMergedDate", "LastMergedDate", true, string.Empty, false, false, false, false, true, false, true, false, true, false, false, false, false, true, null);

                _metadataGetter = obj => obj._metadata;
                _metadataSetter = (obj, val) => obj._metadata = val;
                // Ties the collection to CollectionIndex.Metadata and restricts its element kind
                // to AbstractMetadataKind, the same type tested in
                // GetChildCollectionMetadataForKind.
                MetadataCollectionMetadata = new CollectionMetadata((CollectionIndex)CollectionIndex.Metadata, null, false, false, true, false, false, false, false, null, "All", false, typeof(AbstractMetadataKind), false, true, false, false, true, false, false, false, false, false);

                // The descriptor reads and writes through the public CreatedBy property, not the
                // backing field, and its default-value getter returns null for every object.
                CreatedByPropertyDescriptor = new StringPropertyDescriptor<ActivityOutput>(
                    new PropertyDescriptorInfo(PropertyType.CreatedBy, "CreatedBy", "Created By", null, null, false, false, false, false, false, true, false, obj => null, null),
                    o => CreatedByPropertyMetadata,
                    obj => obj.CreatedBy,
                    (obj, val) => obj.CreatedBy = val,
                    false);
                LastModifiedByPropertyDescriptor = new StringPropertyDescriptor<ActivityOutput>(
                    new PropertyDescriptorInfo(PropertyType.LastModifiedBy, "LastModifiedBy", "Last Modified By", null, null, false, false, false, false, false, true, false, obj => null, null),
                    o => LastModifiedByPropertyMetadata,
                    obj => obj.LastModifiedBy,
                    (obj, val) => obj.LastModifiedBy = val,
                    false);
                // The date descriptors report default(DateTime), that is DateTime.MinValue, as
                // their default and take no trailing flag argument, unlike the string descriptors.
                LastModifiedDatePropertyDescriptor = new DateTimePropertyDescriptor<ActivityOutput>(
                    new PropertyDescriptorInfo(PropertyType.LastModifiedDate, "LastModifiedDate", "Last Modified Date", null, null, false, false, false, false, false, true, false, obj => default(DateTime), null),
                    o => LastModifiedDatePropertyMetadata,
                    obj => obj.LastModifiedDate,
                    (obj, val) => obj.LastModifiedDate = val);
                LastMergedByPropertyDescriptor = new StringPropertyDescriptor<ActivityOutput>(
                    new PropertyDescriptorInfo(PropertyType.LastMergedBy, "LastMergedBy", "Last Merged By", null, null, false, false, false, false, false, true, false, obj => null, null),
                    o => LastMergedByPropertyMetadata,
                    obj => obj.LastMergedBy,
                    (obj, val) => obj.LastMergedBy = val,
                    false);
                LastMergedDatePropertyDescriptor = new DateTimePropertyDescriptor<ActivityOutput>(
                    new PropertyDescriptorInfo(PropertyType.LastMergedDate, "LastMergedDate", "Last Merged Date", null, null, false, false, false, false, false, true, false, obj => default(DateTime), null),
                    o => LastMergedDatePropertyMetadata,
                    obj => obj.LastMergedDate,
                    (obj, val) => obj.LastMergedDate = val);
            }

            /// <summary>
            /// Initializes a new instance of the <see cref="ActivityOutput" /> class.
            /// </summary>
            /// <param name="parent">The parent.</param>
            /// <param name="name">The name.</param>
            public ActivityOutput(ProcessNodes.Activity parent, string name) : this((Interfaces.IParent<ActivityOutput>)parent, name)
            {
            }

            /// <summary>
            /// Initializes a new instance of the <see cref="ActivityOutput" /> class.
            /// </summary>
            /// <param name="parent">The parent.</param>
            /// <param name="name">The name.</param>
            public ActivityOutput(ProcessNodes.HumanActivity parent, string name) : this((Interfaces.IParent<ActivityOutput>)parent, name)
            {
            }

            /// <summary>
            /// Initializes a new instance of the <see cref="ActivityOutput" /> class.
            /// </summary>
            /// <param name="parent">The parent.</param>
            /// <param name="name">The name.</param>
            public ActivityOutput(ProcessNodes.WaitActivity parent, string name) : this((Interfaces.IParent<ActivityOutput>)parent, name)
            {
            }

            /// <summary>
            /// Initializes a new instance of the <see cref="ActivityOutput" /> class.
            /// </summary>
            /// <param name="parent">The parent.</param>
            /// <param name="name">The name.</param>
            public ActivityOutput(ProcessNodes.ConditionalStart parent, string name) : this((Interfaces.IParent<ActivityOutput>)parent, name)
            {
            }

            /// <summary>
            /// Base construction attaches the object to the parent's AbstractObject. OnAfterInit
            /// then runs under the instance write lock, and the finally block releases that lock
            /// even if the hook throws.
            /// </summary>
            public ActivityOutput(ServiceStudio.Model.Interfaces.IParent<ActivityOutput> parent, string name) : base(parent.AsAbstractObject, name)
            {
                EnterWriteLock();
                try
                {
                    OnAfterInit();
                }
                finally
                {
                    ExitWriteLock();
                }
            }

            /// <summary>
            /// Initializes a new instance of the <see cref="ActivityOutput" /> class.
            /// </summary>
            /// <param name="parent">The parent.</param>
            /// <param name="key">The key.</param>
            /// <param name="name">The name.</param>
            internal ActivityOutput(ProcessNodes.Activity parent, ObjectKey key, string name) : this((Interfaces.IParent<ActivityOutput>)parent, key, name)
            {
            }

            /// <summary>
            /// Initializes a new instance of the <see cref="ActivityOutput" /> class.
            /// </summary>
            /// <param name="parent">The parent.</param>
            /// <param name="key">The key.</param>
            /// <param name="name">The name.</param>
            internal ActivityOutput(ProcessNodes.HumanActivity parent, ObjectKey key, string name) : this((Interfaces.IParent<ActivityOutput>)parent, key, name)
            {
            }

            /// <summary>
            /// Initializes a new instance of the <see cref="ActivityOutput" /> class.
            /// </summary>
            /// <param name="parent">The parent.</param>
            /// <param name="key">The key.</param>
            /// <param name="name">The name.</param>
            internal ActivityOutput(ProcessNodes.WaitActivity parent, ObjectKey key, string name) : this((Interfaces.IParent<ActivityOutput>)parent, key, name)
            {
            }

            /// <summary>
            /// Initializes a new instance of the <see cref="ActivityOutput" /> class.
            /// </summary>
            /// <param name="parent">The parent.</param>
            /// <param name="key">The key.</param>
            /// <param name="name">The name.</param>
            internal ActivityOutput(ProcessNodes.ConditionalStart parent, ObjectKey key, string name) : this((Interfaces.IParent<ActivityOutput>)parent, key, name)
            {
            }

            /// <summary>
            /// Keyed constructor, used by CreateActivityOutput and the keyed typed-parent
            /// overloads, so an object can be recreated with a known ObjectKey.
            /// </summary>
            internal ActivityOutput(ServiceStudio.Model.Interfaces.IParent<ActivityOutput> parent, ObjectKey key, string name) : base(parent.AsAbstractObject, key, name)
            {
                // Assigned before OnAfterInit, so initialization hooks see an empty sequence
                // rather than null.
                _metadata = Collections.EmptySequence<AbstractMetadata>();
                EnterWriteLock();
                try
                {
                    OnAfterInit();
                }
                finally
                {
                    ExitWriteLock();
                }
            }

            /// <summary>
            /// Initializes a new instance of the <see cref="ActivityOutput" /> class.
            /// </summary>
            /// <param name="key">The key.</param>
            private ActivityOutput(ObjectKey key) : base(key)
            {
                // Key-only constructor; it takes no lock and does not call OnAfterInit, so the
                // object starts with only its key and an empty Metadata sequence.
                _metadata = (Collections.EmptySequence<AbstractMetadata>());
            }

            /// <summary>
            /// Initializes a new instance of the <see cref="ActivityOutput" /> class.
            /// </summary>
            /// <param name="reader">The reader.</param>
            public ActivityOutput(IUndoDeserializer reader) : base(reader)
            {
            // Preset so the field is never null, even if a read below throws before the metadata
            // is read.
            _metadata = (Collections.EmptySequence<AbstractMetadata>());
                // Fields are read in the same order Serialize writes them, after the base
                // constructor has consumed the base class data; changing the order on either side
                // misaligns every later field.
                reader.Read(out _createdBy);
                reader.Read(out _lastModifiedBy);
                reader.Read(out _lastModifiedDate);
                reader.Read(out _lastMergedBy);
                reader.Read(out _lastMergedDate);
            reader.Read(out _metadata);
                // A null sequence read from the stream becomes an empty sequence, so later code
                // can enumerate Metadata without null checks.
                if (_metadata == null)
                {
            _metadata = Collections.EmptySequence<AbstractMetadata>();
                }
            }

            /// <summary>
            /// This method is intended to serialize the private fields of the object.
            /// </summary>
            /// <param name="writer">Serializer.</param>
            public override void Serialize(IBinarySerializer writer)
            {
                // Base fields are written first, matching the reader constructor, which calls
                // base(reader) before reading these fields.
                base.Serialize(writer);
                // Each audit field is written only when the writer asks for its metadata, in fixed
                // order: CreatedBy, LastModifiedBy, LastModifiedDate, LastMergedBy,
                // LastMergedDate, then Metadata.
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
            // The children are written through the Metadata property as one value, and the reader
            // constructor reads them back as one value.
            if (writer.ShouldSerialize(MetadataCollectionMetadata)) {
                writer.Write(Metadata);
            }
            }

            /// <summary>
            /// Loads the properties of the object from its xml representation.
            /// <param name="loader">Attribute loader.</param>
            /// </summary>
            public override void LoadPropertyAttributes(IObjectAttributeReader loader)
            {
                // Every audit attribute is taken from the loader by its metadata, with no
                // ShouldLoad check; the Metadata children are loaded separately in
                // InnerLoadChildren.
                base.LoadPropertyAttributes(loader);
                _createdBy = loader.GetString(CreatedByPropertyMetadata);
                _lastModifiedBy = loader.GetString(LastModifiedByPropertyMetadata);
                _lastModifiedDate = loader.GetDateTime(LastModifiedDatePropertyMetadata);
                _lastMergedBy = loader.GetString(LastMergedByPropertyMetadata);
                _lastMergedDate = loader.GetDateTime(LastMergedDatePropertyMetadata);
            }

            /// <summary>
            /// Prepares a xml representation of the object.
            /// <param name="saver"></param>
            /// </summary>
            public override void SavePropertyAttributes(IXmlSerializer saver)
            {
                base.SavePropertyAttributes(saver);
                // Each attribute is saved only when the saver's ShouldSave accepts this object and
                // property, so XML output can leave out any audit field.
                if (saver.ShouldSave(this, CreatedByPropertyMetadata)) {
                    saver.AddAttribute(CreatedByPropertyMetadata, _createdBy);
                }
                if (saver.ShouldSave(this, LastModifiedByPropertyMetadata)) {
                    saver.AddAttribute(LastModifiedByPropertyMetadata, _lastModifiedBy);
                }
                if (saver.ShouldSave(this, LastModifiedDatePropertyMetadata)) {
                    saver.AddAttribute(LastModifiedDatePropertyMetadata, _lastModifiedDate);
                }
                if (saver.ShouldSave(this, LastMergedByPropertyMetadata)) {
                    saver.AddAttribute(LastMergedByPropertyMetadata, _lastMergedBy);
                }
                if (saver.ShouldSave(this, LastMergedDatePropertyMetadata)) {
                    saver.AddAttribute(LastMergedDatePropertyMetadata, _lastMergedDate);
                }
            }

            /// <summary>
            ///  Loads the children of the object from its xml representation. 
            /// </summary>
            /// <param name="loader">attribute loader</param>
            protected override void InnerLoadChildren(IXmlDeserializer loader)
            {
            base.InnerLoadChildren(loader);
            // Children are loaded into the Metadata collection index only when the loader accepts
            // the collection metadata, after the base class children.
            if (loader.ShouldLoad(MetadataCollectionMetadata)) {
                                                        loader.LoadChildren(this, (CollectionIndex)CollectionIndex.Metadata);
                                                    }
                }

            /// <summary>
            /// Prepares a xml representation of the object children.
            /// <param name="saver"></param>
            /// </summary>
            public override void SaveChildren(IXmlSerializer saver)
            {
                base.SaveChildren(saver);
                if (saver.ShouldSave(this, MetadataCollectionMetadata)) {
                // The current count is passed alongside the collection, and the saver writes it
                // under MetadataCollectionMetadata.
                saver.SaveChildren(this, MetadataCollectionMetadata, Metadata, Metadata.Count);
                }
            }

            /// <summary>
            /// After a merge, raises an update event for each audit property the wasSet callback
            /// reports as set; properties not reported raise none.
            /// </summary>
            protected override void CallEventsForMergedProperties(Func<PropertyMetadata, bool> wasSet)
            {
                base.CallEventsForMergedProperties(wasSet);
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
            /// Copies each audit property from the matched foreign object unless the match says to
            /// skip it. The explicit cast throws InvalidCastException if the matched object is not
            /// an ActivityOutput.
            /// </summary>
            internal override void MergeRegularProperties(HashSet<PropertyMetadata> skippedProperties)
            {
                base.MergeRegularProperties(skippedProperties);

                var originMatchedObject = (ActivityOutput) Match.ForeignObject;

                // A skipped property goes into skippedProperties so the caller can see which were
                // not taken over; otherwise the value is set with SetReason.Merge. For example, if
                // only LastMergedDate is skipped, the set receives that one entry and the other
                // four values come from the foreign object.
                if (Match.SkipProperty(CreatedByPropertyMetadata)) {
                    skippedProperties.Add(CreatedByPropertyMetadata );
                }
                else {
                    SetCreatedBy(originMatchedObject.CreatedBy, SetReason.Merge);
                }

                if (Match.SkipProperty(LastModifiedByPropertyMetadata)) {
                    skippedProperties.Add(LastModifiedByPropertyMetadata );
                }
                else {
                    SetLastModifiedBy(originMatchedObject.LastModifiedBy, SetReason.Merge);
                }

                if (Match.SkipProperty(LastModifiedDatePropertyMetadata)) {
                    skippedProperties.Add(LastModifiedDatePropertyMetadata );
                }
                else {
                    SetLastModifiedDate(originMatchedObject.LastModifiedDate, SetReason.Merge);
                }

                if (Match.SkipProperty(LastMergedByPropertyMetadata)) {
                    skippedProperties.Add(LastMergedByPropertyMetadata );
                }
                else {
                    SetLastMergedBy(originMatchedObject.LastMergedBy, SetReason.Merge);
                }

                if (Match.SkipProperty(LastMergedDatePropertyMetadata)) {
                    skippedProperties.Add(LastMergedDatePropertyMetadata );
                }
                else {
                    SetLastMergedDate(originMatchedObject.LastMergedDate, SetReason.Merge);
                }
            }
            #endregion
        
            #region --- EMIT-BEGIN: AbstractVariable base methods implementation ---
            
            /// <summary>
            /// The variable type exposed to AbstractVariable code is the Type property, and its
            /// metadata is TypePropertyMetadata.
            /// </summary>
            public sealed override AbstractType VariableType { get { return Type; } }
            public sealed override PropertyMetadata VariableTypePropertyMetadata { get { return TypePropertyMetadata; } }
            #endregion
            
            #region --- EMIT-BEGIN: TAbstractVariable base methods implementation ---

            /// <summary>
            /// Always returns false, so an activity output is not excluded from scope for any
            /// context or edited property.
            /// </summary>
            protected sealed override bool InnerExcludeFromScope(AbstractObject context, PropertyDescriptor propertyInEdition)
            {
                return false;
            }
            
            /// <summary>
            /// Called when scope information is necessary and its reference is unknown.
            /// </summary>
            /// <param name="parent">The lexically surrounding scope.</param>
            /// <param name="context">The object in whose scope it is entered.</param>
            /// <returns>The new scope entry.</returns>
            public sealed override ScopeEntry AsScopeEntry(ScopeEntry parent, AbstractObject context)
            {
                // Wraps this output in a new ActivityOutputScopeEntry under the given parent scope
                // on each call.
                return new ActivityOutputScopeEntry(parent, context, this);
            }

            /// <summary>
            /// Creates the top level scope entries cache.
            /// </summary>
            /// <returns></returns>
            protected override ScopeCache CreateTopLevelScopeEntriesCache()
            {
                // Top-level scope entries come from an ActivityOutputScopeCache bound to this
                // instance.
                return new ActivityOutputScopeCache(this);
            }
            
            /// <summary>
            /// Gets the specific property collection.
            /// </summary>
            /// <value>The specific property descriptor collection.</value>
            protected override List<IPropertyDescriptor> SpecificPropertyCollection
            {
                get
                {
                    // Built without a lock of its own; PropertyCollection reads it while holding
                    // the type lock, so through that path the list is built once.
                    if (specificProperties == null)
                    {
                        // Order: the five audit descriptors, then a wrapper exposing the Metadata
                        // children under the name "Metadata".
                        specificProperties = new List<IPropertyDescriptor>
                                                 {
                                                    CreatedByPropertyDescriptor,
                                                    LastModifiedByPropertyDescriptor,
                                                    LastModifiedDatePropertyDescriptor,
                                                    LastMergedByPropertyDescriptor,
                                                    LastMergedDatePropertyDescriptor,
                                                    new ChildrenWrapperPropertyDescriptor((CollectionIndex)CollectionIndex.Metadata, "Metadata")
                                                 };
                    }
                    return specificProperties;
                }
            }

            /// <summary>
            /// Gets the property collection.
            /// </summary>
            /// <value>The property descriptor collection.</value>
            protected override List<IPropertyDescriptor> PropertyCollection
            {
                get
                {
                    // Locks on the type object because the lists are static and shared; concurrent
                    // first calls on different instances build them only once.
                    lock (typeof (ActivityOutput))
                    {
                        if (inheritedProperties == null)
                        {
                            // Descriptors inherited from the base classes come first, ahead of the
                            // specific ones.
                            inheritedProperties = new List<IPropertyDescriptor>
                                                {
                                                    AbstractVariable.NamePropertyDescriptor,
                                                    AbstractScopedVariableWithDefaultValue.DefaultValuePropertyDescriptor,
                                                    AbstractOutputParameter.DescriptionPropertyDescriptor,
                                                    AbstractActivityOutput.TypePropertyDescriptor,
                                                    AbstractActivityOutput.ActivityInputPropertyDescriptor
                                                };
                        }

                        if (propertyCollection == null)
                        {
                            // Combined list is inherited plus specific descriptors, after which
                            // CustomizePropertiesOrder may reorder it; the ordered result is
                            // cached, so the reordering runs only on the first call that finds the
                            // list null.
                            propertyCollection = new List<IPropertyDescriptor>();
                            propertyCollection.AddRange(inheritedProperties);
                            propertyCollection.AddRange(SpecificPropertyCollection);
                            CustomizePropertiesOrder(propertyCollection);
                        }
                        return propertyCollection;
                    }
                }
            }
            
            protected override void InvalidateDependentsOnCompilationInterfaceHashInvalidated()
            {
                // Base invalidation runs first; then each SyntheticInputParameter that refers to
                // this object and has it as ConcreteInputParameter gets its CompilationInterface
                // hash invalidated.
                base.InvalidateDependentsOnCompilationInterfaceHashInvalidated();

                // Invalidations of dependants due to a change in the CompilationInterface of a variable
                this.ReferersOfType<SyntheticInputParameter>().Where(e => e.ConcreteInputParameter == this).Apply(o => o.InvalidateHashes(HashType.CompilationInterface));
            }
            
            /// <summary>
            /// Calls addUsage with the elements metadata model feature when any metadata
            /// of this object does not belong to that feature.
            /// </summary>
            /// <param name="addUsage">Action which receives the model feature or content
            /// type usage and the descriptor for the property that uses it.</param>
            protected override void InnerAddModelFeaturesUsages(Action<ModelFeature, PropertyDescriptor> addUsage)
            {
                // The base class usages are reported first.
                base.InnerAddModelFeaturesUsages(addUsage);

                // At most one usage is reported, however many children match. Metadata whose kind
                // has no model feature or a feature other than ElementsMetadata triggers it. Empty
                // Metadata reports nothing; three children with one non-matching feature report
                // ElementsMetadata once, with a null property descriptor.
                if (Metadata.Any(c => c.AbstractObjectKind.ModelFeature == null || c.AbstractObjectKind.ModelFeature != ModelFeatures.ModelFeatures.ElementsMetadata))
                {
                    addUsage(ModelFeatures.ModelFeatures.ElementsMetadata, null);
                }
            }
            
            /// <summary>
            /// Creates an instance of Variables.ActivityOutput.
            /// </summary>
            /// <param name="parent"></param>
            /// <param name="localKey">Object's LocalKeyValue.</param>
            /// <param name="name"></param>
            /// <returns></returns>
            public static ActivityOutput CreateActivityOutput(Interfaces.IParent<ActivityOutput> parent, LocalKeyValue localKey, string name)
            {
                // The local key becomes a full ObjectKey and goes to the keyed constructor, which
                // sets empty Metadata and runs OnAfterInit under the write lock.
                return new ActivityOutput(parent, localKey.ToObjectKey(), name);
            }

            /// <summary>
            /// Refresh the state of this object according to this models logic.
            /// </summary>
            /// <param name="reason">What triggered this call.</param>
            /// <param name="wasSet">returns true if a property was explicitly set</param>
            /// <param name="additionalDataGetter">Getter for additional data</param>
            internal override void RefreshState(RefreshReason reason, Func<PropertyMetadata, bool> wasSet, Func<string, IImportAdditionalData> additionalDataGetter)
            {
                // Base refresh runs first; the synthetic input logic below acts only when
                // ActivityInput was explicitly set and the parent is not a ProcessNodes.Activity.
                base.RefreshState(reason, wasSet, additionalDataGetter);

                if (wasSet(ActivityInputPropertyMetadata) && !(GetParent() is ProcessNodes.Activity)) {
                    // The first lookup passes false, and its result may be null.
                    var inputParameter = GetSyntheticInputParameter(false);                    
                    
                    if (inputParameter != null) {
                        // Four cases follow: a found parameter is deleted when the input becomes
                        // Constant; otherwise it takes this output's IsMandatory. With none found,
                        // a non-Constant input makes the call with true. With none found and a
                        // Constant input, nothing happens.
                        if (ActivityInput == ActivityInputType.Constant)
                        {
                            inputParameter.Delete();
                        }
                        else
                        {
                            inputParameter.IsMandatory = IsMandatory;
                        }
                    }
                    else if(ActivityInput != ActivityInputType.Constant)
                    {
                        // The result is ignored here; only the call's effect on the model matters
                        // to this method.
                        GetSyntheticInputParameter(true);
                    }
                }
            }

            #endregion --- EMIT-END
            
            #region --- EMIT-BEGIN: AbstractVariable base methods implementation ---

           internal override void InnerVerify(Action<VerifyMessage> addMessage)
           {
               // Base verification messages are added first.
               base.InnerVerify(addMessage);

               // Reports an error when a mandatory output that is not event generated belongs to
               // an IEventConsumer parent with a non-null EventProvider. The last argument reads
               // "Start On" for a ConditionalStart parent and "Close On" for any other such
               // parent.
               if (IsMandatory && !IsEventGenerated && GetParent() is Interfaces.IEventConsumer eventConsumerParent && eventConsumerParent.EventProvider != null)
               {
                   addMessage(new VerifyMessage(this, AbstractActivityOutput.ActivityInputPropertyDescriptor, VerifyMessageId.OnlyImplicitCanBeMandatoryActivity, DisplayName, GetParent().DisplayName, GetParent() is ProcessNodes.ConditionalStart ? "Start On" : "Close On"));
               }
           }
            #endregion --- EMIT-END
        }
        
        public sealed partial class AdvancedQueryParameter: AbstractQueryParameter, IParameter, IInputParameter, ISQLInputParameter
        {
            #region --- EMIT-BEGIN: ISQLInputParameter interface members implementation ---
            
            #region IParameter

            /// <summary>
            /// The generic parameter data type maps to Type. On set, the value goes through TryCast
            /// to AbstractDatabaseType, with "DataType" as the property name passed along.
            /// </summary>
            ITypeSignature IParameter.DataType
            {
                get
                {
                    return Type;
                }
                set
                {
                    Type = ServiceStudio.Model.API.V1.ModelExtensions.TryCast<AbstractDatabaseType>(this, value, "DataType");
                }
            }

            /// <summary>
            /// The name setter goes through SetName, not the Name property setter.
            /// </summary>
            string IParameter.Name { get { return Name; } set { SetName(value); } }
            
            ISequence<IMetadata> IParameter.Metadata
            {
                // Each read builds a new wrapper whose delegate reads Metadata when enumerated,
                // mapping each AbstractMetadata to itself as IMetadata.
                get { return new SequenceOfModelObjects<IMetadata, AbstractMetadata>(() => Metadata, c => c); }
            }
            
            /// <summary>
            /// Creates metadata through ModelFactory with this parameter as parent, null as the
            /// second argument, and the given name and managedBy.
            /// </summary>
            T IParameter.CreateMetadata<T>(string name, string managedBy) { return ModelFactory.Create<T>(this, null, name, managedBy); }
            
            #endregion /IParameter
            
            /// <summary>
            /// The ISQLInputParameter members below forward straight to this class's own
            /// properties, in both directions.
            /// </summary>
            string ISQLInputParameter.CreatedBy
            {
                get
                {
                    return CreatedBy;
                }
                set
                {
                    CreatedBy = value;
                }
            }

            BridaNia.Model.Types.IBasicType ISQLInputParameter.DataType
            {
                get
                {
                    // An explicit cast, so reading the value throws InvalidCastException if the
                    // current Type does not implement IBasicType.
                    return (BridaNia.Model.Types.IBasicType)Type;
                }
                set
                {
                    // The setter uses the same TryCast to AbstractDatabaseType as
                    // IParameter.DataType, so both interfaces assign Type the same way.
                    Type = ServiceStudio.Model.API.V1.ModelExtensions.TryCast<AbstractDatabaseType>(this, value, "DataType");
                }
            }

            bool ISQLInputParameter.ExpandInline
            {
                get
                {
                    return ExpandInline;
                }
                set
                {
                    ExpandInline = value;
                }
            }
        
            string ISQLInputParameter.LastMergedBy
            {
                get
                {
                    return LastMergedBy;
                }
                set
                {
                    LastMergedBy = value;
                }
            }
        
            DateTime ISQLInputParameter.LastMergedDate
            {
                get
                {
                    return LastMergedDate;
                }
                set
                {
                    LastMergedDate = value;
                }
            }
        
            string ISQLInputParameter.LastModifiedBy
            {
                get
                {
                    return LastModifiedBy;
                }
                set
                {
                    LastModifiedBy = value;
                }
            }
        
            DateTime ISQLInputParameter.LastModifiedDate
            {
                get
                {
                    return LastModifiedDate;
                }
                set
                {
                    LastModifiedDate = value;
                }
            }

            IEnumerable<string> ISQLInputParameter.TextResourcesIds
            {
                get
                {
                    // Ids come from GetTextResourcesIds on each read.
                    return GetTextResourcesIds();
                }
            }

            IEnumerable<ITextResource> ISQLInputParameter.TextResources
            {
                get
                {
                    // Yields an empty sequence when TextResources is null or its Resources is
                    // null, so callers can always enumerate the result.
                    return TextResources?.Resources ?? Enumerable.Empty<ITextResource>();
                }
            }
            #endregion --- EMIT-END
        }
    }
}
