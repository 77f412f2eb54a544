/*
 * Models a flow node that turns a JSON text expression into a value of a chosen data type. It
 * holds a name, description, JSON expression, target type, a remembered previous type and a date
 * format, plus a sequence of metadata children. The explicit interface members forward the public
 * API to the node's own properties, and every property write goes through a private Set method.
 * Each of those compares old and new values, takes the write lock, records an undo step, writes
 * the field, raises a property update and releases the lock in a finally block. Metadata children
 * arrive through the IParent methods, which change the sequence inside the eSpace's scope-cache
 * wrapper and then raise collection notifications; the JSON expression lives in its own
 * single-slot collection.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using BridaNia.RuntimeCommon;

using ServiceStudio.Common;
using ServiceStudio.CopyPaste;
using ServiceStudio.Undo;
using ServiceStudio.DragDrop;
using ServiceStudio.Expressions;
using ServiceStudio.Import;
using ServiceStudio.Merge;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Telemetry;
using ServiceStudio.Verify;
using ServiceStudio.WeakReferences;
using ServiceStudio.Serialization;

namespace ServiceStudio.Model
{
    public static partial class Nodes
    {
        public sealed partial class JSONDeserialize : AbstractNode
            , BridaNia.Model.Logic.Nodes.IJSONDeserializeNode
            , IObjectWithMetadata
            , BridaNia.Model.IFlowNode
            , BridaNia.Model.IFlowNodeSignature
            , BridaNia.Model.Logic.Nodes.IActionNode
            , IWatchable
            , IObjectWithTypeProperty
            , IObjectWithTypeDependentOnRecordDefinition
            , IReferedInScope
            , IReferedByName
            , IObjectWithDescription
            , IObjectWithWritableName
            , IObjectWithPropertiesReferedByName
            , IReferer, IParent<AbstractMetadata>
        {
			/// <summary>
			/// Cache for the Properties getter: null until the first read, then the finished
			/// descriptor array, which later reads return as is.
			/// </summary>
			private IEnumerable<PropertyDescriptor> properties;
			/// <summary>
			/// Wraps the metadata for the API without copying it; the lambda reads Metadata on
			/// every access, so a sequence replaced later, such as the one AddChild may create, is
			/// still seen.
			/// </summary>
			BridaNia.Model.ISequence<BridaNia.Model.IMetadata> BridaNia.Model.IFlowNode.Metadata
            {
                get { return new API.SequenceOfModelObjects<BridaNia.Model.IMetadata, AbstractMetadata>(() => Metadata, child => child); }
            }

            IEnumerable<BridaNia.Model.ITextResource> BridaNia.Model.IFlowNode.TextResources
            {
                // A null TextResources or a null Resources list both give an empty sequence, so
                // API callers never receive null.
                get { return this.TextResources?.Resources ?? Enumerable.Empty<BridaNia.Model.ITextResource>(); }
            }

            T BridaNia.Model.IFlowNode.CreateMetadata<T>(string name, string managedBy)
            {
                // The new metadata object of type T is created with this node as its owner, under
                // the given name and managedBy value.
                return API.ModelFactory.Create<T>(this, null, name, managedBy);
            }

            void BridaNia.Model.IFlowNode.CreateOrUpdateTranslation(BridaNia.Model.Enumerations.Culture culture, string id, string value)
            {
                // The API culture enum is turned into a CultureInfo before the call goes to the
                // node's own translation method.
                CreateOrUpdateTranslation(BridaNia.Model.Enumerations.CultureExtensions.ToCultureInfo(culture), id, value);
            }

            void BridaNia.Model.IFlowNode.SetTranslationBehavior(string id, BridaNia.Model.Enumerations.TranslationBehavior behavior)
            {
                CreateOrUpdateTranslationBehavior(id, behavior);
            }

            IEnumerable<BridaNia.Model.Logic.IActionConnector> BridaNia.Model.Logic.Nodes.IActionNode.Connectors
            {
                // Only outgoing links that can be exposed as IActionConnector are returned; the
                // incoming variant below applies the same filter to InLinks.
                get { return API.V1.ModelExtensions.OfV1Type<BridaNia.Model.Logic.IActionConnector>(this.Links); }
            }

            IEnumerable<BridaNia.Model.Logic.IActionConnector> BridaNia.Model.Logic.Nodes.IActionNode.IncomingConnectors
            {
                get { return API.V1.ModelExtensions.OfV1Type<BridaNia.Model.Logic.IActionConnector>(this.InLinks); }
            }

            BridaNia.Model.Types.ITypeSignature BridaNia.Model.Logic.Nodes.IJSONDeserializeNode.DataType
            {
                get { return Type; }
                // The API value goes through TryCast to AbstractType, with "DataType" passed as
                // the property name, and is then assigned through Type, so SetType with
                // PropertyChanged handles referers and PreviousTypeValue.
                set { Type = API.V1.ModelExtensions.TryCast<AbstractType>(this, value, "DataType"); }
            }
            BridaNia.Model.Enumerations.JSONDateFormat BridaNia.Model.Logic.Nodes.IJSONDeserializeNode.DateFormat
            {
                // Both directions cast by underlying enum value, so the API enum and the
                // implementation enum map member to member only while their numeric values match.
                get { return (BridaNia.Model.Enumerations.JSONDateFormat)DateFormat; }
                set { DateFormat = (BridaNia.Model.Implementation.Enumerations.JSONDateFormat)value; }
            }
            string BridaNia.Model.Logic.Nodes.IJSONDeserializeNode.Description
            {
                get { return Description; }
                set { Description = value; }
            }
            BridaNia.Model.IExpression BridaNia.Model.Logic.Nodes.IJSONDeserializeNode.JSONString
            {
                // The API gets read access to the expression object only; writes go through
                // SetJSONString, which hands the text to SetJSON(string).
                get { return JSON; }
            }
            void BridaNia.Model.Logic.Nodes.IJSONDeserializeNode.SetJSONString(string value)
            {
                SetJSON(value);
            }
            string BridaNia.Model.Logic.Nodes.IJSONDeserializeNode.Name
            {
                get { return Name; }
                // Renames from the API go through SetName with PropertyChanged, so NameClash is
                // not applied to them; only a UserEdit reason triggers it.
                set { SetName(value); }
            }
            BridaNia.Model.Logic.Nodes.IActionNode BridaNia.Model.Logic.Nodes.IJSONDeserializeNode.Target
            {
                // The target is the node that this node's Sequence link points to. The setter
                // passes a factory that builds a new Sequence link from this node to the given
                // value, for SetTarget to use.
                get { return (BridaNia.Model.Logic.Nodes.IActionNode)(object)this.GetTarget<Model.Links.Sequence>(); }
                set { this.SetTarget<Model.Links.Sequence>(value, () => new Model.Links.Sequence(this, (AbstractNode)(object)value)); }
            }
            public sealed override AbstractNodeKind AbstractNodeKind
            {
                get
                {
                    // A single shared kind instance identifies every JSONDeserialize node.
                    return AbstractNodeKind<Nodes.JSONDeserialize.Kind>.Instance;
                }
            }

            /// <summary>
            /// Only a user edit triggers clash resolution with NameClash. Other callers store the
            /// name as given, after the empty-string and newline fix.
            /// </summary>
            private void SetName(string value, SetReason reason)
            {
                // Normalization runs before the clash check and the comparison, so a value that
                // differs from the current name only in the parts this call rewrites is treated as
                // no change.
                value = value.FixEmptyStringAndRemoveNewLines();

                if (reason == SetReason.UserEdit)
                    value = NameClash(this, value);

                // Equal values return early, so no undo record is created and no property update
                // fires for a no-op.
                if (_name != value)
                {
                    // The write lock covers the hook, the undo record, the field write and the
                    // notification, and the finally block releases it even if one of them throws.
                    EnterWriteLock();
                    try
                    {
                        // The before-change hook runs while the old Name is still readable, ahead
                        // of the undo record and the field write.
                        if (!OwnerESpace.SkipOnBeforeNameChange)
                            CallOnBeforeNameChange(Name, value, reason);
                        // The undo record is created before the field changes, so it can capture
                        // the old value.
                        Operations.CreateChangeField(this, _nameGetter, _nameSetter, NamePropertyDescriptor.PropertyCSharpType);
                        _name = value;
                        OnPropertyUpdate(NamePropertyMetadata);
                    }
                    finally { ExitWriteLock(); }
                }
            }

            /// <summary>
            /// Follows the same compare, lock, undo, write and notify order as SetName, but
            /// normalizes newlines instead of removing them and runs no clash check or
            /// before-change hook.
            /// </summary>
            private void SetDescription(string value, SetReason reason)
            {
                value = value.FixEmptyStringAndNormalizeNewLines();

                if (_description != value)
                {
                    EnterWriteLock();
                    try
                    {
                        Operations.CreateChangeField(this, _descriptionGetter, _descriptionSetter, DescriptionPropertyDescriptor.PropertyCSharpType);
                        _description = value;
                        OnPropertyUpdate(DescriptionPropertyMetadata);
                    }
                    finally { ExitWriteLock(); }
                }
            }

            /// <summary>
            /// Stores the expression object as given, with no normalization; the comparison decides
            /// whether anything is recorded or locked at all.
            /// </summary>
            private void SetJSON(AbstractExpression value, SetReason reason)
            {
                if (_json != value)
                {
                    EnterWriteLock();
                    try
                    {
                        Operations.CreateChangeField(this, _jsonGetter, _jsonSetter, JSONPropertyDescriptor.PropertyCSharpType);
                        _json = value;
                        // SkipPropertyUpdate may suppress the notification for some values, but
                        // the field and its undo record are written regardless.
                        if (!SkipPropertyUpdate(value))
                            OnPropertyUpdate(JSONPropertyMetadata);
                    }
                    finally { ExitWriteLock(); }
                }
            }

            private void SetType(AbstractType value, SetReason reason)
            {
                if (_type != value)
                {
                    EnterWriteLock();
                    try
                    {
                        // Type-change side effects are computed against the old and new types
                        // before the field changes. They run only after the property update has
                        // fired.
                        IEnumerable<System.Action> otherUpdates = AbstractType.HandleTypeChange(this, _type, value);

                        // The old type is kept in a local because the field is overwritten next,
                        // yet referer removal and PreviousTypeValue both still need it.
                        AbstractType previousValue = _type;
                        Operations.CreateChangeField(this, _typeGetter, _typeSetter, TypePropertyDescriptor.PropertyCSharpType);
                        _type = value;
                        // Referer bookkeeping follows the field: the new type gains this node as a
                        // referer and the old one loses it. Null is skipped on either side.
                        if (_type != null)
                            _type.AddReferer(this);
                        if (previousValue != null)
                            previousValue.RemoveReferer(this);

                        // Clearing the type because its reference was replaced, on a live node,
                        // keeps the old type as a PreviousValue. Setting any non-null type
                        // discards it.
                        if (value == null)
                        {
                            if ((reason == SetReason.ReferenceReplaced) && !IsZombie)
                            {
                                // Example: Type A is cleared with reason ReferenceReplaced on a
                                // live node. A loses this node as a referer, and PreviousTypeValue
                                // becomes a PreviousValue owned by this node that refers to A. A
                                // later assignment of type B adds the referer on B and clears
                                // PreviousTypeValue.
                                this.PreviousTypeValue = new PreviousValue(/* owner */ this, /* referredObj */ previousValue);
                            }
                        }
                        else
                        {
                            this.PreviousTypeValue = null;
                        }

                        OnPropertyUpdate(TypePropertyMetadata);

                        // The queued side effects from HandleTypeChange run last, still inside the
                        // lock, and a null list is skipped.
                        otherUpdates?.Apply(a => a());
                    }
                    finally { ExitWriteLock(); }
                }
            }

            /// <summary>
            /// Called only through the private PreviousTypeValue setter, so SetType is the one path
            /// that changes this field.
            /// </summary>
            private void SetPreviousTypeValue(PreviousValue value, SetReason reason)
            {
                if (_previousTypeValue != value)
                {
                    EnterWriteLock();
                    try
                    {
                        // The old previous value is unregistered from the eSpace and the new one
                        // registered, so named-reference tracking matches the field exactly.
                        if (_previousTypeValue != null)
                            OwnerESpace.UnregisterNamedReference(this, _previousTypeValue);
                        Operations.CreateChangeField(this, _previousTypeValueGetter, _previousTypeValueSetter, PreviousTypeValuePropertyDescriptor.PropertyCSharpType);
                        _previousTypeValue = value;
                        if (_previousTypeValue != null)
                            OwnerESpace.RegisterNamedReference(this, _previousTypeValue);
                        OnPropertyUpdate(PreviousTypeValuePropertyMetadata);
                    }
                    finally { ExitWriteLock(); }
                }
            }

            /// <summary>
            /// The enum is compared by value, so assigning the current format records no undo step
            /// and raises no update.
            /// </summary>
            private void SetDateFormat(BridaNia.Model.Implementation.Enumerations.JSONDateFormat value, SetReason reason)
            {
                if (_dateFormat != value)
                {
                    EnterWriteLock();
                    try
                    {
                        Operations.CreateChangeField(this, _dateFormatGetter, _dateFormatSetter, DateFormatPropertyDescriptor.PropertyCSharpType);
                        _dateFormat = value;
                        OnPropertyUpdate(DateFormatPropertyMetadata);
                    }
                    finally { ExitWriteLock(); }
                }
            }

            /// <summary>
            /// Read-only here; every write goes through SetName, so normalization and undo
            /// recording cannot be bypassed.
            /// </summary>
            public sealed override string Name
            {
                get { return _name; }
            }
            public void SetName(string value)
            {
                // The public rename uses PropertyChanged, so the name is stored after
                // normalization without clash resolution.
                SetName(value, SetReason.PropertyChanged);
            }
            public string Description
            {
                get { return _description; }
                set { SetDescription(value, SetReason.PropertyChanged); }
            }
            public AbstractType Type
            {
                get { return _type; }
                set { SetType(value, SetReason.PropertyChanged); }
            }

            public PreviousValue PreviousTypeValue
            {
                get { return _previousTypeValue; }
                // The private setter keeps outside code from changing the previous value directly;
                // SetType sets it or clears it as a side effect.
                private set { SetPreviousTypeValue(value, SetReason.PropertyChanged); }
            }
            public BridaNia.Model.Implementation.Enumerations.JSONDateFormat DateFormat
            {
                get { return _dateFormat; }
                set { SetDateFormat(value, SetReason.PropertyChanged); }
            }

            /// <summary>
            /// Double dispatch: the visitor's overload for JSONDeserialize is chosen here. The
            /// enter and exit hooks below do the same for recursive visitors.
            /// </summary>
            [System.Diagnostics.DebuggerNonUserCode]
            public sealed override void Accept(Visitor visitor)
            {
                visitor.Visit(this);
            }
            [System.Diagnostics.DebuggerNonUserCode]
            protected sealed override VisitorResult CallOnEnterOfVisitor(RecursiveVisitor visitor)
            {
                return visitor.OnEnter(this);
            }
            [System.Diagnostics.DebuggerNonUserCode]
            protected sealed override void CallOnExitOfVisitor(RecursiveVisitor visitor)
            {
                visitor.OnExit(this);
            }

            public override IEnumerable<PropertyDescriptor> Properties
            {
                get
                {
                    // The descriptor list is built once and cached. The order is base properties
                    // first, then this node's own in declaration order.
                    if (properties == null)
                    {
                        properties = base.Properties.Concat(new PropertyDescriptor[] 
						{
							NamePropertyDescriptor, 
							DescriptionPropertyDescriptor, 
							JSONPropertyDescriptor, 
							TypePropertyDescriptor, 
							PreviousTypeValuePropertyDescriptor, 
							DateFormatPropertyDescriptor
						}).ToArray();
                    }
                    return properties;
                }
            }
            /// <summary>
            /// Own descriptors are checked by exact name in the same order as Properties, and any
            /// other name falls through to the base class lookup.
            /// </summary>
            public override PropertyDescriptor GetPropertyByName(string name)
            {
                if (name == NamePropertyDescriptor.Name) return NamePropertyDescriptor;
                if (name == DescriptionPropertyDescriptor.Name) return DescriptionPropertyDescriptor;
                if (name == JSONPropertyDescriptor.Name) return JSONPropertyDescriptor;
                if (name == TypePropertyDescriptor.Name) return TypePropertyDescriptor;
                if (name == PreviousTypeValuePropertyDescriptor.Name) return PreviousTypeValuePropertyDescriptor;
                if (name == DateFormatPropertyDescriptor.Name) return DateFormatPropertyDescriptor;

                return base.GetPropertyByName(name);
            }
            protected override void ValidateProperties(Action<VerifyMessage> addMessage)
            {
                base.ValidateProperties(addMessage);
                // Description is limited to 2000 characters. Type is mandatory, and its visibility
                // is checked only for user-visible nodes.
                DescriptionPropertyDescriptor.ValidateMaxLength(this, 2000, addMessage);
                // Validation order follows the descriptor order: description length, then the JSON
                // expression, then the mandatory and visibility checks on Type.
                JSONPropertyDescriptor.Validate(this, addMessage);
                TypePropertyDescriptor.ValidateMandatory(this, addMessage);
                if (IsUserVisible)
                {
                    TypePropertyDescriptor.Validate(this, addMessage, true);
                }
            }

            ITypePropertyDescriptor IObjectWithTypeProperty.TypePropertyDescriptor
            {
                get { return TypePropertyDescriptor; }
            }
            PropertyMetadata IObjectWithTypeProperty.TypePropertyMetadata
            {
                get { return TypePropertyMetadata; }
            }
            AbstractType IObjectWithTypeProperty.Type
            {
                get { return Type; }
                // Writes through this interface also go through SetType with PropertyChanged, with
                // the same referer and PreviousTypeValue handling.
                set { Type = value; }
            }
            /// <summary>
            /// A type that fails IsValidType becomes null, and null passes through unchanged.
            /// </summary>
            private void FilterValidTypeOverride(ref AbstractType type)
            {
                if (type != null && !IsValidType(type)) type = null;
            }
            /// <summary>
            /// Returns the type unchanged when it passes IsValidType; otherwise null. For example,
            /// a type rejected by IsValidType comes back as null, and a null argument stays null.
            /// </summary>
            public AbstractType FilterValidType(AbstractType type)
            {
                FilterValidTypeOverride(ref type);
                return type;
            }

            /// <summary>
            /// The indirect query for intermediate objects includes Links as well as Metadata. The
            /// direct query below returns only Metadata for that case.
            /// </summary>
            [System.Diagnostics.DebuggerNonUserCode]
            public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type>()
            {
                if (typeof(Type) == typeof(IIntermediateObject))
                {
                    yield return MetadataCollectionMetadata;
                    yield return LinksCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(IObjectWithMetadata))
                {
                    // A query for IObjectWithMetadata returns only the links collection, in both
                    // the indirect and the direct variant.
                    yield return LinksCollectionMetadata;
                    yield break;
                }

                // Any other type parameter yields nothing and is only checked against the
                // selector's known types.
                CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
            }

            /// <summary>
            /// Unlike the indirect query, an intermediate-object request here yields the metadata
            /// collection alone, without links.
            /// </summary>
            [System.Diagnostics.DebuggerNonUserCode]
            public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>()
            {
                if (typeof(Type) == typeof(IIntermediateObject))
                {
                    yield return MetadataCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(IObjectWithMetadata))
                {
                    yield return LinksCollectionMetadata;
                    yield break;
                }

                CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
            }

            // IObjectWithMetadata asks for a public setter; the object's own one stays private and records the undo step.
            ISSSequence<AbstractMetadata> IObjectWithMetadata.Metadata
            {
                get { return Metadata; }
                set { Metadata = value; }
            }

            public ISSSequence<AbstractMetadata> Metadata
            {
                get
                {
                   // Returns the field itself, which can be the sequence replaced by AddChild or
                   // during load.
                   return _metadata;
                }
			
                private set
                {
                    // The undo record is written only when the sequence instance actually changes.
                    if (_metadata != value)
                    {
                        // Unlike the scalar properties, this undo record carries no property type
                        // argument, and no property update is raised for the swap.
                        Operations.CreateChangeField(this, _metadataGetter, _metadataSetter);
                        _metadata = value;
                    }
                }
            }
			
            /// <summary>
            /// Metadata order is merged from the matched foreign node unless the match skips
            /// collection 398. An order change is announced as a child move.
            /// </summary>
            internal override void MergeSequencesOrder()
            {
                // The base class merges its own sequences first; this node then merges only its
                // metadata order.
                base.MergeSequencesOrder();

                // The matched foreign object is cast straight to JSONDeserialize, so a match
                // against any other type throws InvalidCastException here.
                var foreignObject = (JSONDeserialize)base.Match.ForeignObject;
				
                if (!MergeExtensions.SkipProperty(base.Match, BridaNia.Model.Implementation.CollectionIndex.Metadata))
                {
                    // A null local Metadata skips the merge, and the ChildMoved notification fires
                    // only when MergeOrderWith returns true.
                    if ((Metadata != null) && Metadata.MergeOrderWith(foreignObject.Metadata))
                        OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildMoved, null, null, false);
                }
            }

            /// <summary>
            /// This is the child collection enumeration order: text resources, metadata, links,
            /// then the JSON expression.
            /// </summary>
            public sealed override IEnumerable<CollectionMetadata> ChildCollections
            {
                get
                {
                    yield return TextResourcesCollectionMetadata;
                    yield return MetadataCollectionMetadata;
                    yield return LinksCollectionMetadata;
                    yield return JSONCollectionMetadata;
                }
            }

            public override bool AcceptsKindInCollection(BridaNia.Model.Implementation.CollectionIndex collectionIndex, AbstractObjectKind childKind)
            {
                // Collection 398 is the metadata collection and accepts only metadata kinds that
                // are allowed here. The JSON slot accepts only expression kinds.
                if (collectionIndex == BridaNia.Model.Implementation.CollectionIndex.Metadata)
                    return (childKind is AbstractMetadataKind) && childKind.IsAllowedIn(this);
                else if (collectionIndex == JSONPropertyDescriptor.CollectionIndex)
                    return (childKind is AbstractExpressionKind) && childKind.IsAllowedIn(this);
                else
                    return base.AcceptsKindInCollection(collectionIndex, childKind);
            }

            /// <summary>
            /// Returns the raw metadata field, while the single JSON expression is wrapped by
            /// ToSSSequence so callers can treat it like any other child collection.
            /// </summary>
            protected override ISSCollection TryGetChildCollection(BridaNia.Model.Implementation.CollectionIndex collectionIndex, bool skipUnloadedObjects)
            {
                if (collectionIndex == BridaNia.Model.Implementation.CollectionIndex.Metadata)
                    return _metadata;
                else if (collectionIndex == JSONPropertyDescriptor.CollectionIndex)
                    return JSON.ToSSSequence();
                else
                    return base.TryGetChildCollection(collectionIndex, skipUnloadedObjects);
            }

            internal override void InitializeCollectionDuringLoad(BridaNia.Model.Implementation.CollectionIndex collectionIndex, int capacity)
            {
                if (collectionIndex == BridaNia.Model.Implementation.CollectionIndex.Metadata)
                {
                    // The collection may already contain some children so we need to check for that.
                    if (!ServiceStudio.Common.FeatureManagement.FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly)
                    {
                        // Since during load the collections are only initialized if the parent has any child, we assume that the collections should be read-only
                        // Therefore we expect that the collections are read-only in either of the scenarios
                        _metadata.IsReadOnly.MustBeTrue();
                    }
                    else
                    {
                        (_metadata.IsReadOnly || collectionIndex.MayContainSystemObjects()).MustBeTrue();
                    }

                    // The metadata collection is reallocated at load capacity. Children already
                    // present must all come from the system structure and are carried over, with
                    // capacity enlarged by their count. For example, capacity 3 with 2 existing
                    // children gives 5.
                    if (_metadata.IsEmpty())
                    {
                        _metadata = Collections.CreateSSSequence<AbstractMetadata>(this, MetadataCollectionMetadata, capacity);
                    }
                    else
                    {
                        ISSSequence<AbstractMetadata> alreadyExistingChildren = _metadata;
                        alreadyExistingChildren.All(x => x.FromSystemStructure).MustBeTrue();
                        _metadata = Collections.CreateSSSequence<AbstractMetadata>(this, MetadataCollectionMetadata, capacity + alreadyExistingChildren.Count);
                        // The carried-over system children are added to the freshly created, empty
                        // sequence, so they take its first positions.
                        _metadata.AddAll(alreadyExistingChildren);
                    }
                }
                else
                    base.InitializeCollectionDuringLoad(collectionIndex, capacity);
            }

            /// <summary>
            /// The JSON slot counts as empty exactly when no expression is set; the metadata check
            /// asks the sequence itself.
            /// </summary>
            public override bool ChildCollectionIsEmpty(BridaNia.Model.Implementation.CollectionIndex collectionIndex)
            {
                if (collectionIndex == BridaNia.Model.Implementation.CollectionIndex.Metadata)
                    return this.Metadata.IsEmpty();
                else if (collectionIndex == JSONPropertyDescriptor.CollectionIndex)
                    return this.JSON == null;
                else
                    return base.ChildCollectionIsEmpty(collectionIndex);
            }

			#region IParent<AbstractMetadata>

            /// <summary>
            /// Initialize ensures the sequence exists before the add. Both steps run inside the
            /// scope-cache change wrapper, and the notifications follow afterwards.
            /// </summary>
            void IParent<AbstractMetadata>.AddChild(AbstractMetadata child, bool isLazyLoading)
            {
                OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () =>
                {
                    this.Metadata = Metadata.Initialize(this, MetadataCollectionMetadata);
                    this.Metadata.Add(child).AndCheckResult();
                });

                // Notification order for an add: the child-added hook first, then the ChildCreated
                // collection update, both outside the scope-cache wrapper.
                OnAfterChildAdded(child);

                OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildCreated, null, null, false);
            }

            void IParent<AbstractMetadata>.RemoveChild(AbstractMetadata child)
            {
                // The index is taken before removal because OnAfterChildRemoved needs the child's
                // former position.
                int indexInParent = this.Metadata.IndexOf(child).AndCheckResult();
                // Removal always passes false as the lazy-loading flag, unlike AddChild, which
                // forwards the caller's flag.
                OwnerESpace.DoModelChangeAffectingScopeCaches(false, () =>
                {
                    {
                        this.Metadata.RemoveAt(indexInParent);
                    }
                })
                ;
                // For removals the collection update comes before OnAfterChildRemoved, the reverse
                // of the order used in AddChild.
                OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildDeleted, null, null, false);
                OnAfterChildRemoved(child, indexInParent);
            }

            void IParent<AbstractMetadata>.OnChildUpdate(AbstractMetadata child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking)
            {
                // A change inside a metadata child is reported as a ChildUpdated update of the
                // metadata collection, passing on the original change details and the
                // ignore-tracking flag.
                OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
                OnAfterChildUpdated(child);
            }

            CollectionMetadata IParent<AbstractMetadata>.GetChildCollectionMetadata(AbstractMetadata child)
            {
                // Every metadata child belongs to the one metadata collection, so the child
                // argument is not examined; the same holds for GetChildCollection below.
                return MetadataCollectionMetadata;
            }

            ISSCollection<AbstractMetadata> IParent<AbstractMetadata>.GetChildCollection(AbstractMetadata child)
            {
                return Metadata;
            }

            public override CollectionMetadata GetChildCollectionMetadataForKind(AbstractObjectKind kind)
            {
                // Any metadata kind maps to the metadata collection, and every other kind is
                // resolved by the base class.
                return (kind is AbstractMetadataKind) ? MetadataCollectionMetadata : base.GetChildCollectionMetadataForKind(kind);
            }
			#endregion

            /// <summary>
            /// Read-only; the expression changes through SetJSON(string) or through the
            /// AddExpression and RemoveExpression paths.
            /// </summary>
            public AbstractExpression JSON
            {
                get { return _json; }
            }

            /// <summary>
            /// The string is applied through the shared expression setter for the JSON property
            /// descriptor.
            /// </summary>
            public void SetJSON(string value)
            {
                AbstractExpression.SetExpression(this, JSONPropertyDescriptor, value);
            }

            public sealed override IEnumerable<CollectionMetadata> Expressions
            {
                get
                {
                    // The JSON slot is this node's only expression collection; other expression
                    // lookups are passed to the base class.
                    yield return JSONCollectionMetadata;
                }
            }

            public sealed override AbstractExpression GetExpression(BridaNia.Model.Implementation.CollectionIndex expressionIndex)
            {
                if (expressionIndex == JSONPropertyDescriptor.CollectionIndex)
                    return JSON;

                return base.GetExpression(expressionIndex);
            }

            /// <summary>
            /// The JSON slot holds a single expression, so adding one requires the slot to be empty
            /// and removing one requires it to be set.
            /// </summary>
            protected sealed override void AddExpression(AbstractExpression child)
            {
                if (child.AssociatedProperty.AsPropertyDescriptor == JSONPropertyDescriptor)
                {
                    _json.MustNotBeSet();
                    // Uses the expression overload of SetJSON with PropertyChanged, so the undo
                    // record and property update happen before the child-added hook runs.
                    SetJSON(child, SetReason.PropertyChanged);
                    OnAfterChildAdded(child);
                }
                else
                {
                    base.AddExpression(child);
                }
            }

            protected sealed override void RemoveExpression(AbstractExpression child)
            {
                if (child.AssociatedProperty.AsPropertyDescriptor == JSONPropertyDescriptor)
                {
                    _json.MustBeSet();
                    // Clearing goes through the same setter with null, which records undo and,
                    // subject to SkipPropertyUpdate, notifies; no child-removed hook is called on
                    // this path.
                    SetJSON(null, SetReason.PropertyChanged);
                }
                else
                {
                    base.RemoveExpression(child);
                }
            }

            protected sealed override CollectionMetadata GetExpressionCollectionId(AbstractExpression child)
            {
                if (child.AssociatedProperty.AsPropertyDescriptor == JSONPropertyDescriptor)
                    return JSONCollectionMetadata;

                return base.GetExpressionCollectionId(child);
            }

            public sealed override RequiredTypes GetRequiredExpressionTypes(ServiceStudio.Model.PropertyDescriptors.IExpressionPropertyDescriptor exprProperty)
            {
                // The JSON expression must evaluate to Text.
                if (exprProperty.AsPropertyDescriptor == JSONPropertyDescriptor)
                    return new RequiredTypes(OwnerESpace, TypeKind.Text);
                else
                    return base.GetRequiredExpressionTypes(exprProperty);
            }

            public sealed override void ValidateMandatoryOfExpression(ServiceStudio.Model.PropertyDescriptors.IExpressionPropertyDescriptor exprProperty,
                Action<VerifyMessage> addMessage)
            {
                // The mandatory check for the JSON expression is delegated to its descriptor, and
                // other expression properties use the base rules.
                if (exprProperty.AsPropertyDescriptor == JSONPropertyDescriptor)
                    JSONPropertyDescriptor.AddMandatoryVerifyMessages(this, addMessage);
                else
                    base.ValidateMandatoryOfExpression(exprProperty, addMessage);
            }

            /// <summary>
            /// The default date format is the enum's zero value.
            /// </summary>
            public BridaNia.Model.Implementation.Enumerations.JSONDateFormat DateFormatDefaultValue
            {
                get
                {
                    return default(BridaNia.Model.Implementation.Enumerations.JSONDateFormat);
                }
            }
        }
    }
}
