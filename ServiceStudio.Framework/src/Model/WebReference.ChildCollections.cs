/*
 * Holds a web reference's child collections: methods, structures, imports, external schemas and an
 * ordered metadata sequence. The first four start as empty placeholders and are loaded on first
 * access through EnsureCacheableCollectionIsLoaded, which is handed a per-collection loaded flag.
 * Metadata is a plain field with no load step. The loader fills collections through
 * InitializeCollectionDuringLoad, and edits go through the IParent AddChild and RemoveChild
 * methods. Those methods replace a placeholder via a private setter that records the change,
 * mutate the collection inside an OwnerESpace scope-cache change, and then raise collection-update
 * notifications.
 */
using ServiceStudio.Commands;
using ServiceStudio.Common;
using ServiceStudio.Common.FeatureManagement;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.ExpressionParser;
using ServiceStudio.Import;
using ServiceStudio.Merge;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.PluginAPI;
using ServiceStudio.PluginAPI.Commands;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using static ServiceStudio.Undo.Operations;
using ServiceStudio.UserSettings;
using ServiceStudio.WeakReferences;
using BridaNia.Model;
using BridaNia.Model.Concurrency;
using BridaNia.Model.Implementation;
using C5;
using BridaNia.Model.Implementation.Keys;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Text.Encodings.Web;
using System.Linq.Expressions;
using System.Text.Json;
using System.Xml.Serialization;
using BridaNia.RuntimeCommon;

namespace ServiceStudio.Model
{
	public sealed partial class WebReference : AbstractObject, IObjectWithOriginalName, IReadOnlyObjectWithMutableName, IObjectWithWritableName, IObjectWithExtendedActions, IObjectWithChangeTracking, IObjectWithOriginalDescription, IObjectWithDescription, IObjectWithModelFolder, IReferer, IParent<WebReferenceExternalSchema>, IParent<WebReferenceImport>, IParent<WebReferenceMethod>, IParent<WebReferenceStructure>
	{
		/// <summary>
		/// Each cacheable collection starts as a shared empty placeholder; a real collection
		/// replaces it at load time or on the first AddChild.
		/// </summary>
		private ISSCollection<WebReferenceMethod> _webReferenceMethods = Collections.EmptyCollection<WebReferenceMethod>();
		private ISSCollection<WebReferenceStructure> _webReferenceStructures = Collections.EmptyCollection<WebReferenceStructure>();
		private ISSCollection<WebReferenceImport> _imports = Collections.EmptyCollection<WebReferenceImport>();
		private ISSCollection<WebReferenceExternalSchema> _externalSchemas = Collections.EmptyCollection<WebReferenceExternalSchema>();
		/// <summary>
		/// Metadata is a sequence rather than a collection, so its element order matters and
		/// MergeSequencesOrder merges it; it is never lazily loaded.
		/// </summary>
		private ISSSequence<AbstractMetadata> _metadata = Collections.EmptySequence<AbstractMetadata>();
		/// <summary>
		/// Passed by ref to EnsureCacheableCollectionIsLoaded for the methods collection; the other
		/// three flags play the same role for their own collections.
		/// </summary>
		private bool _webReferenceMethodsIsLoaded;
		private bool _webReferenceStructuresIsLoaded;
		private bool _importsIsLoaded;
		private bool _externalSchemasIsLoaded;
		#region trackCollectionGetter
		[DebuggerNonUserCode]
		public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>()
		{
			if(typeof(Type) == typeof(AbstractActionSignature))
			{
				yield return WebReferenceMethodsCollectionMetadata;
			}
			else if(typeof(Type) == typeof(AbstractNamedRecord))
			{
				yield return WebReferenceStructuresCollectionMetadata;
			}
			else if(typeof(Type) == typeof(AbstractRecord))
			{
				yield return WebReferenceStructuresCollectionMetadata;
			}
			else if(typeof(Type) == typeof(AbstractSerializableType))
			{
				yield return WebReferenceStructuresCollectionMetadata;
			}
			else if(typeof(Type) == typeof(AbstractStructure))
			{
				yield return WebReferenceStructuresCollectionMetadata;
			}
			else if(typeof(Type) == typeof(AbstractType))
			{
				yield return WebReferenceStructuresCollectionMetadata;
			}
			else if(typeof(Type) == typeof(AbstractURLSerializableType))
			{
				yield return WebReferenceStructuresCollectionMetadata;
			}
			else if(typeof(Type) == typeof(IAction))
			{
				yield return WebReferenceMethodsCollectionMetadata;
			}
			else if(typeof(Type) == typeof(IDataSource))
			{
				yield return WebReferenceStructuresCollectionMetadata;
			}
			else if(typeof(Type) == typeof(IDownloadAndOpenTarget))
			{
				// Both methods and structures can be download-and-open targets, so both
				// collections are yielded for this type.
				yield return WebReferenceMethodsCollectionMetadata;
				yield return WebReferenceStructuresCollectionMetadata;
			}
			else if(typeof(Type) == typeof(IExecuteActionTarget))
			{
				yield return WebReferenceMethodsCollectionMetadata;
			}
			else if(typeof(Type) == typeof(IGlobalExecuteActionTarget))
			{
				yield return WebReferenceMethodsCollectionMetadata;
			}
			else if(typeof(Type) == typeof(IInputParametersProvider))
			{
				yield return WebReferenceMethodsCollectionMetadata;
			}
			else if(typeof(Type) == typeof(IIntermediateObject))
			{
				yield return ImportsCollectionMetadata;
				yield return ExternalSchemasCollectionMetadata;
				yield return MetadataCollectionMetadata;
			}
			else if(typeof(Type) == typeof(INonStubTestableAction))
			{
				yield return WebReferenceMethodsCollectionMetadata;
			}
			else if(typeof(Type) == typeof(IObjectWithChangeTracking))
			{
				yield return WebReferenceMethodsCollectionMetadata;
				yield return WebReferenceStructuresCollectionMetadata;
			}
			else if(typeof(Type) == typeof(IObjectWithLicensedCache))
			{
				yield return WebReferenceMethodsCollectionMetadata;
			}
			else if(typeof(Type) == typeof(IObjectWithMetadata))
			{
				yield return WebReferenceMethodsCollectionMetadata;
				yield return WebReferenceStructuresCollectionMetadata;
				yield return ImportsCollectionMetadata;
				yield return ExternalSchemasCollectionMetadata;
			}
			else if(typeof(Type) == typeof(IObjectWithWritableName))
			{
				yield return WebReferenceMethodsCollectionMetadata;
				yield return WebReferenceStructuresCollectionMetadata;
			}
			else if(typeof(Type) == typeof(IRecordType))
			{
				yield return WebReferenceStructuresCollectionMetadata;
			}
			else if(typeof(Type) == typeof(IReferedByName))
			{
				yield return WebReferenceMethodsCollectionMetadata;
				yield return WebReferenceStructuresCollectionMetadata;
			}
			else if(typeof(Type) == typeof(IReferenceableElement))
			{
				yield return WebReferenceStructuresCollectionMetadata;
			}
			else if(typeof(Type) == typeof(ITestableObject))
			{
				yield return WebReferenceMethodsCollectionMetadata;
			}
			else if(typeof(Type) == typeof(ITopLevelReferenceableElement))
			{
				yield return WebReferenceStructuresCollectionMetadata;
			}
			else if(typeof(Type) == typeof(WebReferenceMethod))
			{
				yield return WebReferenceMethodsCollectionMetadata;
			}
			else if(typeof(Type) == typeof(WebReferenceStructure))
			{
				yield return WebReferenceStructuresCollectionMetadata;
			}
			else
			{
				// An unmatched type yields nothing; the inherited check runs only once the
				// sequence is enumerated.
				CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
			}
		}
		#endregion
		#region collectionProperties
		public ISSCollection<WebReferenceMethod> WebReferenceMethods 
		{ 
			get
			{
				// Reading the property can trigger a load of the methods collection, so even a
				// plain getter call may have side effects on first access.
				EnsureCacheableCollectionIsLoaded(() => _webReferenceMethods 
				, CollectionIndex.WebReferenceMethods
				, ref _webReferenceMethodsIsLoaded);
				
				return _webReferenceMethods;
			}
			private set
			{
				// Interfaces cannot overload !=, so this is a reference comparison. Assigning the
				// same instance records no change.
				if (_webReferenceMethods != value)
				{
					// The change operation is created while the field still holds the old
					// collection, before the assignment below overwrites it.
					Operations.CreateChangeCacheableCollectionField(this, _webReferenceMethodsGetter, _webReferenceMethodsSetter, CollectionIndex.WebReferenceMethods);
					_webReferenceMethods = value;
				}
			}
		}
		
		public ISSCollection<WebReferenceStructure> WebReferenceStructures 
		{ 
			get
			{
				// Loads the structures lazily in the same way as the methods getter, using its own
				// flag.
				EnsureCacheableCollectionIsLoaded(() => _webReferenceStructures 
				, CollectionIndex.WebReferenceStructures
				, ref _webReferenceStructuresIsLoaded);
				
				return _webReferenceStructures;
			}
			private set
			{
				if (_webReferenceStructures != value)
				{
					// Records the field change before the new structures collection is stored.
					Operations.CreateChangeCacheableCollectionField(this, _webReferenceStructuresGetter, _webReferenceStructuresSetter, CollectionIndex.WebReferenceStructures);
					_webReferenceStructures = value;
				}
			}
		}
		
		public ISSCollection<WebReferenceImport> Imports 
		{ 
			get
			{
				// Loads the imports lazily on first read.
				EnsureCacheableCollectionIsLoaded(() => _imports 
				, CollectionIndex.Imports
				, ref _importsIsLoaded);
				
				return _imports;
			}
			private set
			{
				if (_imports != value)
				{
					// Records the change before the field is replaced.
					Operations.CreateChangeCacheableCollectionField(this, _importsGetter, _importsSetter, CollectionIndex.Imports);
					_imports = value;
				}
			}
		}
		
		public ISSCollection<WebReferenceExternalSchema> ExternalSchemas 
		{ 
			get
			{
				// Loads the external schemas lazily on first read.
				EnsureCacheableCollectionIsLoaded(() => _externalSchemas 
				, CollectionIndex.ExternalSchemas
				, ref _externalSchemasIsLoaded);
				
				return _externalSchemas;
			}
			private set
			{
				if (_externalSchemas != value)
				{
					// Records the change before the field is replaced.
					Operations.CreateChangeCacheableCollectionField(this, _externalSchemasGetter, _externalSchemasSetter, CollectionIndex.ExternalSchemas);
					_externalSchemas = value;
				}
			}
		}
		
		public ISSSequence<AbstractMetadata> Metadata 
		{ 
			get
			{
				// Returned directly, with no load step, unlike the four cacheable collections.
				return _metadata;
			}
			private set
			{
				if (_metadata != value)
				{
					// Uses CreateChangeField instead of the cacheable variant because metadata is
					// not a cacheable collection.
					Operations.CreateChangeField(this, _metadataGetter, _metadataSetter);
					_metadata = value;
				}
			}
		}
		#endregion
		
		/// <summary>
		/// Merges the order of the metadata sequence with the matched object's sequence. It is the
		/// only ordered child of this class, so it is the only one handled here.
		/// </summary>
		internal override void MergeSequencesOrder()
		{
			base.MergeSequencesOrder();
			// The cast throws if the matched foreign object is not a WebReference.
			var webReference =(WebReference)Match.ForeignObject;
			
			// A ChildMoved update is raised only when the property is not skipped, the sequence
			// exists, and MergeOrderWith reports that the order actually changed.
			if (!Match.SkipProperty(CollectionIndex.Metadata) && Metadata != null && Metadata.MergeOrderWith(webReference.Metadata))
			{
				OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildMoved, null);
			}
			
		}
		#region childCollections
		/// <summary>
		/// Lists the child collections in a fixed order: the text resources first, then the five
		/// collections declared by this class.
		/// </summary>
		public sealed override IEnumerable<CollectionMetadata> ChildCollections
		{
			get
			{
				yield return TextResourcesCollectionMetadata;
				yield return WebReferenceMethodsCollectionMetadata;
				yield return WebReferenceStructuresCollectionMetadata;
				yield return ImportsCollectionMetadata;
				yield return ExternalSchemasCollectionMetadata;
				yield return MetadataCollectionMetadata;
			}
		}
		#endregion
		#region acceptsKindInCollection
		/// <summary>
		/// The four typed collections accept only their exact kind singleton, compared by
		/// reference. Metadata accepts any AbstractMetadataKind subtype. In every case the kind
		/// must also be allowed in this object, and any other index goes to the base class.
		/// </summary>
		public override bool AcceptsKindInCollection(CollectionIndex collectionIndex, AbstractObjectKind childKind)
		{
			switch (collectionIndex)
			{
				case CollectionIndex.WebReferenceMethods:
				return childKind == AbstractActionSignatureKind<WebReferenceMethod.Kind>.Instance && childKind.IsAllowedIn(this);
				case CollectionIndex.WebReferenceStructures:
				return childKind == AbstractReferenceableStructureKind<WebReferenceStructure.Kind>.Instance && childKind.IsAllowedIn(this);
				case CollectionIndex.Imports:
				return childKind == AbstractWebReferenceExternalDataKind<WebReferenceImport.Kind>.Instance && childKind.IsAllowedIn(this);
				case CollectionIndex.ExternalSchemas:
				return childKind == AbstractWebReferenceExternalDataKind<WebReferenceExternalSchema.Kind>.Instance && childKind.IsAllowedIn(this);
				case CollectionIndex.Metadata:
				return childKind is AbstractMetadataKind && childKind.IsAllowedIn(this);
				default:
				return base.AcceptsKindInCollection(collectionIndex, childKind);
			}
		}
		#endregion
		#region standardCollectionGetters
		/// <summary>
		/// With skipUnloadedObjects set, the current field is returned as is, which may still be
		/// the empty placeholder. Otherwise each cacheable collection is loaded first, as its
		/// property getter would do.
		/// </summary>
		protected override ISSCollection TryGetChildCollection(CollectionIndex collectionIndex, bool skipUnloadedObjects)
		{
			switch (collectionIndex)
			{
				case CollectionIndex.WebReferenceMethods:
				{
					if(!skipUnloadedObjects)
					{
						EnsureCacheableCollectionIsLoaded(() => _webReferenceMethods 
						, CollectionIndex.WebReferenceMethods
						, ref _webReferenceMethodsIsLoaded);
					}
					
					return _webReferenceMethods;
				}
				case CollectionIndex.WebReferenceStructures:
				{
					if(!skipUnloadedObjects)
					{
						EnsureCacheableCollectionIsLoaded(() => _webReferenceStructures 
						, CollectionIndex.WebReferenceStructures
						, ref _webReferenceStructuresIsLoaded);
					}
					
					return _webReferenceStructures;
				}
				case CollectionIndex.Imports:
				{
					if(!skipUnloadedObjects)
					{
						EnsureCacheableCollectionIsLoaded(() => _imports 
						, CollectionIndex.Imports
						, ref _importsIsLoaded);
					}
					
					return _imports;
				}
				case CollectionIndex.ExternalSchemas:
				{
					if(!skipUnloadedObjects)
					{
						EnsureCacheableCollectionIsLoaded(() => _externalSchemas 
						, CollectionIndex.ExternalSchemas
						, ref _externalSchemasIsLoaded);
					}
					
					return _externalSchemas;
				}
				case CollectionIndex.Metadata:
				// Metadata has no load step, so the skip flag does not affect it.
				return _metadata;
				default:
				return base.TryGetChildCollection(collectionIndex, skipUnloadedObjects);
			}
		}
		
		/// <summary>
		/// Called by the loader to create each collection with the capacity it is about to fill.
		/// Before the load, the field must still be the read-only placeholder, or, when the feature
		/// flag lets collections with system objects be writable, an index that may contain system
		/// objects.
		/// </summary>
		internal override void InitializeCollectionDuringLoad(CollectionIndex collectionIndex, int capacity)
		{
			switch (collectionIndex)
			{
				case CollectionIndex.WebReferenceMethods:
				{
					if(!FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly)
					{
						// MustBeTrue asserts the field still holds the read-only placeholder.
						_webReferenceMethods.IsReadOnly.MustBeTrue();
					}
					else
					{
						(_webReferenceMethods.IsReadOnly || collectionIndex.MayContainSystemObjects()).MustBeTrue();
					}
					
					// When nothing is present yet, the placeholder is simply replaced by a new
					// collection sized for the load.
					if (_webReferenceMethods.IsEmpty())
					{
						_webReferenceMethods = this.CreateSSCollection<WebReferenceMethod>(WebReferenceMethodsCollectionMetadata, capacity);
					}
					else
					{
						// Any elements already present must all come from system structures. They
						// are copied into a larger collection: for example, a capacity of 10 with
						// 2 existing methods gives a new collection of capacity 12 that starts
						// with those 2.
						_webReferenceMethods.All(x => x.FromSystemStructure).MustBeTrue();
						var existingElements = _webReferenceMethods;
						_webReferenceMethods = this.CreateSSCollection<WebReferenceMethod>(WebReferenceMethodsCollectionMetadata, capacity + existingElements.Count);
						_webReferenceMethods.AddAll(existingElements);
					}
					
					break;
				}
				case CollectionIndex.WebReferenceStructures:
				{
					if(!FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly)
					{
						_webReferenceStructures.IsReadOnly.MustBeTrue();
					}
					else
					{
						(_webReferenceStructures.IsReadOnly || collectionIndex.MayContainSystemObjects()).MustBeTrue();
					}
					
					if (_webReferenceStructures.IsEmpty())
					{
						// For an empty field, a new structures collection is created with the
						// requested capacity.
						_webReferenceStructures = this.CreateSSCollection<WebReferenceStructure>(WebReferenceStructuresCollectionMetadata, capacity);
					}
					else
					{
						// Any existing structures must come from system structures; they are
						// carried over into a collection sized capacity plus their count.
						_webReferenceStructures.All(x => x.FromSystemStructure).MustBeTrue();
						var existingElements = _webReferenceStructures;
						_webReferenceStructures = this.CreateSSCollection<WebReferenceStructure>(WebReferenceStructuresCollectionMetadata, capacity + existingElements.Count);
						_webReferenceStructures.AddAll(existingElements);
					}
					
					break;
				}
				case CollectionIndex.Imports:
				{
					if(!FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly)
					{
						_imports.IsReadOnly.MustBeTrue();
					}
					else
					{
						(_imports.IsReadOnly || collectionIndex.MayContainSystemObjects()).MustBeTrue();
					}
					
					if (_imports.IsEmpty())
					{
						_imports = this.CreateSSCollection<WebReferenceImport>(ImportsCollectionMetadata, capacity);
					}
					else
					{
						// The same carry-over rule applies to imports: assert that they all come
						// from system structures, then copy them into the enlarged collection.
						_imports.All(x => x.FromSystemStructure).MustBeTrue();
						var existingElements = _imports;
						_imports = this.CreateSSCollection<WebReferenceImport>(ImportsCollectionMetadata, capacity + existingElements.Count);
						_imports.AddAll(existingElements);
					}
					
					break;
				}
				case CollectionIndex.ExternalSchemas:
				{
					if(!FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly)
					{
						_externalSchemas.IsReadOnly.MustBeTrue();
					}
					else
					{
						(_externalSchemas.IsReadOnly || collectionIndex.MayContainSystemObjects()).MustBeTrue();
					}
					
					if (_externalSchemas.IsEmpty())
					{
						_externalSchemas = this.CreateSSCollection<WebReferenceExternalSchema>(ExternalSchemasCollectionMetadata, capacity);
					}
					else
					{
						// The same carry-over rule applies to external schemas.
						_externalSchemas.All(x => x.FromSystemStructure).MustBeTrue();
						var existingElements = _externalSchemas;
						_externalSchemas = this.CreateSSCollection<WebReferenceExternalSchema>(ExternalSchemasCollectionMetadata, capacity + existingElements.Count);
						_externalSchemas.AddAll(existingElements);
					}
					
					break;
				}
				case CollectionIndex.Metadata:
				{
					if(!FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly)
					{
						_metadata.IsReadOnly.MustBeTrue();
					}
					else
					{
						(_metadata.IsReadOnly || collectionIndex.MayContainSystemObjects()).MustBeTrue();
					}
					
					if (_metadata.IsEmpty())
					{
						// CreateSSSequence is used here, so the ordered nature of metadata is kept
						// when it is loaded.
						_metadata = this.CreateSSSequence<AbstractMetadata>(MetadataCollectionMetadata, capacity);
					}
					else
					{
						// Existing metadata entries are copied into the new sequence through
						// AddAll, after the system-structure check.
						_metadata.All(x => x.FromSystemStructure).MustBeTrue();
						var existingElements = _metadata;
						_metadata = this.CreateSSSequence<AbstractMetadata>(MetadataCollectionMetadata, capacity + existingElements.Count);
						_metadata.AddAll(existingElements);
					}
					
					break;
				}
				default:
				base.InitializeCollectionDuringLoad(collectionIndex, capacity);
				break;
			}
		}
		#endregion
		#region collectionIsEmpty
		/// <summary>
		/// The cacheable collections answer through CacheableCollectionHasChildren, which is given
		/// a lambda and the index rather than a collection read through the property. Metadata is
		/// tested directly, and the result is negated so that true means empty.
		/// </summary>
		public override bool ChildCollectionIsEmpty(CollectionIndex collectionIndex)
		{
			switch (collectionIndex)
			{
				case CollectionIndex.WebReferenceMethods:
				return !CacheableCollectionHasChildren<WebReferenceMethod>(() => _webReferenceMethods, CollectionIndex.WebReferenceMethods);
				case CollectionIndex.WebReferenceStructures:
				return !CacheableCollectionHasChildren<WebReferenceStructure>(() => _webReferenceStructures, CollectionIndex.WebReferenceStructures);
				case CollectionIndex.Imports:
				return !CacheableCollectionHasChildren<WebReferenceImport>(() => _imports, CollectionIndex.Imports);
				case CollectionIndex.ExternalSchemas:
				return !CacheableCollectionHasChildren<WebReferenceExternalSchema>(() => _externalSchemas, CollectionIndex.ExternalSchemas);
				case CollectionIndex.Metadata:
				return Metadata.IsEmpty();
				default:
				return base.ChildCollectionIsEmpty(collectionIndex);
			}
		}
		#endregion
		#region childCollectionMethods
		/// <inheritdoc/>
		void IParent<WebReferenceMethod>.AddChild(WebReferenceMethod child, bool isLazyLoading) {
			// The collection change runs inside the scope-cache change, and isLazyLoading is
			// passed through. The notifications are raised only after that change completes.
			OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () => {
				// Initialize is assigned through the private setter, so the change is recorded
				// only if a new instance replaces the placeholder.
				WebReferenceMethods = WebReferenceMethods.Initialize(this, WebReferenceMethodsCollectionMetadata, null);
				
				if (FeaturesProvider.Values.SetModelFieldIsLoadedOnAdd)
				{
					// When the flag is on, the collection is marked as loaded at the moment of
					// adding, so the getter's EnsureCacheableCollectionIsLoaded call receives a
					// flag that is already set.
					_webReferenceMethodsIsLoaded = true;
				}
				
				// AndCheckResult checks the result of Add. The getter used here can itself trigger
				// the lazy load first.
				WebReferenceMethods.Add(child).AndCheckResult();
			});
			
			// Per-child hooks run before the collection-level ChildCreated update.
			OnAfterChildAdded(child);
			OnCollectionUpdate(WebReferenceMethodsCollectionMetadata, UpdateReason.ChildCreated, null);
		}
		
		/// <inheritdoc/>
		void IParent<WebReferenceMethod>.RemoveChild(WebReferenceMethod child) {
			// The position of the removed child is never computed, so -1 is passed to
			// OnAfterChildRemoved.
			int index = -1;
			// Removal always passes false for lazy loading. The getter may load the collection
			// before Remove runs.
			OwnerESpace.DoModelChangeAffectingScopeCaches(false, () => {
				WebReferenceMethods.Remove(child).AndCheckResult();
			});
			// Unlike AddChild, the collection update is raised before the per-child hook.
			OnCollectionUpdate(WebReferenceMethodsCollectionMetadata, UpdateReason.ChildDeleted, null);
			OnAfterChildRemoved(child, index);
		}
		
		/// <inheritdoc/>
		void IParent<WebReferenceMethod>.OnChildUpdate(WebReferenceMethod child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking){
			// Forwards the child's change as a ChildUpdated event on the methods collection,
			// passing through the original change metadata, its owner and the ignoreChangeTracking
			// flag.
			OnCollectionUpdate(WebReferenceMethodsCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
			OnAfterChildUpdated(child);
		}
		
		/// <inheritdoc/>
		CollectionMetadata IParent<WebReferenceMethod>.GetChildCollectionMetadata(WebReferenceMethod child) {
			return WebReferenceMethodsCollectionMetadata;
		}
		
		/// <inheritdoc/>
		ISSCollection<WebReferenceMethod> IParent<WebReferenceMethod>.GetChildCollection(WebReferenceMethod child) {
			// Returns the collection through the property, so asking for it can trigger the lazy
			// load.
			return WebReferenceMethods;
		}
		#endregion
		#region childCollectionMethods
		/// <inheritdoc/>
		void IParent<WebReferenceStructure>.AddChild(WebReferenceStructure child, bool isLazyLoading) {
			OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () => {
				// Replaces the placeholder through the recording setter, then adds the child
				// inside the scope-cache change.
				WebReferenceStructures = WebReferenceStructures.Initialize(this, WebReferenceStructuresCollectionMetadata, null);
				
				if (FeaturesProvider.Values.SetModelFieldIsLoadedOnAdd)
				{
					// Marks the structures as loaded on add when the feature flag is enabled.
					_webReferenceStructuresIsLoaded = true;
				}
				
				WebReferenceStructures.Add(child).AndCheckResult();
			});
			
			// The hook runs first, then the ChildCreated notification for the structures
			// collection.
			OnAfterChildAdded(child);
			OnCollectionUpdate(WebReferenceStructuresCollectionMetadata, UpdateReason.ChildCreated, null);
		}
		
		/// <inheritdoc/>
		void IParent<WebReferenceStructure>.RemoveChild(WebReferenceStructure child) {
			// The index is passed as -1 because the structure's position is not looked up.
			int index = -1;
			OwnerESpace.DoModelChangeAffectingScopeCaches(false, () => {
				WebReferenceStructures.Remove(child).AndCheckResult();
			});
			// ChildDeleted is raised before the per-child removal hook, in the same order as the
			// methods removal.
			OnCollectionUpdate(WebReferenceStructuresCollectionMetadata, UpdateReason.ChildDeleted, null);
			OnAfterChildRemoved(child, index);
		}
		
		/// <inheritdoc/>
		void IParent<WebReferenceStructure>.OnChildUpdate(WebReferenceStructure child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking){
			// Forwards the child's update as a ChildUpdated event on the structures collection.
			OnCollectionUpdate(WebReferenceStructuresCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
			OnAfterChildUpdated(child);
		}
		
		/// <inheritdoc/>
		CollectionMetadata IParent<WebReferenceStructure>.GetChildCollectionMetadata(WebReferenceStructure child) {
			return WebReferenceStructuresCollectionMetadata;
		}
		
		/// <inheritdoc/>
		ISSCollection<WebReferenceStructure> IParent<WebReferenceStructure>.GetChildCollection(WebReferenceStructure child) {
			// Goes through the property, which may load the structures first.
			return WebReferenceStructures;
		}
		#endregion
		#region childCollectionMethods
		/// <inheritdoc/>
		void IParent<WebReferenceImport>.AddChild(WebReferenceImport child, bool isLazyLoading) {
			OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () => {
				// Initializes the imports collection through the recording setter before the child
				// is added.
				Imports = Imports.Initialize(this, ImportsCollectionMetadata, null);
				
				if (FeaturesProvider.Values.SetModelFieldIsLoadedOnAdd)
				{
					// The same feature flag controls whether adding an import marks the imports as
					// loaded.
					_importsIsLoaded = true;
				}
				
				Imports.Add(child).AndCheckResult();
			});
			
			// The add hook runs, then the ChildCreated update for imports.
			OnAfterChildAdded(child);
			OnCollectionUpdate(ImportsCollectionMetadata, UpdateReason.ChildCreated, null);
		}
		
		/// <inheritdoc/>
		void IParent<WebReferenceImport>.RemoveChild(WebReferenceImport child) {
			// The import's position is not computed, so -1 is reported.
			int index = -1;
			OwnerESpace.DoModelChangeAffectingScopeCaches(false, () => {
				Imports.Remove(child).AndCheckResult();
			});
			// The collection-level deletion notification comes before the per-child hook.
			OnCollectionUpdate(ImportsCollectionMetadata, UpdateReason.ChildDeleted, null);
			OnAfterChildRemoved(child, index);
		}
		
		/// <inheritdoc/>
		void IParent<WebReferenceImport>.OnChildUpdate(WebReferenceImport child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking){
			// Reports an import's change as a ChildUpdated event on the imports collection.
			OnCollectionUpdate(ImportsCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
			OnAfterChildUpdated(child);
		}
		
		/// <inheritdoc/>
		CollectionMetadata IParent<WebReferenceImport>.GetChildCollectionMetadata(WebReferenceImport child) {
			return ImportsCollectionMetadata;
		}
		
		/// <inheritdoc/>
		ISSCollection<WebReferenceImport> IParent<WebReferenceImport>.GetChildCollection(WebReferenceImport child) {
			// Returned through the property, so the imports are loaded on demand.
			return Imports;
		}
		#endregion
		#region childCollectionMethods
		/// <inheritdoc/>
		void IParent<WebReferenceExternalSchema>.AddChild(WebReferenceExternalSchema child, bool isLazyLoading) {
			OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () => {
				// Initializes the external schemas through the recording setter inside the
				// scope-cache change.
				ExternalSchemas = ExternalSchemas.Initialize(this, ExternalSchemasCollectionMetadata, null);
				
				if (FeaturesProvider.Values.SetModelFieldIsLoadedOnAdd)
				{
					// Marks the external schemas as loaded on add when the feature flag is on.
					_externalSchemasIsLoaded = true;
				}
				
				ExternalSchemas.Add(child).AndCheckResult();
			});
			
			// The per-child hook fires before the ChildCreated notification for external schemas.
			OnAfterChildAdded(child);
			OnCollectionUpdate(ExternalSchemasCollectionMetadata, UpdateReason.ChildCreated, null);
		}
		#endregion
	}
}
