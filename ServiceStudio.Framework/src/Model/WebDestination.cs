/*
 * Defines a flow node that targets a web destination and owns a collection of Argument children.
 * Each property setter takes the node's write lock, records a field change through
 * Operations.CreateChangeField, assigns the field and raises OnPropertyUpdate. The destination
 * setter also keeps referer links on both the old and new targets up to date. When the target is
 * removed by reference replacement, it stores a PreviousValue so the node's Name survives, and
 * that value is registered with the owning ESpace as a named reference. Collection members route
 * CollectionIndex.Arguments to the private field and defer every other index to the base class.
 * The IParent<Argument> members change the collection inside a scope-cache-affecting model change
 * and then raise collection notifications.
 */
namespace ServiceStudio.Model {
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Runtime.CompilerServices;
    using System.Linq;
    using C5;
    using BridaNia.ObjectKeys;
    using BridaNia.Model.Logic;
    using BridaNia.Model;
    using BridaNia.Model.Logic.Nodes;
    using ServiceStudio.Model.API;
    using ServiceStudio.Model.API.V1;
    using ServiceStudio.Model.Interfaces;
    using ServiceStudio.Model.PropertyDescriptors;
    using ServiceStudio.Undo;
    using BridaNia.Model.Enumerations;
    using BridaNia.Model.Implementation;
    using Enumerations = BridaNia.Model.Implementation.Enumerations;
    using Model;
    using ServiceStudio.Common.FeatureManagement;
    using BridaNia.RuntimeCommon;

    public static partial class Nodes {
    // bridania.model.logic
    #region Interface Implementations: IDestinationNode
    #pragma warning disable 1591
    public sealed partial class WebDestination : Nodes.AbstractDestinationNode,
            IFlowNode, IActionNode, IDestinationNode, IParent<Argument>
    {
        /// <summary>
        /// Starts as a shared empty collection. It is replaced by a real collection on the first
        /// AddChild or during load.
        /// </summary>
        private ISSCollection<Argument> _arguments = Collections.EmptyCollection<Argument>();
        private IWebDestination _destination;
        /// <summary>
        /// Holds the old destination's name after that destination is removed. While it is
        /// non-null, it is registered in the owning ESpace as a named reference.
        /// </summary>
        private PreviousValue _previousDestinationValue;
        private Enumerations.TransitionTypeWithInheritance _transition;
        /// <summary>
        /// Cache for Properties, built on the first read.
        /// </summary>
        private IEnumerable<PropertyDescriptor> properties;
        #region Polymorphic casting
        BridaNia.Model.ISequence<BridaNia.Model.IMetadata> IFlowNode.Metadata
        {
            get
            {
                // Passes a delegate for Metadata and an identity conversion, so the sequence is
                // built on this node's own metadata collection.
                return new API.SequenceOfModelObjects<BridaNia.Model.IMetadata, AbstractMetadata>
                    (()=>this.Metadata, c=>c);
            }
        }
        IEnumerable<ITextResource> IFlowNode.TextResources
        {
            // When TextResources is null, callers get an empty sequence instead of null.
            get { return TextResources?.Resources ?? Enumerable.Empty<ITextResource>(); }
        }
        T IFlowNode.CreateMetadata<T>(string name, string managedBy)
        {
            return API.ModelFactory.Create<T>(this, null, name, managedBy);
        }
        void IFlowNode.CreateOrUpdateTranslation(Culture culture, string id, string value)
        {
            // Converts the public Culture to a CultureInfo before delegating to the internal
            // translation method.
            this.CreateOrUpdateTranslation(culture.ToCultureInfo(), id, value);
        }
        void IFlowNode.SetTranslationBehavior(string id, TranslationBehavior behavior)
        {
            this.CreateOrUpdateTranslationBehavior(id, behavior);
        }

        IEnumerable<IActionConnector> IActionNode.Connectors { get { return this.Links.OfV1Type<IActionConnector>(); } }

        IEnumerable<IActionConnector> IActionNode.IncomingConnectors { get { return this.InLinks.OfV1Type<IActionConnector>(); } }
        /// <summary>
        /// The setter goes through the Destination property, so ValidateDestinationChange and the
        /// referer bookkeeping in SetDestination apply to API callers too.
        /// </summary>
        IObjectSignature IDestinationNode.Destination { get { return this.Destination; } set { this.Destination = this.TryCast<IWebDestination>(value, "Destination"); } }
        /// <summary>
        /// The enum casts convert by underlying numeric value, so the two
        /// TransitionTypeWithInheritance enums must keep matching values for each member.
        /// </summary>
        BridaNia.Model.Enumerations.TransitionTypeWithInheritance IDestinationNode.Transition { get { return (BridaNia.Model.Enumerations.TransitionTypeWithInheritance)this.Transition; } set { this.Transition = (BridaNia.Model.Implementation.Enumerations.TransitionTypeWithInheritance)value; } }
        /// <summary>
        /// OfType drops any argument that does not implement IArgument rather than failing.
        /// </summary>
        IEnumerable<IArgument> IDestinationNode.Arguments { get { return this.Arguments.OfType<IArgument>(); } }
        #endregion
        #region Kind
        public sealed override Nodes.AbstractDestinationNodeKind AbstractDestinationNodeKind
        {
            get { return Nodes.AbstractDestinationNodeKind<Nodes.WebDestination.Kind>.Instance; }
        }
        #endregion
        #region Visitor Methods
        [DebuggerNonUserCode]
        public sealed override void Accept(Visitor visitor)
        {
            visitor.Visit(this);
        }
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
        #region Setters

        /// <summary>
        /// Setting the same destination returns early, with no lock, no change record and no
        /// notification. Example: replacing A with B locks, validates (for PropertyChanged only),
        /// records the change, stores B, adds this node as a referer of B, removes it from A, and
        /// clears PreviousDestinationValue. Setting null with ReferenceReplaced on a live node
        /// instead stores PreviousValue(this, A).
        /// </summary>
        void SetDestination(IWebDestination value, SetReason reason)
        {
            if (_destination != value)
            {
                this.EnterWriteLock();
                try
                {
                    // Only a user-level change is validated. Other reasons, such as
                    // ReferenceReplaced, assign the value without the IsValidDestination check.
                    if (reason == SetReason.PropertyChanged)
                    {
                        this.ValidateDestinationChange(ref value);
                    }
                    IWebDestination currentValue = _destination;
                    // Runs before the field is overwritten, while the getter still returns the old
                    // destination.
                    Operations.CreateChangeField(this, _destinationGetter, _destinationSetter, DestinationPropertyDescriptor.PropertyCSharpType);
                    _destination = value;
                    if (_destination != null)
                    {
                        _destination.AsAbstractObject.AddReferer(this);
                    }
                    if (currentValue != null)
                    {
                        currentValue.AsAbstractObject.RemoveReferer(this);
                    }
                    if (value == null)
                    {
                        // A previous value is kept only when the target disappears through
                        // reference replacement on a non-zombie node. An explicit null keeps
                        // whatever previous value already existed.
                        if (reason == SetReason.ReferenceReplaced && !IsZombie)
                        {
                            IReferedByName tempPreviousValue = currentValue;
                            PreviousDestinationValue = new PreviousValue(this, tempPreviousValue);
                        }
                    }
                    else
                    {
                        // A non-null destination makes the remembered name obsolete. Clearing it
                        // also unregisters the named reference through
                        // SetPreviousDestinationValue.
                        PreviousDestinationValue = null;
                    }
                    this.OnPropertyUpdate(DestinationPropertyMetadata);
                }
                finally
                {
                    this.ExitWriteLock();
                }
            }
        }

        /// <summary>
        /// The old value is unregistered before the field changes and the new one registered after,
        /// so the ESpace registry always matches the field. Assigning the same instance does
        /// nothing.
        /// </summary>
        void SetPreviousDestinationValue(PreviousValue value, SetReason reason)
        {
            if (_previousDestinationValue != value)
            {
                this.EnterWriteLock();
                try
                {
                    if (_previousDestinationValue != null) { this.OwnerESpace.UnregisterNamedReference(this, _previousDestinationValue); }
                    Operations.CreateChangeField(this, _previousDestinationValueGetter, _previousDestinationValueSetter, PreviousDestinationValuePropertyDescriptor.PropertyCSharpType);
                    _previousDestinationValue = value;
                    if (_previousDestinationValue != null) { this.OwnerESpace.RegisterNamedReference(this, _previousDestinationValue); }
                    this.OnPropertyUpdate(PreviousDestinationValuePropertyMetadata);
                }
                finally
                {
                    this.ExitWriteLock();
                }
            }
        }

        void SetTransition(Enumerations.TransitionTypeWithInheritance value, SetReason reason)
        {
            if (_transition != value)
            {
                this.EnterWriteLock();
                try
                {
                    Operations.CreateChangeField(this, _transitionGetter, _transitionSetter, TransitionPropertyDescriptor.PropertyCSharpType);
                    _transition = value;
                    this.OnPropertyUpdate(TransitionPropertyMetadata);
                }
                finally
                {
                    this.ExitWriteLock();
                }
            }
        }
        /// <summary>
        /// A null destination always passes. A non-null one rejected by IsValidDestination throws
        /// InvalidOperationException, naming this node's kind and the target's display name.
        /// </summary>
        void ValidateDestinationChange(ref IWebDestination newValue)
        {
            if (newValue != null && !IsValidDestination(newValue))
            {
                throw new InvalidOperationException(
                    "The destination property of {0} objects can't be set to {1}".F(AbstractObjectKind.DisplayName, newValue.AsAbstractObject.DisplayName));
            }
        }
        #endregion
        #region Properties

        public IWebDestination Destination
        {
            get { return _destination; }
            set { this.SetDestination(value, SetReason.PropertyChanged); }
        }
        public PreviousValue PreviousDestinationValue
        {
            get { return _previousDestinationValue; }
            private set { this.SetPreviousDestinationValue(value, SetReason.PropertyChanged); }
        }
        public BridaNia.Model.Implementation.Enumerations.TransitionTypeWithInheritance Transition
        {
            get { return _transition; }
            set { this.SetTransition(value, SetReason.PropertyChanged); }
        }

        /// <summary>
        /// The name comes from the current destination, as that object renders it for this referer.
        /// Failing that, it comes from the remembered previous name, and only then from the base
        /// name.
        /// </summary>
        public sealed override string Name
        {
            get
            {
                if (Destination != null)
                {
                    return Destination.AsAbstractObject.GetNameUsedInReference(this);
                }
                if (PreviousDestinationValue != null)
                {
                    return PreviousDestinationValue.PreviousNameUsedInReference;
                }
                return base.Name;
            }
        }
        #endregion
        #region PropertyDescriptor related code
        #region Properties that affect display name
        /// <summary>
        /// Only Destination is listed because Name is derived from it.
        /// </summary>
        public sealed override IEnumerable<PropertyDescriptor> PropertiesThatAffectDisplayName
        {
            get
            {
                yield return DestinationPropertyDescriptor;
            }
        }
        #endregion
        #region Property enumeration
        /// <summary>
        /// Built once and cached, so base.Properties is read only on the first call.
        /// </summary>
        public override IEnumerable<PropertyDescriptor> Properties
        {
            get
            {
                if (this.properties == null)
                {
                    this.properties = base.Properties.Concat(
                        new PropertyDescriptor[]
                        {
                            DestinationPropertyDescriptor,
                            PreviousDestinationValuePropertyDescriptor,
                            TransitionPropertyDescriptor
                        }
                        ).ToArray();
                }
                return this.properties;
            }
        }
        #endregion
        #region Property lookup
        /// <summary>
        /// Matches this node's three own descriptors by name before asking the base class.
        /// </summary>
        public override PropertyDescriptor GetPropertyByName(string name)
        {
            if (name == DestinationPropertyDescriptor.Name)
            {
                return DestinationPropertyDescriptor;
            }
            if (name == PreviousDestinationValuePropertyDescriptor.Name)
            {
                return PreviousDestinationValuePropertyDescriptor;
            }
            if (name == TransitionPropertyDescriptor.Name)
            {
                return TransitionPropertyDescriptor;
            }
            return base.GetPropertyByName(name);
        }
        #endregion
        #region Verification of properties
        protected override void ValidateProperties(Action<Verify.VerifyMessage> addMessage)
        {
            base.ValidateProperties(addMessage);
            // The base checks run first, so their messages come before the mandatory-Destination
            // message.
            DestinationPropertyDescriptor.ValidateMandatory(this, addMessage);
        }
        #endregion
        #endregion
        #region IObjectWithChildCollection
        /// <summary>
        /// Reports which child collections could hold objects of Type, including objects nested
        /// deeper. Unlisted types yield nothing here and go to
        /// CheckIfTypeIsInTypesForESpaceElementSelector.
        /// </summary>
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
                yield return Nodes.AbstractTerminalNode.MetadataCollectionMetadata;
                yield return ArgumentsCollectionMetadata;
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

        /// <summary>
        /// Same mapping as the non-direct version, except that IIntermediateObject does not include
        /// the Links collection.
        /// </summary>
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
                yield return Nodes.AbstractTerminalNode.MetadataCollectionMetadata;
                yield return ArgumentsCollectionMetadata;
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
        #region Child collection
        /// <summary>
        /// The private setter records an undo field change but raises no property notification.
        /// Collection notifications come from the IParent members.
        /// </summary>
        public ISSCollection<Argument> Arguments
        {
            get { return _arguments; }
            private set
            {
                if (_arguments != value)
                {
                    Operations.CreateChangeField(this, _argumentsGetter, _argumentsSetter);
                    _arguments = value;
                }
            }
        }
        /// <summary>
        /// Lists the four child collections in a fixed order: text resources, arguments, metadata
        /// and links.
        /// </summary>
        public sealed override IEnumerable<CollectionMetadata> ChildCollections
        {
            get
            {
                yield return TextResourcesCollectionMetadata;
                yield return ArgumentsCollectionMetadata;
                yield return Nodes.AbstractTerminalNode.MetadataCollectionMetadata;
                yield return LinksCollectionMetadata;
            }
        }
        public override bool AcceptsKindInCollection(BridaNia.Model.Implementation.CollectionIndex collectionIndex, AbstractObjectKind childKind)
        {
            // Arguments accepts only the exact Argument kind, compared with ReferenceEquals, and
            // only when that kind reports it is allowed in this node.
            return
                (collectionIndex == CollectionIndex.Arguments)
                    ? ReferenceEquals(childKind, AbstractObjectKind<Argument.Kind>.Instance) && childKind.IsAllowedIn(this)
                    : base.AcceptsKindInCollection(collectionIndex, childKind);
        }
        protected override ISSCollection TryGetChildCollection(BridaNia.Model.Implementation.CollectionIndex collectionIndex, bool skipUnloadedObjects)
        {
            return
                (collectionIndex == CollectionIndex.Arguments)
                    ? _arguments
                    : base.TryGetChildCollection(collectionIndex, skipUnloadedObjects);
        }
        /// <summary>
        /// During load, the existing Arguments collection is expected to be read-only, or to be
        /// allowed to hold system objects when the feature flag is on. An empty collection is
        /// replaced by one with the given capacity. Otherwise its items, all from the system
        /// structure, are copied into a new collection. Example: 2 system arguments and capacity 3
        /// give a collection of capacity 5 that starts with those 2.
        /// </summary>
        internal override void InitializeCollectionDuringLoad(BridaNia.Model.Implementation.CollectionIndex collectionIndex, int capacity)
        {
            if (collectionIndex == CollectionIndex.Arguments)
            {
                if (!FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly)
                {
                    DebugExtensions.MustBeTrue(this._arguments.IsReadOnly);
                }
                else
                {
                    DebugExtensions.MustBeTrue(this._arguments.IsReadOnly || collectionIndex.MayContainSystemObjects());
                }
                // IsEmpty covers the shared empty collection the field starts with.
                if (this._arguments.IsEmpty())
                {
                    this._arguments = Collections.CreateSSCollection<Argument>(this, ArgumentsCollectionMetadata, capacity);
                }
                else
                {
                    DebugExtensions.MustBeTrue(this._arguments.AsEnumerable().All(x => x.FromSystemStructure));
                    var itemsToMerge = this._arguments;
                    var count = itemsToMerge.Count;
                    this._arguments = Collections.CreateSSCollection<Argument>(this, ArgumentsCollectionMetadata, capacity + count);
                    this._arguments.AddAll(itemsToMerge);
                }
            }
            else
            {
                base.InitializeCollectionDuringLoad(collectionIndex, capacity);
            }
        }
        public override bool ChildCollectionIsEmpty(BridaNia.Model.Implementation.CollectionIndex collectionIndex)
        {
            return (collectionIndex == CollectionIndex.Arguments)
                    ? this.Arguments.IsEmpty()
                    : base.ChildCollectionIsEmpty(collectionIndex);
        }
        #endregion
        #region Adding and Removing children to collections
        void IParent<Argument>.AddChild(Argument child, bool isLazyLoading)
        {
            // Collections.Initialize runs inside the change so the first child replaces the empty
            // collection. Assigning through Arguments records the swap for undo, and
            // AndCheckResult checks that Add succeeded.
            OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () =>
            {
                this.Arguments = Collections.Initialize(Arguments, this, ArgumentsCollectionMetadata);
                DebugExtensions.AndCheckResult(Arguments.Add(child));
            });
            // The notifications run after the scope-cache change has finished.
            this.OnAfterChildAdded(child);
            this.OnCollectionUpdate(ArgumentsCollectionMetadata, UpdateReason.ChildCreated, (Metadata)null, (AbstractObject)null, ignoreChangeTracking: false);
        }
        void IParent<Argument>.RemoveChild(Argument child)
        {
            var indexInCollection = -1;
            OwnerESpace.DoModelChangeAffectingScopeCaches(false, () =>
            {
                DebugExtensions.AndCheckResult(Arguments.Remove(child));
            });
            // On removal, the collection update is raised before OnAfterChildRemoved, the reverse
            // of the order used in AddChild.
            this.OnCollectionUpdate(ArgumentsCollectionMetadata, UpdateReason.ChildDeleted, null, null, false);
            this.OnAfterChildRemoved(child, indexInCollection);
        }
        void IParent<Argument>.OnChildUpdate(Argument child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking)
        {
            this.OnCollectionUpdate(ArgumentsCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
            this.OnAfterChildUpdated(child);
        }
        CollectionMetadata IParent<Argument>.GetChildCollectionMetadata(Argument child)
        {
            return ArgumentsCollectionMetadata;
        }
        ISSCollection<Argument> IParent<Argument>.GetChildCollection(Argument child)
        {
            return Arguments;
        }
        public override CollectionMetadata GetChildCollectionMetadataForKind(AbstractObjectKind kind)
        {
            return (kind == AbstractObjectKind<Argument.Kind>.Instance) ? ArgumentsCollectionMetadata : base.GetChildCollectionMetadataForKind(kind);
        }

        /// <summary>
        /// The value Transition is measured against as its default.
        /// </summary>
        public Enumerations.TransitionTypeWithInheritance TransitionDefaultValue => Enumerations.TransitionTypeWithInheritance.DefaultableProperty;
        #endregion
    }
    #pragma warning restore 1591
    #endregion
    }
}
