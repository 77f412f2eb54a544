/*
 * Models one output column of a group-by operation: an aggregation kind applied to a source
 * expression, with a data type derived from the two and a name that can follow the expression. The
 * data type is a cached value. Changing the expression or the aggregation kind marks it invalid,
 * and the next read of Type recomputes it through CalculateType. The name is stored with a
 * CustomName/CustomNameIsSuffix pair. When the name starts with a prefix taken from the
 * expression, only the rest is kept as a suffix, and three reentrancy flags stop name and pair
 * updates from recursing into each other. Each Set... method records undo through
 * Operations.CreateChangeField under the write lock and then raises a property update. Load, save,
 * undo serialization, merge and reference rebinding read and write the same backing fields.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using BridaNia.Model.Implementation;
using BridaNia.Model.Implementation.Enumerations;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using ServiceStudio.Common.FeatureManagement;
using ServiceStudio.Expressions;
using ServiceStudio.Import;
using ServiceStudio.Merge;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Scope;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.Verify;
using C5;
using BridaNia.Model.Logic.Aggregates;
using ServiceStudio.Model.API;
using BridaNia.Model;
using BridaNia.Model.Types;
using ServiceStudio.ModelFeatures;
using ServiceStudio.Model.Interfaces;
using BridaNia.Model.Enumerations;
using M = ServiceStudio.Model;
using AggregationType = BridaNia.Model.Implementation.Enumerations.AggregationType;

namespace ServiceStudio.Model {
   public sealed partial class AggregateAttribute : AbstractObject, IAggregateAttribute, IReferedInScope, IAttributeReferenceProvider, IObjectWithWritableName, IObjectWithCalculatedName, IObjectWithPropertiesReferedByName, IParent<AttributeReference>, IParent<AbstractMetadata> {
       /// <summary>
       /// Set by InnerRefreshState while it rebuilds the name after CustomName or
       /// CustomNameIsSuffix changed, so RefreshNameCacheProperties does not write a re-split pair
       /// back over the values that were just set.
       /// </summary>
       private bool settingNameCacheProperties;
       /// <summary>
       /// Set while CustomName/CustomNameIsSuffix are being derived from the name. It makes
       /// RefreshName, RefreshNameCacheProperties and TryCalculateNameWhileLoading back off, so the
       /// writes they trigger do not loop back into a rename.
       /// </summary>
       private bool settingName;
       /// <summary>
       /// It also makes the Name getter's RefreshName call return at once. Without it, SetName
       /// reading Name while _name is still null would start RefreshName again without end.
       /// </summary>
       private bool refreshingName; // set while the name is being refreshed
      /// <summary>
      /// Null until the first SetName, OnAfterLoad or undo read; the Name getter fills it lazily
      /// when it is null.
      /// </summary>
      private string _name;
      private AbstractExpression _originalAttribute;
      private AggregationType _aggregationType;
      /// <summary>
      /// Trust this only while _typeValueIsValid is true; otherwise the Type getter replaces it
      /// with CalculateType's result.
      /// </summary>
      private AbstractType _type;
      /// <summary>
      /// Holds the name of a type reference that could not be resolved. SetType clears it whenever
      /// a non-null type is assigned, and the XML save writes it only while _type is null.
      /// </summary>
      private PreviousValue _previousTypeValue;
      /// <summary>
      /// With _customNameIsSuffix false this is the whole name; with it true the name is
      /// GetNamePrefix() followed by this text.
      /// </summary>
      private string _customName;
      private bool _customNameIsSuffix;
      /// <summary>
      /// Both child collections start as shared empty instances; AddChild or
      /// InitializeCollectionDuringLoad swaps in a real collection before the first item is stored.
      /// </summary>
      private ISSCollection<AttributeReference> _attributesInPreview = Collections.EmptyCollection<AttributeReference>();
      private ISSSequence<AbstractMetadata> _metadata = Collections.EmptySequence<AbstractMetadata>();
      /// <summary>
      /// False means _type is stale. It is read from undo data or loaded as the inverse of the
      /// TypeWasSkipped attribute, and it is set back to true by RefreshCacheProperties or
      /// OnAfterLoad.
      /// </summary>
      private bool _typeValueIsValid;
      /// <summary>
      /// Per-instance cache for the Properties getter, built on its first read.
      /// </summary>
      private IEnumerable<PropertyDescriptor> properties;
      /// <summary>
      /// The three static lists are shared by every instance and built lazily by
      /// SpecificPropertyCollection and PropertyCollection.
      /// </summary>
      private static List<IPropertyDescriptor> specificProperties;
      private static List<IPropertyDescriptor> inheritedProperties;
      private static List<IPropertyDescriptor> propertyCollection;
      /// <summary>
      /// The casts convert between the two AggregationType enums by underlying numeric value, so
      /// each member must carry the same number in both enums.
      /// </summary>
      BridaNia.Model.Enumerations.AggregationType IAggregateAttribute.AggregationType { get { return (BridaNia.Model.Enumerations.AggregationType)AggregationType; } set { AggregationType = (BridaNia.Model.Implementation.Enumerations.AggregationType)value; } }
      IExpression IAggregateAttribute.Attribute { get { return OriginalAttribute; } }
      /// <summary>
      /// The API takes expression text; SetOriginalAttribute(string) turns it into an expression
      /// through AbstractExpression.SetExpression.
      /// </summary>
      void IAggregateAttribute.SetAttribute(string value) { SetOriginalAttribute(value); }
      ITypeSignature IAggregateAttribute.DataType { get { return Type; } }
      /// <summary>
      /// Writing the name through the API uses SetReason.PropertyChanged, so NameClash may alter
      /// the requested value.
      /// </summary>
      string IAggregateAttribute.Name { get { return Name; } set { SetName(value); } }
      IEnumerable<string> IAggregateAttribute.TextResourcesIds { get { return GetTextResourcesIds(); } }
      /// <summary>
      /// Each read builds a new wrapper whose first delegate reads Metadata lazily, so it sees the
      /// collection swapped in by a later AddChild.
      /// </summary>
      ISequence<IMetadata> IAggregateAttribute.Metadata { get { return new SequenceOfModelObjects<BridaNia.Model.IMetadata, AbstractMetadata>(() => Metadata, c => c); } }
      /// <summary>
      /// When there are no text resources, an empty sequence is returned instead of null.
      /// </summary>
      IEnumerable<ITextResource> IAggregateAttribute.TextResources { get { return TextResources?.Resources ?? Enumerable.Empty<ITextResource>(); } }
      T IAggregateAttribute.CreateMetadata<T>(string name, string managedBy) { return ModelFactory.Create<T>(this, null, name, managedBy); }
      void IAggregateAttribute.CreateOrUpdateTranslation(Culture culture, string id, string value) { CreateOrUpdateTranslation(culture.ToCultureInfo(), id, value); }
      void IAggregateAttribute.SetTranslationBehavior(string id, TranslationBehavior behavior) { CreateOrUpdateTranslationBehavior(id, behavior); }
      /// <summary>
      /// Clears the top-level scope caches of the parent GroupBy rather than caches held by this
      /// attribute.
      /// </summary>
      void IReferedInScope.InvalidateTopLevelScopeEntriesCachesOfPossibleReferers() {
         Parent.InvalidateTopLevelScopeEntriesCaches();
      }
      /// <summary>
      /// Only changes to the preview collection reach the GroupBy. A child update passes false,
      /// while creation, deletion and reordering pass true.
      /// </summary>
      protected override void OnAfterCollectionUpdate(CollectionMetadata collection, UpdateReason reason) {
         base.OnAfterCollectionUpdate(collection, reason);
         if (collection == AttributesInPreviewCollectionMetadata) {
            Parent.NotifyConsumerOfViewUpdate(reason != UpdateReason.ChildUpdated);
         }
      }
      /// <summary>
      /// Runs before the base refresh. It bumps the view generation of every preview reference,
      /// notifies the GroupBy when any of them is visible, reports a rename to the owning data set,
      /// and invalidates the cached type when the expression or the aggregation kind was set.
      /// </summary>
      internal override void RefreshState(RefreshReason reason, Func<PropertyMetadata, bool> wasSet, Func<string, IImportAdditionalData> additionalDataGetter) {
         foreach (AttributeReference attrRef in AttributesInPreview) {
            attrRef.IncreaseViewGeneration();
         }
         if (AttributesInPreview.Any(attrRef => attrRef.IsVisible)) {
            Parent.NotifyConsumerOfViewUpdate(false);
         }
         if (wasSet(NamePropertyMetadata)) {
            ParentDataSet.OnRenameInternalObjectReferedInScope(this);
         }
         // Either input can change the output type. Marking the cache invalid makes the next Type
         // read run CalculateType again.
         if (wasSet(OriginalAttributePropertyMetadata) || wasSet(AggregationTypePropertyMetadata)) {
            InvalidateType();
         }
         base.RefreshState(reason, wasSet, additionalDataGetter);
      }
      /// <summary>
      /// Either change alters what this column computes, so DataTable is told after the base update
      /// handling has run.
      /// </summary>
      protected override void InnerOnPropertyUpdate(PropertyMetadata metadata) {
         base.InnerOnPropertyUpdate(metadata);
         if (metadata == OriginalAttributePropertyMetadata || metadata == AggregationTypePropertyMetadata) {
            DataTable.OnAttributeExpressionDefinitionChanged(this);
         }
      }
      /// <summary>
      /// Reports an aggregation that does not accept the expression's type. The check is skipped
      /// while the expression or its type is missing; CalculateType returns null in the same case.
      /// </summary>
      internal override void InnerVerify(Action<VerifyMessage> addMessage) {
         if (OriginalAttribute != null && OriginalAttribute.Type != null && !AggregationType.SupportsArgumentType(OriginalAttribute.Type.Type)) {
            addMessage(new VerifyMessage(this, VerifyMessageId.InvalidDataTypeInAggregation, AggregationType.DisplayName(), OriginalAttribute.DisplayName, OriginalAttribute.Type.Type.DisplayName));
         }
      }
      /// <summary>
      /// Dependencies are dropped before deletion goes on, while Parent and the data set above it
      /// can still be reached.
      /// </summary>
      protected override void OnStartingToDelete() {
         base.OnStartingToDelete();
         DataTable.OnDeleteOriginalAttributeDependency(this);
         Nodes.AbstractDataSet.OnDeleteInternalObjectReferedInScope(this);
      }
      #region Properties
      /// <summary>
      /// The expression and the aggregation kind are always read-only for this property check,
      /// whatever the base class decides.
      /// </summary>
      internal override bool PropertyIsReadOnly(PropertyDescriptor prop) { return prop == OriginalAttributePropertyDescriptor || prop == AggregationTypePropertyDescriptor || base.PropertyIsReadOnly(prop); }
      /// <summary>
      /// All the attributes of the entity, structure or expression in which the attribute is defined.
      /// <seealso cref="AttributesInPreview"/>
      /// </summary>
      public IEnumerable<AttributeReference> PreviewAttributes { get { return AttributesInPreview; } }
      #endregion
      #region Private Properties
      /// <summary>
      /// Walks up from the GroupBy parent two more levels to the owning data set, which
      /// RefreshState uses to report renames.
      /// </summary>
      Nodes.AbstractDataSet ParentDataSet => Parent.Parent.Parent;
      /// <summary>
      /// Returns null without an expression or without a typed expression. Otherwise the
      /// aggregation kind maps the argument type to its output type.
      /// </summary>
      AbstractType CalculateType() {
         if (OriginalAttribute == null || OriginalAttribute.Type == null) {
            return null;
         }
         return AggregationType.TryGetOutputType(OriginalAttribute.Type.Type);
      }
      #endregion
      #region ObjectKind
      [DebuggerNonUserCode]
      public sealed override AbstractObjectKind AbstractObjectKind { get { return Kind.Instance; } }
      /// <summary>
      /// Static description of the object kind, shared by all instances: XML tag, display name,
      /// icon, default name, and the properties and child collections the kind exposes.
      /// </summary>
      public sealed class Kind : AbstractObjectKind<Kind> {
         private static readonly Icon _icon;
         public override string TagName { get { return "AggregateAttribute"; } }
         public override string DisplayName { get { return "Aggregate Attribute"; } }
         public override Icon Icon {  get { return _icon; } }
         public override bool ExcludeFromAutoDoc { get { return true; } }
         static Kind() {
            // The icon is loaded once, when the kind class is first used.
            _icon = ModelExtensions.ToIcon("ServiceStudio.Framework/Images/StructureAttribute.ico");
         }
         protected override AbstractObject CreateInstanceFromLoader(ObjectKey key) { return new AggregateAttribute(key); }
         protected override AbstractObject CreateInstanceOnMerge(ObjectKey key) { return new AggregateAttribute(key); }
         /// <summary>
         /// The base rule must pass and the parent must be a GroupBy; any other parent kind is
         /// refused.
         /// </summary>
         public override bool IsAllowedInKind(AbstractObjectKind parentKind) {
            return BaseIsAllowedInKind(parentKind) && parentKind == DataSetOperations.GroupBy.Kind.Instance;
         }
         public override string DefaultName { get { return "Attribute"; } }
         public override string DocName { get { return "AggregateAttribute"; } }
         /// <summary>
         /// Marks the attribute as a top-level scope entry, so the scope cache and AsScopeEntry
         /// below take part in name resolution.
         /// </summary>
         public override bool IsTopLevelScopeEntry { get { return true; } }
         public override BridaNia.Model.Implementation.SoftwareUnitClass SoftwareUnitClass { get { return SoftwareUnitClass.DataStructure; } }
         /// <summary>
         /// Six pairs are listed here. PreviousTypeValue is left out, while the instance Properties
         /// list includes it.
         /// </summary>
         public override IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> Properties {
            get {
               yield return Pair.Create((PropertyDescriptor) NamePropertyDescriptor, NamePropertyMetadata);
               yield return Pair.Create((PropertyDescriptor) OriginalAttributePropertyDescriptor, OriginalAttributePropertyMetadata);
               yield return Pair.Create((PropertyDescriptor) AggregationTypePropertyDescriptor, AggregationTypePropertyMetadata);
               yield return Pair.Create((PropertyDescriptor) TypePropertyDescriptor, TypePropertyMetadata);
               yield return Pair.Create((PropertyDescriptor) CustomNamePropertyDescriptor, CustomNamePropertyMetadata);
               yield return Pair.Create((PropertyDescriptor) CustomNameIsSuffixPropertyDescriptor, CustomNameIsSuffixPropertyMetadata);
            }
         }
         public override IEnumerable<BridaNia.RuntimeCommon.Triplet<string, bool, string>> RuntimeProperties { get { return Enumerable.Empty<Triplet<string, bool, string>>(); } }
         /// <summary>
         /// Lists the preview and metadata collections only; ChildCollections on the instance also
         /// yields the text resources and the expression slot.
         /// </summary>
         public override IEnumerable<CollectionMetadata> Children { get { yield return AttributesInPreviewCollectionMetadata; yield return MetadataCollectionMetadata; } }
      }
      #endregion
      #region Properties
      /// <summary>
      /// Each getter/setter pair is passed to Operations.CreateChangeField, which uses them to
      /// capture and restore the field for undo without going through the setters.
      /// </summary>
      private static readonly Func<AggregateAttribute, string> _nameGetter = (obj) => obj._name;
      private static readonly Action<AggregateAttribute, string> _nameSetter = (obj, val) => { obj._name = val; };
      private static readonly Func<AggregateAttribute, AggregationType> _aggregationTypeGetter = (obj) => obj._aggregationType;
      private static readonly Action<AggregateAttribute, AggregationType> _aggregationTypeSetter = (obj, val) => { obj._aggregationType = val; };
      private static readonly Func<AggregateAttribute, AbstractType> _typeGetter = (obj) => obj._type;
      private static readonly Action<AggregateAttribute, AbstractType> _typeSetter = (obj, val) => { obj._type = val; };
      private static readonly Func<AggregateAttribute, PreviousValue> _previousTypeValueGetter = (obj) => obj._previousTypeValue;
      private static readonly Action<AggregateAttribute, PreviousValue> _previousTypeValueSetter = (obj, val) => { obj._previousTypeValue = val; };
      private static readonly Func<AggregateAttribute, string> _customNameGetter = (obj) => obj._customName;
      private static readonly Action<AggregateAttribute, string> _customNameSetter = (obj, val) => { obj._customName = val; };
      private static readonly Func<AggregateAttribute, bool> _customNameIsSuffixGetter = (obj) => obj._customNameIsSuffix;
      private static readonly Action<AggregateAttribute, bool> _customNameIsSuffixSetter = (obj, val) => { obj._customNameIsSuffix = val; };
      /// <summary>
      /// Order matters: normalize, resolve clashes only for user edits (merges keep the foreign
      /// name as is), announce the change with the old Name, record undo, write, re-split the name,
      /// then notify.
      /// </summary>
      private void SetName(string value, SetReason reason) {
         value = StringUtils.FixEmptyStringAndRemoveNewLines(value);
         if (reason == SetReason.PropertyChanged) {
            value = NameClash(this, value);
         }
         if (_name != value) {
            EnterWriteLock();
            try {
               // The before-change callback can be skipped for the whole module through
               // OwnerESpace.SkipOnBeforeNameChange.
               if (!OwnerESpace.SkipOnBeforeNameChange) {
                  CallOnBeforeNameChange(Name, value, reason);
               }
               // The undo record is taken before the write so that it captures the old value.
               Operations.CreateChangeField<AggregateAttribute, string>(this, _nameGetter, _nameSetter, NamePropertyDescriptor.PropertyCSharpType);
               _name = value;
               // CustomName and CustomNameIsSuffix are re-derived before listeners see the new
               // name, so they never observe a stale pair.
               RefreshNameCacheProperties();
               OnPropertyUpdate(NamePropertyMetadata);
            } finally {
               ExitWriteLock();
            }
         } else {
            // An unchanged name is still re-split, because the prefix comes from the expression
            // and can differ from the last split.
            RefreshNameCacheProperties();
         }
      }
      /// <summary>
      /// Has no name-style normalization. The update notification is left out when
      /// SkipPropertyUpdate returns true for the new expression, but the undo record is still
      /// taken.
      /// </summary>
      private void SetOriginalAttribute(AbstractExpression value, SetReason reason) {
         if (_originalAttribute != value) {
            EnterWriteLock();
            try {
               Operations.CreateChangeField<AggregateAttribute, AbstractExpression>(this, _originalAttributeGetter, _originalAttributeSetter, OriginalAttributePropertyDescriptor.PropertyCSharpType);
               _originalAttribute = value;
               if (!SkipPropertyUpdate(value)) {
                  OnPropertyUpdate(OriginalAttributePropertyMetadata);
               }
            } finally {
               ExitWriteLock();
            }
         }
      }
      private void SetAggregationType(AggregationType value, SetReason reason) {
         if (_aggregationType != value) {
            EnterWriteLock();
            try {
               Operations.CreateChangeField<AggregateAttribute, AggregationType>(this, _aggregationTypeGetter, _aggregationTypeSetter, AggregationTypePropertyDescriptor.PropertyCSharpType);
               _aggregationType = value;
               OnPropertyUpdate(AggregationTypePropertyMetadata);
            } finally {
               ExitWriteLock();
            }
         }
      }
      /// <summary>
      /// HandleTypeChange sees the old and new type before anything changes, and its actions run
      /// only after the update notification. The new type gains this attribute as a referer before
      /// the old one loses it.
      /// </summary>
      private void SetType(AbstractType value, SetReason reason) {
         if (_type != value) {
            EnterWriteLock();
            try {
               var typeChangeActions = AbstractType.HandleTypeChange(this, _type, value);
               AbstractType previousType = _type;
               Operations.CreateChangeField<AggregateAttribute, AbstractType>(this, _typeGetter, _typeSetter, TypePropertyDescriptor.PropertyCSharpType);
               _type = value;
               if (_type != null) {
                  _type.AddReferer(this);
               }
               if (previousType != null) {
                  previousType.RemoveReferer(this);
               }
               // A null type remembers the old type by name only when a reference replacement
               // removed it from a live object. A null set for any other reason leaves
               // PreviousTypeValue as it was, and any non-null type clears it.
               if (value == null) {
                  if (reason == SetReason.ReferenceReplaced && !IsZombie) {
                     PreviousTypeValue = new PreviousValue(this, previousType);
                  }
               } else {
                  PreviousTypeValue = null;
               }
               OnPropertyUpdate(TypePropertyMetadata);
               if (typeChangeActions != null) {
                  typeChangeActions.Apply(action => action());
               }
            } finally {
               ExitWriteLock();
            }
         }
      }
      /// <summary>
      /// The old value is unregistered before the change and the new one registered after it, so
      /// the module tracks at most one named reference per attribute for this property.
      /// </summary>
      private void SetPreviousTypeValue(PreviousValue value, SetReason reason) {
         if (_previousTypeValue != value) {
            EnterWriteLock();
            try {
               if (_previousTypeValue != null) {
                  OwnerESpace.UnregisterNamedReference(this, _previousTypeValue);
               }
               Operations.CreateChangeField<AggregateAttribute, PreviousValue>(this, _previousTypeValueGetter, _previousTypeValueSetter, PreviousTypeValuePropertyDescriptor.PropertyCSharpType);
               _previousTypeValue = value;
               if (_previousTypeValue != null) {
                  OwnerESpace.RegisterNamedReference(this, _previousTypeValue);
               }
               OnPropertyUpdate(PreviousTypeValuePropertyMetadata);
            } finally {
               ExitWriteLock();
            }
         }
      }
      /// <summary>
      /// Normalized the same way as the name but without clash resolution, since the full name goes
      /// through SetName later.
      /// </summary>
      private void SetCustomName(string value, SetReason reason) {
         value = StringUtils.FixEmptyStringAndRemoveNewLines(value);
         if (_customName != value) {
            EnterWriteLock();
            try {
               Operations.CreateChangeField<AggregateAttribute, string>(this, _customNameGetter, _customNameSetter, CustomNamePropertyDescriptor.PropertyCSharpType);
               _customName = value;
               OnPropertyUpdate(CustomNamePropertyMetadata);
            } finally {
               ExitWriteLock();
            }
         }
      }
      private void SetCustomNameIsSuffix(bool value, SetReason reason) {
         if (_customNameIsSuffix != value) {
            EnterWriteLock();
            try {
               Operations.CreateChangeField<AggregateAttribute, bool>(this, _customNameIsSuffixGetter, _customNameIsSuffixSetter, CustomNameIsSuffixPropertyDescriptor.PropertyCSharpType);
               _customNameIsSuffix = value;
               OnPropertyUpdate(CustomNameIsSuffixPropertyMetadata);
            } finally {
               ExitWriteLock();
            }
         }
      }
      /// <summary>
      /// While loading, TryCalculateNameWhileLoading fills _name without an undo record or a
      /// notification. Otherwise RefreshName goes through SetName, which records undo and notifies.
      /// </summary>
      public sealed override string Name { [DebuggerNonUserCode] get { if (_name == null && !TryCalculateNameWhileLoading()) { RefreshName(); } return _name; } }
      public void SetName(string value) { SetName(value, SetReason.PropertyChanged); }
      public AggregationType AggregationType {[DebuggerNonUserCode] get { return _aggregationType; } set { SetAggregationType(value, SetReason.PropertyChanged); } }
      /// <summary>
      /// Reading the type can recompute it. That happens only when the module allows cache
      /// refreshes and the command lock can be taken without waiting; Monitor is reentrant, so the
      /// thread already holding it succeeds. Otherwise the stored, possibly stale, value is
      /// returned.
      /// </summary>
      public AbstractType Type {[DebuggerNonUserCode] get {
         if (OwnerESpace.CanRefreshCachePropertiesNow && Monitor.TryEnter(typeof(Commands.Command))) {
            try {
               RefreshCacheProperties();
            } finally {
               Monitor.Exit(typeof(Commands.Command));
            }
         }
         return _type;
      } private set { SetType(value, SetReason.PropertyChanged); } }
      public PreviousValue PreviousTypeValue {[DebuggerNonUserCode] get { return _previousTypeValue; } private set { SetPreviousTypeValue(value, SetReason.PropertyChanged); } }
      /// <summary> Do not use this property. </summary>
      public string CustomName {[DebuggerNonUserCode] get { return _customName; } set { SetCustomName(value, SetReason.PropertyChanged); } }
      /// <summary> Do not use this property. </summary>
      public bool CustomNameIsSuffix {[DebuggerNonUserCode] get { return _customNameIsSuffix; } set { SetCustomNameIsSuffix(value, SetReason.PropertyChanged); } }
      #endregion
      #region Specific getter re-typers (means on subclasses re-types questionable)
      /// <summary>For the cases in which the question would be the same as: this is GroupBy parent</summary>
      public DataSetOperations.GroupBy Parent { [DebuggerNonUserCode] get { return (DataSetOperations.GroupBy) GetParent(); } }
      #endregion
      #region Visitor
      /// <summary>Called when this object is going to be the target of an action</summary>
      /// <seealso cref="Execute"/>
      public sealed override void Execute(ParentDependentAction action) {
         // The action receives the GroupBy parent together with this attribute.
         action.Execute(Parent, this);
      }
      /// <summary>Base implementation of a visitor.</summary>
      /// <seealso cref="Visit"/>
      [DebuggerNonUserCode]
      public sealed override void Accept(Visitor visitor) { visitor.Visit(this); }
      [DebuggerNonUserCode]
      protected sealed override VisitorResult CallOnEnterOfVisitor(RecursiveVisitor visitor) { return visitor.OnEnter(this); }
      [DebuggerNonUserCode]
      protected sealed override void CallOnExitOfVisitor(RecursiveVisitor visitor) { visitor.OnExit(this); }
      #endregion
      #region Properties that support verify, merge, ...
      private static readonly PropertyMetadata NamePropertyMetadata = new PropertyMetadata("Name", "Name", true, string.Empty, false, false, false, false, false, false, true, false, false, false, false, true, false, false, null);
      private static readonly PropertyMetadata OriginalAttributePropertyMetadata = new PropertyMetadata("OriginalAttribute", "Attribute", false, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, false, null);
      private static readonly PropertyMetadata AggregationTypePropertyMetadata = new PropertyMetadata("AggregationType", "AggregationType", false, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, false, null);
      private static readonly PropertyMetadata TypePropertyMetadata = new PropertyMetadata("Type", "DataType", false, string.Empty, true, true, true, true, false, true, false, false, false, false, false, false, false, true, null);
      /// <summary>
      /// Has no backing field. The XML save writes it as true when Type was not saved, and the load
      /// stores its inverse in _typeValueIsValid, so a skipped type is recomputed.
      /// </summary>
      private static readonly PropertyMetadata TypeWasSkippedPropertyMetadata = new PropertyMetadata("TypeWasSkipped", null, false, string.Empty, false, false, false, false, true, false, true, false, true, true, false, true, false, true, null);
      private static readonly PropertyMetadata PreviousTypeValuePropertyMetadata = new PropertyMetadata("PreviousTypeValue", "", false, string.Empty, true, false, false, false, true, false, true, false, false, false, false, false, false, true, null);
      private static readonly PropertyMetadata CustomNamePropertyMetadata = new PropertyMetadata("CustomName", "", false, string.Empty, false, false, false, false, false, true, true, false, false, false, false, false, false, true, null);
      private static readonly PropertyMetadata CustomNameIsSuffixPropertyMetadata = new PropertyMetadata("CustomNameIsSuffix", "", false, string.Empty, false, false, false, false, false, true, true, false, false, false, false, false, false, true, null);
      /// <summary>
      /// The descriptor's setter goes through SetName(string), so grid edits get the same clash
      /// resolution as API edits.
      /// </summary>
      protected static readonly M.PropertyDescriptors.NamePropertyDescriptor<AggregateAttribute> NamePropertyDescriptor = new NamePropertyDescriptor<AggregateAttribute>(new PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.AbstractString, "Name", "Name", null, null, false, false, true, true, true, false, false, obj => null, null), o => NamePropertyMetadata, obj => obj.Name, (obj, val) => obj.SetName(val));
      /// <summary>
      /// Has no setter delegate: the expression is changed through AbstractExpression.SetExpression
      /// and stored through AddExpression. Its collection index links the expression to its child
      /// slot.
      /// </summary>
      public static readonly ExpressionPropertyDescriptor<AggregateAttribute> OriginalAttributePropertyDescriptor = new ExpressionPropertyDescriptor<AggregateAttribute>(new PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.Expression, "OriginalAttribute", "Attribute", null, null, false, false, false, true, true, false, false, obj => null, null), o => OriginalAttributePropertyMetadata, obj => obj.OriginalAttribute, null, null, CollectionIndex.OriginalAttribute, OriginalAttributePropertyMetadata, false);
      /// <summary>
      /// Its default comes from AggregationTypeDefaultValue, which is the enum's default member.
      /// </summary>
      private static readonly EnumPropertyDescriptor<AggregateAttribute, AggregationType> AggregationTypePropertyDescriptor = new EnumPropertyDescriptor<AggregateAttribute, AggregationType>(new PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.AggregationType, "AggregationType", "Aggregation Type", null, null, false, false, false, true, true, false, false, obj => ((AggregateAttribute) obj).AggregationTypeDefaultValue, null), o => AggregationTypePropertyMetadata, obj => obj.AggregationType, (obj, val) => obj.AggregationType = val);
      /// <summary>
      /// Also given PreviousTypeValue accessors, which GetValueByPreviousValue and
      /// CoerceValueAndKeepPrevious in InnerRefreshState rely on to resolve or keep an unresolved
      /// type by name.
      /// </summary>
      private static readonly TypePropertyDescriptor<AggregateAttribute, AbstractType> TypePropertyDescriptor = new TypePropertyDescriptor<AggregateAttribute, AbstractType>(new PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.DataType, "Type", "Data Type", null, null, true, false, true, false, false, true, false, obj => null, null), o => TypePropertyMetadata, obj => obj.Type, (obj, val) => obj.Type = val, obj => obj.PreviousTypeValue, (obj, val) => obj.PreviousTypeValue = val);
      /// <summary>
      /// Bound to TypePropertyDescriptor, the property whose unresolved value it holds.
      /// </summary>
      private static readonly PreviousValuePropertyDescriptor<AggregateAttribute> PreviousTypeValuePropertyDescriptor = new PreviousValuePropertyDescriptor<AggregateAttribute>(new PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.PreviousValue, "PreviousTypeValue", "PreviousTypeValue", null, null, true, false, false, false, false, false, false, obj => null, null), o => PreviousTypeValuePropertyMetadata, obj => obj.PreviousTypeValue, TypePropertyDescriptor);
      private static readonly StringPropertyDescriptor<AggregateAttribute> CustomNamePropertyDescriptor = new StringPropertyDescriptor<AggregateAttribute>(new PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.String, "CustomName", "CustomName", null, null, false, false, false, false, false, true, false, obj => null, null), o => CustomNamePropertyMetadata, obj => obj.CustomName, (obj, val) => obj.CustomName = val, false);
      private static readonly BooleanPropertyDescriptor<AggregateAttribute> CustomNameIsSuffixPropertyDescriptor = new BooleanPropertyDescriptor<AggregateAttribute>(new PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.Boolean, "CustomNameIsSuffix", "CustomNameIsSuffix", null, null, false, false, false, false, false, false, false, obj => false, null), o => CustomNameIsSuffixPropertyMetadata, obj => obj.CustomNameIsSuffix, (obj, val) => obj.CustomNameIsSuffix = val);
      /// <summary>
      /// Built once per instance: base descriptors first, then the seven specific ones in a fixed
      /// order, copied to an array.
      /// </summary>
      public sealed override IEnumerable<PropertyDescriptor> Properties { get { if (properties == null) properties = base.Properties.Concat(new PropertyDescriptor[] { NamePropertyDescriptor, OriginalAttributePropertyDescriptor, AggregationTypePropertyDescriptor, TypePropertyDescriptor, PreviousTypeValuePropertyDescriptor, CustomNamePropertyDescriptor, CustomNameIsSuffixPropertyDescriptor }).ToArray(); return properties; } }
      /// <summary>
      /// Checks the seven specific descriptors by name in turn and falls back to the base lookup
      /// for any other name.
      /// </summary>
      public override PropertyDescriptor GetPropertyByName(string name) {
         if (name == NamePropertyDescriptor.Name) return NamePropertyDescriptor; if (name == OriginalAttributePropertyDescriptor.Name) return OriginalAttributePropertyDescriptor; if (name == AggregationTypePropertyDescriptor.Name) return AggregationTypePropertyDescriptor; if (name == TypePropertyDescriptor.Name) return TypePropertyDescriptor; if (name == PreviousTypeValuePropertyDescriptor.Name) return PreviousTypeValuePropertyDescriptor; if (name == CustomNamePropertyDescriptor.Name) return CustomNamePropertyDescriptor; if (name == CustomNameIsSuffixPropertyDescriptor.Name) return CustomNameIsSuffixPropertyDescriptor; return base.GetPropertyByName(name);
      }
      /// <summary>
      /// An unresolved type reference is reported only when the Type property is visible to the
      /// user. At that point Type is expected to be null, and the message quotes the previously
      /// used name.
      /// </summary>
      protected override void ValidateProperties(Action<VerifyMessage> addMessage) {
         base.ValidateProperties(addMessage);
         OriginalAttributePropertyDescriptor.Validate(this, addMessage);
         if (PreviousTypeValue != null && PropertyIsUserVisible(TypePropertyDescriptor)) {
            DebugExtensions.MustNotBeSet(Type);
            addMessage(new VerifyMessage(this, TypePropertyDescriptor, VerifyMessageId.InvalidOptionalPropertyValue_PropertyIn_WithPrevious, TypePropertyDescriptor.GetDisplayName(this), PreviousTypeValue.PreviousNameUsedInReference));
         }
      }
      #endregion
      #region accepted children
      /// <summary>
      /// Answers for descendants at any depth, so IIntermediateObject also covers the preview
      /// collection, whose children may hold such objects. An unlisted type yields nothing and is
      /// only checked against the element-selector types.
      /// </summary>
      [DebuggerNonUserCode]
      public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type>() {
         if (typeof(Type) == typeof(AttributeReference)) {
            yield return AttributesInPreviewCollectionMetadata; yield break;
         } else if (typeof(Type) == typeof(IIntermediateObject)) {
            yield return MetadataCollectionMetadata; yield return AttributesInPreviewCollectionMetadata; yield break;
         } else if (typeof(Type) == typeof(IObjectWithMetadata)) {
            yield return AttributesInPreviewCollectionMetadata; yield break;
         } else if (typeof(Type) == typeof(IObjectWithPropertiesReferedByName)) {
            yield return AttributesInPreviewCollectionMetadata; yield break;
         }
         CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
      }
      /// <summary>
      /// Direct children only: here IIntermediateObject maps to the metadata collection alone.
      /// </summary>
      [DebuggerNonUserCode]
      public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>() {
         if (typeof(Type) == typeof(AttributeReference)) {
            yield return AttributesInPreviewCollectionMetadata; yield break;
         } else if (typeof(Type) == typeof(IIntermediateObject)) {
            yield return MetadataCollectionMetadata; yield break;
         } else if (typeof(Type) == typeof(IObjectWithMetadata)) {
            yield return AttributesInPreviewCollectionMetadata; yield break;
         } else if (typeof(Type) == typeof(IObjectWithPropertiesReferedByName)) {
            yield return AttributesInPreviewCollectionMetadata; yield break;
         }
         CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
      }
      #endregion
      #region IParent<AttributeReference> members
      private static readonly Func<AggregateAttribute, ISSCollection<AttributeReference>> _attributesInPreviewGetter = (obj) => obj._attributesInPreview;
      private static readonly Action<AggregateAttribute, ISSCollection<AttributeReference>> _attributesInPreviewSetter = (obj, val) => { obj._attributesInPreview = val; };
      /// <summary>
      /// Records undo but takes no lock and raises no update. AddChild assigns it inside
      /// DoModelChangeAffectingScopeCaches, which supplies that context.
      /// </summary>
      public ISSCollection<AttributeReference> AttributesInPreview { get { return _attributesInPreview; } private set { if (_attributesInPreview != value) { Operations.CreateChangeField<AggregateAttribute, ISSCollection<AttributeReference>>(this, _attributesInPreviewGetter, _attributesInPreviewSetter); _attributesInPreview = value; } } }
      private static readonly Func<AggregateAttribute, ISSSequence<AbstractMetadata>> _metadataGetter = (obj) => obj._metadata;
      private static readonly Action<AggregateAttribute, ISSSequence<AbstractMetadata>> _metadataSetter = (obj, val) => { obj._metadata = val; };
      public ISSSequence<AbstractMetadata> Metadata { get { return _metadata; } private set { if (_metadata != value) { Operations.CreateChangeField<AggregateAttribute, ISSSequence<AbstractMetadata>>(this, _metadataGetter, _metadataSetter); _metadata = value; } } }
#pragma warning disable C3007 // Identifiers must be unique within the system. They cannot duplicate a reserved word or a named element that already exists.
      private static readonly CollectionMetadata AttributesInPreviewCollectionMetadata = new CollectionMetadata(CollectionIndex.AttributesInPreview, null, false, false, false, false, false, false, false, null, "All", false, typeof(AttributeReference.Kind), false, false, false, false, false, false, false, false, false, false);
      private static readonly CollectionMetadata MetadataCollectionMetadata = new CollectionMetadata(CollectionIndex.Metadata, null, false, false, true, false, false, false, false, null, "All", false, typeof(AbstractMetadataKind), false, true, false, false, true, false, false, false, false, false);
#pragma warning restore C3007 // Identifiers must be unique within the system. They cannot duplicate a reserved word or a named element that already exists.
      /// <summary>
      /// Aligns the order of the metadata items with the matched foreign object. ChildMoved is
      /// raised only when MergeOrderWith reports that the order changed.
      /// </summary>
      internal override void MergeSequencesOrder() {
         base.MergeSequencesOrder();
         AggregateAttribute localMatch = (AggregateAttribute)Match.ForeignObject;
         if (!Match.SkipProperty(CollectionIndex.Metadata) && Metadata != null && Metadata.MergeOrderWith(localMatch.Metadata)) {
            OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildMoved);
         }
      }
      /// <summary>
      /// Four collections are walked as children: text resources, preview references, metadata, and
      /// the single-slot expression collection.
      /// </summary>
      public sealed override IEnumerable<CollectionMetadata> ChildCollections {
         get {
            yield return TextResourcesCollectionMetadata;
            yield return AttributesInPreviewCollectionMetadata;
            yield return MetadataCollectionMetadata;
            yield return OriginalAttributeCollectionMetadata;
         }
      }
      /// <summary>
      /// Previews accept only the AttributeReference kind, metadata any metadata kind, and the
      /// expression slot any expression kind. Each case also asks the kind whether it is allowed
      /// under this attribute.
      /// </summary>
      public override bool AcceptsKindInCollection(CollectionIndex collectionIndex, AbstractObjectKind childKind) {
         switch (collectionIndex) {
            case CollectionIndex.AttributesInPreview:
               return childKind == AttributeReference.Kind.Instance && childKind.IsAllowedIn(this);
            case CollectionIndex.Metadata:
               return childKind is AbstractMetadataKind && childKind.IsAllowedIn(this);
            default:
               if (collectionIndex == OriginalAttributePropertyDescriptor.CollectionIndex) {
                  return childKind is AbstractExpressionKind && childKind.IsAllowedIn(this);
               }
               return base.AcceptsKindInCollection(collectionIndex, childKind);
         }
      }
      /// <summary>
      /// The expression is not stored in a collection, so a sequence is built from the single field
      /// on each request.
      /// </summary>
      protected override ISSCollection TryGetChildCollection(CollectionIndex collectionIndex, bool skipUnloadedObjects) {
         switch (collectionIndex) {
            case CollectionIndex.AttributesInPreview:
               return _attributesInPreview;
            case CollectionIndex.Metadata:
               return _metadata;
            default:
               if (collectionIndex == OriginalAttributePropertyDescriptor.CollectionIndex) {
                  return Collections.ToSSSequence<AbstractExpression>(OriginalAttribute);
               }
               return base.TryGetChildCollection(collectionIndex, skipUnloadedObjects);
         }
      }
      /// <summary>
      /// Before loading, each collection should still be the shared read-only empty one, unless the
      /// feature flag allows system objects. Empty: a new collection of the given capacity is
      /// created. Non-empty: all items must come from a system structure, and they are kept. For
      /// example, capacity 5 with 3 system items gives a collection of capacity 8 holding those 3.
      /// </summary>
      internal override void InitializeCollectionDuringLoad(CollectionIndex collectionIndex, int capacity) {
         switch (collectionIndex) {
            case CollectionIndex.AttributesInPreview: {
               if (!FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly) {
                  DebugExtensions.MustBeTrue(_attributesInPreview.IsReadOnly);
               } else {
                  DebugExtensions.MustBeTrue(_attributesInPreview.IsReadOnly || ModelExtensions.MayContainSystemObjects(collectionIndex));
               }
               if (Collections.IsEmpty<AttributeReference>(_attributesInPreview)) {
                  _attributesInPreview = Collections.CreateSSCollection<AttributeReference>(this, AttributesInPreviewCollectionMetadata, capacity);
                  return;
               }
               DebugExtensions.MustBeTrue(Enumerable.All(_attributesInPreview, x => x.FromSystemStructure));
               ISSCollection<AttributeReference> systemAttributes = _attributesInPreview;
               _attributesInPreview = Collections.CreateSSCollection<AttributeReference>(this, AttributesInPreviewCollectionMetadata, capacity + systemAttributes.Count);
               ((C5.IExtensible<AttributeReference>) _attributesInPreview).AddAll(systemAttributes);
               return;
            }
            case CollectionIndex.Metadata: {
               if (!FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly) {
                  DebugExtensions.MustBeTrue(_metadata.IsReadOnly);
               } else {
                  DebugExtensions.MustBeTrue(_metadata.IsReadOnly || ModelExtensions.MayContainSystemObjects(collectionIndex));
               }
               if (Collections.IsEmpty<AbstractMetadata>(_metadata)) {
                  _metadata = Collections.CreateSSSequence<AbstractMetadata>(this, MetadataCollectionMetadata, capacity);
                  return;
               }
               DebugExtensions.MustBeTrue(Enumerable.All(_metadata, x => x.FromSystemStructure));
               ISSSequence<AbstractMetadata> systemMetadata = _metadata;
               _metadata = Collections.CreateSSSequence<AbstractMetadata>(this, MetadataCollectionMetadata, capacity + systemMetadata.Count);
               ((C5.IExtensible<AbstractMetadata>) _metadata).AddAll(systemMetadata);
               return;
            }
            default:
               base.InitializeCollectionDuringLoad(collectionIndex, capacity);
               return;
         }
      }
      public override bool ChildCollectionIsEmpty(CollectionIndex collectionIndex) {
         switch (collectionIndex) {
            case CollectionIndex.AttributesInPreview:
               return Collections.IsEmpty<AttributeReference>(AttributesInPreview);
            case CollectionIndex.Metadata:
               return Collections.IsEmpty<AbstractMetadata>(Metadata);
            default:
               if (collectionIndex == OriginalAttributePropertyDescriptor.CollectionIndex) {
                  return OriginalAttribute == null;
               }
               return base.ChildCollectionIsEmpty(collectionIndex);
         }
      }
      /// <summary>
      /// Creates the real collection on first use and adds the child inside the scope-cache change;
      /// AndCheckResult requires the add to succeed. The notifications follow once that change has
      /// finished.
      /// </summary>
      void IParent<AttributeReference>.AddChild(AttributeReference child, bool isLazyLoading) {
         OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () => {
            AttributesInPreview = Collections.Initialize<AttributeReference>(AttributesInPreview, this, AttributesInPreviewCollectionMetadata);
            AttributesInPreview.Add(child).AndCheckResult();
         });
         OnAfterChildAdded(child);
         OnCollectionUpdate(AttributesInPreviewCollectionMetadata, UpdateReason.ChildCreated);
      }
      /// <summary>
      /// No position is looked up in this collection, so -1 goes to OnAfterChildRemoved.
      /// </summary>
      void IParent<AttributeReference>.RemoveChild(AttributeReference child) {
         int indexInParent = -1;
         OwnerESpace.DoModelChangeAffectingScopeCaches(false, () => {
            AttributesInPreview.Remove(child).AndCheckResult();
         });
         OnCollectionUpdate(AttributesInPreviewCollectionMetadata, UpdateReason.ChildDeleted);
         OnAfterChildRemoved(child, indexInParent);
      }
      void IParent<AttributeReference>.OnChildUpdate(AttributeReference child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking) {
         OnCollectionUpdate(AttributesInPreviewCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
         OnAfterChildUpdated(child);
      }
      CollectionMetadata IParent<AttributeReference>.GetChildCollectionMetadata(AttributeReference child) { return AttributesInPreviewCollectionMetadata; }
      ISSCollection<AttributeReference> IParent<AttributeReference>.GetChildCollection(AttributeReference child) { return AttributesInPreview; }
      void IParent<AbstractMetadata>.AddChild(AbstractMetadata child, bool isLazyLoading) {
         OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () => {
            Metadata = Collections.Initialize<AbstractMetadata>(Metadata, this, MetadataCollectionMetadata);
            Metadata.Add(child).AndCheckResult();
         });
         OnAfterChildAdded(child);
         OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildCreated);
      }
      /// <summary>
      /// The index is taken before removal so OnAfterChildRemoved gets the old position. Removing
      /// the third item passes 2.
      /// </summary>
      void IParent<AbstractMetadata>.RemoveChild(AbstractMetadata child) {
         int indexInParent = Metadata.IndexOf(child).AndCheckResult();
         OwnerESpace.DoModelChangeAffectingScopeCaches(false, () => {
            Metadata.RemoveAt(indexInParent);
         });
         OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildDeleted);
         OnAfterChildRemoved(child, indexInParent);
      }
      void IParent<AbstractMetadata>.OnChildUpdate(AbstractMetadata child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking) {
         OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
         OnAfterChildUpdated(child);
      }
      CollectionMetadata IParent<AbstractMetadata>.GetChildCollectionMetadata(AbstractMetadata child) { return MetadataCollectionMetadata; }
      ISSCollection<AbstractMetadata> IParent<AbstractMetadata>.GetChildCollection(AbstractMetadata child) { return Metadata; }
      /// <summary>
      /// Maps a child kind to its collection: AttributeReference to previews, any metadata kind to
      /// metadata, anything else to the base.
      /// </summary>
      public override CollectionMetadata GetChildCollectionMetadataForKind(AbstractObjectKind kind) {
         if (kind == Model.AttributeReference.Kind.Instance) return AttributesInPreviewCollectionMetadata;
         if (kind is AbstractMetadataKind) return MetadataCollectionMetadata;
         return base.GetChildCollectionMetadataForKind(kind);
      }
      #endregion
      #region Expressions support
      public AbstractExpression OriginalAttribute { [DebuggerNonUserCode] get { return _originalAttribute; } }
      /// <summary>
      /// Routes text through AbstractExpression.SetExpression with the expression descriptor
      /// instead of the private setter.
      /// </summary>
      public void SetOriginalAttribute(string value) { AbstractExpression.SetExpression(this, OriginalAttributePropertyDescriptor, value); }
      private static readonly Func<AggregateAttribute, AbstractExpression> _originalAttributeGetter = (obj) => obj._originalAttribute;
      private static readonly Action<AggregateAttribute, AbstractExpression> _originalAttributeSetter = (obj, val) => { obj._originalAttribute = val; };
#pragma warning disable C3007 // Identifiers must be unique within the system. They cannot duplicate a reserved word or a named element that already exists.
      private static readonly CollectionMetadata OriginalAttributeCollectionMetadata = new CollectionMetadata(CollectionIndex.OriginalAttribute, "Attribute", false, false, false, true, false, false, false, null, null, false, typeof(AbstractExpressionKind), false, false, false, false, false, false, false, false, false, false);
#pragma warning restore C3007 // Identifiers must be unique within the system. They cannot duplicate a reserved word or a named element that already exists.
      public sealed override IEnumerable<CollectionMetadata> Expressions { [DebuggerNonUserCode] get { yield return OriginalAttributeCollectionMetadata; } }
      public sealed override AbstractExpression GetExpression(BridaNia.Model.Implementation.CollectionIndex expressionIndex) { if (expressionIndex == OriginalAttributePropertyDescriptor.CollectionIndex) return OriginalAttribute; else return base.GetExpression(expressionIndex); }
      /// <summary>
      /// The expression slot holds one item. The debug check expects it to be empty before a new
      /// expression is stored through the private setter.
      /// </summary>
      protected sealed override void AddExpression(AbstractExpression child) { if (child.AssociatedProperty.AsPropertyDescriptor == OriginalAttributePropertyDescriptor) { DebugExtensions.MustNotBeSet(OriginalAttribute); SetOriginalAttribute(child, SetReason.PropertyChanged); OnAfterChildAdded(child); } else base.AddExpression(child); }
      /// <summary>
      /// The slot is expected to be filled before it is cleared, again through the private setter
      /// with PropertyChanged.
      /// </summary>
      protected sealed override void RemoveExpression(AbstractExpression child) { if (child.AssociatedProperty.AsPropertyDescriptor == OriginalAttributePropertyDescriptor) { DebugExtensions.MustBeSet(OriginalAttribute); SetOriginalAttribute(null, SetReason.PropertyChanged); } else base.RemoveExpression(child); }
      protected sealed override CollectionMetadata GetExpressionCollectionId(AbstractExpression child) { if (child.AssociatedProperty.AsPropertyDescriptor == OriginalAttributePropertyDescriptor) return OriginalAttributeCollectionMetadata; else return base.GetExpressionCollectionId(child); }
      /// <summary>
      /// Any expression type is accepted here; whether the aggregation supports that type is
      /// checked later by InnerVerify.
      /// </summary>
      public sealed override RequiredTypes GetRequiredExpressionTypes(IExpressionPropertyDescriptor exprProperty) {
         if (exprProperty.AsPropertyDescriptor == OriginalAttributePropertyDescriptor) return RequiredTypes.Any;
         else return base.GetRequiredExpressionTypes(exprProperty);
      }
      public sealed override void ValidateMandatoryOfExpression(IExpressionPropertyDescriptor exprProperty, Action<VerifyMessage> addMessage) {
         if (exprProperty.AsPropertyDescriptor == OriginalAttributePropertyDescriptor) OriginalAttributePropertyDescriptor.AddMandatoryVerifyMessages(this, addMessage);
         else base.ValidateMandatoryOfExpression(exprProperty, addMessage);
      }
      #endregion
      #region Constructor
      /// <summary>
      /// Public entry point that takes the GroupBy itself as parent.
      /// </summary>
      public AggregateAttribute(DataSetOperations.GroupBy parent, string name) : this((IParent<AggregateAttribute>) parent, name) {}

      /// <summary>
      /// Also serves as the default value of AggregationTypePropertyDescriptor.
      /// </summary>
      public AggregationType AggregationTypeDefaultValue {
           get { return default(AggregationType); }
      }

      private void InitializeDefaultValues() {
          if (AggregationType == default(AggregationType)) {
              AggregationType = AggregationTypeDefaultValue;
          }
      }
      
      /// <summary>
      /// Each attribute set up through a constructor that calls OnAfterInit gets one
      /// AttributeReference, created with this attribute as its owner.
      /// </summary>
      private void ExtraOnAfterInit() {
         new AttributeReference(this);
      }
      /// <summary>
      /// Invalidating the caches first means Type is computed on its first read rather than kept
      /// null.
      /// </summary>
      public override void OnAfterInit() {
         base.OnAfterInit();
         InvalidateAllCacheProperties();
         ExtraOnAfterInit();
      }
      #endregion
      #region Serialization / Update (Undo/Redo)
      /// <summary>
      /// Order: empty collections before anything can read them, then, under the write lock, the
      /// name (with clash resolution and the CustomName split), the defaults, and finally
      /// OnAfterInit.
      /// </summary>
      public AggregateAttribute(IParent<AggregateAttribute> parent, string name) : base(parent.AsAbstractObject)
      {
          _attributesInPreview = Collections.EmptyCollection<AttributeReference>();
          _metadata = Collections.EmptySequence<AbstractMetadata>();
          EnterWriteLock();
          try
          {
              SetName(name);
              InitializeDefaultValues();
              OnAfterInit();
          }
          finally
          {
              ExitWriteLock();
          }
      }

      /// <summary>
      /// Same setup as the constructor above but with a supplied key, used by the model API.
      /// </summary>
      internal AggregateAttribute(IParent<AggregateAttribute> parent, ObjectKey key, string name) : base(parent.AsAbstractObject, key)
      {
          _attributesInPreview = Collections.EmptyCollection<AttributeReference>();
          _metadata = Collections.EmptySequence<AbstractMetadata>();
          EnterWriteLock();
          try
          {
              SetName(name);
              InitializeDefaultValues();
              OnAfterInit();
          }
          finally
          {
              ExitWriteLock();
          }
      }

      /// <summary>
      /// Used by the loader and by merge. Only the collections are set here; the fields are filled
      /// in later by LoadPropertyAttributes, OnAfterLoad or the merge steps.
      /// </summary>
      private AggregateAttribute(ObjectKey key) : base(key) {
         _attributesInPreview = Collections.EmptyCollection<AttributeReference>();
         _metadata = Collections.EmptySequence<AbstractMetadata>();
      }
      /// <summary>
      /// Reads the fields in the same order that Serialize writes them for undo.
      /// </summary>
      public AggregateAttribute(IUndoDeserializer reader) : base(reader) {
         _attributesInPreview = Collections.EmptyCollection<AttributeReference>();
         _metadata = Collections.EmptySequence<AbstractMetadata>();
         reader.Read(out _name);
         reader.Read(out _originalAttribute);
         reader.Read(out _aggregationType);
         reader.Read(out _type);
         reader.Read(out _typeValueIsValid);
         reader.Read(out _previousTypeValue);
         reader.Read(out _customName);
         reader.Read(out _customNameIsSuffix);
         reader.Read(out _attributesInPreview);
         // A null collection from the stream is replaced by the shared empty instance, so later
         // code never sees null.
         if (_attributesInPreview == null) { _attributesInPreview = Collections.EmptyCollection<AttributeReference>(); }
         reader.Read(out _metadata);
         if (_metadata == null) { _metadata = Collections.EmptySequence<AbstractMetadata>(); }
      }
      /// <summary>
      /// The name and the type-validity flag are written only for undo; the flag is written just
      /// when Type itself is serialized. Each other field depends on ShouldSerialize for its
      /// metadata.
      /// </summary>
      public override void Serialize(IBinarySerializer writer) {
         base.Serialize(writer);
         if (writer.ForUndo) {
            writer.Write(_name);
         }
         if (writer.ShouldSerialize(OriginalAttributePropertyMetadata)) {
            writer.Write(_originalAttribute);
         }
         if (writer.ShouldSerialize(AggregationTypePropertyMetadata)) {
            writer.Write(_aggregationType);
         }
         if (writer.ShouldSerialize(TypePropertyMetadata)) {
            writer.Write(_type);
            if (writer.ForUndo) {
               writer.Write(_typeValueIsValid);
            }
         }
         if (writer.ShouldSerialize(PreviousTypeValuePropertyMetadata)) {
            writer.Write(_previousTypeValue);
         }
         if (writer.ShouldSerialize(CustomNamePropertyMetadata)) {
            writer.Write(_customName);
         }
         if (writer.ShouldSerialize(CustomNameIsSuffixPropertyMetadata)) {
            writer.Write(_customNameIsSuffix);
         }
         if (writer.ShouldSerialize(AttributesInPreviewCollectionMetadata)) {
            writer.Write(AttributesInPreview);
         }
         if (writer.ShouldSerialize(MetadataCollectionMetadata)) {
            writer.Write(Metadata);
         }
      }
      #endregion
      #region Properties Cache
      /// <summary>
      /// The name is not read here; OnAfterLoad builds it from CustomName. The expression is either
      /// loaded later as a child element by InnerLoadChildren or parsed from the attribute string,
      /// deferred through ExecuteDuringLoadOrImport.
      /// </summary>
      public override void LoadPropertyAttributes(IObjectAttributeReader loader) {
         base.LoadPropertyAttributes(loader);
         _aggregationType = loader.GetEnum<AggregationType>(AggregationTypePropertyMetadata);
         _type = loader.LoadReference<AbstractType>(this, TypePropertyMetadata);
         _typeValueIsValid = !loader.GetBoolean(TypeWasSkippedPropertyMetadata);
         _previousTypeValue = loader.GetPreviousValue(PreviousTypeValuePropertyMetadata);
         _customName = loader.GetString(CustomNamePropertyMetadata);
         _customNameIsSuffix = loader.GetBoolean(CustomNameIsSuffixPropertyMetadata);
         if (!loader.LoadExpressionOrSQLExpressionAsElement(OriginalAttributePropertyMetadata)) { ExecuteDuringLoadOrImport(() => SetOriginalAttribute(loader.GetString(OriginalAttributePropertyMetadata))); }
      }
      /// <summary>
      /// The name is written only for documentation output. The type is written as a reference, or
      /// marked as skipped, and PreviousTypeValue is written only while the type is null.
      /// </summary>
      public override void SavePropertyAttributes(IXmlSerializer saver) {
         base.SavePropertyAttributes(saver);
         if (saver.IsDocSaver) {
            saver.AddAttribute(NamePropertyMetadata, Name);
         }
         if (saver.ShouldSave(this, AggregationTypePropertyMetadata)) { saver.AddAttribute(AggregationTypePropertyMetadata, _aggregationType); }
         if (saver.ShouldSave(this, TypePropertyMetadata)) {
            saver.SaveReference(this, TypePropertyMetadata, PreviousTypeValuePropertyMetadata, _type);
         } else {
            saver.AddAttribute(TypeWasSkippedPropertyMetadata, true);
         }
         if (saver.ShouldSave(this, PreviousTypeValuePropertyMetadata) && _previousTypeValue != null && _type == null) { saver.AddAttribute(PreviousTypeValuePropertyMetadata, _previousTypeValue); }
         if (saver.ShouldSave(this, CustomNamePropertyMetadata)) { saver.AddAttribute(CustomNamePropertyMetadata, _customName); }
         if (saver.ShouldSave(this, CustomNameIsSuffixPropertyMetadata)) { saver.AddAttribute(CustomNameIsSuffixPropertyMetadata, _customNameIsSuffix); }
         if (!saver.SaveExpressionOrSQLExpressionAsElement(OriginalAttributePropertyMetadata)) {
            if (saver.ShouldSave(this, OriginalAttributePropertyMetadata)) { saver.AddAttribute(OriginalAttributePropertyMetadata, _originalAttribute); }
         }
      }
      /// <summary>
      /// The expression is loaded as a child only when the loader uses element form, matching the
      /// check in LoadPropertyAttributes.
      /// </summary>
      protected override void InnerLoadChildren(IXmlDeserializer loader) {
         base.InnerLoadChildren(loader);
         if (loader.LoadExpressionOrSQLExpressionAsElement(OriginalAttributePropertyMetadata)) { loader.LoadChildren(this, OriginalAttributePropertyDescriptor.CollectionIndex); }
         if (loader.ShouldLoad(AttributesInPreviewCollectionMetadata)) { loader.LoadChildren(this, CollectionIndex.AttributesInPreview); }
         if (loader.ShouldLoad(MetadataCollectionMetadata)) { loader.LoadChildren(this, CollectionIndex.Metadata); }
      }
      /// <summary>
      /// Preview references are saved sorted by Key, so the output order does not depend on their
      /// order in the collection.
      /// </summary>
      public override void SaveChildren(IXmlSerializer saver) {
         base.SaveChildren(saver);
         if (saver.SaveExpressionOrSQLExpressionAsElement(OriginalAttributePropertyMetadata)) if (saver.ShouldSave(this, OriginalAttributePropertyMetadata)) saver.SaveChild(OriginalAttributePropertyMetadata, OriginalAttributePropertyDescriptor.CollectionIndex, OriginalAttribute);
         if (saver.ShouldSave(this, AttributesInPreviewCollectionMetadata)) saver.SaveChildren(this, AttributesInPreviewCollectionMetadata, AttributesInPreview.OrderBy(o => o.Key), AttributesInPreview.Count);
         if (saver.ShouldSave(this, MetadataCollectionMetadata)) saver.SaveChildren(this, MetadataCollectionMetadata, Metadata, Metadata.Count);
      }
      #region ReferedObjects
      /// <summary>
      /// Uses ReferenceReplaced so that, when newObject is not a type and the field becomes null,
      /// the old type is kept as PreviousTypeValue.
      /// </summary>
      public override void ReplaceReferences(AbstractObject previousObject, AbstractObject newObject) {
         base.ReplaceReferences(previousObject, newObject);
         if (_type != null && previousObject == _type) {
            var newTypeObject = newObject as AbstractType;
            SetType(newTypeObject, SetReason.ReferenceReplaced);
         }
      }
      /// <summary>
      /// Writes the field directly: no undo record, no referer bookkeeping, no notification. The
      /// debug check requires change tracking to be off.
      /// </summary>
      public override void CleanupReferences(AbstractObject previousObject) {
         base.CleanupReferences(previousObject);
         DebugExtensions.MustBeFalse(OwnerESpace.TrackChanges);
         if (_type != null && previousObject == _type) {
            _type = null;
         }
      }
      /// <summary>
      /// The base objects first, then the type when one is set.
      /// </summary>
      public override IEnumerable<AbstractObject> ReferedObjects {
         get {
            foreach (var refObject in base.ReferedObjects) {
               yield return refObject;
            }
            if (_type != null) {
               yield return _type;
            }
         }
      }
      /// <summary>
      /// Acts only when the renamed object's name matches PreviousTypeValue.PreviousName ignoring
      /// case; otherwise it returns true and leaves things unchanged. With a match, the object must
      /// be a type, the name used in the reference must match, and both validity checks must pass.
      /// Then it becomes Type and the previous value is cleared; any other case returns false.
      /// </summary>
      bool IObjectWithPropertiesReferedByName.Rebind(IReferedByName renamedObj) {
         bool success = true;
         string newNameUsedInReference = renamedObj.AsAbstractObject.GetNameUsedInReference(this);
         string newName = renamedObj.AsAbstractObject.Name;
         if (PreviousTypeValue != null && PreviousTypeValue.PreviousName.EqualsIgnoreCase(newName)) {
            var typeObj = renamedObj as AbstractType;
            if (typeObj == null) {
               success = false;
            } else if (PreviousTypeValue.PreviousNameUsedInReference.EqualsIgnoreCase(newNameUsedInReference) && TypePropertyDescriptor.IsValid(this, renamedObj) && IsValidValueForPropertyRebind(TypePropertyDescriptor, renamedObj)) {
               Type = typeObj;
               PreviousTypeValue = null;
            } else {
               success = false;
            }
         }
         return success;
      }
      /// <summary>
      /// Yields zero names or one name.
      /// </summary>
      IEnumerable<string> IObjectWithPropertiesReferedByName.UnboundReferencesNames { get {
         if (PreviousTypeValue != null) yield return PreviousTypeValue.PreviousName;
      }}
      #endregion
      #region Copy (Merge)
      /// <summary>
      /// Raises one property update per merged property, in declaration order, so listeners run
      /// after all values are in place.
      /// </summary>
      protected override void CallEventsForMergedProperties(Func<PropertyMetadata, bool> wasSet) {
         base.CallEventsForMergedProperties(wasSet);
         if (wasSet(NamePropertyMetadata)) { OnPropertyUpdate(NamePropertyMetadata); }
         if (wasSet(OriginalAttributePropertyMetadata)) { OnPropertyUpdate(OriginalAttributePropertyMetadata); }
         if (wasSet(AggregationTypePropertyMetadata)) { OnPropertyUpdate(AggregationTypePropertyMetadata); }
         if (wasSet(TypePropertyMetadata)) { OnPropertyUpdate(TypePropertyMetadata); }
         if (wasSet(PreviousTypeValuePropertyMetadata)) { OnPropertyUpdate(PreviousTypeValuePropertyMetadata); }
         if (wasSet(CustomNamePropertyMetadata)) { OnPropertyUpdate(CustomNamePropertyMetadata); }
         if (wasSet(CustomNameIsSuffixPropertyMetadata)) { OnPropertyUpdate(CustomNameIsSuffixPropertyMetadata); }
      }
      /// <summary>
      /// A foreign type that maps to no live local object is kept by name: PreviousTypeValue is set
      /// from the foreign type, then SetType(null, Merge) leaves it alone because it clears it only
      /// for a non-null type. A mapped type goes through SetType, which clears PreviousTypeValue.
      /// </summary>
      internal override void MergeRegularProperties(System.Collections.Generic.HashSet<PropertyMetadata> skippedProperties) {
         base.MergeRegularProperties(skippedProperties);
         AggregateAttribute foreignMatch = (AggregateAttribute)Match.ForeignObject;
         if (Match.SkipProperty(PreviousTypeValuePropertyMetadata)) { skippedProperties.Add(PreviousTypeValuePropertyMetadata); } else { SetPreviousTypeValue(foreignMatch.PreviousTypeValue, SetReason.Merge); }
         if (Match.SkipProperty(NamePropertyMetadata)) { skippedProperties.Add(NamePropertyMetadata); } else { SetName(foreignMatch.Name, SetReason.Merge); }
         if (Match.SkipProperty(AggregationTypePropertyMetadata)) { skippedProperties.Add(AggregationTypePropertyMetadata); } else { SetAggregationType(foreignMatch.AggregationType, SetReason.Merge); }
         if (Match.SkipProperty(TypePropertyMetadata)) {
            skippedProperties.Add(TypePropertyMetadata);
         } else {
            var foreignValue = foreignMatch.Type; AbstractType matchedValue = foreignValue == null ? null : (AbstractType)MatchTree.ForeignToLocal(foreignValue); if (matchedValue != null && matchedValue.IsZombie) { matchedValue = null; }
            if (matchedValue == null && foreignValue != null) { PreviousTypeValue = new PreviousValue(this, foreignValue); }
            SetType(matchedValue, SetReason.Merge);
         }
         if (Match.SkipProperty(CustomNamePropertyMetadata)) { skippedProperties.Add(CustomNamePropertyMetadata); } else { SetCustomName(foreignMatch.CustomName, SetReason.Merge); }
         if (Match.SkipProperty(CustomNameIsSuffixPropertyMetadata)) { skippedProperties.Add(CustomNameIsSuffixPropertyMetadata); } else { SetCustomNameIsSuffix(foreignMatch.CustomNameIsSuffix, SetReason.Merge); }
      }
      /// <summary>
      /// Copies the foreign expression, mapping its references to local objects, then links the new
      /// local expression to the same match record in both directions.
      /// </summary>
      internal override void MergeExpressionsAndSQLExpressions(System.Collections.Generic.HashSet<PropertyMetadata> skippedProperties) {
         base.MergeExpressionsAndSQLExpressions(skippedProperties);
         AggregateAttribute foreignMatch = (AggregateAttribute)Match.ForeignObject;
         if (Match.SkipProperty(OriginalAttributePropertyMetadata, foreignMatch?.OriginalAttribute)) { skippedProperties.Add(OriginalAttributePropertyMetadata); } else { AbstractExpression.SetExpression(this, OriginalAttributePropertyDescriptor, foreignMatch.OriginalAttribute, obj => MatchTree.ForeignToLocal(obj)); if (foreignMatch.OriginalAttribute != null) { OriginalAttribute.Match = foreignMatch.OriginalAttribute.Match; OriginalAttribute.Match.LocalObject = OriginalAttribute; } }
      }
      /// <summary>
      /// The expression's resources are visited only when the kind reports translation resources
      /// for the OriginalAttribute property.
      /// </summary>
      internal override void ApplyToTextResources(VisitTextResource action) {
         base.ApplyToTextResources(action);
         if (OriginalAttribute != null && this.AbstractObjectKind.HasTranslationResources(this, TextResourceType.Property, "OriginalAttribute", OriginalAttribute)) { OriginalAttribute.ApplyToTextResources(action); }
      }
      #endregion
      #endregion
      #region Scope
      /// <summary>
      /// The attribute is never excluded from scope, whatever the context or edited property.
      /// </summary>
      protected sealed override bool InnerExcludeFromScope(AbstractObject context, PropertyDescriptor propertyInEdition) {
         return false;
      }
      /// <summary>Gets a single entry corresponding to this object for the usage in cases where several references may combine</summary>
      public sealed override ScopeEntry AsScopeEntry(ScopeEntry parent, AbstractObject context) {
         // The entry reads Owner.Type on each request, so it reflects the recomputed type.
         return new AggregateAttributeScopeEntry(parent, context, this);
      }
      private class AggregateAttributeScopeEntry : AbstractObjectScopeEntry {
         public override AbstractType Type { get { return Owner.Type; } }
         private AggregateAttribute Owner { get { return (AggregateAttribute) OwnerObject; } }
         public AggregateAttributeScopeEntry(ScopeEntry parent, AbstractObject context, AggregateAttribute owner)
            : base(parent, context, owner) { }
         public override string ScopeTreeFolder { get { return "Attributes" ; } }
      }
      protected override ServiceStudio.Scope.ScopeCache CreateTopLevelScopeEntriesCache() { return new AggregateAttributeScopeCache(this); }
      /// <summary>
      /// When the GroupBy has a source operation, the parent scope cache comes from that
      /// operation's import target rather than from the default parent chain.
      /// </summary>
      private class AggregateAttributeScopeCache : AbstractObjectScopeCache {
         public override ServiceStudio.Scope.ScopeCache GetParent(AbstractObject context, PropertyDescriptor property) {
            if (Owner.Parent.SourceOperation != null) {
               return ((IImportTarget) Owner.Parent.SourceOperation).Object.GetTopLevelScopeEntriesCache(context, property);
            }
            return base.GetParent(context, property);
         }
         private AggregateAttribute Owner { get { return (AggregateAttribute) owner; } }
         public AggregateAttributeScopeCache(AggregateAttribute owner) : base(owner) { }
         protected override void AddEntries() {
            base.AddEntries();
         }
      }
      #endregion
      #region CacheProperties
      private static readonly Func<AggregateAttribute, bool> _typeValueIsValidGetter = (obj) => obj._typeValueIsValid;
      private static readonly Action<AggregateAttribute, bool> _typeValueIsValidSetter = (obj, val) => { obj._typeValueIsValid = val; };
      /// <summary>
      /// Every false assignment notifies the module of a cache invalidation, even when the flag is
      /// already false. An undo record is taken only when the value actually changes.
      /// </summary>
      private bool TypeValueIsValid { get { return _typeValueIsValid; } set { if (!value) { OwnerESpace.OnCachePropertyInvalidation(this); } if (value != _typeValueIsValid) { Operations.CreateChangeField<AggregateAttribute, bool>(this, _typeValueIsValidGetter, _typeValueIsValidSetter, typeof(bool)); _typeValueIsValid = value; } } }
      internal void InvalidateType() { TypeValueIsValid = false; }
      internal override void InvalidateAllCacheProperties() { base.InvalidateAllCacheProperties(); InvalidateType(); }
      internal override bool HasInvalidCacheProperties { get { return base.HasInvalidCacheProperties || !TypeValueIsValid; } }
      /// <summary>
      /// The flag is set to true before the computation, so a Type read made during SetType does
      /// not start another recompute.
      /// </summary>
      internal override void RefreshCacheProperties() { base.RefreshCacheProperties(); if (!TypeValueIsValid) { TypeValueIsValid = true; Type = CalculateType(); } }
      /// <summary>
      /// The name is built from the loaded CustomName pair without SetName, so no undo record or
      /// notification is produced, and the loaded type is marked current.
      /// </summary>
      internal override void OnAfterLoad() {
         base.OnAfterLoad();
         _name = CalculateName();
         _typeValueIsValid = true;
      }
      #endregion
      #region Name Calculated properties
      internal void RefreshName() { RefreshName(CustomName, CustomNameIsSuffix); }
      /// <summary>
      /// Skipped while the pair is being written or a refresh is already running. With the suffix
      /// flag set, prefix "Price" and custom name "Total" give SetName("PriceTotal"); otherwise the
      /// custom name is used on its own.
      /// </summary>
      private void RefreshName(string customName, bool customNameIsSuffix) {
         if (!settingName && !refreshingName) {
            refreshingName = true;
            try {
               if (customNameIsSuffix) {
                  SetName(this.GetNamePrefix() + customName);
               } else {
                  SetName(customName);
               }
            } finally {
               refreshingName = false;
            }
         }
      }
      /// <summary>
      /// The same result as RefreshName, but returned instead of assigned, for load-time callers
      /// that must not record undo.
      /// </summary>
      private string CalculateName() {
         if (!CustomNameIsSuffix) { return CustomName; }
         return this.GetNamePrefix() + CustomName;
      }
      /// <summary>
      /// Used only while the module is loading, with the feature flag on and no name update
      /// running. It writes _name directly and returns false when the result is null, so the getter
      /// falls back to RefreshName.
      /// </summary>
      private bool TryCalculateNameWhileLoading() {
         if (settingName || refreshingName || !OwnerESpace.IsLoading || !FeaturesProvider.Values.FixNestedRecordsMarkingModuleAsModifiedOnLoad) { return false;}
         _name = CalculateName();
         return _name != null;
      }
      /// <summary>
      /// Splits the name by the current prefix. Prefix "Amount" and name "AmountMax" give suffix
      /// mode with "Max". Name "Total" gives the full name as CustomName, and if IsDefaultName
      /// accepts it while an expression exists, the attribute is renamed to the expression's base
      /// name. The StartsWith overload used is case-sensitive and culture-sensitive.
      /// </summary>
      private void RefreshNameCacheProperties() {
         if (!settingName && !settingNameCacheProperties) {
            settingName = true;
            try {
               var prefix = this.GetNamePrefix();
               if (!prefix.IsEmpty() && !_name.IsEmpty() && _name.StartsWith(prefix)) {
                  CustomNameIsSuffix = true;
                  CustomName = _name.Substring(prefix.Length);
               } else {
                  CustomNameIsSuffix = false;
                  CustomName = _name;
                  if (OriginalAttribute != null && !CustomName.IsEmpty() && IsDefaultName(CustomName)) { SetName(OriginalAttribute.GetBaseNameForCalculatedName(this)); }
               }
            } finally {
               settingName = false;
            }
         }
      }
      string IObjectWithCalculatedName.NamePrefix { get { return this.GetNamePrefix(); } }
      private string GetNamePrefix() { return GetNamePrefix(OriginalAttribute, PreviousTypeValue, AbstractObjectKind); }
      /// <summary>
      /// Null when there is no expression. Otherwise the base name is passed through the kind's
      /// naming rules and trimmed.
      /// </summary>
      private static string GetNamePrefix(ServiceStudio.Model.Interfaces.IObject nameProvider, PreviousValue previousValue, AbstractObjectKind kind) {
         string prefix = nameProvider?.GetBaseNameForCalculatedName(kind);
         if (!prefix.IsEmpty()) { prefix = prefix.FixName(kind.HasExtendedName, kind.NameLimit).Trim(); }
         return prefix;
      }
      #endregion
      #region Refreshing State
      /// <summary>
      /// After an import or merge, the cached type is invalidated first; an import also rebuilds
      /// the name. A changed CustomName pair rebuilds the name with settingNameCacheProperties
      /// raised, so the pair is not re-split over the new values. A changed expression renames from
      /// it, while a removed expression keeps the current name as plain text.
      /// </summary>
      protected override void InnerRefreshState(RefreshReason reason, Func<PropertyMetadata, bool> wasSet, Func<string, IImportAdditionalData> additionalDataGetter) {
         if (reason == RefreshReason.ImportedObject || reason == RefreshReason.MergedObject) {
            InvalidateAllCacheProperties();
         }
         if (reason == RefreshReason.ImportedObject) {
            RefreshName();
         }
         if (wasSet(CustomNamePropertyMetadata) || wasSet(CustomNameIsSuffixPropertyMetadata)) {
            bool prevValue = settingNameCacheProperties;
            settingNameCacheProperties = true;
            RefreshName();
            settingNameCacheProperties = prevValue;
         }
         if (wasSet(OriginalAttributePropertyMetadata)) {
            RefreshName();
            if (OriginalAttribute != null) {
               // A suffix-mode name, or a custom name that is neither empty nor a default name, is
               // kept and only recombined with the new prefix.
               if (!CustomNameIsSuffix && (CustomName.IsEmpty() || IsDefaultName(CustomName))) {
                  SetName(OriginalAttribute.GetBaseNameForCalculatedName(this));
               } else {
                  RefreshName();
               }
            } else {
               // The flag stops the two writes from re-entering the name refresh path.
               if (!settingName) {
                  settingName = true;
                  try {
                     CustomNameIsSuffix = false;
                     CustomName = Name;
                  } finally {
                     settingName = false;
                  }
               }
            }
         }
         // A direct name change re-derives the CustomName pair from it.
         if (wasSet(NamePropertyMetadata)) { RefreshNameCacheProperties(); }
         base.InnerRefreshState(reason, wasSet, additionalDataGetter);
         // After the base refresh, an unresolved type is settled. A valid Type drops the previous
         // name. Otherwise the type is looked up again by that name; if it is still not found, the
         // name stays registered so a later rename can bind it.
         if (reason == RefreshReason.ImportedObject || reason == RefreshReason.MergedObject) {
            if (PreviousTypeValue != null && !IsZombie) {
               if (Type != null) {
                  if (TypePropertyDescriptor.IsValid(this, Type)) {
                     PreviousTypeValue = null;
                  } else {
                     // Type was set during the import, and so we need to restore the invalid value
                     Type = TypePropertyDescriptor.GetValueByPreviousValue(this, PreviousTypeValue);
                     if (Type == null) { OwnerESpace.RegisterNamedReference(this, PreviousTypeValue); } else { PreviousTypeValue = null; }
                  }
               } else {
                  Type = TypePropertyDescriptor.GetValueByPreviousValue(this, PreviousTypeValue);
                  if (Type == null) { OwnerESpace.RegisterNamedReference(this, PreviousTypeValue); } else { PreviousTypeValue = null; }
               }
            }
         }
         // The descriptor then coerces the type value, keeping the previous value as it does so.
         if (reason == RefreshReason.ImportedObject || reason == RefreshReason.MergedObject) {
            TypePropertyDescriptor.CoerceValueAndKeepPrevious(this);
         }
      }
      #endregion
      #region INameElement
      /// <summary>
      /// The name is mandatory for this kind.
      /// </summary>
      bool IObjectWithWritableName.NameIsOptional { [DebuggerNonUserCode] get { return false; } }
      PropertyDescriptor IObjectWithWritableName.NamePropertyDescriptor { get { return NamePropertyDescriptor; } }
      #endregion
      #region External integrations
      /// <summary>
      /// Lists the specific properties once for all instances. PreviousTypeValue is omitted, and
      /// each child collection is wrapped as a property.
      /// </summary>
      protected override System.Collections.Generic.List<IPropertyDescriptor> SpecificPropertyCollection {
         get {
            if (specificProperties == null)
               specificProperties = new List<IPropertyDescriptor>() { NamePropertyDescriptor, OriginalAttributePropertyDescriptor, AggregationTypePropertyDescriptor, TypePropertyDescriptor, CustomNamePropertyDescriptor, CustomNameIsSuffixPropertyDescriptor, new ChildrenWrapperPropertyDescriptor(CollectionIndex.AttributesInPreview, "AttributesInPreview"), new ChildrenWrapperPropertyDescriptor(CollectionIndex.Metadata, "Metadata") };
            return specificProperties;
         }
      }
      /// <summary>
      /// Built once, under the class lock: inherited entries (an empty list here), then the
      /// specific ones, then reordered by CustomizePropertiesOrder.
      /// </summary>
      protected override System.Collections.Generic.List<IPropertyDescriptor> PropertyCollection {
         get {
            lock (typeof(AggregateAttribute)) {
               if (inheritedProperties == null) {
                  inheritedProperties = new List<IPropertyDescriptor>();
               }
               if (propertyCollection == null) {
                  propertyCollection = new List<IPropertyDescriptor>();
                  propertyCollection.AddRange(inheritedProperties);
                  propertyCollection.AddRange(SpecificPropertyCollection);
                  CustomizePropertiesOrder(propertyCollection);
               }
               return propertyCollection;
            }
         }
      }
      /// <summary>
      /// Reports use of element metadata when any metadata child's kind has no model feature or a
      /// feature other than ElementsMetadata.
      /// </summary>
      protected override void InnerAddModelFeaturesUsages(Action<BridaNia.MetaModel.ModelFeatures.ModelFeature, M.PropertyDescriptors.PropertyDescriptor> addUsage) {
         base.InnerAddModelFeaturesUsages(addUsage);
         if (this.Metadata.Any(c => c.AbstractObjectKind.ModelFeature == null || c.AbstractObjectKind.ModelFeature != ModelFeatures.ModelFeatures.ElementsMetadata)) { addUsage(ModelFeatures.ModelFeatures.ElementsMetadata, null); }
      }
      #endregion
   }
}
