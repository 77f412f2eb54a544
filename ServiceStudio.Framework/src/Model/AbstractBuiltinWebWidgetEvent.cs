/*
 * An abstract model base for built-in web widget events that owns one child collection of metadata
 * objects. It wires that collection into the model framework: undo-recorded field changes, merge
 * ordering, XML load and save, binary serialization, the property grid and model-feature usage.
 * Subclasses supply the destination, the Ajax flag and the concrete kind, and that kind also
 * serves as the object kind and the intermediate-object kind. Verification adds a warning when the
 * destination is an executable web destination that has output parameters. Several explicitly
 * implemented interface members (arguments, destination, previous names, referer and rebinding
 * members) throw InvalidOperationException on this type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BridaNia.Model.Enumerations;
using BridaNia.ObjectKeys;
using ServiceStudio.Commands;
using ServiceStudio.DragDrop;
using ServiceStudio.Hashes;
using ServiceStudio.Merge;
using ServiceStudio.ModelFeatures;
using ServiceStudio.Model.API;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.PluginAPI.Commands;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.Scope;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.Verify;
using ServiceStudio.WeakReferences;
using BridaNia.Model.Implementation;
using BridaNia.Model.UI.Web.Events;
using BridaNia.MetaModel.ModelFeatures;
using BridaNia.RuntimeCommon;
using ServiceStudio.Common;
using ServiceStudio.Common.FeatureManagement;
using BridaNia.Model;

namespace ServiceStudio.Model
{
	public abstract partial class AbstractBuiltinWebWidgetEvent : AbstractObject, IBuiltinEvent, IObjectWithDestinationProperty, IObjectWithPropertiesReferedByName, IReferer, IIntermediateObjectWithCommands, IIntermediateObject, IObjectThatTriggersEvent, IParent<AbstractMetadata> {
        protected abstract global::ServiceStudio.Model.Interfaces.IWebDestination DestinationValue { get; }
        public abstract bool IsAjax { get; }
        public abstract IDestinationPropertyDescriptor DestinationProperty { get; }
        public abstract bool IsValidDestination(Interfaces.IDestination destination);
		/// <summary>
		/// Starts as an empty sequence, and every constructor resets it to one. It is replaced by a
		/// real collection either through Initialize in AddChild or in
		/// InitializeCollectionDuringLoad.
		/// </summary>
		private ISSSequence<AbstractMetadata> _metadata = Collections.EmptySequence<AbstractMetadata>();
		/// <summary>
		/// The getter and setter pair is handed to Operations.CreateChangeField so that a
		/// replacement of _metadata can be recorded as a field change; both are assigned in the
		/// static constructor.
		/// </summary>
		private static readonly Func<AbstractBuiltinWebWidgetEvent, ISSSequence<AbstractMetadata>> _metadataGetter;
		private static readonly Action<AbstractBuiltinWebWidgetEvent, ISSSequence<AbstractMetadata>> _metadataSetter;
		public static readonly CollectionMetadata MetadataCollectionMetadata;
		/// <summary>
		/// These static lists are built lazily and then shared by every instance of every subclass;
		/// they are only built inside PropertyCollection under the type lock.
		/// </summary>
		private static List<IPropertyDescriptor> specificProperties;
		private static List<IPropertyDescriptor> inheritedProperties;
		private static List<IPropertyDescriptor> propertyCollection;

		#region ScopeCache
		
		/// <summary>
		/// This cache adds no entries of its own beyond those of the base scope cache.
		/// </summary>
		protected class AbstractBuiltinWebWidgetEventScopeCache : AbstractObjectScopeCache {
			
			private new AbstractBuiltinWebWidgetEvent Owner {
				get { return (AbstractBuiltinWebWidgetEvent)owner; }
			}
			
			public AbstractBuiltinWebWidgetEventScopeCache(AbstractBuiltinWebWidgetEvent owner) : base(owner) {}
			
			protected override void AddEntries() {
				base.AddEntries();
			}
		}
		#endregion
		
		#region ScopeEntry

		protected class AbstractBuiltinWebWidgetEventScopeEntry : AbstractObjectScopeEntry {

			private new AbstractBuiltinWebWidgetEvent Owner {
				get { return (AbstractBuiltinWebWidgetEvent)OwnerObject; }
			}

			public AbstractBuiltinWebWidgetEventScopeEntry(ScopeEntry parent, AbstractObject context, AbstractBuiltinWebWidgetEvent owner)
				: base(parent, context, owner) { }
		}
		#endregion

		#region Interface implementations

		#region BridaNia.Model.UI.Web.Events.IBuiltinEvent

		IEnumerable<string> IBuiltinEvent.TextResourcesIds {
			get { return GetTextResourcesIds(); }
		}
		ISequence<IMetadata> IBuiltinEvent.Metadata {
			// A delegate reading Metadata is passed instead of the current sequence object, and
			// each element is exposed as IMetadata unchanged.
			get { return new SequenceOfModelObjects<IMetadata, AbstractMetadata>(() => Metadata, c => c); }
		}
		IEnumerable<ITextResource> IBuiltinEvent.TextResources {
			// When there are no text resources, this returns an empty enumeration rather than
			// null.
			get { return TextResources?.Resources ?? Enumerable.Empty<ITextResource>(); }
		}
		/// <summary>
		/// The new metadata object gets this event as parent and no key, and managedBy is forwarded
		/// as the single extra constructor argument.
		/// </summary>
		T IBuiltinEvent.CreateMetadata<T>(string name, string managedBy) {
			return ModelFactory.Create<T>(
				parent: this,  
				key: null,  
				name: name,  
				new object[] { managedBy });
		}

		void IBuiltinEvent.CreateOrUpdateTranslation(Culture culture, string id, string value) {
			// The model's Culture value is converted to a CultureInfo before delegating.
			CreateOrUpdateTranslation(culture.ToCultureInfo(), id, value);
		}
		void IBuiltinEvent.SetTranslationBehavior(string id, TranslationBehavior behavior) {
			CreateOrUpdateTranslationBehavior(id, behavior);
		}

		// Arguments and Destination are implemented by each event class that has them (AbstractAjaxEvent,
		// EventHandler, LinkOnClick, ...); like the IReferer members below, they throw on this type.
		IEnumerable<BridaNia.Model.IArgument> IBuiltinEvent.Arguments {
			get { throw new System.InvalidOperationException(); }
		}

		BridaNia.Model.IObjectSignature IBuiltinEvent.Destination {
			get { throw new System.InvalidOperationException(); }
			set { throw new System.InvalidOperationException(); }
		}

		#endregion

		/// <summary>
		/// This always contributes properties, whatever the flag says.
		/// </summary>
		bool IIntermediateObject.ContributesWithProperties(bool forceShowHiddenProperties) {
			return true;
		}

		#region Referers and references

		#region IObjectWithPropertiesReferedByName
		IEnumerable<string> IObjectWithPropertiesReferedByName.UnboundReferencesNames {
			get { throw new System.InvalidOperationException(); }
		}

		bool IObjectWithPropertiesReferedByName.Rebind(IReferedByName target) {
			throw new System.InvalidOperationException();
		}
		
		#endregion
		
		IEnumerable<string> IObjectThatTriggersEvent.PreviousNames {
			get { throw new System.InvalidOperationException(); }
		}

		#region IReferer
		IEnumerable<AbstractObject> IReferer.ReferedObjects {
			get { throw new System.InvalidOperationException(); }
		}

		void IReferer.ReplaceReferences(AbstractObject previousObject, AbstractObject newObject) {
			throw new System.InvalidOperationException();
		}

		void IReferer.CleanupReferences(AbstractObject previousObject) {
			throw new System.InvalidOperationException();
		}
		
		#endregion
		
		#endregion
		#endregion
		
		/// <summary>
		/// By default no destination counts as disconnected; subclasses can override this to report
		/// one.
		/// </summary>
		public virtual bool IsDisconnected(IDestination destination) {
			return false;
		}
		
		/// <summary>
		/// Base checks run first. A destination that is not an executable web destination, or a
		/// null one, produces no message here.
		/// </summary>
		internal override void InnerVerify(Action<VerifyMessage> addMessage) {
			base.InnerVerify(addMessage);
			
			var executableWWDest = DestinationValue as IExecutableWebDestination;
			// The message is tied to the destination property and names the destination by its
			// display name. It is added only when the output parameter list is neither null nor
			// empty.
			if (executableWWDest != null && !executableWWDest.OutputParameters.IsNullOrEmpty()) {
				var msg = new VerifyMessage(this, DestinationProperty.AsPropertyDescriptor, VerifyMessageId.ScreenActionOutputsIgnored, ((Interfaces.IObject)executableWWDest).AsAbstractObject.DisplayName);
				addMessage(msg);
			}
		}

		public abstract AbstractBuiltinWebWidgetEventKind AbstractBuiltinWebWidgetEventKind { get; }

		/// <summary>
		/// Sealed, so the object kind is always the subclass's AbstractBuiltinWebWidgetEventKind;
		/// the intermediate-object kind below returns the same value.
		/// </summary>
		public sealed override AbstractObjectKind AbstractObjectKind {
			get { return AbstractBuiltinWebWidgetEventKind; }
		}
		IIntermediateObjectKind IIntermediateObject.IntermediateObjectKind {
			get { return AbstractBuiltinWebWidgetEventKind; }
		}
#region children
#pragma warning restore 169
		
		/// <summary>
		/// Events of this type are never shown to the user as standalone objects.
		/// </summary>
		public override bool IsUserVisible { get { return false; } }
#pragma warning disable 169		

		public ISSSequence<AbstractMetadata> Metadata {
			get { return _metadata; }
			private set {
				// Assigning the same instance records nothing. CreateChangeField is called before
				// the assignment so that it can capture the old value.
				if(_metadata != value) {
					Operations.CreateChangeField(this, _metadataGetter, _metadataSetter);
					_metadata = value;
				}
			}
		}
		
		/// <summary>
		/// After the base merge, Metadata is reordered to match the foreign object's order unless
		/// the merge skips this collection. The cast assumes the matched object is also an
		/// AbstractBuiltinWebWidgetEvent.
		/// </summary>
		internal override void MergeSequencesOrder() {
			base.MergeSequencesOrder();
			var match = (AbstractBuiltinWebWidgetEvent)Match.ForeignObject;
			// ChildMoved is raised only when MergeOrderWith reports that the order actually
			// changed.
			if (!Match.SkipProperty(CollectionIndex.Metadata) && this.Metadata != null && this.Metadata.MergeOrderWith(match.Metadata)) {
				OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildMoved);
			}
		}
		public override bool AcceptsKindInCollection(CollectionIndex collectionIndex, AbstractObjectKind childKind) {
			// Only metadata kinds that also allow this parent are accepted in the Metadata
			// collection.
			if(collectionIndex == CollectionIndex.Metadata) return childKind is AbstractMetadataKind && childKind.IsAllowedIn(this);
			return base.AcceptsKindInCollection(collectionIndex, childKind);
		}
		
		protected override ISSCollection TryGetChildCollection(CollectionIndex collectionIndex, bool skipUnloadedObjects) {
			// The raw field is returned, so this can be the empty placeholder; skipUnloadedObjects
			// plays no part for this collection.
			if(collectionIndex == CollectionIndex.Metadata) return _metadata;
			return base.TryGetChildCollection(collectionIndex, skipUnloadedObjects);
		}
		
		internal override void InitializeCollectionDuringLoad(CollectionIndex collectionIndex, int capacity) {
			if (collectionIndex == CollectionIndex.Metadata)
			{
				// With the feature off, the current collection must be read-only, meaning the
				// empty placeholder. With it on, a writable collection is also accepted when this
				// index may contain system objects.
				if (!FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly)
				{
					_metadata.IsReadOnly.MustBeTrue();
				}
				else
				{
				    (_metadata.IsReadOnly || collectionIndex.MayContainSystemObjects()).MustBeTrue();
				}
			    // An empty placeholder is simply replaced by a new collection sized to the
			    // requested capacity.
			    if (_metadata.IsEmpty())
			    {
				    _metadata = this.CreateSSSequence<AbstractMetadata>(MetadataCollectionMetadata, capacity);
			    }
			    // If we find a non-empty collection we need to:
				//  - Check that we are loading system objects - currently we only load system objects in collections that may contain system objects
				//  - Check that the collection only contains system objects - it's not possible to mix system and user objects in the same collection (there is no parent inheritance)
				//  - Copy the content and create a collection with room for both copied items and new items
			    else
			    {
			        _metadata.All(x => x.FromSystemStructure).MustBeTrue();
					var old = _metadata;
					// For example, two system items already present and a requested capacity of 3
					// give a new collection of capacity 5, with the two items copied in first.
					_metadata = this.CreateSSSequence<AbstractMetadata>(MetadataCollectionMetadata, capacity + old.Count); // We need to increase the capacity
					_metadata.AddAll(old);
			    }
			    // Returning here keeps the base class from handling the Metadata index a second
			    // time.
			    return;
			}			
			base.InitializeCollectionDuringLoad(collectionIndex, capacity);
		}
		
		public override bool ChildCollectionIsEmpty(CollectionIndex collectionIndex) {
			if(collectionIndex == CollectionIndex.Metadata) return this.Metadata.IsEmpty();
			return base.ChildCollectionIsEmpty(collectionIndex);
		}

		/// <summary>
		/// Inside the scope-cache change block, Initialize turns the placeholder into a real
		/// collection; the assignment goes through the setter, so it is recorded. AndCheckResult
		/// then asserts that the add succeeded.
		/// </summary>
		void IParent<AbstractMetadata>.AddChild(AbstractMetadata child, bool isLazyLoading) {
			OwnerESpace.DoModelChangeAffectingScopeCaches(
				isLazyLoading,
				() => {
				this.Metadata = this.Metadata.Initialize(this, MetadataCollectionMetadata);
				this.Metadata.Add(child).AndCheckResult();	
			});
			// Notifications are sent only after the change block has completed: first the
			// after-added hook, then the collection update.
			OnAfterChildAdded(child);
			OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildCreated);
		}

		void IParent<AbstractMetadata>.RemoveChild(AbstractMetadata child) {
			// The child must already be in Metadata, because AndCheckResult asserts on the lookup.
			// The index is captured before removal so that it can be passed to
			// OnAfterChildRemoved.
			var indexInParent = Metadata.IndexOf(child).AndCheckResult();
			OwnerESpace.DoModelChangeAffectingScopeCaches(
				false,
				() => this.Metadata.RemoveAt(indexInParent)
			);
			// Unlike AddChild, the collection update comes before the after-removed hook here.
			OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildDeleted);
			OnAfterChildRemoved(child, indexInParent);
		}

		/// <summary>
		/// A change inside a metadata child is forwarded as a ChildUpdated update of this
		/// collection, passing through the original change metadata and the ignore-tracking flag.
		/// </summary>
		void IParent<AbstractMetadata>.OnChildUpdate(AbstractMetadata child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, Boolean ignoreChangeTracking) {
			OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
			OnAfterChildUpdated(child);
		}

		CollectionMetadata IParent<AbstractMetadata>.GetChildCollectionMetadata(AbstractMetadata child) {
			return MetadataCollectionMetadata;
		}
		ISSCollection<AbstractMetadata> IParent<AbstractMetadata>.GetChildCollection(AbstractMetadata child) {
			return this.Metadata;
		}

		/// <summary>
		/// Any metadata kind maps to this single collection; other kinds fall through to the base
		/// class.
		/// </summary>
		public override CollectionMetadata GetChildCollectionMetadataForKind(AbstractObjectKind kind) {
			if(kind is AbstractMetadataKind) return MetadataCollectionMetadata;
			return base.GetChildCollectionMetadataForKind(kind);
		}
		#endregion
		#region Static constructor

		/// <summary>
		/// The CollectionMetadata constructor takes positional flags whose meaning is defined by
		/// that constructor, so any edit here has to follow its parameter order.
		/// </summary>
		static AbstractBuiltinWebWidgetEvent() {
#pragma warning disable 196
			_metadataGetter = obj => obj._metadata;
			_metadataSetter = (obj, val) => obj._metadata = val;
			MetadataCollectionMetadata = new CollectionMetadata(
#pragma warning restore 196
				CollectionIndex.Metadata, 
				null, 
				false, 
				false,
				true, 
				false, 
				false, 
				false, 
				false, 
				null, 
				"All", 
				false, 
				typeof(AbstractMetadataKind), 
				false, 
				true,
				false,
				false,
				true,
				false,
				false,
				false,
				false,
				false
			);
		}
		#endregion
		#region Constructor

		protected AbstractBuiltinWebWidgetEvent(AbstractObject parent) : base(parent) {
			_metadata = Collections.EmptySequence<AbstractMetadata>();
			EnterWriteLock();
			try {
			}
			finally {
				ExitWriteLock();
			}
		}

		protected AbstractBuiltinWebWidgetEvent(ObjectKey key) : base(key) {
			_metadata = Collections.EmptySequence<AbstractMetadata>();
		}

		protected internal AbstractBuiltinWebWidgetEvent(AbstractObject parent, ObjectKey key) : base(parent, key) {
			_metadata = Collections.EmptySequence<AbstractMetadata>();
			EnterWriteLock();
			try {
			}
			finally {
				ExitWriteLock();
			}
		}

		/// <summary>
		/// The field is read straight from the undo stream, and a null result falls back to an
		/// empty sequence so that Metadata is never null afterwards.
		/// </summary>
		protected AbstractBuiltinWebWidgetEvent(IUndoDeserializer reader) : base(reader) {
			_metadata = Collections.EmptySequence<AbstractMetadata>();
			reader.Read(out _metadata);
			if(_metadata == null) _metadata = Collections.EmptySequence<AbstractMetadata>();
		}
		#endregion
#pragma warning restore 169		
#pragma warning disable 169
#region Serialization and deserialization
#pragma warning restore 169
#pragma warning disable 169
		#region Serialization

		public override void Serialize(IBinarySerializer writer) {
			base.Serialize(writer);
			// Metadata is written only when the writer asks for this collection.
			if(writer.ShouldSerialize(MetadataCollectionMetadata)) {
				writer.Write<AbstractMetadata>(this.Metadata);
			}
		}

		#endregion
		#region Deserialization

		protected override void InnerLoadChildren(IXmlDeserializer loader) {
			base.InnerLoadChildren(loader);
			// Children are loaded into the Metadata index only when the loader asks for this
			// collection, and after the base children.
			if(loader.ShouldLoad(MetadataCollectionMetadata)) {
				loader.LoadChildren(this, CollectionIndex.Metadata);
			}
		}

		public override void SaveChildren(IXmlSerializer saver) {
			base.SaveChildren(saver);
			if (saver.ShouldSave(this, MetadataCollectionMetadata)) {
				// The current element count is passed along with the collection.
				saver.SaveChildren(this, MetadataCollectionMetadata, this.Metadata, Metadata.Count);
			}
		}
		#endregion
		#endregion
		#region Property collection alteration
		protected override List<IPropertyDescriptor> SpecificPropertyCollection {
			get {
				// This is not locked itself; PropertyCollection calls it while holding the type
				// lock.
				if (specificProperties == null) {
					specificProperties = new List<IPropertyDescriptor>() {
						new ChildrenWrapperPropertyDescriptor(CollectionIndex.Metadata, "Metadata") 
					};
				}
				return specificProperties;
			}
		}
		
		protected override List<IPropertyDescriptor> PropertyCollection {
			get {
				// The lock on the type object makes the one-time build run once across threads.
				// The result is then cached for every later instance, so edits to the specific
				// list after the first build are not picked up.
				lock (typeof(AbstractBuiltinWebWidgetEvent)) {
					if (inheritedProperties == null) inheritedProperties = new List<IPropertyDescriptor>();
					if (propertyCollection == null) {
						propertyCollection = new List<IPropertyDescriptor>();
						// The order is inherited descriptors first, then the Metadata descriptor,
						// and finally CustomizePropertiesOrder may reorder the combined list.
						propertyCollection.AddRange(inheritedProperties);
						propertyCollection.AddRange(SpecificPropertyCollection);
						CustomizePropertiesOrder(propertyCollection);
					}
					return propertyCollection;
				}
			}
		}
		
#pragma warning restore 169
#pragma warning disable 169
		#endregion

		protected override void InnerAddModelFeaturesUsages(Action<ModelFeature, PropertyDescriptor> addUsage) {
			base.InnerAddModelFeaturesUsages(addUsage);

			// Check if there is any metadata that is not marked as a system metadata
			if (Metadata.Any(c => (c.AbstractObjectKind.ModelFeature == null) || (c.AbstractObjectKind.ModelFeature != ModelFeatures.ModelFeatures.ElementsMetadata)))
				addUsage(ModelFeatures.ModelFeatures.ElementsMetadata, null);
		}
	}
}
