/*
 * Holds the scalar properties and the two parameter collections of an abstract user action model
 * object: name, description, function flag, icon bytes, cache minutes, public flag, and input and
 * output parameters. Setters compare against the stored field. On a real change they take the
 * write lock, record the field change through the operation layer and raise a property update. A
 * static constructor builds, once per type, the field getter and setter delegates, the property
 * and collection metadata, and the property descriptors that the editing surface uses. Collection
 * queries switch on the collection index and hand unknown indexes to the base class. Child add,
 * remove and update calls run model changes inside the owning space's scope-cache wrapper, then
 * raise collection notifications.
 */
namespace ServiceStudio.Model
{
    using ServiceStudio.Undo;
    using ServiceStudio.Model.PropertyDescriptors;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Interfaces;
    using ServiceStudio.CopyPaste;
    using ServiceStudio.DragDrop;

    using ServiceStudio.Serialization;
    using ServiceStudio.Commands;
    using ServiceStudio.PluginAPI.DragDrop;
    using BridaNia.Model.Logic;
    using ServiceStudio.PluginAPI.Commands;
    using ServiceStudio.Common.FeatureManagement;
    using ServiceStudio.Merge;
    using CollectionIndex = BridaNia.Model.Implementation.CollectionIndex;
    using PropertyType = BridaNia.MetaModel.Enumerations.PropertyType;

    public static partial class Flows
    {
        public abstract partial class AbstractUserAction : AbstractStandaloneActionFlow, IServerAction, IServerExecuteActionClientSideTarget, IInputParametersProvider, IDownloadAndOpenTarget, INonStubTestableAction, IObjectWithCustomLocalsScopeFolder, IParent<Variables.GenericInputParameter>, IParent<Variables.GenericOutputParameter>, IObjectWithCustomizableIcon
        {
            /// <summary>
            /// Cache in minutes; null leaves the value unset, and validation reports any value
            /// below 0.
            /// </summary>
            private int? _cache;
            private bool _public;
            /// <summary>
            /// Starts as a shared empty sequence, not an owned one; loading and the first added
            /// child replace it with a sequence created for this object.
            /// </summary>
            private ISSSequence<Variables.GenericInputParameter> _inputParameters = Collections.EmptySequence<Variables.GenericInputParameter>();
            private ISSSequence<Variables.GenericOutputParameter> _outputParameters = Collections.EmptySequence<Variables.GenericOutputParameter>();
            /// <summary>
            /// Field accessors handed to the operation layer when a field changes, so it can read
            /// and restore the raw field without going through the public setters and their
            /// notifications; all are assigned in the static constructor.
            /// </summary>
            private static readonly Func<AbstractUserAction, string> _nameGetter;
            private static readonly Func<AbstractUserAction, string> _descriptionGetter;
            private static readonly Func<AbstractUserAction, bool> _isFunctionGetter;
            private static readonly Func<AbstractUserAction, byte[]> _imageGetter;
            private static readonly Func<AbstractUserAction, int?> _cacheGetter;
            private static readonly Func<AbstractUserAction, bool> _publicGetter;
            private static readonly Func<AbstractUserAction, ISSSequence<Variables.GenericInputParameter>> _inputParametersGetter;
            private static readonly Func<AbstractUserAction, ISSSequence<Variables.GenericOutputParameter>> _outputParametersGetter;
            private static readonly Action<AbstractUserAction, string> _nameSetter;
            private static readonly Action<AbstractUserAction, string> _descriptionSetter;
            private static readonly Action<AbstractUserAction, bool> _isFunctionSetter;
            private static readonly Action<AbstractUserAction, byte[]> _imageSetter;
            private static readonly Action<AbstractUserAction, int?> _cacheSetter;
            private static readonly Action<AbstractUserAction, bool> _publicSetter;
            private static readonly Action<AbstractUserAction, ISSSequence<Variables.GenericInputParameter>> _inputParametersSetter;
            private static readonly Action<AbstractUserAction, ISSSequence<Variables.GenericOutputParameter>> _outputParametersSetter;
            /// <summary>
            /// Per-type metadata and descriptors, created once in the static constructor and shared
            /// by every instance; notifications and validation refer to them by reference.
            /// </summary>
            public static readonly PropertyMetadata NamePropertyMetadata;
            public static readonly PropertyMetadata DescriptionPropertyMetadata;
            public static readonly PropertyMetadata IsFunctionPropertyMetadata;
            public static readonly PropertyMetadata ImagePropertyMetadata;
            public static readonly PropertyMetadata CachePropertyMetadata;
            public static readonly PropertyMetadata PublicPropertyMetadata;
            public static readonly CollectionMetadata InputParametersCollectionMetadata;
            public static readonly CollectionMetadata OutputParametersCollectionMetadata;
            public static readonly NamePropertyDescriptor<AbstractUserAction> NamePropertyDescriptor;
            public static readonly DescriptionPropertyDescriptor<AbstractUserAction> DescriptionPropertyDescriptor;
            public static readonly ActionIsFunctionPropertyDescriptor<AbstractUserAction> IsFunctionPropertyDescriptor;
            public static readonly IconPropertyDescriptor<AbstractUserAction> ImagePropertyDescriptor;
            public static readonly NullableIntegerPropertyDescriptor<AbstractUserAction> CachePropertyDescriptor;
            public static readonly BooleanPropertyDescriptor<AbstractUserAction> PublicPropertyDescriptor;
            /// <summary>
            /// Lazily built and cached per instance by the Properties getter; null means not built
            /// yet.
            /// </summary>
            private IEnumerable<PropertyDescriptor> properties;
            /// <summary>
            /// Read-only here; writes go through SetName, which routes through the name
            /// descriptor's setter.
            /// </summary>
            public sealed override string Name { get { return _name; } }

            /// <summary>
            /// Returns at once when the new value equals the stored one, so no lock, change record
            /// or notification happens; for int? the comparison also treats null as a value, e.g.
            /// null to 5 is a change while null to null is not.
            /// </summary>
            private void SetCache(int? value, SetReason reason)
            {
                if (_cache != value)
                {
                    EnterWriteLock();
                    try
                    {
                        // Recorded before the assignment, so whatever the getter reads at this
                        // point is still the old value.
                        Operations.CreateChangeField(this, _cacheGetter, _cacheSetter, CachePropertyDescriptor.PropertyCSharpType);
                        _cache = value;
                        // Raised while the write lock is still held; the finally block releases
                        // the lock even if a listener throws.
                        OnPropertyUpdate(CachePropertyMetadata);
                    }
                    finally
                    {
                        ExitWriteLock();
                    }
                }
            }

            /// <summary>
            /// Same pattern as SetCache: an unchanged value is ignored, otherwise lock, record the
            /// change with the old value still in place, assign, notify and release.
            /// </summary>
            private void SetPublic(bool value, SetReason reason)
            {
                if (_public != value)
                {
                    EnterWriteLock();
                    try
                    {
                        Operations.CreateChangeField(this, _publicGetter, _publicSetter, PublicPropertyDescriptor.PropertyCSharpType);
                        _public = value;
                        OnPropertyUpdate(PublicPropertyMetadata);
                    }
                    finally
                    {
                        ExitWriteLock();
                    }
                }
            }
            
            /// <summary>
            /// Convenience overload that tags the change as an ordinary property edit, matching
            /// what the other property setters pass.
            /// </summary>
            public void SetName(string value)
            {
                SetName(value, SetReason.PropertyChanged);
            }
            
            /// <summary>
            /// Backing fields for Description, IsFunction and Image are declared elsewhere in the
            /// type; the setters route through reason-taking Set methods like SetCache.
            /// </summary>
            public string Description
            {
                get { return _description; }
                set { SetDescription(value, SetReason.PropertyChanged); }
            }

            public bool IsFunction
            {
                get { return _isFunction; }
                set { SetIsFunction(value, SetReason.PropertyChanged); }
            }

            public byte[] Image
            {
                get { return _image; }
                set { SetImage(value, SetReason.PropertyChanged); }
            }

            public int? Cache
            {
                get { return _cache; }
                set { SetCache(value, SetReason.PropertyChanged); }
            }

            public bool Public
            {
                get { return _public; }
                set { SetPublic(value, SetReason.PropertyChanged); }
            }

            /// <summary>
            /// Builds the list on first access: base descriptors first, then this type's six in
            /// fixed order; ToArray freezes the result so later reads reuse it instead of
            /// re-running Concat.
            /// </summary>
            public override IEnumerable<PropertyDescriptor> Properties
            {
                get
                {
                    if (properties == null)
                    {
                        properties = base.Properties.Concat(new PropertyDescriptor[]
                        {
                            NamePropertyDescriptor,
                            DescriptionPropertyDescriptor,
                            IsFunctionPropertyDescriptor,
                            ImagePropertyDescriptor,
                            CachePropertyDescriptor,
                            PublicPropertyDescriptor
                        }).ToArray();
                    }
                    return properties;
                }
            }

            /// <summary>
            /// Matches by exact string equality against each descriptor's Name and returns the
            /// first hit, falling back to the base lookup for names this type does not define.
            /// </summary>
            public override PropertyDescriptor GetPropertyByName(string name)
            {
                if (name == NamePropertyDescriptor.Name) { return NamePropertyDescriptor; }
                if (name == DescriptionPropertyDescriptor.Name) { return DescriptionPropertyDescriptor; }
                if (name == IsFunctionPropertyDescriptor.Name) { return IsFunctionPropertyDescriptor; }
                if (name == ImagePropertyDescriptor.Name) { return ImagePropertyDescriptor; }
                if (name == CachePropertyDescriptor.Name) { return CachePropertyDescriptor; }
                if (name == PublicPropertyDescriptor.Name) { return PublicPropertyDescriptor; }

                return base.GetPropertyByName(name);
            }

            /// <summary>
            /// Base checks run first; then description is limited to 2000 characters and cache must
            /// be at least 0. A null cache has no value to compare, so it passes the minimum check.
            /// </summary>
            protected override void ValidateProperties(Action<ServiceStudio.Verify.VerifyMessage> addMessage)
            {
                base.ValidateProperties(addMessage);
                DescriptionPropertyDescriptor.ValidateMaxLength(this, 2000, addMessage);
                CachePropertyDescriptor.ValidateMinValue(this, 0, addMessage);
            }

            /// <summary>
            /// Exposes the static icon descriptor through the interface so icon-aware code can find
            /// it without knowing this type.
            /// </summary>
            PropertyDescriptor IObjectWithCustomizableIcon.ImagePropertyDescriptor { get { return ImagePropertyDescriptor; } }

            /// <summary>
            /// The private setter compares references, not contents: swapping in a different
            /// sequence records a field change, while mutating the current one does not. Unlike the
            /// scalar setters it raises no notification and takes no lock itself.
            /// </summary>
            public ISSSequence<Variables.GenericInputParameter> InputParameters
            {
                get { return _inputParameters; }
                private set
                {
                    if (!ReferenceEquals(_inputParameters, value))
                    {
                        Operations.CreateChangeField(this, _inputParametersGetter, _inputParametersSetter);
                        _inputParameters = value;
                    }
                }
            }

            public ISSSequence<Variables.GenericOutputParameter> OutputParameters
            {
                get { return _outputParameters; }
                private set
                {
                    if (!ReferenceEquals(_outputParameters, value))
                    {
                        Operations.CreateChangeField(this, _outputParametersGetter, _outputParametersSetter);
                        _outputParameters = value;
                    }
                }
            }

            /// <summary>
            /// After the base merge, reorders each parameter collection to follow the matched
            /// foreign action's order. The cast assumes the match pairs this object with another
            /// AbstractUserAction.
            /// </summary>
            internal override void MergeSequencesOrder()
            {
                base.MergeSequencesOrder();
                var foreignAction = (AbstractUserAction)Match.ForeignObject;
                // Skipped when the match marks this collection to be ignored or the sequence is
                // null; the ChildMoved notification is raised only when MergeOrderWith reports
                // that the order actually changed.
                if (!Match.SkipProperty(CollectionIndex.InputParameters) && InputParameters != null && InputParameters.MergeOrderWith(foreignAction.InputParameters))
                {
                    OnCollectionUpdate(InputParametersCollectionMetadata, UpdateReason.ChildMoved, null, null, false);
                }
                if (!Match.SkipProperty(CollectionIndex.OutputParameters) && OutputParameters != null && OutputParameters.MergeOrderWith(foreignAction.OutputParameters))
                {
                    OnCollectionUpdate(OutputParametersCollectionMetadata, UpdateReason.ChildMoved, null, null, false);
                }
            }

            /// <summary>
            /// A child kind is accepted only if it is the exact singleton kind instance for that
            /// collection, compared by reference, and the kind also allows itself in this object;
            /// any other kind object is rejected even if related.
            /// </summary>
            public override bool AcceptsKindInCollection(CollectionIndex collectionIndex, AbstractObjectKind childKind)
            {
                switch (collectionIndex)
                {
                    case CollectionIndex.InputParameters:
                        return ReferenceEquals(childKind, Variables.AbstractGenericInputParameterKind<Variables.GenericInputParameter.Kind>.Instance) && childKind.IsAllowedIn(this);
                    case CollectionIndex.OutputParameters:
                        return ReferenceEquals(childKind, Variables.AbstractGenericOutputParameterKind<Variables.GenericOutputParameter.Kind>.Instance) && childKind.IsAllowedIn(this);
                    default:
                        return base.AcceptsKindInCollection(collectionIndex, childKind);
                }
            }

            /// <summary>
            /// Returns the backing field directly, which may still be the shared empty placeholder;
            /// skipUnloadedObjects only matters for collections handled by the base class.
            /// </summary>
            protected override ISSCollection TryGetChildCollection(CollectionIndex collectionIndex, bool skipUnloadedObjects)
            {
                switch (collectionIndex)
                {
                    case CollectionIndex.InputParameters:
                        return _inputParameters;
                    case CollectionIndex.OutputParameters:
                        return _outputParameters;
                    default:
                        return base.TryGetChildCollection(collectionIndex, skipUnloadedObjects);
                }
            }

            /// <summary>
            /// Called while loading, before children are added, to give the collection real storage
            /// sized for the incoming items.
            /// </summary>
            internal override void InitializeCollectionDuringLoad(CollectionIndex collectionIndex, int capacity)
            {
                switch (collectionIndex)
                {
                    case CollectionIndex.InputParameters:
                        {
                            // Debug check: normally the field must still be the read-only
                            // placeholder. With the feature flag on, a writable collection is
                            // tolerated when this collection index may hold system objects.
                            if (!FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly)
                            {
                                global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(_inputParameters.IsReadOnly);
                            }
                            else
                            {
                                global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(_inputParameters.IsReadOnly || ModelExtensions.MayContainSystemObjects(collectionIndex));
                            }
                            // Nothing present yet, so a fresh sequence with exactly the requested
                            // capacity replaces the placeholder.
                            if (Collections.IsEmpty(_inputParameters))
                            {
                                _inputParameters = Collections.CreateSSSequence<Variables.GenericInputParameter>(this, InputParametersCollectionMetadata, capacity);
                                return;
                            }
                            // Items already present must all come from the system structure; they
                            // are copied into a larger sequence so loaded items land after them.
                            // E.g. 2 system parameters and a capacity of 3 give a sequence sized 5
                            // holding the 2 system items first.
                            global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(_inputParameters.All(x => x.FromSystemStructure));
                            var systemInputParameters = _inputParameters;
                            _inputParameters = Collections.CreateSSSequence<Variables.GenericInputParameter>(this, InputParametersCollectionMetadata, capacity + systemInputParameters.Count);
                            _inputParameters.AddAll(systemInputParameters);
                            return;
                        }
                    case CollectionIndex.OutputParameters:
                        {
                            // Mirrors the input-parameter branch: debug-check the placeholder
                            // state, then create or enlarge the sequence while keeping existing
                            // system items first.
                            if (!FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly)
                            {
                                global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(_outputParameters.IsReadOnly);
                            }
                            else
                            {
                                global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(_outputParameters.IsReadOnly || ModelExtensions.MayContainSystemObjects(collectionIndex));
                            }
                            if (Collections.IsEmpty(_outputParameters))
                            {
                                _outputParameters = Collections.CreateSSSequence<Variables.GenericOutputParameter>(this, OutputParametersCollectionMetadata, capacity);
                                return;
                            }
                            global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(_outputParameters.All(x => x.FromSystemStructure));
                            var systemOutputParameters = _outputParameters;
                            _outputParameters = Collections.CreateSSSequence<Variables.GenericOutputParameter>(this, OutputParametersCollectionMetadata, capacity + systemOutputParameters.Count);
                            _outputParameters.AddAll(systemOutputParameters);
                            return;
                        }
                    default:
                        base.InitializeCollectionDuringLoad(collectionIndex, capacity);
                        return;
                }
            }

            /// <summary>
            /// Works on the public properties, so an untouched placeholder counts as empty.
            /// </summary>
            public override bool ChildCollectionIsEmpty(CollectionIndex collectionIndex)
            {
                switch (collectionIndex)
                {
                    case CollectionIndex.InputParameters:
                        return Collections.IsEmpty(InputParameters);
                    case CollectionIndex.OutputParameters:
                        return Collections.IsEmpty(OutputParameters);
                    default:
                        return base.ChildCollectionIsEmpty(collectionIndex);
                }
            }

            /// <summary>
            /// The change runs inside the owning space's scope-cache wrapper, with the lazy-loading
            /// flag passed through. Collections.Initialize yields the sequence to add into; storing
            /// it through the private setter records a field change if a different sequence is
            /// returned.
            /// </summary>
            void IParent<Variables.GenericInputParameter>.AddChild(Variables.GenericInputParameter child, bool isLazyLoading)
            {
                OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () =>
                {
                    InputParameters = Collections.Initialize(InputParameters, this, InputParametersCollectionMetadata, default(int?));
                    // The debug check asserts that Add reported success.
                    global::BridaNia.RuntimeCommon.DebugExtensions.AndCheckResult(InputParameters.Add(child));
                });
                // The after-add hook runs before the ChildCreated collection notification.
                OnAfterChildAdded(child);
                OnCollectionUpdate(InputParametersCollectionMetadata, UpdateReason.ChildCreated, null, null, false);
            }

            /// <summary>
            /// The index is taken before removal, because afterwards IndexOf could no longer find
            /// the child; the same index is passed to the after-remove hook. The debug check
            /// asserts the lookup succeeded.
            /// </summary>
            void IParent<Variables.GenericInputParameter>.RemoveChild(Variables.GenericInputParameter child)
            {
                int indexInParent = global::BridaNia.RuntimeCommon.DebugExtensions.AndCheckResult(InputParameters.IndexOf(child));
                OwnerESpace.DoModelChangeAffectingScopeCaches(false, () =>
                {
                    InputParameters.RemoveAt(indexInParent);
                });
                // Removal order differs from adding: the ChildDeleted notification comes first,
                // then the after-remove hook.
                OnCollectionUpdate(InputParametersCollectionMetadata, UpdateReason.ChildDeleted, null, null, false);
                OnAfterChildRemoved(child, indexInParent);
            }

            /// <summary>
            /// Passes the child's original change metadata and owner up unchanged as a ChildUpdated
            /// collection update, then runs the after-update hook.
            /// </summary>
            void IParent<Variables.GenericInputParameter>.OnChildUpdate(Variables.GenericInputParameter child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking)
            {
                OnCollectionUpdate(InputParametersCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
                OnAfterChildUpdated(child);
            }

            /// <summary>
            /// Every input parameter lives in the same collection, so the child argument is not
            /// consulted.
            /// </summary>
            CollectionMetadata IParent<Variables.GenericInputParameter>.GetChildCollectionMetadata(Variables.GenericInputParameter child)
            {
                return InputParametersCollectionMetadata;
            }

            ISSCollection<Variables.GenericInputParameter> IParent<Variables.GenericInputParameter>.GetChildCollection(Variables.GenericInputParameter child)
            {
                return InputParameters;
            }

            /// <summary>
            /// Same sequence as the input-parameter AddChild, applied to the output-parameter
            /// collection and its metadata.
            /// </summary>
            void IParent<Variables.GenericOutputParameter>.AddChild(Variables.GenericOutputParameter child, bool isLazyLoading)
            {
                OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () =>
                {
                    OutputParameters = Collections.Initialize(OutputParameters, this, OutputParametersCollectionMetadata, default(int?));
                    global::BridaNia.RuntimeCommon.DebugExtensions.AndCheckResult(OutputParameters.Add(child));
                });
                OnAfterChildAdded(child);
                OnCollectionUpdate(OutputParametersCollectionMetadata, UpdateReason.ChildCreated, null, null, false);
            }

            /// <summary>
            /// Captures the child's index before removing it, notifies, then calls the after-remove
            /// hook with that index.
            /// </summary>
            void IParent<Variables.GenericOutputParameter>.RemoveChild(Variables.GenericOutputParameter child)
            {
                int indexInParent = global::BridaNia.RuntimeCommon.DebugExtensions.AndCheckResult(OutputParameters.IndexOf(child));
                OwnerESpace.DoModelChangeAffectingScopeCaches(false, () =>
                {
                    OutputParameters.RemoveAt(indexInParent);
                });
                OnCollectionUpdate(OutputParametersCollectionMetadata, UpdateReason.ChildDeleted, null, null, false);
                OnAfterChildRemoved(child, indexInParent);
            }

            /// <summary>
            /// Forwards an output parameter's change upward as a ChildUpdated collection update,
            /// then runs the after-update hook.
            /// </summary>
            void IParent<Variables.GenericOutputParameter>.OnChildUpdate(Variables.GenericOutputParameter child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking)
            {
                OnCollectionUpdate(OutputParametersCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
                OnAfterChildUpdated(child);
            }

            CollectionMetadata IParent<Variables.GenericOutputParameter>.GetChildCollectionMetadata(Variables.GenericOutputParameter child)
            {
                return OutputParametersCollectionMetadata;
            }

            ISSCollection<Variables.GenericOutputParameter> IParent<Variables.GenericOutputParameter>.GetChildCollection(Variables.GenericOutputParameter child)
            {
                return OutputParameters;
            }

            /// <summary>
            /// Maps a child kind to its collection by reference identity with the two parameter
            /// kind singletons; any other kind is resolved by the base class.
            /// </summary>
            public override CollectionMetadata GetChildCollectionMetadataForKind(AbstractObjectKind kind)
            {
                if (ReferenceEquals(kind, Variables.AbstractGenericInputParameterKind<Variables.GenericInputParameter.Kind>.Instance)) { return InputParametersCollectionMetadata; }
                if (ReferenceEquals(kind, Variables.AbstractGenericOutputParameterKind<Variables.GenericOutputParameter.Kind>.Instance)) { return OutputParametersCollectionMetadata; }

                return base.GetChildCollectionMetadataForKind(kind);
            }

            /// <summary>
            /// Runs once per type before first use. Each descriptor reaches its metadata through a
            /// lambda, so the static field is only read when that lambda is called.
            /// </summary>
            static AbstractUserAction()
            {
                // These lambdas read and write the raw backing fields directly, bypassing locks,
                // change records and notifications.
                _nameGetter = obj => obj._name;
                _nameSetter = (obj, val) => obj._name = val;
                _descriptionGetter = obj => obj._description;
                _descriptionSetter = (obj, val) => obj._description = val;
                _isFunctionGetter = obj => obj._isFunction;
                _isFunctionSetter = (obj, val) => obj._isFunction = val;
                _imageGetter = obj => obj._image;
                _imageSetter = (obj, val) => obj._image = val;
                _cacheGetter = obj => obj._cache;
                _cacheSetter = (obj, val) => obj._cache = val;
                _publicGetter = obj => obj._public;
                _publicSetter = (obj, val) => obj._public = val;

                // Metadata names the model property and its serialized name; e.g. the icon is
                // stored under Image but named Icon, and cache under CacheInMinutes.
                NamePropertyMetadata = new PropertyMetadata("Name", "Name", true, string.Empty, false, false, false, false, false, true, false, false, false, false, false, true, false, false, null);
                DescriptionPropertyMetadata = new PropertyMetadata("Description", "Description", true, string.Empty, true, false, false, false, true, false, false, false, false, false, false, false, false, false, null);
                IsFunctionPropertyMetadata = new PropertyMetadata("IsFunction", "Function", true, string.Empty, true, true, true, false, false, true, false, true, false, false, false, false, false, false, null);
                ImagePropertyMetadata = new PropertyMetadata("Image", "Icon", false, string.Empty, false, false, false, false, true, false, false, false, false, false, false, false, false, false, null);
                CachePropertyMetadata = new PropertyMetadata("Cache", "CacheInMinutes", true, string.Empty, true, false, false, false, false, false, true, false, false, false, false, false, false, false, null);
                PublicPropertyMetadata = new PropertyMetadata("Public", "Public", true, string.Empty, true, false, false, false, false, false, true, false, false, false, false, false, false, false, null);

                _inputParametersGetter = obj => obj._inputParameters;
                _inputParametersSetter = (obj, val) => obj._inputParameters = val;
                _outputParametersGetter = obj => obj._outputParameters;
                _outputParametersSetter = (obj, val) => obj._outputParameters = val;

                // The two collection metadata objects differ only in index, name, child kind type
                // and one flag.
                InputParametersCollectionMetadata = new CollectionMetadata(CollectionIndex.InputParameters, "InputParameters", true, false, true, false, true, true, false, null, "All", false, typeof(Variables.GenericInputParameter.Kind), false, false, false, true, false, true, false, false, false, false);
                OutputParametersCollectionMetadata = new CollectionMetadata(CollectionIndex.OutputParameters, "OutputParameters", true, false, true, false, true, true, false, null, "All", false, typeof(Variables.GenericOutputParameter.Kind), true, false, false, true, false, true, false, false, false, false);

                // Each descriptor pairs its info with a metadata accessor and a getter and setter
                // that go through the instance members, so descriptor edits get locking, change
                // records and notifications. The name descriptor writes through SetName.
                NamePropertyDescriptor = new NamePropertyDescriptor<AbstractUserAction>(
                    new PropertyDescriptorInfo(PropertyType.Name, "Name", "Name", null, null, false, false, false, true, true, false, false, obj => null, null),
                    o => NamePropertyMetadata,
                    obj => obj.Name,
                    (obj, val) => obj.SetName(val));
                DescriptionPropertyDescriptor = new DescriptionPropertyDescriptor<AbstractUserAction>(
                    new PropertyDescriptorInfo(PropertyType.Description, "Description", "Description", null, null, false, false, false, true, true, true, false, obj => null, null),
                    o => DescriptionPropertyMetadata,
                    obj => obj.Description,
                    (obj, val) => obj.Description = val);
                IsFunctionPropertyDescriptor = new ActionIsFunctionPropertyDescriptor<AbstractUserAction>(
                    new PropertyDescriptorInfo(PropertyType.ActionIsFunction, "IsFunction", "Function", null, null, false, false, false, true, true, false, false, obj => false, null),
                    o => IsFunctionPropertyMetadata,
                    obj => obj.IsFunction,
                    (obj, val) => obj.IsFunction = val);
                // The two trailing strings are the labels the icon descriptor uses for the default
                // and the custom icon.
                ImagePropertyDescriptor = new IconPropertyDescriptor<AbstractUserAction>(
                    new PropertyDescriptorInfo(PropertyType.Icon, "Image", "Icon", null, null, false, false, false, true, true, false, false, obj => null, null),
                    o => ImagePropertyMetadata,
                    obj => obj.Image,
                    (obj, val) => obj.Image = val,
                    "Default Icon",
                    "Custom Icon");
                // Shown as "Cache in Minutes" in the "Advanced" group; the default-value lambda
                // returns null, meaning no cache value.
                CachePropertyDescriptor = new NullableIntegerPropertyDescriptor<AbstractUserAction>(
                    new PropertyDescriptorInfo(PropertyType.NullableInteger, "Cache", "Cache in Minutes", null, "Advanced", false, false, false, true, true, true, false, obj => null, null),
                    o => CachePropertyMetadata,
                    obj => obj.Cache,
                    (obj, val) => obj.Cache = val);
                // The only descriptor here with a model feature attached, the strong-dependency
                // feature; its default-value lambda returns false.
                PublicPropertyDescriptor = new BooleanPropertyDescriptor<AbstractUserAction>(
                    new PropertyDescriptorInfo(PropertyType.Boolean, "Public", "Public", null, null, false, false, false, true, true, false, false, obj => false, ServiceStudio.ModelFeatures.ModelFeatures.StrongDependency),
                    o => PublicPropertyMetadata,
                    obj => obj.Public,
                    (obj, val) => obj.Public = val);
            }
        }
    }
}
