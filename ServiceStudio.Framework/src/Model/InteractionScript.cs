using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using BridaNia.MetaModel.Enumerations;
using BridaNia.MetaModel.ModelFeatures;
using BridaNia.Model;
using BridaNia.Model.Implementation;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using ServiceStudio.Common.FeatureManagement;
using ServiceStudio.DragDrop;
using ServiceStudio.Import;
using ServiceStudio.Merge;
using ServiceStudio.Model.Interfaces;

using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.ModelFeatures;
using ServiceStudio.Scope;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using C5;

namespace ServiceStudio.Model
{
	public sealed partial class InteractionScript : AbstractObject, IIntermediateObject, IParent<AbstractMetadata>
    {
        /// <summary>
        /// Filled on the first read of Properties and then reused, so each instance concatenates
        /// the base list only once.
        /// </summary>
        private IEnumerable<PropertyDescriptor> properties;
        /// <summary>
        /// Shared by every InteractionScript and built on the first read of
        /// SpecificPropertyCollection.
        /// </summary>
        private static List<IPropertyDescriptor> specificProperties;
        private static List<IPropertyDescriptor> inheritedProperties;
        /// <summary>
        /// Shared list built once under the type lock in PropertyCollection and handed to every
        /// caller afterwards.
        /// </summary>
        private static List<IPropertyDescriptor> propertyCollection;
        public sealed override AbstractObjectKind AbstractObjectKind => Kind.Instance;
        IIntermediateObjectKind IIntermediateObject.IntermediateObjectKind => Kind.Instance;
        /// <summary>
        /// Backing text of the script. Edits and merges change it through SetValue, while the XML
        /// loader and the undo deserializer assign it directly, without undo or events.
        /// </summary>
        private String _value;
        /// <summary>
        /// Static getter and setter pair given to the undo system, so it can read the old text now
        /// and restore it later without a closure per instance.
        /// </summary>
        private static readonly Func<InteractionScript, string> _valueGetter = obj => obj._value;
        private static readonly Action<InteractionScript, string> _valueSetter = (obj, val) => obj._value = val;

        /// <summary>
        /// Normalizes the text, then records an undo step, stores the text and raises a property
        /// update, but only when the normalized text differs from the stored one. The reason
        /// argument is not read, so edits and merges follow the same path.
        /// </summary>
        private void SetValue(String value, SetReason reason)
		{
			// Normalizing before the comparison means texts that differ only in newline style, or
			// in the form of an empty value, count as unchanged and so create no undo entry and
			// raise no update event.
			value = StringUtils.FixEmptyStringAndNormalizeNewLines(value);
			
			if ( _value != value )
			{
				// The write lock is taken only after the inequality check, so equal input never
				// locks.
				EnterWriteLock();
				try
				{
					// The undo record is created before the assignment, so the getter captures the
					// old text that undo will put back.
					Undo.Operations.CreateChangeField(this, _valueGetter, _valueSetter, ValuePropertyDescriptor.PropertyCSharpType);
					
					_value = value;

					// Raised after the store, so listeners read the new value.
					OnPropertyUpdate(ValuePropertyMetadata);
				}
				finally
				{
					// Runs in finally so the lock is released even if undo creation or
					// notification throws.
					ExitWriteLock();
				}
			}
		}

		public String Value
		{
			get { return _value; }
			set
			{
				SetValue(value, SetReason.PropertyChanged);
			}
		}

		public override bool IsUserVisible => false;
		public override bool IsUserVisibleInMerge => true;
		public override bool IsMergeUnit => true;
		public override bool IsMetaObject => true;

        /// <summary>
        /// The cast throws if the parent is any other type; Kind.IsAllowedInKind only admits the
        /// Task content node kind as parent.
        /// </summary>
        public ScriptNodes.Task Parent => (ScriptNodes.Task)GetParent();
		public sealed override void Execute(ParentDependentAction action)
		{
            // The action receives the parent first and this object second.
            action.Execute(Parent, this);
		}

		[DebuggerNonUserCode]
		public sealed override void Accept(Visitor visitor)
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

		/// <summary>
		/// Static key for the Value property, used for serialization checks, merge skip decisions
		/// and update events.
		/// </summary>
		private static readonly PropertyMetadata ValuePropertyMetadata = new PropertyMetadata("Value", null, false, string.Empty, false, false, false, false, false, false, false, false, false, false, false, false, false, false, null);

		/// <summary>
		/// The attribute ties this descriptor to ValuePropertyMetadata by field name; its getter
		/// and setter lambdas go through the Value property, so edits made through the descriptor
		/// also take the undo and notify path of SetValue.
		/// </summary>
		[PropertyMetadataMapping(typeof(InteractionScript), "ValuePropertyMetadata")]
		public static readonly StringPropertyDescriptor<InteractionScript> ValuePropertyDescriptor = new StringPropertyDescriptor<InteractionScript>(
			new PropertyDescriptorInfo(PropertyType.Text, "Value", "Interaction Script", "ServiceStudio.Framework/Images/InteractionScript.ico", null, false, false, false, true, false, true, false, obj => null, null),
			o => ValuePropertyMetadata,
			obj => obj.Value,
			(obj, val) => obj.Value = val
			);
        
        /// <summary>
        /// Built from the base properties plus ValuePropertyDescriptor and stored as an array, so
        /// later reads return the same sequence.
        /// </summary>
        public override IEnumerable<PropertyDescriptor> Properties => properties = properties ?? base.Properties.Concat(ValuePropertyDescriptor).ToArray();

		public override PropertyDescriptor GetPropertyByName(string name)
		{
			// Value is matched here first; every other name is resolved by the base class.
			if ( name == ValuePropertyDescriptor.Name )
			{
				return ValuePropertyDescriptor;
			}

			return base.GetPropertyByName(name);
		}

		[DebuggerNonUserCode]
		public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type>()
		{
			// Only the Metadata collection can hold intermediate objects. For any other type
			// nothing is yielded, and because this is an iterator the type check runs only when
			// the caller enumerates.
			if (typeof(Type) == typeof(IIntermediateObject))
			{
				yield return MetadataCollectionMetadata;
				yield break;
			}
			CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
		}

		[DebuggerNonUserCode]
		public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>()
		{
			// Same result as GetCollectionsThatMayHaveChildrenOfType, since Metadata children are
			// always direct children.
			if (typeof(Type) == typeof(IIntermediateObject))
			{
				yield return MetadataCollectionMetadata;
				yield break;
			}
			CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
		}

        /// <summary>
        /// Singleton that describes this object type to the model: XML tag, icon, tree tab, allowed
        /// parent, default property and child collections.
        /// </summary>
        public sealed class Kind : AbstractObjectKind<InteractionScript.Kind>, IIntermediateObjectKind
		{
            public override string TagName => "InteractionScript";

            public override string DisplayName => "InteractionScript";

            /// <summary>
            /// Resolved once when the Kind type is initialized and shared by all objects.
            /// </summary>
            private static readonly Icon _icon = "ServiceStudio.Framework/Images/InteractionScript.ico".ToIcon();
            public override Icon Icon => _icon;

            public override bool ExcludeFromAutoDoc => true;

            /// <summary>
            /// Uses the private key constructor, which skips OnAfterInit; the loader fills Value
            /// and Metadata afterwards.
            /// </summary>
            protected override AbstractObject CreateInstanceFromLoader(ObjectKey key)
            {
                return new InteractionScript(key);
            }

            /// <summary>
            /// Same key constructor as loading; the merge copies properties and order into the new
            /// object later.
            /// </summary>
            protected override AbstractObject CreateInstanceOnMerge(ObjectKey key)
            {
                return new InteractionScript(key);
            }

            public override string ESpaceTreeTab => "Tutorials";
            /// <summary>
            /// Every object gets the same tab, whatever obj is.
            /// </summary>
            public override string GetESpaceTreeTabForObject(AbstractObject obj) => ESpaceTreeTab;

            /// <summary>
            /// Both conditions must hold: the base rule and a parent kind equal to the Task content
            /// node kind singleton.
            /// </summary>
            public override bool IsAllowedInKind(AbstractObjectKind parentKind) => BaseIsAllowedInKind(parentKind) && parentKind == Nodes.AbstractContentNodeKind<ScriptNodes.Task.Kind>.Instance;

            public override bool IsShownInESpaceDiffTree => true;

            public sealed override PropertyDescriptor DefaultPropertyForKind => ValuePropertyDescriptor;

            public override SoftwareUnitClass SoftwareUnitClass => SoftwareUnitClass.InteractionScript;

            public override IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> Properties
            {
                get
                {
                    // Exactly one pair: the Value descriptor with its metadata.
                    yield return Pair.Create((PropertyDescriptor)ValuePropertyDescriptor, ValuePropertyMetadata);
                }
            }

            public override IEnumerable<Triplet<string, bool, string>> RuntimeProperties
            {
                get
                {
                    // No runtime properties are declared for this kind.
                    return Enumerable.Empty<Triplet<string, bool, string>>();
                }
            }

            public override IEnumerable<CollectionMetadata> Children
            {
                get
                {
                    // The kind declares only the Metadata collection, while the instance's
                    // ChildCollections also lists text resources.
                    yield return MetadataCollectionMetadata;
                }
            }

            string IIntermediateObjectKind.GetPropertyGroup(IIntermediateObject obj) => string.Empty;
            bool IIntermediateObjectKind.GroupIsPartOfName => false;
        }

		/// <summary>
		/// Forwards to the IParent constructor; the cast of a Task to
		/// IParent&lt;InteractionScript&gt; must succeed.
		/// </summary>
		public InteractionScript(ScriptNodes.Task parent) : this((IParent<InteractionScript>)parent) { }

        /// <summary>
        /// Creation path for new objects: starts with an empty Metadata sequence and runs
        /// OnAfterInit under the write lock.
        /// </summary>
        public InteractionScript(IParent<InteractionScript> parent) : base(parent.AsAbstractObject)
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
        /// Used only by the Kind factories for loading and merging; Value stays null and
        /// OnAfterInit is not run.
        /// </summary>
        private InteractionScript(ObjectKey key) : base(key)
		{
			_metadata = Collections.EmptySequence<AbstractMetadata>();
		}

		#region Serialization

        /// <summary>
        /// Undo deserialization reads the text first and then the Metadata sequence, the order in
        /// which Serialize writes them.
        /// </summary>
        public InteractionScript(IUndoDeserializer reader) : base(reader)
		{
			_metadata = Collections.EmptySequence<AbstractMetadata>();

			reader.Read(out _value);
			reader.Read(out _metadata);
			// A null sequence from the reader becomes the empty sequence, so Metadata is never
			// null after this constructor.
			if (_metadata == null)
			{
				_metadata = Collections.EmptySequence<AbstractMetadata>();
			}
		}

		public override void Serialize(IBinarySerializer writer)
		{
			base.Serialize(writer);

			// After the base state, Value and then Metadata are written, each only if the writer
			// asks for that member.
			if (writer.ShouldSerialize(ValuePropertyMetadata))
			{
				writer.Write(_value);
			}

			if (writer.ShouldSerialize(MetadataCollectionMetadata))
			{
				writer.Write(Metadata);
			}
		}

		public override void LoadPropertyElements(IObjectAttributeReader loader)
		{
			base.LoadPropertyElements(loader);
			// Assigned to the field directly, so loading creates no undo entry and raises no
			// event.
			_value = loader.GetElementString(ValuePropertyMetadata);
		}

		public override void SavePropertyElements(IXmlSerializer saver)
		{
			base.SavePropertyElements(saver);

			// The element is added only when the saver asks for Value on this object.
			if (saver.ShouldSave(this, ValuePropertyMetadata))
			{
				saver.AddElement(ValuePropertyMetadata, _value);
			}
		}

		protected override void InnerLoadChildren(IXmlDeserializer loader)
		{
			base.InnerLoadChildren(loader);

			if (loader.ShouldLoad(MetadataCollectionMetadata))
			{
				// Children are loaded into the Metadata collection only when the loader asks for
				// it.
				loader.LoadChildren(this, CollectionIndex.Metadata);
			}
		}

		public override void SaveChildren(IXmlSerializer saver)
		{
			base.SaveChildren(saver);

			if (saver.ShouldSave(this, MetadataCollectionMetadata))
			{
				// The count is passed along with the sequence for the saver's use.
				saver.SaveChildren(this, MetadataCollectionMetadata, Metadata, Metadata.Count);
			}
		}

		#endregion Serialization
		#region Callbacks

		protected override void CallEventsForMergedProperties(Func<PropertyMetadata, bool> wasSet)
		{
			base.CallEventsForMergedProperties(wasSet);
			// After a merge, an update event for Value is raised only if the merge set that
			// property.
			if (wasSet(ValuePropertyMetadata)) { OnPropertyUpdate(ValuePropertyMetadata); }
		}
		#endregion Callbacks

		#region Merging
		/// <summary>
		/// Copies Value from the matched foreign object unless the match skips it; skipped
		/// properties are added to skippedProperties for the caller.
		/// </summary>
		internal override void MergeRegularProperties(System.Collections.Generic.HashSet<PropertyMetadata> skippedProperties)
		{
			base.MergeRegularProperties(skippedProperties);
			// Match.ForeignObject must be an InteractionScript, or the cast throws.
			var localModule = (InteractionScript)Match.ForeignObject;

			if (Match.SkipProperty(ValuePropertyMetadata))
			{
				skippedProperties.Add(ValuePropertyMetadata);
			}
			else
			{
				// Goes through SetValue, so the merged text gets an undo step and an event, and a
				// text equal after normalization changes nothing.
				SetValue(localModule.Value, SetReason.Merge);
			}

		}
	
		/// <summary>
		/// Reorders Metadata to follow the foreign object's order unless the match skips that
		/// collection; ChildMoved is raised only when MergeOrderWith reports a change.
		/// </summary>
		internal override void MergeSequencesOrder()
		{
			base.MergeSequencesOrder();
			var localInteractionScript = (InteractionScript)Match.ForeignObject;
            if (!Match.SkipProperty(CollectionIndex.Metadata))
            {
                if (Metadata != null && Metadata.MergeOrderWith(localInteractionScript.Metadata))
                {
                    OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildMoved);
                }
            }
		}
		#endregion Merging

		#region Scope

		public sealed override ScopeEntry AsScopeEntry(ScopeEntry parent, AbstractObject context)
		{
			return new InteractionScriptScopeEntry(parent, context, this);
		}

		/// <summary>
		/// Adds nothing to the base entry beyond the typed Owner accessor.
		/// </summary>
		private class InteractionScriptScopeEntry : AbstractObjectScopeEntry
		{
			private InteractionScript Owner => (InteractionScript)OwnerObject;

			public InteractionScriptScopeEntry(ScopeEntry parent, AbstractObject context, InteractionScript owner) : base(parent, context, owner)
			{
			}
		}

		protected override ScopeCache CreateTopLevelScopeEntriesCache()
		{
			return new InteractionScriptScopeCache(this);
		}

		private class InteractionScriptScopeCache : AbstractObjectScopeCache
		{
			private InteractionScript Owner => (InteractionScript)owner;

			public InteractionScriptScopeCache(InteractionScript owner) : base(owner)
			{
			}

			/// <summary>
			/// Only the base entries are added; this object contributes none of its own.
			/// </summary>
			protected override void AddEntries()
			{
				base.AddEntries();

			}
		}
		#endregion Scope

		#region Children
        /// <summary>
        /// Starts as the shared empty sequence; it is replaced by a real sequence on the first
        /// child add or during load.
        /// </summary>
        private ISSSequence<AbstractMetadata> _metadata = Collections.EmptySequence<AbstractMetadata>();
        private static readonly Func<InteractionScript, ISSSequence<AbstractMetadata>> _metadataGetter = obj => obj._metadata;
        private static readonly Action<InteractionScript, ISSSequence<AbstractMetadata>> _metadataSetter = (obj, val) => obj._metadata = val;
        public ISSSequence<AbstractMetadata> Metadata
        {
            get => _metadata;
            // Private setter that compares references and records an undo step before replacing
            // the sequence, so undo can restore the old one.
            private set
            {
                if (_metadata != value)
                {
                    Undo.Operations.CreateChangeField(this, _metadataGetter, _metadataSetter);
                    _metadata = value;
                }
            }
        }

		#region Serialization

		void IParent<AbstractMetadata>.AddChild(AbstractMetadata child, bool isLazyLoading)
		{
            // Inside the scope cache change, Metadata is first made a real sequence through the
            // setter so the swap is undoable, then the child is added and the add result is
            // checked.
            OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () =>
            {
                Metadata = global::ServiceStudio.Model.Collections.Initialize(Metadata, this, MetadataCollectionMetadata);
                DebugExtensions.AndCheckResult(Metadata.Add(child));
			});
			
			// Runs after the scope cache block: the child-added hook first, then the collection
			// update.
			OnAfterChildAdded(child);

			OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildCreated);
		}

		void IParent<AbstractMetadata>.RemoveChild(AbstractMetadata child)
		{
			// The index is taken before removal, because OnAfterChildRemoved needs the old
			// position.
			var indexInParent = DebugExtensions.AndCheckResult(Metadata.IndexOf(child));
            OwnerESpace.DoModelChangeAffectingScopeCaches(false, () => Metadata.RemoveAt(indexInParent));
			
			// On removal the collection update comes before the child hook, the opposite order
			// from AddChild.
			OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildDeleted);

			OnAfterChildRemoved(child, indexInParent);
		}


		void IParent<AbstractMetadata>.OnChildUpdate(AbstractMetadata child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking)
		{
			// Forwards a child change as a ChildUpdated collection update carrying the original
			// change data, then runs the per-child hook.
			OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);

			OnAfterChildUpdated(child);
		}

        CollectionMetadata IParent<AbstractMetadata>.GetChildCollectionMetadata(AbstractMetadata child)
		{
			// Every AbstractMetadata child lives in Metadata, so child is not inspected.
			return MetadataCollectionMetadata;
		}

        ISSCollection<AbstractMetadata> IParent<AbstractMetadata>.GetChildCollection(AbstractMetadata child)
		{
			return Metadata;
		}

        public sealed override IEnumerable<CollectionMetadata> ChildCollections
		{
			get
			{
				// Text resources are listed first, then Metadata.
				yield return TextResourcesCollectionMetadata;
                yield return MetadataCollectionMetadata;
			}
		}

		public override CollectionMetadata GetChildCollectionMetadataForKind(AbstractObjectKind kind)
		{
            // Any metadata kind maps to the Metadata collection; other kinds are resolved by the
            // base class.
            return kind is AbstractMetadataKind
                ? MetadataCollectionMetadata
                : base.GetChildCollectionMetadataForKind(kind);
		}


		public override bool AcceptsKindInCollection(CollectionIndex collectionIndex, AbstractObjectKind childKind)
		{
            // Metadata accepts a child kind only if it is a metadata kind and it allows this
            // object as its parent.
            return collectionIndex == CollectionIndex.Metadata
                ? childKind is AbstractMetadataKind && childKind.IsAllowedIn(this)
                : base.AcceptsKindInCollection(collectionIndex, childKind);
		}

		#endregion Serialization

		protected override ISSCollection TryGetChildCollection(CollectionIndex collectionIndex, bool skipUnloadedObjects)
		{
            return collectionIndex == CollectionIndex.Metadata
                ? Metadata
                : base.TryGetChildCollection(collectionIndex, skipUnloadedObjects);
		}

		/// <summary>
		/// During load, turns Metadata into a sequence sized for capacity. Example: with 2 system
		/// structure items already present and capacity 5, a sequence of capacity 7 is created
		/// holding those 2 items first.
		/// </summary>
		internal override void InitializeCollectionDuringLoad(CollectionIndex collectionIndex, int capacity)
		{
            if (collectionIndex == CollectionIndex.Metadata)
            {
                // Debug checks: the existing sequence must be read-only, or, when the feature flag
                // is on, may instead belong to a collection that can hold system objects.
                if (!FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly)
                {
                    DebugExtensions.MustBeTrue(_metadata.IsReadOnly);
                }
                else
                {
                    DebugExtensions.MustBeTrue(_metadata.IsReadOnly || collectionIndex.MayContainSystemObjects());
                }
                if (_metadata.IsEmpty())
                {
                    _metadata = global::ServiceStudio.Model.Collections.CreateSSSequence<AbstractMetadata>(this, MetadataCollectionMetadata, capacity);
                }
                else
                {
                    // We have a a pre-existing prefix of the sequence loaded from the system structure, so we need to create a new sequence and add the prefix to it.
                    DebugExtensions.MustBeTrue(_metadata.All(x => x.FromSystemStructure));
                    // The prefix is kept so the system structure items stay ahead of the children
                    // loaded next.
                    var prefix = _metadata;
                    _metadata = global::ServiceStudio.Model.Collections.CreateSSSequence<AbstractMetadata>(this, MetadataCollectionMetadata, capacity + prefix.Count);
                    _metadata.AddAll(prefix);
                }
            }
            else
            {
                base.InitializeCollectionDuringLoad(collectionIndex, capacity);
            }
		}

		public override bool ChildCollectionIsEmpty(CollectionIndex collectionIndex)
		{
			return collectionIndex == CollectionIndex.Metadata
				? Metadata.IsEmpty()
				: base.ChildCollectionIsEmpty(collectionIndex);
		}

		/// <summary>
		/// Built once and shared by all instances: the Value descriptor and a wrapper that exposes
		/// the Metadata children.
		/// </summary>
		protected override List<IPropertyDescriptor> SpecificPropertyCollection => specificProperties ?? (specificProperties = [
            ValuePropertyDescriptor,
            new ChildrenWrapperPropertyDescriptor(CollectionIndex.Metadata, nameof(Metadata))
        ]);

    	#endregion Children
		#region Caching
		/// <summary>
		/// Describes the Metadata collection and restricts its children to AbstractMetadataKind.
		/// </summary>
		private static readonly CollectionMetadata MetadataCollectionMetadata = new CollectionMetadata(CollectionIndex.Metadata, null, false, false, true, false, false, false, false, null, "All", false, typeof(AbstractMetadataKind), false, true, false, false, true, false, false, false, false, false);

		protected override List<IPropertyDescriptor> PropertyCollection
		{
			get
			{
				// The lock on the type makes the first build happen once across threads; every
				// caller then gets the same list instance.
				lock (typeof(InteractionScript))
				{
					inheritedProperties ??= [];
                    if (propertyCollection == null)
					{
						propertyCollection = [.. inheritedProperties];
						propertyCollection.AddRange(SpecificPropertyCollection);

						// The order is customized once, when the shared list is built.
						CustomizePropertiesOrder(propertyCollection);
					}

					return propertyCollection;
				}
			}
		}

		protected override void InnerAddModelFeaturesUsages(Action<ModelFeature, PropertyDescriptor> addUsage)
		{
			base.InnerAddModelFeaturesUsages(addUsage);

			// Reports the ElementsMetadata feature if any child's kind has no feature or has a
			// feature other than ElementsMetadata; with no children nothing is added beyond the
			// base usages.
			if (Metadata.Any(c => c.AbstractObjectKind.ModelFeature == null || c.AbstractObjectKind.ModelFeature != global::ServiceStudio.ModelFeatures.ModelFeatures.ElementsMetadata))
			{
				addUsage(global::ServiceStudio.ModelFeatures.ModelFeatures.ElementsMetadata, null);
			}


		}
		#endregion Caching

		#region IIntermediateObject

		/// <summary>
		/// Returns true whatever the flag is.
		/// </summary>
		bool IIntermediateObject.ContributesWithProperties(bool forceShowHiddenProperties) => true;

		#endregion IIntermediateObject
	}
}
