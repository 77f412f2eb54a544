/*
 * Models one source side of an attribute mapping: a single value expression plus a sequence of
 * metadata children, placed under an AttributeMapping whose own parent is a TypeConversion. The
 * static constructor builds the property and collection metadata together with getter and setter
 * delegates, which SetValue and the Metadata setter hand to Operations.CreateChangeField before
 * each change. Expressions come in through AddExpression and RemoveExpression, and metadata
 * children through the IParent members. Both are written and read by the binary and XML
 * serialization overrides and combined with a matched foreign object during merge. Display name,
 * icon and scope entries are derived from the value expression and the owning type conversion; the
 * HardenTypeConversionCrashPaths feature switches on null and zombie checks.
 */
using C5;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using BridaNia.Model.Implementation;
using BridaNia.MetaModel;
using BridaNia.MetaModel.Enumerations;
using BridaNia.MetaModel.ModelFeatures;
using ServiceStudio.Common;
using ServiceStudio.Common.FeatureManagement;
using ServiceStudio.Expressions;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.CopyPaste;
using ServiceStudio.Verify;
using ServiceStudio.Scope;
using ServiceStudio.Commands;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections;
using System.Runtime.CompilerServices;
using ServiceStudio.Merge;
using ServiceStudio.WeakReferences;
using static ServiceStudio.ModelFeatures.ModelFeatures;

namespace ServiceStudio.Model {
    public sealed partial class AttributeMappingSource : AbstractObject, IIntermediateObject, ICommandTarget, IParent<AbstractMetadata> {
        /// <summary>
        /// The single value expression. It is null until an expression is added, and it is changed
        /// through SetValue, the undo reader constructor and the setter delegate.
        /// </summary>
        private AbstractExpression _value;
        private ISSSequence<AbstractMetadata> _metadata = Collections.EmptySequence<AbstractMetadata>();
        /// <summary>
        /// Static getter and setter delegates, built once in the static constructor, let
        /// Operations.CreateChangeField read and write the private fields of any given instance.
        /// </summary>
        private static readonly Func<AttributeMappingSource, ISSSequence<AbstractMetadata>> _metadataGetter;
        private static readonly Func<AttributeMappingSource, AbstractExpression> _valueGetter;
        private static readonly Action<AttributeMappingSource, ISSSequence<AbstractMetadata>> _metadataSetter;
        private static readonly Action<AttributeMappingSource, AbstractExpression> _valueSetter;
        public static readonly PropertyMetadata ValuePropertyMetadata;
        public static readonly CollectionMetadata MetadataCollectionMetadata;
        public static readonly CollectionMetadata ValueCollectionMetadata;
        public static readonly ExpressionPropertyDescriptor<AttributeMappingSource> ValuePropertyDescriptor;
        /// <summary>
        /// Per-instance cache, filled by the Properties getter on its first read.
        /// </summary>
        private IEnumerable<PropertyDescriptor> properties;
        /// <summary>
        /// Static lists shared by all instances, filled lazily by SpecificPropertyCollection and
        /// PropertyCollection.
        /// </summary>
        private static List<IPropertyDescriptor> specificProperties;
        private static List<IPropertyDescriptor> inheritedProperties;
        private static List<IPropertyDescriptor> propertyCollection;
        /// <summary>
        /// Falls back to the base name when there is no value. Otherwise it shows the value's text;
        /// when the owning conversion's source is a singleton anonymous structure, everything up to
        /// and including the first dot is removed. For example, "Source.Name" becomes "Name". With
        /// no dot, IndexOf gives -1 and Substring(0) keeps the whole text.
        /// </summary>
        public override string DisplayName { get {
            if (Value == null) {
                return base.DisplayName;
            }

            // With the feature on, a zombie object, a zombie value, or an owning conversion that
            // is missing or zombie returns the base name before any text is read. Parent?.Parent
            // gives null when there is no AttributeMapping parent.
            if (FeaturesProvider.Values.HardenTypeConversionCrashPaths) {
                TypeConversion ownerConversion = Parent?.Parent;
                if (IsZombie || Value.IsZombie || ownerConversion == null || ownerConversion.IsZombie) {
                    return base.DisplayName;
                }

                var valueText = Value.GetText();
                if (ownerConversion.SourceIsSingletonAnonymousStructure) {
                    return valueText.Substring(valueText.IndexOf(".") + 1);
                }

                return valueText;
            } else {
                TypeConversion typeConversion = Parent.Parent;
                var valueText = Value.GetText();
                if (typeConversion.SourceIsSingletonAnonymousStructure) {
                    return valueText.Substring(valueText.IndexOf(".") + 1);
                }

                return valueText;
            }


        } }
        /// <summary>
        /// Uses the icon of the attribute the value expression refers to when TryGetAttribute finds
        /// one, and the base icon otherwise. With the feature on, a zombie object or a missing or
        /// zombie value also gives the base icon.
        /// </summary>
        public override Icon Icon { get {
            if (FeaturesProvider.Values.HardenTypeConversionCrashPaths) {
                if (IsZombie || Value == null || Value.IsZombie) {
                    return base.Icon;
                }

                var attribute = Value.TryGetAttribute();
                return attribute?.Icon ?? base.Icon;
                
            } else {
                var attribute = Value.TryGetAttribute();
                if (attribute != null) {
                    return attribute.Icon;
                }

                return base.Icon;
            }
        } }

        /// <summary>
        /// Drops the cached top-level scope entries of this object and then marks its expressions
        /// invalid.
        /// </summary>
        internal void InvalidateScopeAndExpressions() {
            this.InvalidateTopLevelScopeEntriesCaches();
            this.InvalidateExpressions();
        }

        /// <summary>
        /// Returns an empty string when there is no value, or, with the feature on, when this
        /// object or its value is a zombie. Otherwise it returns the value's full text, without the
        /// dot trimming that DisplayName applies.
        /// </summary>
        public override string ToString() {
            if (Value == null || ((IsZombie || Value.IsZombie) && FeaturesProvider.Values.HardenTypeConversionCrashPaths)) {
                return "";
            }
            return Value.GetText();
        }

        /// <summary>
        /// Returns true whatever the flag, so this object always contributes its properties.
        /// </summary>
        bool IIntermediateObject.ContributesWithProperties(bool forceShowHiddenProperties) {
            return true;
        }

        public sealed override AbstractObjectKind AbstractObjectKind { get { return Kind.Instance; } }

        IIntermediateObjectKind IIntermediateObject.IntermediateObjectKind { get { return Kind.Instance; } }

        /// <summary>
        /// The reference comparison makes assigning the same expression a no-op, with no change
        /// record and no update event. Otherwise the field change is recorded through
        /// CreateChangeField before the field is overwritten, all inside the write lock. The
        /// property update is raised unless SkipPropertyUpdate says to skip it.
        /// </summary>
        private void SetValue(AbstractExpression value, SetReason reason) {
            if (!ReferenceEquals(_value, value)) {
                EnterWriteLock();
                try {
                    Operations.CreateChangeField<AttributeMappingSource, AbstractExpression>(this, _valueGetter, _valueSetter, ValuePropertyDescriptor.PropertyCSharpType);
                    _value = value;
                    if (!SkipPropertyUpdate(value)) {
                        OnPropertyUpdate(ValuePropertyMetadata);
                    }
                } finally {
                    ExitWriteLock();
                }
            }
        }

        /// <summary>
        /// Casts the generic parent to AttributeMapping. A null parent gives null, and a parent of
        /// another type throws InvalidCastException.
        /// </summary>
        public AttributeMapping Parent { get { return (AttributeMapping)GetParent(); } }

        /// <summary>
        /// Runs the action with the parent AttributeMapping and this object.
        /// </summary>
        public sealed override void Execute(ParentDependentAction action) {
            action.Execute<AttributeMappingSource>(Parent, this);
        }

        /// <summary>
        /// Dispatches with the static type AttributeMappingSource, so the visitor's overload for
        /// this exact type is chosen.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        public sealed override void Accept(Visitor visitor) {
            visitor.Visit(this);
        }

        /// <summary>
        /// Enter and exit hooks for recursive visitors, dispatched on this exact type in the same
        /// way as Accept.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        protected sealed override VisitorResult CallOnEnterOfVisitor(RecursiveVisitor visitor) {
            return visitor.OnEnter(this);
        }

        [System.Diagnostics.DebuggerNonUserCode]
        protected sealed override void CallOnExitOfVisitor(RecursiveVisitor visitor) {
            visitor.OnExit(this);
        }


        #region Kind

        public sealed class Kind : AbstractObjectKind<Kind>, IIntermediateObjectKind {
            public override string TagName { get { return "AttributeMappingSource"; } }
            public override string DisplayName { get { return "AttributeMappingSource"; } }
            public override bool ExcludeFromAutoDoc { get { return true; } }

            protected override AbstractObject CreateInstanceFromLoader(ObjectKey key) {
                return new AttributeMappingSource(key);
            }
            protected override AbstractObject CreateInstanceOnMerge(ObjectKey key) {
                return new AttributeMappingSource(key);
            }

            /// <summary>
            /// Both the base rule and the parent kind test must pass. The parent kind is compared
            /// by reference with AttributeMapping.Kind.Instance.
            /// </summary>
            public override bool IsAllowedInKind(AbstractObjectKind parentKind) {
                return BaseIsAllowedInKind(parentKind) && ReferenceEquals(parentKind, AttributeMapping.Kind.Instance);
            }

            /// <summary>
            /// Classifies this kind under the Actions software unit.
            /// </summary>
            public override SoftwareUnitClass SoftwareUnitClass { get { return SoftwareUnitClass.Actions; } }

            public override IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> Properties {
                get {
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AttributeMappingSource.ValuePropertyDescriptor, AttributeMappingSource.ValuePropertyMetadata);
                }
            }

            /// <summary>
            /// No runtime properties; returns an empty sequence, never null.
            /// </summary>
            public override IEnumerable<Triplet<string, bool, string>> RuntimeProperties => Enumerable.Empty<Triplet<string, bool, string>>();

            public override IEnumerable<CollectionMetadata> Children {
                get {
                    yield return AttributeMappingSource.MetadataCollectionMetadata;
                }
            }
            /// <summary>
            /// No property group, and no group forms part of the name.
            /// </summary>
            string IIntermediateObjectKind.GetPropertyGroup(IIntermediateObject obj) { return null; }
            bool IIntermediateObjectKind.GroupIsPartOfName { get { return false; } }
        }

        #endregion

        #region Validation

        /// <summary>
        /// On first read, appends the value descriptor to the base properties and copies the result
        /// to an array. Later reads return that cached array, so changes to the base list after the
        /// first read are not seen.
        /// </summary>
        public override IEnumerable<PropertyDescriptor> Properties {
            get {
                if (properties == null) {
                    properties = CollectionsExtensions.Concat(base.Properties, new PropertyDescriptor[] { ValuePropertyDescriptor }).ToArray();
                }
                return properties;
            }
        }

        /// <summary>
        /// Looks up the value descriptor by name first and falls back to the base for any other
        /// name.
        /// </summary>
        public override PropertyDescriptor GetPropertyByName(string name) {
            if (name == ValuePropertyDescriptor.Name) {
                return ValuePropertyDescriptor;
            }
            return base.GetPropertyByName(name);
        }

        /// <summary>
        /// Base validation runs first, then the value descriptor validates this object through the
        /// same callback.
        /// </summary>
        protected override void ValidateProperties(Action<VerifyMessage> addMessage) {
            base.ValidateProperties(addMessage);
            ValuePropertyDescriptor.Validate(this, addMessage);
        }

        /// <summary>
        /// Only a request for IIntermediateObject yields a collection, the metadata one; any other
        /// type yields nothing and only runs the check. Being an iterator, neither branch runs
        /// until the result is enumerated.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type>() {
            if (typeof(Type) == typeof(IIntermediateObject)) {
                yield return MetadataCollectionMetadata;
            } else {
                CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
            }
        }

        /// <summary>
        /// Same rule as above, for direct children.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>() {
            if (typeof(Type) == typeof(IIntermediateObject)) {
                yield return MetadataCollectionMetadata;
            } else {
                CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
            }
        }

        #endregion

        #region Children


        #region Metadata

        /// <summary>
        /// The private setter records the change through CreateChangeField before replacing the
        /// sequence; assigning the same reference does nothing. Unlike SetValue, it takes no write
        /// lock and raises no event itself.
        /// </summary>
        public ISSSequence<AbstractMetadata> Metadata {
            get {
                return _metadata;
            }
            private set {
                if (!ReferenceEquals(_metadata, value)) {
                    Operations.CreateChangeField<AttributeMappingSource, ISSSequence<AbstractMetadata>>(this, _metadataGetter, _metadataSetter);

                    _metadata = value;
                }
            }
        }

        #pragma warning disable S1172 // overriden method
        /// <summary>
        /// After the base ordering, reorders the metadata to follow the foreign object's order
        /// unless the merge skips the metadata collection. A child-moved update is raised only when
        /// MergeOrderWith reports a change.
        /// </summary>
        internal override void MergeSequencesOrder() {
            base.MergeSequencesOrder();
            AttributeMappingSource match = (AttributeMappingSource)Match.ForeignObject;

            if (!MergeExtensions.SkipProperty(Match, CollectionIndex.Metadata) && Metadata != null && Metadata.MergeOrderWith(match.Metadata)) {
                OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildMoved);
            }
        }
        #pragma warning restore S1172

        #endregion

        

        /// <summary>
        /// Child collections in order: text resources, metadata, then the value.
        /// </summary>
        public sealed override IEnumerable<CollectionMetadata> ChildCollections {
            get {
                yield return TextResourcesCollectionMetadata;
                yield return MetadataCollectionMetadata;
                yield return ValueCollectionMetadata;
            }
        }

        /// <summary>
        /// The metadata slot accepts only metadata kinds and the value slot only expression kinds.
        /// In both slots the child kind must also allow this object as its parent.
        /// </summary>
        public override bool AcceptsKindInCollection(CollectionIndex collectionIndex, AbstractObjectKind childKind) {
            if (collectionIndex == CollectionIndex.Metadata) {
                return childKind is AbstractMetadataKind && childKind.IsAllowedIn(this);
            } else if (collectionIndex == ValuePropertyDescriptor.CollectionIndex) {
                return childKind is AbstractExpressionKind && childKind.IsAllowedIn(this);
            } else {
                return base.AcceptsKindInCollection(collectionIndex, childKind);
            }
        }

        /// <summary>
        /// The value slot is exposed as a sequence built from the single Value; any other index
        /// goes to the base.
        /// </summary>
        protected override ISSCollection TryGetChildCollection(CollectionIndex collectionIndex, bool skipUnloadedObjects) {
            if (collectionIndex == CollectionIndex.Metadata) {
                return _metadata;
            } else if (collectionIndex == ValuePropertyDescriptor.CollectionIndex) {
                return Value.ToSSSequence();
            } else {
                return base.TryGetChildCollection(collectionIndex, skipUnloadedObjects);
            }
        }

        /// <summary>
        /// Replaces the metadata placeholder with a real sequence sized for the children being
        /// loaded. The debug check expects the current sequence to be read-only, or, with the
        /// feature on, allows the index to hold system objects instead. An empty placeholder gives
        /// a new sequence of exactly the given capacity. Otherwise the existing items, which must
        /// all come from the system structure, are copied into a larger sequence: for example, 2
        /// existing items and a capacity of 5 give capacity 7, with the 2 items added first.
        /// </summary>
        internal override void InitializeCollectionDuringLoad(CollectionIndex collectionIndex, int capacity) {
            if (collectionIndex == CollectionIndex.Metadata) {
                if (FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly) {
                    DebugExtensions.MustBeTrue(_metadata.IsReadOnly || collectionIndex.MayContainSystemObjects());
                } else {
                    DebugExtensions.MustBeTrue(_metadata.IsReadOnly);
                }

                if (_metadata.IsEmpty()) {
                    _metadata = Collections.CreateSSSequence<AbstractMetadata>(this, MetadataCollectionMetadata, capacity);
                } else {
                    DebugExtensions.MustBeTrue(_metadata.All(x => x.FromSystemStructure));

                    ISSSequence<AbstractMetadata> toMigrateChildren = _metadata;
                    _metadata = Collections.CreateSSSequence<AbstractMetadata>(this, MetadataCollectionMetadata, capacity + toMigrateChildren.Count);
                    _metadata.AddAll(toMigrateChildren);
                }
            } else {
                base.InitializeCollectionDuringLoad(collectionIndex, capacity);
            }
        }

        /// <summary>
        /// The value slot counts as empty when no value is set; the metadata slot is empty when the
        /// sequence has no items.
        /// </summary>
        public override bool ChildCollectionIsEmpty(CollectionIndex collectionIndex) {
            if (collectionIndex == CollectionIndex.Metadata) {
                return Metadata.IsEmpty();
            } else if (collectionIndex == ValuePropertyDescriptor.CollectionIndex) {
                return Value == null;
            } else {
                return base.ChildCollectionIsEmpty(collectionIndex);
            }
        }

        /// <summary>
        /// Inside the model change that accounts for scope caches, Metadata is set to what
        /// Collections.Initialize returns for the current sequence, and the child is then added
        /// with the result checked in debug. The after-added hook and the child-created update run
        /// after that block.
        /// </summary>
        void IParent<AbstractMetadata>.AddChild(AbstractMetadata child, bool isLazyLoading) {
            OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () => {
                Metadata = Collections.Initialize(Metadata, this, MetadataCollectionMetadata, null);

                DebugExtensions.AndCheckResult(Metadata.Add(child));
            });
            OnAfterChildAdded(child);
            OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildCreated);
        }
        /// <summary>
        /// The index is found before removal so it can be passed to OnAfterChildRemoved. The
        /// collection update comes before the after-removed hook, the reverse of the order in
        /// AddChild.
        /// </summary>
        void IParent<AbstractMetadata>.RemoveChild(AbstractMetadata child) {
            int indexInParent = DebugExtensions.AndCheckResult(Metadata.IndexOf(child));
            OwnerESpace.DoModelChangeAffectingScopeCaches(false, () => {

                Metadata.RemoveAt(indexInParent);
            });
            OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildDeleted);
            OnAfterChildRemoved(child, indexInParent);
        }
        /// <summary>
        /// Passes a child's update on as a metadata collection update that carries the original
        /// change details, then runs the after-updated hook.
        /// </summary>
        void IParent<AbstractMetadata>.OnChildUpdate(AbstractMetadata child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking) {
            OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
            OnAfterChildUpdated(child);
        }
        /// <summary>
        /// Every metadata child belongs to the metadata collection, whichever child is asked about.
        /// </summary>
        CollectionMetadata IParent<AbstractMetadata>.GetChildCollectionMetadata(AbstractMetadata child) {
            return MetadataCollectionMetadata;
        }
        ISSCollection<AbstractMetadata> IParent<AbstractMetadata>.GetChildCollection(AbstractMetadata child) {
            return Metadata;
        }
        /// <summary>
        /// Metadata kinds map to the metadata collection; any other kind is resolved by the base.
        /// </summary>
        public override CollectionMetadata GetChildCollectionMetadataForKind(AbstractObjectKind kind) {
            if (kind is AbstractMetadataKind) {
                return MetadataCollectionMetadata;
            } else {
                return base.GetChildCollectionMetadataForKind(kind);
            }
        }

        #endregion

        #region Expressions

        /// <summary>
        /// Read-only in public; changes go through SetValue or the expression add and remove
        /// overrides.
        /// </summary>
        public AbstractExpression Value { get { return _value; } }

        /// <summary>
        /// Sets the value from expression text through AbstractExpression.SetExpression; XML
        /// attribute loading uses this.
        /// </summary>
        public void SetValue(string value) {
            AbstractExpression.SetExpression(this, ValuePropertyDescriptor, value);
        }

        /// <summary>
        /// The value is the only expression collection this type declares.
        /// </summary>
        public sealed override IEnumerable<CollectionMetadata> Expressions {
            get {
                yield return ValueCollectionMetadata;
            }
        }

        public sealed override AbstractExpression GetExpression(CollectionIndex expressionIndex) {
            if (expressionIndex == ValuePropertyDescriptor.CollectionIndex) {
                return Value;
            } else {
                return base.GetExpression(expressionIndex);
            }
        }

        /// <summary>
        /// For an expression tied to the value descriptor, a debug check requires that no value is
        /// set yet; the expression is then stored through SetValue and the after-added hook runs.
        /// Expressions for other descriptors go to the base.
        /// </summary>
        protected sealed override void AddExpression(AbstractExpression child) {
            if (ReferenceEquals(child.AssociatedProperty.AsPropertyDescriptor, ValuePropertyDescriptor)) {
                DebugExtensions.MustNotBeSet(Value);
                
                SetValue(child, SetReason.PropertyChanged);
                OnAfterChildAdded(child);
            } else {
                base.AddExpression(child);
            }
        }

        /// <summary>
        /// A debug check requires that a value is set; the value is then cleared through SetValue.
        /// No after-removed hook is called here.
        /// </summary>
        protected sealed override void RemoveExpression(AbstractExpression child) {
            if (ReferenceEquals(child.AssociatedProperty.AsPropertyDescriptor, ValuePropertyDescriptor)) {
                DebugExtensions.MustBeSet(Value);

                SetValue(null, SetReason.PropertyChanged);
            } else {
                base.RemoveExpression(child);
            }
        }

        protected sealed override CollectionMetadata GetExpressionCollectionId(AbstractExpression child) {
            if (ReferenceEquals(child.AssociatedProperty.AsPropertyDescriptor, ValuePropertyDescriptor)) {
                return ValueCollectionMetadata;
            } else {
                return base.GetExpressionCollectionId(child);
            }
        }

        /// <summary>
        /// The value accepts an expression of any type; other expression properties take their
        /// requirement from the base.
        /// </summary>
        public sealed override RequiredTypes GetRequiredExpressionTypes(IExpressionPropertyDescriptor exprProperty) {
            RequiredTypes requiredTypes;

            if (ReferenceEquals(exprProperty.AsPropertyDescriptor, ValuePropertyDescriptor)) {
                requiredTypes = RequiredTypes.Any;
            } else {
                requiredTypes = base.GetRequiredExpressionTypes(exprProperty);
            }

            return requiredTypes;
        }

        /// <summary>
        /// Mandatory checks for the value are delegated to its descriptor; other properties go to
        /// the base.
        /// </summary>
        public sealed override void ValidateMandatoryOfExpression(IExpressionPropertyDescriptor exprProperty, Action<VerifyMessage> addMessage) {
            if (ReferenceEquals(exprProperty.AsPropertyDescriptor, ValuePropertyDescriptor)) {
                ValuePropertyDescriptor.AddMandatoryVerifyMessages(this, addMessage);
            } else {
                base.ValidateMandatoryOfExpression(exprProperty, addMessage);
            }
        }

        #endregion

        #region Constructor, serialization, deserialization

        /// <summary>
        /// Builds all the static metadata once per type: the value property metadata, the getter
        /// and setter delegates, the metadata and value collection metadata, and finally the
        /// expression descriptor.
        /// </summary>
        static AttributeMappingSource() {
            #region Initialize Metadata

            ValuePropertyMetadata = new PropertyMetadata(
                "Value",
                "Value",
                false,
                string.Empty,
                true,
                false,
                false,
                false,
                false, 
                false, 
                false,
               false, 
                false,
                false,
                false,
                false,
                false,
                false,
                null
            );

            _metadataGetter = (AttributeMappingSource obj) => { return obj._metadata; };
            _metadataSetter = (AttributeMappingSource obj, ISSSequence<AbstractMetadata> val) => { obj._metadata = val; };
            MetadataCollectionMetadata = new CollectionMetadata(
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

            _valueGetter = (AttributeMappingSource obj) => { return obj._value; };
            _valueSetter = (AttributeMappingSource obj, AbstractExpression val) => { obj._value = val; };

            ValueCollectionMetadata = new CollectionMetadata(
                CollectionIndex.Value,
                "Value",
                false,
                false,
                false,
                true,
                false,
                false,
                false,
                null,
                null,
                false,
                typeof(AbstractExpressionKind),
                false,
                false,
                false,
                false,
                false,
                false,
                false,
                false,
                false,
                false
            );

            // Created last because it takes ValuePropertyMetadata, which is assigned above; its
            // metadata lambda and its getter return ValuePropertyMetadata and Value.
            ValuePropertyDescriptor = new ExpressionPropertyDescriptor<AttributeMappingSource>(
                new PropertyDescriptorInfo(PropertyType.Expression, "Value", "Value", null, null, true, false, false, true, false, false, false, (IObject obj) => { return null; }, null),
                (AttributeMappingSource o) => { return ValuePropertyMetadata; },
                (AttributeMappingSource obj) => { return obj.Value; },
                null,
                null,
                CollectionIndex.Value,
                ValuePropertyMetadata,
                false
            );



            #endregion

        }

        /// <summary>
        /// Convenience constructor for an AttributeMapping parent that forwards through the IParent
        /// cast.
        /// </summary>
        public AttributeMappingSource(AttributeMapping parent)
            : this((IParent<AttributeMappingSource>)parent) {
        }

        /// <summary>
        /// Model API constructor: attaches to the parent, starts with an empty metadata sequence
        /// and then runs OnAfterInit.
        /// </summary>
        [ModelAPIConstructor]
        public AttributeMappingSource(IParent<AttributeMappingSource> parent)
            : base(((IObject)parent).AsAbstractObject) {
            _metadata = Collections.EmptySequence<AbstractMetadata>();
            // Initialisation runs under the write lock, which is released even if OnAfterInit
            // throws.
            EnterWriteLock();
            try {
                OnAfterInit();
            } finally {
                ExitWriteLock();
            }
        }

        /// <summary>
        /// Key-only constructor used by the kind's load and merge factories; the value stays null
        /// until it is loaded or merged.
        /// </summary>
        private AttributeMappingSource (ObjectKey key)
            : base(key) {
            _metadata = Collections.EmptySequence<AbstractMetadata>();
        }

        /// <summary>
        /// Reads the value and then the metadata. A null metadata read is replaced by an empty
        /// sequence, so Metadata never ends up null.
        /// </summary>
        public AttributeMappingSource(IUndoDeserializer reader)
            : base (reader) {
            _metadata = Collections.EmptySequence<AbstractMetadata>();

            reader.Read<AbstractExpression>(out _value);
            reader.Read<ISSSequence<AbstractMetadata>> (out _metadata);
            if (_metadata == null) {
                _metadata = Collections.EmptySequence<AbstractMetadata>();
            }

        }

        /// <summary>
        /// After the base fields, writes the value and then the metadata, each only when the writer
        /// says that piece should be serialized.
        /// </summary>
        public override void Serialize (IBinarySerializer writer) {
            base.Serialize(writer);

            if (writer.ShouldSerialize(ValuePropertyMetadata)) {
                writer.Write(_value);
            }
            if (writer.ShouldSerialize(MetadataCollectionMetadata)) {
                writer.Write(Metadata);
            }
        }

        /// <summary>
        /// When the value is not stored as an element, it is read as a string attribute and applied
        /// through SetValue(string) inside ExecuteDuringLoadOrImport. The element form is loaded in
        /// InnerLoadChildren instead.
        /// </summary>
        public override void LoadPropertyAttributes(IObjectAttributeReader loader) {
            base.LoadPropertyAttributes(loader);

            if (!loader.LoadExpressionOrSQLExpressionAsElement(ValuePropertyMetadata)) {
                ExecuteDuringLoadOrImport(() => {
                    SetValue(loader.GetString(ValuePropertyMetadata));
                });
            }
        }

        /// <summary>
        /// Mirrors attribute loading: the value is written as an attribute only when it is not
        /// saved as an element and ShouldSave allows it.
        /// </summary>
        public override void SavePropertyAttributes(IXmlSerializer saver) {
            base.SavePropertyAttributes(saver);

            if (!saver.SaveExpressionOrSQLExpressionAsElement(ValuePropertyMetadata)) {
                if (saver.ShouldSave(this, ValuePropertyMetadata)) {
                    saver.AddAttribute(ValuePropertyMetadata, _value);
                }
            }
        }

        /// <summary>
        /// Loads the value as a child only in element form, then the metadata children when the
        /// loader asks for them.
        /// </summary>
        protected override void InnerLoadChildren(IXmlDeserializer loader) {
            base.InnerLoadChildren(loader);

            if (loader.LoadExpressionOrSQLExpressionAsElement(ValuePropertyMetadata)) {
                loader.LoadChildren(this, ValuePropertyDescriptor.CollectionIndex);
            }
            if (loader.ShouldLoad(MetadataCollectionMetadata)) {
                loader.LoadChildren(this, CollectionIndex.Metadata);
            }
        }

        /// <summary>
        /// Saves the value as a child element only in element form and when allowed, then the
        /// metadata children with their count.
        /// </summary>
        public override void SaveChildren(IXmlSerializer saver) {
            base.SaveChildren(saver);
            
            if (saver.SaveExpressionOrSQLExpressionAsElement(ValuePropertyMetadata)) {
                if (saver.ShouldSave(this, ValuePropertyMetadata)) {
                    saver.SaveChild(ValuePropertyMetadata, ValuePropertyDescriptor.CollectionIndex, Value);
                }
            }
            if (saver.ShouldSave(this, MetadataCollectionMetadata)) {
                saver.SaveChildren<AbstractMetadata>(this, MetadataCollectionMetadata, Metadata, Metadata.Count);
            }
        }

        /// <summary>
        /// Raises the value's property update only when the merge actually set it.
        /// </summary>
        protected override void CallEventsForMergedProperties (Func<PropertyMetadata, bool> wasSet) {
            base.CallEventsForMergedProperties(wasSet);

            if (wasSet(ValuePropertyMetadata)) {
                OnPropertyUpdate(ValuePropertyMetadata);
            }
        }


        /// <summary>
        /// Unless SkipProperty keeps the local value, in which case the property goes into
        /// skippedProperties, the foreign expression is copied in, with ForeignToLocal mapping its
        /// references. When a foreign value exists, the new local value takes over the foreign
        /// value's match, and that match's local object is pointed back at the local value.
        /// </summary>
        internal override void MergeExpressionsAndSQLExpressions (System.Collections.Generic.HashSet<PropertyMetadata> skippedProperties) {
            base.MergeExpressionsAndSQLExpressions(skippedProperties);

            AttributeMappingSource foreignObject = (AttributeMappingSource)Match.ForeignObject;


            if (MergeExtensions.SkipProperty(Match, ValuePropertyMetadata, foreignObject?.Value)) {
                skippedProperties.Add(ValuePropertyMetadata);
            } else {
                AbstractExpression.SetExpression(this, ValuePropertyDescriptor, foreignObject.Value, ForeignToLocal);
                if (foreignObject.Value != null) {
                    this.Value.Match = foreignObject.Value.Match;
                    this.Value.Match.LocalObject = this.Value;
                }
            }
        }


        /// <summary>
        /// Visits the value's text resources only when a value exists and the kind reports
        /// translation resources for its Value property.
        /// </summary>
        internal override void ApplyToTextResources(VisitTextResource action) {
            base.ApplyToTextResources(action);
            if (Value != null && AbstractObjectKind.HasTranslationResources(this, TextResourceType.Property, "Value", Value)) {
                Value.ApplyToTextResources(action);
            }
            

        }
        #region Scope

        /// <summary>
        /// Each call creates a new scope entry for this object under the given parent and context.
        /// </summary>
        public sealed override ScopeEntry AsScopeEntry(ScopeEntry parent, AbstractObject context) {
            return new AttributeMappingSourceScopeEntry(parent, context, this);
        }

        /// <summary>
        /// Supplies this type's own cache for top-level scope entries.
        /// </summary>
        protected override ScopeCache CreateTopLevelScopeEntriesCache() {
            return new AttributeMappingSourceScopeCache(this);
        }

        /// <summary>
        /// Returns no parent cache for any context or property. On top of the base entries, it adds
        /// lambda-expression entries for the source element type of the TypeConversion two levels
        /// up: this source, then its AttributeMapping, then the conversion.
        /// </summary>
        private sealed class AttributeMappingSourceScopeCache : AbstractObjectScopeCache {
            public override ScopeCache GetParent(AbstractObject context, PropertyDescriptor property) {
                return null;
            }
            protected override void AddExtraEntries() {
                base.AddExtraEntries();
                // Reads Owner.Parent.Parent without a null check, so the source must already sit
                // under a mapping inside a conversion.
                TypeConversion typeConversion = Owner.Parent.Parent;
                AddLambdaExpressionScopeEntries(typeConversion.SourceElementType, true);
            }

            private AttributeMappingSource Owner => (AttributeMappingSource)this.owner;

            public AttributeMappingSourceScopeCache(AttributeMappingSource owner)
                : base(owner) { }

            protected override void AddEntries() {
                base.AddEntries();
            }
        }

        private sealed class AttributeMappingSourceScopeEntry : AbstractObjectScopeEntry {
            private AttributeMappingSource Owner => (AttributeMappingSource)this.OwnerObject;

            public AttributeMappingSourceScopeEntry(ScopeEntry parent, AbstractObject context, AttributeMappingSource owner)
                : base(parent, context, owner) { }
        }

        #endregion

        #region Properties and Property Groups

        /// <summary>
        /// Built once on first read and shared by all instances: the value descriptor, then a
        /// wrapper that exposes the metadata children as a property.
        /// </summary>
        protected override List<IPropertyDescriptor> SpecificPropertyCollection {
            get {
                if (specificProperties == null) {
                    specificProperties = new List<IPropertyDescriptor>() {
                        ValuePropertyDescriptor ,
                        new ChildrenWrapperPropertyDescriptor(CollectionIndex.Metadata, "Metadata"),
                    };
                }
                return specificProperties;
            }
        }

        /// <summary>
        /// Built once under a lock on the type. The inherited list stays empty, so the collection
        /// holds just the specific descriptors, which CustomizePropertiesOrder may then reorder.
        /// </summary>
        protected override List<IPropertyDescriptor> PropertyCollection {
            get {
                lock (typeof(AttributeMappingSource)) {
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

        #endregion

        #region Model features usages

        /// <summary>
        /// Adds a usage of the ElementsMetadata feature when any metadata child's kind has no model
        /// feature or a different one. With no metadata children, Any is false and nothing is
        /// added.
        /// </summary>
        protected override void InnerAddModelFeaturesUsages(Action<ModelFeature, PropertyDescriptor> addUsage) {
            base.InnerAddModelFeaturesUsages(addUsage);
            
            if (Metadata.Any(c => c.AbstractObjectKind.ModelFeature == null || c.AbstractObjectKind.ModelFeature != ElementsMetadata)) {
                 addUsage(ElementsMetadata,null);
            }
        }

        #endregion

        #endregion

        /// <summary>
        /// Maps a foreign object to its local counterpart through the match tree; the merge passes
        /// this to SetExpression.
        /// </summary>
        private AbstractObject ForeignToLocal(AbstractObject obj) { return MatchTree.ForeignToLocal(obj); }
    }
}
