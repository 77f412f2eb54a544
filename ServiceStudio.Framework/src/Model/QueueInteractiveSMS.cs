/*
 * Defines the interactive SMS queue node: its name, the MSISDN expression, the InteractiveSMS
 * reference with its previous-value fallback, the custom-name settings, and its argument and
 * metadata child collections. The property setters share one sequence: return when the value is
 * unchanged, take the write lock, record the field change through Operations.CreateChangeField,
 * assign, raise OnPropertyUpdate, and release the lock in finally. The InteractiveSMS setter also
 * keeps the target's referer list in step with the field. The previous-value setter does the same
 * for the owning eSpace's named-reference registry. The remaining members expose descriptors,
 * child collections and visitor entry points.
 */
namespace ServiceStudio.Model
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using ServiceStudio.Common;
    using ServiceStudio.Serialization;
    using ServiceStudio.Verify;
    using ServiceStudio.Model.Interfaces;
    using ServiceStudio.Expressions;
    using ServiceStudio.Merge;
    using ServiceStudio.Undo;
    using ServiceStudio.Commands;
    using ServiceStudio.PluginAPI.Commands;
    using ServiceStudio.Model.PropertyDescriptors;
    using ServiceStudio.CopyPaste;
    using ServiceStudio.DragDrop;
    using ServiceStudio.Import;
    using BridaNia.Model.Implementation;
    using BridaNia.RuntimeCommon;

    public static partial class Nodes
    {
        public sealed partial class QueueInteractiveSMS : AbstractNode, IBreakpointable, IObjectWithWritableName, IObjectWithCalculatedName, IObjectWithPropertiesReferedByName, IReferer
        {
            /// <summary>
            /// Per-instance cache for Properties, filled on the first read and not rebuilt
            /// afterwards.
            /// </summary>
            private IEnumerable<PropertyDescriptor> properties;
            #region Properties

            #region Name

            public sealed override string Name
            {
                // A null _name means the name has not been computed yet.
                // TryCalculateNameWhileLoading is tried first, and RefreshName runs only when it
                // fails. The getter returns whatever _name holds afterwards.
                get
                {
                    // Happens usually during specific load of an element,
                    // when we need the name of one of its sub-objects before being able to calculate this object's name
                    if (this._name is null && !TryCalculateNameWhileLoading())
                    {
                        RefreshName();
                    }

                    return _name;
                }
            }

            public void SetName(string value) { this.SetName(value, SetReason.PropertyChanged); }

            private void SetName(String value, SetReason reason)
            {
                // Normalizing comes first, so input that differs only in empty-string form or
                // embedded newlines can compare equal to the current name and change nothing.
                value = StringUtils.FixEmptyStringAndRemoveNewLines(value);

                // Name-clash resolution applies only to user edits (PropertyChanged). Other
                // reasons keep the given value as it is.
                if (reason == SetReason.PropertyChanged)
                {
                    value = AbstractObject.NameClash(this, value);
                }

                if (_name != value)
                {
                    this.EnterWriteLock();
                    try
                    {
                        // The callback receives the old name (read through Name) and the new
                        // value. It is skipped while the owning eSpace sets
                        // SkipOnBeforeNameChange.
                        if (!this.OwnerESpace.SkipOnBeforeNameChange)
                        {
                            this.CallOnBeforeNameChange(this.Name, value, reason);
                        }

                        // This is called before _name is overwritten, so the getter it receives
                        // still reads the old value. The other setters use the same order.
                        Operations.CreateChangeField(this, _nameGetter, _nameSetter, NamePropertyDescriptor.PropertyCSharpType);

                        _name = value;
                        RefreshNameCacheProperties();

                        this.OnPropertyUpdate(NamePropertyMetadata);
                    }
                    finally
                    {
                        this.ExitWriteLock();
                    }
                }
                else
                {
                    // Even an unchanged name refreshes the name-derived cache properties.
                    RefreshNameCacheProperties();
                }
            }
            #endregion

            #region MSISDN
            private AbstractExpression _msisdn;

            private void SetMSISDN(AbstractExpression value, SetReason reason)
            {
                // The comparison is by reference, so assigning an equal but distinct expression
                // object still records a change.
                if (!ReferenceEquals(_msisdn, value))
                {
                    this.EnterWriteLock();
                    try
                    {
                        Operations.CreateChangeField(this, _msisdnGetter, _msisdnSetter, MSISDNPropertyDescriptor.PropertyCSharpType);

                        _msisdn = value;
                        // The field change is always recorded, but the update event is suppressed
                        // when SkipPropertyUpdate(value) returns true.
                        if (!SkipPropertyUpdate(value))
                            this.OnPropertyUpdate(MSISDNPropertyMetadata);
                    }
                    finally
                    {
                        this.ExitWriteLock();
                    }
                }
            }

            #endregion

            #region InteractiveSMS
            private InteractiveSMS _interactiveSMS;

            public InteractiveSMS InteractiveSMS
            {
                get { return _interactiveSMS; }
                // The public setter uses PropertyChanged, so clearing the reference through it
                // never records a previous value.
                set { SetInteractiveSMS(value, SetReason.PropertyChanged); }
            }

            private void SetInteractiveSMS(InteractiveSMS value, SetReason reason)
            {
                if (!ReferenceEquals(_interactiveSMS, value))
                {
                    this.EnterWriteLock();
                    try
                    {
                        var oldValue = this._interactiveSMS;
                        Operations.CreateChangeField(this, _interactiveSMSGetter, _interactiveSMSSetter, InteractiveSMSPropertyDescriptor.PropertyCSharpType);

                        _interactiveSMS = value;
                        // The new target gets this node as a referer before the old target drops
                        // it. Both steps happen inside the write lock.
                        if (_interactiveSMS != null)
                        {
                            _interactiveSMS.AddReferer(this);
                        }
                        if (oldValue != null)
                        {
                            oldValue.RemoveReferer(this);
                        }
                        // Only clearing for ReferenceReplaced on a live node keeps the old target
                        // by name in PreviousInteractiveSMSValue. Clearing for any other reason
                        // keeps no name, and any non-null value discards a stored previous value.
                        if (value == null)
                        {
                            if ((reason == SetReason.ReferenceReplaced) && (!this.IsZombie))
                            {
                                IReferedByName _localRef = oldValue;
                                this.PreviousInteractiveSMSValue = new PreviousValue(this, _localRef);
                            }
                        }
                        else
                        {
                            PreviousInteractiveSMSValue = null;
                        }
                        this.OnPropertyUpdate(InteractiveSMSPropertyMetadata);
                    }
                    finally
                    {
                        this.ExitWriteLock();
                    }
                }
            }

            #endregion

            #region PreviousInteractiveSMSValue

            public PreviousValue PreviousInteractiveSMSValue
            {
                get { return _previousInteractiveSMSValue; }
                // The setter is private, so only this class changes the value, always with reason
                // PropertyChanged.
                private set { SetPreviousInteractiveSMSValue(value, SetReason.PropertyChanged); }
            }

            private void SetPreviousInteractiveSMSValue(PreviousValue value, SetReason reason)
            {
                if (!ReferenceEquals(_previousInteractiveSMSValue, value))
                {
                    this.EnterWriteLock();
                    try
                    {
                        // The registry follows the field. The old previous value is unregistered
                        // from the owning eSpace before the change is recorded, and a non-null new
                        // value is registered after assignment. Setting null therefore only
                        // unregisters.
                        if (_previousInteractiveSMSValue != null)
                        {
                            this.OwnerESpace.UnregisterNamedReference(this, _previousInteractiveSMSValue);
                        }

                        Operations.CreateChangeField(this, _previousInteractiveSMSValueGetter, _previousInteractiveSMSValueSetter, PreviousInteractiveSMSValuePropertyDescriptor.PropertyCSharpType);

                        _previousInteractiveSMSValue = value;
                        if (_previousInteractiveSMSValue != null)
                        {
                            this.OwnerESpace.RegisterNamedReference(this, _previousInteractiveSMSValue);
                        }
                        this.OnPropertyUpdate(PreviousInteractiveSMSValuePropertyMetadata);
                    }
                    finally
                    {
                        this.ExitWriteLock();
                    }
                }
            }

            #endregion

            #region CustomName

            public string CustomName
            {
                get { return _customName; }
                set { SetCustomName(value, SetReason.PropertyChanged); }
            }

            /// <summary>
            /// Input is normalized like Name before the comparison, but no name-clash check is
            /// applied.
            /// </summary>
            private void SetCustomName(String value, SetReason reason)
            {
                value = StringUtils.FixEmptyStringAndRemoveNewLines(value);

                if (_customName != value)
                {
                    this.EnterWriteLock();
                    try
                    {
                        Operations.CreateChangeField(this, _customNameGetter, _customNameSetter, CustomNamePropertyDescriptor.PropertyCSharpType);

                        _customName = value;
                        this.OnPropertyUpdate(CustomNamePropertyMetadata);
                    }
                    finally
                    {
                        this.ExitWriteLock();
                    }
                }
            }

            #endregion

            #region CustomNameIsSuffix

            public bool CustomNameIsSuffix
            {
                get { return _customNameIsSuffix; }
                set { SetCustomNameIsSuffix(value, SetReason.PropertyChanged); }
            }

            private void SetCustomNameIsSuffix(bool value, SetReason reason)
            {
                if (_customNameIsSuffix != value)
                {
                    this.EnterWriteLock();
                    try
                    {
                        Operations.CreateChangeField(this, _customNameIsSuffixGetter, _customNameIsSuffixSetter, CustomNameIsSuffixPropertyDescriptor.PropertyCSharpType);

                        _customNameIsSuffix = value;
                        this.OnPropertyUpdate(CustomNameIsSuffixPropertyMetadata);
                    }
                    finally
                    {
                        this.ExitWriteLock();
                    }
                }
            }

            #endregion

            #endregion

            #region Kind
            /// <summary>
            /// Returns the single kind instance used for every node of this type.
            /// </summary>
            public sealed override AbstractNodeKind AbstractNodeKind { get { return AbstractNodeKind<Kind>.Instance; } }
            #endregion

            #region Accept
            /// <summary>
            /// Double dispatch: the call binds to the visitor overload for this concrete type.
            /// </summary>
            [System.Diagnostics.DebuggerNonUserCode]
            public sealed override void Accept(Visitor visitor) { visitor.Visit(this); }
            #endregion

            #region CallOnEnterOfVisitor
            [System.Diagnostics.DebuggerNonUserCode]
            protected sealed override VisitorResult CallOnEnterOfVisitor(RecursiveVisitor visitor) { return visitor.OnEnter(this); }
            #endregion

            #region CallOnExitOfVisitor
            [System.Diagnostics.DebuggerNonUserCode]
            protected sealed override void CallOnExitOfVisitor(RecursiveVisitor visitor) { visitor.OnExit(this); }
            #endregion

            #region Properties
            public override IEnumerable<PropertyDescriptor> Properties
            {
                get
                {
                    // Built from the base descriptors followed by this type's six, then
                    // materialized with ToArray so later reads don't re-run the concatenation.
                    if (properties is null)
                    {
                        properties = CollectionsExtensions.Concat(base.Properties, new PropertyDescriptor[] { NamePropertyDescriptor, MSISDNPropertyDescriptor, InteractiveSMSPropertyDescriptor, PreviousInteractiveSMSValuePropertyDescriptor, CustomNamePropertyDescriptor, CustomNameIsSuffixPropertyDescriptor }).ToArray();
                    }
                    return properties;
                }
            }
            #endregion

            #region GetPropertyByName
            /// <summary>
            /// This type's descriptors are checked first, so on a name shared with a base
            /// descriptor this type's descriptor is returned. Unknown names fall through to the
            /// base.
            /// </summary>
            public override PropertyDescriptor GetPropertyByName(string name)
            {
                if (name == NamePropertyDescriptor.Name)
                    return NamePropertyDescriptor;
                if (name == MSISDNPropertyDescriptor.Name)
                    return MSISDNPropertyDescriptor;
                if (name == InteractiveSMSPropertyDescriptor.Name)
                    return InteractiveSMSPropertyDescriptor;
                if (name == PreviousInteractiveSMSValuePropertyDescriptor.Name)
                    return PreviousInteractiveSMSValuePropertyDescriptor;
                if (name == CustomNamePropertyDescriptor.Name)
                    return CustomNamePropertyDescriptor;
                if (name == CustomNameIsSuffixPropertyDescriptor.Name)
                    return CustomNameIsSuffixPropertyDescriptor;
                return base.GetPropertyByName(name);
            }
            #endregion

            #region ValidateProperties
            protected override void ValidateProperties(Action<VerifyMessage> addMessage)
            {
                base.ValidateProperties(addMessage);

                // MSISDN gets its full descriptor validation, while InteractiveSMS is only checked
                // for being set.
                MSISDNPropertyDescriptor.Validate(this, addMessage);
                InteractiveSMSPropertyDescriptor.ValidateMandatory(this, addMessage);
            }
            #endregion

            #region GetCollectionsThatMayHaveChildrenOfType

            /// <summary>
            /// Maps a requested child type to the collections that may hold it. Unlike the Directly
            /// variant, IIntermediateObject also yields LinksCollectionMetadata here. Unlisted
            /// types yield nothing and are only passed to
            /// CheckIfTypeIsInTypesForESpaceElementSelector. As an iterator, the body runs only
            /// when the result is enumerated.
            /// </summary>
            [System.Diagnostics.DebuggerNonUserCode]
            public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type>()
            {
                if (typeof(Type) == typeof(Argument))
                {
                    yield return ArgumentsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IIntermediateObject))
                {
                    yield return ArgumentsCollectionMetadata;
                    yield return MetadataCollectionMetadata;
                    yield return LinksCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IObjectWithMetadata))
                {
                    yield return LinksCollectionMetadata;
                    yield return ArgumentsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IObjectWithPropertiesReferedByName))
                {
                    yield return ArgumentsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IObjectWithTypeConversions))
                {
                    yield return ArgumentsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IReferenceableElement))
                {
                    yield return ArgumentsCollectionMetadata;
                }
                else
                {
                    CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
                }
            }

            /// <summary>
            /// Same mapping as above, except that for IIntermediateObject it yields Arguments and
            /// Metadata without Links.
            /// </summary>
            [System.Diagnostics.DebuggerNonUserCode]
            public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>()
            {
                if (typeof(Type) == typeof(Argument))
                {
                    yield return ArgumentsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IIntermediateObject))
                {
                    yield return ArgumentsCollectionMetadata;
                    yield return MetadataCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IObjectWithMetadata))
                {
                    yield return LinksCollectionMetadata;
                    yield return ArgumentsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IObjectWithPropertiesReferedByName))
                {
                    yield return ArgumentsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IObjectWithTypeConversions))
                {
                    yield return ArgumentsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IReferenceableElement))
                {
                    yield return ArgumentsCollectionMetadata;
                }
                else
                {
                    CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
                }
            }
            #endregion

            #region Child collections

            #region Arguments

            public ISSCollection<Argument> Arguments
            {
                get { return _arguments; }
                // The private setter compares by reference and records the change before replacing
                // the collection.
                private set
                {
                    if (!ReferenceEquals(_arguments, value))
                    {
                        Operations.CreateChangeField(this, _argumentsGetter, _argumentsSetter);
                        _arguments = value;
                    }
                }
            }
            #endregion

            #region Metadata
            /// <summary>
            /// Starts as an empty sequence until InitializeCollectionDuringLoad replaces it.
            /// </summary>
            private ISSSequence<AbstractMetadata> _metadata = Collections.EmptySequence<AbstractMetadata>();

            public ISSSequence<AbstractMetadata> Metadata
            {
                get { return _metadata; }
                private set
                {
                    if (!ReferenceEquals(_metadata, value))
                    {
                        Operations.CreateChangeField(this, _metadataGetter, _metadataSetter);
                        _metadata = value;
                    }
                }
            }
            #endregion

            #region MergeOrder
            internal override void MergeSequencesOrder()
            {
                base.MergeSequencesOrder();
                var match = (Nodes.QueueInteractiveSMS)Match.ForeignObject;

                // Reorders local metadata after the foreign node's order unless the match skips
                // the Metadata collection. A ChildMoved update is raised only when MergeOrderWith
                // reports a change.
                if ((!Match.SkipProperty(CollectionIndex.Metadata)) && (this.Metadata != null) && ((this.Metadata).MergeOrderWith(match.Metadata)))
                {
                    OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildMoved, null, null, false);
                }
            }
            #endregion

            #region ChildCollections
            public sealed override IEnumerable<global::ServiceStudio.Model.CollectionMetadata> ChildCollections
            {
                get
                {
                    // Yields the five child collections in a fixed order on each enumeration. The
                    // MSISDN entry is served by TryGetChildCollection as a one-expression
                    // sequence.
                    yield return TextResourcesCollectionMetadata;
                    yield return ArgumentsCollectionMetadata;
                    yield return MetadataCollectionMetadata;
                    yield return LinksCollectionMetadata;
                    yield return MSISDNCollectionMetadata;
                }
            }
            #endregion

            #region AcceptsKindInCollection
            public override Boolean AcceptsKindInCollection(BridaNia.Model.Implementation.CollectionIndex collectionIndex, AbstractObjectKind childKind)
            {
                // Arguments accept only the exact Argument kind, Metadata accepts any metadata
                // kind, and the MSISDN collection accepts any expression kind. Each also requires
                // IsAllowedIn(this).
                switch (collectionIndex)
                {
                    case BridaNia.Model.Implementation.CollectionIndex.Arguments:
                        return ReferenceEquals(childKind, AbstractObjectKind<Argument.Kind>.Instance) && childKind.IsAllowedIn(this);
                    case BridaNia.Model.Implementation.CollectionIndex.Metadata:
                        return (childKind is AbstractMetadataKind) && childKind.IsAllowedIn(this);
                    default:
                        // The MSISDN index comes from its descriptor rather than a case label, so
                        // it is checked here before falling back to the base.
                        if (collectionIndex == MSISDNPropertyDescriptor.CollectionIndex)
                        {
                            return (childKind is AbstractExpressionKind) && (childKind.IsAllowedIn(this));
                        }
                        return base.AcceptsKindInCollection(collectionIndex, childKind);
                }
            }
            #endregion

            #region TryGetChildCollection
            protected override ISSCollection TryGetChildCollection(BridaNia.Model.Implementation.CollectionIndex collectionIndex, Boolean skipUnloadedObjects)
            {
                switch (collectionIndex)
                {
                    case BridaNia.Model.Implementation.CollectionIndex.Arguments:
                        return _arguments;
                    case BridaNia.Model.Implementation.CollectionIndex.Metadata:
                        return _metadata;
                    default:
                        if (collectionIndex == MSISDNPropertyDescriptor.CollectionIndex)
                        {
                            // The single MSISDN expression is returned wrapped as a sequence, so
                            // callers can treat it like any other child collection.
                            return MSISDN.ToSSSequence<AbstractExpression>();
                        }
                        return base.TryGetChildCollection(collectionIndex, skipUnloadedObjects);
                }
            }
            #endregion

            #region InitializeCollectionDuringLoad
            internal override void InitializeCollectionDuringLoad(BridaNia.Model.Implementation.CollectionIndex collectionIndex, int capacity)
            {
                // Before loading, the field must hold a read-only collection. With the
                // CollectionsContainingSystemObjectAreNotReadOnly feature on, an index that may
                // contain system objects is also accepted.
                switch (collectionIndex)
                {
                    case BridaNia.Model.Implementation.CollectionIndex.Arguments:
                        if (!ServiceStudio.Common.FeatureManagement.FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly)
                        {
                            _arguments.IsReadOnly.MustBeTrue();
                        }
                        else
                        {
                            (_arguments.IsReadOnly || collectionIndex.MayContainSystemObjects()).MustBeTrue();
                        }
                        // An empty collection is simply replaced with a new one of the given
                        // capacity.
                        if (_arguments.IsEmpty())
                        {
                            _arguments = Collections.CreateSSCollection<Argument>(this, ArgumentsCollectionMetadata, capacity);
                        }
                        else
                        {
                            // Existing items must all come from the system structure. They are
                            // carried into a collection sized for them plus the incoming items:
                            // capacity 3 with 2 existing arguments gives capacity 5, starting with
                            // those 2.
                            _arguments.All(x => x.FromSystemStructure).MustBeTrue();
                            var oldArguments = _arguments;
                            _arguments = Collections.CreateSSCollection<Argument>(this, ArgumentsCollectionMetadata, capacity + oldArguments.Count);
                            _arguments.AddAll(oldArguments);
                        }
                        break;
                    case BridaNia.Model.Implementation.CollectionIndex.Metadata:
                        if (!ServiceStudio.Common.FeatureManagement.FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly)
                        {
                            _metadata.IsReadOnly.MustBeTrue();
                        }
                        else
                        {
                            (_metadata.IsReadOnly || collectionIndex.MayContainSystemObjects()).MustBeTrue();
                        }
                        // Metadata follows the same rule as Arguments, but builds a sequence
                        // instead of a collection.
                        if (_metadata.IsEmpty())
                        {
                            _metadata = Collections.CreateSSSequence<AbstractMetadata>(this, MetadataCollectionMetadata, capacity);
                        }
                        else
                        {
                            _metadata.All(x => x.FromSystemStructure).MustBeTrue();
                            var oldMetadata = _metadata;
                            _metadata = Collections.CreateSSSequence<AbstractMetadata>(this, MetadataCollectionMetadata, capacity + oldMetadata.Count);
                            _metadata.AddAll(oldMetadata);
                        }
                        break;
                    default:
                        // Other indexes are handled by the base class.
                        base.InitializeCollectionDuringLoad(collectionIndex, capacity);
                        break;
                }
            }
            #endregion

            #endregion
        }
    }
}
