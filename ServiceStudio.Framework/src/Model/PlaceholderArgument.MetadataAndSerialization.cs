/*
 * Models a widget that binds to a client placeholder widget and holds an ordered sequence of
 * top-level widgets as its content. The placeholder is kept as a live reference in _placeholder. A
 * PreviousValue stands in for it when the reference cannot be resolved, and XML save writes one or
 * the other. Child widgets start in a shared empty sequence, which is swapped for a real one
 * during load or on the first added child. Add and remove calls go through the scope-cache change
 * wrapper and then raise collection and grid-layout notifications. Static accessor delegates and
 * metadata objects identify each field to the binary undo serializer, the XML saver and loader,
 * merge and the property grid.
 */
using System.Collections.Generic;
using System;
using BridaNia.MetaModel.Enumerations;
using BridaNia.RuntimeCommon;
using System.Linq;
using BridaNia.Model.Concurrency;
using BridaNia.Model.Implementation;
using BridaNia.MetaModel;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Interfaces.NRWebWidgetInterfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.Model.HtmlModel;
using C5;
using ServiceStudio.DragDrop;
using ServiceStudio.CopyPaste;
using ServiceStudio.Verify;
using ServiceStudio.Import;
using BridaNia.ObjectKeys;
using ServiceStudio.Scope;
using ServiceStudio.Merge;
using ServiceStudio.WeakReferences;
using BridaNia.Model.UI;
using BridaNia.Model.UI.Mobile.Widgets;

namespace ServiceStudio.Model {
	public static partial class NRWebWidgets {
		#region PlaceholderArgument
		public sealed partial class PlaceholderArgument: 
				AbstractNRWebWidget, ServiceStudio.Model.Interfaces.IClientPlaceholderArgumentWidget, IReferer, 
				BridaNia.Model.UI.Mobile.Widgets.IPlaceholderContentWidget,
				ServiceStudio.Model.Interfaces.NRWebWidgetInterfaces.IPlaceholderArgument,
				ServiceStudio.Model.Interfaces.ITopLevelWebWidgetParent,
				ServiceStudio.Model.Interfaces.IObjectWithPropertiesReferedByName, ServiceStudio.Model.Interfaces.IParent< NRWebWidgets.AbstractTopLevelWidget >, ServiceStudio.Model.Interfaces.IArgument<ServiceStudio.Model.Interfaces.IClientPlaceholderWidget> {
			/// <summary>
			/// Descriptor lists shared by every instance and filled lazily on first use; see
			/// SpecificPropertyCollection and PropertyCollection.
			/// </summary>
			private static List<IPropertyDescriptor> specificProperties;
			private static List<IPropertyDescriptor> inheritedProperties;
			private static List<IPropertyDescriptor> propertyCollection;
			#region Fields
			/// <summary>
			/// Bound placeholder, or null when unbound; ReferedObjects, ReplaceReferences and
			/// CleanupReferences all key off this field.
			/// </summary>
			private ServiceStudio.Model.Interfaces.IClientPlaceholderWidget _placeholder;
			
			/// <summary>
			/// Fallback for an unresolved placeholder; SavePropertyAttributes writes it only while
			/// _placeholder is null, and merge fills it when a foreign placeholder has no live
			/// local match.
			/// </summary>
			private PreviousValue _previousPlaceholderValue;
			
			/// <summary>
			/// Shared empty sequence until InitializeCollectionDuringLoad or AddChild replaces it
			/// with a sequence owned by this object.
			/// </summary>
			private ISSSequence< NRWebWidgets.AbstractTopLevelWidget > _childWidgets = Collections.EmptySequence< NRWebWidgets.AbstractTopLevelWidget >();
			
			/// <summary>
			/// For the Widgets collection a kind is accepted only when it is a top-level widget
			/// kind and also allows this object as its parent; every other collection is left to
			/// the base class.
			/// </summary>
			public override bool AcceptsKindInCollection(CollectionIndex collectionIndex, AbstractObjectKind childKind) {
				if (collectionIndex == CollectionIndex.Widgets) {
					return childKind is NRWebWidgets.AbstractTopLevelWidgetKind && childKind.IsAllowedIn(this);
				}
				
				return base.AcceptsKindInCollection(collectionIndex, childKind);
			}
			
			/// <summary>
			/// skipUnloadedObjects is ignored for Widgets, which always returns the current
			/// sequence, including the shared empty one.
			/// </summary>
			protected override ISSCollection TryGetChildCollection(CollectionIndex collectionIndex, bool skipUnloadedObjects) {
				if (collectionIndex == CollectionIndex.Widgets) {
					return _childWidgets;
				}
				
				return base.TryGetChildCollection(collectionIndex, skipUnloadedObjects);
			}
			
			/// <summary>
			/// Precondition: without the feature flag the sequence must still be the read-only
			/// empty one; with it, system widgets may already be present. For example, capacity 5
			/// with 2 system widgets already held yields a new sequence sized 7, with those 2
			/// widgets first and loaded widgets added after them.
			/// </summary>
			internal override void InitializeCollectionDuringLoad(CollectionIndex collectionIndex, int capacity) {
				if (collectionIndex == CollectionIndex.Widgets) {
					if  (!ServiceStudio.Common.FeatureManagement.FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly) {
						_childWidgets.IsReadOnly.MustBeTrue();
					}
					else {
						(_childWidgets.IsReadOnly 
							|| collectionIndex.MayContainSystemObjects())
							.MustBeTrue();
					}
					
					if (_childWidgets.IsEmpty()) {
						_childWidgets = Collections.CreateSSSequence<NRWebWidgets.AbstractTopLevelWidget>(
							this, ChildWidgetsCollectionMetadata, capacity);
					}
					else {
						// The temporary collection should only contain widgets from system structure.
						// If this is not true we need to do a more complex merge between the two collections, to make sure we are not adding the same widget twice.
						_childWidgets.All(x => x.FromSystemStructure).MustBeTrue();
						// The old sequence is kept so its system widgets can be copied after the
						// field is replaced; AddAll puts them ahead of whatever the load adds.
						var tempCollection = _childWidgets;
						_childWidgets = Collections.CreateSSSequence<NRWebWidgets.AbstractTopLevelWidget>(
							this, ChildWidgetsCollectionMetadata, capacity + tempCollection.Count);
						_childWidgets.AddAll(tempCollection);
					}
					// Returning here keeps the base class from initializing a Widgets collection
					// it does not own.
					return;
				}
				
				base.InitializeCollectionDuringLoad(collectionIndex, capacity);
			}
			
			public override bool ChildCollectionIsEmpty(CollectionIndex collectionIndex) {
				if (collectionIndex == CollectionIndex.Widgets) {
					return ChildWidgets.IsEmpty();
				}
				
				return base.ChildCollectionIsEmpty(collectionIndex);
			}

			/// <summary>
			/// The collection is prepared and the child added inside
			/// DoModelChangeAffectingScopeCaches so scope caches see the change, and AndCheckResult
			/// asserts the add succeeded; the child-added and collection notifications fire only
			/// after that wrapper returns.
			/// </summary>
			void ServiceStudio.Model.Interfaces.IParent< NRWebWidgets.AbstractTopLevelWidget >.AddChild(NRWebWidgets.AbstractTopLevelWidget child, bool isLazyLoading) {
			    OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () => {
					ChildWidgets = ChildWidgets.Initialize(this, ChildWidgetsCollectionMetadata);
					ChildWidgets.Add(child).AndCheckResult();
			    });

				OnAfterChildAdded(child);
			    OnCollectionUpdate(ChildWidgetsCollectionMetadata, UpdateReason.ChildCreated);
			}
			
			/// <summary>
			/// The index is read before removal because OnAfterChildRemoved needs the old position
			/// to shift the grid layout; a child that is not present fails the AndCheckResult
			/// check.
			/// </summary>
			void ServiceStudio.Model.Interfaces.IParent< NRWebWidgets.AbstractTopLevelWidget >.RemoveChild(NRWebWidgets.AbstractTopLevelWidget child) {
				var indexInParent = ChildWidgets.IndexOf(child).AndCheckResult();

				OwnerESpace.DoModelChangeAffectingScopeCaches(false, () => {
				    ChildWidgets.RemoveAt(indexInParent);
				});

				// Unlike AddChild, the collection notification is raised before the per-child hook
				// here.
				OnCollectionUpdate(ChildWidgetsCollectionMetadata, UpdateReason.ChildDeleted);
				OnAfterChildRemoved(child, indexInParent);
			}
			
			/// <summary>
			/// A change inside a child is re-raised as an update of the Widgets collection, passing
			/// the original metadata and its owner through.
			/// </summary>
			void ServiceStudio.Model.Interfaces.IParent< NRWebWidgets.AbstractTopLevelWidget >.OnChildUpdate(NRWebWidgets.AbstractTopLevelWidget child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking) {
				OnCollectionUpdate(ChildWidgetsCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
				OnAfterChildUpdated(child);
			}
			
			/// <summary>
			/// Every child lives in the single Widgets collection, so the argument is not
			/// inspected.
			/// </summary>
			CollectionMetadata ServiceStudio.Model.Interfaces.IParent< NRWebWidgets.AbstractTopLevelWidget >.GetChildCollectionMetadata(NRWebWidgets.AbstractTopLevelWidget child) {
				return ChildWidgetsCollectionMetadata;
			}
			
			ISSCollection< NRWebWidgets.AbstractTopLevelWidget > ServiceStudio.Model.Interfaces.IParent< NRWebWidgets.AbstractTopLevelWidget >.GetChildCollection(NRWebWidgets.AbstractTopLevelWidget child) {
				return ChildWidgets;
			}
			
			/// <summary>
			/// Only top-level widget kinds map to Widgets; other kinds get whatever the base class
			/// reports.
			/// </summary>
			public override CollectionMetadata GetChildCollectionMetadataForKind(AbstractObjectKind kind) {
				if (kind is NRWebWidgets.AbstractTopLevelWidgetKind) {
					return ChildWidgetsCollectionMetadata;
				}
				
				return base.GetChildCollectionMetadataForKind(kind);
			}
			
			/// <summary>
			/// Static delegates read and write the private fields without a per-instance closure.
			/// </summary>
			private static readonly Func<NRWebWidgets.PlaceholderArgument, ServiceStudio.Model.Interfaces.IClientPlaceholderWidget> _placeholderGetter = obj => obj._placeholder;
			private static readonly Action<NRWebWidgets.PlaceholderArgument, ServiceStudio.Model.Interfaces.IClientPlaceholderWidget> _placeholderSetter = (obj, val) => obj._placeholder = val;
			private static readonly Func<NRWebWidgets.PlaceholderArgument, PreviousValue> _previousPlaceholderValueGetter = obj => obj._previousPlaceholderValue;
			private static readonly Action<NRWebWidgets.PlaceholderArgument, PreviousValue> _previousPlaceholderValueSetter = (obj, val) => obj._previousPlaceholderValue = val;
			/// <summary>
			/// Metadata for the placeholder reference; SavePropertyAttributes passes it to
			/// SaveReference together with the previous-value metadata.
			/// </summary>
			static readonly PropertyMetadata PlaceholderPropertyMetadata = new PropertyMetadata(
				"Placeholder",
				"Placeholder",
				false,
				string.Empty,
				true,
				false, false, false, false, false, false, false, false, false, false, false, false, false,
				null);
			
			static readonly PropertyMetadata PreviousPlaceholderValuePropertyMetadata = new PropertyMetadata(
				"PreviousPlaceholderValue",
				"",
				false,
				string.Empty,
				true,
				false, false, false, true, false, true, false, false, false, false, false, false, true,
				null);
			
			private static readonly Func<NRWebWidgets.PlaceholderArgument, ISSSequence< NRWebWidgets.AbstractTopLevelWidget >> _childWidgetsGetter = obj => obj._childWidgets;
			private static readonly Action<NRWebWidgets.PlaceholderArgument, ISSSequence< NRWebWidgets.AbstractTopLevelWidget >> _childWidgetsSetter = (obj, val) => obj._childWidgets = val;
			/// <summary>
			/// Metadata that ties CollectionIndex.Widgets to AbstractTopLevelWidgetKind; it is used
			/// by every child lookup, notification and serializer call in this class.
			/// </summary>
			internal static readonly CollectionMetadata ChildWidgetsCollectionMetadata = new CollectionMetadata(
				CollectionIndex.Widgets,
				"Widgets",
				false, false, true, false, false, true, false,
				null,
				"All",
				false,
				typeof(NRWebWidgets.AbstractTopLevelWidgetKind),
				false, false, false, false, false, false, false, false, false, false);
			#endregion
			
			#region Constructors
			/// <summary>
			/// The explicit cast throws InvalidCastException if the block instance does not
			/// implement IParent of PlaceholderArgument.
			/// </summary>
			public PlaceholderArgument(NRWebWidgets.WebBlockInstance parent)
				: this((IParent<NRWebWidgets.PlaceholderArgument>)parent) {
			}
			/// <summary>
			/// OnAfterInit runs under this object's write lock, and the finally block releases the
			/// lock even if initialization throws.
			/// </summary>
			public PlaceholderArgument(IParent<PlaceholderArgument> parent) : base(parent.AsAbstractObject)
			{
			    _childWidgets = Collections.EmptySequence<NRWebWidgets.AbstractTopLevelWidget>();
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
			/// Key-only construction leaves the placeholder and previous value at their defaults
			/// and the children empty.
			/// </summary>
			private PlaceholderArgument(BridaNia.ObjectKeys.ObjectKey key) : base(key) {
			    _childWidgets = Collections.EmptySequence<NRWebWidgets.AbstractTopLevelWidget>();
			}
			
			/// <summary>
			/// Fields are read in the same order Serialize writes them: placeholder, previous
			/// value, children. A null child sequence is replaced by the empty one so later code
			/// can rely on a non-null field.
			/// </summary>
			public PlaceholderArgument(IUndoDeserializer reader) : base(reader) {
				_childWidgets = Collections.EmptySequence<NRWebWidgets.AbstractTopLevelWidget>();
				reader.Read(out _placeholder);
				reader.Read(out _previousPlaceholderValue);
				reader.Read(out _childWidgets);
				if (_childWidgets == null) {
					_childWidgets = Collections.EmptySequence<NRWebWidgets.AbstractTopLevelWidget>();
				}
				
			}
			#endregion
			
			#region Serialization
			/// <summary>
			/// Each field is written only when the writer asks for its metadata; the order matches
			/// the undo deserializing constructor.
			/// </summary>
			public override void Serialize(IBinarySerializer writer) {
				base.Serialize(writer);
				if (writer.ShouldSerialize(PlaceholderPropertyMetadata)) {
					writer.Write(_placeholder);
				}
				if (writer.ShouldSerialize(PreviousPlaceholderValuePropertyMetadata)) {
					writer.Write(_previousPlaceholderValue);
				}
				if (writer.ShouldSerialize(ChildWidgetsCollectionMetadata)) {
					writer.Write(ChildWidgets);
				}
				
			}
			
			public override void LoadPropertyAttributes(ServiceStudio.Serialization.IObjectAttributeReader loader) {
				base.LoadPropertyAttributes(loader);
				// The loader resolves the reference with this object as the referrer, so the link
				// is registered against this argument.
				_placeholder = loader.LoadReference<ServiceStudio.Model.Interfaces.IClientPlaceholderWidget>(this, PlaceholderPropertyMetadata);
				_previousPlaceholderValue = loader.GetPreviousValue(PreviousPlaceholderValuePropertyMetadata);
			}
			
			public override void SavePropertyAttributes(ServiceStudio.Serialization.IXmlSerializer saver) {
				base.SavePropertyAttributes(saver);
				if (saver.ShouldSave(this, PlaceholderPropertyMetadata)) {
					// A null placeholder is passed as a null AbstractObject rather than
					// dereferenced.
					saver.SaveReference(this, PlaceholderPropertyMetadata, PreviousPlaceholderValuePropertyMetadata, _placeholder == null ? (AbstractObject)null : _placeholder.AsAbstractObject);
				}
				
				// The previous value is written only while no live placeholder is bound, so the
				// saved attributes hold either the reference or its fallback.
				if (saver.ShouldSave(this, PreviousPlaceholderValuePropertyMetadata)
				 && _previousPlaceholderValue != null && _placeholder == null) {
					saver.AddAttribute(PreviousPlaceholderValuePropertyMetadata, _previousPlaceholderValue);
				}
				
			}
			
			/// <summary>
			/// Children are loaded through the generic loader, which reaches this object's
			/// InitializeCollectionDuringLoad for CollectionIndex.Widgets.
			/// </summary>
			protected override void InnerLoadChildren(ServiceStudio.Serialization.IXmlDeserializer loader) {
				base.InnerLoadChildren(loader);
				if (loader.ShouldLoad(ChildWidgetsCollectionMetadata)) {
					loader.LoadChildren(this, CollectionIndex.Widgets);
				}
			}
			
			public override void SaveChildren(ServiceStudio.Serialization.IXmlSerializer saver) {
				base.SaveChildren(saver);
				if (saver.ShouldSave(this, ChildWidgetsCollectionMetadata)) {
					// The current child count is passed along with the sequence.
					saver.SaveChildren<NRWebWidgets.AbstractTopLevelWidget>(this, ChildWidgetsCollectionMetadata, ChildWidgets, ChildWidgets.Count);
				}
			}
			#endregion
			
			/// <summary>
			/// Acts only when the replaced object is the current placeholder. A newObject that is
			/// not a client placeholder becomes null through the as cast, so SetPlaceholder then
			/// clears the binding.
			/// </summary>
			public override void ReplaceReferences(AbstractObject previousObject, AbstractObject newObject) {
				base.ReplaceReferences(previousObject, newObject);
				if (_placeholder != null && previousObject == _placeholder.AsAbstractObject) {
					var newRef = newObject as ServiceStudio.Model.Interfaces.IClientPlaceholderWidget;
					SetPlaceholder(newRef, SetReason.ReferenceReplaced);
				}
				
			}
			
			public override void CleanupReferences(AbstractObject previousObject) {
				base.CleanupReferences(previousObject);
				// Requires change tracking to be off, because the field is cleared directly
				// without SetPlaceholder or any update notification.
				OwnerESpace.TrackChanges.MustBeFalse();
				if (_placeholder != null && previousObject == _placeholder.AsAbstractObject) {
					_placeholder = null;
				}
				
			}
			
			/// <summary>
			/// Yields the base referees first, then the placeholder if one is bound.
			/// </summary>
			public override IEnumerable<AbstractObject> ReferedObjects {
				get { 
					foreach (var referee in base.ReferedObjects) {
						yield return referee;
					}
					if (_placeholder != null) {
						yield return _placeholder.AsAbstractObject;
					}
				}
			}
			#region Rebind
			/// <summary>
			/// Returns true for any renamed object.
			/// </summary>
			bool ServiceStudio.Model.Interfaces.IObjectWithPropertiesReferedByName.Rebind(IReferedByName renamedObj) {
			
				var success = true;
				var _dummy_1 = renamedObj.AsAbstractObject.GetNameUsedInReference(this);
				var _dummy_2 = renamedObj.AsAbstractObject.Name;
				return success;
			}
			
			/// <summary>
			/// An empty sequence: no unbound names are reported.
			/// </summary>
			IEnumerable<string> ServiceStudio.Model.Interfaces.IObjectWithPropertiesReferedByName.UnboundReferencesNames {
				get {
					yield break;
				}
			}
			#endregion Rebind
			
			#region Accept
			/// <summary>
			/// Dispatches as IPlaceholderArgument so that visitors pick the overload for that
			/// interface.
			/// </summary>
			[System.Diagnostics.DebuggerNonUserCode]
			public sealed override void Accept(WidgetVisitor visitor) {
				visitor.Visit((ServiceStudio.Model.Interfaces.NRWebWidgetInterfaces.IPlaceholderArgument)this);
			}
			
			protected override VisitorResult CallOnEnterOfVisitor(RecursiveWidgetVisitor visitor) {
				return visitor.OnEnter((ServiceStudio.Model.Interfaces.NRWebWidgetInterfaces.IPlaceholderArgument)this);
			}
			
			protected override void CallOnExitOfVisitor(RecursiveWidgetVisitor visitor) {
				visitor.OnExit((ServiceStudio.Model.Interfaces.NRWebWidgetInterfaces.IPlaceholderArgument)this);
			}
			#endregion
			
			#region PreviewTag
			[System.Diagnostics.DebuggerNonUserCode]
			public string HtmlTag {
				[System.Diagnostics.DebuggerNonUserCode]
				get { 
					// Preview renders this argument as a div element.
					return "div";
				}
			}
			/// <summary>
			/// Contributes no CSS properties of its own.
			/// </summary>
			public void GetCssPropertiesFromWidgetProperties(ServiceStudio.Model.HtmlModel.CssPropertyDictionary dictionary) {
			}
			#endregion
			
			#region Grid layout
			internal override void OnAfterChildMoved(AbstractObject child, int oldIndexInParent, int newIndexInParent) {
				base.OnAfterChildMoved(child, oldIndexInParent, newIndexInParent);
			
				// Only plain widgets shift the grid layout; widgets that are grid children are
				// excluded.
				if (child is ServiceStudio.Model.Interfaces.IWidget && !(child is ServiceStudio.Model.Interfaces.IGridChildWidget)) {
					this.GridLayout.OnAfterChildWidgetMoved(oldIndexInParent, newIndexInParent);
				}
			}
			
			protected override void OnAfterChildRemoved(AbstractObject child, int oldIndexInParent) {
				base.OnAfterChildRemoved(child, oldIndexInParent);
			
				if (child is ServiceStudio.Model.Interfaces.IWidget && !(child is ServiceStudio.Model.Interfaces.IGridChildWidget)) {
					this.GridLayout.OnAfterChildWidgetRemoved(oldIndexInParent);
				}
			}
			
			/// <summary>
			/// Contributes no inherited CSS properties either.
			/// </summary>
			public void GetInheritedCssPropertiesFromWidgetProperties(ServiceStudio.Model.HtmlModel.CssPropertyDictionary dictionary) {
			}
			#endregion
			
			protected override void InnerOnAfterCollectionUpdate(CollectionMetadata collection, UpdateReason reason) {
				base.InnerOnAfterCollectionUpdate(collection, reason);
				// Only updates to the Widgets collection trigger the widget-collection refresh.
				if (collection == ChildWidgetsCollectionMetadata) {
					this.OnWidgetCollectionUpdated(reason);
				}
			}
			
			/// <summary>
			/// After a merge, update events fire only for the properties the merge actually set.
			/// </summary>
			protected override void CallEventsForMergedProperties(Func<PropertyMetadata, bool> wasSet) {
				base.CallEventsForMergedProperties(wasSet);
				if (wasSet(PlaceholderPropertyMetadata)) {
					OnPropertyUpdate(PlaceholderPropertyMetadata);
				}
				if (wasSet(PreviousPlaceholderValuePropertyMetadata)) {
					OnPropertyUpdate(PreviousPlaceholderValuePropertyMetadata);
				}
			}
			#region Merge
			
			/// <summary>
			/// The previous value is merged first, then the placeholder, so the fallback built
			/// below overrides the merged value. For example, if the foreign side points at
			/// placeholder P and P maps to no local object or to a zombie, PreviousPlaceholderValue
			/// becomes a PreviousValue built from P and Placeholder is set to null.
			/// </summary>
			internal override void MergeRegularProperties(System.Collections.Generic.HashSet<PropertyMetadata> skippedProperties) {
				base.MergeRegularProperties(skippedProperties);
				var mergingRef = (NRWebWidgets.PlaceholderArgument)Match.ForeignObject;
				if (Match.SkipProperty(PreviousPlaceholderValuePropertyMetadata)) {
					skippedProperties.Add(PreviousPlaceholderValuePropertyMetadata);
				}
				else {
					SetPreviousPlaceholderValue(mergingRef.PreviousPlaceholderValue, SetReason.Merge);
				}
				if (Match.SkipProperty(PlaceholderPropertyMetadata)) {
					skippedProperties.Add(PlaceholderPropertyMetadata);
				}
				else {
					var mergingPlaceholder = mergingRef.Placeholder;
					// The foreign placeholder is translated to its local counterpart through
					// MatchTree before it is bound.
					var placeholderRef =  mergingPlaceholder == null ? null : (ServiceStudio.Model.Interfaces.IClientPlaceholderWidget)MatchTree.ForeignToLocal(mergingPlaceholder.AsAbstractObject);
					// A deleted local match is treated the same as no match.
					if (placeholderRef != null && placeholderRef.AsAbstractObject.IsZombie) {
						placeholderRef = null;
					}
					
					if (placeholderRef == null && mergingPlaceholder != null) {
						var mergingRefIdentifierForBinding = mergingPlaceholder;
						PreviousPlaceholderValue = new PreviousValue(this, mergingRefIdentifierForBinding               );
					}
					SetPlaceholder(placeholderRef, SetReason.Merge);
				}
			}
			#endregion
			
			#region Scopes
			
			/// <summary>
			/// Scope entries and the top-level scope cache use the nested PlaceholderArgument scope
			/// types.
			/// </summary>
			public sealed override ServiceStudio.Scope.ScopeEntry AsScopeEntry(ServiceStudio.Scope.ScopeEntry parent, AbstractObject context) {
				return new ServiceStudio.Model.NRWebWidgets.PlaceholderArgument.PlaceholderArgumentScopeEntry(parent, context, this);
			}
			
			protected override ScopeCache CreateTopLevelScopeEntriesCache() {
				return new ServiceStudio.Model.NRWebWidgets.PlaceholderArgument.PlaceholderArgumentScopeCache(this);
			}
			#endregion
			#region AbstractObject
			
			protected override void InnerRefreshState(RefreshReason reason, Func<PropertyMetadata, bool> wasSet, Func<string, IImportAdditionalData> additionalDataGetter) {
				base.InnerRefreshState(reason, wasSet, additionalDataGetter);
				// A new placeholder binding invalidates the preview of this object and of
				// everything that refers to it.
				if (wasSet(PlaceholderPropertyMetadata)) {
					IncreasePreviewGeneration(ContentObjectChangeType.Self);
					IncreaseReferersPreviewGeneration();
				}
				// After import or merge the placeholder is coerced while its previous value is
				// kept, using the descriptor's own coercion.
				if (reason == RefreshReason.ImportedObject || reason == RefreshReason.MergedObject) {
					PlaceholderPropertyDescriptor.CoerceValueAndKeepPrevious(this);
				}
			}
			
			/// <summary>
			/// Built once for the type: the placeholder descriptor plus a wrapper exposing the
			/// Widgets collection as ChildWidgets.
			/// </summary>
			protected override List<ServiceStudio.Model.PropertyDescriptors.IPropertyDescriptor> SpecificPropertyCollection {
				get {
					if(specificProperties == null) {
						specificProperties = new List<ServiceStudio.Model.PropertyDescriptors.IPropertyDescriptor>() {PlaceholderPropertyDescriptor, new ChildrenWrapperPropertyDescriptor(CollectionIndex.Widgets, "ChildWidgets")};
					}
					return specificProperties;
				}
			}
			
			/// <summary>
			/// Built under a lock on the type: the inherited list, which is created empty here,
			/// then the specific list, then reordered by CustomizePropertiesOrder. The result is
			/// cached for all instances.
			/// </summary>
			protected override List<ServiceStudio.Model.PropertyDescriptors.IPropertyDescriptor> PropertyCollection {
				get {
					lock(typeof(PlaceholderArgument)) {
						if(inheritedProperties ==  null) {
							inheritedProperties = new List<ServiceStudio.Model.PropertyDescriptors.IPropertyDescriptor>();
						}
						if(propertyCollection == null) {
							propertyCollection = new List<ServiceStudio.Model.PropertyDescriptors.IPropertyDescriptor>();
							propertyCollection.AddRange(inheritedProperties);
							propertyCollection.AddRange(SpecificPropertyCollection);
							CustomizePropertiesOrder(propertyCollection);
						}
						return propertyCollection;
					}
				}
			}
			#endregion
			/// <summary>
			/// Getter and setter go through the Placeholder and PreviousPlaceholderValue
			/// properties, not the raw fields.
			/// </summary>
			public static readonly ReferedByNamePropertyDescriptor<NRWebWidgets.PlaceholderArgument, IClientPlaceholderWidget> PlaceholderPropertyDescriptor = new ReferedByNamePropertyDescriptor<NRWebWidgets.PlaceholderArgument, IClientPlaceholderWidget>(
				new PropertyDescriptorInfo(
					PropertyType.PlatformReferenceUserType,
					"Placeholder",
					"Placeholder",
					null,
					null,
					false, false, false, true, true, false, false,
					(Func<ServiceStudio.Model.Interfaces.IObject, object>) delegate(ServiceStudio.Model.Interfaces.IObject obj) {
							return null;
						},
					null),
				o => PlaceholderPropertyMetadata,
				((Func<NRWebWidgets.PlaceholderArgument, ServiceStudio.Model.Interfaces.IClientPlaceholderWidget>) delegate(NRWebWidgets.PlaceholderArgument obj) {
					return obj.Placeholder;
				}),
				((Action<NRWebWidgets.PlaceholderArgument, ServiceStudio.Model.Interfaces.IClientPlaceholderWidget>) delegate(NRWebWidgets.PlaceholderArgument obj, ServiceStudio.Model.Interfaces.IClientPlaceholderWidget val) {
					obj.Placeholder = val;
				}),
				previousValueGetter: ((Func<NRWebWidgets.PlaceholderArgument, PreviousValue>) delegate(NRWebWidgets.PlaceholderArgument obj) {
					return obj.PreviousPlaceholderValue;
				}),
				previousValueSetter: ((Action<NRWebWidgets.PlaceholderArgument, PreviousValue>) delegate(NRWebWidgets.PlaceholderArgument obj, PreviousValue val) {
					obj.PreviousPlaceholderValue = val;
				}));
			
			/// <summary>
			/// The previous-value descriptor has no setter of its own and is linked to
			/// PlaceholderPropertyDescriptor as the reference it stands in for.
			/// </summary>
			public static readonly PropertyDescriptor PreviousPlaceholderValuePropertyDescriptor = new PreviousValuePropertyDescriptor<NRWebWidgets.PlaceholderArgument>(
				new PropertyDescriptorInfo(
					PropertyType.PreviousReference,
					"PreviousPlaceholderValue",
					"PreviousPlaceholderValue",
					null,
					null,
					true, false, false, false, false, false, false,
					(Func<ServiceStudio.Model.Interfaces.IObject, object>) delegate(ServiceStudio.Model.Interfaces.IObject obj) {
							return null;
						},
					null),
				o => PreviousPlaceholderValuePropertyMetadata,
				((Func<NRWebWidgets.PlaceholderArgument, PreviousValue>) delegate(NRWebWidgets.PlaceholderArgument obj) {
					return obj.PreviousPlaceholderValue;
				}),
				PlaceholderPropertyDescriptor);

			#region IPlaceholderArgumentWidget
			
			/// <summary>
			/// The explicit cast throws InvalidCastException if the bound placeholder is not an
			/// IPlaceholderWidget; a null placeholder returns null.
			/// </summary>
			public ServiceStudio.Model.Interfaces.IPlaceholderWidget GetPlaceholderParameter() {
				return (ServiceStudio.Model.Interfaces.IPlaceholderWidget)this.Placeholder;
			}
			
			public PreviousValue GetPreviousParameterValue() {
				return PreviousParameterValue;
			}
			#endregion IPlaceholderArgumentWidget
			
			#region IClientPlaceholderArgumentWidget
			/// <summary>
			/// The setter adds content only on the first binding: no previous value, no current
			/// placeholder, and a non-null value. In that case each child widget of the placeholder
			/// is added as content before Placeholder is assigned. Rebinding or clearing only
			/// assigns the property.
			/// </summary>
			IClientPlaceholderWidget ServiceStudio.Model.Interfaces.IArgument<ServiceStudio.Model.Interfaces.IClientPlaceholderWidget>.Parameter {
				get {
					return this.Placeholder;
				}
				set {
					if (PreviousPlaceholderValue == null && Placeholder == null && value != null) {
						((ServiceStudio.Model.Interfaces.IWidget)value).AsAbstractWidget.GetChildWidgets().Apply(widget => this.AddContent(widget));
					}
					this.Placeholder = value;
				}
			}
			
			IWebBlockInstanceWidget ServiceStudio.Model.Interfaces.IPlaceholderArgumentWidget.Parent { get { return Parent; } }
			/// <summary>
			/// Contributes no CSS classes to the preview element.
			/// </summary>
			string[] IHtmlElement.CssClasses { get { return EmptyArray<string>.Instance; } }
			
			/// <summary>
			/// Alias of PreviousPlaceholderValue, exposed under the argument interface's name.
			/// </summary>
			public PreviousValue PreviousParameterValue {
			get {
					return PreviousPlaceholderValue;
				}
				set {
				PreviousPlaceholderValue = value;
				}
			}
			
			/// <summary>
			/// No value descriptor exists, because the value of this argument is its child content.
			/// </summary>
			public PropertyDescriptor ValuePropertyDescriptor {
				get {
					return null;
				}
			}
			
			public void InvalidateValueVerifyCache() {  }
			
			/// <summary>
			/// True when the argument holds no child widgets.
			/// </summary>
			public bool ValueIsEmpty { get { return ((AbstractWidget)this).GetChildWidgets().IsEmpty(); } }
			
			public ServiceStudio.Verify.VerifyMessageId MessageIdIfUnused => VerifyMessageId.UnusedPlaceholderArgument;
			#endregion IClientPlaceholderArgumentWidget
			
			#region IRefreshableObject
			/// <summary>
			/// Passes ArgumentUtils whether each of the placeholder and previous-value properties
			/// was set.
			/// </summary>
			internal override void RefreshState(RefreshReason reason, Func<PropertyMetadata, bool> wasSet, Func<string, ServiceStudio.Import.IImportAdditionalData> additionalDataGetter) {
				base.RefreshState(reason, wasSet, additionalDataGetter);
				ArgumentUtils.ArgumentRefreshState(this, reason, wasSet.Invoke(PlaceholderPropertyMetadata), wasSet.Invoke(PreviousPlaceholderValuePropertyMetadata));
			}
			#endregion
			#region IObject
			
			protected override void OnStartingToDelete() {
				base.OnStartingToDelete();
				// Shared argument cleanup runs after the base class's starting-to-delete step.
				ArgumentUtils.OnArgumentStartingToDelete(this);
			}
			#endregion IObject
			
			#region IVerifiable
			internal override void InnerVerify(Action<VerifyMessage> addMessage) {
				// Base verification is skipped when VerifyUnusedArgument returns true, so an
				// unused argument reports only the unused-argument check.
				if (!this.VerifyUnusedArgument(addMessage)) {
					base.InnerVerify(addMessage);
				}
			}
			#endregion IVerifiable
		}
		#endregion PlaceholderArgument.
	}
}
