/*
 * Implements the JSON serialize model node. It holds a name, a description, a Record expression
 * for the data to serialize, a flag for serializing default values, a date format and a collection
 * of metadata children. The V1 API interfaces (IJSONSerializeNode, IFlowNode, IActionNode) are
 * thin adapters over the public members. Every field setter follows the same sequence: normalize
 * the value, skip it when unchanged, take the write lock, register the field change with
 * Operations, assign, then raise OnPropertyUpdate. The Record expression is both a property and a
 * one-slot child collection. Add and remove operations therefore pass through AddExpression and
 * RemoveExpression, and the collection queries report it by
 * RecordPropertyDescriptor.CollectionIndex. Metadata starts as a shared empty sequence and is
 * replaced by a real one on the first add or on load.
 */
#nullable enable
using System;
using System.Collections.Generic;
using System.Linq;
using BridaNia.RuntimeCommon;
using ServiceStudio.Common;
using ServiceStudio.Common.FeatureManagement;
using ServiceStudio.Expressions;
using ServiceStudio.Import;
using ServiceStudio.Merge;
using ServiceStudio.Model.API;
using ServiceStudio.Model.API.V1;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Serialization;
using BridaNia.MetaModel.ModelFeatures;
using ServiceStudio.Undo;
using ServiceStudio.Verify;
using ServiceStudio.WeakReferences;
using BridaNia.Model.Logic.Nodes;
using BridaNia.Model.Logic;
using BridaNia.Model;
using BridaNia.Model.Enumerations;
using GenJsonDateFormat = BridaNia.Model.Enumerations.JSONDateFormat;
using JsonDateFormat = BridaNia.Model.Implementation.Enumerations.JSONDateFormat;
using BridaNia.Model.Implementation;

namespace ServiceStudio.Model
{
    public static partial class Nodes
    {
        /// <summary>
        /// Node of ServiceStudio.Model.Nodes.JSONSerialize with ServiceStudio implementation.
        /// </summary>
        public sealed partial class JSONSerialize : 
            IJSONSerializeNode, 
            IReferedInScope, 
            IReferedByName,
            IObjectWithDescription,
            IObjectWithWritableName, Interfaces.IParent<AbstractMetadata>
        {
            private string _name;
            private string _description;
            private AbstractExpression? _record;
            private bool _sendDefaultValue;
            private JsonDateFormat _dateFormat;
            /// <summary>
            /// This shared empty placeholder is replaced by a node-owned sequence in
            /// IParent.AddChild or InitializeCollectionDuringLoad before anything is stored.
            /// </summary>
            private ISSSequence<AbstractMetadata> _metadata = Collections.EmptySequence<AbstractMetadata>();
            /// <summary>
            /// Lazily built cache for the Properties getter.
            /// </summary>
            private IEnumerable<PropertyDescriptor> properties;
            #region Wrap IFlowNode
#pragma warning disable CS8603 // Possible null reference return.
            /// <summary>
            /// The getter delegate is re-evaluated on every access, so the wrapper follows the
            /// Metadata sequence even after the placeholder is replaced; the identity selector
            /// exposes each AbstractMetadata as an IMetadata.
            /// </summary>
            ISequence<BridaNia.Model.IMetadata> IFlowNode.Metadata => new API.SequenceOfModelObjects<BridaNia.Model.IMetadata, AbstractMetadata>(
                    () => Metadata,
                    c => c
                );
            /// <summary>
            /// Falls back to an empty array when there are no text resources, so API callers never
            /// receive null.
            /// </summary>
            IEnumerable<ITextResource>? IFlowNode.TextResources => (IEnumerable<ITextResource>)TextResources?.Resources ?? new ITextResource[] {};
            /// <summary>
            /// The new metadata object is created with this node as its parent.
            /// </summary>
            T IFlowNode.CreateMetadata<T>(string name, string managedBy) => API.ModelFactory.Create<T>(this, null, name, managedBy);
            void IFlowNode.CreateOrUpdateTranslation(Culture culture, string id, string value) => CreateOrUpdateTranslation(culture.ToCultureInfo(), id, value);
            void IFlowNode.SetTranslationBehavior(string id, TranslationBehavior behavior) => CreateOrUpdateTranslationBehavior(id, behavior);

            /// <summary>
            /// Only links that implement the V1 IActionConnector interface are exposed; incoming
            /// links are filtered the same way.
            /// </summary>
            IEnumerable<IActionConnector> IActionNode.Connectors => Links.OfV1Type<IActionConnector>();
            IEnumerable<IActionConnector> IActionNode.IncomingConnectors => InLinks.OfV1Type<IActionConnector>();

#pragma warning restore CS8603 // Possible null reference return.
            #endregion

            /// <summary>
            /// The API's Data is the Record expression; SetData passes the text to the string
            /// overload of SetRecord, which builds the expression through
            /// AbstractExpression.SetExpression.
            /// </summary>
            IExpression IJSONSerializeNode.Data => Record;

            void IJSONSerializeNode.SetData(string value) => SetRecord(value);

            /// <summary>
            /// The two JSONDateFormat enums are converted by a direct cast, so they depend on
            /// matching underlying values.
            /// </summary>
            GenJsonDateFormat IJSONSerializeNode.DateFormat { get => (BridaNia.Model.Enumerations.JSONDateFormat)DateFormat; set => DateFormat = (BridaNia.Model.Implementation.Enumerations.JSONDateFormat)value; }
            string IJSONSerializeNode.Description { get => Description; set => Description = value; }
            /// <summary>
            /// Setting the name through the API goes through SetName, so clash resolution and the
            /// before-name-change hook still apply.
            /// </summary>
            string IJSONSerializeNode.Name { get => Name; set => SetName(value); }
            bool IJSONSerializeNode.SerializeDefaultValues { get => SendDefaultValue; set => SendDefaultValue = value; }
            /// <summary>
            /// The setter passes a factory that creates a Sequence link from this node to the new
            /// target, for SetTarget to use when a link is needed.
            /// </summary>
            IActionNode IJSONSerializeNode.Target
            {
                get => (IActionNode)GetTarget<Links.Sequence>();
                set => SetTarget<Links.Sequence>(value, () => new Links.Sequence(this, (AbstractNode)value!));
            }

            public sealed override AbstractNodeKind AbstractNodeKind => AbstractNodeKind<Kind>.Instance;
            #region Changed/ChangedIgnoreKeyFields
            #region Name
            /// <summary>
            /// Line breaks are stripped from the name. Clash resolution runs only for user property
            /// changes, so merge and load values are stored as given. Nothing happens when the
            /// resulting name equals the current one.
            /// </summary>
            private void SetName(string value, SetReason reason)
            {
                value = StringUtils.FixEmptyStringAndRemoveNewLines(value);

                if (reason == SetReason.PropertyChanged)
                    value = NameClash(this, value);

                if (_name != value)
                {
                    EnterWriteLock();
                    try
                    {
                        // The hook receives the old Name and the new value because it runs before
                        // the field is assigned. The eSpace flag lets callers such as a
                        // type-driven rename bypass it.
                        if (!OwnerESpace.SkipOnBeforeNameChange)
                            CallOnBeforeNameChange(Name, value, reason);

#pragma warning disable CS8631 // The type cannot be used as type parameter in the generic type or method. Nullability of type argument doesn't match constraint type. 
                        // The change is registered while _name still holds the old value, before
                        // the assignment below.
                        Operations.CreateChangeField<JSONSerialize, string>(this, _nameGetter, _nameSetter, NamePropertyDescriptor.PropertyCSharpType);
                        
                        _name = value;

                        OnPropertyUpdate(NamePropertyMetadata);
#pragma warning restore CS8631 // The type cannot be used as type parameter in the generic type or method. Nullability of type argument doesn't match constraint type. 
                    }
                    finally
                    {
                        ExitWriteLock();
                    }
                }
            }
            #endregion
            #region Description
            /// <summary>
            /// Unlike the name, new lines in the description are normalized rather than removed.
            /// </summary>
            private void SetDescription(string value, SetReason reason)
            {
                value = StringUtils.FixEmptyStringAndNormalizeNewLines(value);

                if (_description != value)
                {
                    EnterWriteLock();
                    try
                    {
                        Operations.CreateChangeField<JSONSerialize, string>(this, _descriptionGetter, _descriptionSetter, DescriptionPropertyDescriptor.PropertyCSharpType);

                        _description = value;

                        OnPropertyUpdate(DescriptionPropertyMetadata);
                    }
                    finally
                    {
                        ExitWriteLock();
                    }
                }
            }
            #endregion
            #region Record
            /// <summary>
            /// Expressions are compared by reference. After the assignment, SkipPropertyUpdate can
            /// suppress the property notification for this value.
            /// </summary>
            private void SetRecord(AbstractExpression? value, SetReason reason)
            {
                if (_record != value)
                {
                    EnterWriteLock();
                    try
                    {
                        Operations.CreateChangeField<JSONSerialize, AbstractExpression?>(this, _recordGetter, _recordSetter, RecordPropertyDescriptor.PropertyCSharpType);

                        _record = value;

                        if (!SkipPropertyUpdate(value))
                            OnPropertyUpdate(RecordPropertyMetadata);
                    }
                    finally
                    {
                        ExitWriteLock();
                    }
                }
            }
            #endregion
            #region SendDefaultValue
            /// <summary>
            /// Same lock, change-registration and notify sequence as the other setters, for the
            /// flag that controls whether default values are serialized.
            /// </summary>
            private void SetSendDefaultValue(bool value, SetReason reason)
            {
                if (_sendDefaultValue != value)
                {
                    EnterWriteLock();
                    try
                    {
                        Operations.CreateChangeField<JSONSerialize, bool>(this, _sendDefaultValueGetter, _sendDefaultValueSetter, SendDefaultValuePropertyDescriptor.PropertyCSharpType);

                        _sendDefaultValue = value;

                        OnPropertyUpdate(SendDefaultValuePropertyMetadata);
                    }
                    finally
                    {
                        ExitWriteLock();
                    }
                }
            }
            #endregion
            #region DateFormat
            /// <summary>
            /// Setting the current format again is a no-op and registers no change.
            /// </summary>
            private void SetDateFormat(JsonDateFormat value, SetReason reason)
            {
                if (_dateFormat != value)
                {
                    EnterWriteLock();
                    try
                    {
                        Operations.CreateChangeField<JSONSerialize, JsonDateFormat>(this, _dateFormatGetter, _dateFormatSetter, DateFormatPropertyDescriptor.PropertyCSharpType);

                        _dateFormat = value;

                        OnPropertyUpdate(DateFormatPropertyMetadata);
                    }
                    finally
                    {
                        ExitWriteLock();
                    }
                }
            }
            #endregion
            #endregion Changed/ChangedIgnoreKeyFields            
            #region Accept
            /// <summary>
            /// Double dispatch: each visitor hook calls the overload for JSONSerialize.
            /// </summary>
            [System.Diagnostics.DebuggerNonUserCode()]
            public sealed override void Accept(Visitor visitor) => visitor.Visit(this);

            [System.Diagnostics.DebuggerNonUserCode()]
            protected sealed override VisitorResult CallOnEnterOfVisitor(RecursiveVisitor visitor) => visitor.OnEnter(this);

            [System.Diagnostics.DebuggerNonUserCode()]
            protected sealed override void CallOnExitOfVisitor(RecursiveVisitor visitor) => visitor.OnExit(this);
            #endregion

            #region Properties
            #region Public
            #region Name
            public sealed override string Name => _name;
            /// <summary>
            /// Public setters always pass SetReason.PropertyChanged, so name clash resolution
            /// applies to them.
            /// </summary>
            public void SetName(string value) => SetName(value, SetReason.PropertyChanged);
            #endregion
            #region Description
            public string Description { get => _description; set => SetDescription(value, SetReason.PropertyChanged); }
            #endregion
            #region SendDefaultValue
            public bool SendDefaultValue { get => _sendDefaultValue; set => SetSendDefaultValue(value, SetReason.PropertyChanged); }
            #endregion
            #region DateFormat
            public JsonDateFormat DateFormat { get => _dateFormat; set => SetDateFormat(value, SetReason.PropertyChanged); }
            #endregion
            #endregion
            #region Properties
            public override System.Collections.Generic.IEnumerable<PropertyDescriptor> Properties
            {
                get
                {
                    // Built on first access as base properties followed by this node's five
                    // descriptors, then copied to an array so later reads do not re-enumerate
                    // base.Properties.
                    if (properties == null)
                        properties = CollectionsExtensions.Concat(
                            base.Properties,
                            NamePropertyDescriptor, 
                            DescriptionPropertyDescriptor, 
                            RecordPropertyDescriptor, 
                            SendDefaultValuePropertyDescriptor, 
                            DateFormatPropertyDescriptor
                        ).ToArray();
                    return properties;
                }
            }
            #region GetPropertyByName
            /// <summary>
            /// This node's five descriptors are matched by exact name first; any other name, or
            /// null, falls through to the base lookup.
            /// </summary>
            public override PropertyDescriptor? GetPropertyByName(string name)
            {
                if (name == NamePropertyDescriptor.Name)
                    return NamePropertyDescriptor as PropertyDescriptor;
                if (name == DescriptionPropertyDescriptor.Name)
                    return DescriptionPropertyDescriptor as PropertyDescriptor;
                if (name == RecordPropertyDescriptor.Name)
                    return RecordPropertyDescriptor as PropertyDescriptor;
                if (name == SendDefaultValuePropertyDescriptor.Name)
                    return SendDefaultValuePropertyDescriptor as PropertyDescriptor;
                if (name == DateFormatPropertyDescriptor.Name)
                    return DateFormatPropertyDescriptor as PropertyDescriptor;

                return base.GetPropertyByName(name);
            }
            #endregion
            #region Validate

            /// <summary>
            /// This method is usually called when changing properties to update their respective validation messages. 
            /// </summary>
            protected override void ValidateProperties(Action<VerifyMessage> addMessage)
            {
                base.ValidateProperties(addMessage);
                // Descriptions are limited to 2000 characters; the Record expression is validated
                // by its own descriptor.
                DescriptionPropertyDescriptor.ValidateMaxLength(this, 2000, addMessage);
                RecordPropertyDescriptor.Validate(this, addMessage);
            }
            #endregion
            #endregion
            #endregion
            #region Children
            #region CollectionMetadata
            [System.Diagnostics.DebuggerNonUserCode()]
            public sealed override System.Collections.Generic.IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type>() 
            {
                // For intermediate objects, metadata children and links may contain matches. For
                // objects with metadata, only links can. Any other type yields nothing, after
                // CheckIfTypeIsInTypesForESpaceElementSelector is called with it.
                if (typeof(Type) == typeof(IIntermediateObject))
                {
                    yield return MetadataCollectionMetadata;
                    yield return LinksCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IObjectWithMetadata))
                {
                    yield return LinksCollectionMetadata;
                    yield break;
                }
                CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
            }
            [System.Diagnostics.DebuggerNonUserCode()]
            public sealed override System.Collections.Generic.IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>() 
            {
                // Same as above, except that for intermediate objects only the Metadata collection
                // holds such children directly.
                if (typeof(Type) == typeof(IIntermediateObject))
                {
                    yield return MetadataCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IObjectWithMetadata))
                {
                    yield return LinksCollectionMetadata;
                    yield break;
                }
                CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
            }
            #endregion
            #region Metadata

            #region Declarations
            /// <summary>
            /// List of metadata.
            /// </summary>
            public ISSSequence<AbstractMetadata> Metadata
            {
                get { return _metadata; }
                private set
                {
                    // Only a different sequence instance registers a change; the setter raises no
                    // collection notification.
                    if (_metadata != value)
                    {
                        Operations.CreateChangeField<JSONSerialize, ISSSequence<AbstractMetadata>>(this, _metadataGetter, _metadataSetter);
                        _metadata = value;
                    }
                }
            }

            internal override void MergeSequencesOrder()
            {
                base.MergeSequencesOrder();
                // In a merge, the matched foreign object is assumed to be a JSONSerialize, and the
                // cast throws otherwise.
                JSONSerialize inner = (JSONSerialize)Match.ForeignObject;
                if (!Match.SkipProperty(CollectionIndex.Metadata))
                {
                    // A ChildMoved notification is raised only when MergeOrderWith reports that
                    // the order changed.
                    if (
                        Metadata != null && 
                        Metadata.MergeOrderWith(inner.Metadata)
                        ) OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildMoved);
                }
            }
            #endregion

            #region ChildCollectionMetadata
            public sealed override IEnumerable<CollectionMetadata> ChildCollections
            {
                get
                {
                    // Child collections are listed in this order: text resources, metadata, links,
                    // then the Record expression.
                    yield return TextResourcesCollectionMetadata;
                    yield return MetadataCollectionMetadata;
                    yield return LinksCollectionMetadata;
                    yield return RecordCollectionMetadata;
                }
            }
            #endregion
            #endregion
            #region AcceptsKindInCollection
            public override bool AcceptsKindInCollection(CollectionIndex collectionIndex, AbstractObjectKind childKind)
            {
                switch ((CollectionIndex)collectionIndex)
                {
                    case (CollectionIndex.Metadata) :
                        // Metadata accepts any metadata kind allowed in this node. The Record's
                        // collection index accepts expression kinds, and any other index is
                        // decided by the base class.
                        return childKind is AbstractMetadataKind && childKind.IsAllowedIn(this);
                    case var index when index == RecordPropertyDescriptor.CollectionIndex :
                        return childKind is AbstractExpressionKind && childKind.IsAllowedIn(this);
                    default :
                        return base.AcceptsKindInCollection(collectionIndex, childKind);
                }
            }
            #endregion
            #region TryGetChildCollection/GetChildCollectionFromIndex
            protected override ISSCollection? TryGetChildCollection(CollectionIndex collectionIndex, bool skipUnloadedObjects)
            {
                switch((CollectionIndex)collectionIndex)
                {
                    case CollectionIndex.Metadata :
                        return _metadata;

                    case var index when index == RecordPropertyDescriptor.CollectionIndex :
                        // The single Record expression is wrapped as a sequence, so callers can
                        // treat it like any other child collection.
                        return Record.ToSSSequence();

                }
                return base.TryGetChildCollection(collectionIndex, skipUnloadedObjects);
            }
            #endregion
            #region InitializeCollectionDuringLoad
            internal override void InitializeCollectionDuringLoad(CollectionIndex collectionIndex, int capacity)
            {
                switch((CollectionIndex)collectionIndex)
                {
                    case CollectionIndex.Metadata :
                        // Before loading, Metadata must still be the read-only placeholder. With
                        // this feature enabled, a collection index that may contain system objects
                        // is also accepted.
                        if (!FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly)
                        {
                            _metadata.IsReadOnly.MustBeTrue();
                        }
                        else
                        {
                            (_metadata.IsReadOnly || collectionIndex.MayContainSystemObjects()).MustBeTrue();
                        }

                        if (_metadata.IsEmpty())
                        {
                            // For example, with capacity 5 and 3 system-structure items already
                            // present, the else branch builds a sequence of capacity 8 and copies
                            // the 3 existing items in first.
                            _metadata = Collections.CreateSSSequence<AbstractMetadata>(this, MetadataCollectionMetadata, capacity);
                        }
                        else
                        {
                            // Anything already in Metadata at load time must come from the system
                            // structure.
                            _metadata.All(x => x.FromSystemStructure).MustBeTrue();
                            var previousMetadata = _metadata;
                            _metadata = Collections.CreateSSSequence<AbstractMetadata>(this, MetadataCollectionMetadata, capacity + previousMetadata.Count);
                            _metadata.AddAll(previousMetadata);
                        }
                        break;

                    default :
                        base.InitializeCollectionDuringLoad(collectionIndex, capacity);
                        break;
                }
            }
            #endregion
            #region ChildCollectionIsEmpty
            public override bool ChildCollectionIsEmpty(CollectionIndex collectionIndex)
            {
                switch((CollectionIndex)collectionIndex)
                {
                    case CollectionIndex.Metadata :
                        return Metadata.IsEmpty();

                    case var index when index == RecordPropertyDescriptor.CollectionIndex :
                        // The Record collection is empty exactly when no expression is set.
                        return Record is null;

                    default :
                        return base.ChildCollectionIsEmpty(collectionIndex);
                }
            }
            #endregion
            #region IParent
            #region Metadata
            void Interfaces.IParent<AbstractMetadata>.AddChild(AbstractMetadata child, bool isLazyLoading)
            {
                // Inside the scope-cache change, Metadata is first initialized, which replaces the
                // placeholder when needed, then the child is added. The add result is checked, and
                // notifications are raised only after the change completes.
                OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () => {
                              Metadata = Metadata.Initialize(this, MetadataCollectionMetadata);
                              Metadata.Add(child).AndCheckResult();
                              });
                OnAfterChildAdded(child);
                OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildCreated);
            }

            void Interfaces.IParent<AbstractMetadata>.RemoveChild(AbstractMetadata child)
            {
                // The index is captured before removal, so OnAfterChildRemoved still receives the
                // child's former position; a missing child fails the result check.
                int indexInParent = this.Metadata.IndexOf(child).AndCheckResult();
                OwnerESpace.DoModelChangeAffectingScopeCaches(false, () => {
                   Metadata.RemoveAt(indexInParent);
                   });
                OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildDeleted);

                OnAfterChildRemoved(child, indexInParent);
            }

            void Interfaces.IParent<AbstractMetadata>.OnChildUpdate(AbstractMetadata child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking)
            {
                // A change inside a metadata child is reported as an update of the Metadata
                // collection, carrying the original change metadata and owner.
                OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
                OnAfterChildUpdated(child);
            }

            CollectionMetadata Interfaces.IParent<AbstractMetadata>.GetChildCollectionMetadata(AbstractMetadata child)
            {
                return MetadataCollectionMetadata;
            }

            ISSCollection<AbstractMetadata> Interfaces.IParent<AbstractMetadata>.GetChildCollection(AbstractMetadata child)
            {
                return Metadata;
            }

            public override CollectionMetadata? GetChildCollectionMetadataForKind(AbstractObjectKind kind)
            {
                // Every metadata kind maps to the Metadata collection; other kinds are resolved by
                // the base class.
                if (kind is AbstractMetadataKind) return MetadataCollectionMetadata;
                return base.GetChildCollectionMetadataForKind(kind);
            }
            #endregion
            #endregion
            #endregion Children

            #region Update/JSONSerialize_Node_CollectionOfObjectsType/JSONSerialize_Node_CollectionOfValueTypesType/DeleteLater/Expression
            #region RecordPropertyDescriptor
            #region Properties
            public AbstractExpression? Record => _record;

            /// <summary>
            /// Unlike the private overload, this one takes source text and lets
            /// AbstractExpression.SetExpression attach the resulting expression to this node.
            /// </summary>
            public void SetRecord(string value) => AbstractExpression.SetExpression(this, RecordPropertyDescriptor, value);


            public sealed override IEnumerable<CollectionMetadata> Expressions
            {
                get
                {
                    // Record is the only expression this node owns.
                    yield return RecordCollectionMetadata;
                }
            }

            public sealed override AbstractExpression? GetExpression(CollectionIndex expressionIndex)
            {
                // Returns Record only for the Record's collection index; other indexes go to the
                // base class.
                if (Equals(expressionIndex, Nodes.JSONSerialize.RecordPropertyDescriptor.CollectionIndex)) return Record;
                return base.GetExpression(expressionIndex);
            }
            #endregion

            #region ExpressionsCollection
            protected sealed override void AddExpression(AbstractExpression child)
            {
                // The Record slot must be empty before an expression is added. The child is stored
                // with PropertyChanged, then OnAfterChildAdded runs.
                if (child.AssociatedProperty.AsPropertyDescriptor == Nodes.JSONSerialize.RecordPropertyDescriptor)
                {
                    Record.MustNotBeSet();
                    SetRecord(child, SetReason.PropertyChanged);
                    OnAfterChildAdded(child);
                }
                else
                    base.AddExpression(child);
            }

            protected sealed override void RemoveExpression(AbstractExpression child)
            {
                if (child.AssociatedProperty.AsPropertyDescriptor == Nodes.JSONSerialize.RecordPropertyDescriptor)
                {
                    // Removing requires a Record to be present and clears it to null; expressions
                    // for other properties are handled by the base class.
                    Record.MustBeSet();
                    SetRecord(null, SetReason.PropertyChanged);
                }
                else
                    base.RemoveExpression(child);
            }


            protected sealed override CollectionMetadata GetExpressionCollectionId(AbstractExpression child)
            {
                // The Record expression belongs to RecordCollectionMetadata; other expressions are
                // resolved by the base class.
                if (child.AssociatedProperty.AsPropertyDescriptor == Nodes.JSONSerialize.RecordPropertyDescriptor)
                    return Nodes.JSONSerialize.RecordCollectionMetadata;
                return base.GetExpressionCollectionId(child);
            }
            #endregion

            #region GetRequiredExpressionTypes
            public sealed override RequiredTypes GetRequiredExpressionTypes(IExpressionPropertyDescriptor exprProperty)
            {
                RequiredTypes decision;
                // The Record expression must evaluate to a record or a record list, the same two
                // type kinds JSONDeserialize accepts for its Type.
                if (exprProperty.AsPropertyDescriptor == Nodes.JSONSerialize.RecordPropertyDescriptor)
                    decision = new RequiredTypes(OwnerESpace, TypeKind.Record, TypeKind.RecordList);
                else
                    decision = base.GetRequiredExpressionTypes(exprProperty);
                return decision;
            }
            #endregion

            #region other logic

            public sealed override void ValidateMandatoryOfExpression(IExpressionPropertyDescriptor exprProperty, Action<VerifyMessage> addMessage)
            {
                // Mandatory checks for the Record expression are added through its own descriptor;
                // other expressions are checked by the base class.
                if (exprProperty.AsPropertyDescriptor == Nodes.JSONSerialize.RecordPropertyDescriptor)
                    Nodes.JSONSerialize.RecordPropertyDescriptor.AddMandatoryVerifyMessages(this, addMessage);
                else
                    base.ValidateMandatoryOfExpression(exprProperty, addMessage);

            }
            #endregion

            #endregion
            #endregion Update/JSONSerialize_Node_CollectionOfObjectsType/JSONSerialize_Node_CollectionOfValueTypesType/DeleteLater/Expression

            #region PropertyDefaultValue
            /// <summary>
            /// Short is the date format reported as the default.
            /// </summary>
            public JsonDateFormat DateFormatDefaultValue => JsonDateFormat.Short;
            #endregion PropertyDefaultValue
        }
    }
}
