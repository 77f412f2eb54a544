/*
 * Models one attribute of a referenced structure: an element that carries an OriginalKey and a
 * cached flag saying whether anything outside its parent structure uses it. OriginalKey writes
 * from the public setter, the constructor and merge all go through SetOriginalKey, which takes the
 * write lock, records an undo change and raises a property update. Loading, deserialization and
 * saving read or write the backing field directly. IsUnused is computed from Referers on first
 * read, cached, and dropped again whenever a referer is added or removed. The nested Kind supplies
 * the tag, factories and allowed parent, and static descriptor lists are built lazily and shared
 * by all instances.
 */
namespace ServiceStudio.Model
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using BridaNia.ObjectKeys;
    using BridaNia.RuntimeCommon;
    using BridaNia.Model.Implementation;
    using Serialization;
    using Scope;
    using Merge;
    using Hashes;
    using Undo;
    using Interfaces;
    using Verify;
    using ServiceStudio.Model.PropertyDescriptors;

    public sealed partial class ReferenceStructureAttribute : AbstractStructureAttribute, IUserVisibleReferenceElement, IReferenceElementWithUsage
    {
        /// <summary>
        /// Backing field for OriginalKey; the loader and the undo deserializer assign it directly,
        /// so those paths record no undo step and raise no update.
        /// </summary>
        private ObjectKey _originalKey;
        /// <summary>
        /// Null means not computed yet or invalidated; the IsUnused getter fills it, and
        /// deserialization restores it straight from the stream.
        /// </summary>
        private bool? _isUnused;
        /// <summary>
        /// Per-instance cache of the Properties sequence, filled on first access.
        /// </summary>
        private IEnumerable<PropertyDescriptor> properties;
        /// <summary>
        /// This field and the two below are static, so one set of lists is shared by every instance
        /// of this class.
        /// </summary>
        private static List<IPropertyDescriptor> specificProperties;
        private static List<IPropertyDescriptor> inheritedProperties;
        private static List<IPropertyDescriptor> propertyCollection;
        #region AbstractStructureAttribute

        public sealed override AbstractStructureAttributeKind AbstractStructureAttributeKind
        {
            get { return ReferenceStructureAttribute.Kind.Instance; }
        }

        #endregion

        #region OriginalKey

        /// <summary>
        /// Raw accessor pair handed to the undo change-field operation so it can capture the
        /// current key and put it back without calling SetOriginalKey.
        /// </summary>
        private static Func<ReferenceStructureAttribute, ObjectKey> _originalKeyGetter = obj => obj._originalKey;
        private static Action<ReferenceStructureAttribute, ObjectKey> _originalKeySetter = (obj, val) => obj._originalKey = val;

        /// <summary>
        /// Metadata used as the key for serialization and save checks, property-update
        /// notifications and merge skip decisions.
        /// </summary>
        internal static readonly PropertyMetadata OriginalKeyPropertyMetadata =
            new PropertyMetadata("OriginalKey", "OriginalKey", false, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, false, null);

        /// <summary>
        /// The descriptor's getter and setter go through the public OriginalKey property, so writes
        /// made through generic property editing also pass through SetOriginalKey.
        /// </summary>
        internal static readonly PropertyDescriptor<ReferenceStructureAttribute, ObjectKey> OriginalKeyPropertyDescriptor =
            new PropertyDescriptor<ReferenceStructureAttribute, ObjectKey>(
                new PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.ObjectKey,
                                                                   name: "OriginalKey",
                                                                   displayName: "OriginalKey",
                                                                   null,
                                                                   null,
                                                                   isReadOnly: false,
                                                                   false,
                                                                   false,
                                                                   false,
                                                                   false,
                                                                   false,
                                                                   false,
                                                                   obj => null,
                                                                   null),
                o => OriginalKeyPropertyMetadata,
                obj => obj.OriginalKey,
                (obj, val) => obj.OriginalKey = val);

        /// <summary>
        /// Does nothing when the key is unchanged, so there is no undo entry and no notification.
        /// Otherwise it records, assigns and notifies while holding the write lock.
        /// </summary>
        private void SetOriginalKey(ObjectKey value, SetReason reason)
        {
            if (_originalKey != value)
            {
                EnterWriteLock();
                try
                {
                    // This must run before the assignment because the undo operation reads the old
                    // value through _originalKeyGetter.
                    Undo.Operations.CreateChangeField(this, _originalKeyGetter, _originalKeySetter, OriginalKeyPropertyDescriptor.PropertyCSharpType);
                    _originalKey = value;
                    OnPropertyUpdate(OriginalKeyPropertyMetadata);
                }
                finally
                {
                    // Releasing the lock in finally keeps it from staying held if the undo record
                    // or the update handler throws.
                    ExitWriteLock();
                }
            }
        }

        public ObjectKey OriginalKey
        {
            get { return _originalKey; }
            set { SetOriginalKey(value, SetReason.PropertyChanged); }
        }

        #endregion

        #region IsUnused

        /// <summary>
        /// IsUnused has metadata but no descriptor; the metadata drives the serialize and save
        /// checks and is exposed through IReferenceElementWithUsage.
        /// </summary>
        internal static readonly PropertyMetadata IsUnusedPropertyMetadata =
            new PropertyMetadata("IsUnused", "IsUnused", false, "false", true, false, false, false, false, false, false, false, false, false, false, false, false, false, null);

        /// <summary>
        /// Read-only and lazy: the first read runs CalculateIsUnused and stores the result, and
        /// later reads return the cache until ClearUnused sets it back to null.
        /// </summary>
        public bool IsUnused
        {
            get
            {
                if (_isUnused == null)
                {
                    _isUnused = CalculateIsUnused();
                }

                return _isUnused.Value;
            }
        }

        #endregion

        #region IsMergeUnit

        public override bool IsMergeUnit
        {
            get { return false; }
        }

        #endregion

        #region Parent

        /// <summary>
        /// Hides the base Parent with a cast to ReferenceStructure. Kind.IsAllowedInKind permits
        /// only that parent kind, so the cast matches how these objects are placed.
        /// </summary>
        public new ReferenceStructure Parent
        {
            get { return (ReferenceStructure)GetParent(); }
        }

        /// <summary>
        /// Explicit interface members forward to the typed Parent and to the static IsUnused
        /// metadata.
        /// </summary>
        ITopLevelReferenceElement IReferenceElementWithUsage.Parent { get { return Parent; } }
        PropertyMetadata IReferenceElementWithUsage.IsUnusedPropertyMetadata { get { return IsUnusedPropertyMetadata; } }

        #endregion

        #region Methods

        /// <summary>
        /// Passes the typed parent together with this element to the action.
        /// </summary>
        public sealed override void Execute(ParentDependentAction action) { action.Execute(Parent, this); }

        /// <summary>
        /// Accept and the two visitor hooks below dispatch to the overloads for this concrete type.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        public sealed override void Accept(Visitor visitor) { visitor.Visit(this); }

        [System.Diagnostics.DebuggerNonUserCode]
        protected sealed override VisitorResult CallOnEnterOfVisitor(RecursiveVisitor visitor) { return visitor.OnEnter(this); }
        [System.Diagnostics.DebuggerNonUserCode]
        protected sealed override void CallOnExitOfVisitor(RecursiveVisitor visitor) { visitor.OnExit(this); }

        #endregion

        #region Properties

        /// <summary>
        /// Appends the OriginalKey descriptor to the inherited descriptors once and caches the
        /// array, so later reads return the same snapshot.
        /// </summary>
        public override IEnumerable<PropertyDescriptor> Properties
        {
            get
            {
                return properties ?? (properties = base.Properties.Concat(new[]
                {
                    OriginalKeyPropertyDescriptor
                }).ToArray());
            }
        }

        /// <summary>
        /// Matches the name exactly against OriginalKey first, then falls back to the inherited
        /// lookup.
        /// </summary>
        public override PropertyDescriptor GetPropertyByName(string name)
        {
            if (name == OriginalKeyPropertyDescriptor.Name) return OriginalKeyPropertyDescriptor;
            return base.GetPropertyByName(name);
        }

        #endregion

        #region Validate

        /// <summary>
        /// Runs the inherited checks first, then the mandatory check for OriginalKey, with both
        /// reporting through the same addMessage callback.
        /// </summary>
        protected override void ValidateProperties(Action<VerifyMessage> addMessage)
        {
            base.ValidateProperties(addMessage);

            OriginalKeyPropertyDescriptor.ValidateMandatory(this, addMessage);
        }
        #endregion

        #region Types

        /// <summary>
        /// Returns the given type unchanged, including null.
        /// </summary>
        public AbstractType FilterValidType(AbstractType type)
        {
            return type;
        }

        #endregion

        #region Children

        /// <summary>
        /// Reports the inherited length, decimals and default-value collections, in that order.
        /// </summary>
        public sealed override IEnumerable<CollectionMetadata> ChildCollections
        {
            get
            {
                yield return AbstractAttribute.LengthCollectionMetadata;
                yield return AbstractAttribute.DecimalsCollectionMetadata;
                yield return AbstractAttribute.DefaultValueCollectionMetadata;
            }
        }

        #endregion

        #region Kind

        /// <summary>
        /// Singleton type descriptor that gives the XML tag, the display name, factories for
        /// loading and merging, and parent placement rules.
        /// </summary>
        public sealed class Kind : AbstractStructureAttributeKind<Kind>
        {
            #region Public Members

            public override string TagName { get { return "ReferenceStructureAttribute"; } }

            public override string DisplayName { get { return "Structure Attribute"; } }

            /// <summary>
            /// Both factories use the private key-only constructor, so OriginalKey stays unset
            /// until it is loaded or merged in.
            /// </summary>
            protected override AbstractObject CreateInstanceFromLoader(ObjectKey key)
            {
                return new ReferenceStructureAttribute(key);
            }

            protected override AbstractObject CreateInstanceOnMerge(ObjectKey key)
            {
                return new ReferenceStructureAttribute(key);
            }

            /// <summary>
            /// Allowed only when the base check passes and the parent kind is exactly
            /// ReferenceStructure's kind.
            /// </summary>
            public override bool IsAllowedInKind(AbstractObjectKind parentKind)
            {
                return base.BaseIsAllowedInKind(parentKind)
                    && parentKind == ReferenceStructure.Kind.Instance;
            }

            public override bool IsSoftwareUnit { get { return true; } }

            public override bool StoresTextResources { get { return false; } }

            public override SoftwareUnitClass SoftwareUnitClass { get { return SoftwareUnitClass.StructureAttribute; } }
            #endregion

            #region Introspection

            /// <summary>
            /// Lists the inherited descriptors with their metadata, then OriginalKey last. IsUnused
            /// is not among them.
            /// </summary>
            public override IEnumerable<Pair<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>> Properties
            {
                get
                {
                    yield return Pair.Create<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(AbstractAttribute.DescriptionPropertyDescriptor, AbstractAttribute.DescriptionPropertyMetadataDefault);
                    yield return Pair.Create<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(AbstractStructureAttribute.NamePropertyDescriptor, AbstractStructureAttribute.NamePropertyMetadata);
                    yield return Pair.Create<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(AbstractStructureAttribute.LabelPropertyDescriptor, AbstractStructureAttribute.LabelPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(AbstractStructureAttribute.TypePropertyDescriptor, AbstractStructureAttribute.TypePropertyMetadata);
                    yield return Pair.Create<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(AbstractAttribute.LengthPropertyDescriptor, AbstractAttribute.LengthPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(AbstractAttribute.DecimalsPropertyDescriptor, AbstractAttribute.DecimalsPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(AbstractAttribute.IsMandatoryPropertyDescriptor, AbstractAttribute.IsMandatoryPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(AbstractAttribute.DefaultValuePropertyDescriptor, AbstractAttribute.DefaultValuePropertyMetadata);
                    yield return Pair.Create<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(AbstractStructureAttribute.NameInJSONPropertyDescriptor, AbstractStructureAttribute.NameInJSONPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(OriginalKeyPropertyDescriptor, OriginalKeyPropertyMetadata);
                }
            }

            /// <summary>
            /// This kind reports no runtime properties, and Children below reports no child
            /// collections.
            /// </summary>
            public override IEnumerable<Triplet<string, bool, string>> RuntimeProperties
            {
                get
                {
                    return Enumerable.Empty<Triplet<string, bool, string>>();
                }
            }

            public override IEnumerable<CollectionMetadata> Children
            {
                get
                {
                    return Enumerable.Empty<CollectionMetadata>();
                }
            }
            #endregion
        }
        #endregion

        #region Scope Types

        /// <summary>
        /// Adds no scope entries beyond those of the base structure-attribute cache.
        /// </summary>
        class ReferenceStructureAttributeScopeCache : AbstractStructureAttribute.AbstractStructureAttributeScopeCache
        {
            #region Owner

            private new ReferenceStructureAttribute Owner { get { return (ReferenceStructureAttribute)owner; } }

            #endregion

            #region Constructors
            public ReferenceStructureAttributeScopeCache(ReferenceStructureAttribute owner) : base(owner) { }

            #endregion

            #region Methods

            protected override void AddEntries()
            {
                base.AddEntries();
            }

            #endregion
        }

        /// <summary>
        /// Scope entry that wraps this element; the Owner accessor casts the entry's owner object
        /// back to this type.
        /// </summary>
        class ReferenceStructureAttributeScopeEntry : AbstractStructureAttributeScopeEntry
        {
            #region Owner

            private new ReferenceStructureAttribute Owner { get { return (ReferenceStructureAttribute)OwnerObject; } }

            #endregion

            #region Constructors

            public ReferenceStructureAttributeScopeEntry(ScopeEntry parent, AbstractObject context, ReferenceStructureAttribute owner) : base(parent, context, owner) { }

            #endregion
        }

        #endregion

        #region Initialization

        /// <summary>
        /// Typed convenience overload that forwards to the IParent constructor.
        /// </summary>
        public ReferenceStructureAttribute(ReferenceStructure parent, string name, ObjectKey originalKey)
            : this((IParent<ReferenceStructureAttribute>)parent, name, originalKey)
        {
        }

        /// <summary>
        /// The base attaches the element to its parent with the name. The key is then set through
        /// the property, so undo and notification apply, and OnAfterInit runs while the write lock
        /// is still held.
        /// </summary>
        [ModelAPIConstructor]
        public ReferenceStructureAttribute(IParent<ReferenceStructureAttribute> parent, string name, ObjectKey originalKey)
            : base(parent.AsAbstractObject, name)
        {
            EnterWriteLock();
            try
            {
                OriginalKey = originalKey;

                OnAfterInit();
            }
            finally
            {
                ExitWriteLock();
            }
        }

        /// <summary>
        /// Key-only constructor used by the Kind factories; it sets no OriginalKey.
        /// </summary>
        private ReferenceStructureAttribute(ObjectKey key) : base(key) { }

        #endregion

        #region Deserialization

        /// <summary>
        /// Reads the base fields, then OriginalKey, then IsUnused, in the same order Serialize
        /// writes them. The restored flag fills the cache, so no recomputation from referers is
        /// needed.
        /// </summary>
        public ReferenceStructureAttribute(IUndoDeserializer reader)
            : base(reader)
        {
            reader.Read(out _originalKey);
            bool isUnused;
            reader.Read(out isUnused);
            _isUnused = isUnused;
        }

        /// <summary>
        /// Each field is written only if the writer accepts its metadata. IsUnused is read through
        /// the property, so it is computed first when the cache is empty.
        /// </summary>
        public override void Serialize(IBinarySerializer writer)
        {
            base.Serialize(writer);

            if (writer.ShouldSerialize(OriginalKeyPropertyMetadata))
                writer.Write(_originalKey);

            if (writer.ShouldSerialize(IsUnusedPropertyMetadata))
                writer.Write(IsUnused);
        }


        /// <summary>
        /// Assigns the field directly during critical attribute loading, with no undo record and no
        /// update event.
        /// </summary>
        public override void LoadCriticalPropertyAttributes(IObjectSimpleAttributeReader loader)
        {
            base.LoadCriticalPropertyAttributes(loader);

            _originalKey = loader.GetKey(OriginalKeyPropertyMetadata);
        }

        /// <summary>
        /// OriginalKey is saved with an extra true flag, unlike IsUnused. IsUnused goes through the
        /// getter and so may trigger CalculateIsUnused during save.
        /// </summary>
        public override void SavePropertyAttributes(IXmlSerializer saver)
        {
            base.SavePropertyAttributes(saver);

            if (saver.ShouldSave((Model.AbstractObject)this, OriginalKeyPropertyMetadata))
                saver.AddAttribute(OriginalKeyPropertyMetadata, _originalKey, true);

            if (saver.ShouldSave((Model.AbstractObject)this, IsUnusedPropertyMetadata))
                saver.AddAttribute(IsUnusedPropertyMetadata, IsUnused);
        }

        #endregion

        #region Merge

        /// <summary>
        /// Raises the OriginalKey update only when the merge reports that the property was set.
        /// </summary>
        protected override void CallEventsForMergedProperties(Func<PropertyMetadata, bool> wasSet)
        {
            base.CallEventsForMergedProperties(wasSet);
            if (wasSet(OriginalKeyPropertyMetadata))
                OnPropertyUpdate(OriginalKeyPropertyMetadata);
        }

        /// <summary>
        /// Copies OriginalKey from the matched foreign object unless the match says to skip it; in
        /// that case the metadata is added to skippedProperties for the caller.
        /// </summary>
        internal override void MergeRegularProperties(HashSet<PropertyMetadata> skippedProperties)
        {
            base.MergeRegularProperties(skippedProperties);

            // Casts the foreign object on the assumption that merge matches objects of the same
            // type.
            var foreignWithUsage = (ReferenceStructureAttribute)Match.ForeignObject;
            if (Match.SkipProperty(OriginalKeyPropertyMetadata))
                skippedProperties.Add(OriginalKeyPropertyMetadata);
            else
                SetOriginalKey(foreignWithUsage.OriginalKey, SetReason.Merge);
        }

        #endregion

        #region Scope

        /// <summary>
        /// Scope entries and the top-level scope cache both use the nested types defined above.
        /// </summary>
        public sealed override ScopeEntry AsScopeEntry(ScopeEntry parent, AbstractObject context)
        {
            return new ReferenceStructureAttributeScopeEntry(parent, context, this);
        }


        protected override ScopeCache CreateTopLevelScopeEntriesCache()
        {
            return new ReferenceStructureAttributeScopeCache(this);
        }

        #endregion

        #region Is Unused Calculation

        /// <summary>
        /// Registers an undo cache-invalidation operation that calls ClearUnused, then clears the
        /// cache now as well.
        /// </summary>
        private void InvalidateIsUnused()
        {
            Undo.Operations.CreateInvalidateCache(this, Undo.Operations.CacheType.IsUnused, (obj) => obj.ClearUnused());
            ClearUnused();
        }

        /// <summary>
        /// Drops data derived from usage: the owning eSpace's save cache for records and attributes
        /// with usage info, this object's compilation hashes, and the cached flag that the next
        /// IsUnused read recomputes.
        /// </summary>
        private void ClearUnused()
        {
            OwnerESpace.InvalidateSaveCache(CollectionIndex.ESpaceTableRecordsAndAttributsWithUsegeInfo);
            InvalidateHashes(HashType.Compilation);
            _isUnused = null;
        }

        #endregion

        #region IObjectWithPropertyDescriptors

        /// <summary>
        /// Static list that holds only the OriginalKey descriptor; PropertyCollection appends it
        /// after the inherited descriptors.
        /// </summary>
        protected override List<IPropertyDescriptor> SpecificPropertyCollection
        {
            get
            {
                return specificProperties ?? (specificProperties = new List<IPropertyDescriptor>()
                {
                    OriginalKeyPropertyDescriptor
                });
            }
        }

        /// <summary>
        /// Under a lock on the type object, builds the inherited list once and the combined list
        /// once, as inherited then specific, then lets CustomizePropertiesOrder reorder it. Every
        /// caller gets the same list instance.
        /// </summary>
        protected override List<IPropertyDescriptor> PropertyCollection
        {
            get
            {
                lock (typeof(ReferenceStructureAttribute))
                {
                    if (inheritedProperties == null)
                    {
                        inheritedProperties = new List<IPropertyDescriptor>()
                        {
                            AbstractAttribute.DescriptionPropertyDescriptor,
                            AbstractStructureAttribute.NamePropertyDescriptor,
                            AbstractStructureAttribute.LabelPropertyDescriptor,
                            AbstractStructureAttribute.TypePropertyDescriptor,
                            AbstractAttribute.LengthPropertyDescriptor,
                            AbstractAttribute.DecimalsPropertyDescriptor,
                            AbstractAttribute.IsMandatoryPropertyDescriptor,
                            AbstractAttribute.DefaultValuePropertyDescriptor,
                            AbstractStructureAttribute.NameInJSONPropertyDescriptor,
                        };
                    }

                    if (propertyCollection == null)
                    {
                        propertyCollection = new List<IPropertyDescriptor>();
                        propertyCollection.AddRange(inheritedProperties);
                        propertyCollection.AddRange(SpecificPropertyCollection);

                        CustomizePropertiesOrder(propertyCollection);
                    }

                    return propertyCollection;
                }
            }
        }

        internal override bool PropertyIsReadOnly(PropertyDescriptor prop)
        {
            // Label is reported editable when the grandparent's ReferenceKind is Inner. All other
            // properties, and other reference kinds, use the inherited rule. This needs both
            // Parent and Parent.Parent to be present.
            if (Parent.Parent.ReferenceKind == BridaNia.MetaModel.Enumerations.ReferenceKind.Inner && prop == AbstractStructureAttribute.LabelPropertyDescriptor)
                return false;

            return base.PropertyIsReadOnly(prop);
        }
        #endregion

        #region Is Unused Calculation

        /// <summary>
        /// Returns true for an empty Referers and when the only referer is the parent structure.
        /// With referers {Parent, X}, it returns false as soon as IsBeingUsed confirms X uses this
        /// attribute.
        /// </summary>
        private bool CalculateIsUnused()
        {
            foreach (var referer in Referers)
            {
                if (referer != Parent && this.IsBeingUsed(referer, this))
                    return false;
            }

            return true;
        }

        /// <summary>
        /// A change in referers can change the answer, so the cached flag and the data derived from
        /// it are invalidated.
        /// </summary>
        protected override void InvalidateDependentsOnRefererAddedOrRemoved()
        {
            InvalidateIsUnused();
        }
        #endregion
    }
}
