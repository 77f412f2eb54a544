/*
 * Holds the property plumbing for an output parameter that carries five audit fields (created by,
 * last modified by and date, last merged by and date) and a child Metadata collection. A static
 * constructor builds, once per type, raw field getter and setter delegates, the PropertyMetadata
 * that gates saving, loading and merging of each field, and the property descriptors that expose
 * the fields for editing. Instances start with an empty Metadata collection or are filled from an
 * undo stream. The binary, XML attribute and XML child paths then write and read the same fields,
 * each gated by its metadata object. Merge copies each field from the matched foreign object
 * unless the match skips it, and the full property list is assembled lazily under a type lock.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ServiceStudio.Undo;
using ServiceStudio.Serialization;
using BridaNia.MetaModel;
using BridaNia.Model.Implementation;
using BridaNia.ObjectKeys;
using ServiceStudio.Merge;
using JetBrains.Annotations;
using ServiceStudio.CopyPaste;
using ServiceStudio.Model;
using ServiceStudio.ModelFeatures;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Scope;
using ServiceStudio.WeakReferences;

namespace ServiceStudio.Model {
    public static partial class Variables {
        //------------------------------------------------------------------------------------------

        public sealed partial class SerializableOutputParameter : AbstractSerializableOutputParameter {
            /// <summary>
            /// Raw field accessors built in the static constructor; they read and write the backing
            /// fields directly, bypassing the CreatedBy and other public properties and their
            /// setters.
            /// </summary>
            private static readonly Func<SerializableOutputParameter, string> _createdByGetter;
            private static readonly Func<SerializableOutputParameter, string> _lastModifiedByGetter;
            private static readonly Func<SerializableOutputParameter, DateTime> _lastModifiedDateGetter;
            private static readonly Func<SerializableOutputParameter, string> _lastMergedByGetter;
            private static readonly Func<SerializableOutputParameter, DateTime> _lastMergedDateGetter;
            private static readonly Action<SerializableOutputParameter, string> _createdBySetter;
            private static readonly Action<SerializableOutputParameter, string> _lastModifiedBySetter;
            private static readonly Action<SerializableOutputParameter, DateTime> _lastModifiedDateSetter;
            private static readonly Action<SerializableOutputParameter, string> _lastMergedBySetter;
            private static readonly Action<SerializableOutputParameter, DateTime> _lastMergedDateSetter;
            /// <summary>
            /// Per-property metadata objects; serializers, the XML saver and the merge match all
            /// use these instances as keys to decide whether a field is written, read or copied.
            /// </summary>
            public static readonly PropertyMetadata CreatedByPropertyMetadata;
            public static readonly PropertyMetadata LastModifiedByPropertyMetadata;
            public static readonly PropertyMetadata LastModifiedDatePropertyMetadata;
            public static readonly PropertyMetadata LastMergedByPropertyMetadata;
            public static readonly PropertyMetadata LastMergedDatePropertyMetadata;
            /// <summary>
            /// Editor-facing descriptors; each pairs a PropertyDescriptorInfo with lambdas that
            /// read and write through the public properties rather than the raw fields.
            /// </summary>
            public static readonly StringPropertyDescriptor<SerializableOutputParameter> CreatedByPropertyDescriptor;
            public static readonly StringPropertyDescriptor<SerializableOutputParameter> LastModifiedByPropertyDescriptor;
            public static readonly DateTimePropertyDescriptor<SerializableOutputParameter> LastModifiedDatePropertyDescriptor;
            public static readonly StringPropertyDescriptor<SerializableOutputParameter> LastMergedByPropertyDescriptor;
            public static readonly DateTimePropertyDescriptor<SerializableOutputParameter> LastMergedDatePropertyDescriptor;
            /// <summary>
            /// Type-wide caches filled on first use: specificProperties holds the descriptors
            /// declared on this class, and inheritedProperties holds those taken from base classes.
            /// </summary>
            private static List<IPropertyDescriptor> specificProperties;
            private static List<IPropertyDescriptor> inheritedProperties;

            /// <summary>
            /// Runs once before the type is first used, so every metadata object and descriptor
            /// exists before any instance serializes, loads or merges.
            /// </summary>
            static SerializableOutputParameter() {
                _createdByGetter = (SerializableOutputParameter obj) => { return obj._createdBy; };
                _createdBySetter = (SerializableOutputParameter obj, string val) => { obj._createdBy = val; };
                _lastModifiedByGetter = (SerializableOutputParameter obj) => { return obj._lastModifiedBy; };
                _lastModifiedBySetter = (SerializableOutputParameter obj, string val) => { obj._lastModifiedBy = val; };
                _lastModifiedDateGetter = (SerializableOutputParameter obj) => { return obj._lastModifiedDate; };
                _lastModifiedDateSetter = (SerializableOutputParameter obj, DateTime val) => { obj._lastModifiedDate = val; };
                _lastMergedByGetter = (SerializableOutputParameter obj) => { return obj._lastMergedBy; };
                _lastMergedBySetter = (SerializableOutputParameter obj, string val) => { obj._lastMergedBy = val; };
                _lastMergedDateGetter = (SerializableOutputParameter obj) => { return obj._lastMergedDate; };
                _lastMergedDateSetter = (SerializableOutputParameter obj, DateTime val) => { obj._lastMergedDate = val; };

                // CreatedBy differs from the other four audit fields only in the third argument,
                // false instead of true; all five use string.Empty as the default text, the
                // DateTime fields included.
                CreatedByPropertyMetadata = new PropertyMetadata("CreatedBy", "CreatedBy", false, string.Empty, false, false, false, false, true, false, true, false, true, false, false, false, false, true);
                LastModifiedByPropertyMetadata = new PropertyMetadata("LastModifiedBy", "LastModifiedBy", true, string.Empty, false, false, false, false, true, false, true, false, true, false, false, false, false, true);
                LastModifiedDatePropertyMetadata = new PropertyMetadata("LastModifiedDate", "LastModifiedDate", true, string.Empty, false, false, false, false, true, false, true, false, true, false, false, false, false, true);
                LastMergedByPropertyMetadata = new PropertyMetadata("LastMergedBy", "LastMergedBy", true, string.Empty, false, false, false, false, true, false, true, false, true, false, false, false, false, true);
                LastMergedDatePropertyMetadata = new PropertyMetadata("LastMergedDate", "LastMergedDate", true, string.Empty, false, false, false, false, true, false, true, false, true, false, false, false, false, true);

                // Metadata
                _metadataGetter = (SerializableOutputParameter obj) => { return obj._metadata; };
                // Accessors for the Metadata collection field, kept alongside those of the audit
                // fields.
                _metadataSetter = (SerializableOutputParameter obj, ISSSequence<AbstractMetadata> val) => { obj._metadata = val; };

                // Describes the Metadata child collection, keyed by CollectionIndex.Metadata and
                // typed to AbstractMetadataKind; Serialize, SaveChildren and InnerLoadChildren
                // each check it before touching the collection.
                MetadataCollectionMetadata = new CollectionMetadata(
                    CollectionIndex.Metadata,
                    null, false, false, true, false, false, false, false, null,
                    "All",
                    false,
                    typeof(AbstractMetadataKind), false, true, false, false, true, false, false, false, false, false
                );

                // Default-value lambdas return null for the string descriptors and
                // default(DateTime) for the date descriptors, matching each field's type.
                CreatedByPropertyDescriptor = new StringPropertyDescriptor<SerializableOutputParameter>(
                    new PropertyDescriptorInfo(
                        
                        BridaNia.MetaModel.Enumerations.PropertyType.CreatedBy,
                        "CreatedBy", "Created By", null, null,
                        false, false, false, false, false, true, false,
                        obj => { return null; }
                    ),
                    (SerializableOutputParameter o) => { return CreatedByPropertyMetadata; },
                    (SerializableOutputParameter obj_) => { return obj_.CreatedBy; },
                    (SerializableOutputParameter obj_, string val) => { obj_.CreatedBy = val; }
                );
                LastModifiedByPropertyDescriptor = new StringPropertyDescriptor<SerializableOutputParameter>(
                    new PropertyDescriptorInfo(
                        
                        BridaNia.MetaModel.Enumerations.PropertyType.LastModifiedBy,
                        "LastModifiedBy", "Last Modified By", null, null,
                        false, false, false, false, false, true, false,
                        obj => { return null; }
                    ),
                    (SerializableOutputParameter o) => { return LastModifiedByPropertyMetadata; },
                    (SerializableOutputParameter obj_) => { return obj_.LastModifiedBy; },
                    (SerializableOutputParameter obj_, string val) => { obj_.LastModifiedBy = val; }
                );
                LastModifiedDatePropertyDescriptor = new DateTimePropertyDescriptor<SerializableOutputParameter>(
                    new PropertyDescriptorInfo(
                        
                        BridaNia.MetaModel.Enumerations.PropertyType.LastModifiedDate,
                        "LastModifiedDate", "Last Modified Date", null, null,
                        false, false, false, false, false, true, false,
                        obj => { return default(DateTime); }
                    ),
                    (SerializableOutputParameter o) => { return LastModifiedDatePropertyMetadata; },
                    (SerializableOutputParameter obj_) => { return obj_.LastModifiedDate; },
                    (SerializableOutputParameter obj_, DateTime val) => { obj_.LastModifiedDate = val; }
                );
                LastMergedByPropertyDescriptor = new StringPropertyDescriptor<SerializableOutputParameter>(
                    new PropertyDescriptorInfo(
                        
                        BridaNia.MetaModel.Enumerations.PropertyType.LastMergedBy,
                        "LastMergedBy", "Last Merged By", null, null,
                        false, false, false, false, false, true, false,
                        obj => { return null; }
                    ),
                    (SerializableOutputParameter o) => { return LastMergedByPropertyMetadata; },
                    (SerializableOutputParameter obj_) => { return obj_.LastMergedBy; },
                    (SerializableOutputParameter obj_, string val) => { obj_.LastMergedBy = val; }
                );
                LastMergedDatePropertyDescriptor = new DateTimePropertyDescriptor<SerializableOutputParameter>(
                    new PropertyDescriptorInfo(
                        
                        BridaNia.MetaModel.Enumerations.PropertyType.LastMergedDate,
                        "LastMergedDate", "Last Merged Date", null, null,
                        false, false, false, false, false, true, false,
                        obj => { return default(DateTime); }
                    ),
                    (SerializableOutputParameter o) => { return LastMergedDatePropertyMetadata; },
                    (SerializableOutputParameter obj_) => { return obj_.LastMergedDate; },
                    (SerializableOutputParameter obj_, DateTime val) => { obj_.LastMergedDate = val; }
                );
            }

            //------------------------------------------------------------------------------------------

            public SerializableOutputParameter(Flows.WebServiceMethod parent, string name) : this(((IParent<SerializableOutputParameter>)parent), name) {}

            /// <summary>
            /// Typed constructors cast their parent to IParent&lt;SerializableOutputParameter&gt;
            /// and forward to the general constructor, so both parent kinds build the object the
            /// same way.
            /// </summary>
            public SerializableOutputParameter(Flows.AbstractServiceAPIMethod parent, string name) : this(((IParent<SerializableOutputParameter>)parent), name) {}

            // Constructor for new objects; the typed constructors above route through here.
            public SerializableOutputParameter(IParent<SerializableOutputParameter> parent, string name) : base(parent.AsAbstractObject, name) {
                // New objects start with an empty sequence instead of null, so Metadata.Count and
                // Metadata.Any can be used without a null check.
                _metadata = Collections.EmptySequence<AbstractMetadata>();
            }

            // Constructor for new objects whose key is already known.
            internal SerializableOutputParameter(IParent<SerializableOutputParameter> parent, BridaNia.ObjectKeys.ObjectKey key, string name) : base(parent.AsAbstractObject, key, name) {
                _metadata = Collections.EmptySequence<AbstractMetadata>();
            }

            /// <summary>
            /// Key-only constructor with no parent or name; it still sets Metadata to an empty
            /// sequence.
            /// </summary>
            private SerializableOutputParameter(BridaNia.ObjectKeys.ObjectKey key) : base(key) {
                _metadata = Collections.EmptySequence<AbstractMetadata>();
            }

            // This constructor is used when loading from an IUndoDeserializer.
            public SerializableOutputParameter(IUndoDeserializer reader) : base(reader) {
                // Metadata is set to empty first, so the object holds a valid collection even
                // before the stream's collection is read.
                _metadata = Collections.EmptySequence<AbstractMetadata>();
                // Fields are read in the same order Serialize writes them: createdBy,
                // lastModifiedBy, lastModifiedDate, lastMergedBy, lastMergedDate, then Metadata.
                // Changing the order on one side without the other shifts every later read onto
                // the wrong field.
                reader.Read(out _createdBy); 
                reader.Read(out _lastModifiedBy); 
                reader.Read(out _lastModifiedDate); 
                reader.Read(out _lastMergedBy); 
                reader.Read(out _lastMergedDate);                 // Metadata
                reader.Read<ISSSequence<AbstractMetadata>>(out _metadata);
                // A null collection from the stream is replaced with an empty one, keeping the
                // non-null rule the constructors set up.
                if (_metadata == null) {
                    _metadata = Collections.EmptySequence<AbstractMetadata>();
                }
            }

            #region Serialization / Deserialization

            /// <summary>
            /// Base-class data is written first, then each field of this class only when the
            /// writer's ShouldSerialize accepts its metadata.
            /// </summary>
            public override void Serialize(IBinarySerializer writer) {
                base.Serialize(writer);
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
                }                // Metadata
                if (writer.ShouldSerialize(MetadataCollectionMetadata)) {
                    writer.Write(this.Metadata);
                }
            }

            /// <summary>
            /// Each audit field is read from the attribute keyed by its metadata, replacing the
            /// constructor's value; the Metadata children are loaded separately, in
            /// InnerLoadChildren.
            /// </summary>
            public override void LoadPropertyAttributes(IObjectAttributeReader loader) {
                base.LoadPropertyAttributes(loader);
                _createdBy = loader.GetString(CreatedByPropertyMetadata);
                _lastModifiedBy = loader.GetString(LastModifiedByPropertyMetadata);
                _lastModifiedDate = loader.GetDateTime(LastModifiedDatePropertyMetadata);
                _lastMergedBy = loader.GetString(LastMergedByPropertyMetadata);
                _lastMergedDate = loader.GetDateTime(LastMergedDatePropertyMetadata);

            }
            /// <summary>
            /// An attribute is written only when ShouldSave accepts both this object and that
            /// property's metadata; base attributes come first.
            /// </summary>
            public override void SavePropertyAttributes(IXmlSerializer saver) {
                base.SavePropertyAttributes(saver);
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
            /// The Metadata collection is filled from XML child elements under
            /// CollectionIndex.Metadata, and only when the loader accepts that collection's
            /// metadata.
            /// </summary>
            protected override void InnerLoadChildren(IXmlDeserializer loader) {
                base.InnerLoadChildren(loader);
                if (loader.ShouldLoad(MetadataCollectionMetadata)) {
                    loader.LoadChildren(this, CollectionIndex.Metadata);
                }
            }

            /// <summary>
            /// Passes the Metadata collection itself together with its Count, so the saver knows
            /// how many children to write.
            /// </summary>
            public override void SaveChildren(IXmlSerializer saver) {
                base.SaveChildren(saver);
                if (saver.ShouldSave(this, MetadataCollectionMetadata)) {
                    saver.SaveChildren<AbstractMetadata>(this, MetadataCollectionMetadata, this.Metadata, this.Metadata.Count);
                }
            }

            /// <summary>
            /// After a merge, the base class raises its own events first; then a property update is
            /// raised only for the audit fields that wasSet reports as set.
            /// </summary>
            protected override void CallEventsForMergedProperties(Func<PropertyMetadata, bool> wasSet) {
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

            #endregion

            #region Merge

            /// <summary>
            /// For each audit field, either adds its metadata to skippedProperties when the match
            /// says to skip it, or copies the foreign value with SetReason.Merge. For example, if
            /// only LastMergedDate is skipped, four setters run and skippedProperties gains one
            /// entry.
            /// </summary>
            internal override void MergeRegularProperties(HashSet<PropertyMetadata> skippedProperties) {
                base.MergeRegularProperties(skippedProperties);

                // Match.ForeignObject is cast to this class so that its audit properties can be
                // read and copied.
                var matchSerializableOutputParameter = (SerializableOutputParameter)Match.ForeignObject;
                if (Match.SkipProperty(CreatedByPropertyMetadata)) {
                    skippedProperties.Add(CreatedByPropertyMetadata);
                } else {
                    SetCreatedBy(matchSerializableOutputParameter.CreatedBy, SetReason.Merge);
                }
                if (Match.SkipProperty(LastModifiedByPropertyMetadata)) {
                    skippedProperties.Add(LastModifiedByPropertyMetadata);
                } else {
                    SetLastModifiedBy(matchSerializableOutputParameter.LastModifiedBy, SetReason.Merge);
                }
                if (Match.SkipProperty(LastModifiedDatePropertyMetadata)) {
                    skippedProperties.Add(LastModifiedDatePropertyMetadata);
                } else {
                    SetLastModifiedDate(matchSerializableOutputParameter.LastModifiedDate, SetReason.Merge);
                }
                if (Match.SkipProperty(LastMergedByPropertyMetadata)) {
                    skippedProperties.Add(LastMergedByPropertyMetadata);
                } else {
                    SetLastMergedBy(matchSerializableOutputParameter.LastMergedBy, SetReason.Merge);
                }
                if (Match.SkipProperty(LastMergedDatePropertyMetadata)) {
                    skippedProperties.Add(LastMergedDatePropertyMetadata);
                } else {
                    SetLastMergedDate(matchSerializableOutputParameter.LastMergedDate, SetReason.Merge);
                }
            }

            #endregion

            #region Abstract 

            /// <summary>
            /// The variable's type is the Type property, and its type metadata is the
            /// TypePropertyMetadata of AbstractSerializableOutputParameter.
            /// </summary>
            public override sealed AbstractType VariableType {
                get { return Type; }
            }

            public override sealed PropertyMetadata VariableTypePropertyMetadata { get { return AbstractSerializableOutputParameter.TypePropertyMetadata; } }

            /// <summary>
            /// Returns false for every context and every edited property, so this override never
            /// excludes the parameter from scope.
            /// </summary>
            protected override sealed bool InnerExcludeFromScope(AbstractObject context, PropertyDescriptor propertyInEdition) {
                return false;
            }

            /// <summary>
            /// Scope entries and the top-level scope cache use classes specific to this type, each
            /// built around this parameter.
            /// </summary>
            public override sealed ScopeEntry AsScopeEntry(ScopeEntry parent, AbstractObject context) {
                return new SerializableOutputParameterScopeEntry(parent, context, this);
            }

            protected override ScopeCache CreateTopLevelScopeEntriesCache() {
                return new SerializableOutputParameterScopeCache(this);
            }

            #endregion

            #region PropertyCollection

            /// <summary>
            /// Built on first access and then cached: the five audit descriptors in declaration
            /// order, then a wrapper that presents the Metadata child collection as a property.
            /// </summary>
            protected override System.Collections.Generic.List<IPropertyDescriptor> SpecificPropertyCollection {
                get { return specificProperties ?? (specificProperties = new System.Collections.Generic.List<IPropertyDescriptor> { 
                    CreatedByPropertyDescriptor, LastModifiedByPropertyDescriptor, LastModifiedDatePropertyDescriptor, LastMergedByPropertyDescriptor, LastMergedDatePropertyDescriptor,
                new ChildrenWrapperPropertyDescriptor(CollectionIndex.Metadata, "Metadata") }); }
            }

            /// <summary>
            /// Type-wide cache for the full property list; volatile, so a list stored by one thread
            /// is visible to other threads.
            /// </summary>
            [CanBeNull]
            static private protected volatile System.Collections.Generic.List<IPropertyDescriptor> propertyCollection;

            /// <summary>
            /// The type lock makes building both lists a one-time step taken by a single thread.
            /// Before CustomizePropertiesOrder runs, the order is Name, DefaultValue, Description
            /// and Type, then CreatedBy through LastMergedDate, then Metadata; later calls return
            /// the same cached list.
            /// </summary>
            protected override System.Collections.Generic.List<IPropertyDescriptor> PropertyCollection {
                get {
                    lock (typeof(SerializableOutputParameter)) {
                        if (inheritedProperties == null) { 
                            inheritedProperties = new System.Collections.Generic.List<IPropertyDescriptor> { 
                                NamePropertyDescriptor, AbstractScopedVariableWithDefaultValue.DefaultValuePropertyDescriptor, AbstractOutputParameter.DescriptionPropertyDescriptor, AbstractSerializableOutputParameter.TypePropertyDescriptor}; 
                        }
                        if (propertyCollection == null) {
                            propertyCollection = new System.Collections.Generic.List<IPropertyDescriptor>();
                            propertyCollection.AddRange(inheritedProperties);
                            propertyCollection.AddRange(SpecificPropertyCollection);
                            CustomizePropertiesOrder(propertyCollection);
                        } 
                        return propertyCollection;
                    }

                }
            }

            #endregion

            #region Usages

            protected override void InnerAddModelFeaturesUsages(Action<BridaNia.MetaModel.ModelFeatures.ModelFeature, PropertyDescriptor> addUsage) {
                base.InnerAddModelFeaturesUsages(addUsage);

                // Reports the ElementsMetadata feature when at least one metadata child has a kind
                // whose ModelFeature is null or is some feature other than ElementsMetadata; an
                // empty Metadata collection adds no usage here.
                if (this.Metadata.Any(c => c.AbstractObjectKind.ModelFeature == null || c.AbstractObjectKind.ModelFeature != ModelFeatures.ModelFeatures.ElementsMetadata)) {
                    addUsage(ModelFeatures.ModelFeatures.ElementsMetadata,
                        null
                    );
                }
            }

            #endregion

            #region Property Metadata

            /// <summary>
            /// The collection metadata and the Metadata field accessors are declared here and
            /// assigned in the static constructor above.
            /// </summary>
            public static readonly CollectionMetadata MetadataCollectionMetadata;

            private static readonly Func<SerializableOutputParameter, ISSSequence<AbstractMetadata>> _metadataGetter;

            private static readonly Action<SerializableOutputParameter, ISSSequence<AbstractMetadata>> _metadataSetter;

            #endregion

        }

    } // End of Variables class
    //------------------------------------------------------------------------------------------
} // End of ServiceStudio.Model partial namespace
