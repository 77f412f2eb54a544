/*
 * Gives a structure attribute five tracked scalar fields (CreatedBy, LastModifiedBy,
 * LastModifiedDate, LastMergedBy, LastMergedDate) and a child collection of metadata objects, and
 * exposes them and inherited members through the BridaNia model interfaces by explicit
 * implementations that forward to the class's own members. Every field setter follows one path:
 * normalize strings, return early if unchanged, take the write lock, record an undo entry through
 * a static getter/setter delegate pair, assign, then raise a property update. The metadata
 * collection starts as a shared empty placeholder and is replaced by a real sequence either on the
 * first added child or while loading. Child adds and removals run inside
 * OwnerESpace.DoModelChangeAffectingScopeCaches, and the collection update notifications fire
 * after that block.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using C5;
using BridaNia.Model.Implementation;
using BridaNia.RuntimeCommon;
using ServiceStudio.CopyPaste;
using ServiceStudio.Merge;
using ServiceStudio.Model.API;
using ServiceStudio.Scope;
using ServiceStudio.Serialization;
using ServiceStudio.WeakReferences;
using ServiceStudio.Commands;
using ServiceStudio.Model.PropertyDescriptors;
using UpdateReason = ServiceStudio.Model.UpdateReason;
using ServiceStudio.ModelFeatures;
using ServiceStudio.Common.FeatureManagement;
using ServiceStudio.Undo;
using ServiceStudio.Model.Interfaces;

namespace ServiceStudio.Model
{
    public abstract partial class AbstractReferenceableStructureAttribute : AbstractStructureAttribute,
        BridaNia.Model.Types.IAttribute,
        BridaNia.Model.IObject,
        BridaNia.Model.IObjectSignature,
        BridaNia.Model.Types.IAttributeSignature,
        BridaNia.Model.Data.IStructureAttribute,
        BridaNia.Model.Data.IStructureAttributeSignature,
        ServiceStudio.Model.Interfaces.IUserVisibleReferenceableElement,
        ServiceStudio.Model.Interfaces.IReferenceableElement,
        ServiceStudio.Model.Interfaces.IObject,
        ServiceStudio.Undo.ITrackableObject,
        ServiceStudio.Serialization.ISSSerializable,
        ServiceStudio.WeakReferences.IObjectWithIdentifier,
        ServiceStudio.Serialization.IXmlSerializable,
        ServiceStudio.Commands.ICommandTarget,
        ServiceStudio.Import.IImportTarget,
        ServiceStudio.CopyPaste.IPasteTarget,
        ServiceStudio.DragDrop.IDropTarget,
        ServiceStudio.DragDrop.IDraggableObject,
        ServiceStudio.PluginAPI.DragDrop.IDraggableType,
        ServiceStudio.PluginAPI.Commands.ICustomCommandTarget,
        ServiceStudio.Model.Interfaces.IObjectWithChangeTracking,
        IParent<AbstractMetadata>
    {
        /// <summary>
        /// Cached descriptor list for Properties; null until the first read, then a fixed array
        /// held per instance.
        /// </summary>
        private IEnumerable<PropertyDescriptor> properties;
        #region Model API
        /// <summary>
        /// Bridges the string-typed Length to a nullable int: the getter parses through
        /// AsIntegerLiteral, and the setter passes value?.ToString(), so null clears the length and
        /// 10 becomes SetLength("10").
        /// </summary>
        int? BridaNia.Model.Types.IAttribute.Length
        {
            get
            {
                return ModelExtensions.AsIntegerLiteral(Length);
            }
            set
            {
                SetLength(value?.ToString());
            }
        }

        /// <summary>
        /// Same string-to-int bridge as Length, applied to Decimals; setting null passes a null
        /// string to SetDecimals.
        /// </summary>
        int? BridaNia.Model.Types.IAttribute.Decimals
        {
            get
            {
                return ModelExtensions.AsIntegerLiteral(Decimals);
            }
            set
            {
                SetDecimals(value?.ToString());
            }
        }

        /// <summary>
        /// The getter returns Type as is; the setter narrows the interface value to
        /// AbstractSerializableType through TryCast, naming "DataType" as the property involved.
        /// </summary>
        BridaNia.Model.Types.ITypeSignature BridaNia.Model.Types.IAttribute.DataType
        {
            get
            {
                return Type;
            }
            set
            {
                Type = ServiceStudio.Model.API.V1.ModelExtensions.TryCast<AbstractSerializableType>(this, value, "DataType");
            }
        }

        /// <summary>
        /// Read-only at the interface level; writes go through the string-based SetDefaultValue
        /// below.
        /// </summary>
        BridaNia.Model.IExpression BridaNia.Model.Types.IAttribute.DefaultValue
        {
            get
            {
                return DefaultValue;
            }
        }

        void BridaNia.Model.Types.IAttribute.SetDefaultValue (string value)
        {
            SetDefaultValue(value);
        }

        string BridaNia.Model.Types.IAttribute.Description
        {
            get
            {
                return Description;
            }
            set
            {
                Description = value;
            }
        }

        bool BridaNia.Model.Types.IAttribute.IsMandatory
        {
            get
            {
                return IsMandatory;
            }
            set
            {
                IsMandatory = value;
            }
        }

        string BridaNia.Model.Types.IAttribute.Name
        {
            get
            {
                return Name;
            }
            set
            {
                // Names are set through SetName rather than a plain property setter.
                SetName(value);
            }
        }

        BridaNia.Model.ISequence<BridaNia.Model.IMetadata> BridaNia.Model.Types.IAttribute.Metadata
        {
            get
            {
                // Wraps the collection for the interface, passing Metadata as a delegate rather
                // than as a value, with an identity conversion because each AbstractMetadata is
                // used as an IMetadata.
                return new SequenceOfModelObjects<BridaNia.Model.IMetadata, AbstractMetadata>(() => Metadata, c => c);
            }
        }

        T BridaNia.Model.Types.IAttribute.CreateMetadata<T> (string name, string managedBy)
        {
            // Creates metadata with this attribute as parent and a null second argument, passing
            // managedBy as the only extra constructor argument.
            return ModelFactory.Create<T>(this, null, name, new object[] { managedBy });
        }

        string BridaNia.Model.Data.IStructureAttribute.CreatedBy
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

        string BridaNia.Model.Data.IStructureAttribute.Label
        {
            get
            {
                return Label;
            }
            set
            {
                Label = value;
            }
        }

        string BridaNia.Model.Data.IStructureAttribute.LastMergedBy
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

        DateTime BridaNia.Model.Data.IStructureAttribute.LastMergedDate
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

        string BridaNia.Model.Data.IStructureAttribute.LastModifiedBy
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

        DateTime BridaNia.Model.Data.IStructureAttribute.LastModifiedDate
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

        string BridaNia.Model.Data.IStructureAttribute.NameInJSON
        {
            get
            {
                return NameInJSON;
            }
            set
            {
                NameInJSON = value;
            }
        }

        IEnumerable<string> BridaNia.Model.Data.IStructureAttribute.TextResourcesIds
        {
            get
            {
                return GetTextResourcesIds();
            }
        }

        IEnumerable<BridaNia.Model.ITextResource> BridaNia.Model.Data.IStructureAttribute.TextResources
        {
            get
            {
                // TextResources may be null; the ?. yields null in that case and the next line
                // turns it into an empty sequence, so callers never receive null.
                IEnumerable<BridaNia.Model.ITextResource> resources = TextResources?.Resources;
                return resources ?? Enumerable.Empty<BridaNia.Model.ITextResource>();
            }
        }

        void BridaNia.Model.Data.IStructureAttribute.CreateOrUpdateTranslation (BridaNia.Model.Enumerations.Culture culture, string id, string value)
        {
            // Converts the interface's Culture enumeration to a CultureInfo before delegating.
            CreateOrUpdateTranslation(BridaNia.Model.Enumerations.CultureExtensions.ToCultureInfo(culture), id, value);
        }

        void BridaNia.Model.Data.IStructureAttribute.SetTranslationBehavior (string id, BridaNia.Model.Enumerations.TranslationBehavior behavior)
        {
            // Forwards to CreateOrUpdateTranslationBehavior, which covers both a new id and an
            // existing one.
            CreateOrUpdateTranslationBehavior(id, behavior);
        }

        /// <summary>
        /// Each concrete subclass reports its specific kind here.
        /// </summary>
        public abstract AbstractReferenceableStructureAttributeKind AbstractReferenceableStructureAttributeKind { get; }

        /// <summary>
        /// Sealed so the base kind always equals the referenceable kind; subclasses cannot report
        /// the two separately.
        /// </summary>
        public sealed override AbstractStructureAttributeKind AbstractStructureAttributeKind
        {
            get
            {
                return AbstractReferenceableStructureAttributeKind;
            }
        }
        #endregion

        #region Attribute CreatedBy (Property)
        /// <summary>
        /// Starts as an empty string, not null.
        /// </summary>
        private string _createdBy = String.Empty;

        /// <summary>
        /// Compares the normalized value with the field, so an input that normalizes to the current
        /// value takes no lock, records no undo entry and raises no update; the reason argument
        /// does not change the path taken.
        /// </summary>
        private void SetCreatedBy (string value, SetReason reason)
        {
            value = value.FixEmptyStringAndRemoveNewLines ();

            if (_createdBy != value)
            {
                EnterWriteLock ();
                try
                {
                    // The undo entry is recorded before the assignment, while the getter delegate
                    // still reads the old value.
                    Undo.Operations.CreateChangeField (this, _createdByGetter, _createdBySetter, CreatedByPropertyDescriptor.PropertyCSharpType);
                    _createdBy = value;

                    // Raised after the assignment and still under the lock, so listeners observe
                    // the new value.
                    OnPropertyUpdate(CreatedByPropertyMetadata);
                }
                finally
                {
                    // The finally releases the lock even if recording undo or notifying throws.
                    ExitWriteLock ();
                }
            }
        }

        /// <summary>
        /// The public setter always passes SetReason.PropertyChanged.
        /// </summary>
        public string CreatedBy
        {
            get
            {
                return _createdBy;
            }
            set
            {
                SetCreatedBy(value, SetReason.PropertyChanged);
            }
        }


        /// <summary>
        /// Static and shared by all instances; reads the backing field directly for the undo entry.
        /// </summary>
        private static readonly Func<AbstractReferenceableStructureAttribute, string> _createdByGetter = obj => obj._createdBy;

        /// <summary>
        /// Writes the backing field directly, so restoring a value through it skips normalization,
        /// locking, undo recording and notification in SetCreatedBy.
        /// </summary>
        private static readonly Action<AbstractReferenceableStructureAttribute, string> _createdBySetter = (obj, val) => obj._createdBy = val;
        /// <summary>
        /// Property metadata handed to OnPropertyUpdate; serialized and XML names are both
        /// "CreatedBy".
        /// </summary>
        internal static readonly PropertyMetadata CreatedByPropertyMetadata = new PropertyMetadata
        (
            "CreatedBy"
            /*serialize*/,
            "CreatedBy"
            /*xmlName*/,
            false, String.Empty, false, false, false, false, true, false, true, false, true, false, false, false, false, true, null
        );
        /// <summary>
        /// Generic descriptor for CreatedBy: its getter and setter go through the public property,
        /// so edits made through it are normalized and recorded, and its PropertyCSharpType is what
        /// SetCreatedBy passes to the undo entry.
        /// </summary>
        public static readonly PropertyDescriptor CreatedByPropertyDescriptor = new StringPropertyDescriptor<AbstractReferenceableStructureAttribute>
        (
            new PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.CreatedBy, "CreatedBy", "Created By", null, null, false, false, false, false, false, true, false, obj => null),
            o => CreatedByPropertyMetadata,
            obj => obj.CreatedBy,
            (obj, val) => obj.CreatedBy = val,
            false
        );
        #endregion

        #region Attribute LastModifiedBy (Property)
        /// <summary>
        /// Backing field with the same empty-string default as _createdBy.
        /// </summary>
        private string _lastModifiedBy = String.Empty;

        /// <summary>
        /// Same normalize, compare, lock, record, assign and notify sequence as SetCreatedBy, using
        /// the LastModifiedBy delegates and metadata.
        /// </summary>
        private void SetLastModifiedBy (string value, SetReason reason)
        {
            value = value.FixEmptyStringAndRemoveNewLines ();

            if (_lastModifiedBy != value)
            {
                EnterWriteLock ();
                try
                {
                    Undo.Operations.CreateChangeField (this, _lastModifiedByGetter, _lastModifiedBySetter, LastModifiedByPropertyDescriptor.PropertyCSharpType);
                    _lastModifiedBy = value;

                    OnPropertyUpdate(LastModifiedByPropertyMetadata);
                }
                finally
                {
                    ExitWriteLock ();
                }
            }
        }

        /// <summary>
        /// Public access; writes always go through SetLastModifiedBy with PropertyChanged.
        /// </summary>
        public string LastModifiedBy
        {
            get
            {
                return _lastModifiedBy;
            }
            set
            {
                SetLastModifiedBy(value, SetReason.PropertyChanged);
            }
        }


        /// <summary>
        /// Direct field reader used when recording the undo entry.
        /// </summary>
        private static readonly Func<AbstractReferenceableStructureAttribute, string> _lastModifiedByGetter = obj => obj._lastModifiedBy;

        /// <summary>
        /// Direct field writer that bypasses SetLastModifiedBy.
        /// </summary>
        private static readonly Action<AbstractReferenceableStructureAttribute, string> _lastModifiedBySetter = (obj, val) => obj._lastModifiedBy = val;
        /// <summary>
        /// Update metadata for LastModifiedBy; serialized and XML names match the property name.
        /// </summary>
        internal static readonly PropertyMetadata LastModifiedByPropertyMetadata = new PropertyMetadata
        (
            "LastModifiedBy"
            /*serialize*/,
            "LastModifiedBy"
            /*xmlName*/,
            true, String.Empty, false, false, false, false, true, false, true, false, true, false, false, false, false, true, null
        );
        /// <summary>
        /// Descriptor whose accessors use the public property, so edits through it are normalized
        /// and recorded.
        /// </summary>
        public static readonly PropertyDescriptor LastModifiedByPropertyDescriptor = new StringPropertyDescriptor<AbstractReferenceableStructureAttribute>
        (
            new PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.LastModifiedBy, "LastModifiedBy", "Last Modified By", null, null, false, false, false, false, false, true, false, obj => null),
            o => LastModifiedByPropertyMetadata,
            obj => obj.LastModifiedBy,
            (obj, val) => obj.LastModifiedBy = val,
            false
        );
        #endregion

        #region Attribute LastModifiedDate (Property)
        /// <summary>
        /// Holds default(DateTime), DateTime.MinValue, until first set.
        /// </summary>
        private DateTime _lastModifiedDate;

        /// <summary>
        /// Like the string setters but without normalization; DateTime equality compares ticks
        /// only, so a value that differs only in Kind counts as unchanged and is not stored.
        /// </summary>
        private void SetLastModifiedDate (DateTime value, SetReason reason)
        {
            if (_lastModifiedDate != value)
            {
                EnterWriteLock ();
                try
                {
                    // Recorded before the assignment so the getter delegate still yields the
                    // previous date.
                    Undo.Operations.CreateChangeField (this, _lastModifiedDateGetter, _lastModifiedDateSetter, LastModifiedDatePropertyDescriptor.PropertyCSharpType);
                    _lastModifiedDate = value;

                    OnPropertyUpdate(LastModifiedDatePropertyMetadata);
                }
                finally
                {
                    ExitWriteLock ();
                }
            }
        }

        /// <summary>
        /// Public access; writes always pass PropertyChanged.
        /// </summary>
        public DateTime LastModifiedDate
        {
            get
            {
                return _lastModifiedDate;
            }
            set
            {
                SetLastModifiedDate(value, SetReason.PropertyChanged);
            }
        }


        /// <summary>
        /// Direct field reader for the undo entry.
        /// </summary>
        private static readonly Func<AbstractReferenceableStructureAttribute, DateTime> _lastModifiedDateGetter = obj => obj._lastModifiedDate;

        /// <summary>
        /// Direct field writer that skips the lock and the notification.
        /// </summary>
        private static readonly Action<AbstractReferenceableStructureAttribute, DateTime> _lastModifiedDateSetter = (obj, val) => obj._lastModifiedDate = val;
        /// <summary>
        /// Update metadata for LastModifiedDate.
        /// </summary>
        internal static readonly PropertyMetadata LastModifiedDatePropertyMetadata = new PropertyMetadata
        (
            "LastModifiedDate"
            /*serialize*/,
            "LastModifiedDate"
            /*xmlName*/,
            true, String.Empty, false, false, false, false, true, false, true, false, true, false, false, false, false, true, null
        );
        /// <summary>
        /// Date descriptor; its default-value lambda returns default(DateTime), and unlike the
        /// string descriptors it takes no trailing flag.
        /// </summary>
        public static readonly PropertyDescriptor LastModifiedDatePropertyDescriptor = new DateTimePropertyDescriptor<AbstractReferenceableStructureAttribute>
        (
            new PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.LastModifiedDate, "LastModifiedDate", "Last Modified Date", null, null, false, false, false, false, false, true, false, obj => default(DateTime)),
            o => LastModifiedDatePropertyMetadata,
            obj => obj.LastModifiedDate,
            (obj, val) => obj.LastModifiedDate = val
        );
        #endregion

        #region Attribute LastMergedBy (Property)
        /// <summary>
        /// Empty-string default, like the other string fields.
        /// </summary>
        private string _lastMergedBy = String.Empty;

        /// <summary>
        /// Same sequence as SetCreatedBy, using the LastMergedBy delegates and metadata.
        /// </summary>
        private void SetLastMergedBy (string value, SetReason reason)
        {
            value = value.FixEmptyStringAndRemoveNewLines ();

            if (_lastMergedBy != value)
            {
                EnterWriteLock ();
                try
                {
                    Undo.Operations.CreateChangeField (this, _lastMergedByGetter, _lastMergedBySetter, LastMergedByPropertyDescriptor.PropertyCSharpType);
                    _lastMergedBy = value;

                    OnPropertyUpdate(LastMergedByPropertyMetadata);
                }
                finally
                {
                    ExitWriteLock ();
                }
            }
        }

        /// <summary>
        /// Public access; writes always go through SetLastMergedBy.
        /// </summary>
        public string LastMergedBy
        {
            get
            {
                return _lastMergedBy;
            }
            set
            {
                SetLastMergedBy(value, SetReason.PropertyChanged);
            }
        }


        /// <summary>
        /// Direct field reader for the undo entry.
        /// </summary>
        private static readonly Func<AbstractReferenceableStructureAttribute, string> _lastMergedByGetter = obj => obj._lastMergedBy;

        /// <summary>
        /// Direct field writer that bypasses SetLastMergedBy.
        /// </summary>
        private static readonly Action<AbstractReferenceableStructureAttribute, string> _lastMergedBySetter = (obj, val) => obj._lastMergedBy = val;
        /// <summary>
        /// Update metadata for LastMergedBy.
        /// </summary>
        internal static readonly PropertyMetadata LastMergedByPropertyMetadata = new PropertyMetadata
        (
            "LastMergedBy"
            /*serialize*/,
            "LastMergedBy"
            /*xmlName*/,
            true, String.Empty, false, false, false, false, true, false, true, false, true, false, false, false, false, true, null
        );
        /// <summary>
        /// Descriptor whose accessors use the public property, so edits through it are normalized
        /// and recorded.
        /// </summary>
        public static readonly PropertyDescriptor LastMergedByPropertyDescriptor = new StringPropertyDescriptor<AbstractReferenceableStructureAttribute>
        (
            new PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.LastMergedBy, "LastMergedBy", "Last Merged By", null, null, false, false, false, false, false, true, false, obj => null),
            o => LastMergedByPropertyMetadata,
            obj => obj.LastMergedBy,
            (obj, val) => obj.LastMergedBy = val,
            false
        );
        #endregion

        #region Attribute LastMergedDate (Property)
        /// <summary>
        /// DateTime.MinValue until first set.
        /// </summary>
        private DateTime _lastMergedDate;

        /// <summary>
        /// Same as SetLastModifiedDate: no normalization, and a tick-equal value is ignored.
        /// </summary>
        private void SetLastMergedDate (DateTime value, SetReason reason)
        {
            if (_lastMergedDate != value)
            {
                EnterWriteLock ();
                try
                {
                    Undo.Operations.CreateChangeField (this, _lastMergedDateGetter, _lastMergedDateSetter, LastMergedDatePropertyDescriptor.PropertyCSharpType);
                    _lastMergedDate = value;

                    OnPropertyUpdate(LastMergedDatePropertyMetadata);
                }
                finally
                {
                    ExitWriteLock ();
                }
            }
        }

        /// <summary>
        /// Public access; writes always pass PropertyChanged.
        /// </summary>
        public DateTime LastMergedDate
        {
            get
            {
                return _lastMergedDate;
            }
            set
            {
                SetLastMergedDate(value, SetReason.PropertyChanged);
            }
        }


        /// <summary>
        /// Direct field reader for the undo entry.
        /// </summary>
        private static readonly Func<AbstractReferenceableStructureAttribute, DateTime> _lastMergedDateGetter = obj => obj._lastMergedDate;

        /// <summary>
        /// Direct field writer that skips the lock and the notification.
        /// </summary>
        private static readonly Action<AbstractReferenceableStructureAttribute, DateTime> _lastMergedDateSetter = (obj, val) => obj._lastMergedDate = val;
        /// <summary>
        /// Update metadata for LastMergedDate.
        /// </summary>
        internal static readonly PropertyMetadata LastMergedDatePropertyMetadata = new PropertyMetadata
        (
            "LastMergedDate"
            /*serialize*/,
            "LastMergedDate"
            /*xmlName*/,
            true, String.Empty, false, false, false, false, true, false, true, false, true, false, false, false, false, true, null
        );
        /// <summary>
        /// Date descriptor whose default-value lambda returns default(DateTime).
        /// </summary>
        public static readonly PropertyDescriptor LastMergedDatePropertyDescriptor = new DateTimePropertyDescriptor<AbstractReferenceableStructureAttribute>
        (
            new PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.LastMergedDate, "LastMergedDate", "Last Merged Date", null, null, false, false, false, false, false, true, false, obj => default(DateTime)),
            o => LastMergedDatePropertyMetadata,
            obj => obj.LastMergedDate,
            (obj, val) => obj.LastMergedDate = val
        );
        #endregion

        #region Properties

        /// <summary>
        /// Built on the first read: base descriptors first, then this class's five in a fixed
        /// order; ToArray stores a finished array so later reads neither rerun Concat nor call
        /// base.Properties again.
        /// </summary>
        public override IEnumerable<PropertyDescriptor> Properties 
        { 
            get 
            {
                if (properties == null)
                {
                    properties = base.Properties.Concat(
                        new PropertyDescriptor[]
                        {
                            CreatedByPropertyDescriptor,
                            LastModifiedByPropertyDescriptor,
                            LastModifiedDatePropertyDescriptor,
                            LastMergedByPropertyDescriptor,
                            LastMergedDatePropertyDescriptor,
                        }).ToArray();
                }
                return properties;
            }
        }
        /// <summary>
        /// Looks up this class's five descriptors by exact, case-sensitive string equality
        /// ("createdby" does not match CreatedBy) and hands every other name to the base lookup.
        /// </summary>
        public override PropertyDescriptor GetPropertyByName(string name)
        {
             if (name == CreatedByPropertyDescriptor.Name)
                return CreatedByPropertyDescriptor;
            if (name == LastModifiedByPropertyDescriptor.Name)
                return LastModifiedByPropertyDescriptor;
            if (name == LastModifiedDatePropertyDescriptor.Name)
                return LastModifiedDatePropertyDescriptor;
            if (name == LastMergedByPropertyDescriptor.Name)
                return LastMergedByPropertyDescriptor;
            if (name == LastMergedDatePropertyDescriptor.Name)
                return LastMergedDatePropertyDescriptor;
            return base.GetPropertyByName(name);
        }
        #endregion

        #region Child kind "Metadata"

        /// <summary>
        /// Accepts every type as it is; the argument comes back unchanged.
        /// </summary>
        public AbstractType FilterValidType (AbstractType type)
        {
            return type;
        }

        #region Children (Property)
        /// <summary>
        /// Starts as the shared empty placeholder; InitializeCollectionDuringLoad or the first
        /// AddChild replaces it with a real sequence owned by this attribute.
        /// </summary>
        private ISSSequence<AbstractMetadata> _metadata = Collections.EmptySequence<AbstractMetadata>();

        /// <summary>
        /// Delegate pair that lets undo read and restore the collection reference itself.
        /// </summary>
        private static readonly Func<AbstractReferenceableStructureAttribute, ISSSequence<AbstractMetadata>> _metadataGetter = obj => obj._metadata;

        private static readonly Action<AbstractReferenceableStructureAttribute, ISSSequence<AbstractMetadata>> _metadataSetter = (obj, val) => obj._metadata = val;

        /// <summary>
        /// Describes the Metadata collection: its CollectionIndex, the "All" value and
        /// AbstractMetadataKind as the child kind.
        /// </summary>
        internal static readonly CollectionMetadata MetadataCollectionMetadata = new CollectionMetadata
        (
            CollectionIndex.Metadata,
            null, false, false, true, false, false, false, false, null, "All", false, typeof(AbstractMetadataKind),
            false, true, false, false, true, false, false, false, false, false
        );

        /// <summary>
        /// The getter returns the field directly, which may still be the empty placeholder.
        /// </summary>
        public ISSSequence<AbstractMetadata> Metadata
        {
            get
            {
                return _metadata;
            }
            // Only a different instance counts as a change and records undo; this setter raises no
            // notification, since callers raise collection updates themselves.
            private set
            {
                if (!ReferenceEquals(_metadata, value))
                {
                    Undo.Operations.CreateChangeField(this, _metadataGetter, _metadataSetter);
                    _metadata = value;
                }
            }
        }

        /// <summary>
        /// Defines the order of children collections.
        /// These are the only collections that the user can reorder on ServiceStudio
        /// </summary>
        internal override void MergeSequencesOrder ()
        {
            // Base collections are merged first, then this class's Metadata order.
            base.MergeSequencesOrder ();

            // The matched foreign object is cast to this class; a match of another type throws
            // InvalidCastException here.
            var foreignObj = (AbstractReferenceableStructureAttribute)Match.ForeignObject;

            // Skipped when the match excludes the Metadata collection or when Metadata is null.
            if (!Match.SkipProperty (CollectionIndex.Metadata) && Metadata != null)
            {
                // The update is raised only when MergeOrderWith reports that the order changed, so
                // an unchanged order produces no ChildMoved event.
                if (Metadata.MergeOrderWith (foreignObj.Metadata))
                    OnCollectionUpdate (MetadataCollectionMetadata, UpdateReason.ChildMoved);
            }
        }

        /// <summary>
        /// The Metadata collection admits only metadata kinds that also allow this attribute as
        /// their parent; other collections are decided by the base.
        /// </summary>
        public override bool AcceptsKindInCollection (CollectionIndex collectionIndex, AbstractObjectKind childKind)
        {
            if (collectionIndex == CollectionIndex.Metadata)
                return childKind is AbstractMetadataKind && childKind.IsAllowedIn(this);

            return base.AcceptsKindInCollection(collectionIndex, childKind);
        }

        /// <summary>
        /// Returns the field, placeholder included, for the Metadata index; other indexes go to the
        /// base.
        /// </summary>
        protected override ISSCollection TryGetChildCollection (CollectionIndex collectionIndex, bool skipUnloadedObjects)
        {
            if (collectionIndex == CollectionIndex.Metadata)
                return _metadata;

            return base.TryGetChildCollection(collectionIndex, skipUnloadedObjects);
        }

        /// <summary>
        /// Replaces the Metadata field with a real sequence sized for loading, checking
        /// preconditions first.
        /// </summary>
        internal override void InitializeCollectionDuringLoad(CollectionIndex collectionIndex, int capacity)
        {
            // regular procedures that will add/load the children into the collection
            // will also call this method but with 0 capacity, to ensure that the collection is initialized
            if (collectionIndex == CollectionIndex.Metadata)
            {
                // With this feature on, the field must be read-only or the collection index must
                // allow system objects; otherwise it must be read-only.
                if (FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly)
                    (_metadata.IsReadOnly || collectionIndex.MayContainSystemObjects()).MustBeTrue();
                else
                    _metadata.IsReadOnly.MustBeTrue();

                // An empty field is simply replaced; a call with capacity 0 from the regular add
                // path still yields a fresh, owned sequence.
                if (_metadata.IsEmpty())
                {
                    // if the collection is empty, just re-create it with exact capacity
                    _metadata = Collections.CreateSSSequence<AbstractMetadata>(this, MetadataCollectionMetadata, capacity);
                }
                else
                {
                    // Any items already present must all come from the system structure.
                    _metadata.All(x => x.FromSystemStructure).MustBeTrue(); // system objects are the only ones that are allowed to be loaded when ReadOnly is true

                    // collection not empty: we'll have to loose a bit of performance, but we can just construct a new one with bigger capacity, that will accept the "unloadedSystem" ones
                    var oldCollection = _metadata;
                    // Sized for the old items plus the requested capacity: with 2 existing items
                    // and capacity 3 the new sequence has capacity 5.
                    _metadata = Collections.CreateSSSequence<AbstractMetadata>(this, MetadataCollectionMetadata, capacity + oldCollection.Count);
                    // The old items are copied in first, ahead of the children loaded afterwards.
                    _metadata.AddAll(oldCollection);
                }
                // Returns so the base does not also handle the Metadata index.
                return;
            }

            base.InitializeCollectionDuringLoad(collectionIndex, capacity);
        }
        #endregion
        
        /// <summary>
        /// The Metadata index is answered from the field, placeholder included; other indexes go to
        /// the base.
        /// </summary>
        public override bool ChildCollectionIsEmpty(CollectionIndex collectionIndex)
        {
            if (collectionIndex == CollectionIndex.Metadata)
                return Metadata.IsEmpty();

            return base.ChildCollectionIsEmpty(collectionIndex);
        }

        /// <summary>
        /// Adds a metadata child: Initialize swaps in a real sequence if needed, and the private
        /// setter records undo when the instance changes.
        /// </summary>
        void IParent<AbstractMetadata>.AddChild (AbstractMetadata child, bool isLazyLoading)
        {
            OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () =>
            {
                Metadata = Metadata.Initialize(this, MetadataCollectionMetadata);
                // AndCheckResult checks that the add succeeded.
                Metadata.Add(child).AndCheckResult();
            });
            // The after-add hook and the ChildCreated update run outside the scope-cache block,
            // after the child is in the collection.
            OnAfterChildAdded(child);
            OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildCreated);
        }

        /// <summary>
        /// Removes a metadata child; the order of steps keeps its former position available to the
        /// hooks.
        /// </summary>
        void IParent<AbstractMetadata>.RemoveChild (AbstractMetadata child)
        {
            // The index is taken before removal and checked by AndCheckResult, so a child that is
            // not present fails here before anything changes.
            int indexInParent = Metadata.IndexOf(child).AndCheckResult();
            OwnerESpace.DoModelChangeAffectingScopeCaches(false, () =>
            {
                Metadata.RemoveAt (indexInParent);
            });
            // Unlike AddChild, the collection update fires before the after-remove hook, which
            // receives the child's former index.
            OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildDeleted);
            OnAfterChildRemoved(child, indexInParent);
        }

        /// <summary>
        /// A child's change bubbles up as a ChildUpdated collection update, forwarding the original
        /// change metadata, its owner and the change-tracking flag, then runs the after-update
        /// hook.
        /// </summary>
        void IParent<AbstractMetadata>.OnChildUpdate(AbstractMetadata child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking)
        {
            OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
            OnAfterChildUpdated(child);
        }

        /// <summary>
        /// Every metadata child belongs to the same collection, so the child argument does not
        /// affect the result.
        /// </summary>
        CollectionMetadata IParent<AbstractMetadata>.GetChildCollectionMetadata(AbstractMetadata child)
        {
            return AbstractReferenceableStructureAttribute.MetadataCollectionMetadata;
        }

        ISSCollection<AbstractMetadata> IParent<AbstractMetadata>.GetChildCollection(AbstractMetadata child)
        {
            // Returns the current sequence whichever child is passed.
            return Metadata;
        }

        //It allows accessing a child collection from the child object
        public override CollectionMetadata GetChildCollectionMetadataForKind(AbstractObjectKind kind)
        {
            // Any metadata kind maps to the Metadata collection; other kinds go to the base.
            if (kind is AbstractMetadataKind)
                return AbstractReferenceableStructureAttribute.MetadataCollectionMetadata;

            return base.GetChildCollectionMetadataForKind(kind);
        }
        #endregion
    }
}
