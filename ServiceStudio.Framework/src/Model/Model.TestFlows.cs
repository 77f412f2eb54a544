/*
 * Models an abstract test case that holds a writable name, a cached Guid compilation hash, and at
 * most one Setup and one TearDown child. Changes to these values take the object's write lock,
 * record an undo field change and then raise a property or collection update. The hash is a lazily
 * refreshed cache: invalidation clears a validity flag, and RefreshCacheProperties later
 * recomputes it with CalculateTransitiveClosureCompilationHash. The hash getter can also trigger
 * that refresh. The static constructor builds the field accessors, metadata and descriptors that
 * undo, binary and XML serialization, merge and property browsing all share.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using BridaNia.RuntimeCommon;
using ServiceStudio.Merge;
using ServiceStudio.Model.Interfaces;

namespace ServiceStudio.Model
{
    //--------------------------------------------------
    public static partial class TestFlows
    {
        public abstract partial class AbstractTestCase : AbstractTestFlow, IObjectWithWritableName, IParent<ServiceStudio.Model.TestFlows.Setup>, IParent<ServiceStudio.Model.TestFlows.TearDown>
        {
            /// <summary>
            /// Each of the four constructors shown sets this to Guid.Empty.
            /// </summary>
            private Guid transitiveClosureCompilationHashOfLastRun;
            private string _name;
            private Guid _transitiveClosureCompilationHash;
            private Setup _setup;
            private TearDown _tearDown;
            /// <summary>
            /// False means _transitiveClosureCompilationHash is stale and must be recomputed by
            /// RefreshCacheProperties. OnAfterLoad and a refresh set it to true, and the undo
            /// deserializer restores it.
            /// </summary>
            private bool _transitiveClosureCompilationHashValueIsValid;
            /// <summary>
            /// These static accessors touch the backing fields directly. When
            /// Undo.Operations.CreateChangeField uses them, it bypasses the Set methods'
            /// normalization, locking and notifications.
            /// </summary>
            private static readonly Func<AbstractTestCase, string> _nameGetter;
            private static readonly Func<AbstractTestCase, Guid> _transitiveClosureCompilationHashGetter;
            private static readonly Func<AbstractTestCase, Setup> _setupGetter;
            private static readonly Func<AbstractTestCase, TearDown> _tearDownGetter;
            private static readonly Func<AbstractTestCase, bool> _transitiveClosureCompilationHashValueIsValidGetter;
            private static readonly Action<AbstractTestCase, string> _nameSetter;
            private static readonly Action<AbstractTestCase, Guid> _transitiveClosureCompilationHashSetter;
            private static readonly Action<AbstractTestCase, Setup> _setupSetter;
            private static readonly Action<AbstractTestCase, TearDown> _tearDownSetter;
            private static readonly Action<AbstractTestCase, bool> _transitiveClosureCompilationHashValueIsValidSetter;
            public static readonly PropertyMetadata NamePropertyMetadata;
            public static readonly PropertyMetadata TransitiveClosureCompilationHashPropertyMetadata;
            /// <summary>
            /// This metadata has no backing field. It is written only as an XML attribute flag when
            /// the hash itself is not saved, and it is read back in LoadPropertyAttributes.
            /// </summary>
            public static readonly PropertyMetadata TransitiveClosureCompilationHashWasSkippedPropertyMetadata;
            public static readonly CollectionMetadata SetupCollectionMetadata;
            public static readonly CollectionMetadata TearDownCollectionMetadata;
            public static readonly PropertyDescriptors.NamePropertyDescriptor<AbstractTestCase> NamePropertyDescriptor;
            public static readonly PropertyDescriptors.PropertyDescriptor<AbstractTestCase, Guid> TransitiveClosureCompilationHashPropertyDescriptor;
            /// <summary>
            /// Per-instance cache built on the first read of Properties.
            /// </summary>
            private IEnumerable<PropertyDescriptors.PropertyDescriptor> properties;
            /// <summary>
            /// These three lists are static, so every AbstractTestCase instance shares them once
            /// they are built.
            /// </summary>
            private static List<PropertyDescriptors.IPropertyDescriptor> specificProperties;
            private static List<PropertyDescriptors.IPropertyDescriptor> inheritedProperties;
            private static List<PropertyDescriptors.IPropertyDescriptor> propertyCollection;
            public abstract AbstractTestCaseKind AbstractTestCaseKind { get; }

            /// <summary>
            /// Sealed, so subclasses only supply AbstractTestCaseKind and the flow kind always
            /// equals it.
            /// </summary>
            public sealed override AbstractTestFlowKind AbstractTestFlowKind { get { return AbstractTestCaseKind; } }

            #region Name

            /// <summary>
            /// Normalizes the value first, so the equality check below compares the normalized form
            /// with _name.
            /// </summary>
            void SetName(string value, SetReason reason)
            {
                value = BridaNia.RuntimeCommon.StringUtils.FixEmptyStringAndRemoveNewLines(value);
                // Only user-driven changes pass through NameClash. Merge and other reasons keep
                // the incoming name unchanged.
                if (reason == SetReason.PropertyChanged)
                    value = NameClash(this, value);

                // If the normalized value equals the current name, nothing happens: no lock, no
                // undo record and no update event.
                if (_name != value)
                {
                    EnterWriteLock();
                    try
                    {
                        // The callback receives the old Name and the new value before the field
                        // changes, unless the owning eSpace suppresses it.
                        if (!OwnerESpace.SkipOnBeforeNameChange)
                            CallOnBeforeNameChange(Name, value, reason);
                        {
                            // The undo record is created before the assignment so it captures the
                            // previous name.
                            ServiceStudio.Undo.Operations.CreateChangeField(
                                this,
                                _nameGetter,
                                _nameSetter,
                                NamePropertyDescriptor.PropertyCSharpType);
                            _name = value;
                        }
                        // The update is raised while still holding the write lock, after the field
                        // holds the new value.
                        OnPropertyUpdate(NamePropertyMetadata);
                    }
                    finally
                    {
                        // Releases the lock even if the before-change callback or the notification
                        // throws.
                        ExitWriteLock();
                    }
                }
            }

            public sealed override string Name { get { return _name; } }

            /// <summary>
            /// Public entry point. It always uses SetReason.PropertyChanged, so the name goes
            /// through NameClash.
            /// </summary>
            public void SetName(string value)
            { SetName(value, SetReason.PropertyChanged); }
            #endregion


            #region TransitiveClosureCompilationHash
            /// <summary>
            /// Same lock, undo and notify sequence as SetName, without normalization or clash
            /// handling. The protected setter and MergeRegularProperties call it.
            /// </summary>
            void SetTransitiveClosureCompilationHash(Guid value, SetReason reason)
            {
                if (_transitiveClosureCompilationHash != value)
                {
                    EnterWriteLock();
                    try
                    {
                        ServiceStudio.Undo.Operations.CreateChangeField(
                            this,
                            _transitiveClosureCompilationHashGetter,
                            _transitiveClosureCompilationHashSetter,
                            TransitiveClosureCompilationHashPropertyDescriptor.PropertyCSharpType);
                        _transitiveClosureCompilationHash = value;
                        OnPropertyUpdate(TransitiveClosureCompilationHashPropertyMetadata);
                    }
                    finally
                    {
                        ExitWriteLock();
                    }
                }
            }

            /// <summary>
            /// Reading this property may first refresh all cache properties, so a read can
            /// recompute the hash and record an undo change.
            /// </summary>
            public Guid TransitiveClosureCompilationHash
            {
                get
                {
                    // Monitor.TryEnter does not block. It is attempted only when the eSpace allows
                    // refreshing, so Exit below runs only after a successful enter. If another
                    // thread holds the Command type lock, the cached value is returned without
                    // refresh.
                    if (OwnerESpace.CanRefreshCachePropertiesNow && Monitor.TryEnter(typeof(ServiceStudio.Commands.Command)))
                    {
                        try
                        {
                            RefreshCacheProperties();
                        }
                        finally
                        {
                            Monitor.Exit(typeof(ServiceStudio.Commands.Command));
                        }
                    }

                    // Can be stale when the refresh above was skipped.
                    return _transitiveClosureCompilationHash;
                }
                // Used by RefreshCacheProperties. It goes through the PropertyChanged path, so a
                // new value records undo and raises an update.
                protected set { SetTransitiveClosureCompilationHash(value, SetReason.PropertyChanged); }
            }
            #endregion

            #region Properties
            /// <summary>
            /// Built once per instance: base descriptors followed by Name and the hash descriptor.
            /// ToArray fixes the sequence so later reads return the same array.
            /// </summary>
            public override IEnumerable<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor> Properties
            {
                get
                {
                    if (properties == null)
                    {
                        properties = base.Properties
                            .Concat(
                                NamePropertyDescriptor,
                                TransitiveClosureCompilationHashPropertyDescriptor
                            )
                            .ToArray();
                    }
                    return properties;
                }
            }


            /// <summary>
            /// Checks this class's two descriptors before falling back to the base lookup.
            /// </summary>
            public override ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor GetPropertyByName(string name)
            {
                if (name == NamePropertyDescriptor.Name) return NamePropertyDescriptor;
                if (name == TransitiveClosureCompilationHashPropertyDescriptor.Name) return TransitiveClosureCompilationHashPropertyDescriptor;
                return base.GetPropertyByName(name);
            }
            #endregion

            #region Children

            /// <summary>
            /// The private setter records undo only when the reference changes. It takes no lock
            /// and raises no event, because the IParent AddChild and RemoveChild methods raise the
            /// collection events.
            /// </summary>
            public ServiceStudio.Model.TestFlows.Setup Setup
            {
                get { return _setup; }
                private set
                {
                    if (!ReferenceEquals(_setup, value))
                    {
                        ServiceStudio.Undo.Operations.CreateChangeField(
                            this,
                            _setupGetter,
                            _setupSetter);
                        _setup = value;
                    }
                }
            }

            public ServiceStudio.Model.TestFlows.TearDown TearDown
            {
                get { return _tearDown; }
                private set
                {
                    if (!ReferenceEquals(_tearDown, value))
                    {
                        ServiceStudio.Undo.Operations.CreateChangeField(
                            this,
                            _tearDownGetter,
                            _tearDownSetter);
                        _tearDown = value;
                    }
                }
            }




            /// <summary>
            /// A child kind is accepted in the Setup or TearDown slot only if it is exactly that
            /// slot's kind and IsAllowedIn approves this object. Other indexes go to the base
            /// class.
            /// </summary>
            public override bool AcceptsKindInCollection(BridaNia.Model.Implementation.CollectionIndex collectionIndex, ServiceStudio.Model.AbstractObjectKind childKind)
            {
                switch (collectionIndex)
                {
                    case BridaNia.Model.Implementation.CollectionIndex.Setup:
                        return childKind == AbstractTestFlowKind<ServiceStudio.Model.TestFlows.Setup.Kind>.Instance && childKind.IsAllowedIn(this);
                    case BridaNia.Model.Implementation.CollectionIndex.TearDown:
                        return childKind == AbstractTestFlowKind<ServiceStudio.Model.TestFlows.TearDown.Kind>.Instance && childKind.IsAllowedIn(this);
                    default:
                        return base.AcceptsKindInCollection(collectionIndex, childKind);
                }
            }

            /// <summary>
            /// Each slot holds a single object, wrapped as a sequence by ToSSSequence.
            /// skipUnloadedObjects only reaches the base lookup.
            /// </summary>
            protected override global::ServiceStudio.Model.ISSCollection TryGetChildCollection(BridaNia.Model.Implementation.CollectionIndex collectionIndex, bool skipUnloadedObjects)
            {
                switch (collectionIndex)
                {
                    case BridaNia.Model.Implementation.CollectionIndex.Setup:
                        return _setup.ToSSSequence();
                    case BridaNia.Model.Implementation.CollectionIndex.TearDown:
                        return _tearDown.ToSSSequence();
                    default:
                        return base.TryGetChildCollection(collectionIndex, skipUnloadedObjects);
                }
            }

            /// <summary>
            /// A slot counts as empty exactly when its single child reference is null.
            /// </summary>
            public override bool ChildCollectionIsEmpty(BridaNia.Model.Implementation.CollectionIndex collectionIndex)
            {
                switch (collectionIndex)
                {
                    case BridaNia.Model.Implementation.CollectionIndex.Setup:
                        return Setup == null;
                    case BridaNia.Model.Implementation.CollectionIndex.TearDown:
                        return TearDown == null;
                    default:
                        return base.ChildCollectionIsEmpty(collectionIndex);
                }
            }

            /// <summary>
            /// The assignment runs inside DoModelChangeAffectingScopeCaches, with the lazy-loading
            /// flag passed through. MustNotBeSet asserts that the slot was empty. The after-added
            /// hook runs before the ChildCreated collection update.
            /// </summary>
            void IParent<ServiceStudio.Model.TestFlows.Setup>.AddChild(ServiceStudio.Model.TestFlows.Setup child, bool isLazyLoading)
            {
                OwnerESpace.DoModelChangeAffectingScopeCaches(
                        isLazyLoading,
                        () =>
                        {
                            DebugExtensions.MustNotBeSet(Setup);
                            Setup = child;
                        });

                OnAfterChildAdded(child);
                OnCollectionUpdate(SetupCollectionMetadata, UpdateReason.ChildCreated);
            }

            /// <summary>
            /// Index is always -1 because the slot holds one object with no position. Unlike
            /// AddChild, the ChildDeleted update fires before the after-removed hook. The
            /// lazy-loading flag is fixed at false.
            /// </summary>
            void IParent<ServiceStudio.Model.TestFlows.Setup>.RemoveChild(ServiceStudio.Model.TestFlows.Setup child)
            {
                int index = -1;
                OwnerESpace.DoModelChangeAffectingScopeCaches(
                        false,
                        () =>
                        {
                            DebugExtensions.MustBeSet(Setup);
                            Setup = null;
                        });

                OnCollectionUpdate(SetupCollectionMetadata, UpdateReason.ChildDeleted);
                OnAfterChildRemoved(child, index);
            }

            /// <summary>
            /// Reports a change inside the Setup child as a ChildUpdated event on this object's
            /// Setup collection, forwarding the original metadata, its owner and the
            /// change-tracking flag.
            /// </summary>
            void IParent<ServiceStudio.Model.TestFlows.Setup>.OnChildUpdate(ServiceStudio.Model.TestFlows.Setup child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking)
            {
                OnCollectionUpdate(SetupCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
                OnAfterChildUpdated(child);
            }

            /// <summary>
            /// The child argument is ignored because Setup has only one collection.
            /// </summary>
            ServiceStudio.Model.CollectionMetadata IParent<ServiceStudio.Model.TestFlows.Setup>.GetChildCollectionMetadata(ServiceStudio.Model.TestFlows.Setup child)
            {
                return SetupCollectionMetadata;
            }

            ServiceStudio.Model.ISSCollection<ServiceStudio.Model.TestFlows.Setup> IParent<ServiceStudio.Model.TestFlows.Setup>.GetChildCollection(ServiceStudio.Model.TestFlows.Setup child)
            {
                return Setup.ToSSSequence();
            }

            /// <summary>
            /// The TearDown IParent members mirror the Setup ones above, using the TearDown slot
            /// and TearDownCollectionMetadata.
            /// </summary>
            void IParent<ServiceStudio.Model.TestFlows.TearDown>.AddChild(ServiceStudio.Model.TestFlows.TearDown child, bool isLazyLoading)
            {
                OwnerESpace.DoModelChangeAffectingScopeCaches(
                        isLazyLoading,
                        () =>
                        {
                            DebugExtensions.MustNotBeSet(TearDown);
                            TearDown = child;
                        });

                OnAfterChildAdded(child);
                OnCollectionUpdate(TearDownCollectionMetadata, UpdateReason.ChildCreated);
            }

            void IParent<ServiceStudio.Model.TestFlows.TearDown>.RemoveChild(ServiceStudio.Model.TestFlows.TearDown child)
            {
                int index = -1;
                OwnerESpace.DoModelChangeAffectingScopeCaches(
                        false,
                        () =>
                        {
                            DebugExtensions.MustBeSet(TearDown);
                            TearDown = null;
                        });

                OnCollectionUpdate(TearDownCollectionMetadata, UpdateReason.ChildDeleted);
                OnAfterChildRemoved(child, index);
            }

            void IParent<ServiceStudio.Model.TestFlows.TearDown>.OnChildUpdate(ServiceStudio.Model.TestFlows.TearDown child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking)
            {
                OnCollectionUpdate(TearDownCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
                OnAfterChildUpdated(child);
            }

            ServiceStudio.Model.CollectionMetadata IParent<ServiceStudio.Model.TestFlows.TearDown>.GetChildCollectionMetadata(ServiceStudio.Model.TestFlows.TearDown child)
            {
                return TearDownCollectionMetadata;
            }

            ServiceStudio.Model.ISSCollection<ServiceStudio.Model.TestFlows.TearDown> IParent<ServiceStudio.Model.TestFlows.TearDown>.GetChildCollection(ServiceStudio.Model.TestFlows.TearDown child)
            {
                return TearDown.ToSSSequence();
            }



            
            /// <summary>
            /// Maps the exact Setup or TearDown kind to its collection metadata. Any other kind is
            /// resolved by the base class.
            /// </summary>
            public override CollectionMetadata GetChildCollectionMetadataForKind(AbstractObjectKind kind)
            {
                if (kind == AbstractTestFlowKind<ServiceStudio.Model.TestFlows.Setup.Kind>.Instance) return SetupCollectionMetadata;
                else if (kind == AbstractTestFlowKind<ServiceStudio.Model.TestFlows.TearDown.Kind>.Instance) return TearDownCollectionMetadata;
                return base.GetChildCollectionMetadataForKind(kind);
            }
            #endregion

            #region Static initialization
            /// <summary>
            /// Builds the field accessors before the metadata and descriptors. The boolean
            /// arguments are positional, and their meaning comes from the PropertyMetadata,
            /// CollectionMetadata and PropertyDescriptorInfo constructors.
            /// </summary>
            static AbstractTestCase()
            {
                _nameGetter = obj => obj._name;
                _nameSetter = (obj, val) => obj._name = val;
                _transitiveClosureCompilationHashGetter = obj => obj._transitiveClosureCompilationHash;
                _transitiveClosureCompilationHashSetter = (obj, val) => obj._transitiveClosureCompilationHash = val;

                NamePropertyMetadata = new PropertyMetadata("Name", "Name", true, string.Empty, false, false, false, false, false, true, false, false, false, false, false, true, false, false, null);
                TransitiveClosureCompilationHashPropertyMetadata = new PropertyMetadata("TransitiveClosureCompilationHash", "", false, string.Empty, false, false, false, false, true, false, false, false, true, false, false, false, false, true, null);
                // The skipped-flag metadata has no descriptor below. It is used only by the XML
                // load and save methods.
                TransitiveClosureCompilationHashWasSkippedPropertyMetadata = new PropertyMetadata("TransitiveClosureCompilationHashWasSkipped", null, false, string.Empty, false, false, false, false, true, false, true, false, true, true, false, true, false, true, null);

                _setupGetter = obj => obj._setup;
                _setupSetter = (obj, val) => obj._setup = val;
                _tearDownGetter = obj => obj._tearDown;
                _tearDownSetter = (obj, val) => obj._tearDown = val;

                // The two collection metadata values differ only in collection index and child
                // kind type.
                SetupCollectionMetadata = new CollectionMetadata(BridaNia.Model.Implementation.CollectionIndex.Setup, null, false, false, true, true, true, true, false, null, "Tests", false, typeof(ServiceStudio.Model.TestFlows.Setup.Kind), false, false, false, false, false, false, false, false, false, false);
                TearDownCollectionMetadata = new CollectionMetadata(BridaNia.Model.Implementation.CollectionIndex.TearDown, null, false, false, true, true, true, true, false, null, "Tests", false, typeof(ServiceStudio.Model.TestFlows.TearDown.Kind), false, false, false, false, false, false, false, false, false, false);

                _transitiveClosureCompilationHashValueIsValidGetter = obj => obj._transitiveClosureCompilationHashValueIsValid;
                _transitiveClosureCompilationHashValueIsValidSetter = (obj, val) => obj._transitiveClosureCompilationHashValueIsValid = val;

                // Unlike the field accessors above, these go through the public API. Writing
                // through the descriptor calls SetName(val), and reading the hash runs the
                // refreshing getter.
                Func<AbstractTestCase, string> nameReader = obj => obj.Name;
                Action<AbstractTestCase, string> nameWriter = (obj, val) => obj.SetName(val);
                Func<AbstractTestCase, Guid> transitiveClosureCompilationHashReader = obj => obj.TransitiveClosureCompilationHash;

                NamePropertyDescriptor = new ServiceStudio.Model.PropertyDescriptors.NamePropertyDescriptor<AbstractTestCase>(
                    new ServiceStudio.Model.PropertyDescriptors.PropertyDescriptorInfo(
                        BridaNia.MetaModel.Enumerations.PropertyType.Name,
                        "Name",
                        "Name",
                        null,
                        null,
                        false, false, false, true, true, false, false,
                        new Func<IObject, object>(obj => null),
                        null),
                    new Func<AbstractTestCase, PropertyMetadata>(o => NamePropertyMetadata),
                    nameReader,
                    nameWriter);

                // The writer is null, so the hash cannot be set through this descriptor. It
                // changes only through refresh or merge.
                TransitiveClosureCompilationHashPropertyDescriptor = new ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor<AbstractTestCase, Guid>(
                    new ServiceStudio.Model.PropertyDescriptors.PropertyDescriptorInfo(
                        BridaNia.MetaModel.Enumerations.PropertyType.Guid,
                        "TransitiveClosureCompilationHash",
                        "TransitiveClosureCompilationHash",
                        null,
                        null,
                        true, false, true, false, false, false, false,
                        new Func<IObject, object>(obj => default(Guid)),
                        null),
                    new Func<AbstractTestCase, PropertyMetadata>(o => TransitiveClosureCompilationHashPropertyMetadata),
                    transitiveClosureCompilationHashReader,
                    null);
            }
            #endregion


            #region AbstractTestCase(AbstractObject)
            /// <summary>
            /// Sets the name through the public SetName, so a new object's name also gets NameClash
            /// handling and an undo record.
            /// </summary>
            protected AbstractTestCase(AbstractObject parent, string name) : base(parent)
            {
                transitiveClosureCompilationHashOfLastRun = Guid.Empty;
                status = BridaNia.Model.Implementation.Enumerations.TestStatus.Unknown;
                EnterWriteLock();
                try { SetName(name); }
                finally { ExitWriteLock(); }
            }
            #endregion

            #region AbstractTestCase() [required]
            /// <summary>
            /// Marks the hash stale after initialization, so the first refresh computes it.
            /// </summary>
            public override void OnAfterInit()
            {
                base.OnAfterInit();
                InvalidateAllCacheProperties();
            }
            #endregion

            #region AbstractTestCase(ObjectKey)
            /// <summary>
            /// This key-only constructor leaves the name unset.
            /// </summary>
            protected AbstractTestCase(BridaNia.ObjectKeys.ObjectKey key) : base(key)
            {
                transitiveClosureCompilationHashOfLastRun = Guid.Empty;
                status = BridaNia.Model.Implementation.Enumerations.TestStatus.Unknown;
            }
            #endregion

            #region AbstractTestCase(AbstractObject, ObjectKey)
            protected internal AbstractTestCase(AbstractObject parent, BridaNia.ObjectKeys.ObjectKey key, string name)
                : base(parent, key)
            {
                transitiveClosureCompilationHashOfLastRun = Guid.Empty;
                status = BridaNia.Model.Implementation.Enumerations.TestStatus.Unknown;
                EnterWriteLock();
                try { SetName(name); }
                finally { ExitWriteLock(); }
            }
            #endregion

            #region AbstractTestCase(IUndoDeserializer)

            /// <summary>
            /// Reads fields in a fixed order: name, hash, validity flag, Setup, TearDown. This
            /// order must match what Serialize writes for undo.
            /// </summary>
            protected AbstractTestCase(ServiceStudio.Undo.IUndoDeserializer reader) : base(reader)
            {
                transitiveClosureCompilationHashOfLastRun = Guid.Empty;
                status = BridaNia.Model.Implementation.Enumerations.TestStatus.Unknown;
                reader.Read(out _name);
                reader.Read(out _transitiveClosureCompilationHash);
                reader.Read(out _transitiveClosureCompilationHashValueIsValid);
                reader.Read(out _setup);
                reader.Read(out _tearDown);
            }
            #endregion

            #region Serialize(IBinarySerializer)

            /// <summary>
            /// Each part is written only if the writer wants that metadata. The validity flag is
            /// written only for undo, following the hash.
            /// </summary>
            public override void Serialize(ServiceStudio.Serialization.IBinarySerializer writer)
            {
                base.Serialize(writer);
                if (writer.ShouldSerialize(NamePropertyMetadata))
                    writer.Write(_name);
                if (writer.ShouldSerialize(TransitiveClosureCompilationHashPropertyMetadata))
                {
                    writer.Write(_transitiveClosureCompilationHash);
                    if (writer.ForUndo)
                        writer.Write(_transitiveClosureCompilationHashValueIsValid);
                }
                if (writer.ShouldSerialize(SetupCollectionMetadata))
                    writer.Write(Setup);
                if (writer.ShouldSerialize(TearDownCollectionMetadata))
                    writer.Write(TearDown);
            }
            #endregion


            #region LoadPropertyAttributes
            /// <summary>
            /// The validity flag comes from the skipped attribute. For example, WasSkipped=true
            /// gives a flag of false, so RefreshCacheProperties recomputes the hash.
            /// </summary>
            public override void LoadPropertyAttributes(ServiceStudio.Serialization.IObjectAttributeReader loader)
            {
                base.LoadPropertyAttributes(loader);
                _name = loader.GetString(NamePropertyMetadata);
                _transitiveClosureCompilationHash = loader.GetGuid(TransitiveClosureCompilationHashPropertyMetadata);
                _transitiveClosureCompilationHashValueIsValid = !loader.GetBoolean(TransitiveClosureCompilationHashWasSkippedPropertyMetadata);
            }
            #endregion

            #region SavePropertyAttributes
            /// <summary>
            /// When the hash is not saved, a WasSkipped=true attribute is written instead, and
            /// LoadPropertyAttributes reads it back.
            /// </summary>
            public override void SavePropertyAttributes(ServiceStudio.Serialization.IXmlSerializer saver)
            {
                base.SavePropertyAttributes(saver);
                if (saver.ShouldSave(this, NamePropertyMetadata))
                    saver.AddAttribute(NamePropertyMetadata, _name);
                if (saver.ShouldSave(this, TransitiveClosureCompilationHashPropertyMetadata))
                    saver.AddAttribute(TransitiveClosureCompilationHashPropertyMetadata, _transitiveClosureCompilationHash);
                else
                    saver.AddAttribute(TransitiveClosureCompilationHashWasSkippedPropertyMetadata, true);
            }
            #endregion

            #region Children
            /// <summary>
            /// Loads the base children first, then Setup, then TearDown, each only if the loader
            /// accepts its collection.
            /// </summary>
            protected override void InnerLoadChildren(ServiceStudio.Serialization.IXmlDeserializer loader)
            {
                base.InnerLoadChildren(loader);

                if (loader.ShouldLoad(SetupCollectionMetadata))
                    loader.LoadChildren(this, BridaNia.Model.Implementation.CollectionIndex.Setup);
                if (loader.ShouldLoad(TearDownCollectionMetadata))
                    loader.LoadChildren(this, BridaNia.Model.Implementation.CollectionIndex.TearDown);
            }


            /// <summary>
            /// Same order as InnerLoadChildren: base children, then Setup, then TearDown.
            /// </summary>
            public override void SaveChildren(ServiceStudio.Serialization.IXmlSerializer saver)
            {
                base.SaveChildren(saver);

                if (saver.ShouldSave(this, SetupCollectionMetadata))
                    saver.SaveChild(this, SetupCollectionMetadata, Setup);
                if (saver.ShouldSave(this, TearDownCollectionMetadata))
                    saver.SaveChild(this, TearDownCollectionMetadata, TearDown);
            }

            #endregion Children

            //--------------------------------------------------
            protected override void CallEventsForMergedProperties(Func<PropertyMetadata, bool> wasSet)
            {
                // Raises an update only for the properties that the merge actually set.
                base.CallEventsForMergedProperties(wasSet);
                if (wasSet(NamePropertyMetadata)) OnPropertyUpdate(NamePropertyMetadata);
                if (wasSet(TransitiveClosureCompilationHashPropertyMetadata)) OnPropertyUpdate(TransitiveClosureCompilationHashPropertyMetadata);
            }

            /// <summary>
            /// Match.ForeignObject is cast to AbstractTestCase. Skipped properties are added to the
            /// caller's set. The name is applied with SetReason.Merge, so it bypasses NameClash.
            /// </summary>
            internal override void MergeRegularProperties(HashSet<PropertyMetadata> skippedProperties)
            {
                base.MergeRegularProperties(skippedProperties);
                AbstractTestCase foreignObject = (AbstractTestCase)Match.ForeignObject;
                if (Match.SkipProperty(NamePropertyMetadata)) skippedProperties.Add(NamePropertyMetadata);
                else SetName(foreignObject._name, SetReason.Merge);
                // The foreign hash is read through its property getter, so the foreign object may
                // refresh its own cache before its value is copied.
                if (Match.SkipProperty(TransitiveClosureCompilationHashPropertyMetadata)) skippedProperties.Add(TransitiveClosureCompilationHashPropertyMetadata);
                else SetTransitiveClosureCompilationHash(foreignObject.TransitiveClosureCompilationHash, SetReason.Merge);

            }

            #region InvalidateCacheProperties

            // TransitiveClosureCompilationHash
            bool TransitiveClosureCompilationHashValueIsValid
            {
                get { return _transitiveClosureCompilationHashValueIsValid; }
                // Any assignment of false notifies the owning eSpace, even if the flag is already
                // false. The undo record and field write happen only when the value changes.
                set {
                    if (!value) OwnerESpace.OnCachePropertyInvalidation(this);

                    if (value != _transitiveClosureCompilationHashValueIsValid)
                    {
                        ServiceStudio.Undo.Operations.CreateChangeField(
                            this,
                            _transitiveClosureCompilationHashValueIsValidGetter,
                            _transitiveClosureCompilationHashValueIsValidSetter,
                            typeof(bool));
                        _transitiveClosureCompilationHashValueIsValid = value;
                    }
                }
            }

            /// <summary>
            /// Invalidation also forces a view refresh.
            /// </summary>
            void AfterInvalidateTransitiveClosureCompilationHash()
            {
                ForceViewRefresh();
            }
            /// <summary>
            /// Clears the validity flag and then refreshes views. The hash value itself is kept
            /// until the next refresh.
            /// </summary>
            internal void InvalidateTransitiveClosureCompilationHash()
            {
                TransitiveClosureCompilationHashValueIsValid = false;
                AfterInvalidateTransitiveClosureCompilationHash();
            }


            /// <summary>
            /// Chains the base invalidation before invalidating this class's hash.
            /// </summary>
            internal override void InvalidateAllCacheProperties()
            {
                base.InvalidateAllCacheProperties();
                InvalidateTransitiveClosureCompilationHash();
            }
            #endregion InvalidateCacheProperties

            #region RefreshCacheProperties

            /// <summary>
            /// True if the base has invalid caches or this hash is stale.
            /// </summary>
            internal override bool HasInvalidCacheProperties
            {
                get { return base.HasInvalidCacheProperties || (!TransitiveClosureCompilationHashValueIsValid); }
            }

            // Refresh cache properties
            internal override void RefreshCacheProperties()
            {
                // Refreshes base caches first.
                base.RefreshCacheProperties();

                // TransitiveClosureCompilationHash
                if (!TransitiveClosureCompilationHashValueIsValid)
                {
                    // The flag is set before calculating. A nested refresh reached during
                    // CalculateTransitiveClosureCompilationHash sees it as true and does not
                    // recompute the hash again.
                    TransitiveClosureCompilationHashValueIsValid = true;
                    // Goes through the protected setter: if the computed hash differs, it records
                    // undo and raises a property update.
                    TransitiveClosureCompilationHash = CalculateTransitiveClosureCompilationHash();
                }
            }

            internal override void OnAfterLoad()
            {
                base.OnAfterLoad();
                // Treats the loaded hash as current. Writing the field directly creates no undo
                // record and no eSpace invalidation notice.
                _transitiveClosureCompilationHashValueIsValid = true;
            }

            /// <summary>
            /// Imported and merged objects get all caches invalidated before the base refresh runs.
            /// </summary>
            protected override void InnerRefreshState(
                RefreshReason reason,
                Func<PropertyMetadata, bool> wasSet,
                Func<string, ServiceStudio.Import.IImportAdditionalData> additionalDataGetter)
            {
                if (reason == RefreshReason.ImportedObject || reason == RefreshReason.MergedObject)
                {
                    InvalidateAllCacheProperties();
                }

                base.InnerRefreshState(reason, wasSet, additionalDataGetter);
            }
            #endregion RefreshCacheProperties




            /// <summary>
            /// A test case must always have a name.
            /// </summary>
            bool ServiceStudio.Model.Interfaces.IObjectWithWritableName.NameIsOptional { get { return false; } }
            ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor ServiceStudio.Model.Interfaces.IObjectWithWritableName.NamePropertyDescriptor { get { return NamePropertyDescriptor; } }
            #region Type Descriptor Override

            /// <summary>
            /// Built lazily without its own lock. PropertyCollection calls it inside its type lock.
            /// </summary>
            protected override List<ServiceStudio.Model.PropertyDescriptors.IPropertyDescriptor> SpecificPropertyCollection
            {
                get
                {
                    if (specificProperties == null)
                    {
                        specificProperties = new List<ServiceStudio.Model.PropertyDescriptors.IPropertyDescriptor>
                            {
                                NamePropertyDescriptor,
                                TransitiveClosureCompilationHashPropertyDescriptor,
                                new ServiceStudio.Model.PropertyDescriptors.ChildrenWrapperPropertyDescriptor(BridaNia.Model.Implementation.CollectionIndex.Setup, "Setup"),
                                new ServiceStudio.Model.PropertyDescriptors.ChildrenWrapperPropertyDescriptor(BridaNia.Model.Implementation.CollectionIndex.TearDown, "TearDown")

                            };
                    }
                    return specificProperties;
                }
            }

            /// <summary>
            /// The lock on this type ensures the shared static lists are built once. The inherited
            /// Description descriptor comes first, then the specific ones, and
            /// CustomizePropertiesOrder reorders the combined list a single time.
            /// </summary>
            protected override List<ServiceStudio.Model.PropertyDescriptors.IPropertyDescriptor> PropertyCollection
            {
                get
                {
                    lock (typeof(ServiceStudio.Model.TestFlows.AbstractTestCase))
                    {
                        if (inheritedProperties == null)
                        {
                            inheritedProperties = new List<ServiceStudio.Model.PropertyDescriptors.IPropertyDescriptor> {
                                AbstractTestFlow.DescriptionPropertyDescriptor
                            };
                        }

                        if (propertyCollection == null)
                        {
                            propertyCollection = new List<ServiceStudio.Model.PropertyDescriptors.IPropertyDescriptor>();
                            propertyCollection.AddRange(inheritedProperties);

                            propertyCollection.AddRange(SpecificPropertyCollection);

                            CustomizePropertiesOrder(propertyCollection);

                        }
                        return propertyCollection;
                    }
                }
            }
            #endregion


        }


    }

    //--------------------------------------------------
}
