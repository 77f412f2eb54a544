/*
 * Models one assignment inside an Assign node: a Variable expression that receives a Value
 * expression, plus at most one TypeConversion for the value and a sequence of metadata children.
 * Changes to the expressions go through private setters that take the write lock, record an undo
 * change with the static getter/setter pairs, and then raise a property update. Child-collection
 * members map each slot to a CollectionIndex, so generic tree, load, merge and validation code can
 * walk the conversion, the metadata and both expressions. The static constructor builds the
 * metadata and descriptor singletons that nearly every member compares against by reference. The
 * same state is persisted as binary for undo, and as XML attributes or child elements.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Design;
using System.Diagnostics;
using System.Linq;
using ServiceStudio.Commands;
using ServiceStudio.Common;
using ServiceStudio.DragDrop;
using ServiceStudio.Expressions;
using ServiceStudio.Hashes;
using ServiceStudio.Import;
using ServiceStudio.Merge;
using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Scope;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.Verify;
using ServiceStudio.WeakReferences;
using BridaNia.Model;
using BridaNia.Model.Implementation;
using BridaNia.Model.Logic;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using BridaNia.MetaModel.ModelFeatures;
using static BridaNia.Model.Implementation.CollectionIndex;
using ApiExpressionPropertyDescriptor = ServiceStudio.Model.PropertyDescriptors.IExpressionPropertyDescriptor;
using ApiAssignment = BridaNia.Model.Logic.Nodes.IAssignment;
using NRFlows = global::ServiceStudio.Model.NRFlows;
using TextStringList = System.Collections.Generic.IEnumerable<BridaNia.Model.ITextResource>;
using StringList = System.Collections.Generic.IEnumerable<string>;
using ApiParent = BridaNia.Model.IObject;
using MetadataList = BridaNia.Model.ISequence<BridaNia.Model.IMetadata>;
using ServiceStudio.ModelFeatures;
using BridaNia.Model.Enumerations;
using IObject = ServiceStudio.Model.Interfaces.IObject;

namespace ServiceStudio.Model
{

    #region Kind

    public sealed partial class Assignment : AbstractObject, ApiAssignment, IIntermediateObject, IParent<TypeConversion>, IParent<AbstractMetadata>, IObjectWithTypeConversions
    {
        /// <summary>
        /// Left-hand expression of the assignment. It is written only through the private
        /// SetVariable, so every change is undo-recorded and announced.
        /// </summary>
        private AbstractExpression _variable;
        /// <summary>
        /// Right-hand expression. It is written only through the private SetValue, with the same
        /// undo and notification path as the variable.
        /// </summary>
        private AbstractExpression _value;
        /// <summary>
        /// Single-slot child. Collection-style callers see it as a sequence of zero or one element
        /// through ToSSSequence.
        /// </summary>
        private TypeConversion _valueTypeConversion;
        /// <summary>
        /// Starts as the shared empty sequence. It is swapped for a sequence owned by this object
        /// when the first child is added, or when the collection is sized during load.
        /// </summary>
        private ISSSequence<AbstractMetadata> _metadata = Collections.EmptySequence<AbstractMetadata>();
        /// <summary>
        /// Static accessor pairs handed to Operations.CreateChangeField, so the change record can
        /// read the old field value and write it back on undo.
        /// </summary>
        private static readonly Func<Assignment, TypeConversion> _valueTypeConversionGetter;
        private static readonly Func<Assignment, ISSSequence<AbstractMetadata>> _metadataGetter;
        private static readonly Func<Assignment, AbstractExpression> _variableGetter;
        private static readonly Func<Assignment, AbstractExpression> _valueGetter;
        private static readonly Action<Assignment, TypeConversion> _valueTypeConversionSetter;
        private static readonly Action<Assignment, ISSSequence<AbstractMetadata>> _metadataSetter;
        private static readonly Action<Assignment, AbstractExpression> _variableSetter;
        private static readonly Action<Assignment, AbstractExpression> _valueSetter;
        /// <summary>
        /// Identity keys for the two expression properties. Members such as RefreshState,
        /// InnerOnPropertyUpdate and the serializers compare against them by reference.
        /// </summary>
        public static readonly PropertyMetadata VariablePropertyMetadata;
        public static readonly PropertyMetadata ValuePropertyMetadata;
        /// <summary>
        /// Collection keys for the four child slots. Their CollectionIndex values route calls in
        /// TryGetChildCollection, AcceptsKindInCollection and the loaders.
        /// </summary>
        public static readonly CollectionMetadata ValueTypeConversionCollectionMetadata;
        public static readonly CollectionMetadata MetadataCollectionMetadata;
        public static readonly CollectionMetadata VariableCollectionMetadata;
        public static readonly CollectionMetadata ValueCollectionMetadata;
        /// <summary>
        /// Descriptors for the two expression slots. The CollectionIndex of each one selects the
        /// slot in the expression-handling methods.
        /// </summary>
        public static readonly VariableExpressionPropertyDescriptor<Assignment> VariablePropertyDescriptor;
        public static readonly ExpressionPropertyDescriptor<Assignment> ValuePropertyDescriptor;
        /// <summary>
        /// Per-instance cache of the Properties result. It is filled on first read and then reused.
        /// </summary>
        private IEnumerable<PropertyDescriptor> properties;
        /// <summary>
        /// Static caches shared by every Assignment. They are built lazily by
        /// SpecificPropertyCollection and PropertyCollection.
        /// </summary>
        private static List<IPropertyDescriptor> specificProperties;
        private static List<IPropertyDescriptor> inheritedProperties;
        private static List<IPropertyDescriptor> propertyCollection;
        #region API methods

        /// <summary>
        /// The explicit API interface members forward to the class members. Expression setters
        /// therefore go through the same text-parsing path as direct callers.
        /// </summary>
        StringList ApiAssignment.TextResourcesIds { get { return GetTextResourcesIds(); } }
        BridaNia.Model.IExpression ApiAssignment.Value { get { return Value; } }
        void ApiAssignment.SetValue(string value) { SetValue(value); }
        BridaNia.Model.IExpression ApiAssignment.Variable { get { return Variable; } }
        void ApiAssignment.SetVariable(string value) { SetVariable(value); }
        /// <summary>
        /// The adapter gets a lambda rather than the current sequence. Each enumeration reads
        /// Metadata again and sees the sequence even after AddChild has replaced the initial empty
        /// one.
        /// </summary>
        MetadataList ApiAssignment.Metadata { get { return new ServiceStudio.Model.API.SequenceOfModelObjects<BridaNia.Model.IMetadata, AbstractMetadata>(() => Metadata, c => c); } }
        /// <summary>
        /// When there are no text resources, this returns an empty enumeration instead of null.
        /// </summary>
        TextStringList ApiAssignment.TextResources { get { var result = TextResources?.Resources; return result ?? System.Linq.Enumerable.Empty<ITextResource>(); } }
        /// <summary>
        /// The new metadata is created with this assignment as its parent, using the given name and
        /// managedBy values.
        /// </summary>
        T ApiAssignment.CreateMetadata<T>(string name, string managedBy) { return API.ModelFactory.Create<T>(this, null, name, managedBy); }
        /// <summary>
        /// Converts the API Culture to a CultureInfo before delegating to the internal translation
        /// update.
        /// </summary>
        void ApiAssignment.CreateOrUpdateTranslation(Culture culture, string id, string value) { CreateOrUpdateTranslation(culture.ToCultureInfo(), id, value); }
        void ApiAssignment.SetTranslationBehavior(string id, TranslationBehavior behavior) { CreateOrUpdateTranslationBehavior(id, behavior); }

        #endregion

        /// <summary>
        /// An assignment always contributes its properties, whatever the forceShowHiddenProperties
        /// flag says.
        /// </summary>
        bool IIntermediateObject.ContributesWithProperties(bool forceShowHiddenProperties)
        {
            return true;
        }

        /// <summary>
        /// True only when both sides are missing. An assignment with just a variable or just a
        /// value is not empty.
        /// </summary>
        public bool IsEmpty
        {
            get
            {
                return Variable == null && Value == null;
            }
        }

        /// <summary>
        /// The merge identity is the position in the parent's Assignments list. For example, the
        /// third assignment of an Assign node gets index 2, so reordering the list changes the id.
        /// </summary>
        protected override MergeId InnerGetMergeId()
        {
            int index = Parent.Assignments.IndexOf(this);
            return new MergeId(this, index);
        }

        /// <summary>
        /// If this refresh set the variable, the value's expression type is recomputed, because
        /// GetRequiredExpressionTypes narrows Value to Variable's type. Type conversions are then
        /// refreshed without forcing, in every case.
        /// </summary>
        internal override void RefreshState(RefreshReason reason, Func<PropertyMetadata, bool> wasSet, Func<string, IImportAdditionalData> additionalDataGetter)
        {
            base.RefreshState(reason, wasSet, additionalDataGetter);
            if (wasSet(VariablePropertyMetadata))
            {
                Value?.UpdateExpressionType();
            }
            RefreshTypeConversions(false);
        }

        /// <summary>
        /// Only the Value side carries a conversion, so the refresh is bound to
        /// ValuePropertyDescriptor. The force flag is passed through as given.
        /// </summary>
        public void RefreshTypeConversions(bool force)
        {
            TypeConversion.Refresh(this, ValuePropertyDescriptor, force);
        }

        public sealed override string DisplayName
        {
            get
            {
                // Builds text like "x = y + 1", with newlines removed from each side. A missing
                // side is replaced by "No Variable" or "No Value", so the name never throws on a
                // half-built assignment.
                return
                (Variable == null ? "No Variable" : Variable.GetText().RemoveNewLines()) +
                " = " +
                (Value == null ? "No Value" : Value.GetText().RemoveNewLines());
            }
        }

        /// <summary>
        /// This is the property that is used when linking the assignment with it's target,
        /// because the target is better found using the property mapping
        /// </summary>
        public ApiExpressionPropertyDescriptor PropertyForMapping { get { return ValuePropertyDescriptor; } }
        /// <summary>
        /// A change of variable can change the warnings of an enclosing ClientScreenActionFlow, so
        /// those warnings are invalidated. FindParent yields null outside such a flow, and the
        /// null-conditional call then does nothing.
        /// </summary>
        protected override void InnerOnPropertyUpdate(PropertyMetadata metadata)
        {
            base.InnerOnPropertyUpdate(metadata);
            if (metadata == VariablePropertyMetadata)
            {
                NRFlows.ClientScreenActionFlow parentActionFlow = this.FindParent<NRFlows.ClientScreenActionFlow>();
                parentActionFlow?.InvalidateLifecycleEventsScalabilityWarnings();
            }
        }

        #region IIntermediateObject Members

        /// <summary>
        /// As an intermediate object, the assignment presents the Value property and itself as both
        /// the visible and the real owner. No redirection to another object happens.
        /// </summary>
        public PropertyDescriptor PropertyDescriptor { get { return ValuePropertyDescriptor; } }

        public PropertyDescriptor RealPropertyDescriptor { get { return ValuePropertyDescriptor; } }

        public AbstractObject PropertyOwner { get { return this; } }

        public AbstractObject RealPropertyOwner { get { return this; } }

        public sealed override AbstractObjectKind AbstractObjectKind
        {
            get { return AbstractObjectKind<Kind>.Instance; }
        }

        IIntermediateObjectKind IIntermediateObject.IntermediateObjectKind
        {
            get { return AbstractObjectKind<Kind>.Instance; }
        }

        #endregion

        #region Variable
        


        #region SetVariable
        /// <summary>
        /// Does nothing when the same reference is passed in. The undo change is created before the
        /// field is overwritten so it captures the old expression. The lock is released in finally
        /// even if the notification throws. Whether observers are told is decided by
        /// SkipPropertyUpdate on the new value.
        /// </summary>
        private void SetVariable(AbstractExpression value, SetReason reason = SetReason.PropertyChanged)
        {
            if (_variable != value)
            {
                EnterWriteLock();
                try
                {
                    Operations.CreateChangeField(this, _variableGetter, _variableSetter, VariablePropertyDescriptor.PropertyCSharpType);
                    _variable = value;
                    if (!SkipPropertyUpdate(value))
                    {
                        OnPropertyUpdate(VariablePropertyMetadata);
                    }
                }
                finally { ExitWriteLock(); }
            }
        }
        #endregion

        #endregion

        #region Value



        #region SetValue
        /// <summary>
        /// Mirrors SetVariable for the right-hand side: same-reference guard, undo record first,
        /// then assignment and an optional ValuePropertyMetadata update, all under the write lock.
        /// </summary>
        private void SetValue(AbstractExpression value, SetReason reason = SetReason.PropertyChanged)
        {
            if (_value != value)
            {
                EnterWriteLock();
                try
                {
                    Operations.CreateChangeField(this, _valueGetter, _valueSetter, ValuePropertyDescriptor.PropertyCSharpType);
                    _value = value;
                    if (!SkipPropertyUpdate(value))
                    {
                        OnPropertyUpdate(ValuePropertyMetadata);
                    }
                }
                finally { ExitWriteLock(); }
            }
        }
        #endregion

        #endregion

        #region ValueTypeConversion

        /// <summary>
        /// The private setter only records undo and assigns. Callers must raise notifications
        /// themselves, as the IParent AddChild and RemoveChild methods do after the change.
        /// </summary>
        public TypeConversion ValueTypeConversion
        {
            get { return _valueTypeConversion; }
            private set
            {
                if (_valueTypeConversion != value)
                {
                    Operations.CreateChangeField(this, _valueTypeConversionGetter, _valueTypeConversionSetter);
                    _valueTypeConversion = value;
                }
            }
        }

        #endregion

        #region Metadata

        /// <summary>
        /// Like ValueTypeConversion, the setter undo-records a swap of the whole sequence. Element
        /// changes are handled by the sequence itself.
        /// </summary>
        public ISSSequence<AbstractMetadata> Metadata
        {
            get { return _metadata; }
            private set
            {
                if (_metadata != value)
                {
                    Operations.CreateChangeField(this, _metadataGetter, _metadataSetter);
                    _metadata = value;
                }
            }
        }

        #endregion

        #region IObject Members

        #region IsUserVisible

        /// <summary>
        /// Assignments are never shown as standalone user-visible objects.
        /// </summary>
        public override bool IsUserVisible
        {
            get { return false; }
        }
        #endregion

        #region Execute

        /// <summary>
        /// The cast throws an InvalidCastException if the parent is not an Assign node.
        /// Kind.IsAllowedInKind admits only Assign parents, which keeps the cast valid.
        /// </summary>
        public new Nodes.Assign Parent
        {
            get { return (Nodes.Assign)GetParent(); }
        }

        /// <summary>
        /// Double dispatch lets the action run its Assignment-specific overload with the typed
        /// parent.
        /// </summary>
        public sealed override void Execute(ParentDependentAction action)
        {
            action.Execute<Assignment>(Parent, this);
        }
        #endregion

        #region Accept

        /// <summary>
        /// Visitor double dispatch for this concrete type. It is marked DebuggerNonUserCode so the
        /// debugger steps over it.
        /// </summary>
        [DebuggerNonUserCode]
        public sealed override void Accept(Visitor visitor)
        {
            visitor.Visit(this);
        }

        /// <summary>
        /// Enter and exit hooks of the recursive visitor. The enter hook's result lets the visitor
        /// decide how to continue.
        /// </summary>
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

        #endregion

        #region IAbstractObject Members

        #region Properties

        public override IEnumerable<PropertyDescriptor> Properties
        {
            // Built once per instance: the base properties followed by Variable and then Value.
            // ToArray freezes the list, so later reads return the same array.
            get { return properties ?? (properties = base.Properties.Concat(VariablePropertyDescriptor, ValuePropertyDescriptor).ToArray()); }
        }

        /// <summary>
        /// The two expression names are checked before the base, so they win over any base property
        /// with the same name.
        /// </summary>
        public override PropertyDescriptor GetPropertyByName(string name)
        {
            if (name == VariablePropertyDescriptor.Name)
            {
                return VariablePropertyDescriptor;
            }
            if (name == ValuePropertyDescriptor.Name)
            {
                return ValuePropertyDescriptor;
            }
            return base.GetPropertyByName(name);
        }
        #endregion
        #region Validation

        /// <summary>
        /// Base validation runs first. Then each expression descriptor validates its own slot,
        /// reporting through the same addMessage callback.
        /// </summary>
        protected override void ValidateProperties(Action<VerifyMessage> addMessage)
        {
            base.ValidateProperties(addMessage);
            VariablePropertyDescriptor.Validate(this, addMessage);
            ValuePropertyDescriptor.Validate(this, addMessage);
        }

        /// <summary>
        /// A missing variable yields InvalidVariable_UnknownVarIn, naming the parent with its kind.
        /// A missing value yields ExpressionRequiredExpression. Any other property falls back to
        /// the base.
        /// </summary>
        internal override IEnumerable<VerifyMessage> GetMandatoryVerifyMessagesOverride(ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor prop)
        {
            if (prop == VariablePropertyDescriptor)
                return new VerifyMessage(this, prop, VerifyMessageId.InvalidVariable_UnknownVarIn, GetParent().DisplayNameWithKind()).ToEnumerable();
            if (prop == ValuePropertyDescriptor)
                return new VerifyMessage(this, prop, VerifyMessageId.ExpressionRequiredExpression).ToEnumerable();
            return base.GetMandatoryVerifyMessagesOverride(prop);
        }

        #endregion
        #region ChildCollections

        [DebuggerNonUserCode]
        public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type>()
        {
            // Because this is an iterator, nothing runs until it is enumerated. For types other
            // than the three listed, CheckIfTypeIsInTypesForESpaceElementSelector runs and the
            // sequence ends empty.
            if (typeof(Type) == typeof(IIntermediateObject)) { yield return ValueTypeConversionCollectionMetadata; yield return MetadataCollectionMetadata; yield break; }
            if (typeof(Type) == typeof(IObjectWithMetadata)) { yield return ValueTypeConversionCollectionMetadata; yield break; }
            if (typeof(Type) == typeof(IObjectWithPropertiesReferedByName)) { yield return ValueTypeConversionCollectionMetadata; yield break; }

            CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
        }

        [DebuggerNonUserCode]
        public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>()
        {
            // Same answers as the indirect version. Only the conversion and metadata slots can
            // hold such children directly.
            if (typeof(Type) == typeof(IIntermediateObject)) { yield return ValueTypeConversionCollectionMetadata; yield return MetadataCollectionMetadata; yield break; }
            if (typeof(Type) == typeof(IObjectWithMetadata)) { yield return ValueTypeConversionCollectionMetadata; yield break; }
            if (typeof(Type) == typeof(IObjectWithPropertiesReferedByName)) { yield return ValueTypeConversionCollectionMetadata; yield break; }

            CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
        }

        public sealed override IEnumerable<CollectionMetadata> ChildCollections
        {
            get
            {
                // Order of the slots: text resources, conversion, metadata, variable, value.
                // Generic walkers visit children in this order.
                yield return TextResourcesCollectionMetadata;
                yield return ValueTypeConversionCollectionMetadata;
                yield return MetadataCollectionMetadata;
                yield return VariableCollectionMetadata;
                yield return ValueCollectionMetadata;
            }
        }

        #endregion
        #region AcceptsKindInCollection / GetChildCollection / ChildCollectionIsEmpty
        public override bool AcceptsKindInCollection(CollectionIndex collectionIndex, AbstractObjectKind childKind)
        {
            // The fixed indices are resolved first. The expression slots are matched against the
            // descriptors' own indices, because they are not fixed switch cases. Each accepted
            // case also requires childKind.IsAllowedIn(this).
            switch (collectionIndex)
            {
                case CollectionIndex.ValueTypeConversion: return childKind == AbstractObjectKind<TypeConversion.Kind>.Instance && childKind.IsAllowedIn(this);
                case CollectionIndex.Metadata: return childKind is AbstractMetadataKind && childKind.IsAllowedIn(this);
                default: break;
            }
            if (collectionIndex == VariablePropertyDescriptor.CollectionIndex)
                return childKind is AbstractExpressionKind && childKind.IsAllowedIn(this);
            if (collectionIndex == ValuePropertyDescriptor.CollectionIndex)
                return childKind is AbstractExpressionKind && childKind.IsAllowedIn(this);
            return base.AcceptsKindInCollection(collectionIndex, childKind);
        }

        protected override ISSCollection TryGetChildCollection(CollectionIndex collectionIndex, bool skipUnloadedObjects)
        {
            switch (collectionIndex)
            {
                // Single-valued slots are wrapped as sequences of zero or one item. Metadata
                // returns the live sequence itself.
                case CollectionIndex.ValueTypeConversion: return _valueTypeConversion.ToSSSequence();
                case CollectionIndex.Metadata: return _metadata;
                default: break;
            }
            if (collectionIndex == VariablePropertyDescriptor.CollectionIndex)
                return Variable.ToSSSequence();
            if (collectionIndex == ValuePropertyDescriptor.CollectionIndex)
                return Value.ToSSSequence();
            return base.TryGetChildCollection(collectionIndex, skipUnloadedObjects);
        }

        internal override void InitializeCollectionDuringLoad(CollectionIndex collectionIndex, int capacity)
        {
            // Only Metadata needs custom sizing. Every other index is delegated to the base.
            if (collectionIndex == CollectionIndex.Metadata)
            {
                // Metadata is populated with System Metadata and needs special treatment
                // Ensure that if the collection is read-only, it's because it contains a system object
                if (!ServiceStudio.Common.FeatureManagement.FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly)
                    _metadata.IsReadOnly.MustBeTrue();
                else
                    (_metadata.IsReadOnly || collectionIndex.MayContainSystemObjects()).MustBeTrue();

                // With nothing loaded yet, a sequence owned by this object is created with exactly
                // the capacity the loader announced.
                if (_metadata.IsEmpty())
                {
                    _metadata = Collections.CreateSSSequence<AbstractMetadata>(this, MetadataCollectionMetadata, capacity);
                }
                else
                {
                    // Collection should have System elements because we force the load of the System structures before this
                    _metadata.All(x => x.FromSystemStructure).MustBeTrue();
                    // System items already present are kept. The new sequence is sized for both,
                    // so 2 system items and a capacity of 5 give room for 7, and the old items are
                    // copied in first.
                    var oldList = _metadata;
                    _metadata = Collections.CreateSSSequence<AbstractMetadata>(this, MetadataCollectionMetadata, capacity + oldList.Count);
                    _metadata.AddAll(oldList);
                }

                return;
            }

            base.InitializeCollectionDuringLoad(collectionIndex, capacity);
        }

        public override bool ChildCollectionIsEmpty(CollectionIndex collectionIndex)
        {
            // Answers from the fields directly, without building wrapper sequences. A null slot
            // means empty.
            switch (collectionIndex)
            {
                case CollectionIndex.ValueTypeConversion: return ValueTypeConversion == null;
                case CollectionIndex.Metadata: return Metadata.IsEmpty();
                default: break;
            }
            if (collectionIndex == VariablePropertyDescriptor.CollectionIndex)
                return Variable == null;
            if (collectionIndex == ValuePropertyDescriptor.CollectionIndex)
                return Value == null;
            return base.ChildCollectionIsEmpty(collectionIndex);
        }
        #endregion
        #endregion

        #region IParent Members

        #region ValueTypeConversion

        #region AddChild
        void IParent<TypeConversion>.AddChild(TypeConversion child, bool isLazyLoading)
        {
            // The slot is filled inside DoModelChangeAffectingScopeCaches, which is told whether
            // this is lazy loading. The assertion requires the slot to be empty, so a second
            // conversion is rejected rather than replacing the first.
            OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () =>
            {
                ValueTypeConversion.MustNotBeSet();
                ValueTypeConversion = child;
            });

            // Notifications run after the change: the child-added hook first, then the collection
            // update.
            OnAfterChildAdded(child);
            OnCollectionUpdate(ValueTypeConversionCollectionMetadata, UpdateReason.ChildCreated);
        }
        #endregion

        #region RemoveChild
        void IParent<TypeConversion>.RemoveChild(TypeConversion child)
        {
            // The conversion slot has no list position, so -1 is reported as the removed child's
            // index.
            int index = -1;

            OwnerESpace.DoModelChangeAffectingScopeCaches(false, () =>
            {
                // The slot must hold a conversion before it is cleared. The collection update is
                // raised before OnAfterChildRemoved, the reverse of the order used in AddChild.
                ValueTypeConversion.MustBeSet();
                ValueTypeConversion = null;
            });

            OnCollectionUpdate(ValueTypeConversionCollectionMetadata, UpdateReason.ChildDeleted);
            OnAfterChildRemoved(child, index);
        }
        #endregion

        #region OnChildUpdate
        void IParent<TypeConversion>.OnChildUpdate(TypeConversion child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking)
        {
            // A change inside the conversion is forwarded as a ChildUpdated collection update,
            // carrying the original change metadata and the change-tracking flag.
            OnCollectionUpdate(ValueTypeConversionCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
            OnAfterChildUpdated(child);
        }
        #endregion

        #region GetChildCollectionMetadata
        CollectionMetadata IParent<TypeConversion>.GetChildCollectionMetadata(TypeConversion child)
        {
            return ValueTypeConversionCollectionMetadata;
        }
        #endregion

        #region GetChildCollection
        ISSCollection<TypeConversion> IParent<TypeConversion>.GetChildCollection(TypeConversion child)
        {
            // Returns a sequence of one element, whatever child is passed in.
            return ValueTypeConversion.ToSSSequence();
        }
        #endregion

        #endregion

        #region Metadata

        #region AddChild
        void IParent<AbstractMetadata>.AddChild(AbstractMetadata child, bool isLazyLoading)
        {
            OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () =>
            {
                // Initialize turns the shared empty sequence into one owned by this object.
                // Writing it back through the private setter undo-records the swap when the
                // reference changes. The Add result is checked so a failed insert is not silent.
                Metadata   = Metadata.Initialize(this, MetadataCollectionMetadata);
                Metadata.Add(child).AndCheckResult();
            });

            OnAfterChildAdded(child);
            OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildCreated);
        }
        #endregion

        #region RemoveChild
        void IParent<AbstractMetadata>.RemoveChild(AbstractMetadata child)
        {
            // The index is found and checked before the change. The same index is reported to
            // OnAfterChildRemoved after the item is gone.
            int indexInParent = Metadata.IndexOf(child).AndCheckResult();
            OwnerESpace.DoModelChangeAffectingScopeCaches(false, () =>
            {
                Metadata.RemoveAt(indexInParent);
            });

            OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildDeleted);
            OnAfterChildRemoved(child, indexInParent);
        }
        #endregion

        #region OnChildUpdate
        void IParent<AbstractMetadata>.OnChildUpdate(AbstractMetadata child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking)
        {
            // Metadata child changes surface as ChildUpdated on the metadata collection, followed
            // by the per-child hook.
            OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
            OnAfterChildUpdated(child);
        }
        #endregion

        #region GetChildCollectionMetadata
        CollectionMetadata IParent<AbstractMetadata>.GetChildCollectionMetadata(AbstractMetadata child)
        {
            return MetadataCollectionMetadata;
        }
        #endregion

        #region GetChildCollection
        ISSCollection<AbstractMetadata> IParent<AbstractMetadata>.GetChildCollection(AbstractMetadata child)
        {
            return Metadata;
        }
        #endregion

        #endregion

        #endregion

        #region GetChildCollectionMetadataForKind

        public override CollectionMetadata GetChildCollectionMetadataForKind(AbstractObjectKind kind)
        {
            // TypeConversion is matched on its exact kind instance, while every metadata kind maps
            // to the one metadata collection. Other kinds go to the base.
            if (kind == AbstractObjectKind<TypeConversion.Kind>.Instance) return ValueTypeConversionCollectionMetadata;
            if (kind is AbstractMetadataKind) return MetadataCollectionMetadata;
            return base.GetChildCollectionMetadataForKind(kind);
        }

        #endregion

        #region Variable

        /// <summary>
        /// Read-only from outside. Changes come through SetVariable(string), AddExpression or
        /// RemoveExpression.
        /// </summary>
        public AbstractExpression Variable
        {
            get { return _variable; }
        }
        #region SetVariable
        public void SetVariable(string value)
        {
            // The text goes through the shared expression builder with the Variable descriptor,
            // which determines the slot the result lands in.
            ServiceStudio.Expressions.AbstractExpression.SetExpression(this, VariablePropertyDescriptor, value);
        }
        #endregion
        #endregion

        #region Value

        /// <summary>
        /// Read-only from outside. Changes come through SetValue(string), AddExpression or
        /// RemoveExpression.
        /// </summary>
        public AbstractExpression Value
        {
            get { return _value; }
        }
        #region SetValue
        public void SetValue(string value)
        {
            ServiceStudio.Expressions.AbstractExpression.SetExpression(this, ValuePropertyDescriptor, value);
        }
        #endregion
        #endregion

        #region Expressions

        public sealed override IEnumerable<CollectionMetadata> Expressions
        {
            get
            {
                // Expression slots are listed variable first, then value.
                yield return VariableCollectionMetadata;
                yield return ValueCollectionMetadata;
            }
        }

        public sealed override AbstractExpression GetExpression(CollectionIndex expressionIndex)
        {
            // The slot is picked by comparing against each descriptor's CollectionIndex. Unknown
            // indices go to the base.
            if (expressionIndex == VariablePropertyDescriptor.CollectionIndex)
                return Variable;
            if (expressionIndex == ValuePropertyDescriptor.CollectionIndex)
                return Value;
            return base.GetExpression(expressionIndex);
        }

        #region AddExpression
        protected sealed override void AddExpression(AbstractExpression child)
        {
            // The target slot is picked by the descriptor the child expression reports as its
            // associated property, not by a collection index.
            var childExpressionPropertyDescriptor = child.AssociatedProperty.AsPropertyDescriptor;
            if (childExpressionPropertyDescriptor == VariablePropertyDescriptor)
            {
                // The slot must be empty before it is filled. The private setter does the undo
                // recording and property update, and only then does the child-added hook run.
                Variable.MustNotBeSet();
                SetVariable(child);
                OnAfterChildAdded(child);
                return;
            }
            if (childExpressionPropertyDescriptor == ValuePropertyDescriptor)
            {
                Value.MustNotBeSet();
                SetValue(child);
                OnAfterChildAdded(child);
                return;
            }

            base.AddExpression(child);
        }
        #endregion
        #region RemoveExpression
        protected sealed override void RemoveExpression(AbstractExpression child)
        {
            // Removal asserts the slot is filled, then clears it through the private setter, so
            // the change is undo-recorded and announced like any other edit.
            var childExpressionPropertyDescriptor = child.AssociatedProperty.AsPropertyDescriptor;
            if (childExpressionPropertyDescriptor == VariablePropertyDescriptor)
            {
                Variable.MustBeSet();
                SetVariable(null, SetReason.PropertyChanged);
                return;
            }
            if (childExpressionPropertyDescriptor == ValuePropertyDescriptor)
            {
                Value.MustBeSet();
                SetValue(null, SetReason.PropertyChanged);
                return;
            }

            base.RemoveExpression(child);
        }
        #endregion
        #region GetExpressionCollectionMetadata
        protected sealed override CollectionMetadata GetExpressionCollectionId(AbstractExpression child)
        {
            // Maps a child expression to its slot's collection metadata using the same
            // associated-descriptor test as AddExpression.
            var childExpressionPropertyDescriptor = child.AssociatedProperty.AsPropertyDescriptor;
            if (childExpressionPropertyDescriptor == VariablePropertyDescriptor)
            {
                return VariableCollectionMetadata;
            }
            if (childExpressionPropertyDescriptor == ValuePropertyDescriptor)
            {
                return ValueCollectionMetadata;
            }

            return base.GetExpressionCollectionId(child);
        }
        #endregion

        #region GetRequiredExpressionTypes

        private void GetRequiredExpressionTypesOverride(ApiExpressionPropertyDescriptor exprProperty, ref RequiredTypes result)
        {
            // The value is narrowed only when the variable exists, is valid and is a variable. For
            // example, a variable of a Text type makes the value required to be that Text type.
            if (exprProperty.AsPropertyDescriptor == ValuePropertyDescriptor && Variable != null && Variable.IsValid && Variable.IsAVariable)
            {
                result = new RequiredTypes(Variable.Type, false);
            }
        }

        /// <summary>
        /// Both slots start at RequiredTypes.Any. The override is then applied to every descriptor,
        /// but it changes the result only for Value.
        /// </summary>
        public sealed override RequiredTypes GetRequiredExpressionTypes(ApiExpressionPropertyDescriptor exprProperty)
        {
            var descriptor = exprProperty.AsPropertyDescriptor;
            
            RequiredTypes result;
            if (descriptor == VariablePropertyDescriptor) 
                result = RequiredTypes.Any;
            else if (descriptor == ValuePropertyDescriptor) 
                result = RequiredTypes.Any;
            else
                result = base.GetRequiredExpressionTypes(exprProperty);
            
            GetRequiredExpressionTypesOverride(exprProperty, ref result);
            
            return result;
        }
        #endregion

        #region ValidateMandatoryOfExpression
        
        public sealed override void ValidateMandatoryOfExpression(ApiExpressionPropertyDescriptor exprProperty, Action<VerifyMessage> addMessage)
        {
            // Each expression slot adds its own mandatory messages. Other descriptors go to the
            // base.
            var descriptor = exprProperty.AsPropertyDescriptor;

            if (descriptor == VariablePropertyDescriptor)
            {
                VariablePropertyDescriptor.AddMandatoryVerifyMessages(this, addMessage);
                return;
            }

            if (descriptor == ValuePropertyDescriptor)
            {
                ValuePropertyDescriptor.AddMandatoryVerifyMessages(this, addMessage);
                return;
            }

            base.ValidateMandatoryOfExpression(exprProperty, addMessage);
        }
        #endregion

        #endregion

        #region SortChildrenOfCollections
        internal override void MergeSequencesOrder()
        {
            // The condition reduces to: Metadata is not null, the property is not skipped, and
            // MergeOrderWith reports a change. Only then is ChildMoved raised, so an unchanged
            // order raises nothing.
            base.MergeSequencesOrder();
            var visr = (Assignment)Match.ForeignObject;
            if (!Match.SkipProperty(CollectionIndex.Metadata) && !((Metadata == null) || !Metadata.MergeOrderWith(visr.Metadata)))
            {
                OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildMoved);
            }
        }
        #endregion

        #region Serialization

        static Assignment()
        {
            // The property metadata is created before the descriptors, which receive these fields
            // as constructor arguments and would otherwise get null.
            VariablePropertyMetadata = new PropertyMetadata("Variable", "Variable", false, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, false, null);
            ValuePropertyMetadata = new PropertyMetadata("Value", "Value", false, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, false, null);
            _valueTypeConversionGetter = obj => obj._valueTypeConversion;
            _valueTypeConversionSetter = (obj, val) => obj._valueTypeConversion = val;
            _metadataGetter = obj => obj._metadata;
            _metadataSetter = (obj, val) => obj._metadata = val;
            // The conversion and metadata collections are typed by the kinds they accept, which
            // matches the checks in AcceptsKindInCollection.
            ValueTypeConversionCollectionMetadata = new CollectionMetadata(CollectionIndex.ValueTypeConversion, null, false, false, true, true, false, false, false, null, "All", false, typeof(TypeConversion.Kind), false, false, false, false, true, false, false, false, false, false);
            MetadataCollectionMetadata = new CollectionMetadata(CollectionIndex.Metadata, null, false, false, true, false, false, false, false, null, "All", false, typeof(AbstractMetadataKind), false, true, false, false, true, false, false, false, false, false);
            _variableGetter = obj => obj._variable;
            _variableSetter = (obj, val) => obj._variable = val;
            _valueGetter = obj => obj._value;
            _valueSetter = (obj, val) => obj._value = val;
            VariableCollectionMetadata = new CollectionMetadata(CollectionIndex.Variable, "Variable", false, false, false, true, false, false, false, null, null, false, typeof(AbstractExpressionKind), false, false, false, false, false, false, false, false, false, false);
            ValueCollectionMetadata = new CollectionMetadata(CollectionIndex.Value, "Value", false, false, false, true, false, false, false, null, null, false, typeof(AbstractExpressionKind), false, false, false, false, false, false, false, false, false, false);
            // Only the Value descriptor gets a conversion getter. The Variable descriptor passes
            // null there, matching that only the value side is converted.
            VariablePropertyDescriptor = new VariableExpressionPropertyDescriptor<Assignment>(
                new PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.Variable, "Variable", "Variable", null, null, false, false, false, true, true, false, false, (IObject obj) => null, null),
                o => VariablePropertyMetadata,
                obj => obj.Variable,
                null,
                null,
                CollectionIndex.Variable,
                VariablePropertyMetadata);
            ValuePropertyDescriptor = new ExpressionPropertyDescriptor<Assignment>(
                new PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.Expression, "Value", "Value", null, null, false, false, false, true, true, false, false, (IObject obj) => null, null),
                o => ValuePropertyMetadata,
                obj => obj.Value,
                null,
                o => o.ValueTypeConversion,
                CollectionIndex.Value,
                ValuePropertyMetadata,
                false);
        }

        /// <summary>
        /// Typed convenience constructor that forwards the Assign node as its
        /// IParent&lt;Assignment&gt;.
        /// </summary>
        public Assignment(Nodes.Assign parent)
            : this((IParent<Assignment>)parent)
        {
        }
        /// <summary>
        /// An assignment of the value expression to the variable expression, both given as text.
        /// </summary>
        public Assignment(IParent<Assignment> parent, string variable, string value)
            : this(parent)
        {
            // The variable is set before the value. GetRequiredExpressionTypes reads Variable to
            // narrow the type required of Value.
            SetVariable(variable);
            SetValue(value);
        }
        /// <summary>
        /// The metadata starts as the shared empty sequence. OnAfterInit runs under the write lock
        /// and releases it in finally.
        /// </summary>
        public Assignment(IParent<Assignment> parent) : base(parent.AsAbstractObject)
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
        /// Used only by the Kind factories for loading and merging. It skips OnAfterInit because
        /// the fields are filled afterwards.
        /// </summary>
        private Assignment(ObjectKey key)
            : base(key)
        {
            _metadata = Collections.EmptySequence<AbstractMetadata>();
        }

        public Assignment(IUndoDeserializer reader)
            : base(reader)
        {
            _metadata = Collections.EmptySequence<AbstractMetadata>();
            // Fields are read in the order Serialize writes them: variable, value, conversion,
            // metadata.
            reader.Read(out _variable);
            reader.Read(out _value);
            reader.Read(out _valueTypeConversion);
            reader.Read(out _metadata);
            // A null metadata sequence from the stream is replaced by the empty sequence, so other
            // members never see null.
            if (_metadata == null) { _metadata = Collections.EmptySequence<AbstractMetadata>(); }
        }

        #region Save

        public override void Serialize(IBinarySerializer writer)
        {
            base.Serialize(writer);
            // Each field is written only when the writer asks for that metadata.
            if (writer.ShouldSerialize(VariablePropertyMetadata)) writer.Write(_variable);
            if (writer.ShouldSerialize(ValuePropertyMetadata)) writer.Write(_value);
            if (writer.ShouldSerialize(ValueTypeConversionCollectionMetadata)) writer.Write(ValueTypeConversion);
            if (writer.ShouldSerialize(MetadataCollectionMetadata)) writer.Write(Metadata);
        }
        #endregion

        #region Load

        #region LoadPropertyAttributes
        public override void LoadPropertyAttributes(IObjectAttributeReader loader)
        {
            base.LoadPropertyAttributes(loader);
            // An expression is stored either as a text attribute or as a child element. The
            // attribute form is parsed here, deferred through ExecuteDuringLoadOrImport. The
            // element form is handled in InnerLoadChildren.
            if (!loader.LoadExpressionOrSQLExpressionAsElement(VariablePropertyMetadata))
                ExecuteDuringLoadOrImport(() => SetVariable(loader.GetString(VariablePropertyMetadata))
                );

            if (!loader.LoadExpressionOrSQLExpressionAsElement(ValuePropertyMetadata))
                ExecuteDuringLoadOrImport(() => SetValue(loader.GetString(ValuePropertyMetadata))
                );
        }
        #endregion

        #endregion

        #region SavePropertyAttributes

        #region Save
        public override void SavePropertyAttributes(IXmlSerializer saver)
        {
            base.SavePropertyAttributes(saver);
            // Mirrors the load logic. The attribute form is used only when the expression is not
            // saved as an element and ShouldSave allows it.
            if (!saver.SaveExpressionOrSQLExpressionAsElement(VariablePropertyMetadata))
            {
                if (saver.ShouldSave(this, VariablePropertyMetadata))
                    saver.AddAttribute(VariablePropertyMetadata, _variable);
            }
            if (!saver.SaveExpressionOrSQLExpressionAsElement(ValuePropertyMetadata))
            {
                if (saver.ShouldSave(this, ValuePropertyMetadata))
                    saver.AddAttribute(ValuePropertyMetadata, _value);
            }
        }
        #endregion
        #endregion

        #region LoadChildren

        #region Load
        protected override void InnerLoadChildren(IXmlDeserializer loader)
        {
            base.InnerLoadChildren(loader);

            // Expression elements are loaded into their slots first, then the conversion and
            // metadata collections, each only when the loader selects it.
            if (loader.LoadExpressionOrSQLExpressionAsElement(VariablePropertyMetadata)) loader.LoadChildren(this, VariablePropertyDescriptor.CollectionIndex);
            if (loader.LoadExpressionOrSQLExpressionAsElement(ValuePropertyMetadata)) loader.LoadChildren(this, ValuePropertyDescriptor.CollectionIndex);
            if ((loader.ShouldLoad(ValueTypeConversionCollectionMetadata))) loader.LoadChildren(this, CollectionIndex.ValueTypeConversion);
            if ((loader.ShouldLoad(MetadataCollectionMetadata))) loader.LoadChildren(this, CollectionIndex.Metadata);
        }
        #endregion

        #endregion

        #region SaveChildren

        #region Save
        public override void SaveChildren(IXmlSerializer saver)
        {
            base.SaveChildren(saver);

            // An expression is written as a child element only when the element form is chosen and
            // ShouldSave allows it. This complements SavePropertyAttributes, so each expression is
            // written in at most one form.
            if (saver.SaveExpressionOrSQLExpressionAsElement(VariablePropertyMetadata) && saver.ShouldSave(this, VariablePropertyMetadata))
                saver.SaveChild(VariablePropertyMetadata, VariablePropertyDescriptor.CollectionIndex, Variable);
            if (saver.SaveExpressionOrSQLExpressionAsElement(ValuePropertyMetadata) && saver.ShouldSave(this, ValuePropertyMetadata))
                saver.SaveChild(ValuePropertyMetadata, ValuePropertyDescriptor.CollectionIndex, Value);
            if ((saver.ShouldSave(this, ValueTypeConversionCollectionMetadata)))
                saver.SaveChild(this, ValueTypeConversionCollectionMetadata, ValueTypeConversion);
            if ((saver.ShouldSave(this, MetadataCollectionMetadata)))
                saver.SaveChildren(this, MetadataCollectionMetadata, Metadata, Metadata.Count);
        }
        #endregion
        #endregion

        #endregion

        #region Merge

        #region CallEventsForMergedProperties
        protected override void CallEventsForMergedProperties(Func<PropertyMetadata, bool> wasSet)
        {
            base.CallEventsForMergedProperties(wasSet);

            // After a merge, a property update is raised for each expression the merge actually
            // set.
            if (wasSet(VariablePropertyMetadata)) OnPropertyUpdate(VariablePropertyMetadata);
            if (wasSet(ValuePropertyMetadata)) OnPropertyUpdate(ValuePropertyMetadata);
        }
        #endregion

        #region MergeExpressionsAndSQLExpressions
        internal override void MergeExpressionsAndSQLExpressions(HashSet<PropertyMetadata> skippedProperties)
        {
            base.MergeExpressionsAndSQLExpressions(skippedProperties);
            var visr = (Assignment)Match.ForeignObject;
            // For each side, either the property is recorded as skipped, or the foreign expression
            // is copied in. References are mapped through MatchTree.ForeignToLocal during the
            // copy.
            if (Match.SkipProperty(VariablePropertyMetadata, visr?.Variable))
            {
                skippedProperties.Add(VariablePropertyMetadata);
            }
            else
            {
                ServiceStudio.Expressions.AbstractExpression.SetExpression(this, VariablePropertyDescriptor, visr.Variable, obj => MatchTree.ForeignToLocal(obj));
                if (visr.Variable != null)
                {
                    // The new local expression takes over the foreign expression's Match, and that
                    // match is pointed back at it, so later merge steps reach the copied object.
                    Variable.Match = visr.Variable.Match;
                    Variable.Match.LocalObject = Variable;
                }
            }
            if (Match.SkipProperty(ValuePropertyMetadata, visr?.Value))
            {
                skippedProperties.Add(ValuePropertyMetadata);
            }
            else
            {
                ServiceStudio.Expressions.AbstractExpression.SetExpression(this, ValuePropertyDescriptor, visr.Value, obj => MatchTree.ForeignToLocal(obj));
                if (visr.Value != null)
                {
                    Value.Match = visr.Value.Match;
                    Value.Match.LocalObject = Value;
                }
            }
        }
        #endregion

        #endregion

        #region TextResource

        #region ApplyToTextResources

        /// <summary>
        /// Applies a function to all text resources
        /// </summary>
        ///<param name="action">Visitor that will be called to handle the text resource</param>
        internal override void ApplyToTextResources(VisitTextResource action)
        {
            base.ApplyToTextResources(action);
            // Each side is visited only when it exists and its kind reports translation resources
            // for that property name.
            if (Variable != null && AbstractObjectKind.HasTranslationResources(this, TextResourceType.Property, VariablePropertyMetadata.Name, Variable))
                Variable.ApplyToTextResources(action);
            if (Value != null && AbstractObjectKind.HasTranslationResources(this, TextResourceType.Property, ValuePropertyMetadata.Name, Value))
                Value.ApplyToTextResources(action);
        }
        #endregion

        #endregion

        #region IAbstractObjectInternal Members

        #region AsScopeEntry

        /// <summary>
        /// Creates the scope entry that represents this assignment under the given parent and
        /// context.
        /// </summary>
        public sealed override ScopeEntry AsScopeEntry(ScopeEntry parent, AbstractObject context)
        {
            return new AssignmentScopeEntry(parent, context, this);
        }

        protected override ScopeCache CreateTopLevelScopeEntriesCache()
        {
            return new AssignmentScopeCache(this);
        }
        /// <summary>
        /// Cache of top-level scope entries. It adds only what the base cache adds.
        /// </summary>
        private class AssignmentScopeCache : AbstractObjectScopeCache
        {
            private Assignment Owner { get { return (Assignment)owner; } }

            public AssignmentScopeCache(Assignment owner)
                : base(owner)
            {
            }

            protected override void AddEntries()
            {
                base.AddEntries();
            }
        }
        /// <summary>
        /// Scope entry bound to this assignment. Owner casts the generic owner back to Assignment.
        /// </summary>
        private class AssignmentScopeEntry : AbstractObjectScopeEntry
        {
            private Assignment Owner { get { return (Assignment)this.OwnerObject; } }

            public AssignmentScopeEntry(ScopeEntry parent, AbstractObject context, Assignment owner)
                : base(parent, context, owner)
            {
            }
        }
        #endregion
        #endregion

        #region Property Collection

        /// <returns>The specific property collection</returns>
        protected override List<IPropertyDescriptor> SpecificPropertyCollection
        {
            get
            {
                // Built once for all instances: the two expression descriptors, then wrappers that
                // expose the conversion and metadata collections as properties.
                if (specificProperties == null)
                    specificProperties =
                        new List<IPropertyDescriptor>
                        {
                            VariablePropertyDescriptor,
                            ValuePropertyDescriptor,
                            new ChildrenWrapperPropertyDescriptor(CollectionIndex.ValueTypeConversion, "ValueTypeConversion"),
                            new ChildrenWrapperPropertyDescriptor(CollectionIndex.Metadata, "Metadata"),
                        };
                return specificProperties;
            }
        }

        #region PropertyCollection

        protected override List<IPropertyDescriptor> PropertyCollection
        {
            get
            {
                // Locking on the type object serializes the first build across threads.
                // inheritedProperties stays empty, so the result is the specific properties
                // reordered by CustomizePropertiesOrder, and it is cached for every instance.
                lock (typeof(Assignment))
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

                    return propertyCollection;
                }
            }
        }
        #endregion
        #endregion

        #region Model Features

        protected override void InnerAddModelFeaturesUsages(Action<ModelFeature, PropertyDescriptor> addUsage)
        {
            base.InnerAddModelFeaturesUsages(addUsage);

            // Any metadata item whose kind has no model feature, or a feature other than
            // ElementsMetadata, makes the assignment report one ElementsMetadata usage, with no
            // property. For example, one metadata item with a null feature triggers the usage.
            if (Metadata.Any(c => c.AbstractObjectKind.ModelFeature == null || c.AbstractObjectKind.ModelFeature != ModelFeatures.ModelFeatures.ElementsMetadata))
                addUsage(ModelFeatures.ModelFeatures.ElementsMetadata, null);
        }
        #endregion

        #region Kind

        /// <summary>
        /// Type descriptor for assignments: XML tag and display names, factories for load and
        /// merge, the allowed parent kind, and the property and child listings.
        /// </summary>
        public sealed class Kind : AbstractObjectKind<Kind>, IIntermediateObjectKind
        {
            /// <summary>
            /// Intermediate-object grouping is not used: the group is always null and is never part
            /// of the name.
            /// </summary>
            string IIntermediateObjectKind.GetPropertyGroup(ServiceStudio.Model.Interfaces.IIntermediateObject obj)
            {
                return null;
            }

            bool IIntermediateObjectKind.GroupIsPartOfName { get { return false; } }

            public override string TagName { get { return "Assignment"; } }

            public override string DisplayName { get { return "Assignment"; } }

            public override bool ExcludeFromAutoDoc
            {
                get { return true; }
            }

            /// <summary>
            /// Both factories build through the key-only constructor, which skips OnAfterInit.
            /// </summary>
            protected override AbstractObject CreateInstanceFromLoader(ObjectKey key)
            {
                return new Assignment(key);
            }

            protected override AbstractObject CreateInstanceOnMerge(ObjectKey key)
            {
                return new Assignment(key);
            }

            public override bool IsAllowedInKind(AbstractObjectKind parentKind)
            {
                // An assignment may sit only directly under an Assign node, in addition to the
                // base rules.
                return BaseIsAllowedInKind(parentKind) && parentKind == AbstractNodeKind<Nodes.Assign.Kind>.Instance;
            }

            public override bool IsSoftwareUnit
            {
                get { return true; }
            }

            public override string DocName
            {
                get { return "Assignment"; }
            }

            public override SoftwareUnitClass SoftwareUnitClass { get { return BridaNia.Model.Implementation.SoftwareUnitClass.Assignment; } }

            /// <summary>
            /// Lists the two expression properties, each paired with its metadata.
            /// </summary>
            public override IEnumerable<Pair<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>> Properties
            {
                get
                {
                    yield return Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(VariablePropertyDescriptor, VariablePropertyMetadata);
                    yield return Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(ValuePropertyDescriptor, ValuePropertyMetadata);
                }
            }

            public override IEnumerable<Triplet<string, bool, string>> RuntimeProperties
            {
                get
                {
                    // Assignments declare no runtime properties.
                    return System.Linq.Enumerable.Empty<Triplet<string, bool, string>>();
                }
            }

            /// <summary>
            /// Lists only the conversion and metadata collections, not the expression slots that
            /// ChildCollections also returns.
            /// </summary>
            public override IEnumerable<CollectionMetadata> Children
            {
                get
                {
                    yield return ValueTypeConversionCollectionMetadata;
                    yield return MetadataCollectionMetadata;
                }
            }
        }
        #endregion
    }
    #endregion
}
