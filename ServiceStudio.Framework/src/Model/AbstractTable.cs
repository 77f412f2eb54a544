/*
 * AbstractTable is a partial table widget that holds its layout properties (cell height, cell
 * spacing, width, margins and the two effective-size enums) and a child collection of extended
 * properties. Every layout property setter follows one pattern: normalize the value, skip it if
 * nothing changed, then, under the write lock, record an undoable field change, assign the field
 * and raise a property update. The class also publishes these properties through a cached
 * descriptor list, a lookup by name and validation rules. A lazily built grid layout helper
 * supplies the default width and is told about width changes. The extended-property collection has
 * its own hooks for loading, merging and child add, remove and update notifications.
 */
using System.Linq;
using BridaNia.RuntimeCommon;
using C5;
using BridaNia.Model;
using BridaNia.Model.Implementation;
using BridaNia.Model.UI;
using BridaNia.Model.UI.Web.Widgets;
using ServiceStudio.Common;
using ServiceStudio.Common.FeatureManagement;
using ServiceStudio.Merge;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Interfaces.WebWidgetInterfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.Verify;
using ServiceStudio.Model.API;
using System.Collections;
using System.Collections.Generic;
using BridaNia.Model.Enumerations;

namespace ServiceStudio.Model {
	public static partial class WebWidgets  {
		public abstract partial class AbstractTable : IHtmlElementWidget, IObjectWithExtendedProperties, IGridChildWidget, IObjectWithSizeProperties, IParent<ExtendedProperty>, BridaNia.Model.UI.IWidget {
			/// <summary>
			/// Cache for the GridLayout property; InvalidateGridLayout sets it back to null so the
			/// next read builds a new helper.
			/// </summary>
			private AbstractGridLayoutHelper gridLayout;
			/// <summary>
			/// Descriptor array built on the first read of Properties and reused after that; the
			/// shown code never clears it.
			/// </summary>
			private IEnumerable<PropertyDescriptor> properties;
			ISequence<IMetadata> BridaNia.Model.UI.IWidget.Metadata {
				get {
					// A getter is passed instead of the collection itself, along with an identity
					// conversion from AbstractMetadata to IMetadata.
					return new SequenceOfModelObjects<IMetadata, AbstractMetadata>(()=>Metadata, (AbstractMetadata c) => c);
				}
			}

			T BridaNia.Model.UI.IWidget.CreateMetadata<T>(string name, string managedBy) {
				return ModelFactory.Create<T>(this, null, name, managedBy);
			}

			IEnumerable<ITextResource> global::BridaNia.Model.UI.IWidgetSignature.TextResources {
				get {
					// Returns an empty sequence when TextResources is null or when its Resources
					// is null.
					return (TextResources?.Resources) ?? Enumerable.Empty<ITextResource>();
				}
			}

			void global::BridaNia.Model.UI.IWidgetSignature.CreateOrUpdateTranslation(Culture culture, string id, string value) {
				// Converts the platform Culture to a CultureInfo and then calls the local
				// translation method.
				CreateOrUpdateTranslation(culture.ToCultureInfo(), id, value);
			}
			void global::BridaNia.Model.UI.IWidgetSignature.SetTranslationBehavior(string id, TranslationBehavior behavior) {
				CreateOrUpdateTranslationBehavior(id, behavior);
			}

			public abstract AbstractTableKind AbstractTableKind { get; }

			/// <summary>
			/// Sealed, so subclasses can state their kind only through AbstractTableKind.
			/// </summary>
			public override sealed WebWidgets.AbstractTopLevelWidgetKind AbstractTopLevelWidgetKind {
				get {
					return AbstractTableKind;
				}
			}

			/// <summary>
			/// The value is normalized before the comparison, so two inputs that normalize to the
			/// same string make no change record and raise no update. The reason argument is not
			/// read.
			/// </summary>
			private void SetCellHeight(string value, SetReason reason) {
				value = StringUtils.FixEmptyStringAndRemoveNewLines(value);
				if (_cellHeight != value) {
					EnterWriteLock();
					try {
						// The change is recorded through the getter and setter pair before the
						// field is overwritten, so what is recorded is the state before the new
						// value.
						Operations.CreateChangeField<AbstractTable, string>(this, _cellHeightGetter, _cellHeightSetter, CellHeightPropertyDescriptor.PropertyCSharpType);
						_cellHeight = value;
						OnPropertyUpdate(CellHeightPropertyMetadata);
					} finally {
						// The finally block releases the lock even if recording the change or the
						// update notification throws.
						ExitWriteLock();
					}
				}
			}

			/// <summary>
			/// A nullable int compared directly, with no normalization; setting null on a field
			/// that is already null does nothing.
			/// </summary>
			private void SetCellSpacing(int? value, SetReason reason) {
				if (_cellSpacing != value) {
					EnterWriteLock();
					try {
						Operations.CreateChangeField<AbstractTable, int?>(this, _cellSpacingGetter, _cellSpacingSetter, CellSpacingPropertyDescriptor.PropertyCSharpType);
						_cellSpacing = value;
						OnPropertyUpdate(CellSpacingPropertyMetadata);
					} finally {
						ExitWriteLock();
					}
				}
			}

			private void SetWidth(string value, SetReason reason) {
				value = StringUtils.FixEmptyStringAndRemoveNewLines(value);
				if (_width != value) {
					EnterWriteLock();
					try {
						// Only the width setter does this: the grid layout helper gets the
						// normalized new width inside the lock, before the change is recorded.
						GridLayout.OnBeforeWidthChanged(value);
						Operations.CreateChangeField<AbstractTable, string>(this, _widthGetter, _widthSetter, WidthPropertyDescriptor.PropertyCSharpType);
						_width = value;
						OnPropertyUpdate(WidthPropertyMetadata);
					} finally {
						ExitWriteLock();
					}
				}
			}

			private void SetMarginLeft(string value, SetReason reason) {
				value = StringUtils.FixEmptyStringAndRemoveNewLines(value);
				if (_marginLeft != value) {
					EnterWriteLock();
					try {
						Operations.CreateChangeField<AbstractTable, string>(this, _marginLeftGetter, _marginLeftSetter, MarginLeftPropertyDescriptor.PropertyCSharpType);
						_marginLeft = value;
						OnPropertyUpdate(MarginLeftPropertyMetadata);
					} finally {
						ExitWriteLock();
					}
				}
			}

			private void SetMarginTop(string value, SetReason reason) {
				value = StringUtils.FixEmptyStringAndRemoveNewLines(value);
				if (_marginTop != value) {
					EnterWriteLock();
					try {
						Operations.CreateChangeField<AbstractTable, string>(this, _marginTopGetter, _marginTopSetter, MarginTopPropertyDescriptor.PropertyCSharpType);
						_marginTop = value;
						OnPropertyUpdate(MarginTopPropertyMetadata);
					} finally {
						ExitWriteLock();
					}
				}
			}

			/// <summary>
			/// Enum values are compared directly, with no normalization step.
			/// </summary>
			private void SetEffectiveWidth(global::BridaNia.Model.Implementation.Enumerations.EffectiveWidthType value, SetReason reason) {
				if (_effectiveWidth != value) {
					EnterWriteLock();
					try {
						Operations.CreateChangeField<AbstractTable, global::BridaNia.Model.Implementation.Enumerations.EffectiveWidthType>(this, _effectiveWidthGetter, _effectiveWidthSetter, EffectiveWidthPropertyDescriptor.PropertyCSharpType);
						_effectiveWidth = value;
						OnPropertyUpdate(EffectiveWidthPropertyMetadata);
					} finally {
						ExitWriteLock();
					}
				}
			}

			private void SetEffectiveMarginLeft(global::BridaNia.Model.Implementation.Enumerations.EffectiveMarginLeftType value, SetReason reason) {
				if (_effectiveMarginLeft != value) {
					EnterWriteLock();
					try {
						Operations.CreateChangeField<AbstractTable, global::BridaNia.Model.Implementation.Enumerations.EffectiveMarginLeftType>(this, _effectiveMarginLeftGetter, _effectiveMarginLeftSetter, EffectiveMarginLeftPropertyDescriptor.PropertyCSharpType);
						_effectiveMarginLeft = value;
						OnPropertyUpdate(EffectiveMarginLeftPropertyMetadata);
					} finally {
						ExitWriteLock();
					}
				}
			}

			/// <summary>
			/// Every public setter in this group calls its private setter with
			/// SetReason.PropertyChanged.
			/// </summary>
			public global::BridaNia.Model.Implementation.Enumerations.EffectiveWidthType EffectiveWidth {
				get {
					return _effectiveWidth;
				}
				set {
					SetEffectiveWidth(value, SetReason.PropertyChanged);
				}
			}

			public string MarginTop {
				get {
					return _marginTop;
				}
				set {
					SetMarginTop(value, SetReason.PropertyChanged);
				}
			}

			public string MarginLeft {
				get {
					return _marginLeft;
				}
				set {
					SetMarginLeft(value, SetReason.PropertyChanged);
				}
			}

			/// <summary>
			/// Declared with new, so code that holds the base type reaches the base Width member,
			/// not this one.
			/// </summary>
			public new string Width {
				get {
					return _width;
				}
				set {
					SetWidth(value, SetReason.PropertyChanged);
				}
			}

			public int? CellSpacing {
				get {
					return _cellSpacing;
				}
				set {
					SetCellSpacing(value, SetReason.PropertyChanged);
				}
			}

			public string CellHeight {
				get {
					return _cellHeight;
				}
				set {
					SetCellHeight(value, SetReason.PropertyChanged);
				}
			}

			/// <summary>
			/// Appends the seven table descriptors after the base descriptors, and ToArray
			/// materializes the result so later reads do not run the concatenation again.
			/// </summary>
			public override IEnumerable<PropertyDescriptor> Properties {
				get {
					if (properties == null) {
						properties = base.Properties
									.Concat(new PropertyDescriptor[] {
										CellHeightPropertyDescriptor,
										CellSpacingPropertyDescriptor,
										WidthPropertyDescriptor,
										MarginLeftPropertyDescriptor,
										MarginTopPropertyDescriptor,
										EffectiveWidthPropertyDescriptor,
										EffectiveMarginLeftPropertyDescriptor
									})
									.ToArray();
					}
					return properties;
				}
			}

			public override PropertyDescriptor GetPropertyByName(string name) {
				// The seven table property names are checked first; any other name, including an
				// unknown one, falls through to the base lookup.
				if (name == CellHeightPropertyDescriptor.Name) return CellHeightPropertyDescriptor;
				else if (name == CellSpacingPropertyDescriptor.Name) return CellSpacingPropertyDescriptor;
				else if (name == WidthPropertyDescriptor.Name) return WidthPropertyDescriptor;
				else if (name == MarginLeftPropertyDescriptor.Name) return MarginLeftPropertyDescriptor;
				else if (name == MarginTopPropertyDescriptor.Name) return MarginTopPropertyDescriptor;
				else if (name == EffectiveWidthPropertyDescriptor.Name) return EffectiveWidthPropertyDescriptor;
				else if (name == EffectiveMarginLeftPropertyDescriptor.Name) return EffectiveMarginLeftPropertyDescriptor;

				else return base.GetPropertyByName(name);
			}

			protected override void ValidateProperties(System.Action<VerifyMessage> addMessage) {
				base.ValidateProperties(addMessage);
			  
				// Width gets both a minimum-of-zero check and a value check, CellSpacing gets only
				// the minimum, and the two effective-size enums are not validated here.
				CellHeightPropertyDescriptor.ValidateValue(this, addMessage);
				CellSpacingPropertyDescriptor.ValidateMinValue(this, 0, addMessage);
				WidthPropertyDescriptor.ValidateMinValue(this, 0, addMessage);
				WidthPropertyDescriptor.ValidateValue(this, addMessage);
				MarginLeftPropertyDescriptor.ValidateValue(this, addMessage);
				MarginTopPropertyDescriptor.ValidateValue(this, addMessage);
			}

			IEnumerable<AbstractExtendedProperty> IObjectWithExtendedProperties.ExtendedProperties {
				get {
					// The cast is lazy and converts each ExtendedProperty to
					// AbstractExtendedProperty as the sequence is enumerated.
					return ExtendedProperties.Cast<AbstractExtendedProperty>();
				}
			}

			CollectionMetadata IObjectWithExtendedProperties.ExtendedPropertiesCollectionMetadata {
				get {
					return ExtendedPropertiesCollectionMetadata;
				}
			}

			public ServiceStudio.Model.Interfaces.Dimension SupportedGridDimensions {
				get {
					// Only width and the left and top margins are reported as grid dimensions;
					// height is not among them.
					return Interfaces.Dimension.Width | Interfaces.Dimension.MarginLeft | Interfaces.Dimension.MarginTop;
				}
			}
			private void WidthDefaultValueOverride(ref string width) {
				// A table that implements ISingleRecordTable and sits inside a grid gets "460px";
				// every other table gets "(fill parent)".
				if (this is ISingleRecordTable && GridLayout.IsInsideGrid()){
					width = "460px";
					return;
				}
				width = "(fill parent)";
			}
			public string WidthDefaultValue {
				get {
					// The starting empty string is always overwritten, because the override
					// assigns on both of its paths.
					string width = string.Empty;
					WidthDefaultValueOverride(ref width);
					return width;
				}
			}
			public AbstractGridLayoutHelper GridLayout{
				get{
					if (gridLayout == null) {
						gridLayout = AbstractGridLayoutHelper.CreateInstance(this);
					}
					return gridLayout;
				}
			}
			public void InvalidateGridLayout() {
				gridLayout = null;
			}
			public ISSSequence<ExtendedProperty> ExtendedProperties {
				get {
					return _extendedProperties;
				}
				// Unlike the layout setters, this one records the change only when the reference
				// differs, and it takes no lock and raises no update.
				private set {
					if (_extendedProperties != value) {
						Operations.CreateChangeField(this, _extendedPropertiesGetter, _extendedPropertiesSetter);
						_extendedProperties = value;
					}
				}
			}

			internal override void MergeSequencesOrder() {
				base.MergeSequencesOrder();
				// The cast requires the matched foreign object to be an AbstractTable.
				AbstractTable other = (AbstractTable)Match.ForeignObject;
				
				// The merge is skipped when the match says to skip this collection or the local
				// collection is null; a ChildMoved update is raised only when MergeOrderWith
				// reports that the order changed.
				if (!Match.SkipProperty(CollectionIndex.ExtendedProperties) && ExtendedProperties !=null)
							if(ExtendedProperties.MergeOrderWith(other.ExtendedProperties))	OnCollectionUpdate(ExtendedPropertiesCollectionMetadata, UpdateReason.ChildMoved, null, null, false);
			}
			public override bool AcceptsKindInCollection(CollectionIndex collectionIndex, AbstractObjectKind childKind) {
				switch (collectionIndex) {
					case CollectionIndex.ExtendedProperties: 
						// Only the ExtendedProperty kind is accepted, and only when that kind
						// allows this table as its owner.
						return childKind == AbstractExtendedPropertyKind<ExtendedProperty.Kind>.Instance && childKind.IsAllowedIn(this);
					default:
						return base.AcceptsKindInCollection(collectionIndex, childKind);
				}
			}

			protected override ISSCollection TryGetChildCollection(CollectionIndex collectionIndex, bool skipUnloadedObjects) {
				switch (collectionIndex) {
					case CollectionIndex.ExtendedProperties:
						return _extendedProperties;
					default:
						return base.TryGetChildCollection(collectionIndex, skipUnloadedObjects);
				}
			}

			internal override void InitializeCollectionDuringLoad(CollectionIndex collectionIndex, int capacity) {
				switch (collectionIndex) {
					case CollectionIndex.ExtendedProperties:
						// With the feature flag off, the existing collection must be read-only;
						// with it on, the collection must be read-only or the collection index
						// must be one that may contain system objects.
						if (!FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly) {
							_extendedProperties.IsReadOnly.MustBeTrue();
                        } else{
							(_extendedProperties.IsReadOnly || ModelExtensions.MayContainSystemObjects(collectionIndex)).MustBeTrue();
						}
						// An empty collection is replaced by a new sequence with the requested
						// capacity.
						if (Collections.IsEmpty(_extendedProperties)) {
							_extendedProperties = Collections.CreateSSSequence<ExtendedProperty>(this, ExtendedPropertiesCollectionMetadata, capacity);
						} else {
							// Entries that are already present must all come from the system
							// structure. They are copied into a new sequence sized for them plus
							// the loaded entries, for example 2 existing entries and a capacity of
							// 3 give a capacity of 5, and they stay ahead of the entries that load
							// after them.
							_extendedProperties.All(x=> x.FromSystemStructure).MustBeTrue();
							var idlessExtendedProperties = _extendedProperties;
							_extendedProperties = Collections.CreateSSSequence<ExtendedProperty>(this, ExtendedPropertiesCollectionMetadata, capacity + idlessExtendedProperties.Count);
							_extendedProperties.AddAll(idlessExtendedProperties);
						}
						break;
					default:
						base.InitializeCollectionDuringLoad(collectionIndex, capacity);
						break;
				}
			}

			public override bool ChildCollectionIsEmpty(CollectionIndex collectionIndex) {
				switch (collectionIndex) {
					case CollectionIndex.ExtendedProperties:
						return Collections.IsEmpty(this.ExtendedProperties);
					default:
						return base.ChildCollectionIsEmpty(collectionIndex);
				}
			}

			void IParent<ExtendedProperty>.AddChild(ExtendedProperty child, bool isLazyLoading) {
				// Inside the scope-cache change block, the collection is created if needed and the
				// child is appended; AndCheckResult checks that the add succeeded.
				OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () => {
					this.ExtendedProperties = Collections.Initialize(this.ExtendedProperties, this, ExtendedPropertiesCollectionMetadata, default(int?));
					this.ExtendedProperties.Add(child).AndCheckResult();
				});

				// The after-added hook runs before the ChildCreated collection update.
				OnAfterChildAdded(child);
				OnCollectionUpdate(ExtendedPropertiesCollectionMetadata, UpdateReason.ChildCreated);
			}

			void IParent<ExtendedProperty>.RemoveChild(ExtendedProperty child) {
				// The index is captured before removal because OnAfterChildRemoved receives the
				// child's former position.
				int indexInParent = this.ExtendedProperties.IndexOf(child).AndCheckResult();
				OwnerESpace.DoModelChangeAffectingScopeCaches(false, () => {
					this.ExtendedProperties.RemoveAt(indexInParent);
				});
				// Here the collection update comes before the after-removed hook, the reverse of
				// the order used in AddChild.
				OnCollectionUpdate(ExtendedPropertiesCollectionMetadata, UpdateReason.ChildDeleted);

				OnAfterChildRemoved(child, indexInParent);
			}

			void IParent<ExtendedProperty>.OnChildUpdate(ExtendedProperty child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking) {
				// The child's change is passed on as a ChildUpdated collection update that keeps
				// the original metadata, its owner and the change-tracking flag, and then the
				// after-updated hook runs.
				OnCollectionUpdate(ExtendedPropertiesCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);

				OnAfterChildUpdated(child);
			}

			CollectionMetadata IParent<ExtendedProperty>.GetChildCollectionMetadata(ExtendedProperty child) {
				return ExtendedPropertiesCollectionMetadata;
			}

			ISSCollection<ExtendedProperty> IParent<ExtendedProperty>.GetChildCollection(ExtendedProperty child) {
				return this.ExtendedProperties;
			}

			public override CollectionMetadata GetChildCollectionMetadataForKind(AbstractObjectKind kind) {
				// Only the ExtendedProperty kind maps to this collection's metadata; every other
				// kind is passed to the base class.
				if (kind == AbstractExtendedPropertyKind<ExtendedProperty.Kind>.Instance) {
					return ExtendedPropertiesCollectionMetadata;
				} else {
					return base.GetChildCollectionMetadataForKind(kind);
				}
			}

			/// <summary>
			/// Both effective-size properties default to Auto.
			/// </summary>
			public global::BridaNia.Model.Implementation.Enumerations.EffectiveWidthType EffectiveWidthDefaultValue => global::BridaNia.Model.Implementation.Enumerations.EffectiveWidthType.Auto;
			public global::BridaNia.Model.Implementation.Enumerations.EffectiveMarginLeftType EffectiveMarginLeftDefaultValue => global::BridaNia.Model.Implementation.Enumerations.EffectiveMarginLeftType.Auto;
		}
	}
}
