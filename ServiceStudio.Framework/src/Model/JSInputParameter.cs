/*
 * Defines the model object for an input parameter whose parent is a JavaScript node. It holds a
 * data type reference, a record of the type's name for when that reference is unbound, five audit
 * strings and dates, a folder reference and a metadata collection. The static constructor builds
 * its parts in order: raw field accessors, per-property metadata, collection metadata,
 * property-level accessors, and finally descriptors that combine them, so each descriptor depends
 * on everything built before it. Instance state moves through undo deserialization, binary
 * serialization, XML load and save, reference replacement and cleanup, name-based rebinding of the
 * type, and a property-by-property merge from a matched foreign object.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using GoldParser;

using ServiceStudio.Model;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Commands;
using ServiceStudio.Import;
using ServiceStudio.CopyPaste;
using BridaNia.RuntimeCommon;
using BridaNia.ObjectKeys;
using BridaNia.MetaModel.Enumerations;
using BridaNia.Model.Implementation;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.Merge;

namespace ServiceStudio.Model
{
    public static partial class Variables
    {
        public sealed partial class JSInputParameter : Variables.AbstractInputParameter
        {
            /// <summary>
            /// Raw field accessors, one getter per stored property, assigned in the static
            /// constructor. Each reads the backing field directly rather than going through the
            /// public property.
            /// </summary>
            private static readonly Func<JSInputParameter, AbstractType> _typeGetter;
            private static readonly Func<JSInputParameter, PreviousValue> _previousTypeValueGetter;
            private static readonly Func<JSInputParameter, string> _createdByGetter;
            private static readonly Func<JSInputParameter, string> _lastModifiedByGetter;
            private static readonly Func<JSInputParameter, DateTime> _lastModifiedDateGetter;
            private static readonly Func<JSInputParameter, string> _lastMergedByGetter;
            private static readonly Func<JSInputParameter, DateTime> _lastMergedDateGetter;
            private static readonly Func<JSInputParameter, AbstractModelFolder> _folderGetter;
            private static readonly Func<JSInputParameter, ISSSequence<AbstractMetadata>> _metadataGetter;
            /// <summary>
            /// Setter counterparts to the getters above; each one only assigns the backing field,
            /// so no setter logic in the public properties runs through them.
            /// </summary>
            private static readonly Action<JSInputParameter, AbstractType> _typeSetter;
            private static readonly Action<JSInputParameter, PreviousValue> _previousTypeValueSetter;
            private static readonly Action<JSInputParameter, string> _createdBySetter;
            private static readonly Action<JSInputParameter, string> _lastModifiedBySetter;
            private static readonly Action<JSInputParameter, DateTime> _lastModifiedDateSetter;
            private static readonly Action<JSInputParameter, string> _lastMergedBySetter;
            private static readonly Action<JSInputParameter, DateTime> _lastMergedDateSetter;
            private static readonly Action<JSInputParameter, AbstractModelFolder> _folderSetter;
            private static readonly Action<JSInputParameter, ISSSequence<AbstractMetadata>> _metadataSetter;
            /// <summary>
            /// Static metadata objects, one per property and shared by every instance. Serialize,
            /// XML save, merge and change events identify a property by passing these exact
            /// instances, so the same object must be used in each place.
            /// </summary>
            public static readonly PropertyMetadata TypePropertyMetadata;
            public static readonly PropertyMetadata PreviousTypeValuePropertyMetadata;
            public static readonly PropertyMetadata CreatedByPropertyMetadata;
            public static readonly PropertyMetadata LastModifiedByPropertyMetadata;
            public static readonly PropertyMetadata LastModifiedDatePropertyMetadata;
            public static readonly PropertyMetadata LastMergedByPropertyMetadata;
            public static readonly PropertyMetadata LastMergedDatePropertyMetadata;
            public static readonly PropertyMetadata FolderPropertyMetadata;
            /// <summary>
            /// Metadata for the child metadata collection; it gates binary serialization, XML child
            /// loading and child saving of that collection.
            /// </summary>
            public static readonly CollectionMetadata MetadataCollectionMetadata;
            /// <summary>
            /// Descriptors that pair display information with a property's metadata and its
            /// property-level get and set delegates. The type descriptor also receives the
            /// previous-value accessors, which ties the two properties together.
            /// </summary>
            public static readonly TypePropertyDescriptor<JSInputParameter, AbstractType> TypePropertyDescriptor;
            public static readonly PreviousValuePropertyDescriptor<JSInputParameter> PreviousTypeValuePropertyDescriptor;
            public static readonly StringPropertyDescriptor<JSInputParameter> CreatedByPropertyDescriptor;
            public static readonly StringPropertyDescriptor<JSInputParameter> LastModifiedByPropertyDescriptor;
            public static readonly DateTimePropertyDescriptor<JSInputParameter> LastModifiedDatePropertyDescriptor;
            public static readonly StringPropertyDescriptor<JSInputParameter> LastMergedByPropertyDescriptor;
            public static readonly DateTimePropertyDescriptor<JSInputParameter> LastMergedDatePropertyDescriptor;
            public static readonly ModelObjectPropertyDescriptor<JSInputParameter, AbstractModelFolder> FolderPropertyDescriptor;
            #region Static Constructor

            /// <summary>
            /// Runs once, before the type is first used. Order matters: the descriptors at the end
            /// capture the metadata fields and the local property delegates created earlier.
            /// PreviousTypeValuePropertyDescriptor also takes TypePropertyDescriptor as an
            /// argument, so the type descriptor has to be built first.
            /// </summary>
            static JSInputParameter()
            {
                #region Property Metadata

                // Each pair binds to one backing field, which is why these delegates skip the
                // property setters entirely.
                _typeGetter = delegate(Variables.JSInputParameter obj) { return obj._type; };
                _typeSetter = delegate(Variables.JSInputParameter obj, AbstractType val) { obj._type = val; };
                _previousTypeValueGetter = delegate(Variables.JSInputParameter obj) { return obj._previousTypeValue; };
                _previousTypeValueSetter = delegate(Variables.JSInputParameter obj, PreviousValue val) { obj._previousTypeValue = val; };
                _createdByGetter = delegate(Variables.JSInputParameter obj) { return obj._createdBy; };
                _createdBySetter = delegate(Variables.JSInputParameter obj, string val) { obj._createdBy = val; };
                _lastModifiedByGetter = delegate(Variables.JSInputParameter obj) { return obj._lastModifiedBy; };
                _lastModifiedBySetter = delegate(Variables.JSInputParameter obj, string val) { obj._lastModifiedBy = val; };
                _lastModifiedDateGetter = delegate(Variables.JSInputParameter obj) { return obj._lastModifiedDate; };
                _lastModifiedDateSetter = delegate(Variables.JSInputParameter obj, DateTime val) { obj._lastModifiedDate = val; };
                _lastMergedByGetter = delegate(Variables.JSInputParameter obj) { return obj._lastMergedBy; };
                _lastMergedBySetter = delegate(Variables.JSInputParameter obj, string val) { obj._lastMergedBy = val; };
                _lastMergedDateGetter = delegate(Variables.JSInputParameter obj) { return obj._lastMergedDate; };
                _lastMergedDateSetter = delegate(Variables.JSInputParameter obj, DateTime val) { obj._lastMergedDate = val; };
                _folderGetter = delegate(Variables.JSInputParameter obj) { return obj._folder; };
                _folderSetter = delegate(Variables.JSInputParameter obj, AbstractModelFolder val) { obj._folder = val; };

                #region Property Metadata List
                
                // Type is the only property here with an expression string as its fourth argument;
                // every other property passes string.Empty. It is also the only one flagged
                // virtual, persistable and read-only, and the only one that shows usages in snap.
                TypePropertyMetadata = new PropertyMetadata(
                    "Type",  // Name
                    "DataType",
                    true,  // Cross-Developer Conflict
                    "OwnerESpace.GetTextType()",
                    true,  // Is Serializable
                    true,  // Is Virtual
                    true,  // Is Persistable
                    true,  // Is Readonly
                    false,  // Is Hidden From UI
                    true,  // Should Display Usages In Snap
                    false,  // Read Only For Referer
                    false,  // Is Metadata
                    false,  // Is Module Selection
                    false,  // Is Reflective
                    false,  // Is Tag
                    false,  // Is Encrypted
                    false,  // Is BinaryData
                    false,  // Is Parameter Type
                    null  // Inner Deserializer
                );
                
                // PreviousTypeValue is hidden from the UI and not persistable, but its
                // serializable flag is true. It is written to XML only when the type reference is
                // null, as SavePropertyAttributes checks.
                PreviousTypeValuePropertyMetadata = new PropertyMetadata(
                    "PreviousTypeValue",  // Name
                    "",
                    false,  // Cross-Developer Conflict
                    string.Empty,
                    true,  // Is Serializable
                    false,  // Is Virtual
                    false,  // Is Persistable
                    false,  // Is Readonly
                    true,  // Is Hidden From UI
                    false,  // Should Display Usages In Snap
                    true,  // Read Only For Referer
                    false,  // Is Metadata
                    false,  // Is Module Selection
                    false,  // Is Reflective
                    false,  // Is Tag
                    false,  // Is Encrypted
                    false,  // Is BinaryData
                    true,  // Is Parameter Type
                    null  // Inner Deserializer
                );
                
                // The five audit properties share one flag pattern: not serializable, hidden from
                // the UI, read-only for referer and module selection. CreatedBy is the only one of
                // them with cross-developer conflict set to false.
                CreatedByPropertyMetadata = new PropertyMetadata(
                    "CreatedBy",  // Name
                    "CreatedBy",
                    false,  // Cross-Developer Conflict
                    string.Empty,
                    false,  // Is Serializable
                    false,  // Is Virtual
                    false,  // Is Persistable
                    false,  // Is Readonly
                    true,  // Is Hidden From UI
                    false,  // Should Display Usages In Snap
                    true,  // Read Only For Referer
                    false,  // Is Metadata
                    true,  // Is Module Selection
                    false,  // Is Reflective
                    false,  // Is Tag
                    false,  // Is Encrypted
                    false,  // Is BinaryData
                    true,  // Is Parameter Type
                    null  // Inner Deserializer
                );
                
                // Same flags as CreatedBy except that cross-developer conflict is true; the
                // remaining three audit properties below follow this pattern.
                LastModifiedByPropertyMetadata = new PropertyMetadata(
                    "LastModifiedBy",  // Name
                    "LastModifiedBy",
                    true,  // Cross-Developer Conflict
                    string.Empty,
                    false,  // Is Serializable
                    false,  // Is Virtual
                    false,  // Is Persistable
                    false,  // Is Readonly
                    true,  // Is Hidden From UI
                    false,  // Should Display Usages In Snap
                    true,  // Read Only For Referer
                    false,  // Is Metadata
                    true,  // Is Module Selection
                    false,  // Is Reflective
                    false,  // Is Tag
                    false,  // Is Encrypted
                    false,  // Is BinaryData
                    true,  // Is Parameter Type
                    null  // Inner Deserializer
                );
                
                LastModifiedDatePropertyMetadata = new PropertyMetadata(
                    "LastModifiedDate",  // Name
                    "LastModifiedDate",
                    true,  // Cross-Developer Conflict
                    string.Empty,
                    false,  // Is Serializable
                    false,  // Is Virtual
                    false,  // Is Persistable
                    false,  // Is Readonly
                    true,  // Is Hidden From UI
                    false,  // Should Display Usages In Snap
                    true,  // Read Only For Referer
                    false,  // Is Metadata
                    true,  // Is Module Selection
                    false,  // Is Reflective
                    false,  // Is Tag
                    false,  // Is Encrypted
                    false,  // Is BinaryData
                    true,  // Is Parameter Type
                    null  // Inner Deserializer
                );
                
                LastMergedByPropertyMetadata = new PropertyMetadata(
                    "LastMergedBy",  // Name
                    "LastMergedBy",
                    true,  // Cross-Developer Conflict
                    string.Empty,
                    false,  // Is Serializable
                    false,  // Is Virtual
                    false,  // Is Persistable
                    false,  // Is Readonly
                    true,  // Is Hidden From UI
                    false,  // Should Display Usages In Snap
                    true,  // Read Only For Referer
                    false,  // Is Metadata
                    true,  // Is Module Selection
                    false,  // Is Reflective
                    false,  // Is Tag
                    false,  // Is Encrypted
                    false,  // Is BinaryData
                    true,  // Is Parameter Type
                    null  // Inner Deserializer
                );
                
                LastMergedDatePropertyMetadata = new PropertyMetadata(
                    "LastMergedDate",  // Name
                    "LastMergedDate",
                    true,  // Cross-Developer Conflict
                    string.Empty,
                    false,  // Is Serializable
                    false,  // Is Virtual
                    false,  // Is Persistable
                    false,  // Is Readonly
                    true,  // Is Hidden From UI
                    false,  // Should Display Usages In Snap
                    true,  // Read Only For Referer
                    false,  // Is Metadata
                    true,  // Is Module Selection
                    false,  // Is Reflective
                    false,  // Is Tag
                    false,  // Is Encrypted
                    false,  // Is BinaryData
                    true,  // Is Parameter Type
                    null  // Inner Deserializer
                );
                
                // Folder is serializable and shown in the UI, but not persistable and not module
                // selection, unlike the audit properties.
                FolderPropertyMetadata = new PropertyMetadata(
                    "Folder",  // Name
                    "Folder",
                    true,  // Cross-Developer Conflict
                    string.Empty,
                    true,  // Is Serializable
                    false,  // Is Virtual
                    false,  // Is Persistable
                    false,  // Is Readonly
                    false,  // Is Hidden From UI
                    false,  // Should Display Usages In Snap
                    false,  // Read Only For Referer
                    false,  // Is Metadata
                    false,  // Is Module Selection
                    false,  // Is Reflective
                    false,  // Is Tag
                    false,  // Is Encrypted
                    false,  // Is BinaryData
                    true,  // Is Parameter Type
                    null  // Inner Deserializer
                );
                #endregion

                #endregion

                #region Collection Metadata

                // Collection accessors for the metadata sequence; like the field delegates above,
                // they read and write the backing field directly.
                _metadataGetter = delegate(Variables.JSInputParameter obj) { return obj._metadata; };
                _metadataSetter = delegate(Variables.JSInputParameter obj, ISSSequence<AbstractMetadata> val) { obj._metadata = val; };

                #region Collection Metadata List

                // Marks the collection as inner, chunkable and persistable but not serializable.
                // It holds non-reference elements keyed by AbstractMetadataKind, and its elements
                // are fetched through a method named All.
                MetadataCollectionMetadata = new CollectionMetadata(
                   CollectionIndex.Metadata,  // CollectionIndex
                   null,  // Constructor
                   false,  // IsSerializable
                   false,  // IsReadonly
                   true,  // IsInnerCollection
                   false,  // IsSortable
                   false,  // IsResolved
                   false,  // IsEmbedded
                   false,  // IsVirtual
                   null,  // InnerElementsLoader Method Name
                   "All",  // GetElements Method Name
                   false,  // Is Collection Of References
                   typeof(AbstractMetadataKind),  // ModelID Collection Type
                   false,  // Element UsesAutoIncrementID
                   true,  // Is Chunkable
                   false,  // Is Model Selection
                   false,  // Is Reflective
                   true,  // Is Persistable
                   false,  // Are Logically Ordered
                   false,  // Mixed Hierarchical Type
                   false,  // Is Module Selection
                   false,  // IsTreeSortable
                   false
                );
                #endregion
                #endregion
                #region Receiving/Sending Properties

                // Unlike the field delegates earlier, these go through the public properties, so
                // reads and writes made by a descriptor run any setter logic. They are locals
                // because only the descriptors below capture them.
                System.Func<Variables.JSInputParameter, AbstractType> type_Get = delegate(Variables.JSInputParameter obj) { return obj.Type; };
                System.Action<Variables.JSInputParameter, AbstractType> type_Set = delegate(Variables.JSInputParameter obj, AbstractType val) { obj.Type = val; };
                System.Func<Variables.JSInputParameter, PreviousValue> previousTypeValue_Get = delegate(Variables.JSInputParameter obj) { return obj.PreviousTypeValue; };
                System.Action<Variables.JSInputParameter, PreviousValue> previousTypeValue_Set = delegate(Variables.JSInputParameter obj, PreviousValue val) { obj.PreviousTypeValue = val; };
                System.Func<Variables.JSInputParameter, string> createdBy_Get = delegate(Variables.JSInputParameter obj) { return obj.CreatedBy; };
                System.Action<Variables.JSInputParameter, string> createdBy_Set = delegate(Variables.JSInputParameter obj, string val) { obj.CreatedBy = val; };
                System.Func<Variables.JSInputParameter, string> lastModifiedBy_Get = delegate(Variables.JSInputParameter obj) { return obj.LastModifiedBy; };
                System.Action<Variables.JSInputParameter, string> lastModifiedBy_Set = delegate(Variables.JSInputParameter obj, string val) { obj.LastModifiedBy = val; };
                System.Func<Variables.JSInputParameter, DateTime> lastModifiedDate_Get = delegate(Variables.JSInputParameter obj) { return obj.LastModifiedDate; };
                System.Action<Variables.JSInputParameter, DateTime> lastModifiedDate_Set = delegate(Variables.JSInputParameter obj, DateTime val) { obj.LastModifiedDate = val; };
                System.Func<Variables.JSInputParameter, string> lastMergedBy_Get = delegate(Variables.JSInputParameter obj) { return obj.LastMergedBy; };
                System.Action<Variables.JSInputParameter, string> lastMergedBy_Set = delegate(Variables.JSInputParameter obj, string val) { obj.LastMergedBy = val; };
                System.Func<Variables.JSInputParameter, DateTime> lastMergedDate_Get = delegate(Variables.JSInputParameter obj) { return obj.LastMergedDate; };
                System.Action<Variables.JSInputParameter, DateTime> lastMergedDate_Set = delegate(Variables.JSInputParameter obj, DateTime val) { obj.LastMergedDate = val; };
                System.Func<Variables.JSInputParameter, AbstractModelFolder> folder_Get = delegate(Variables.JSInputParameter obj) { return obj.Folder; };
                System.Action<Variables.JSInputParameter, AbstractModelFolder> folder_Set = delegate(Variables.JSInputParameter obj, AbstractModelFolder val) { obj.Folder = val; };
                #endregion

                #region Property Descriptors

                // The default-value delegate returns TypeDefaultValue, the same value
                // InitializeDefaultValues assigns when Type is null, so the descriptor and a
                // freshly built instance agree on the default. The previous-value getter and
                // setter are passed along with the type accessors.
                TypePropertyDescriptor = new
                TypePropertyDescriptor<Variables.JSInputParameter, AbstractType>(
                    new PropertyDescriptorInfo(
                        PropertyType.Type,  // Property Type
                        "Type",  // Property Name
                        "Data Type",  // Property Tab Name
                        null,  // Property Enabled
                        null,  // Property Visible
                        false,  // Should Display
                        false,  // Should Copy Category And Tab
                        false,  // Should Hide When Collapsed
                        true,  // Is Tab Property
                        true,
                        true,  // Has Tooltip
                        false,  // IsSubProperty
                        delegate(IObject obj) { return ((JSInputParameter)obj).TypeDefaultValue; },
                        null // Model Feature
                    ),
                
                    delegate(Variables.JSInputParameter o) { return TypePropertyMetadata; }, type_Get, type_Set,
                    previousTypeValue_Get, previousTypeValue_Set
                );
                
                // Built with a getter but no setter, and linked to TypePropertyDescriptor, which
                // is why that descriptor is created first. Its default-value delegate returns
                // null.
                PreviousTypeValuePropertyDescriptor = new
                PreviousValuePropertyDescriptor<Variables.JSInputParameter>(
                    new PropertyDescriptorInfo(
                        PropertyType.PreviousValue,  // Property Type
                        "PreviousTypeValue",  // Property Name
                        "PreviousTypeValue",  // Property Tab Name
                        null,  // Property Enabled
                        null,  // Property Visible
                        true,  // Should Display
                        false,  // Should Copy Category And Tab
                        false,  // Should Hide When Collapsed
                        false,  // Is Tab Property
                        false,
                        false,  // Has Tooltip
                        false,  // IsSubProperty
                        delegate(IObject obj) { return null; },
                        null // Model Feature
                    ),
                
                    delegate(Variables.JSInputParameter o) { return PreviousTypeValuePropertyMetadata; }, previousTypeValue_Get,
                    TypePropertyDescriptor
                );
                
                // String audit descriptors default to null and take a trailing false flag; the
                // date descriptors below default to DateTime.MinValue and take no such flag.
                CreatedByPropertyDescriptor = new
                StringPropertyDescriptor<Variables.JSInputParameter>(
                    new PropertyDescriptorInfo(
                        PropertyType.CreatedBy,  // Property Type
                        "CreatedBy",  // Property Name
                        "Created By",  // Property Tab Name
                        null,  // Property Enabled
                        null,  // Property Visible
                        false,  // Should Display
                        false,  // Should Copy Category And Tab
                        false,  // Should Hide When Collapsed
                        false,  // Is Tab Property
                        false,
                        true,  // Has Tooltip
                        false,  // IsSubProperty
                        delegate(IObject obj) { return null; },
                        null // Model Feature
                    ),
                
                    delegate(Variables.JSInputParameter o) { return CreatedByPropertyMetadata; }, createdBy_Get, createdBy_Set,
                    false
                );
                
                LastModifiedByPropertyDescriptor = new
                StringPropertyDescriptor<Variables.JSInputParameter>(
                    new PropertyDescriptorInfo(
                        PropertyType.LastModifiedBy,  // Property Type
                        "LastModifiedBy",  // Property Name
                        "Last Modified By",  // Property Tab Name
                        null,  // Property Enabled
                        null,  // Property Visible
                        false,  // Should Display
                        false,  // Should Copy Category And Tab
                        false,  // Should Hide When Collapsed
                        false,  // Is Tab Property
                        false,
                        true,  // Has Tooltip
                        false,  // IsSubProperty
                        delegate(IObject obj) { return null; },
                        null // Model Feature
                    ),
                
                    delegate(Variables.JSInputParameter o) { return LastModifiedByPropertyMetadata; }, lastModifiedBy_Get, lastModifiedBy_Set,
                    false
                );
                
                // A date descriptor takes only the metadata selector, getter and setter after its
                // info, with no trailing flag.
                LastModifiedDatePropertyDescriptor = new
                DateTimePropertyDescriptor<Variables.JSInputParameter>(
                    new PropertyDescriptorInfo(
                        PropertyType.LastModifiedDate,  // Property Type
                        "LastModifiedDate",  // Property Name
                        "Last Modified Date",  // Property Tab Name
                        null,  // Property Enabled
                        null,  // Property Visible
                        false,  // Should Display
                        false,  // Should Copy Category And Tab
                        false,  // Should Hide When Collapsed
                        false,  // Is Tab Property
                        false,
                        true,  // Has Tooltip
                        false,  // IsSubProperty
                        delegate(IObject obj) { return DateTime.MinValue; },
                        null // Model Feature
                    ),
                
                    delegate(Variables.JSInputParameter o) { return LastModifiedDatePropertyMetadata; }, lastModifiedDate_Get, lastModifiedDate_Set
                );
                
                LastMergedByPropertyDescriptor = new
                StringPropertyDescriptor<Variables.JSInputParameter>(
                    new PropertyDescriptorInfo(
                        PropertyType.LastMergedBy,  // Property Type
                        "LastMergedBy",  // Property Name
                        "Last Merged By",  // Property Tab Name
                        null,  // Property Enabled
                        null,  // Property Visible
                        false,  // Should Display
                        false,  // Should Copy Category And Tab
                        false,  // Should Hide When Collapsed
                        false,  // Is Tab Property
                        false,
                        true,  // Has Tooltip
                        false,  // IsSubProperty
                        delegate(IObject obj) { return null; },
                        null // Model Feature
                    ),
                
                    delegate(Variables.JSInputParameter o) { return LastMergedByPropertyMetadata; }, lastMergedBy_Get, lastMergedBy_Set,
                    false
                );
                
                LastMergedDatePropertyDescriptor = new
                DateTimePropertyDescriptor<Variables.JSInputParameter>(
                    new PropertyDescriptorInfo(
                        PropertyType.LastMergedDate,  // Property Type
                        "LastMergedDate",  // Property Name
                        "Last Merged Date",  // Property Tab Name
                        null,  // Property Enabled
                        null,  // Property Visible
                        false,  // Should Display
                        false,  // Should Copy Category And Tab
                        false,  // Should Hide When Collapsed
                        false,  // Is Tab Property
                        false,
                        true,  // Has Tooltip
                        false,  // IsSubProperty
                        delegate(IObject obj) { return DateTime.MinValue; },
                        null // Model Feature
                    ),
                
                    delegate(Variables.JSInputParameter o) { return LastMergedDatePropertyMetadata; }, lastMergedDate_Get, lastMergedDate_Set
                );
                
                // Wraps the folder reference with a model-object descriptor whose default value is
                // null; it is not displayed and not a tab property.
                FolderPropertyDescriptor = new
                ModelObjectPropertyDescriptor<Variables.JSInputParameter, AbstractModelFolder>(
                    new PropertyDescriptorInfo(
                        PropertyType.Type,  // Property Type
                        "Folder",  // Property Name
                        "Folder",  // Property Tab Name
                        null,  // Property Enabled
                        null,  // Property Visible
                        false,  // Should Display
                        false,  // Should Copy Category And Tab
                        false,  // Should Hide When Collapsed
                        false,  // Is Tab Property
                        false,
                        true,  // Has Tooltip
                        false,  // IsSubProperty
                        delegate(IObject obj) { return null; },
                        null // Model Feature
                    ),
                
                    delegate(Variables.JSInputParameter o) { return FolderPropertyMetadata; }, folder_Get, folder_Set
                );
                #endregion
            }

            #endregion

            #region Initialize Default Values
            /// <summary>
            /// Fills in the type only when it is unset, so a value already present is kept. The
            /// public constructors call this while holding the write lock. The key-only and undo
            /// constructors never call it.
            /// </summary>
            private void InitializeDefaultValues()
            {
                if (Type == null)
                {
                    // Goes through the Type property rather than the field, so any setter logic
                    // runs during construction.
                    Type = TypeDefaultValue; // Default Value
                }
            }
            #endregion

            #region Constructors

            /// <summary>
            /// Casts the JavaScript node to the generic parent interface and delegates to the key
            /// constructor. If the node does not implement IParent&lt;JSInputParameter&gt;, the
            /// cast throws InvalidCastException.
            /// </summary>
            public JSInputParameter(NRNodes.JavascriptNode parent, string name)
                : this((IParent<Variables.JSInputParameter>)parent, name) {}

            #region Key Constructor

            /// <summary>
            /// A null parent fails at parent.AsAbstractObject before this body runs. The metadata
            /// sequence is set to empty first, so every instance starts with a non-null collection.
            /// </summary>
            public JSInputParameter(IParent<JSInputParameter> parent, string name) : base(parent.AsAbstractObject, name)
            {
                _metadata = Collections.EmptySequence<AbstractMetadata>();
                // Defaults and the init hook run under the write lock. The finally block releases
                // the lock even if either of them throws.
                EnterWriteLock();
                try
                {
                    InitializeDefaultValues();
                    // Runs after the defaults, so the hook already sees the default type when none
                    // was set before.
                    OnAfterInit();
                }
                finally
                {
                    ExitWriteLock();
                }
            }

            /// <summary>
            /// Same as the parent-and-name constructor, with the key given by the caller (the model API).
            /// </summary>
            internal JSInputParameter(IParent<JSInputParameter> parent, ObjectKey key, string name) : base(parent.AsAbstractObject, key, name)
            {
                // Same steps as the public constructor; only the base call differs, because it
                // forwards the given key.
                _metadata = Collections.EmptySequence<AbstractMetadata>();
                EnterWriteLock();
                try
                {
                    InitializeDefaultValues();
                    OnAfterInit();
                }
                finally
                {
                    ExitWriteLock();
                }
            }

            /// <summary>
            /// Key-only constructor: it sets just the empty metadata sequence and runs neither
            /// default initialization nor OnAfterInit, and it takes no lock. All other fields keep
            /// their language defaults until something assigns them.
            /// </summary>
            private JSInputParameter(ObjectKey key)
                : base(key)
            {
                _metadata = Collections.EmptySequence<AbstractMetadata>();
            }
            #endregion

            #region Undo Constructor

            /// <summary>
            /// Rebuilds an instance from an undo stream. It reads the fields in a fixed order:
            /// type, previous value, the five audit fields, folder, then metadata. Changing this
            /// order changes which stream value lands in which field.
            /// </summary>
            public JSInputParameter(IUndoDeserializer reader)
                : base(reader)
            {
                // Set before any read, so the collection is non-null even if a read throws before
                // the metadata is reached.
                _metadata = Collections.EmptySequence<AbstractMetadata>();

                // Reads straight into the backing fields, so no setter, validation or change event
                // runs while undo state is restored.
                reader.Read(out _type);
                reader.Read(out _previousTypeValue);
                reader.Read(out _createdBy);
                reader.Read(out _lastModifiedBy);
                reader.Read(out _lastModifiedDate);
                reader.Read(out _lastMergedBy);
                reader.Read(out _lastMergedDate);
                reader.Read(out _folder);
                reader.Read(out _metadata);
                // A stream can yield null for the collection. Restoring the empty sequence keeps
                // the rule, kept by every constructor, that _metadata is never null.
                if(_metadata == null) {_metadata = Collections.EmptySequence<AbstractMetadata>();}
            }
            #endregion
            #endregion

            #region Serialization
            /// <summary>
            /// Writes the base state first, then each property only when the writer accepts its
            /// metadata. The order is type, previous value, audit fields, folder, and then the
            /// metadata collection.
            /// </summary>
            public override void Serialize(IBinarySerializer writer)
            {
                base.Serialize(writer);

                if (writer.ShouldSerialize(TypePropertyMetadata))
                {
                    writer.Write(_type);   
                }

                if (writer.ShouldSerialize(PreviousTypeValuePropertyMetadata))
                {
                    writer.Write(_previousTypeValue);   
                }

                if (writer.ShouldSerialize(CreatedByPropertyMetadata))
                {
                    writer.Write(_createdBy);   
                }

                if (writer.ShouldSerialize(LastModifiedByPropertyMetadata))
                {
                    writer.Write(_lastModifiedBy);   
                }

                if (writer.ShouldSerialize(LastModifiedDatePropertyMetadata))
                {
                    writer.Write(_lastModifiedDate);   
                }

                if (writer.ShouldSerialize(LastMergedByPropertyMetadata))
                {
                    writer.Write(_lastMergedBy);   
                }

                if (writer.ShouldSerialize(LastMergedDatePropertyMetadata))
                {
                    writer.Write(_lastMergedDate);   
                }

                if (writer.ShouldSerialize(FolderPropertyMetadata))
                {
                    writer.Write(_folder);   
                }
                if(writer.ShouldSerialize(MetadataCollectionMetadata))
                {
                    // The collection is written through the Metadata property, while the
                    // single-valued properties above are written from their fields.
                    writer.Write(Metadata);
                }
            }

            public override void LoadPropertyAttributes(IObjectAttributeReader loader)
            {
                // Loads base attributes first, then assigns each field straight from the loader
                // with no ShouldLoad check and without going through setters. Type and folder are
                // resolved as references, while the previous value is read as its own record.
                base.LoadPropertyAttributes(loader);
                _type = loader.LoadReference<AbstractType>(this, TypePropertyMetadata);
                _previousTypeValue = loader.GetPreviousValue(PreviousTypeValuePropertyMetadata);
                _createdBy = loader.GetString(CreatedByPropertyMetadata);
                _lastModifiedBy = loader.GetString(LastModifiedByPropertyMetadata);
                _lastModifiedDate = loader.GetDateTime(LastModifiedDatePropertyMetadata);
                _lastMergedBy = loader.GetString(LastMergedByPropertyMetadata);
                _lastMergedDate = loader.GetDateTime(LastMergedDatePropertyMetadata);
                _folder = loader.LoadReference<AbstractModelFolder>(this, FolderPropertyMetadata);
            }
            /// <summary>
            /// Saves Type and PreviousTypeValue as a pair. The type reference is saved with the
            /// previous-value metadata passed along. The previous value is written as a separate
            /// attribute only when the type is null and a record exists. For example, a null type
            /// with a recorded name calls SaveReference with null and then adds that name as an
            /// attribute.
            /// </summary>
            public override void SavePropertyAttributes(IXmlSerializer saver)
            {
                base.SavePropertyAttributes(saver);

                if (saver.ShouldSave(this, TypePropertyMetadata))
                {
                    saver.SaveReference(this, TypePropertyMetadata, PreviousTypeValuePropertyMetadata, _type == null ? (AbstractObject)null : _type);
                }
                //if the reference to the type is unbound,save its name
                if (saver.ShouldSave(this, PreviousTypeValuePropertyMetadata) && (PreviousTypeValue != null) && (_type == null))
                {
                    saver.AddAttribute(PreviousTypeValuePropertyMetadata, _previousTypeValue);
                }

                if (saver.ShouldSave(this, CreatedByPropertyMetadata))
                {
                    saver.AddAttribute(CreatedByPropertyMetadata, _createdBy);
                }

                if (saver.ShouldSave(this, LastModifiedByPropertyMetadata))
                {
                    saver.AddAttribute(LastModifiedByPropertyMetadata, _lastModifiedBy);
                }

                if (saver.ShouldSave(this, LastModifiedDatePropertyMetadata))
                {
                    saver.AddAttribute(LastModifiedDatePropertyMetadata, _lastModifiedDate);
                }

                if (saver.ShouldSave(this, LastMergedByPropertyMetadata))
                {
                    saver.AddAttribute(LastMergedByPropertyMetadata, _lastMergedBy);
                }

                if (saver.ShouldSave(this, LastMergedDatePropertyMetadata))
                {
                    saver.AddAttribute(LastMergedDatePropertyMetadata, _lastMergedDate);
                }

                // Folder is saved as a reference with no previous-value metadata, so an unbound
                // folder keeps no name.
                if (saver.ShouldSave(this, FolderPropertyMetadata))
                {
                    saver.SaveReference(this, FolderPropertyMetadata, null, _folder == null ? (AbstractObject)null : _folder);
                }
            }
            /// <summary>
            /// Loads metadata children after the base children, and only when the loader accepts
            /// the collection metadata.
            /// </summary>
            protected override void InnerLoadChildren(IXmlDeserializer loader)
            {
                base.InnerLoadChildren(loader);
                if(loader.ShouldLoad(MetadataCollectionMetadata))
                {
                    loader.LoadChildren(this, CollectionIndex.Metadata);
                }
            }
            /// <summary>
            /// Saves metadata children after the base children, passing the current Count alongside
            /// the sequence.
            /// </summary>
            public override void SaveChildren(IXmlSerializer saver)
            {
                base.SaveChildren(saver);

                if (saver.ShouldSave(this, MetadataCollectionMetadata))
                {
                    saver.SaveChildren<AbstractMetadata>(this, MetadataCollectionMetadata, this.Metadata, this.Metadata.Count);
                }
            }
            #endregion

            #region ReplaceReferences, CleanupReferences, ReferedObjects
            /// <summary>
            /// Swaps a held reference for its replacement by calling SetType and SetFolder with
            /// ReferenceReplaced, so the setters handle the change. Because of the as-casts, a
            /// replacement of the wrong kind sets the reference to null instead of throwing.
            /// </summary>
            public override void ReplaceReferences(AbstractObject previousObject, AbstractObject newObject)
            {
                base.ReplaceReferences(previousObject, newObject);
                // Reference equality, not Equals, decides whether the incoming object is the one
                // held here.
                if (_type != null && ReferenceEquals(previousObject, _type))
                {
                    AbstractType t = newObject as AbstractType;
                    SetType(t, SetReason.ReferenceReplaced);
                }
                if (_folder != null && ReferenceEquals(previousObject, _folder))
                {
                    AbstractModelFolder t = newObject as AbstractModelFolder;
                    SetFolder(t, SetReason.ReferenceReplaced);
                }
            }

            /// <summary>
            /// Unlike ReplaceReferences, this clears the fields directly. No setter runs, and
            /// PreviousTypeValue is left as it was.
            /// </summary>
            public override void CleanupReferences(AbstractObject previousObject)
            {
                base.CleanupReferences(previousObject);
                if (_type != null && ReferenceEquals(previousObject, _type))
                {
                    _type = null;
                }
                if (_folder != null && ReferenceEquals(previousObject, _folder))
                {
                    _folder = null;
                }
            }

            /// <summary>
            /// Yields the base references first, then the type and then the folder when each is
            /// set; null references are never yielded. Evaluation is lazy, so the fields are read
            /// only when enumeration reaches them.
            /// </summary>
            public override IEnumerable<AbstractObject> ReferedObjects
            {
                get
                {
                    foreach (AbstractObject refObj in base.ReferedObjects)
                    {
                        yield return refObj;
                    }
                    if (_type != null)
                    {
                        yield return _type;
                    }
                    if (_folder != null)
                    {
                        yield return _folder;
                    }
                }
            }
            #endregion

            #region Rebind and UnboundReferencesNames
            /// <summary>
            /// Tries to rebind an unbound type after an object is renamed. This applies only when a
            /// previous value exists and the new name matches the recorded name, ignoring case. The
            /// renamed object must then be an AbstractType, its name as used from this object must
            /// match the recorded reference name, and both descriptor checks must pass; only then
            /// is the type set and the record cleared. Any failure inside that branch returns
            /// false, even if the base rebind succeeded.
            /// </summary>
            protected override bool Rebind(IReferedByName renamedObj)
            {
                // The base result is returned unchanged when no record exists or the name does not
                // match.
                bool rebinded = base.Rebind(renamedObj);

                // Two names are compared: the object's plain new name, and the name it has when
                // referenced from this parameter.
                string usedInReferenceName = renamedObj.AsAbstractObject.GetNameUsedInReference(this);
                string newName = renamedObj.AsAbstractObject.Name;

                if ((PreviousTypeValue != null) && (newName.EqualsIgnoreCase(PreviousTypeValue.PreviousName)))
                {
                    AbstractType r = renamedObj as AbstractType;
                    if (r == null)
                    {
                        rebinded = false;
                    }
                    else
                    {
                        // Example: with a recorded name of Customer, a type renamed to customer
                        // passes the first check. It is bound only if its reference name also
                        // matches and both validity checks accept it.
                        if (usedInReferenceName.EqualsIgnoreCase(PreviousTypeValue.PreviousNameUsedInReference)
                            && (TypePropertyDescriptor.IsValid(this, renamedObj))
                            && (IsValidValueForPropertyRebind(TypePropertyDescriptor, renamedObj)))
                        {
                            // Type is set before the record is cleared, and both go through the
                            // properties, so setter logic runs for each change.
                            Type = r;
                            PreviousTypeValue = null;
                        }
                        else
                        {
                            rebinded = false;
                        }
                    }
                }
                return rebinded;
            }

            /// <summary>
            /// Adds the recorded type name, if there is one, to the names the base reports as
            /// unbound.
            /// </summary>
            protected override IEnumerable<string> UnboundReferencesNames
            {
                get
                {
                    return base.UnboundReferencesNames.Concat(InnerUnboundReferencesNames);
                }
            }

            private IEnumerable<string> InnerUnboundReferencesNames
            {
                get
                {
                    // Yields at most one name, and nothing when no previous value is recorded.
                    if (PreviousTypeValue != null)
                    {
                        yield return PreviousTypeValue.PreviousName;
                    }
                }
            }
            #endregion

            #region CallEventsForMergedProperties
            /// <summary>
            /// After a merge, raises a property update for each property the callback reports as
            /// set. This happens after the base class and in a fixed order: type, previous value,
            /// audit fields, folder.
            /// </summary>
            protected override void CallEventsForMergedProperties(Func<PropertyMetadata, bool> wasSet)
            {
                base.CallEventsForMergedProperties(wasSet);
                if(wasSet(TypePropertyMetadata)) { OnPropertyUpdate(TypePropertyMetadata); }
                if(wasSet(PreviousTypeValuePropertyMetadata)) { OnPropertyUpdate(PreviousTypeValuePropertyMetadata); }
                if(wasSet(CreatedByPropertyMetadata)) { OnPropertyUpdate(CreatedByPropertyMetadata); }
                if(wasSet(LastModifiedByPropertyMetadata)) { OnPropertyUpdate(LastModifiedByPropertyMetadata); }
                if(wasSet(LastModifiedDatePropertyMetadata)) { OnPropertyUpdate(LastModifiedDatePropertyMetadata); }
                if(wasSet(LastMergedByPropertyMetadata)) { OnPropertyUpdate(LastMergedByPropertyMetadata); }
                if(wasSet(LastMergedDatePropertyMetadata)) { OnPropertyUpdate(LastMergedDatePropertyMetadata); }
                if(wasSet(FolderPropertyMetadata)) { OnPropertyUpdate(FolderPropertyMetadata); }
            }
            #endregion

            #region MergeRegularProperties
            /// <summary>
            /// Copies each property from the matched foreign object unless the match says to skip
            /// it; skipped metadata is added to the given set. The previous value is merged before
            /// the type, so the type step can replace it with a fresh record. Reference properties
            /// are translated from the foreign tree to local objects, and a zombie result counts as
            /// missing.
            /// </summary>
            internal override void MergeRegularProperties(HashSet<PropertyMetadata> skippedProperties)
            {
                base.MergeRegularProperties(skippedProperties);

                // The cast requires the match to pair this object with another JSInputParameter;
                // any other type throws InvalidCastException.
                JSInputParameter foreignObj = (JSInputParameter)Match.ForeignObject;
                
                if (Match.SkipProperty(PreviousTypeValuePropertyMetadata))
                {
                    skippedProperties.Add(PreviousTypeValuePropertyMetadata);
                }
                else
                {
                    SetPreviousTypeValue(
                        foreignObj.PreviousTypeValue, 
                        SetReason.Merge);
                }

                if (Match.SkipProperty(TypePropertyMetadata))
                {
                    skippedProperties.Add(TypePropertyMetadata);
                }
                else
                {
                    AbstractType foreignValue = foreignObj.Type;
                    // Example: a foreign type that maps to a live local type is set directly. One
                    // that maps to nothing, or to a zombie, sets the type to null and records its
                    // name in a new PreviousValue, so Rebind can bind it later by name.
                    AbstractType localValue = foreignValue == null ? null : (AbstractType)MatchTree.ForeignToLocal(foreignValue);
                    if ((localValue != null) && (localValue.IsZombie) )
                    {
                        localValue = null;
                    }

                    // A null foreign type sets the local type to null without creating a record,
                    // so the previous value merged above stays in place.
                    if ((localValue == null) && (foreignValue != null))
                    {
                        IReferedByName foreignDependencyObject = foreignValue;
                        // Assigned through the property rather than through SetPreviousTypeValue,
                        // so no SetReason is passed for this change.
                        PreviousTypeValue = new PreviousValue(this, foreignDependencyObject);
                    }
                    SetType(localValue, SetReason.Merge);
                }

                if (Match.SkipProperty(CreatedByPropertyMetadata))
                {
                    skippedProperties.Add(CreatedByPropertyMetadata);
                }
                else
                {
                    // The audit fields are copied as plain values with the Merge reason; no
                    // mapping between trees is needed.
                    SetCreatedBy(
                        foreignObj.CreatedBy, 
                        SetReason.Merge);
                }

                if (Match.SkipProperty(LastModifiedByPropertyMetadata))
                {
                    skippedProperties.Add(LastModifiedByPropertyMetadata);
                }
                else
                {
                    SetLastModifiedBy(
                        foreignObj.LastModifiedBy, 
                        SetReason.Merge);
                }

                if (Match.SkipProperty(LastModifiedDatePropertyMetadata))
                {
                    skippedProperties.Add(LastModifiedDatePropertyMetadata);
                }
                else
                {
                    SetLastModifiedDate(
                        foreignObj.LastModifiedDate, 
                        SetReason.Merge);
                }

                if (Match.SkipProperty(LastMergedByPropertyMetadata))
                {
                    skippedProperties.Add(LastMergedByPropertyMetadata);
                }
                else
                {
                    SetLastMergedBy(
                        foreignObj.LastMergedBy, 
                        SetReason.Merge);
                }

                if (Match.SkipProperty(LastMergedDatePropertyMetadata))
                {
                    skippedProperties.Add(LastMergedDatePropertyMetadata);
                }
                else
                {
                    SetLastMergedDate(
                        foreignObj.LastMergedDate, 
                        SetReason.Merge);
                }

                if (Match.SkipProperty(FolderPropertyMetadata))
                {
                    skippedProperties.Add(FolderPropertyMetadata);
                }
                else
                {
                    AbstractModelFolder foreignValue = foreignObj.Folder;
                    // Folder uses the same mapping and zombie rule as the type, but records no
                    // previous value, so an unmapped folder simply becomes null.
                    AbstractModelFolder localValue = foreignValue == null ? null : (AbstractModelFolder)MatchTree.ForeignToLocal(foreignValue);
                    if ((localValue != null) && (localValue.IsZombie) )
                    {
                        localValue = null;
                    }

                    SetFolder(
                        localValue, 
                        SetReason.Merge);
                }
            }
            #endregion
            #region VariableType Overrides
            /// <summary>
            /// Returns Type through the property, so code working through the base class sees the
            /// parameter's data type.
            /// </summary>
            public sealed override AbstractType VariableType 
            {
                get { return Type; }
            }
            
            /// <summary>
            /// Pairs with VariableType so that callers get the metadata that matches that value.
            /// </summary>
            public sealed override PropertyMetadata VariableTypePropertyMetadata
            {
                get { return TypePropertyMetadata; }
            }
            #endregion

        }
    }
}
