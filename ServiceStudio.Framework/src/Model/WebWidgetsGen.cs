/*
 * Models a cell widget in the web widget tree. It owns two ordered child collections: top-level
 * widgets and extended properties. Alongside them it keeps the height, vertical alignment and
 * style values held in the _height, _verticalAlignment and _style fields. Child collections are
 * replaced through private setters that first record an undo field change using the static getter
 * and setter delegates, and the IParent implementations mutate them inside the eSpace's
 * scope-cache change block before raising collection update notifications. Loading sizes each
 * collection in InitializeCollectionDuringLoad and fills it through the loader, saving writes
 * attributes before children, and the undo constructor reads values back in the order Serialize
 * writes them.
 */
using ServiceStudio.Merge;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using System;
using System.Diagnostics;
using System.Linq;
using ServiceStudio.Common;
using ServiceStudio.Common.FeatureManagement;
using BridaNia.MetaModel;
using BridaNia.MetaModel.Enumerations;
using BridaNia.MetaModel.ModelFeatures;
using BridaNia.Model.Implementation;
using BridaNia.Model.Implementation.Enumerations;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using ServiceStudio.WeakReferences;
using ServiceStudio.Import;
using ServiceStudio.Commands;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.Model;
using ServiceStudio.Model.HtmlModel;

namespace ServiceStudio.Model {
    #region Model Classes
    public static partial class WebWidgets {
		#region AbstractReferenceCell
		public abstract partial class AbstractReferenceCell : AbstractReferenceServerWebWidget, WebWidgetInterfaces.IAbstractCell, ILegacyWidgetWithFormatting, IObjectWithExtendedProperties, IObjectWithSizeProperties, ITopLevelWebWidgetParent, IParent<ReferenceExtendedProperty>, IParent<WebWidgets.AbstractReferenceTopLevelWidget>
		{
			/// <summary>
			/// Starts as an empty sequence; the load code asserts it is read-only in that state,
			/// and adding a child or loading replaces it with a sequence bound to this cell and its
			/// collection metadata.
			/// </summary>
			private ISSSequence<AbstractReferenceTopLevelWidget> _childWidgets = Collections.EmptySequence<AbstractReferenceTopLevelWidget>();
			private ISSSequence<ReferenceExtendedProperty> _extendedProperties = Collections.EmptySequence<ReferenceExtendedProperty>();
			#region Properties
			public ISSSequence<WebWidgets.AbstractReferenceTopLevelWidget> ChildWidgets
			{
				get
				{
					return _childWidgets;
				}
				
				// Records an undo entry only when a different sequence instance is assigned, so
				// the undo step can restore the previous instance through the static getter and
				// setter delegates; assigning the same instance records nothing.
				private set
				{
					if(_childWidgets != value)
					{
						Undo.Operations.CreateChangeField(this, _childWidgetsGetter, _childWidgetsSetter);
						_childWidgets = value;
					}
				}
			}
			#endregion

			/// <summary>
			/// Exposes the child widgets to the plugin API as IWidget by casting each element
			/// lazily while the result is enumerated, so no copy of the collection is made.
			/// </summary>
			System.Collections.Generic.IEnumerable<ServiceStudio.PluginAPI.Model.UI.IWidget> ServiceStudio.PluginAPI.Model.UI.IObjectWithWidgets.Widgets {
				get { return System.Linq.Enumerable.Cast<ServiceStudio.PluginAPI.Model.UI.IWidget>(ChildWidgets); }
			}
			
			#region Properties
			public ISSSequence<ReferenceExtendedProperty> ExtendedProperties
			{
				get
				{
					return _extendedProperties;
				}
				
				private set
				{
					if(_extendedProperties != value)
					{
						Undo.Operations.CreateChangeField(this, _extendedPropertiesGetter, _extendedPropertiesSetter);
						_extendedProperties = value;
					}
				}
			}
			#endregion
			#region Merge
			/// <summary>
			/// After the base merge, each collection is reordered to follow the matched foreign
			/// object's order unless the match skips that collection; ChildMoved is raised only
			/// when MergeOrderWith reports that the order actually changed.
			/// </summary>
			internal override void MergeSequencesOrder()
			{
				base.MergeSequencesOrder();
				// The matched foreign object is cast to this type, so a match against a different
				// type fails here with an invalid cast.
				var foreignObject = (WebWidgets.AbstractReferenceCell) Match.ForeignObject;
				if (!Match.SkipProperty(CollectionIndex.ChildWidgets) && ChildWidgets != null && ChildWidgets.MergeOrderWith(foreignObject.ChildWidgets)) {
					OnCollectionUpdate(ChildWidgetsCollectionMetadata, UpdateReason.ChildMoved);
				}
				if (!Match.SkipProperty(CollectionIndex.ExtendedProperties) && ExtendedProperties != null && ExtendedProperties.MergeOrderWith(foreignObject.ExtendedProperties)) {
					OnCollectionUpdate(ExtendedPropertiesCollectionMetadata, UpdateReason.ChildMoved);
				}
			}
			#endregion
			#region Child Collection Management
			/// <summary>
			/// Extended properties accept only the single ReferenceExtendedProperty kind instance,
			/// child widgets accept any kind deriving from AbstractReferenceTopLevelWidgetKind, and
			/// both also require the kind's own IsAllowedIn check to pass for this cell.
			/// </summary>
			public override bool AcceptsKindInCollection(CollectionIndex collectionIndex, AbstractObjectKind childKind)
			{
				switch(collectionIndex) {
				case CollectionIndex.ExtendedProperties:
					return childKind == (AbstractObjectKind)AbstractExtendedPropertyKind<ReferenceExtendedProperty.Kind>.Instance && childKind.IsAllowedIn(this);
				case CollectionIndex.ChildWidgets:
					return childKind is AbstractReferenceTopLevelWidgetKind && childKind.IsAllowedIn(this);
				default:
					return base.AcceptsKindInCollection(collectionIndex, childKind);
				}
			}
			
			
			///<summary>
			/// Tries to gets the child collection
			///</summary>
			///<returns>This method returns null when the child collection doesn't exist</returns>
			protected override ISSCollection TryGetChildCollection(CollectionIndex collectionIndex, bool skipUnloadedObjects)
			{
				// Returns the backing fields rather than the properties, so a collection that was
				// never populated comes back as the empty sequence, not null; skipUnloadedObjects
				// is only passed on to the base for other indexes.
				switch(collectionIndex) {
				case CollectionIndex.ExtendedProperties:
					return _extendedProperties;
				case CollectionIndex.ChildWidgets:
					return _childWidgets;
				default:
					return base.TryGetChildCollection(collectionIndex, skipUnloadedObjects);
				}
			}
			
			/// <summary>
			/// Prepares a collection with room for the number of children about to be loaded for
			/// that index; other indexes go to the base implementation.
			/// </summary>
			internal override void InitializeCollectionDuringLoad(CollectionIndex collectionIndex, int capacity)
			{
				//Adds all the collections present in the model
				switch (collectionIndex) 
				{
					case CollectionIndex.ExtendedProperties:
						/*ensures that the collection is empty, will throw an exception if there is more than one collection of the same index*/
						if (FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly) {
							DebugExtensions.MustBeTrue(_extendedProperties.IsReadOnly || collectionIndex.MayContainSystemObjects());
						} else {
							DebugExtensions.MustBeTrue(_extendedProperties.IsReadOnly);
						}
						// An empty collection is simply replaced by a new sequence of the given
						// capacity. A non-empty one may hold only system-structure objects, which
						// are kept first: with 2 system items and capacity 5 the new sequence is
						// sized 7, the 2 items are copied in, and loaded children follow them.
						if (this._extendedProperties.IsEmpty()) {
							this._extendedProperties = Collections.CreateSSSequence<ReferenceExtendedProperty>(this, ExtendedPropertiesCollectionMetadata, capacity);
						} else {
							DebugExtensions.MustBeTrue(this._extendedProperties.All(x => x.FromSystemStructure));
							var collection = this._extendedProperties;
							this._extendedProperties = Collections.CreateSSSequence<ReferenceExtendedProperty>(this, ExtendedPropertiesCollectionMetadata, capacity + collection.Count);
							this._extendedProperties.AddAll(collection);
						}
						break;
					case CollectionIndex.ChildWidgets:
						/*ensures that the collection is empty, will throw an exception if there is more than one collection of the same index*/
						if (FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly) {
							// Same pre-load check as for extended properties, applied to the child
							// widget collection.
							DebugExtensions.MustBeTrue(_childWidgets.IsReadOnly || collectionIndex.MayContainSystemObjects());
						} else {
							DebugExtensions.MustBeTrue(_childWidgets.IsReadOnly);
						}
						// Same replace-or-preserve logic as above: system-structure widgets
						// already present are copied to the front of a new sequence sized for them
						// plus the incoming children.
						if (this._childWidgets.IsEmpty()) {
							this._childWidgets = Collections.CreateSSSequence<WebWidgets.AbstractReferenceTopLevelWidget>(this, ChildWidgetsCollectionMetadata, capacity);
						} else {
							DebugExtensions.MustBeTrue(this._childWidgets.All(x => x.FromSystemStructure));
							var collection = this._childWidgets;
							this._childWidgets = Collections.CreateSSSequence<WebWidgets.AbstractReferenceTopLevelWidget>(this, ChildWidgetsCollectionMetadata, capacity + collection.Count);
							this._childWidgets.AddAll(collection);
						}
						break;
					default:
						base.InitializeCollectionDuringLoad(collectionIndex, capacity);
						break;
				}
			}

			/// <summary>
			/// Reads through the properties, which never hold null after construction, so an
			/// unpopulated collection reports empty.
			/// </summary>
			public override bool ChildCollectionIsEmpty(CollectionIndex collectionIndex)
			{
				switch (collectionIndex)
				{
					case CollectionIndex.ChildWidgets:
						return this.ChildWidgets.IsEmpty();
					case CollectionIndex.ExtendedProperties:
						return this.ExtendedProperties.IsEmpty();
					default:
						return base.ChildCollectionIsEmpty(collectionIndex);
				}
			}
			
			
			#region IParent Members
			
			#region IParent<WebWidgets.AbstractReferenceTopLevelWidget>
			/// <summary>
			/// The collection is initialized and the child added inside the scope-cache change
			/// block, so cached scopes see a consistent update. Assigning through ChildWidgets
			/// records undo only when Initialize returns a new instance, and the add result is
			/// checked. Notifications run after the block, with the after-add hook first and then
			/// the ChildCreated collection update.
			/// </summary>
			void IParent<WebWidgets.AbstractReferenceTopLevelWidget>.AddChild(WebWidgets.AbstractReferenceTopLevelWidget child, bool isLazyLoading)
			{
				this.OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () => {
					ChildWidgets = ChildWidgets.Initialize(this, ChildWidgetsCollectionMetadata);
					ChildWidgets.Add(child).AndCheckResult();
				});
				OnAfterChildAdded(child);
				OnCollectionUpdate(ChildWidgetsCollectionMetadata, UpdateReason.ChildCreated);
			}
			/// <summary>
			/// The child's index is looked up and checked before removal because
			/// OnAfterChildRemoved needs the position it occupied; the ChildDeleted update is
			/// raised before that hook, the reverse of the order used when adding.
			/// </summary>
			void IParent<WebWidgets.AbstractReferenceTopLevelWidget>.RemoveChild(WebWidgets.AbstractReferenceTopLevelWidget child)
			{
				int indexInParent = ChildWidgets.IndexOf(child).AndCheckResult();
				this.OwnerESpace.DoModelChangeAffectingScopeCaches(false, () => ChildWidgets.RemoveAt(indexInParent));
				OnCollectionUpdate(ChildWidgetsCollectionMetadata, UpdateReason.ChildDeleted);
				OnAfterChildRemoved(child, indexInParent);
			}

			/// <summary>
			/// Re-raises a child's change as a ChildUpdated update on this collection, passing
			/// along the original metadata, owner and change-tracking flag so listeners can
			/// identify where the change began.
			/// </summary>
			void IParent<WebWidgets.AbstractReferenceTopLevelWidget>.OnChildUpdate(WebWidgets.AbstractReferenceTopLevelWidget child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking)
			{
				OnCollectionUpdate(ChildWidgetsCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
				OnAfterChildUpdated(child);
			}
			
			CollectionMetadata IParent<WebWidgets.AbstractReferenceTopLevelWidget>.GetChildCollectionMetadata(WebWidgets.AbstractReferenceTopLevelWidget child)
			{
				return ChildWidgetsCollectionMetadata;
			}
			
			ISSCollection<WebWidgets.AbstractReferenceTopLevelWidget> IParent<WebWidgets.AbstractReferenceTopLevelWidget>.GetChildCollection(WebWidgets.AbstractReferenceTopLevelWidget child)
			{
				return ChildWidgets;
			}
			#endregion

			#region IParent<ReferenceExtendedProperty>
			/// <summary>
			/// Mirrors the child widget AddChild for extended properties: initialize and add inside
			/// the scope-cache block, then the after-add hook, then ChildCreated.
			/// </summary>
			void IParent<ReferenceExtendedProperty>.AddChild(ReferenceExtendedProperty child, bool isLazyLoading)
			{
				this.OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () => {
					this.ExtendedProperties = this.ExtendedProperties.Initialize(this, ExtendedPropertiesCollectionMetadata);
					this.ExtendedProperties.Add(child).AndCheckResult();
				});
				OnAfterChildAdded(child);
				OnCollectionUpdate(ExtendedPropertiesCollectionMetadata, UpdateReason.ChildCreated);
			}
			/// <summary>
			/// Mirrors the child widget RemoveChild: take the index first, remove it inside the
			/// scope-cache block, then raise ChildDeleted and the after-remove hook with that
			/// index.
			/// </summary>
			void IParent<ReferenceExtendedProperty>.RemoveChild(ReferenceExtendedProperty child)
			{
				int indexInParent = this.ExtendedProperties.IndexOf(child).AndCheckResult();
				this.OwnerESpace.DoModelChangeAffectingScopeCaches(false, () => this.ExtendedProperties.RemoveAt(indexInParent));
				OnCollectionUpdate(ExtendedPropertiesCollectionMetadata, UpdateReason.ChildDeleted);
				OnAfterChildRemoved(child, indexInParent);
			}

			void IParent<ReferenceExtendedProperty>.OnChildUpdate(ReferenceExtendedProperty child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking)
			{
				OnCollectionUpdate(ExtendedPropertiesCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
				OnAfterChildUpdated(child);
			}
			
			CollectionMetadata IParent<ReferenceExtendedProperty>.GetChildCollectionMetadata(ReferenceExtendedProperty child)
			{
				return ExtendedPropertiesCollectionMetadata;
			}
			
			ISSCollection<ReferenceExtendedProperty> IParent<ReferenceExtendedProperty>.GetChildCollection(ReferenceExtendedProperty child)
			{
				return this.ExtendedProperties;
			}
			#endregion

			#endregion
			
			/// <summary>
			/// Widget kinds are matched by type, so any subclass of the top-level widget kind maps
			/// to ChildWidgets; the extended property kind is matched by identity with its single
			/// instance. Unmatched kinds fall through to the base.
			/// </summary>
			public override CollectionMetadata GetChildCollectionMetadataForKind(AbstractObjectKind kind)
			{
				if (kind is AbstractReferenceTopLevelWidgetKind)
				{
					return ChildWidgetsCollectionMetadata;
				}
				if (kind == (AbstractObjectKind)AbstractExtendedPropertyKind< ReferenceExtendedProperty.Kind>.Instance)
				{
					return ExtendedPropertiesCollectionMetadata;
				}

				
				return base.GetChildCollectionMetadataForKind(kind);
			}
			#endregion
			
			#region Default Value Methods
			/// <summary>
			/// Returns the enum's default value; the vertical alignment descriptor reports it as
			/// the property's default, and InitializeDefaultValues writes it for new objects.
			/// </summary>
			public VerticalAlignment VerticalAlignmentDefaultValue
			{
				get
				{
					return default(BridaNia.Model.Implementation.Enumerations.VerticalAlignment);
				}
			}
			#endregion
			#region Static members
			/// <summary>
			/// Static accessor delegates give the undo operations direct access to the private
			/// backing fields, one getter and one setter per stored value.
			/// </summary>
			internal static Func<WebWidgets.AbstractReferenceCell, string> _heightGetter
				= (obj => obj._height);
			
			internal static Action<WebWidgets.AbstractReferenceCell, string> _heightSetter
				= ((obj, val) => obj._height = val);
			internal static Func<WebWidgets.AbstractReferenceCell, VerticalAlignment> _verticalAlignmentGetter
				= (obj => obj._verticalAlignment);
			
			internal static Action<WebWidgets.AbstractReferenceCell, VerticalAlignment> _verticalAlignmentSetter
				= ((obj, val) => obj._verticalAlignment = val);
			internal static Func<WebWidgets.AbstractReferenceCell, string> _styleGetter
				= (obj => obj._style);
			
			internal static Action<WebWidgets.AbstractReferenceCell, string> _styleSetter
				= ((obj, val) => obj._style = val);
			

			/// <summary>
			/// Hides the base class's HeightPropertyMetadata with the same name, so code working
			/// through this class sees this instance; the same applies to the Height and Style
			/// descriptors below.
			/// </summary>
			public new static readonly PropertyMetadata HeightPropertyMetadata = new PropertyMetadata("Height", "Height", false, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, false, null);
				public static readonly PropertyMetadata VerticalAlignmentPropertyMetadata = new PropertyMetadata("VerticalAlignment", "VerticalAlignment", false, string.Empty, false, false, false, false, false, false, false, false, false, false, false, false, false, false, null);
				public static readonly PropertyMetadata StylePropertyMetadata = new PropertyMetadata("Style", "Style", false, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, false, null);
				#region ChildWidgets members
			internal static Func<WebWidgets.AbstractReferenceCell, ISSSequence<WebWidgets.AbstractReferenceTopLevelWidget>> _childWidgetsGetter
				= (obj => obj._childWidgets);
			
			internal static Action<WebWidgets.AbstractReferenceCell, ISSSequence<WebWidgets.AbstractReferenceTopLevelWidget>> _childWidgetsSetter
				= ((obj, val) => obj._childWidgets = val);
			
			
			/// <summary>
			/// Child widgets are stored under the name "Widgets" and typed by
			/// AbstractReferenceTopLevelWidgetKind; unlike extended properties, this collection is
			/// flagged as having an impact on descendants.
			/// </summary>
			public static readonly CollectionMetadata ChildWidgetsCollectionMetadata = new CollectionMetadata(
				CollectionIndex.ChildWidgets,
				"Widgets",
				/*isRequired*/ false,
				/*supportsReordering*/ false,
				/*hasFixedScope*/ true,
				/*isOverride*/ false,
				/*hasRelativeUrl*/ false,
				/*hasImpactOnDescendants*/ true,
				/*hasImpactOnWidgetDependeant*/ false,
				/*duplicatedProperty*/ null,
				/*subtype*/ "All",
				false,
				typeof(WebWidgets.AbstractReferenceTopLevelWidgetKind));
			#endregion
			#region ExtendedProperties members
			internal static Func<WebWidgets.AbstractReferenceCell, ISSSequence<ReferenceExtendedProperty>> _extendedPropertiesGetter
				= (obj => obj._extendedProperties);
			
			internal static Action<WebWidgets.AbstractReferenceCell, ISSSequence<ReferenceExtendedProperty>> _extendedPropertiesSetter
				= ((obj, val) => obj._extendedProperties = val);
			
			
			/// <summary>
			/// Extended properties are stored under "ExtendedProperties", typed by the
			/// ReferenceExtendedProperty kind, and flagged with no impact on descendants.
			/// </summary>
			public static readonly CollectionMetadata ExtendedPropertiesCollectionMetadata = new CollectionMetadata(
				CollectionIndex.ExtendedProperties,
				"ExtendedProperties",
				/*isRequired*/ false,
				/*supportsReordering*/ false,
				/*hasFixedScope*/ true,
				/*isOverride*/ false,
				/*hasRelativeUrl*/ false,
				/*hasImpactOnDescendants*/ false,
				/*hasImpactOnWidgetDependeant*/ false,
				/*duplicatedProperty*/ null,
				/*subtype*/ "All",
				false,
				typeof(ReferenceExtendedProperty.Kind));
			#endregion
			#region Descriptors
			/// <summary>
			/// The default-value function returns null, and reads and writes go through the public
			/// Height property rather than the backing field.
			/// </summary>
			public new static readonly NonGridSizePropertyDescriptor<WebWidgets.AbstractReferenceCell> HeightPropertyDescriptor =
				new NonGridSizePropertyDescriptor<WebWidgets.AbstractReferenceCell>(
					new PropertyDescriptorInfo(
						PropertyType.String,
						"Height", //name
						"Height", //display
						null, //category
						null, //description
						/*isMultiLine*/ false,
						/*isPassword*/ false,
						/*isReadOnly*/ false,
						/*isVisible*/ true,
						/*isBindable*/ false,
						/*isWebDesignerExclusive*/ true,
						false,
						(obj => null),
						/*modelFeature*/ null),
					o => HeightPropertyMetadata,
					o => o.Height,
					(o, val) => o.Height = val
				);
			/// <summary>
			/// The default comes from VerticalAlignmentDefaultValue after casting the described
			/// object to this cell type.
			/// </summary>
			public static readonly EnumPropertyDescriptor<WebWidgets.AbstractReferenceCell, VerticalAlignment> VerticalAlignmentPropertyDescriptor =
				new EnumPropertyDescriptor<WebWidgets.AbstractReferenceCell, VerticalAlignment>(
					new PropertyDescriptorInfo(PropertyType.Enum,
						"VerticalAlignment",
						"Vertical Alignment",
						null,
						null,
						false,
						false,
						false,
						/*isVisible*/ true,
						/*isBindable*/ false,
						/*isWebDesignerExclusive*/ false,
						false,
						(obj => 
												((WebWidgets.AbstractReferenceCell)obj).VerticalAlignmentDefaultValue),
						/*modelFeature*/ null),
					o => VerticalAlignmentPropertyMetadata,
					o => o.VerticalAlignment,
					(o, val) => o.VerticalAlignment = val
				);
			/// <summary>
			/// Shown to the user as "Style Classes" with the CSS styles editor type, matching
			/// CssClasses, which treats Style as a space-separated list.
			/// </summary>
			public new static readonly StylePropertyDescriptor<WebWidgets.AbstractReferenceCell> StylePropertyDescriptor =
				new StylePropertyDescriptor<WebWidgets.AbstractReferenceCell>(
					new PropertyDescriptorInfo(
						PropertyType.CSSStyles,
						"Style", //name
						"Style Classes", //display
						null, //category
						null, //description
						/*isMultiLine*/ false,
						/*isPassword*/ false,
						/*isReadOnly*/ false,
						/*isVisible*/ true,
						/*isBindable*/ false,
						/*isWebDesignerExclusive*/ true,
						false,
						(obj => null),
						/*modelFeature*/ null),
					o => StylePropertyMetadata,
					o => o.Style,
					(o, val) => o.Style = val
				);
			#endregion
			#endregion
			#region Constructors
			/// <summary>
			/// Runs only from the constructors that take a parent, while the write lock is held; it
			/// overwrites VerticalAlignment only when it still holds the enum default.
			/// </summary>
			private void InitializeDefaultValues()
			{
				if(this.VerticalAlignment == default(BridaNia.Model.Implementation.Enumerations.VerticalAlignment)) {
					this.VerticalAlignment = this.VerticalAlignmentDefaultValue;
				}
			}

			///<summary>
			/// New constructor
			///</summary>
			protected AbstractReferenceCell(AbstractObject parent) : base(parent)
			{
				// Each constructor sets both collections to empty sequences, so the properties are
				// never null before any child is added or loaded.
				this._childWidgets = Collections.EmptySequence<WebWidgets.AbstractReferenceTopLevelWidget>();
				this._extendedProperties = Collections.EmptySequence<ReferenceExtendedProperty>();

				// The write lock is held while defaults are written, and the finally block
				// releases it even if initialization throws.
				EnterWriteLock();
				try { InitializeDefaultValues(); }
				finally { ExitWriteLock(); }
			}

			///<summary>
			///Read only constructor
			///</summary>
			protected AbstractReferenceCell(ObjectKey key) : base(key)
			{
				// The key-only constructor sets no defaults; its values are expected to come from
				// loading.
				this._childWidgets = Collections.EmptySequence<WebWidgets.AbstractReferenceTopLevelWidget>();
				this._extendedProperties = Collections.EmptySequence<ReferenceExtendedProperty>();
			}

			///<summary>
			/// Internal constructor
			///</summary>
			protected internal AbstractReferenceCell(AbstractObject parent, ObjectKey key) : base(parent, key)
			{
				this._childWidgets = Collections.EmptySequence<WebWidgets.AbstractReferenceTopLevelWidget>();
				this._extendedProperties = Collections.EmptySequence<ReferenceExtendedProperty>();

				EnterWriteLock();
				try { InitializeDefaultValues(); }
				finally { ExitWriteLock(); }
			}

			///<summary>
			/// Undo constructor
			///</summary>
			protected AbstractReferenceCell(IUndoDeserializer reader) : base(reader)
			{
				this._childWidgets = Collections.EmptySequence<WebWidgets.AbstractReferenceTopLevelWidget>();
				this._extendedProperties = Collections.EmptySequence<ReferenceExtendedProperty>();

				// Reads must follow the exact order Serialize writes: height, vertical alignment,
				// style, child widgets, extended properties.
				reader.Read(out this._height);
				reader.Read(out this._verticalAlignment);
				reader.Read(out this._style);
				reader.Read(out this._childWidgets);
				// A null collection read back is replaced by an empty sequence, keeping the
				// invariant that the collection fields are never null.
				if (this._childWidgets == null) {
					this._childWidgets = Collections.EmptySequence<WebWidgets.AbstractReferenceTopLevelWidget>();
				}
				reader.Read(out this._extendedProperties);
				if (this._extendedProperties == null) {
					this._extendedProperties = Collections.EmptySequence<ReferenceExtendedProperty>();
				}
			}
			///<summary>
			/// Write object out
			///</summary>
			public override void Serialize(IBinarySerializer writer)
			{
				// Base state is written first, then each value only if the writer asks for its
				// metadata, in the same order the undo constructor reads them.
				base.Serialize(writer);
				if (writer.ShouldSerialize(HeightPropertyMetadata))
				{
					writer.Write(this._height);
				}
				
				if (writer.ShouldSerialize(VerticalAlignmentPropertyMetadata))
				{
					writer.Write(this._verticalAlignment);
				}
				
				if (writer.ShouldSerialize(StylePropertyMetadata))
				{
					writer.Write(this._style);
				}
				
				if (writer.ShouldSerialize(ChildWidgetsCollectionMetadata))
				{
					writer.Write(this.ChildWidgets);
				}
				
				if (writer.ShouldSerialize(ExtendedPropertiesCollectionMetadata))
				{
					writer.Write(this.ExtendedProperties);
				}
			}
			#endregion// Constructors
			#region Load//Save members

			///<summary>
			/// Load properties using the IObjectAttributeReader loader
			///</summary>
			public override void LoadPropertyAttributes(IObjectAttributeReader loader)
			{
				// Assigns the backing fields directly rather than through the properties, after
				// the base class has loaded its own attributes.
				base.LoadPropertyAttributes(loader);

				this._height = loader.GetString(HeightPropertyMetadata);
				this._verticalAlignment = loader.GetEnum<VerticalAlignment>(VerticalAlignmentPropertyMetadata);
				this._style = loader.GetString(StylePropertyMetadata);
			}

			///<summary>
			/// Save properties using the IXmlSaver saver
			///</summary>
			public override void SavePropertyAttributes(IXmlSerializer saver)
			{
				base.SavePropertyAttributes(saver);
				// Each attribute is written only when the saver decides it should be saved for
				// this object and metadata.
				if (saver.ShouldSave(this, HeightPropertyMetadata))
				{
					saver.AddAttribute(HeightPropertyMetadata, this._height);
				}
				
				if (saver.ShouldSave(this, VerticalAlignmentPropertyMetadata))
				{
					saver.AddAttribute(VerticalAlignmentPropertyMetadata, this._verticalAlignment);
				}
				
				if (saver.ShouldSave(this, StylePropertyMetadata))
				{
					saver.AddAttribute(StylePropertyMetadata, this._style);
				}
			}
			#region Children

			///<summary>
			/// Load children using the IXmlReader loader
			/// Derived classes must override this method in order to laod their own children
			///</summary>
			protected override void InnerLoadChildren(IXmlDeserializer loader)
			{
				// Child widgets are loaded before extended properties, the same order SaveChildren
				// writes them, and each collection is loaded only when the loader asks for it.
				base.InnerLoadChildren(loader);

				if(loader.ShouldLoad(ChildWidgetsCollectionMetadata))
				{
					loader.LoadChildren(this, CollectionIndex.ChildWidgets);
				}
				if(loader.ShouldLoad(ExtendedPropertiesCollectionMetadata))
				{
					loader.LoadChildren(this, CollectionIndex.ExtendedProperties);
				}
			}
			///<summary>
			/// Save children using the IXmlSaver serializer
			/// Derived classes must override this method in order to save their own children
			///</summary>
			public override void SaveChildren(IXmlSerializer saver)
			{
				// Passes each collection with its current count so the saver knows how many
				// children follow for that metadata.
				base.SaveChildren(saver);
				
				if (saver.ShouldSave(this, ChildWidgetsCollectionMetadata))
				{
					saver.SaveChildren(this, ChildWidgetsCollectionMetadata, this.ChildWidgets , ChildWidgets.Count);
				}
				
				if (saver.ShouldSave(this, ExtendedPropertiesCollectionMetadata))
				{
					saver.SaveChildren(this, ExtendedPropertiesCollectionMetadata, this.ExtendedProperties , ExtendedProperties.Count);
				}
			}
			#endregion

			#endregion
			// Class attributes
			
			/// <summary>
			/// Gets an array of CSS Classes
			/// </summary>
			[DebuggerNonUserCode]
			public virtual string[] CssClasses
			{
				[DebuggerNonUserCode]
				get {
					// Splits Style on single spaces; for example "a b" yields the two classes "a"
					// and "b".
					return this.Style.SafeSplit(' ');
				}
			}

			// Class methods
			private void ExtraGetCssPropertiesFromWidgetProperties(CssPropertyDictionary dictionary)
			{
				// Converts the cell's effective width, effective height and vertical alignment to
				// CSS text in turn and parses each into the given dictionary, in the order width,
				// height, vertical alignment.
				var width = this.GetCellEffectiveWidth().ToCssProperty();
				CssParser.ParseWidth(width, dictionary);
				
				var height = this.GetCellEffectiveHeight().ToCssProperty();
				CssParser.ParseHeight(height, dictionary);
				
				var verticalAlign = this.VerticalAlignment.ToCssProperty();
				CssParser.ParseVerticalAlign(verticalAlign, dictionary);
			}
		}
		#endregion
    }
    #endregion
}
