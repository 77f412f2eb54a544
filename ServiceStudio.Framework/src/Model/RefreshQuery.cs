/*
 * Defines the refresh-data flow node. It holds a reference to the data source to refresh, a
 * remembered named reference for when that source is replaced away, optional max-records and
 * start-index expressions, and owned argument and metadata child collections. Writes go through
 * private setters. Each setter takes the write lock, records the field change through
 * Operations.CreateChangeField, updates referer or named-reference bookkeeping and then raises a
 * property update. The explicit IFlowNode, IActionNode and IRefreshDataNode members expose the
 * same state to the API layer. The collection overrides map each CollectionIndex to the matching
 * field, or to a one-item sequence for the two expression slots.
 */
using System.Diagnostics;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using ServiceStudio.Commands;
using ServiceStudio.Common;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.Verify;
using System;
using System.Collections.Generic;
using System.Linq;
using BridaNia.Model;
using BridaNia.Model.Implementation;
using ServiceStudio.PluginAPI.DragDrop;
using BridaNia.Model.Enumerations;
using BridaNia.Model.Logic;
using BridaNia.Model.Logic.Nodes;
using ServiceStudio.Model.API.V1;

namespace ServiceStudio.Model
{
    public static partial class Nodes
    {
        public sealed partial class RefreshQuery : AbstractNode, IRefreshDataNode, IParent<AbstractMetadata>, IParent<Argument>
        {
            /// <summary>
            /// Starts as a shared empty placeholder. It is swapped for a collection owned by this
            /// node on the first AddChild, or in InitializeCollectionDuringLoad, which asserts the
            /// placeholder is read-only unless the feature flag lets system-object collections be
            /// writable.
            /// </summary>
            private ISSCollection<Argument> _arguments = Collections.EmptyCollection<Argument>();
            /// <summary>
            /// A sequence rather than a plain collection, so order matters. MergeSequencesOrder
            /// reconciles that order, and RemoveChild passes the real index on. It starts as the
            /// same kind of empty placeholder as the arguments.
            /// </summary>
            private ISSSequence<AbstractMetadata> _metadata = Collections.EmptySequence<AbstractMetadata>();
            /// <summary>
            /// Null means no max-records expression is set. ChildCollectionIsEmpty reports the slot
            /// as empty in that case, and AddExpression asserts it is null before filling it.
            /// </summary>
            private ServiceStudio.Expressions.AbstractExpression _maxRecords;
            /// <summary>
            /// Null means no start-index expression is set. The slot is handled exactly like the
            /// max-records slot.
            /// </summary>
            private ServiceStudio.Expressions.AbstractExpression _startIndex;
            /// <summary>
            /// The data source to refresh. While it is non-null, this node is registered as a
            /// referer on it through AddReferer, and SetTarget removes that registration when it is
            /// replaced.
            /// </summary>
            private IRefreshQueryTarget _target;
            /// <summary>
            /// Remembers the name of a target that was cleared by reference replacement, so
            /// DisplayName can still show it. While set, it is registered as a named reference with
            /// OwnerESpace.
            /// </summary>
            private PreviousValue _previousTargetValue;
            /// <summary>
            /// Cache for Properties, built on the first read and reused afterwards.
            /// </summary>
            private IEnumerable<PropertyDescriptor> properties;
            #region Properties & Methods for IFlowNode
            
            ISequence<IMetadata> IFlowNode.Metadata
            {
                // The delegate reads the Metadata property on each access, so the API view follows
                // the collection even after AddChild replaces the placeholder instance. The
                // identity converter works because every AbstractMetadata is used directly as
                // IMetadata.
                get { return new API.SequenceOfModelObjects<IMetadata, AbstractMetadata>(() => Metadata, c => c); }
            }

            IEnumerable<ITextResource> IFlowNode.TextResources
            {
                get
                {
                    // TextResources may be null when the node has none, so the result falls back
                    // to an empty sequence instead of null.
                    var ownTextResources = TextResources?.Resources;
                    return ownTextResources ?? Enumerable.Empty<ITextResource>();
                }
            }

            T IFlowNode.CreateMetadata<T>(string name, string managedBy)
            {
                // Creates the metadata object with this node as its owner, passing the caller's
                // name and managedBy through unchanged.
                return API.ModelFactory.Create<T>(this, null,  name, managedBy);
            }

            void IFlowNode.CreateOrUpdateTranslation(Culture culture, string id, string value)
            {
                // Converts the API culture to a CultureInfo before calling the node's own
                // translation method.
                CreateOrUpdateTranslation(culture.ToCultureInfo(), id, value);
            }

            void IFlowNode.SetTranslationBehavior(string id, TranslationBehavior behavior)
            {
                CreateOrUpdateTranslationBehavior(id, behavior);
            }
            #endregion

#region Properties & methods for IActionNode

            /// <summary>
            /// Only links that implement the V1 IActionConnector API type are exposed.
            /// IncomingConnectors below filters InLinks the same way.
            /// </summary>
            IEnumerable<IActionConnector> IActionNode.Connectors { get { return Links.OfV1Type<IActionConnector>(); } }

            IEnumerable<IActionConnector> IActionNode.IncomingConnectors { get { return InLinks.OfV1Type<IActionConnector>(); } }

            #endregion

            #region Properties & Methods for IRefreshDataNode

            BridaNia.Model.IObject IRefreshDataNode.DataSource
            {
                // This is a direct cast, so a null target yields null, but a target that does not
                // implement IObject throws InvalidCastException.
                get { return (BridaNia.Model.IObject)Target; }
                // Assigning through Target reuses SetTarget with the PropertyChanged reason, so
                // referer bookkeeping applies. Clearing the target this way does not record a
                // previous value.
                set { Target = this.TryCast<IRefreshQueryTarget>(value, "DataSource"); }
            }

            IExpression IRefreshDataNode.MaxRecords => MaxRecords;
            /// <summary>
            /// The string is handed to the expression machinery to be turned into the MaxRecords
            /// expression. SetStartIndex below works the same way.
            /// </summary>
            void IRefreshDataNode.SetMaxRecords(string value) => SetMaxRecords(value);

            IExpression IRefreshDataNode.StartIndex => StartIndex;
            void IRefreshDataNode.SetStartIndex(string value) => SetStartIndex(value);

            IActionNode IRefreshDataNode.Target
            {
                // Despite the name, this is the outgoing Sequence link to the next action node,
                // not the data source. Data-source access goes through DataSource above.
                get { return (IActionNode)GetTarget<Links.Sequence>(); }
                // The factory lambda is used to build a new Sequence link from this node to the
                // given node. The value is cast to AbstractNode, so a non-AbstractNode value
                // throws.
                set { SetTarget<Links.Sequence>(value, () => new Links.Sequence(this, (AbstractNode)value)); }
            }

            /// <summary>
            /// Arguments that do not implement IArgument are silently skipped by OfType.
            /// </summary>
            IEnumerable<IArgument> IRefreshDataNode.Arguments => Arguments.OfType<IArgument>();

            #endregion

            public sealed override AbstractNodeKind AbstractNodeKind
            {
                get { return AbstractNodeKind<Kind>.Instance; }
            }
            
            #region Private Setters
            
            /// <summary>
            /// Does nothing when the value is unchanged. Otherwise the change is recorded before
            /// the field is written. The node registers as a referer on the new target before
            /// dropping the old registration. The previous-target memory is then updated: a
            /// non-null value always clears it, and clearing the target records one only under
            /// ReferenceReplaced.
            /// </summary>
            void SetTarget(IRefreshQueryTarget value, SetReason reason)
            {
                if (_target != value)
                {
                    this.EnterWriteLock();
                    try
                    {
                        var oldValue = _target;
                        // The change is recorded while _target still holds the old value, so the
                        // recorded state is the pre-change one.
                        Operations.CreateChangeField(this, _targetGetter, _targetSetter, TargetPropertyDescriptor.PropertyCSharpType);
                        _target = value;
                        if (_target != null)
                        {
                            _target.AsAbstractObject.AddReferer(this);
                        }
                        if (oldValue != null)
                        {
                            oldValue.AsAbstractObject.RemoveReferer (this);
                        }
                        if (value == null)
                        {
                            // A plain PropertyChanged clear leaves PreviousTargetValue untouched.
                            // For example, if a target named Customers is deleted and the
                            // reference is replaced by null, the node remembers Customers and
                            // DisplayName still shows Refresh Customers. Zombie nodes skip this
                            // step.
                            if( reason == SetReason.ReferenceReplaced && !IsZombie )
                            {
                                // If the old target does not implement IReferedByName, this is
                                // null and the PreviousValue is built with a null reference.
                                var oldValueNamedReference = oldValue as IReferedByName;
                                PreviousTargetValue = new PreviousValue ( this, oldValueNamedReference );
                            }
                        }
                        else
                        {
                            // Once a real target exists, the remembered name is no longer needed.
                            // Clearing it also unregisters it from OwnerESpace through the setter.
                            PreviousTargetValue = null;
                        }
                        OnPropertyUpdate(TargetPropertyMetadata);
                    }
                    finally
                    {
                        this.ExitWriteLock();
                    }
                }
            }
         			
			/// <summary>
			/// Keeps the OwnerESpace named-reference registry in step with the field. The old value
			/// is unregistered first, the change is recorded, and then the new value is registered,
			/// so at most one PreviousValue per node is ever registered.
			/// </summary>
			void SetPreviousTargetValue(PreviousValue value, SetReason reason)
			{
				if (_previousTargetValue != value)
				{
					this.EnterWriteLock();
					try
					{
						if (_previousTargetValue != null)
						{
							OwnerESpace.UnregisterNamedReference(this, _previousTargetValue);
						}
						Operations.CreateChangeField(this, _previousTargetValueGetter, _previousTargetValueSetter, PreviousTargetValuePropertyDescriptor.PropertyCSharpType);
						_previousTargetValue = value;
						if (_previousTargetValue != null)
						{
							OwnerESpace.RegisterNamedReference(this, _previousTargetValue);
						}
						OnPropertyUpdate(PreviousTargetValuePropertyMetadata);
					}
					finally
					{
						this.ExitWriteLock();
					}
				}
			}
         			
            /// <summary>
            /// The change is recorded before the field is written. The property-update event is
            /// raised only when SkipPropertyUpdate returns false for the new expression, so some
            /// assignments update the field silently.
            /// </summary>
            void SetMaxRecords(Expressions.AbstractExpression value, SetReason reason)
            {
                if (_maxRecords != value)
                {
                    this.EnterWriteLock();
                    try
                    {
                        Operations.CreateChangeField(this, _maxRecordsGetter, _maxRecordsSetter, MaxRecordsPropertyDescriptor.PropertyCSharpType);
                        _maxRecords = value;
                        if (!SkipPropertyUpdate(value))
                        {
                            OnPropertyUpdate(MaxRecordsPropertyMetadata);
                        }
                    }
                    finally
                    {
                        this.ExitWriteLock();
                    }
                }
            }
            
            /// <summary>
            /// Mirrors SetMaxRecords for the start-index slot, with the same change recording and
            /// the same conditional notification.
            /// </summary>
            void SetStartIndex(Expressions.AbstractExpression value, SetReason reason)
            {
                if (_startIndex != value)
                {
                    this.EnterWriteLock();
                    try
                    {
                        Operations.CreateChangeField(this, _startIndexGetter, _startIndexSetter, StartIndexPropertyDescriptor.PropertyCSharpType);
                        _startIndex = value;
                        if (!SkipPropertyUpdate(value))
                        {
                            OnPropertyUpdate(StartIndexPropertyMetadata);
                        }
                    }
                    finally
                    {
                        this.ExitWriteLock();
                    }
                }
            }
            
            #endregion
            
            #region Public Properties
            
            /// <summary>
            /// Public writes use the PropertyChanged reason, so setting null here drops the target
            /// without remembering its name.
            /// </summary>
            public IRefreshQueryTarget Target
            {
                get { return _target; }
                set
                {
                    SetTarget(value, SetReason.PropertyChanged);
                }
            }
            
            /// <summary>
            /// Writable only inside the node, as a side effect of SetTarget, so the registry
            /// bookkeeping in SetPreviousTargetValue cannot be bypassed.
            /// </summary>
            public PreviousValue PreviousTargetValue
            {
                get { return _previousTargetValue; }
                private set
                {
                    SetPreviousTargetValue(value, SetReason.PropertyChanged);
                }
            }
            /// <summary>
            /// Prefers the live target's reference name, falls back to the remembered previous
            /// name, and otherwise uses the base name. For example, a target referenced as Orders
            /// gives Refresh Orders.
            /// </summary>
            public sealed override string DisplayName
            {
    	        get
    	        {
    	            if (Target != null)
    	            {
    	                return "Refresh " + Target.AsAbstractObject.GetDisplayNameUsedInReference(this);
    	            }
    	            if (PreviousTargetValue != null)
    	            {
    	                return "Refresh " + PreviousTargetValue.PreviousNameUsedInReference;
    	            }
                    return base.DisplayName;
    	        }
            }
            #endregion

            #region Overrides - DisplayName & Behavior & Properties

            [DebuggerNonUserCode]
            public sealed override void Accept(Visitor visitor) { visitor.Visit(this); }
            [DebuggerNonUserCode]
            protected sealed override VisitorResult CallOnEnterOfVisitor(RecursiveVisitor visitor) { return visitor.OnEnter(this); }
            [DebuggerNonUserCode]
            protected sealed override void CallOnExitOfVisitor(RecursiveVisitor visitor) { visitor.OnExit(this); }

            /// <summary>
            /// Only a change to the Target property is declared as affecting the display name.
            /// </summary>
            public sealed override IEnumerable<PropertyDescriptor> PropertiesThatAffectDisplayName
            {
                get
                {
                    yield return TargetPropertyDescriptor;
                }
            }

            /// <summary>
            /// Built once: the base descriptors followed by Target, PreviousTargetValue, MaxRecords
            /// and StartIndex, in that order. Later calls return the same array.
            /// </summary>
            public override IEnumerable<PropertyDescriptor> Properties
            {
                get 
                {
                    if(properties == null)
                    {
                        properties = base.Properties.Concat(new PropertyDescriptor[]{ 
                        TargetPropertyDescriptor,
			PreviousTargetValuePropertyDescriptor,
                        MaxRecordsPropertyDescriptor, 
                        StartIndexPropertyDescriptor
                    }).ToArray();
                    }
                    return properties;
                }
            }

            /// <summary>
            /// Checks this node's four descriptors by exact name before deferring to the base
            /// lookup, so these names take precedence.
            /// </summary>
            public override PropertyDescriptor GetPropertyByName(string name)
            {
                if (name == TargetPropertyDescriptor.Name) { return TargetPropertyDescriptor; }
                if (name == PreviousTargetValuePropertyDescriptor.Name) { return PreviousTargetValuePropertyDescriptor; }
                if (name == MaxRecordsPropertyDescriptor.Name) { return MaxRecordsPropertyDescriptor; }
                if (name == StartIndexPropertyDescriptor.Name) { return StartIndexPropertyDescriptor; }
                return base.GetPropertyByName(name);
            }

            protected override void ValidateProperties(Action<VerifyMessage> addMessage)
            {
                base.ValidateProperties(addMessage);
                // Only the target is mandatory. The two expressions are validated only by their
                // descriptors' own rules, so leaving them empty is allowed.
                TargetPropertyDescriptor.ValidateMandatory(this, addMessage);
                MaxRecordsPropertyDescriptor.Validate(this, addMessage);
                StartIndexPropertyDescriptor.Validate(this, addMessage);
            }
            #endregion

            #region Overrides - Collections and Objects
            [DebuggerNonUserCode]
            public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type>()
            {
                if (typeof(Type) == typeof(Argument))
                {
                    yield return ArgumentsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IIntermediateObject))
                {
                    yield return ArgumentsCollectionMetadata;
                    yield return MetadataCollectionMetadata;
                    yield return LinksCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IObjectWithMetadata))
                {
                    yield return LinksCollectionMetadata;
                    yield return ArgumentsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IObjectWithPropertiesReferedByName))
                {
                    yield return ArgumentsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IObjectWithTypeConversions))
                {
                    yield return ArgumentsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IReferenceableElement))
                {
                    yield return ArgumentsCollectionMetadata;
                    yield break;
                }
                CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
            }
            [DebuggerNonUserCode]
            public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>()
            {
                if (typeof(Type) == typeof(Argument))
                {
                    yield return ArgumentsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IIntermediateObject))
                {
                    yield return ArgumentsCollectionMetadata;
                    yield return MetadataCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IObjectWithMetadata))
                {
                    yield return LinksCollectionMetadata;
                    yield return ArgumentsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IObjectWithPropertiesReferedByName))
                {
                    yield return ArgumentsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IObjectWithTypeConversions))
                {
                    yield return ArgumentsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IReferenceableElement))
                {
                    yield return ArgumentsCollectionMetadata;
                    yield break;
                }
                CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
            }

            #endregion

     		#region Public Methods

            public ISSCollection<Argument> Arguments
            {
                get
                {
                    return _arguments;
                }
                // Records the change only when a different collection instance is assigned. This
                // happens when AddChild's Initialize call returns a new collection in place of the
                // placeholder.
                private set
                {
                    if (_arguments != value)
                    {
                        Operations.CreateChangeField(this, _argumentsGetter, _argumentsSetter);
                        _arguments = value;
                    }
                }
            }
     		
            public ISSSequence<AbstractMetadata> Metadata
            {
                get
                {
                    return _metadata;
                }
                // Same rule as the Arguments setter: only a new instance records a change.
                private set
                {
                    if (_metadata != value)
                    {
                        Operations.CreateChangeField(this, _metadataGetter, _metadataSetter);
                        _metadata = value;
                    }
                }
            }


            /// <summary>
            /// After the base merge, reorders the Metadata sequence to match the matched foreign
            /// node. ChildMoved is raised only when MergeOrderWith reports that the order actually
            /// changed. Arguments is an unordered collection, so it has no order to merge.
            /// </summary>
            internal override void MergeSequencesOrder() {
                
                base.MergeSequencesOrder();
                Nodes.RefreshQuery originalNode = (Nodes.RefreshQuery)Match.ForeignObject;
                
                // Merge Metadata sequence
                if (!Merge.MergeExtensions.SkipProperty(Match, CollectionIndex.Metadata) && (Metadata != null && Metadata.MergeOrderWith(originalNode.Metadata))) { OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildMoved, null); }
            }
            
            /// <summary>
            /// The full set of child collections in a fixed order. It includes the two expression
            /// slots, which are exposed as collections by TryGetChildCollection.
            /// </summary>
            public sealed override IEnumerable<CollectionMetadata> ChildCollections
            {
                get
                {
                    yield return TextResourcesCollectionMetadata;
                    yield return ArgumentsCollectionMetadata;
                    yield return MetadataCollectionMetadata;
                    yield return LinksCollectionMetadata;
                    yield return MaxRecordsCollectionMetadata;
                    yield return StartIndexCollectionMetadata;
                }
            }
            
            /// <summary>
            /// The Arguments collection accepts exactly the Argument kind, and Metadata accepts any
            /// metadata kind; both also require IsAllowedIn. The expression slots are compared in
            /// the default branch because their indexes come from descriptors rather than constant
            /// case labels.
            /// </summary>
            public override bool AcceptsKindInCollection(CollectionIndex collectionIndex, AbstractObjectKind childKind)
            {
                switch(collectionIndex)
                {
                    case CollectionIndex.Arguments: return childKind == AbstractObjectKind<Argument.Kind>.Instance && childKind.IsAllowedIn(this);
                    case CollectionIndex.Metadata: return childKind is AbstractMetadataKind && childKind.IsAllowedIn(this);
                    default:
                        if(collectionIndex == MaxRecordsPropertyDescriptor.CollectionIndex)
                            return childKind is Expressions.AbstractExpressionKind && childKind.IsAllowedIn(this);
                        if(collectionIndex == StartIndexPropertyDescriptor.CollectionIndex)
                            return childKind is Expressions.AbstractExpressionKind && childKind.IsAllowedIn(this);
                        return base.AcceptsKindInCollection(collectionIndex, childKind);
                }
            }

            /// <summary>
            /// The expression slots are wrapped with ToSSSequence so callers can treat them like
            /// any other collection. skipUnloadedObjects only matters to the base implementation.
            /// </summary>
            protected override ISSCollection TryGetChildCollection(CollectionIndex collectionIndex, bool skipUnloadedObjects)
            {
                switch (collectionIndex)
                {
                    case CollectionIndex.Arguments: return _arguments;
                    case CollectionIndex.Metadata: return _metadata;
                    default:
                        if(collectionIndex == MaxRecordsPropertyDescriptor.CollectionIndex)
                            return MaxRecords.ToSSSequence();
                        if(collectionIndex == StartIndexPropertyDescriptor.CollectionIndex)
                            return StartIndex.ToSSSequence();
                        return base.TryGetChildCollection(collectionIndex, skipUnloadedObjects);
                }
            }

            /// <summary>
            /// Called while loading, with the expected item count. If the placeholder is empty, a
            /// collection with that capacity is created. Otherwise every existing item must come
            /// from the system structure, and those items are carried over into a larger
            /// collection. For example, 2 system arguments and a capacity of 5 give a new
            /// collection sized 7, which then receives the 2 existing items.
            /// </summary>
            internal override void InitializeCollectionDuringLoad(CollectionIndex collectionIndex, int capacity)
            {
                switch(collectionIndex)
                {
                    case CollectionIndex.Arguments:
                        if (!ServiceStudio.Common.FeatureManagement.FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly) {
                            DebugExtensions.MustBeTrue(_arguments.IsReadOnly);
                        }
                        else {
                            DebugExtensions.MustBeTrue(_arguments.IsReadOnly || collectionIndex.MayContainSystemObjects());
                        }
                        if (_arguments.IsEmpty()){
                            _arguments = Collections.CreateSSCollection<Argument>(this, ArgumentsCollectionMetadata, capacity);
                        }else {
                            DebugExtensions.MustBeTrue(_arguments.All(x => x.FromSystemStructure));
                            var arguments = _arguments;
                            _arguments = Collections.CreateSSCollection<Argument>(this, ArgumentsCollectionMetadata, capacity + arguments.Count);
                            _arguments.AddAll(arguments);}
                        break;
                        
                    case CollectionIndex.Metadata:
                        if (!ServiceStudio.Common.FeatureManagement.FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly) {
                            DebugExtensions.MustBeTrue(_metadata.IsReadOnly);
                        }
                        else {
                            DebugExtensions.MustBeTrue(_metadata.IsReadOnly || collectionIndex.MayContainSystemObjects());
                        }
                        if (_metadata.IsEmpty()){
                            _metadata = Collections.CreateSSSequence<AbstractMetadata>(this, MetadataCollectionMetadata, capacity);
                        }else {
                            DebugExtensions.MustBeTrue(_metadata.All(x => x.FromSystemStructure));
                            var metadata = _metadata;
                            _metadata = Collections.CreateSSSequence<AbstractMetadata>(this, MetadataCollectionMetadata, capacity + metadata.Count);
                            _metadata.AddAll(metadata);}
                        break;default:
                        base.InitializeCollectionDuringLoad(collectionIndex, capacity); break;
                }
            }

            /// <summary>
            /// An expression slot counts as empty exactly when its field is null, which matches the
            /// sequences TryGetChildCollection returns.
            /// </summary>
            public override bool ChildCollectionIsEmpty(CollectionIndex collectionIndex)
            {
                switch (collectionIndex)
                {
                    case CollectionIndex.Arguments: return Arguments.IsEmpty();
                    case CollectionIndex.Metadata: return Metadata.IsEmpty();
                    default:
                        if (collectionIndex == MaxRecordsPropertyDescriptor.CollectionIndex)
                            return MaxRecords == null;
                        if (collectionIndex == StartIndexPropertyDescriptor.CollectionIndex)
                            return StartIndex == null;
                        return base.ChildCollectionIsEmpty(collectionIndex);
                }
            }

            /// <summary>
            /// Initialize ensures the node owns a real collection before the add, and
            /// AndCheckResult asserts the add succeeded. Both run inside
            /// DoModelChangeAffectingScopeCaches with the lazy-loading flag. The child-added hook
            /// and the collection update are raised only after the change completes.
            /// </summary>
            void IParent<Argument>.AddChild(Argument child, bool isLazyLoading)
            {
    			OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () => {
                    Arguments = Arguments.Initialize(this, ArgumentsCollectionMetadata);
                    Arguments.Add(child).AndCheckResult();
                });
                OnAfterChildAdded(child);
                OnCollectionUpdate (ArgumentsCollectionMetadata, UpdateReason.ChildCreated);
            }

            void IParent<Argument>.RemoveChild(Argument child)
            {
                // Arguments is unordered, so no position is computed, and OnAfterChildRemoved
                // receives -1.
                int indexInParent = -1;
    			OwnerESpace.DoModelChangeAffectingScopeCaches(false, () => {
                    Arguments.Remove(child).AndCheckResult();
                });
                OnCollectionUpdate (ArgumentsCollectionMetadata, UpdateReason.ChildDeleted);
                OnAfterChildRemoved(child, indexInParent);
            }


            /// <summary>
            /// Forwards a child's change as an update of the arguments collection, passing on the
            /// original change metadata, its owner and the change-tracking flag.
            /// </summary>
            void IParent<Argument>.OnChildUpdate(Argument child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking)
            {
                OnCollectionUpdate (ArgumentsCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
                OnAfterChildUpdated(child);
            }
	        CollectionMetadata IParent<Argument>.GetChildCollectionMetadata(Argument child) { return ArgumentsCollectionMetadata; }
            ISSCollection<Argument> IParent<Argument>.GetChildCollection(Argument child) { return Arguments; }

			// Methods for Metadata collection
            void IParent<AbstractMetadata>.AddChild(AbstractMetadata child, bool isLazyLoading)
            {
    			OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () => {
                    Metadata = Metadata.Initialize(this, MetadataCollectionMetadata);
                    Metadata.Add(child).AndCheckResult();
                });
                OnAfterChildAdded(child);
                OnCollectionUpdate (MetadataCollectionMetadata, UpdateReason.ChildCreated);
            }

            void IParent<AbstractMetadata>.RemoveChild(AbstractMetadata child)
            {
                // The index is taken before removal because RemoveAt needs it and
                // OnAfterChildRemoved is given the child's former position. AndCheckResult asserts
                // the child was found.
                int indexInParent = Metadata.IndexOf(child).AndCheckResult();
    			OwnerESpace.DoModelChangeAffectingScopeCaches(false, () => {
                    Metadata.RemoveAt(indexInParent);
                });
                OnCollectionUpdate (MetadataCollectionMetadata, UpdateReason.ChildDeleted);
                OnAfterChildRemoved(child, indexInParent);
            }


            void IParent<AbstractMetadata>.OnChildUpdate(AbstractMetadata child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking)
            {
                OnCollectionUpdate (MetadataCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
                OnAfterChildUpdated(child);
            }
	        CollectionMetadata IParent<AbstractMetadata>.GetChildCollectionMetadata(AbstractMetadata child) { return MetadataCollectionMetadata; }
            ISSCollection<AbstractMetadata> IParent<AbstractMetadata>.GetChildCollection(AbstractMetadata child) { return Metadata; }

            /// <summary>
            /// Maps a child kind to its collection, using the same rules as AcceptsKindInCollection
            /// but without the IsAllowedIn check.
            /// </summary>
            public override CollectionMetadata GetChildCollectionMetadataForKind(AbstractObjectKind kind)
            {
                if (kind == AbstractObjectKind<Argument.Kind>.Instance) { return ArgumentsCollectionMetadata; }
                if (kind is AbstractMetadataKind) { return MetadataCollectionMetadata; }
                return base.GetChildCollectionMetadataForKind(kind);
            }
     		#endregion

            #region Public Properties & Methods

            /// <summary>
            /// Read-only here. It is changed by SetMaxRecords(string), or through AddExpression and
            /// RemoveExpression with a matching descriptor.
            /// </summary>
            public Expressions.AbstractExpression MaxRecords { get { return _maxRecords; } }

            /// <summary>
            /// Delegates to AbstractExpression.SetExpression, with the descriptor identifying which
            /// slot is being set.
            /// </summary>
            public void SetMaxRecords(string value) { ServiceStudio.Expressions.AbstractExpression.SetExpression(this, MaxRecordsPropertyDescriptor, value); }
            public Expressions.AbstractExpression StartIndex { get { return _startIndex; } }

            /// <summary>
            /// Same as SetMaxRecords, but for the StartIndex descriptor.
            /// </summary>
            public void SetStartIndex(string value) { ServiceStudio.Expressions.AbstractExpression.SetExpression(this, StartIndexPropertyDescriptor, value); }
            #endregion
            
            #region Overrides - Expressions
            /// <summary>
            /// The expression slots this node declares, in the same order as ChildCollections lists
            /// them.
            /// </summary>
            public sealed override IEnumerable<CollectionMetadata> Expressions
            {
                get
                {
                    yield return MaxRecordsCollectionMetadata;
                    yield return StartIndexCollectionMetadata;
                }
            }

            /// <summary>
            /// Selects the slot by comparing the index with each descriptor's CollectionIndex. Any
            /// other index goes to the base.
            /// </summary>
            public sealed override Expressions.AbstractExpression GetExpression(CollectionIndex expressionIndex)
            {
                if(expressionIndex == MaxRecordsPropertyDescriptor.CollectionIndex)
                    return MaxRecords;
                if(expressionIndex == StartIndexPropertyDescriptor.CollectionIndex)
                    return StartIndex;
                return base.GetExpression(expressionIndex);
            }

            /// <summary>
            /// Routes the new expression to its slot by the property it is bound to. MustNotBeSet
            /// asserts that the slot is empty, so adding to a filled slot is a failed assertion
            /// rather than a replacement. The field is written through the private setter and then
            /// the child-added hook is raised.
            /// </summary>
            protected sealed override void AddExpression(Expressions.AbstractExpression child)
            {
                var propertyDescriptor = child.AssociatedProperty.AsPropertyDescriptor;
                if(propertyDescriptor == MaxRecordsPropertyDescriptor)
                {
                    MaxRecords.MustNotBeSet();
                    SetMaxRecords(child, SetReason.PropertyChanged);
                    OnAfterChildAdded(child);
                    return;
                }
                if(propertyDescriptor == StartIndexPropertyDescriptor)
                {
                    StartIndex.MustNotBeSet();
                    SetStartIndex(child, SetReason.PropertyChanged);
                    OnAfterChildAdded(child);
                    return;
                }
                base.AddExpression(child);
            }

            /// <summary>
            /// Clears the slot matching the child's bound property, after MustBeSet asserts that
            /// the slot is filled. The field is written through the private setter, so the change
            /// is recorded.
            /// </summary>
            protected sealed override void RemoveExpression(Expressions.AbstractExpression child)
            {
                var propertyDescriptor = child.AssociatedProperty.AsPropertyDescriptor;
                if(propertyDescriptor == MaxRecordsPropertyDescriptor)
                {
                    MaxRecords.MustBeSet();
                    SetMaxRecords(null, SetReason.PropertyChanged);
                    return;
                }
                if(propertyDescriptor == StartIndexPropertyDescriptor)
                {
                    StartIndex.MustBeSet();
                    SetStartIndex(null, SetReason.PropertyChanged);
                    return;
                }
                base.RemoveExpression(child);
            }

            /// <summary>
            /// Returns the collection metadata for the slot the expression is bound to, using the
            /// same descriptor dispatch as AddExpression.
            /// </summary>
            protected sealed override CollectionMetadata GetExpressionCollectionId(Expressions.AbstractExpression child)
            {
                var propertyDescriptor = child.AssociatedProperty.AsPropertyDescriptor;
                if(propertyDescriptor == MaxRecordsPropertyDescriptor)
                    return MaxRecordsCollectionMetadata;
                if(propertyDescriptor == StartIndexPropertyDescriptor)
                    return StartIndexCollectionMetadata;
                return base.GetExpressionCollectionId(child);
            }
            #endregion
        }
    }
}
