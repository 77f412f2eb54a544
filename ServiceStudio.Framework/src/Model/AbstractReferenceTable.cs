/*
 * Models a table reference widget that holds seven layout values (cell height, cell spacing,
 * width, margins and the two effective-type enums) plus a child collection of extended properties.
 * Every layout setter follows the same steps: it compares against the current value, takes the
 * write lock, records the old value with Operations.CreateChangeField, assigns the field and
 * raises OnPropertyUpdate. String setters normalize their input before the comparison. The
 * extended-property collection starts as a shared empty sequence. It is replaced by a real
 * sequence either during load (InitializeCollectionDuringLoad) or on the first AddChild, and the
 * IParent members route child changes into collection events. A grid layout helper and the
 * descriptor list are cached lazily per instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using C5;
using BridaNia.Model;
using BridaNia.Model.Enumerations;
using BridaNia.Model.Implementation;
using BridaNia.Model.Implementation.Enumerations;
using BridaNia.Model.UI;
using BridaNia.RuntimeCommon;
using ServiceStudio.CopyPaste;
using ServiceStudio.Merge;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Interfaces.WebWidgetInterfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.Verify;
using ServiceStudio.WeakReferences;
using EffectiveMarginLeftType = BridaNia.Model.Implementation.Enumerations.EffectiveMarginLeftType;
using EffectiveWidthType = BridaNia.Model.Implementation.Enumerations.EffectiveWidthType;

namespace ServiceStudio.Model {
  public static partial class WebWidgets {
    public abstract partial class AbstractReferenceTable
      : AbstractReferenceTopLevelWidget, IAbstractTable, IObjectWithExtendedProperties, IGridChildWidget, IWidgetSignature, IParent<ReferenceExtendedProperty> {
      /// <summary>
      /// Lazily created by GridLayout and dropped by InvalidateGridLayout, so the next read
      /// rebuilds it.
      /// </summary>
      private AbstractGridLayoutHelper gridLayout;
      private string _cellHeight;
      private int? _cellSpacing;
      private string _width;
      private string _marginLeft;
      private string _marginTop;
      private EffectiveWidthType _effectiveWidth;
      private EffectiveMarginLeftType _effectiveMarginLeft;
      /// <summary>
      /// Starts as an empty placeholder sequence. InitializeCollectionDuringLoad or the first
      /// AddChild swaps in an owned sequence.
      /// </summary>
      private ISSSequence<ReferenceExtendedProperty> _extendedProperties = Collections.EmptySequence<ReferenceExtendedProperty>();
      /// <summary>
      /// Per-instance cache of descriptors, filled on the first read of Properties.
      /// </summary>
      private IEnumerable<PropertyDescriptor> properties;
      #region Properties

      #region CellHeight

      /// <summary>
      /// The input is normalized first and the comparison uses the normalized value. An input that
      /// normalizes to the current value therefore records nothing and raises no event.
      /// </summary>
      private void SetCellHeight(string value, SetReason reason) {
        value = value.FixEmptyStringAndRemoveNewLines();
        if (_cellHeight != value) {
          EnterWriteLock();
          try {
            // Recorded before the assignment so the change captures the previous value.
            Operations.CreateChangeField<AbstractReferenceTable, string>(
              this,
              _cellHeightGetter,
              _cellHeightSetter,
              CellHeightPropertyDescriptor.PropertyCSharpType);
            _cellHeight = value;
            OnPropertyUpdate(CellHeightPropertyMetadata);
          } finally {
            ExitWriteLock();
          }
        }
      }

      public string CellHeight {
        get { return _cellHeight; }
        set { SetCellHeight(value, SetReason.PropertyChanged); }
      }
      #endregion

      #region CellSpacing

      /// <summary>
      /// Compares as a nullable: null equals null, but null and 0 differ. Clearing a spacing of 0
      /// to null therefore records a change.
      /// </summary>
      private void SetCellSpacing(int? value, SetReason reason) {
        if (_cellSpacing != value) {
          EnterWriteLock();
          try {
            Operations.CreateChangeField<AbstractReferenceTable, int?>(
              this,
              _cellSpacingGetter,
              _cellSpacingSetter,
              CellSpacingPropertyDescriptor.PropertyCSharpType);
            _cellSpacing = value;
            OnPropertyUpdate(CellSpacingPropertyMetadata);
          } finally {
            ExitWriteLock();
          }
        }
      }

      public int? CellSpacing {
        get { return _cellSpacing; }
        set { SetCellSpacing(value, SetReason.PropertyChanged); }
      }
      #endregion

      #region Width

      /// <summary>
      /// Same normalize, compare, record, assign and notify sequence as SetCellHeight, applied to
      /// the width.
      /// </summary>
      private void SetWidth(string value, SetReason reason) {
        value = value.FixEmptyStringAndRemoveNewLines();
        if (_width != value) {
          EnterWriteLock();
          try {
            Operations.CreateChangeField<AbstractReferenceTable, string>(
              this,
              _widthGetter,
              _widthSetter,
              WidthPropertyDescriptor.PropertyCSharpType);
            _width = value;
            OnPropertyUpdate(WidthPropertyMetadata);
          } finally {
            ExitWriteLock();
          }
        }
      }

      public string Width {
        get { return _width; }
        set { SetWidth(value, SetReason.PropertyChanged); }
      }
      #endregion

      #region MarginLeft

      /// <summary>
      /// Same normalize-and-compare pattern for the left margin. It is independent of
      /// EffectiveMarginLeft; neither setter changes the other.
      /// </summary>
      private void SetMarginLeft(string value, SetReason reason) {
        value = value.FixEmptyStringAndRemoveNewLines();
        if (_marginLeft != value) {
          EnterWriteLock();
          try {
            Operations.CreateChangeField<AbstractReferenceTable, string>(
              this,
              _marginLeftGetter,
              _marginLeftSetter,
              MarginLeftPropertyDescriptor.PropertyCSharpType);
            _marginLeft = value;
            OnPropertyUpdate(MarginLeftPropertyMetadata);
          } finally {
            ExitWriteLock();
          }
        }
      }

      public string MarginLeft {
        get { return _marginLeft; }
        set { SetMarginLeft(value, SetReason.PropertyChanged); }
      }
      #endregion

      #region MarginTop

      /// <summary>
      /// Same normalize-and-compare pattern for the top margin.
      /// </summary>
      private void SetMarginTop(string value, SetReason reason) {
        value = value.FixEmptyStringAndRemoveNewLines();
        if (_marginTop != value) {
          EnterWriteLock();
          try {
            Operations.CreateChangeField<AbstractReferenceTable, string>(
              this,
              _marginTopGetter,
              _marginTopSetter,
              MarginTopPropertyDescriptor.PropertyCSharpType);
            _marginTop = value;
            OnPropertyUpdate(MarginTopPropertyMetadata);
          } finally {
            ExitWriteLock();
          }
        }
      }

      public string MarginTop {
        get { return _marginTop; }
        set { SetMarginTop(value, SetReason.PropertyChanged); }
      }
      #endregion

      #region EffectiveWidth

      /// <summary>
      /// Enum values compare directly, with no normalization step.
      /// </summary>
      private void SetEffectiveWidth(EffectiveWidthType value, SetReason reason) {
        if (_effectiveWidth != value) {
          EnterWriteLock();
          try {
            Operations.CreateChangeField<AbstractReferenceTable, EffectiveWidthType>(
              this,
              _effectiveWidthGetter,
              _effectiveWidthSetter,
              EffectiveWidthPropertyDescriptor.PropertyCSharpType);
            _effectiveWidth = value;
            OnPropertyUpdate(EffectiveWidthPropertyMetadata);
          } finally {
            ExitWriteLock();
          }
        }
      }

      public EffectiveWidthType EffectiveWidth {
        get { return _effectiveWidth; }
        set { SetEffectiveWidth(value, SetReason.PropertyChanged); }
      }
      #endregion

      #region EffectiveMarginLeft

      private void SetEffectiveMarginLeft(EffectiveMarginLeftType value, SetReason reason) {
        if (_effectiveMarginLeft != value) {
          EnterWriteLock();
          try {
            Operations.CreateChangeField<AbstractReferenceTable, EffectiveMarginLeftType>(
              this,
              _effectiveMarginLeftGetter,
              _effectiveMarginLeftSetter,
              EffectiveMarginLeftPropertyDescriptor.PropertyCSharpType);
            _effectiveMarginLeft = value;
            OnPropertyUpdate(EffectiveMarginLeftPropertyMetadata);
          } finally {
            ExitWriteLock();
          }
        }
      }

      public EffectiveMarginLeftType EffectiveMarginLeft {
        get { return _effectiveMarginLeft; }
        set { SetEffectiveMarginLeft(value, SetReason.PropertyChanged); }
      }
      #endregion

      public abstract AbstractReferenceTableKind AbstractReferenceTableKind { get; }

      /// <summary>
      /// Sealed so subclasses expose their kind only through AbstractReferenceTableKind, which is
      /// reused here as the top-level kind.
      /// </summary>
      public sealed override AbstractReferenceTopLevelWidgetKind AbstractReferenceTopLevelWidgetKind
        { get { return AbstractReferenceTableKind; }
      }
      #endregion

      #region PropertyDescriptors

      /// <summary>
      /// Appends the seven table descriptors to the base list once and caches the resulting array.
      /// Later changes to base.Properties are not picked up.
      /// </summary>
      public override IEnumerable<PropertyDescriptor> Properties {
        get {
          return
            properties
            ?? (properties = base.Properties.Concat(
                new PropertyDescriptor[] {
                  CellHeightPropertyDescriptor,
                  CellSpacingPropertyDescriptor,
                  WidthPropertyDescriptor,
                  MarginLeftPropertyDescriptor,
                  MarginTopPropertyDescriptor,
                  EffectiveWidthPropertyDescriptor,
                  EffectiveMarginLeftPropertyDescriptor,
                }).ToArray());
        }
      }

      /// <summary>
      /// Matches the seven local descriptor names in turn and defers any other name to base.
      /// </summary>
      public override PropertyDescriptor GetPropertyByName(string name) {
        if (name == CellHeightPropertyDescriptor.Name) return CellHeightPropertyDescriptor;
        if (name == CellSpacingPropertyDescriptor.Name) return CellSpacingPropertyDescriptor;
        if (name == WidthPropertyDescriptor.Name) return WidthPropertyDescriptor;
        if (name == MarginLeftPropertyDescriptor.Name) return MarginLeftPropertyDescriptor;
        if (name == MarginTopPropertyDescriptor.Name) return MarginTopPropertyDescriptor;
        if (name == EffectiveWidthPropertyDescriptor.Name) return EffectiveWidthPropertyDescriptor;
        if (name == EffectiveMarginLeftPropertyDescriptor.Name) return EffectiveMarginLeftPropertyDescriptor;
        return base.GetPropertyByName(name);
      }
      #endregion

      #region Consistency

      /// <summary>
      /// Besides each value check, Width is also checked against a minimum of 0. CellSpacing and
      /// the two effective-type enums have no checks here.
      /// </summary>
      protected override void ValidateProperties(Action<VerifyMessage> addMessage) {
        base.ValidateProperties(addMessage);
        CellHeightPropertyDescriptor.ValidateValue(this, addMessage);
        WidthPropertyDescriptor.ValidateMinValue(this, 0, addMessage);
        WidthPropertyDescriptor.ValidateValue(this, addMessage);
        MarginLeftPropertyDescriptor.ValidateValue(this, addMessage);
        MarginTopPropertyDescriptor.ValidateValue(this, addMessage);
      }
      #endregion

      #region IObjectWithExtendedProperties imports

      /// <summary>
      /// Returns an empty sequence when TextResources or its Resources is null, so callers never
      /// get null.
      /// </summary>
      IEnumerable<ITextResource> IWidgetSignature.TextResources {
        get { return TextResources?.Resources ?? Enumerable.Empty<ITextResource>(); }
      }

      void IWidgetSignature.CreateOrUpdateTranslation(Culture culture, string id, string value) {
        CreateOrUpdateTranslation(culture.ToCultureInfo(), id, value);
      }

      void IWidgetSignature.SetTranslationBehavior(string id, TranslationBehavior behavior) {
        CreateOrUpdateTranslationBehavior(id, behavior);
      }

      /// <summary>
      /// Always empty: this table offers no predefined values for extended properties.
      /// </summary>
      public IEnumerable<string> GetBasicExtendedPropertiesPredefinedValues() {
        return Enumerable.Empty<string>();
      }

      /// <summary>
      /// Casts each ReferenceExtendedProperty to AbstractExtendedProperty for the interface.
      /// </summary>
      IEnumerable<AbstractExtendedProperty> IObjectWithExtendedProperties.ExtendedProperties {
        get { return ExtendedProperties.Cast<AbstractExtendedProperty>(); }
      }

      CollectionMetadata IObjectWithExtendedProperties.ExtendedPropertiesCollectionMetadata {
        get { return ExtendedPropertiesCollectionMetadata; }
      }
      #endregion

      #region Grid imports

      /// <summary>
      /// Flags combination: width, left margin and top margin. Cell height and spacing are not
      /// among the grid-supported dimensions.
      /// </summary>
      public Dimension SupportedGridDimensions {
        get {
          return
            Dimension.Width
            | Dimension.MarginLeft
            | Dimension.MarginTop;
        }
      }

      /// <summary>
      /// Always throws InvalidOperationException; callers must not read it on a table.
      /// </summary>
      public string WidthDefaultValue {
        get { throw new InvalidOperationException(); }
      }

      /// <summary>
      /// Created on first access and reused until InvalidateGridLayout clears it.
      /// </summary>
      public AbstractGridLayoutHelper GridLayout {
        get {
          if (gridLayout == null) {
            gridLayout = AbstractGridLayoutHelper.CreateInstance(this);
          }
          return gridLayout;
        }
      }

      public void InvalidateGridLayout() {
        gridLayout = null;
      }
      #endregion

      #region ExtendedProperties
      /// <summary>
      /// The private setter swaps the whole sequence and records the old reference for undo. Unlike
      /// the layout setters, it takes no lock here and raises no property event; AddChild raises
      /// the collection event itself.
      /// </summary>
      public ISSSequence<ReferenceExtendedProperty> ExtendedProperties {
        get { return _extendedProperties; }
        private set {
          if (_extendedProperties != value) {
            Operations.CreateChangeField<AbstractReferenceTable, ISSSequence<ReferenceExtendedProperty>>(
              this, _extendedPropertiesGetter, _extendedPropertiesSetter);
            _extendedProperties = value;
          }
        }
      }
      #endregion

      /// <summary>
      /// Merges child order from the matched foreign table unless the match skips the collection. A
      /// ChildMoved event is raised only when MergeOrderWith reports that something moved.
      /// </summary>
      internal override void MergeSequencesOrder() {
        base.MergeSequencesOrder();
        AbstractReferenceTable foreign = (AbstractReferenceTable)Match.ForeignObject;

        if (!Match.SkipProperty(CollectionIndex.ExtendedProperties)) {
          if (ExtendedProperties != null
              && ExtendedProperties.MergeOrderWith(foreign.ExtendedProperties)) {
            OnCollectionUpdate(
              ExtendedPropertiesCollectionMetadata,
              UpdateReason.ChildMoved);
          }
        }
      }

      /// <summary>
      /// The extended-property collection accepts only the ReferenceExtendedProperty kind, and only
      /// when that kind allows this table as a parent.
      /// </summary>
      public override bool AcceptsKindInCollection(CollectionIndex collectionIndex, AbstractObjectKind childKind) {
        if (collectionIndex == CollectionIndex.ExtendedProperties) {
          return ReferenceExtendedProperty.Kind.Instance == childKind
                 && childKind.IsAllowedIn(this);
        } else {
          return base.AcceptsKindInCollection(collectionIndex, childKind);
        }
      }

      /// <summary>
      /// Returns the field as it stands, which may still be the empty placeholder.
      /// </summary>
      protected override ISSCollection TryGetChildCollection(CollectionIndex collectionIndex, bool skipUnloadedObjects) {
        if (collectionIndex == CollectionIndex.ExtendedProperties) return _extendedProperties;
        return base.TryGetChildCollection(collectionIndex, skipUnloadedObjects);
      }

      /// <summary>
      /// Before loading, the current sequence must be read-only, or, with the feature flag on, the
      /// collection index may hold system objects. An empty sequence is replaced by one sized to
      /// capacity. Otherwise it must hold only system-structure items, and those are copied first
      /// into a larger sequence. Example: 2 system items and a capacity of 3 give a new sequence of
      /// capacity 5 that holds the 2 system items, with loaded children added after them.
      /// </summary>
      internal override void InitializeCollectionDuringLoad(CollectionIndex collectionIndex, int capacity) {
        if (collectionIndex == CollectionIndex.ExtendedProperties) {
          if (!ServiceStudio.Common.FeatureManagement.FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly) {
            DebugExtensions.MustBeTrue(_extendedProperties.IsReadOnly);
          } else {
            DebugExtensions.MustBeTrue(_extendedProperties.IsReadOnly || collectionIndex.MayContainSystemObjects());
          }
          if (_extendedProperties.IsEmpty()) {
            _extendedProperties = Collections.CreateSSSequence<ReferenceExtendedProperty>(this, ExtendedPropertiesCollectionMetadata, capacity);
          }  else {
            DebugExtensions.MustBeTrue(_extendedProperties.All(x => x.FromSystemStructure));

            var previousList = _extendedProperties;
            _extendedProperties = Collections.CreateSSSequence<ReferenceExtendedProperty>(this, ExtendedPropertiesCollectionMetadata, capacity + previousList.Count);
            _extendedProperties.AddAll(previousList);
          }
        } else {
          base.InitializeCollectionDuringLoad(collectionIndex, capacity);
        }
      }

      public override bool ChildCollectionIsEmpty(CollectionIndex collectionIndex) {
        if (collectionIndex == CollectionIndex.ExtendedProperties) {
          return ExtendedProperties.IsEmpty();
        }

        return base.ChildCollectionIsEmpty(collectionIndex);
      }

      /// <summary>
      /// Inside DoModelChangeAffectingScopeCaches, Collections.Initialize ensures an owned
      /// sequence; the assignment goes through the private setter, so a swap is undoable. The child
      /// is then added and the result checked. The added and created notifications run only after
      /// that block returns.
      /// </summary>
      void IParent<ReferenceExtendedProperty>.AddChild(ReferenceExtendedProperty child, bool isLazyLoading) {
        OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () => {
          ExtendedProperties = Collections.Initialize(ExtendedProperties, this, ExtendedPropertiesCollectionMetadata);
          ExtendedProperties.Add(child).AndCheckResult();
        });
        OnAfterChildAdded(child);
        OnCollectionUpdate(ExtendedPropertiesCollectionMetadata, UpdateReason.ChildCreated);
      }

      /// <summary>
      /// The index is looked up before removal because OnAfterChildRemoved still needs it
      /// afterwards. A child that is not found fails the index check.
      /// </summary>
      void IParent<ReferenceExtendedProperty>.RemoveChild(ReferenceExtendedProperty child) {
        var indexInParent = _extendedProperties.IndexOf(child).AndCheckResult();
        OwnerESpace.DoModelChangeAffectingScopeCaches(false, () => {
          _extendedProperties.RemoveAt(indexInParent);
        });
        OnCollectionUpdate(ExtendedPropertiesCollectionMetadata, UpdateReason.ChildDeleted);
        OnAfterChildRemoved(child, indexInParent);
      }

      /// <summary>
      /// A change inside a child is reported upward as a ChildUpdated collection event, passing on
      /// the original metadata, owner and change-tracking flag.
      /// </summary>
      void IParent<ReferenceExtendedProperty>.OnChildUpdate(ReferenceExtendedProperty child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking) {
        OnCollectionUpdate(ExtendedPropertiesCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
        OnAfterChildUpdated(child);
      }

      /// <summary>
      /// Every extended-property child belongs to the same single collection, so the child argument
      /// does not affect the result.
      /// </summary>
      CollectionMetadata IParent<ReferenceExtendedProperty>.GetChildCollectionMetadata(ReferenceExtendedProperty child) {
        return ExtendedPropertiesCollectionMetadata;
      }

      ISSCollection<ReferenceExtendedProperty> IParent<ReferenceExtendedProperty>.GetChildCollection(ReferenceExtendedProperty child) {
        return ExtendedProperties;
      }
    }
  }
}
