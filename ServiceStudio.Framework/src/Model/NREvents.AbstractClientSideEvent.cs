/*
 * Defines the abstract base for client-side UI lifecycle events that point at a client-side
 * destination and own two child collections, Arguments and Metadata. Destination is written
 * through SetDestination, which takes the write lock, records an undo step, keeps referer links on
 * the old and new targets, and keeps PreviousDestinationValue in step so that a lost reference can
 * still be reported by name. Children enter and leave through the IParent AddChild and RemoveChild
 * methods, which replace placeholder collections when needed and then raise collection
 * notifications. The rest wires the object into the property, merge, undo serialization and XML
 * save and load code, and the IUILifeCycleEvent members adapt it to the public model interface.
 */
using System;
using System.Linq;
using BridaNia.MetaModel;
using BridaNia.Model.Enumerations;
using BridaNia.Model.UI.Mobile.Events;
using ServiceStudio.Merge;

namespace ServiceStudio.Model {

    public static partial class NREvents {
        #region AbstractClientSideEvent

        public abstract partial class AbstractClientSideEvent : AbstractObject, Interfaces.IObjectWithDestinationProperty, IUILifeCycleEvent, Interfaces.IParent<Argument>, Interfaces.IParent<AbstractMetadata>, Interfaces.IIntermediateObject  {

            /// <summary>
            /// The public interface works with IObjectSignature, so the setter narrows the value
            /// with TryCast to IClientSideDestination, passing "Destination" as the property name,
            /// and then goes through the normal Destination setter with its undo and referer
            /// bookkeeping.
            /// </summary>
            BridaNia.Model.IObjectSignature IUILifeCycleEvent.Destination {
                get { return Destination; }
                set { Destination = API.V1.ModelExtensions.TryCast<Interfaces.IClientSideDestination>(this, value, "Destination"); }
            }

            System.Collections.Generic.IEnumerable<string> IUILifeCycleEvent.TextResourcesIds {
                get { return GetTextResourcesIds(); }
            }

            /// <summary>
            /// Arguments are exposed through OfType, so the interface sees a filtered view of the
            /// live collection rather than a separate list.
            /// </summary>
            System.Collections.Generic.IEnumerable<BridaNia.Model.IArgument> IUILifeCycleEvent.Arguments {
                get { return Arguments.OfType<BridaNia.Model.IArgument>(); }
            }

            /// <summary>
            /// The wrapper is built on a lambda that reads this.Metadata each time, so it follows
            /// the current collection even after AddChild swaps the empty placeholder for a real
            /// sequence.
            /// </summary>
            BridaNia.Model.ISequence<BridaNia.Model.IMetadata> IUILifeCycleEvent.Metadata {
                get { return new API.SequenceOfModelObjects<BridaNia.Model.IMetadata, AbstractMetadata>(() => this.Metadata, c => c); }
            }

            /// <summary>
            /// A null TextResources container yields an empty sequence, so callers can enumerate
            /// without a null check.
            /// </summary>
            System.Collections.Generic.IEnumerable<BridaNia.Model.ITextResource> IUILifeCycleEvent.TextResources {
                get { return this.TextResources?.Resources ?? System.Linq.Enumerable.Empty<BridaNia.Model.ITextResource>(); }
            }

            /// <summary>
            /// The new metadata object is created with this event as its parent; the second
            /// argument is passed as null.
            /// </summary>
            T IUILifeCycleEvent.CreateMetadata<T>(string name, string managedBy) {
                    return API.ModelFactory.Create<T>(this, null, name, managedBy);                
            }

            /// <summary>
            /// The public Culture enumeration value is converted to a CultureInfo before delegating
            /// to the internal translation method.
            /// </summary>
            void IUILifeCycleEvent.CreateOrUpdateTranslation(BridaNia.Model.Enumerations.Culture culture, string id, string value) {
                CreateOrUpdateTranslation(culture.ToCultureInfo(), id, value);
            }

            void IUILifeCycleEvent.SetTranslationBehavior(string id, BridaNia.Model.Enumerations.TranslationBehavior behavior) {
                CreateOrUpdateTranslationBehavior(id, behavior);
            }

            #region IImportTarget Members

            /// <summary>
            /// Sealed, so derived event types cannot change the kind; this property and
            /// IntermediateObjectKind below both return the same AbstractClientSideEventKind value.
            /// </summary>
            public sealed override AbstractObjectKind AbstractObjectKind {
                get { return this.AbstractClientSideEventKind; }
            }

            IIntermediateObjectKind Interfaces.IIntermediateObject.IntermediateObjectKind {
                get { return this.AbstractClientSideEventKind; }
            }
            #endregion

            #region Member Variables And Properties

            #region Destination

            /// <summary>
            /// Backing field for Destination. When it is set, the target also holds this object as
            /// a referer; SetDestination keeps both sides in step.
            /// </summary>
            Interfaces.IClientSideDestination? _destination;

            /// <summary>
            /// The getter and setter delegates touch the field directly, with no locking, referer
            /// updates or notifications; they are handed to the undo system so it can read the old
            /// value and restore it later.
            /// </summary>
            static readonly Func<AbstractClientSideEvent, Interfaces.IClientSideDestination?> _destinationGetter = obj => obj._destination;

            static readonly Action<AbstractClientSideEvent, Interfaces.IClientSideDestination?> _destinationSetter = (obj, val) => obj._destination = val;

            /// <summary>
            /// The descriptor carries accessors for both Destination and PreviousDestinationValue,
            /// so generic property code can read or reset the live reference and its remembered
            /// name through one object.
            /// </summary>
            static public readonly ServiceStudio.Model.PropertyDescriptors.DestinationPropertyDescriptor<AbstractClientSideEvent, Interfaces.IClientSideDestination> DestinationPropertyDescriptor =
                new PropertyDescriptors.DestinationPropertyDescriptor<AbstractClientSideEvent, Interfaces.IClientSideDestination>(
                    new PropertyDescriptors.PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.Destination, "Destination", "Destination", "ServiceStudio.Framework/Images/ClientAction.ico", null, false, false, false, true, true, true, false, null),
                    o => DestinationPropertyMetadata,
                    a => a.Destination,
                    (a, val) => a.Destination = val,
                    b => b.PreviousDestinationValue,
                    (b, val) => b.PreviousDestinationValue = val
                    );

            /// <summary>
            /// Every public assignment uses SetReason.PropertyChanged, so setting null here never
            /// records a previous value; only the ReferenceReplaced reason does.
            /// </summary>
            public ServiceStudio.Model.Interfaces.IClientSideDestination? Destination {
                get { return _destination; }
                set { SetDestination(value, SetReason.PropertyChanged); }
            }

            /// <summary>
            /// Does nothing when the value is unchanged. Otherwise, under the write lock, it
            /// records the undo step, moves the referer link from the old target to the new one,
            /// updates PreviousDestinationValue and raises the property update last, after all
            /// fields are consistent.
            /// </summary>
            private void SetDestination(ServiceStudio.Model.Interfaces.IClientSideDestination? value, SetReason reason) {
                if (_destination != value) {

                    EnterWriteLock();
                    try {
                        var oldValue = _destination;

                        // Called before the field is written, so the undo entry captures the old
                        // value through the getter delegate.
                        ServiceStudio.Undo.Operations.CreateChangeField(
                            this, _destinationGetter, _destinationSetter,
                            DestinationPropertyDescriptor.PropertyCSharpType);

                        _destination = value;
                        // The new target is registered as referred to before the old one is
                        // released. When old and new are different objects this order does not
                        // change the outcome, but both links are present for a moment.
                        if (_destination != null) {
                            _destination.AsAbstractObject.AddReferer(this);
                        }
                        if (oldValue != null) {
                            oldValue.AsAbstractObject.RemoveReferer(this);
                        }

                        // A non-null destination always clears the remembered previous value,
                        // keeping the rule that the two are never both set. A null destination
                        // stores a PreviousValue holding the old target only when the reason is
                        // ReferenceReplaced and this object is not a zombie; a plain clear by the
                        // user leaves PreviousDestinationValue as it was.
                        if (value == null) {
                            if (reason == SetReason.ReferenceReplaced && !this.IsZombie) {
                                // The old destination is viewed as IReferedByName so that
                                // PreviousValue can keep the name it was referred by, which is
                                // used later in validation messages.
                                Interfaces.IReferedByName? prevReferedByName = oldValue;
                                this.PreviousDestinationValue = new PreviousValue(this, prevReferedByName);
                            }
                        } else {
                            this.PreviousDestinationValue = null;
                        }

                        // Listeners are notified inside the lock but after the referer and
                        // previous value changes, so they observe the final state.
                        OnPropertyUpdate(DestinationPropertyMetadata);
                    }
                    finally {
                        ExitWriteLock();
                    }
                }

            }

            /// <summary>
            /// Always false for this type and any subtype that does not override it.
            /// </summary>
            public override bool IsUserVisible {
                get { return false; }
            }

            /// <summary>
            /// Destination is flagged mandatory and not read-only, and every Affects flag is false.
            /// The final lambda returns the ClientScreenActionFlow kind instance for any object.
            /// </summary>
            static public PropertyMetadata DestinationPropertyMetadata =
                new PropertyMetadata(
                    "Destination",
                    "Destination",
                    false,
                    string.Empty,
                    true, //hardcoded: #IsMandatory
                    false,
                    false, //hardcoded: #IsReadOnly
                    false, //hardcoded: #AffectsServerApi
                    false, //hardcoded: #AffectsServerImplementation
                    false, //hardcoded: #AffectsServerDependency
                    false, //hardcoded: #AffectsClientApi
                    false, //hardcoded: #AffectsClientImplementation
                    false, //hardcoded: #AffectsClientDependency
                    false, //hardcoded: #AffectsClientStyleSheet
                    false, //hardcoded: #AffectsClientStyleSheetDependentObjects
                    false, //hardcoded: #IsDeployable    
                    false, //hardcoded: #IsKeyPart
                    false, //hardcoded: #IsDisplayName
                    obj => NRFlows.AbstractClientScreenActionFlowKind<NRFlows.ClientScreenActionFlow.Kind>.Instance);
                #endregion Destination

            #region Previous Destination Value

            /// <summary>
            /// Backing field for the name-based memory of a destination that was lost. While it is
            /// set, it is registered with OwnerESpace as a named reference.
            /// </summary>
            PreviousValue? _previousDestinationValue;

            static readonly Func<AbstractClientSideEvent, PreviousValue?> _previousDestinationValueGetter = obj => obj._previousDestinationValue;

            static readonly Action<AbstractClientSideEvent, PreviousValue?> _previousDestinationValueSetter = (obj, val) => obj._previousDestinationValue = val;

            /// <summary>
            /// This descriptor is linked to DestinationPropertyDescriptor, so the previous value is
            /// treated as belonging to the Destination property rather than as a standalone
            /// property.
            /// </summary>
            static public readonly PropertyDescriptors.PreviousValuePropertyDescriptor<AbstractClientSideEvent> PreviousDestinationValuePropertyDescriptor =
                new PropertyDescriptors.PreviousValuePropertyDescriptor<AbstractClientSideEvent>(
                    new PropertyDescriptors.PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.PreviousValue, "PreviousDestinationValue", "PreviousDestinationValue", null, null, true, false, false, false, false, false, false, null),
                    o => PreviousDestinationValuePropertyMetadata,
                    a => a.PreviousDestinationValue,
                    DestinationPropertyDescriptor);

            public PreviousValue? PreviousDestinationValue {
                get { return _previousDestinationValue; }
                // The setter is protected; outside the class hierarchy the value only changes as a
                // side effect of SetDestination or through loading.
                protected set { SetPreviousDestinationValue(value, SetReason.PropertyChanged); }
            }

            /// <summary>
            /// Does nothing when the same instance is passed. Otherwise the old value is
            /// unregistered from OwnerESpace before the field changes and the new one is registered
            /// afterward, so the space never holds a registration for a value that is no longer
            /// stored.
            /// </summary>
            private void SetPreviousDestinationValue(PreviousValue? value, SetReason reason) {
                if (_previousDestinationValue != value) {
                    EnterWriteLock();
                    try {
                        if (_previousDestinationValue != null) {
                            OwnerESpace.UnregisterNamedReference(this, _previousDestinationValue);
                        }

                        // As with Destination, the undo entry is recorded before the write so the
                        // old value can be restored later.
                        ServiceStudio.Undo.Operations.CreateChangeField(
                            this, _previousDestinationValueGetter, _previousDestinationValueSetter,
                            PreviousDestinationValuePropertyDescriptor.PropertyCSharpType);

                        _previousDestinationValue = value;
                        if (_previousDestinationValue != null) {
                            OwnerESpace.RegisterNamedReference(this, _previousDestinationValue);
                        }

                        OnPropertyUpdate(PreviousDestinationValuePropertyMetadata);
                    }
                    finally {
                        ExitWriteLock();
                    }
                }
            }
            /// <summary>
            /// Unlike Destination, this metadata marks the value as affecting server implementation
            /// and client API and as a display name, and it has an empty display name of its own.
            /// </summary>
            static public PropertyMetadata PreviousDestinationValuePropertyMetadata =
                new PropertyMetadata(
                    "PreviousDestinationValue",
                    string.Empty, //hardcoded: Display Name
                    false,
                    string.Empty,
                    true, //hardcoded: #IsMandatory
                    false,
                    false, //hardcoded: #IsReadOnly
                    false, //hardcoded: #AffectsServerApi
                    true, //hardcoded: #AffectsServerImplementation
                    false, //hardcoded: #AffectsServerDependency
                    true, //hardcoded: #AffectsClientApi
                    false, //hardcoded: #AffectsClientImplementation
                    false, //hardcoded: #AffectsClientDependency
                    false, //hardcoded: #AffectsClientStyleSheet
                    false, //hardcoded: #AffectsClientStyleSheetDependentObjects
                    false, //hardcoded: #IsDeployable    
                    false, //hardcoded: #IsKeyPart
                    true //hardcoded: #IsDisplayName
                    );
            #endregion Previous Destination Value

            #region Properties

            /// <summary>
            /// Static, so the combined list is built once, on the first read of Properties, and
            /// then reused.
            /// </summary>
            static PropertyDescriptors.PropertyDescriptor[]? properties;

            public override System.Collections.Generic.IEnumerable<PropertyDescriptors.PropertyDescriptor> Properties {
                get {
                    if (properties == null) {
                        // Appends the two Destination descriptors to whatever the base class
                        // reports, giving base properties first and these two at the end.
                        properties = base.Properties.Concat(
                            [
                                DestinationPropertyDescriptor,
                                PreviousDestinationValuePropertyDescriptor
                            ]).ToArray();
                    }
                    return properties;
                }
            }

            /// <summary>
            /// Exact, case-sensitive comparison against the two local descriptor names; any other
            /// name is resolved by the base class, which may return null.
            /// </summary>
            public override PropertyDescriptors.PropertyDescriptor? GetPropertyByName(string name) {
                if (name == DestinationPropertyDescriptor.Name) {
                    return DestinationPropertyDescriptor;
                } else if (name == PreviousDestinationValuePropertyDescriptor.Name) {
                    return PreviousDestinationValuePropertyDescriptor;
                } else {
                    return base.GetPropertyByName(name);
                }
            }

            #endregion Properties

            #region Validate

            protected override void ValidateProperties(Action<ServiceStudio.Verify.VerifyMessage> addMessage) {
                base.ValidateProperties(addMessage);
                // Reports a message only when a previous value is remembered and Destination is
                // visible to the user. Because SetDestination clears the previous value whenever a
                // destination is set, the debug check expects Destination to be null at this
                // point.
                if (PreviousDestinationValue != null && PropertyIsUserVisible(DestinationPropertyDescriptor)) {
                    global::BridaNia.RuntimeCommon.DebugExtensions.MustNotBeSet(Destination);
                    // The message names the property by its display name for this object and
                    // includes the name under which the lost destination was referenced.
                    addMessage(new ServiceStudio.Verify.VerifyMessage(this, DestinationPropertyDescriptor, ServiceStudio.Verify.VerifyMessageId.InvalidOptionalPropertyValue_PropertyIn_WithPrevious, DestinationPropertyDescriptor.GetDisplayName(this), PreviousDestinationValue.PreviousNameUsedInReference));
                    }
            }
            #endregion Validate

            #region Contained Children

            #region Arguments Collection

            /// <summary>
            /// Starts as a shared empty placeholder; AddChild or InitializeCollectionDuringLoad
            /// replaces it with a real collection owned by this object.
            /// </summary>
            ISSCollection<Argument> _arguments = Collections.EmptyCollection<Argument>();

            static readonly Func<AbstractClientSideEvent, ISSCollection<Argument>> _argumentsGetter = obj => obj._arguments;

            static readonly Action<AbstractClientSideEvent, ISSCollection<Argument>> _argumentsSetter = (obj, val) => obj._arguments = val;

            /// <summary>
            /// Metadata for the Arguments collection: it accepts all kinds by name and holds
            /// Argument.Kind objects. The remaining boolean flags are passed positionally and their
            /// meaning is defined by CollectionMetadata.
            /// </summary>
            static public readonly CollectionMetadata ArgumentsCollectionMetadata =
                new CollectionMetadata(
                    BridaNia.Model.Implementation.CollectionIndex.Arguments,
                    "Arguments", //hardcoded: PluralName
                    false,
                    false,
                    false,
                    false,
                    false,
                    false,
                    false,
                    null,
                    "All", //hardcoded: allowedKinds
                    false,
                    typeof(Argument.Kind), //hardcoded: CollectionObjectKindType
                    false,
                    false,
                    false,
                    false,
                    false,
                    false,
                    false,
                    true,
                    false,
                    false
                );

            /// <summary>
            /// The private setter records an undo step only when the collection reference changes;
            /// adding or removing items does not pass through here.
            /// </summary>
            public ISSCollection<Argument> Arguments {
                get { return _arguments; }
                private set {
                    var oldValue = _arguments;
                    if (oldValue != value) {
                        ServiceStudio.Undo.Operations.CreateChangeField(this,
                                                                         _argumentsGetter,
                                                                         _argumentsSetter);
                        _arguments = value;
                    }
                }
            }

            #endregion

            #region Metadata Collection

            /// <summary>
            /// Like _arguments, this starts as a shared empty placeholder until a child is added or
            /// the collection is loaded.
            /// </summary>
            ISSSequence<AbstractMetadata> _metadata = Collections.EmptySequence<AbstractMetadata>();

            static readonly Func<AbstractClientSideEvent, ISSSequence<AbstractMetadata>> _metadataGetter = obj => obj._metadata;

            static readonly Action<AbstractClientSideEvent, ISSSequence<AbstractMetadata>> _metadataSetter = (obj, val) => obj._metadata = val;

            /// <summary>
            /// Metadata for the ordered Metadata sequence; the plural name is null and the item
            /// kind type is AbstractMetadataKind.
            /// </summary>
            static public readonly CollectionMetadata MetadataCollectionMetadata =
                new CollectionMetadata(
                    BridaNia.Model.Implementation.CollectionIndex.Metadata,
                    null, //hardcoded: PluralName
                    false,
                    false,
                    true,
                    false,
                    false,
                    false,
                    false,
                    null,
                    "All", //hardcoded: allowedKinds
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

            /// <summary>
            /// As with Arguments, only the replacement of the whole sequence is recorded for undo
            /// here.
            /// </summary>
            public ISSSequence<AbstractMetadata> Metadata {
                get { return _metadata; }
                private set {
                    var oldValue = _metadata;
                    if (oldValue != value) {
                        ServiceStudio.Undo.Operations.CreateChangeField(this,
                                                                         _metadataGetter,
                                                                         _metadataSetter);
                        _metadata = value;
                    }
                }
            }

            #endregion

            #region AbstractClientSideEvent Children

            /// <summary>
            /// During a merge, the object's Match supplies the foreign counterpart, and the cast
            /// assumes it is of the same type. Only the Metadata sequence is reordered here;
            /// Arguments are not merged in this method.
            /// </summary>
            internal override void MergeSequencesOrder() {
                base.MergeSequencesOrder();
                Model.NREvents.AbstractClientSideEvent foreignObject = (Model.NREvents.AbstractClientSideEvent)Match.ForeignObject;

                if (!Match.SkipProperty(BridaNia.Model.Implementation.CollectionIndex.Metadata)) {
                    // Merge Metadata
                    if (Metadata != null && Metadata.MergeOrderWith(foreignObject.Metadata)) {
                        // ChildMoved is raised only when MergeOrderWith reports a change, so an
                        // unchanged order produces no notification.
                        OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildMoved);
                    }
                }

            }

            /// <summary>
            /// Arguments accept only the exact Argument kind, while Metadata accepts any kind
            /// derived from AbstractMetadataKind. In both cases the kind must also allow being
            /// placed in this object.
            /// </summary>
            public override bool AcceptsKindInCollection(BridaNia.Model.Implementation.CollectionIndex collectionIndex, AbstractObjectKind childKind) {
                switch (collectionIndex) {
                    case BridaNia.Model.Implementation.CollectionIndex.Arguments:
                        return childKind == Argument.Kind.Instance &&
                                    childKind.IsAllowedIn(this);
                    case BridaNia.Model.Implementation.CollectionIndex.Metadata:
                        return childKind is AbstractMetadataKind && childKind.IsAllowedIn(this);
                    default:
                        return base.AcceptsKindInCollection(collectionIndex, childKind);
                }
            }

            /// <summary>
            /// Both local collections are returned directly, even when they are still empty
            /// placeholders; skipUnloadedObjects is used only by the base class for other indexes.
            /// </summary>
            protected override ISSCollection? TryGetChildCollection(BridaNia.Model.Implementation.CollectionIndex collectionIndex, bool skipUnloadedObjects) {
                switch (collectionIndex) {
                    case BridaNia.Model.Implementation.CollectionIndex.Arguments:
                        return _arguments;
                    case BridaNia.Model.Implementation.CollectionIndex.Metadata:
                        return _metadata;
                    default:
                        return base.TryGetChildCollection(collectionIndex, skipUnloadedObjects);
                }
            }

            /// <summary>
            /// Prepares a collection before children are read from a file, sizing it to the
            /// expected count.
            /// </summary>
            internal override void InitializeCollectionDuringLoad(BridaNia.Model.Implementation.CollectionIndex collectionIndex, int capacity) {
                switch (collectionIndex) {
                    case BridaNia.Model.Implementation.CollectionIndex.Arguments:
                        // The debug checks expect the placeholder to be read-only. When the
                        // feature flag is on, a collection index that may contain system objects
                        // is also accepted.
                        if(!Common.FeatureManagement.FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly){
                            global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(_arguments.IsReadOnly);
                        } else {
                            global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(_arguments.IsReadOnly || collectionIndex.MayContainSystemObjects());
                        }

                        // An empty placeholder is simply replaced. Otherwise the existing items,
                        // which must all come from the system structure, are carried over: for
                        // example with capacity 3 and 2 existing system arguments, a new
                        // collection of capacity 5 is created and those 2 are added first, ahead
                        // of the loaded children.
                        if (_arguments.IsEmpty()) {
                            _arguments = Collections.CreateSSCollection<Argument>(this, ArgumentsCollectionMetadata, capacity);
                        } else {
                            global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(_arguments.All(x => x.FromSystemStructure));
                            var tmp = _arguments;
                            _arguments = Collections.CreateSSCollection<Argument>(this, ArgumentsCollectionMetadata, capacity+tmp.Count);
                            _arguments.AddAll(tmp);
                        }
                        break;
                    case BridaNia.Model.Implementation.CollectionIndex.Metadata:
                        if(!Common.FeatureManagement.FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly){
                            global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(_metadata.IsReadOnly);
                        } else {
                            global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(_metadata.IsReadOnly || collectionIndex.MayContainSystemObjects());
                        }

                        // Same handling as Arguments, but it builds an ordered sequence, so
                        // carried-over system metadata keeps its place ahead of the loaded items.
                        if (_metadata.IsEmpty()) {
                            _metadata = Collections.CreateSSSequence<AbstractMetadata>(this, MetadataCollectionMetadata, capacity);
                        } else {
                            global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(_metadata.All(x => x.FromSystemStructure));
                            var tmp = _metadata;
                            _metadata = Collections.CreateSSSequence<AbstractMetadata>(this, MetadataCollectionMetadata, capacity+tmp.Count);
                            _metadata.AddAll(tmp);
                        }
                        break;
                    default:
                        base.InitializeCollectionDuringLoad(collectionIndex, capacity);
                        break;
                }
            }

            /// <summary>
            /// Reads through the public properties, so a placeholder counts as empty.
            /// </summary>
            public override bool ChildCollectionIsEmpty(BridaNia.Model.Implementation.CollectionIndex collectionIndex) {
                switch (collectionIndex) {
                    case BridaNia.Model.Implementation.CollectionIndex.Arguments:
                        return Arguments.IsEmpty();
                    case BridaNia.Model.Implementation.CollectionIndex.Metadata:
                        return Metadata.IsEmpty();
                    default:
                        return base.ChildCollectionIsEmpty(collectionIndex);
                }
            }

            #endregion AbstractClientSideEvent Children

            #endregion

            #region ClientSideDestination Parent Implementation

            /// <summary>
            /// The collection is initialized and the child added inside
            /// DoModelChangeAffectingScopeCaches. The collection is assigned back through the
            /// private setter, so if Initialize returns a different collection the replacement is
            /// recorded for undo. OnAfterChildAdded then runs before the ChildCreated notification.
            /// </summary>
            void Interfaces.IParent<Argument>.AddChild(Argument child, bool isLazyLoading) {
                OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading,
                () => {
                    this.Arguments = Collections.Initialize(this.Arguments, this, ArgumentsCollectionMetadata);
                    // AndCheckResult checks that Add reported success, so adding a child that is
                    // already present trips the debug check.
                    global::BridaNia.RuntimeCommon.DebugExtensions.AndCheckResult(this.Arguments.Add(child));
                }
                );
                OnAfterChildAdded(child);
                OnCollectionUpdate(ArgumentsCollectionMetadata, UpdateReason.ChildCreated);
            }

            void Interfaces.IParent<Argument>.RemoveChild(Argument child) {
                // No position is looked up for arguments; -1 is passed to OnAfterChildRemoved,
                // unlike the metadata removal below.
                int indexInParent = -1;
                OwnerESpace.DoModelChangeAffectingScopeCaches(false,
                () => {
                    global::BridaNia.RuntimeCommon.DebugExtensions.AndCheckResult(this.Arguments.Remove(child));
                }
                );
                // On removal the collection notification comes before OnAfterChildRemoved, the
                // reverse of the order used when adding.
                OnCollectionUpdate(ArgumentsCollectionMetadata, UpdateReason.ChildDeleted);
                OnAfterChildRemoved(child, indexInParent);
            }

            /// <summary>
            /// A change inside an argument is reported upward as a ChildUpdated change of the
            /// Arguments collection, carrying the original change metadata, its owner and the
            /// change-tracking flag.
            /// </summary>
            void Interfaces.IParent<Argument>.OnChildUpdate(Argument child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking) {
                OnCollectionUpdate(ArgumentsCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
                OnAfterChildUpdated(child);
            }

            /// <summary>
            /// Every argument lives in the same collection, so the child parameter is not
            /// consulted.
            /// </summary>
            CollectionMetadata Interfaces.IParent<Argument>.GetChildCollectionMetadata(Argument child) {
                return ArgumentsCollectionMetadata;
            }

            ISSCollection<Argument> Interfaces.IParent<Argument>.GetChildCollection(Argument child) {
                return Arguments;
            }

            /// <summary>
            /// Same steps as adding an argument, but into the ordered Metadata sequence.
            /// </summary>
            void Interfaces.IParent<AbstractMetadata>.AddChild(AbstractMetadata child, bool isLazyLoading) {
                OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading,
                () => {
                    this.Metadata = Collections.Initialize(this.Metadata, this, MetadataCollectionMetadata);
                    global::BridaNia.RuntimeCommon.DebugExtensions.AndCheckResult(this.Metadata.Add(child));
                }
                );
                OnAfterChildAdded(child);
                OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildCreated);
            }

            void Interfaces.IParent<AbstractMetadata>.RemoveChild(AbstractMetadata child) {
                // The position is found and checked first, then removed by index, and that index
                // is passed to OnAfterChildRemoved so listeners know where the item was.
                int indexInParent = global::BridaNia.RuntimeCommon.DebugExtensions.AndCheckResult(this.Metadata.IndexOf(child));
                OwnerESpace.DoModelChangeAffectingScopeCaches(false,
                () => {
                    this.Metadata.RemoveAt(indexInParent);
                }
                );
                OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildDeleted);
                OnAfterChildRemoved(child, indexInParent);
            }

            /// <summary>
            /// As with arguments, an update inside a metadata child is reported as a ChildUpdated
            /// change of the Metadata collection.
            /// </summary>
            void Interfaces.IParent<AbstractMetadata>.OnChildUpdate(AbstractMetadata child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking) {
                OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
                OnAfterChildUpdated(child);
            }

            CollectionMetadata Interfaces.IParent<AbstractMetadata>.GetChildCollectionMetadata(AbstractMetadata child) {
                return MetadataCollectionMetadata;
            }

            ISSCollection<AbstractMetadata> Interfaces.IParent<AbstractMetadata>.GetChildCollection(AbstractMetadata child) {
                return Metadata;
            }
            #endregion

            #region GetChildCollectionMetadataForKind

            /// <summary>
            /// Returns the Arguments metadata only for the exact Argument kind and the Metadata
            /// metadata for any AbstractMetadataKind; any other kind is delegated to the base
            /// class.
            /// </summary>
            public override CollectionMetadata? GetChildCollectionMetadataForKind(AbstractObjectKind kind) {
                if (kind == Argument.Kind.Instance) {
                    return ArgumentsCollectionMetadata;
                } else if (kind is AbstractMetadataKind) {
                    return MetadataCollectionMetadata;
                }
                return base.GetChildCollectionMetadataForKind(kind);
            }

            #endregion
            #endregion Member Variables And Properties

            #region Constructors

            /// <summary>
            /// Each constructor sets both collections to empty placeholders so the getters never
            /// return null, whichever construction path is used.
            /// </summary>
            protected AbstractClientSideEvent(AbstractObject parent)
                : base(parent) {
                this._arguments = Collections.EmptyCollection<Argument>();
                this._metadata = Collections.EmptySequence<AbstractMetadata>();

                EnterWriteLock();

                try {
                }
                finally {
                    ExitWriteLock();
                }
            }

            protected AbstractClientSideEvent(BridaNia.ObjectKeys.ObjectKey key)
                : base(key) {
                this._arguments = Collections.EmptyCollection<Argument>();
                this._metadata = Collections.EmptySequence<AbstractMetadata>();
            }

            protected internal AbstractClientSideEvent(AbstractObject parent, BridaNia.ObjectKeys.ObjectKey key)
                : base(parent, key) {
                this._arguments = Collections.EmptyCollection<Argument>();
                this._metadata = Collections.EmptySequence<AbstractMetadata>();

                EnterWriteLock();

                try {
                }
                finally {
                    ExitWriteLock();
                }
            }

            #endregion Constructors

            #region Serialization

            /// <summary>
            /// Rebuilds the object for undo from the reader in a fixed order: destination, previous
            /// value, arguments, metadata. The fields are filled directly, so no referer links or
            /// notifications are produced here.
            /// </summary>
            protected AbstractClientSideEvent(ServiceStudio.Undo.IUndoDeserializer reader)
                : base(reader) {
                this._arguments = Collections.EmptyCollection<Argument>();
                this._metadata = Collections.EmptySequence<AbstractMetadata>();

                reader.Read(out _destination);
                reader.Read(out _previousDestinationValue);
                {
                    reader.Read(out _arguments);
                    // A null collection read from the stream is replaced by an empty placeholder,
                    // keeping the rule that the collection fields are never null.
                    if (_arguments == null) {
                        _arguments = Collections.EmptyCollection<Argument>();
                    }
                }
                {
                    reader.Read(out _metadata);
                    if (_metadata == null) {
                        _metadata = Collections.EmptySequence<AbstractMetadata>();
                    }
                }
            }

            /// <summary>
            /// Each of the four fields is written only if the writer accepts its metadata, after
            /// the base class has written its own data.
            /// </summary>
            public override void Serialize(ServiceStudio.Serialization.IBinarySerializer writer) {
                base.Serialize(writer);

                if (writer.ShouldSerialize(DestinationPropertyMetadata)) {
                    writer.Write(_destination);
                }
                if (writer.ShouldSerialize(PreviousDestinationValuePropertyMetadata)) {
                    writer.Write(_previousDestinationValue);
                }
                if (writer.ShouldSerialize(ArgumentsCollectionMetadata)) {
                    writer.Write(Arguments);
                }
                if (writer.ShouldSerialize(MetadataCollectionMetadata)) {
                    writer.Write(Metadata);
                }
            }

            #endregion Serialization

            #region Binary Save/Load

            /// <summary>
            /// Loaded values go straight into the fields, bypassing SetDestination and
            /// SetPreviousDestinationValue, so no undo step, referer update or named-reference
            /// registration happens in this method.
            /// </summary>
            public override void LoadPropertyAttributes(ServiceStudio.Serialization.IObjectAttributeReader loader) {
                base.LoadPropertyAttributes(loader);

                _destination = loader.LoadReference<Interfaces.IClientSideDestination>(this, DestinationPropertyMetadata);
                _previousDestinationValue = loader.GetPreviousValue(PreviousDestinationValuePropertyMetadata);
            }

            public override void SavePropertyAttributes(ServiceStudio.Serialization.IXmlSerializer saver) {
                base.SavePropertyAttributes(saver);

                if (saver.ShouldSave(this, DestinationPropertyMetadata)) {
                    // The reference is saved together with the previous value metadata; a null
                    // destination is passed as null rather than being dereferenced.
                    saver.SaveReference(this, DestinationPropertyMetadata, PreviousDestinationValuePropertyMetadata,
                        _destination == null ? null : _destination.AsAbstractObject);
                }
                if (saver.ShouldSave(this, PreviousDestinationValuePropertyMetadata)) {
                    // The previous value is written as an attribute only when there is no live
                    // destination, matching the rule that the two are not both set.
                    if (_previousDestinationValue != null && _destination == null) {
                        saver.AddAttribute(PreviousDestinationValuePropertyMetadata, _previousDestinationValue);
                    }
                }
            }

            /// <summary>
            /// Arguments are loaded before Metadata, each only if the loader accepts that
            /// collection.
            /// </summary>
            protected override void InnerLoadChildren(ServiceStudio.Serialization.IXmlDeserializer loader) {
                base.InnerLoadChildren(loader);

                if (loader.ShouldLoad(ArgumentsCollectionMetadata)) {
                    loader.LoadChildren(this, BridaNia.Model.Implementation.CollectionIndex.Arguments);
                }

                if (loader.ShouldLoad(MetadataCollectionMetadata)) {
                    loader.LoadChildren(this, BridaNia.Model.Implementation.CollectionIndex.Metadata);
                }
            }

            public override void SaveChildren(ServiceStudio.Serialization.IXmlSerializer saver) {
                base.SaveChildren(saver);

                if (saver.ShouldSave(this, ArgumentsCollectionMetadata)) {
                    // Arguments are written sorted by key, so the saved order does not depend on
                    // the order in which they were added.
                    saver.SaveChildren(this, ArgumentsCollectionMetadata, Arguments.OrderBy(o => o.Key), Arguments.Count);
                }

                if (saver.ShouldSave(this, MetadataCollectionMetadata)) {
                    // Metadata is saved in its sequence order, because the order of that
                    // collection is meaningful and is merged by MergeSequencesOrder.
                    saver.SaveChildren(this, MetadataCollectionMetadata, Metadata, Metadata.Count);
                }
            }

            #endregion Binary Save/Load
        }


        #endregion AbstractClientSideEvent

        
    }
}
