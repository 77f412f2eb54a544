/*
 * Holds the backing fields, property-descriptor lists, constructors and collection plumbing of a
 * reference activity, a user-deletable object that reports itself read-only, whose parent is a
 * ReferenceProcess and whose own child collection is ActivityActions. The descriptor lists are
 * built lazily. The per-instance Properties array appends twelve descriptors to the base list. The
 * static specific list also ends with a wrapper for the child collection. The static combined
 * list, built under a lock on the type, joins inherited and specific descriptors and then reorders
 * them. The constructors start the child collection empty, and loading later replaces it with a
 * collection sized for the incoming children.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using C5;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using ServiceStudio.Common.FeatureManagement;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using BridaNia.Model.Implementation;
using BridaNia.MetaModel;
using ServiceStudio.Hashes;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Verify;

namespace ServiceStudio.Model
{
    #pragma warning disable 661
    public abstract partial class AbstractReferenceActivity
    {
        /// <summary>
        /// Per-instance cache for Properties, filled on the first read and then returned as is.
        /// </summary>
        private IEnumerable<PropertyDescriptor> properties;
        /// <summary>
        /// Static, so it is built once and shared by instances of every subclass; it holds the
        /// twelve descriptors declared here plus the child collection wrapper.
        /// </summary>
        private static List<IPropertyDescriptor> specificProperties;
        /// <summary>
        /// Created as a new list when first needed; nothing in this class adds to it, so it
        /// contributes no entries to propertyCollection.
        /// </summary>
        private static List<IPropertyDescriptor> inheritedProperties;
        /// <summary>
        /// Static combined list, built once inside PropertyCollection and then returned on every
        /// later call.
        /// </summary>
        private static List<IPropertyDescriptor> propertyCollection;
        #region Fields

        private String _name;
        private String _description;
        private String _label;
        private String _createdBy;
        private String _lastModifiedBy;
        /// <summary>
        /// DateTime fields hold DateTime.MinValue until they are set, loaded or read from the undo
        /// stream.
        /// </summary>
        private DateTime _lastModifiedDate;
        private String _lastMergedBy;
        private DateTime _lastMergedDate;
        private ObjectKey _originalKey;
        private String _originalName;
        private Guid _fullSignatureHash;
        private Guid _compatibilitySignatureHash;

        #region _activityActions

        /// <summary>
        /// Starts as an empty collection; every constructor also resets it, and a load or the first
        /// added child swaps in a real collection.
        /// </summary>
        private ISSCollection<AbstractActivityElementAction> _activityActions = Collections.EmptyCollection<AbstractActivityElementAction>();

        #endregion
        #endregion
        #region Properties

        #region AbstractObjectKind

        /// <summary>
        /// Each concrete subclass supplies its kind, and AbstractObjectKind is sealed to return it,
        /// so the two cannot differ in a subclass.
        /// </summary>
        public abstract AbstractReferenceActivityKind AbstractReferenceActivityKind { get; }

        public sealed override AbstractObjectKind AbstractObjectKind
        {
            get
            {
                return AbstractReferenceActivityKind;
            }
        }

        #endregion
        #region CanBeUserDeleted

        /// <summary>
        /// The object can be deleted by the user even though IsReadOnly reports true.
        /// </summary>
        public override bool CanBeUserDeleted
        {
            get
            {
                return true;
            }
        }

        #endregion
        #region IsReadOnly

        public override bool IsReadOnly
        {
            get
            {
                return true;
            }
        }

        #endregion
        #region Parent

        public ReferenceProcess Parent
        {
            // A non-null parent of another type makes this cast throw InvalidCastException, while
            // a null parent yields null.
            get { return (ReferenceProcess)GetParent(); }
        }

        #endregion
        #region Properties
        /// <summary>
        /// gets the properties collection, init's it if needed
        /// in side the property need for a style the init need to be threadsafe, the property its self is not
        /// </summary>
        public override IEnumerable<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor> Properties
        {
            get
            {
                
                    // Built once per instance on first read; ToArray fixes the sequence, so later
                    // reads do not run the concatenation again.
                    if (properties == null)
                    {
                        properties = base.Properties.Concat(new ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor[] { NamePropertyDescriptor, DescriptionPropertyDescriptor, LabelPropertyDescriptor, CreatedByPropertyDescriptor, LastModifiedByPropertyDescriptor, LastModifiedDatePropertyDescriptor, LastMergedByPropertyDescriptor, LastMergedDatePropertyDescriptor, OriginalKeyPropertyDescriptor, OriginalNamePropertyDescriptor, FullSignatureHashPropertyDescriptor, CompatibilitySignatureHashPropertyDescriptor }).ToArray();
                    }
                    return properties;
                
            }
	    }

        /// <inheritdoc />
        public override ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor GetPropertyByName(string name)
        {
            // The twelve descriptors of this class are tried in declaration order with
            // case-sensitive string equality before the base lookup, so a name declared here
            // shadows a base descriptor with the same name.
            if (name == NamePropertyDescriptor.Name)
            {
                return NamePropertyDescriptor;
            }
            if (name == DescriptionPropertyDescriptor.Name)
            {
                return DescriptionPropertyDescriptor;
            }
            if (name == LabelPropertyDescriptor.Name)
            {
                return LabelPropertyDescriptor;
            }
            if (name == CreatedByPropertyDescriptor.Name)
            {
                return CreatedByPropertyDescriptor;
            }
            if (name == LastModifiedByPropertyDescriptor.Name)
            {
                return LastModifiedByPropertyDescriptor;
            }
            if (name == LastModifiedDatePropertyDescriptor.Name)
            {
                return LastModifiedDatePropertyDescriptor;
            }
            if (name == LastMergedByPropertyDescriptor.Name)
            {
                return LastMergedByPropertyDescriptor;
            }
            if (name == LastMergedDatePropertyDescriptor.Name)
            {
                return LastMergedDatePropertyDescriptor;
            }
            if (name == OriginalKeyPropertyDescriptor.Name)
            {
                return OriginalKeyPropertyDescriptor;
            }
            if (name == OriginalNamePropertyDescriptor.Name)
            {
                return OriginalNamePropertyDescriptor;
            }
            if (name == FullSignatureHashPropertyDescriptor.Name)
            {
                return FullSignatureHashPropertyDescriptor;
            }
            if (name == CompatibilitySignatureHashPropertyDescriptor.Name)
            {
                return CompatibilitySignatureHashPropertyDescriptor;
            }
            return base.GetPropertyByName(name);
        }
        /// <summary>
        /// gets the specific properties collection, init's it if needed
        /// in side the property need for a style the init need to be threadsafe, the property its self is not
        /// </summary>
        protected override List<IPropertyDescriptor> SpecificPropertyCollection
        {
            get
            {
                
                    // This check takes no lock of its own; when it is reached through
                    // PropertyCollection, it runs while that property holds the lock on the type.
                    if (specificProperties == null)
                    {
                        // Unlike Properties, this list ends with a wrapper descriptor for the
                        // ActivityActions collection, giving thirteen entries.
                        specificProperties = new List<IPropertyDescriptor>(
                    new IPropertyDescriptor[] {NamePropertyDescriptor, DescriptionPropertyDescriptor, LabelPropertyDescriptor, CreatedByPropertyDescriptor, LastModifiedByPropertyDescriptor, LastModifiedDatePropertyDescriptor, LastMergedByPropertyDescriptor, LastMergedDatePropertyDescriptor, OriginalKeyPropertyDescriptor, OriginalNamePropertyDescriptor, FullSignatureHashPropertyDescriptor, CompatibilitySignatureHashPropertyDescriptor, new ChildrenWrapperPropertyDescriptor(CollectionIndex.ActivityActions, "ActivityActions")}
                );

                    }
                    return specificProperties;
                
            }
        }
        /// <summary>
        /// gets the properties collection, init's it if needed
        /// in side the property need for a style the init need to be threadsafe, the property its self is not
        /// </summary>
        protected override List<IPropertyDescriptor> PropertyCollection
        {
            get
            {
                
                    // Locking on the type object serializes the first build across all instances
                    // and subclasses; every later call also takes the lock before it returns the
                    // cached list.
                    lock (typeof(AbstractReferenceActivity))
                    {
                        #region Init inherited properties (every inherited class needs to have this after the base)
                        if (inheritedProperties == null)
                        {
                            inheritedProperties = new List<IPropertyDescriptor>();
                        }
                        #endregion

                        #region property Collection base (to be in all specific classes)
                        if (propertyCollection == null)
                        {
                            propertyCollection = new List<IPropertyDescriptor>();
                            // Inherited entries go first and specific entries follow; because the
                            // inherited list stays empty here, the result begins as the thirteen
                            // specific entries before reordering.
                            propertyCollection.AddRange(inheritedProperties);

                            propertyCollection.AddRange(SpecificPropertyCollection);

                            // Reordering runs once, on the shared static list, so the
                            // CustomizePropertiesOrder override of whichever instance first reads
                            // this property sets the order for every instance.
                            CustomizePropertiesOrder(propertyCollection);
                        }
                        return propertyCollection;
                        #endregion
                    }
                
            }
        }



        #endregion
        #endregion
        #region Methods
        #region Constructors

        /// <summary>
        /// AbstractReferenceActivity constructor.
        /// </summary>
        protected AbstractReferenceActivity(ReferenceProcess parent, String name, ObjectKey originalKey): this((IParent<AbstractReferenceActivity>)parent, name, originalKey)
        {
        }

        /// <summary>
        /// The child collection is reset before the write lock is taken; the name and original key
        /// are set inside the lock, and the finally block releases it even if either setter throws.
        /// </summary>
        protected AbstractReferenceActivity(ServiceStudio.Model.Interfaces.IParent<AbstractReferenceActivity> parent, string name, BridaNia.ObjectKeys.ObjectKey originalKey) : base(parent.AsAbstractObject)
        {
            _activityActions = Collections.EmptyCollection<AbstractActivityElementAction>();
            EnterWriteLock();
            try
            {
                SetName(name);
                OriginalKey = originalKey;
            }
            finally
            {
                ExitWriteLock();
            }
        }

        /// <summary>
        /// Initializes a new instance of the AbstractReferenceActivity class.
        /// </summary>
        /// <param name="key">Creates a new instance of the <see cref="AbstractReferenceActivity"/> class with the specified Key.</param>
        /// <returns>The instance that was created.</returns>
        protected AbstractReferenceActivity(ObjectKey key): base (key)
        {
            // Construction from a key sets neither name nor original key; only the empty child
            // collection is prepared.
            _activityActions = Collections.EmptyCollection<AbstractActivityElementAction>();
        }
        #endregion

        #region internal methods
        /// <inheritdoc />
        public override CollectionMetadata GetChildCollectionMetadataForKind(AbstractObjectKind kind)
        {
            // Any kind that is an AbstractActivityElementActionKind, including derived kinds, maps
            // to ActivityActions; every other kind is passed to the base.
            if (kind is AbstractActivityElementActionKind)
                return ActivityActionsCollectionMetadata;
            return base.GetChildCollectionMetadataForKind(kind);
        }
        #endregion
        #region protected methods
        /// <inheritdoc />
        protected override ISSCollection TryGetChildCollection(CollectionIndex collectionIndex, bool skipUnloadedObjects)
        {
            // Returns the field itself, even while it is still the empty collection;
            // skipUnloadedObjects only matters to the base lookup.
            if (collectionIndex == CollectionIndex.ActivityActions)
                return _activityActions;
            return base.TryGetChildCollection(collectionIndex, skipUnloadedObjects);
        }

        /// <inheritdoc />
        protected override void ValidateProperties(Action<VerifyMessage> addMessage)
        {
            base.ValidateProperties(addMessage);

            // After the base checks, Description is limited to a length of 2000 and Label to 100,
            // and OriginalKey is mandatory; each failure goes to addMessage.
            DescriptionPropertyDescriptor.ValidateMaxLength(this, 2000, addMessage);
            LabelPropertyDescriptor.ValidateMaxLength(this, 100, addMessage);
            OriginalKeyPropertyDescriptor.ValidateMandatory(this, addMessage);
        }


        /// <inheritdoc />
        protected override void InvalidateDependentsOnPropertyOrCollectionChange(Metadata metadata)
        {
            base.InvalidateDependentsOnPropertyOrCollectionChange(metadata);

            // Only a name change reaches beyond the base: it invalidates the compilation-interface
            // hashes of each direct child of type AbstractActionSignature.
            if (metadata == NamePropertyMetadata)
            {
                this.GetDirectChildrenOfType<AbstractActionSignature>().Apply(o => o.InvalidateHashes(HashType.CompilationInterface));
            }
        }

        #endregion
        #region public virtual methods

		/// <summary>
        /// Initializes a collection with the specified capacity for a previously uninitialized read-only collection index. This method is to be used only when loading collections during deserialization process.
        /// </summary>
        /// <param name="collectionIndex">The collection index of the collection that must be initialized.</param>
        /// <param name="capacity">The capacity of the initialized collection.</param>
        internal override void InitializeCollectionDuringLoad(CollectionIndex collectionIndex, int capacity)
        {
            if (collectionIndex == CollectionIndex.ActivityActions)
            {
                // With this feature on, a collection whose index may contain system objects does
                // not have to be read-only at this point; with it off, the field must still be
                // read-only.
                if (FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly)
                {
                    DebugExtensions.MustBeTrue(_activityActions.IsReadOnly || collectionIndex.MayContainSystemObjects());
                }
                else
                {
                    DebugExtensions.MustBeTrue(_activityActions.IsReadOnly);
                }
                // When the collection is empty, it is replaced by a new one with the requested
                // capacity. Otherwise, only system-structure children may already be present, and
                // they are copied first into a collection of capacity plus their count. For
                // example, 2 existing children and a capacity of 5 give a capacity of 7.
                if (_activityActions.IsEmpty())
                    _activityActions = Collections.CreateSSCollection<AbstractActivityElementAction>(this, ActivityActionsCollectionMetadata, capacity);
                else
                {
                    DebugExtensions.MustBeTrue(_activityActions.All(x => x.FromSystemStructure));
                    var existingCollection = _activityActions;
                    _activityActions = Collections.CreateSSCollection<AbstractActivityElementAction>(this, ActivityActionsCollectionMetadata, capacity + existingCollection.Count);
                    _activityActions.AddAll(existingCollection);
                }
            }
            else
                base.InitializeCollectionDuringLoad(collectionIndex, capacity);
        }
        /// <inheritdoc />
        public override bool AcceptsKindInCollection(CollectionIndex collectionIndex, AbstractObjectKind childKind)
        {
            // A child kind is accepted only when it is an activity element action kind and its own
            // IsAllowedIn check passes for this object.
            if (collectionIndex == CollectionIndex.ActivityActions)
                return childKind is AbstractActivityElementActionKind && childKind.IsAllowedIn(this);
            return base.AcceptsKindInCollection(collectionIndex, childKind);
        }
		
        #endregion
        #endregion
    }
    #pragma warning restore 661
}
