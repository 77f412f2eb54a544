/*
 * Models one entry of a combo box's special list: a Value and a Label, plus a child sequence of
 * metadata objects. The Metadata field starts as an empty sequence and is swapped for a real one
 * on the first added child or during load. The IParent methods, XML and binary serialization,
 * merge ordering and undo deserialization all act on that one field, and field changes go through
 * the Metadata setter so the old reference is recorded first. The nested Kind allows this element
 * only under a combo box, creates it for the loader and merge, and lists its property descriptors.
 * ValueType infers a basic type by parsing the Value string.
 */
using C5;
using ServiceStudio.Common;
using ServiceStudio.CopyPaste;
using ServiceStudio.Undo;
using ServiceStudio.Import;
using ServiceStudio.Merge;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using static ServiceStudio.Model.PropertyMetadata;
using static ServiceStudio.Model.WebWidgets;
using ServiceStudio.ModelFeatures;
using ServiceStudio.Scope;
using ServiceStudio.Serialization;
using ServiceStudio.WeakReferences;
using BridaNia.Model.Implementation;
using BridaNia.MetaModel.ModelFeatures;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;

using System;
using System.Collections.Generic;
using System.Linq;

namespace ServiceStudio.Model
{
    public sealed partial class SpecialListEntry : AbstractSpecialListEntry, IReferenceableElement, IParent<AbstractMetadata>
    {
        /// <summary>
        /// Lazily built descriptor lists shared by every instance. PropertyCollection fills them on
        /// first use and then reuses them.
        /// </summary>
        private static List<IPropertyDescriptor> specificProperties;
        private static List<IPropertyDescriptor> inheritedProperties;
        private static List<IPropertyDescriptor> propertyCollection;
        /// <summary>
        /// Every instance reports the same kind singleton.
        /// </summary>
        public sealed override AbstractSpecialListEntryKind AbstractSpecialListEntryKind { get { return AbstractSpecialListEntryKind<Kind>.Instance; } }
        /// <summary>
        /// The cast throws if GetParent returns an object that is not a ComboBox.
        /// Kind.IsAllowedInKind accepts only the combo box kind as a parent.
        /// </summary>
        public ComboBox Parent { get { return (ComboBox)GetParent(); } }

        /// <summary>
        /// Hands the action the combo box parent along with this entry.
        /// </summary>
        public sealed override void Execute(ParentDependentAction action) { action.Execute(Parent, this); }

        [System.Diagnostics.DebuggerNonUserCode]
        public sealed override void Accept(Visitor visitor) { visitor.Visit(this); }

        [System.Diagnostics.DebuggerNonUserCode]
        protected sealed override VisitorResult CallOnEnterOfVisitor(RecursiveVisitor visitor) { return visitor.OnEnter(this); }

        [System.Diagnostics.DebuggerNonUserCode]
        protected sealed override void CallOnExitOfVisitor(RecursiveVisitor visitor) { visitor.OnExit(this); }

        #region Children

        /// <summary>
        /// Only IIntermediateObject children have a collection here, namely Metadata. Any other
        /// type is passed to the type check and yields nothing. This is an iterator, so the check
        /// runs only when the result is enumerated, not when the method is called.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type>()
        {
            if (typeof(Type) == typeof(IIntermediateObject))
            {
                yield return MetadataCollectionMetadata;
            }
            else
            {
                CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
            }
        }

        /// <summary>
        /// Same rule as GetCollectionsThatMayHaveChildrenOfType. The only possible child collection
        /// is Metadata, so the direct and indirect answers match.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>()
        {
            if (typeof(Type) == typeof(IIntermediateObject))
            {
                yield return MetadataCollectionMetadata;
            }
            else
            {
                CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
            }
        }

        #region Metadata

        /// <summary>
        /// Never null by the constructors' rule. The empty sequence is replaced by
        /// InitializeCollectionDuringLoad or by Collections.Initialize on the first AddChild.
        /// </summary>
        ISSSequence<AbstractMetadata> _metadata = Collections.EmptySequence<AbstractMetadata>();
        /// <summary>
        /// Static getter/setter pair lets Operations.CreateChangeField read and later restore the
        /// field without a new closure per instance.
        /// </summary>
        static readonly Func<SpecialListEntry, ISSSequence<AbstractMetadata>> _metadataGetter = obj => obj._metadata;
        static readonly Action<SpecialListEntry, ISSSequence<AbstractMetadata>> _metadataSetter = (obj, val) => obj._metadata = val;
    
        public ISSSequence<AbstractMetadata> Metadata
        {
            get						{ return _metadata; }
            private set
            {
                // Assigning the same sequence reference records nothing. The change is recorded
                // before the field is overwritten, so the old reference is still readable through
                // the getter.
                if (!ReferenceEquals(_metadata, value))
                {
                    Operations.CreateChangeField(this, _metadataGetter, _metadataSetter);
                    _metadata = value;
                }
            }
        }
        
        // ! Can't add new child collections, as it would become a breaking change. If you absolutely must, change the value of CommonConstants.GenerationVersion and the tests that depend on it
        public static readonly CollectionMetadata MetadataCollectionMetadata = new CollectionMetadata(CollectionIndex.Metadata, null, false, false, true, false, false, false, false, null, "All", false, typeof(AbstractMetadataKind), false, true, false, false, true, false, false, false, false, false);
        
        /// <summary>
        /// Reorders this entry's metadata children to follow the order in the matched foreign
        /// object. A ChildMoved update is raised only when MergeOrderWith returns true.
        /// </summary>
        internal sealed override void MergeSequencesOrder()
        {
            base.MergeSequencesOrder();

            // Match.ForeignObject must be a SpecialListEntry, or the cast throws.
            SpecialListEntry origin = (SpecialListEntry)Match.ForeignObject;
            if (!Match.SkipProperty(CollectionIndex.Metadata))
            {

                if ((this.Metadata != null) && (this.Metadata.MergeOrderWith(origin.Metadata)))
                {
                    OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildMoved, null, null, false);
                }
            }
        }

        /// <summary>
        /// Yields the text resources collection from the base together with Metadata, which is the
        /// only collection this class adds.
        /// </summary>
        public sealed override IEnumerable<CollectionMetadata> ChildCollections 
        { 
            get 
            {
                yield return TextResourcesCollectionMetadata;
                yield return MetadataCollectionMetadata;
            }
        }

        /// <summary>
        /// In the Metadata collection a kind is accepted only if it is a metadata kind and also
        /// allows this entry as its parent. All other collection indexes are decided by the base
        /// class.
        /// </summary>
        public override bool AcceptsKindInCollection(CollectionIndex collectionIndex, AbstractObjectKind childKind)
        {
            switch (collectionIndex) 
            { 
                case CollectionIndex.Metadata:
                    return childKind is AbstractMetadataKind 
                        && childKind.IsAllowedIn(this);
            }
            
            return base.AcceptsKindInCollection(collectionIndex, childKind);
        }

        /// <summary>
        /// Returns the field itself, which may still be the initial empty sequence, not a freshly
        /// created collection.
        /// </summary>
        protected override ISSCollection TryGetChildCollection(CollectionIndex collectionIndex, bool skipUnloadedObjects)
        {
            switch (collectionIndex)
            {
                case CollectionIndex.Metadata:
                    return _metadata;
            }
            return base.TryGetChildCollection(collectionIndex, skipUnloadedObjects);
        }

        /// <summary>
        /// For Metadata the current sequence must be read-only (the initial empty one). With the
        /// feature flag on, it may also be a collection index that can hold system objects. Other
        /// indexes go to the base class.
        /// </summary>
        internal override void InitializeCollectionDuringLoad(CollectionIndex collectionIndex, int capacity)
        {
            switch (collectionIndex) 
            {
                case CollectionIndex.Metadata:
                    if (ServiceStudio.Common.FeatureManagement.FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly)
                    {
                        DebugExtensions.MustBeTrue(_metadata.IsReadOnly || collectionIndex.MayContainSystemObjects());
                    }
                    else
                    {
                        DebugExtensions.MustBeTrue(_metadata.IsReadOnly);
                    }
                    // Empty: a new sequence is created with room for the number of children about
                    // to load.
                    if (Collections.IsEmpty(_metadata))
                    {
                        _metadata = Collections.CreateSSSequence<AbstractMetadata>(this, MetadataCollectionMetadata, capacity);
                    }
                    else
                    {
						// Any children already present must come from the system structure. They
						// are copied into the new sequence first, so loaded children follow them.
						// With 2 such items and capacity 5, the new sequence is sized 7.
						DebugExtensions.MustBeTrue(_metadata.All(x => x.FromSystemStructure));
						ISSSequence<AbstractMetadata> other = _metadata;
                        _metadata = Collections.CreateSSSequence<AbstractMetadata>(this, MetadataCollectionMetadata, capacity + other.Count);
                        _metadata.AddAll(other);
                    }
                    break;
                default:
                    base.InitializeCollectionDuringLoad(collectionIndex, capacity);
                    break;
            }
        }

        public override bool ChildCollectionIsEmpty(CollectionIndex collectionIndex)
        {
            switch (collectionIndex)
            {
                case CollectionIndex.Metadata:
                    return Collections.IsEmpty(this.Metadata);
            }

            return base.ChildCollectionIsEmpty(collectionIndex);
        }

        #endregion

        #region IParent<AbstractMetadata>
        
        /// <summary>
        /// Initialize replaces the empty sequence with a real one owned by this entry before Add.
        /// Both run inside the scope-cache-aware change. The child hook runs before the
        /// ChildCreated notification.
        /// </summary>
        void IParent<AbstractMetadata>.AddChild(AbstractMetadata child, bool isLazyLoading)
        {
            OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, delegate
            {
                Metadata = Collections.Initialize<AbstractMetadata>(Metadata, this, MetadataCollectionMetadata);
                DebugExtensions.AndCheckResult(Metadata.Add(child));
            });
            
            OnAfterChildAdded(child);
            
            OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildCreated, null, null, false);
        }
        /// <summary>
        /// The index is found before removal because it is needed afterwards for
        /// OnAfterChildRemoved. Unlike AddChild, the collection notification comes before the child
        /// hook.
        /// </summary>
        void IParent<AbstractMetadata>.RemoveChild(AbstractMetadata child)
        {
            int indexInParent = DebugExtensions.AndCheckResult(Metadata.IndexOf(child));

            OwnerESpace.DoModelChangeAffectingScopeCaches(false, delegate
            {
                Metadata.RemoveAt(indexInParent);
            });
            
            OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildDeleted, null, null, false);

            OnAfterChildRemoved(child, indexInParent);
        }
        
        /// <summary>
        /// Forwards a change inside a metadata child as a ChildUpdated update on this entry,
        /// keeping the original change's metadata and owner.
        /// </summary>
        void IParent<AbstractMetadata>.OnChildUpdate(AbstractMetadata child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking)
        {
            OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
            
            OnAfterChildUpdated(child);
        }

        /// <summary>
        /// Every AbstractMetadata child belongs to the single Metadata collection.
        /// </summary>
        CollectionMetadata IParent<AbstractMetadata>.GetChildCollectionMetadata(AbstractMetadata child) { return MetadataCollectionMetadata; }

        ISSCollection<AbstractMetadata> IParent<AbstractMetadata>.GetChildCollection(AbstractMetadata child) { return this.Metadata; }

        #endregion

        /// <summary>
        /// Maps any metadata kind to the Metadata collection. Other kinds are resolved by the base
        /// class.
        /// </summary>
        public override CollectionMetadata GetChildCollectionMetadataForKind(AbstractObjectKind kind)
        {
            if (kind is AbstractMetadataKind)
            {
                return MetadataCollectionMetadata;
            }
            return base.GetChildCollectionMetadataForKind(kind);
        }
        #endregion

        /// <summary>
        /// Describes the element kind: XML tag and display names, the factory used by loader and
        /// merge, the allowed parent and the property list.
        /// </summary>
        public sealed class Kind : AbstractSpecialListEntryKind<Kind>
        {
            public override string TagName { get { return "SpecialListEntry"; } }
            public override string DisplayName { get { return "Special List Entry"; } }
            public override bool ExcludeFromAutoDoc { get { return true; } }

            /// <summary>
            /// Loader and merge build the object from its key alone, through the private key
            /// constructor, which skips OnAfterInit.
            /// </summary>
            protected override AbstractObject CreateInstanceFromLoader(ObjectKey key) { return new SpecialListEntry(key); }
            protected override AbstractObject CreateInstanceOnMerge(ObjectKey key) { return new SpecialListEntry(key); }
    		
            /// <summary>
            /// Both the base rule and an exact match on the combo box kind must hold, so no other
            /// widget can hold this entry.
            /// </summary>
            public override bool IsAllowedInKind(AbstractObjectKind parentKind) 
            {
                return BaseIsAllowedInKind(parentKind)
                    && parentKind == AbstractTopLevelWidgetWithParentEditRecordAndValidationKind<ComboBox.Kind>.Instance;
            }
            public override string DocName { get { return "SpecialListEntry"; } }

            public override SoftwareUnitClass SoftwareUnitClass { get { return SoftwareUnitClass.WidgetSpecialListEntry; } }

            #region Properties And Collections

            /// <summary>
            /// Declares Value and then Label, pairing each descriptor with its metadata.
            /// </summary>
            public override IEnumerable<Pair<PropertyDescriptor, global::ServiceStudio.Model.PropertyMetadata>> Properties
            {
                get
                {
                    yield return Pair.Create<PropertyDescriptor, global::ServiceStudio.Model.PropertyMetadata>(ValuePropertyDescriptor, ValuePropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, global::ServiceStudio.Model.PropertyMetadata>(LabelPropertyDescriptor, LabelPropertyMetadata);
                }
            }
    
    
            /// <summary>
            /// This kind exposes no runtime properties.
            /// </summary>
            public override IEnumerable<Triplet<string, bool, string>> RuntimeProperties { get { return Enumerable.Empty<Triplet<string, bool, string>>(); } }

            /// <summary>
            /// Metadata is the only child collection this kind declares.
            /// </summary>
            public override IEnumerable<CollectionMetadata> Children { get { yield return SpecialListEntry.MetadataCollectionMetadata; } }

            #endregion
        }

        #region Copy/Paste and importer. Needed to automatically convert the object 

        /// <summary>
        /// Converts this entry kind into the reference special list entry kind. The class below
        /// converts the other way.
        /// </summary>
        public sealed class FromSpecialListEntryToReferenceSpecialListEntryConversion : FromReferenceableElementToReferenceElementConversion<FromSpecialListEntryToReferenceSpecialListEntryConversion>
        {
            public override AbstractObjectKind SourceKind { get { return AbstractSpecialListEntryKind<SpecialListEntry.Kind>.Instance; } }
            public override AbstractObjectKind TargetKind { get { return AbstractSpecialListEntryKind<ReferenceSpecialListEntry.Kind>.Instance; } }
        }
        public sealed class FromReferenceSpecialListEntryToSpecialListEntryConversion : AutoRegistryKindConversion<FromReferenceSpecialListEntryToSpecialListEntryConversion>
        {
            public override AbstractObjectKind SourceKind { get { return AbstractSpecialListEntryKind<ReferenceSpecialListEntry.Kind>.Instance; } }
            public override AbstractObjectKind TargetKind { get { return AbstractSpecialListEntryKind<SpecialListEntry.Kind>.Instance; } }
        }

        #endregion

        /// <summary>
        /// Lets a combo box create an entry through the IParent-based constructor.
        /// </summary>
        public SpecialListEntry(ComboBox parent) : this((IParent<SpecialListEntry>)parent) { }

        /// <summary>
        /// Creation path for new entries. OnAfterInit runs under the write lock, and the lock is
        /// released even if it throws.
        /// </summary>
        public SpecialListEntry(IParent<SpecialListEntry> parent) : base(parent.AsAbstractObject)
        {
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
        /// Used only by Kind's factory methods. It sets the field to empty and does no
        /// initialization beyond that.
        /// </summary>
        SpecialListEntry(ObjectKey key) : base(key)
        {
            _metadata = Collections.EmptySequence<AbstractMetadata>();
        }

        /// <summary>
        /// The reader may leave the field null. It is reset to the empty sequence so the rest of
        /// the class can use it without null checks.
        /// </summary>
        public SpecialListEntry(IUndoDeserializer reader) : base(reader)
        {
			_metadata = Collections.EmptySequence<AbstractMetadata>();
			reader.Read(out _metadata);
			if (_metadata == null) { _metadata = Collections.EmptySequence<AbstractMetadata>(); }
		}

		/// <summary>
		/// Writes the base fields first and then the Metadata children, the latter only when the
		/// writer asks for that collection.
		/// </summary>
		public override void Serialize(IBinarySerializer writer)
		{
			base.Serialize(writer);
            if (writer.ShouldSerialize(MetadataCollectionMetadata))
            {
                writer.Write<AbstractMetadata>(this.Metadata);
            }
        }

        #region Children

        /// <summary>
        /// Loads base children first, then metadata children into the Metadata index when the
        /// loader requests it.
        /// </summary>
        protected override void InnerLoadChildren(IXmlDeserializer loader)
        {
            base.InnerLoadChildren(loader);
            if (loader.ShouldLoad(MetadataCollectionMetadata))
            {
                loader.LoadChildren(this, CollectionIndex.Metadata);
            }
        }

        /// <summary>
        /// Saves base children, then all metadata children with their count, when the saver asks
        /// for the collection.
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

        #region Scope

        /// <summary>
        /// Wraps this entry in a scope entry under the given parent and context.
        /// </summary>
        public sealed override ScopeEntry AsScopeEntry(ScopeEntry parent, AbstractObject context)
        {
            return new SpecialListEntryScopeEntry(parent, context, this);
        }

        /// <summary>
        /// The cache class adds no entries beyond its base.
        /// </summary>
        protected override ScopeCache CreateTopLevelScopeEntriesCache()
        {
            return new SpecialListEntryScopeCache(this);
        }

        #endregion

        #region Properties

        #region Properties Collections

        /// <summary>
        /// Holds a single descriptor that exposes the Metadata children as a property.
        /// </summary>
        protected override List<IPropertyDescriptor> SpecificPropertyCollection
        {
            get
            {
                // Changes to this code MUST be versioned related or feature flag controlled
                if (specificProperties == null)
                {
                    specificProperties = new List<IPropertyDescriptor>
                    { 
						new ChildrenWrapperPropertyDescriptor(CollectionIndex.Metadata, "Metadata")
					};
                }
                return specificProperties;
            }
        }

        /// <summary>
        /// The lock on the type covers both lazy builds. SpecificPropertyCollection is reached only
        /// from inside it here. The result is Value, Label, then the Metadata wrapper, and
        /// CustomizePropertiesOrder may then reorder it.
        /// </summary>
        protected override List<IPropertyDescriptor> PropertyCollection
        {
            get
            {
                // Changes to this code MUST be versioned related or feature flag controlled
                lock (typeof (SpecialListEntry))
                {
                    if (inheritedProperties == null)
                    {
                        inheritedProperties = new List<IPropertyDescriptor>
                        {
                            ValuePropertyDescriptor,
                            LabelPropertyDescriptor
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

        #endregion

        #region ModelFeatures

        /// <summary>
        /// A null feature also differs from ElementsMetadata, so the usage is added once any
        /// metadata child's kind is not tagged ElementsMetadata. With no metadata children, nothing
        /// is added beyond the base class.
        /// </summary>
        protected override void InnerAddModelFeaturesUsages(Action<ModelFeature, PropertyDescriptor> addUsage)
        {
            base.InnerAddModelFeaturesUsages(addUsage);

            if (this.Metadata.Any(c => c.AbstractObjectKind.ModelFeature == null || c.AbstractObjectKind.ModelFeature != ModelFeatures.ModelFeatures.ElementsMetadata))
            {
                addUsage(ModelFeatures.ModelFeatures.ElementsMetadata, null);
            }
        }
        #endregion

        #endregion

        /// <summary>
        /// True only when Value and Label are both empty.
        /// </summary>
        public bool IsEmpty
        {
            get { return StringUtils.IsEmpty(Value) && StringUtils.IsEmpty(Label); }
        }

        /// <summary>
        /// Only a changed Label bumps the combo box's preview generation for children. A change to
        /// Value alone does not.
        /// </summary>
        internal override void RefreshState(RefreshReason reason, Func<global::ServiceStudio.Model.PropertyMetadata, bool> wasSet, Func<string, IImportAdditionalData> additionalDataGetter)
        {
            base.RefreshState(reason, wasSet, additionalDataGetter);
            if (wasSet(LabelPropertyMetadata))
            {
                Parent.IncreasePreviewGeneration(ContentObjectChangeType.Children);
            }
        }

        /// <summary>
        /// Removing an entry also changes the parent's children, so its preview generation is
        /// bumped before deletion.
        /// </summary>
        protected override void OnStartingToDelete()
        {
            base.OnStartingToDelete();
            Parent.IncreasePreviewGeneration(ContentObjectChangeType.Children);
        }

        /// <summary>
        /// Returns special list entry value type by parsing string values.
        /// </summary>
        internal AbstractType ValueType
        {
            get
            {
                // An empty Value has no inferred type, so callers get null.
                if (StringUtils.IsEmpty(Value))
                {
                    return null;
                }

                // Bool
                bool boolValue;
                // Checks run in order and the first success wins: "TRUE" lowercases to "true" and
                // becomes Boolean before any numeric check.
                if (Boolean.TryParse(Value.ToLowerInvariant(), out boolValue))
                {
                    return BasicTypes.GetBooleanType(OwnerESpace);
                }

                // Integer
                int intValue;
                // NumberStyles.Integer allows surrounding whitespace and a leading sign but no
                // decimal point. "42" and "-7" are Integer.
                if (Int32.TryParse(Value, System.Globalization.NumberStyles.Integer, Constants.IntegerFormatProvider, out intValue))
                {
                    return BasicTypes.GetIntegerType(OwnerESpace);
                }

                // Long
                long longValue;
                // Reached only when Int32 parsing fails. "3000000000" is above 2147483647 but fits
                // Int64, so it becomes Long Integer.
                if (Int64.TryParse(Value, System.Globalization.NumberStyles.Integer, Constants.IntegerFormatProvider, out longValue))
                {
                    return BasicTypes.GetLongIntegerType(OwnerESpace);
                }

                // Decimal
                decimal decimalValue;
                // The decimal point is allowed, so "1.5" is Decimal, as are whole numbers beyond
                // the Int64 range, such as "99999999999999999999".
                if (Decimal.TryParse(Value, System.Globalization.NumberStyles.Integer | System.Globalization.NumberStyles.AllowDecimalPoint, Constants.IntegerFormatProvider, out decimalValue))
                {
                    // Anything no parse accepts, such as "abc" or "1,5", falls through to Text.
                    return BasicTypes.GetDecimalType(OwnerESpace);
                }

                // Text is default if others checks fails
                return BasicTypes.GetTextType(OwnerESpace);
            }
        }

        /// <summary>
        /// Scope entry for this entry type. It adds only a typed Owner accessor over the base.
        /// </summary>
        class SpecialListEntryScopeEntry : AbstractSpecialListEntryScopeEntry
        {
            new private SpecialListEntry Owner { get { return (SpecialListEntry)OwnerObject; } }

            public SpecialListEntryScopeEntry(ScopeEntry parent, AbstractObject context, SpecialListEntry owner) :
                base(parent, context, owner)
            { }
        }

        /// <summary>
        /// AddEntries only calls the base, so the cache holds the same entries as the abstract
        /// special list entry cache.
        /// </summary>
        private class SpecialListEntryScopeCache : AbstractSpecialListEntryScopeCache
        {
            new private SpecialListEntry Owner { get { return (SpecialListEntry)owner; } }

            public SpecialListEntryScopeCache(SpecialListEntry owner) : base(owner) { }

            protected override void AddEntries()
            {
                base.AddEntries();
            }
        }
    }
}
