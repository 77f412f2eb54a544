/*
 * Models a theme's values as an element that sits under either kind of Theme and owns one ordered
 * child collection of metadata elements. The nested Kind class tells the framework the element's
 * tag, which parents may hold it, its three properties, and how to create blank instances for
 * loading and merging. The Metadata collection travels through every lifecycle path: adding and
 * removing via IParent, XML loading (InitializeCollectionDuringLoad, then LoadChildren), undo
 * serialization, XML saving, and merge reordering. Replacing the collection goes through a private
 * setter that records an undoable change before assigning. The property descriptor lists are
 * static, built once and shared by all instances.
 */
using CollectionIndex = BridaNia.Model.Implementation.CollectionIndex;
#pragma warning disable RCS1036 // Remove unnecessary blank line.

#region Using Directives

using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using BridaNia.Communication;
using BridaNia.Internal.Db;
using BridaNia.RuntimeCommon;
using BridaNia.ObjectKeys;
using BridaNia.Internal;
using C5;
using BridaNia.MetaModel.ModelFeatures;
using BridaNia.ServiceStudio.Encryption;
using ServiceStudio.Commands;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.Import;
using ServiceStudio.Merge;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.Common.FeatureManagement;
using ServiceStudio;
using ServiceStudio.ModelFeatures;
using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Serialization;
using CS = ServiceStudio.Model.PropertyDescriptors.StringPropertyDescriptor<ServiceStudio.Model.ThemeValues>;
using ServiceStudio.Undo;
using ServiceStudio.Scope;
using ServiceStudio.UserSettings;
using OMData = BridaNia.Model.Data;
using System.IO;
using ServiceStudio.Model.Exceptions;
using ServiceStudio.Model.NewRuntime;

#endregion

namespace ServiceStudio.Model
{
    /// <summary>
    /// A ThemeValues within a ESpace.
    /// </summary>
    public sealed class ThemeValues : AbstractThemeValues, IReferenceableElement, IObject, ITrackableObject, ISSSerializable, ServiceStudio.WeakReferences.IObjectWithIdentifier, IXmlSerializable, ICommandTarget, IImportTarget, IPasteTarget, IDropTarget, IDraggableObject, IDraggableType, ServiceStudio.PluginAPI.Commands.ICustomCommandTarget, BridaNia.Model.IObjectSignature, IParent<AbstractMetadata>
    {
        /// <summary>
        /// Static caches shared by every instance. They are filled lazily by
        /// SpecificPropertyCollection and PropertyCollection, and PropertyCollection builds them
        /// under a lock on the type.
        /// </summary>
        private static List<IPropertyDescriptor> specificProperties;
        /// <summary>
        /// Created empty inside PropertyCollection and never added to in this class, so it
        /// contributes nothing to the combined list.
        /// </summary>
        private static List<IPropertyDescriptor> inheritedProperties;
        private static List<IPropertyDescriptor> propertyCollection;
        #region Constructors

        /// <summary>
        /// Casts the theme to IParent&lt;ThemeValues&gt; and delegates to the main constructor, so
        /// the theme type must implement that interface or the cast throws at runtime.
        /// </summary>
        public ThemeValues(Theme parent)
          : this((IParent<ThemeValues>)parent)
        {
        }

        /// <summary>
        /// Same delegation as the other Theme constructor, for the NewRuntime Theme type.
        /// </summary>
        public ThemeValues(NewRuntime.Theme parent)
          : this((IParent<ThemeValues>)parent)
        {
        }

        /// <summary>
        /// Path for creating a new element in the model. Metadata starts as the shared empty
        /// sequence, and OnAfterInit runs under the write lock. The finally block releases the lock
        /// even if OnAfterInit throws.
        /// </summary>
        public ThemeValues(IParent<ThemeValues> parent) : base(parent.AsAbstractObject)
        {
            this._metadata = Collections.EmptySequence<AbstractMetadata>();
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
        /// Used only by Kind's loader and merge factories. It skips OnAfterInit and the write lock
        /// because loading or merging fills the object afterwards.
        /// </summary>
        private ThemeValues(ObjectKey key)
          : base(key)
        {
            this._metadata = Collections.EmptySequence<AbstractMetadata>();
        }
        #endregion

        #region IKind
        /// <summary>
        /// Type descriptor the framework uses to name, create, place and describe ThemeValues
        /// elements.
        /// </summary>
        public sealed class Kind : AbstractThemeValuesKind<Kind>
        {
            public override string TagName => "ThemeValues";

            public override string DisplayName => "ThemeValues";

            protected override AbstractObject CreateInstanceFromLoader(ObjectKey key)
            {
                return new ThemeValues(key);
            }

            protected override AbstractObject CreateInstanceOnMerge(ObjectKey key)
            {
                return new ThemeValues(key);
            }

            /// <summary>
            /// A parent kind is accepted only if the base check passes and the parent is exactly
            /// Theme.Kind or NewRuntime Theme.Kind. Any other parent, even one the base accepts,
            /// gives false.
            /// </summary>
            public override bool IsAllowedInKind(AbstractObjectKind parentKind)
            {
                return this.BaseIsAllowedInKind(parentKind) && (parentKind == AbstractThemeKind<Theme.Kind>.Instance || parentKind == ServiceStudio.Model.NewRuntime.AbstractThemeKind<ServiceStudio.Model.NewRuntime.Theme.Kind>.Instance);
            }

            public override ModelFeature ModelFeature => ModelFeatures.ModelFeatures.ThemeEditor;

	        public override global::BridaNia.Model.Implementation.SoftwareUnitClass SoftwareUnitClass => global::BridaNia.Model.Implementation.SoftwareUnitClass.ThemeValues;

	        /// <summary>
	        /// Yields three descriptor/metadata pairs in a fixed order: name, value, display name.
	        /// It is an iterator, so the sequence is rebuilt on each enumeration.
	        /// </summary>
	        public override IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> Properties
            {
                get
                {
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(PropertyNamePropertyDescriptor, PropertyNamePropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(PropertyValuePropertyDescriptor, PropertyValuePropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(PropertyDisplayNamePropertyDescriptor, PropertyDisplayNamePropertyMetadata);
                }
            }

            public override IEnumerable<Triplet<string, bool, string>> RuntimeProperties => Enumerable.Empty<Triplet<string, bool, string>>();

            #region CollectionRelated
            /// <summary>
            /// Metadata is the only child collection declared at kind level.
            /// </summary>
            public override IEnumerable<CollectionMetadata> Children 
            {
                get 
                {
                    yield return ThemeValues.MetadataCollectionMetadata;
                }
            }
            #endregion

        }
        #endregion

        #region Methods

        #region Accept and Visit

        public override sealed AbstractThemeValuesKind AbstractThemeValuesKind => AbstractThemeValuesKind<Kind>.Instance;

        public override bool IsUserVisible => false;

        /// <summary>
        /// Casts the generic parent, so it throws if the actual parent does not implement
        /// IParent&lt;ThemeValues&gt;.
        /// </summary>
        public IParent<ThemeValues> Parent => (IParent<ThemeValues>)this.GetParent();

        public override sealed void Execute(ParentDependentAction action)
        {
            action.Execute(this.Parent, this);
        }

        [DebuggerNonUserCode]
        public override sealed void Accept(Visitor visitor)
        {
            visitor.Visit(this);
        }

        [DebuggerNonUserCode]
        protected sealed override VisitorResult CallOnEnterOfVisitor(RecursiveVisitor visitor)
        {
            return visitor.OnEnter(this);
        }

        [DebuggerNonUserCode]
        protected sealed override void CallOnExitOfVisitor(RecursiveVisitor visitor)
        {
            visitor.OnExit(this);
        }
        #endregion


        #region GetCollectionsThatMayHaveChildrenOfType<Type>
        /// <summary>
        /// Only IIntermediateObject maps to the Metadata collection. Any other type argument yields
        /// nothing and goes to CheckIfTypeIsInTypesForESpaceElementSelector. Because this is an
        /// iterator, that check runs when the result is enumerated, not when the method is called.
        /// </summary>
        [DebuggerNonUserCode]
        public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type>()
        {
            if (typeof (Type) == typeof (IIntermediateObject))
            {
		        yield return MetadataCollectionMetadata;
            }
            else
            {
		        CheckIfTypeIsInTypesForESpaceElementSelector(typeof (Type));
            }
		}

        /// <summary>
        /// Same mapping as the method above, for direct children only.
        /// </summary>
        [DebuggerNonUserCode]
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
        #endregion


        #region CollectionRelated
        #region Metadata
        /// <summary>
        /// Backing store for the Metadata children. Every constructor leaves it non-null: the undo
        /// constructor swaps a null read for the empty sequence. InitializeCollectionDuringLoad
        /// replaces the read-only placeholder with a real sequence.
        /// </summary>
        private ISSSequence<AbstractMetadata> _metadata = Collections.EmptySequence<AbstractMetadata>();

        /// <summary>
        /// Getter and setter delegates handed to Operations.CreateChangeField so a change record
        /// can read and write this field on a given instance.
        /// </summary>
        private static readonly Func<ThemeValues, ISSSequence<AbstractMetadata>> _metadataGetter = obj => obj._metadata;

        private static readonly Action<ThemeValues, ISSSequence<AbstractMetadata>> _metadataSetter = (obj, val) => obj._metadata = val;

        /// <summary>
        /// Single description of the Metadata collection. Kind.Children, ChildCollections,
        /// serialization, merge, the IParent members and the property descriptor all share this one
        /// instance.
        /// </summary>
        public static readonly CollectionMetadata MetadataCollectionMetadata = new CollectionMetadata(CollectionIndex.Metadata, null, false, false, true, false, false, false, false, null, "All", false, typeof(AbstractMetadataKind), false, true, false, false, true, false, false, false, false, false);

        public ISSSequence<AbstractMetadata> Metadata
        {
            get
            {
                return this._metadata;
            }
            // Private, so only code in this class swaps the sequence. The comparison is by
            // reference, and the change is registered before the assignment, while the field still
            // holds the old sequence.
            private set
            {
                if (this._metadata != value)
                {
                    Operations.CreateChangeField<ThemeValues, ISSSequence<AbstractMetadata>>(this, _metadataGetter, _metadataSetter);
                    this._metadata = value;
                }
            }
        }

        #region Merge

        /// <summary>
        /// Reorders the local Metadata to follow the foreign object's order unless the merge skips
        /// this collection. ChildMoved is raised only when MergeOrderWith reports that the order
        /// changed.
        /// </summary>
        internal override void MergeSequencesOrder()
        {
            base.MergeSequencesOrder();
            var foreignObj = (ThemeValues)Match.ForeignObject;

            if (!Match.SkipProperty(CollectionIndex.Metadata))
            {
                if (Metadata != null && Metadata.MergeOrderWith(foreignObj.Metadata))
                {
                    this.OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildMoved);
                }
            }
        }
        #endregion

        #endregion
        /// <summary>
        /// Text resources come first, then Metadata.
        /// </summary>
        public override sealed IEnumerable<CollectionMetadata> ChildCollections
        {
            get
            {
                yield return AbstractObject.TextResourcesCollectionMetadata;
                yield return MetadataCollectionMetadata;
            }
        }

        /// <summary>
        /// The Metadata collection takes only metadata kinds that also allow this object as their
        /// container. Other collection indices defer to the base.
        /// </summary>
        public override bool AcceptsKindInCollection(CollectionIndex collectionIndex, AbstractObjectKind childKind)
        {
            switch (collectionIndex)
            {
                case CollectionIndex.Metadata:
                    return childKind is AbstractMetadataKind && childKind.IsAllowedIn(this);
                default:
                    return base.AcceptsKindInCollection(collectionIndex, childKind);
            }
        }

        /// <summary>
        /// Returns the field itself, which may be the empty placeholder. The skipUnloadedObjects
        /// flag has no effect for Metadata.
        /// </summary>
        protected override ISSCollection TryGetChildCollection(CollectionIndex collectionIndex, Boolean skipUnloadedObjects)
        {
            switch (collectionIndex)
            {
                case CollectionIndex.Metadata:
                    return this._metadata;
                default:
                    return base.TryGetChildCollection(collectionIndex, skipUnloadedObjects);
            }
        }

        /// <summary>
        /// Prepares Metadata before loading. Without the feature flag the existing sequence must be
        /// the read-only placeholder. With the flag it may instead be a collection that can contain
        /// system objects. If it is empty, a fresh sequence is sized to capacity. Otherwise all
        /// existing items must come from the system structure and are kept in front. For example, 2
        /// system items with capacity 5 give a sequence of capacity 7 that starts with those 2
        /// items.
        /// </summary>
        internal override void InitializeCollectionDuringLoad(CollectionIndex collectionIndex, Int32 capacity)
        {
            switch (collectionIndex)
            {
                case CollectionIndex.Metadata:
                    if (!FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly)
                    {
                        this._metadata.IsReadOnly.MustBeTrue();
                    } else
                    {
                        (this._metadata.IsReadOnly || collectionIndex.MayContainSystemObjects()).MustBeTrue();
                    }

                    if (this._metadata.IsEmpty())
                    {
                        this._metadata = Collections.CreateSSSequence<AbstractMetadata>(this, MetadataCollectionMetadata, capacity: capacity);
                        break;
                    }
                    else
                    {
                        this._metadata.All(x => x.FromSystemStructure).MustBeTrue();
                        var oldItems = this._metadata;
                        this._metadata = Collections.CreateSSSequence<AbstractMetadata>(this, MetadataCollectionMetadata, capacity: capacity + oldItems.Count);
                        this._metadata.AddAll(oldItems);
                    }
                    break;
                default:
                    base.InitializeCollectionDuringLoad(collectionIndex, capacity);
                    break;
            }
        }

        /// <summary>
        /// Reads through the Metadata property, which is never null after construction.
        /// </summary>
        public override bool ChildCollectionIsEmpty(CollectionIndex collectionIndex)
        {
            switch (collectionIndex)
            {
                case CollectionIndex.Metadata:
                    return this.Metadata.IsEmpty();
                default:
                    return base.ChildCollectionIsEmpty(collectionIndex);
            }
        }

        #region Metadata
		/// <summary>
		/// Runs the collection change inside DoModelChangeAffectingScopeCaches so scope caches see
		/// it. Collections.Initialize returns the sequence to add into, and assigning it through
		/// the setter records a change only if a different instance comes back. Notifications fire
		/// after the change block: OnAfterChildAdded first, then ChildCreated.
		/// </summary>
		void IParent<AbstractMetadata>.AddChild(AbstractMetadata child, bool isLazyLoading)
		{
			this.OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () =>
			{
				this.Metadata = Collections.Initialize(this.Metadata, this, MetadataCollectionMetadata);
				this.Metadata.Add(child).AndCheckResult();
			});

			this.OnAfterChildAdded(child);
			this.OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildCreated);
			
		}

		/// <summary>
		/// Looks up the index before removing so OnAfterChildRemoved receives the child's former
		/// position. Unlike adding, the collection update (ChildDeleted) fires before the
		/// after-removal hook.
		/// </summary>
		void IParent<AbstractMetadata>.RemoveChild(AbstractMetadata child)
		{
			Int32 indexInParent = this.Metadata.IndexOf(child).AndCheckResult();
			this.OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading: false, action: delegate
			{
				this.Metadata.RemoveAt(indexInParent);
			});
			this.OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildDeleted);
			this.OnAfterChildRemoved(child, indexInParent);
		}

		/// <summary>
		/// Forwards a child's change as a ChildUpdated event on the Metadata collection, passing on
		/// the original change metadata and owner, then calls OnAfterChildUpdated.
		/// </summary>
		void IParent<AbstractMetadata>.OnChildUpdate(AbstractMetadata child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, Boolean ignoreChangeTracking)
		{
			this.OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
			this.OnAfterChildUpdated(child);
		}

		/// <summary>
		/// Every AbstractMetadata child lives in Metadata, so the child argument does not affect
		/// the answer.
		/// </summary>
		CollectionMetadata IParent<AbstractMetadata>.GetChildCollectionMetadata(AbstractMetadata child)
		{
			return ThemeValues.MetadataCollectionMetadata;
		}

		/// <summary>
		/// The child argument is ignored here too, since the collection is always Metadata.
		/// </summary>
		ISSCollection<AbstractMetadata> IParent<AbstractMetadata>.GetChildCollection(AbstractMetadata child)
		{
			return this.Metadata;
		}
        #endregion

        /// <summary>
        /// Any AbstractMetadataKind maps to Metadata. All other kinds go to the base.
        /// </summary>
        public override CollectionMetadata GetChildCollectionMetadataForKind(AbstractObjectKind kind)
		{
			switch (kind)
			{
				case AbstractMetadataKind _:
					return MetadataCollectionMetadata;
				default:
					return base.GetChildCollectionMetadataForKind(kind);
			}
		}
        #endregion

        #region Serialization
        #region Constructors
		/// <summary>
		/// Reads base state first, then Metadata, matching the order Serialize writes them. A null
		/// read becomes the empty sequence so later code can use Metadata without null checks.
		/// </summary>
		public ThemeValues(IUndoDeserializer reader)
			: base(reader)
		{
			this._metadata = Collections.EmptySequence<AbstractMetadata>();
			reader.Read(out this._metadata);
			if (this._metadata == null)
			{
				this._metadata = Collections.EmptySequence<AbstractMetadata>();
			}

        }
        #endregion

        #region Serialize
        /// <summary>
        /// Base state goes first. Metadata is written only when the writer's ShouldSerialize
        /// accepts its collection metadata.
        /// </summary>
        public override void Serialize(IBinarySerializer writer)
		{
			base.Serialize(writer);
			if (writer.ShouldSerialize(MetadataCollectionMetadata))
				writer.Write<AbstractMetadata>(this.Metadata);
		}
		#endregion

		#region LoadChildren
		/// <summary>
		/// Base children load first. Metadata loads only if the loader accepts its collection.
		/// </summary>
		protected override void InnerLoadChildren(IXmlDeserializer loader)
		{
			base.InnerLoadChildren(loader);
			if (loader.ShouldLoad(MetadataCollectionMetadata))
				loader.LoadChildren(this, CollectionIndex.Metadata);
        }
        #endregion

        #region SaveChildren
        /// <summary>
        /// Passes the current count along with the sequence, and saves only when the saver accepts
        /// this object's Metadata collection.
        /// </summary>
        public override void SaveChildren(IXmlSerializer saver)
		{
			base.SaveChildren(saver);
			if (saver.ShouldSave(this, ThemeValues.MetadataCollectionMetadata))
				saver.SaveChildren(this, ThemeValues.MetadataCollectionMetadata, this.Metadata, this.Metadata.Count);
        }
        #endregion
        #endregion

        #region Scopes
        /// <summary>
        /// Each call wraps this element in a new scope entry under the given parent and context.
        /// </summary>
        public sealed override ScopeEntry AsScopeEntry(ScopeEntry parent, AbstractObject context)
        {
            return new ThemeValuesScopeEntry(parent, context, this);
        }

        protected override ScopeCache CreateTopLevelScopeEntriesCache()
        {
            return new ThemeValuesScopeCache(this);
        }

        #region ScopeEntries

        private class ThemeValuesScopeEntry : AbstractThemeValuesScopeEntry
        {
            private ThemeValues Owner => (ThemeValues)base.OwnerObject;

            public ThemeValuesScopeEntry(ScopeEntry parent, AbstractObject context, ThemeValues owner)
                : base(parent, context, owner)
            { }
        }

        #endregion

        #region ScopeCaches

        /// <summary>
        /// AddEntries only calls the base, so this cache adds no entries beyond
        /// AbstractThemeValuesScopeCache.
        /// </summary>
        private class ThemeValuesScopeCache : AbstractThemeValuesScopeCache
        {
            private ThemeValues Owner => (ThemeValues)base.owner;

            public ThemeValuesScopeCache(ThemeValues owner)
                : base(owner)
            { }

            protected override void AddEntries()
            {
                base.AddEntries();
            }
        }

        #endregion
        #endregion

        #region Property Descriptors

        /// <summary>
        /// Built once on first access. Its single descriptor exposes the Metadata collection under
        /// the name "Metadata". When reached through PropertyCollection, it runs inside that
        /// property's lock.
        /// </summary>
        protected override List<IPropertyDescriptor> SpecificPropertyCollection
        {
			get
			{
				if (specificProperties == null)
				{
					specificProperties = new List<IPropertyDescriptor>
					{
						new ChildrenWrapperPropertyDescriptor(CollectionIndex.Metadata, "Metadata"),
					};
				}
				return specificProperties;
			}
		}

		/// <summary>
		/// The lock on the type makes the one-time build run under mutual exclusion. The combined
		/// list is the inherited list (empty here) followed by the specific list, reordered by
		/// CustomizePropertiesOrder. Every instance then gets the same list object.
		/// </summary>
		protected override List<IPropertyDescriptor> PropertyCollection
		{
			get
			{
				lock (typeof(ThemeValues))
				{
					if (inheritedProperties == null)
					{
						inheritedProperties = new List<IPropertyDescriptor>();
					}

					if (propertyCollection == null)
					{
						propertyCollection = new List<IPropertyDescriptor>();
						propertyCollection.AddRange(inheritedProperties);
						propertyCollection.AddRange(SpecificPropertyCollection);
						CustomizePropertiesOrder(propertyCollection);
					}
				}
				return propertyCollection;
            }
		}
		#endregion

		#region Telemetry
		/// <summary>
		/// Returns a collection of pairs of ModelFeature and PropertyDescriptor for all the ModelFeature/PropertyDescriptor usages in the current element
		///
		/// Warning: On each usage of the property an action for that property must be added, otherwise that property value won't be counted on telemetry.
		/// </summary>
		protected override void InnerAddModelFeaturesUsages(Action<ModelFeature, PropertyDescriptor> addUsage)
        {
            // Reports the ElementsMetadata feature at most once, with a null descriptor, when some
            // metadata child's kind has a null feature or a different one. For example, children
            // that all report ElementsMetadata add nothing, one child with another feature adds
            // one usage, and an empty collection adds nothing.
            base.InnerAddModelFeaturesUsages(addUsage);

            if (this.Metadata.Any(c => c.AbstractObjectKind.ModelFeature == null || c.AbstractObjectKind.ModelFeature != ModelFeatures.ModelFeatures.ElementsMetadata))
                addUsage.Invoke(ModelFeatures.ModelFeatures.ElementsMetadata,null);
        }
		#endregion

		#region IReferenceableElement
		#region Import

		/// <summary>
		/// Import conversion that turns a ThemeValues kind into the ReferenceThemeValues kind. The
		/// base conversion class supplies the behaviour.
		/// </summary>
		public sealed class FromThemeValuesToReferenceThemeValuesConversion : FromReferenceableElementToReferenceElementConversion<FromThemeValuesToReferenceThemeValuesConversion>
		{
			public override AbstractObjectKind SourceKind => AbstractThemeValuesKind<Kind>.Instance;
			public override AbstractObjectKind TargetKind => AbstractThemeValuesKind<ReferenceThemeValues.Kind>.Instance;
		}

		#endregion
		#endregion
		#endregion

	}
}
