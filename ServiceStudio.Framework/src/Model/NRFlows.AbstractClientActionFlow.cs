/*
 * Exposes a client action flow's name, description, function flag, icon, async flags and public
 * flag through its own properties and through explicit implementations of the BridaNia model
 * interfaces, which forward to the same backing fields. Every public setter goes to a private Set
 * method that compares the value and, only when it differs, takes the write lock, calls
 * Operations.CreateChangeField with the field's getter and setter, assigns, and raises a property
 * update. Input and output parameters live in two sequences. The parenting overrides route
 * collection indices to those sequences, accept only the generic parameter kinds, and rebuild the
 * sequences during load. Adding or removing a parameter runs inside a scope-cache-affecting model
 * change and is followed by collection notifications. Merging reorders both sequences to match the
 * foreign object of the current match.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using BridaNia.Model;
using BridaNia.Model.Enumerations;
using BridaNia.Model.Implementation;
using BridaNia.Model.Implementation.Enumerations;
using BridaNia.Model.Implementation.Keys;
using BridaNia.Model.Logic;
using BridaNia.Model.Logic.Nodes;
using BridaNia.RuntimeCommon;
using ServiceStudio.Commands;
using ServiceStudio.DragDrop;
using ServiceStudio.Import;
using ServiceStudio.Model.API;
using ServiceStudio.Model.API.V1;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Metadata;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.PluginAPI.Model.UI;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.Verify;
using ServiceStudio.WeakReferences;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.Merge;

namespace ServiceStudio.Model {
    public static partial class NRFlows {
        public abstract partial class AbstractClientActionFlow : Flows.AbstractStandaloneActionFlow,
                global::BridaNia.Model.Logic.IClientAction, global::ServiceStudio.Model.Interfaces.IClientActionFlowWithChildJsController, global::BridaNia.Model.IFlow, Interfaces.IParent<Variables.GenericInputParameter>, Interfaces.IParent<Variables.GenericOutputParameter>, global::BridaNia.Model.Logic.IAction, global::ServiceStudio.Model.Interfaces.IObjectWithCustomizableIcon {
            /// <summary>
            /// Per-instance cache of the combined descriptor list; it stays null until Properties
            /// is first read, and that array is then returned on every later read.
            /// </summary>
            private IEnumerable<PropertyDescriptor> properties;

            #region IFlow API

            /// <summary>
            /// These explicit IFlow members forward to this class's own properties, so writes
            /// through the interface go through the same Set methods, change recording and
            /// notifications as direct writes.
            /// </summary>
            string global::BridaNia.Model.IFlow.CreatedBy {
                get => CreatedBy;
                set => CreatedBy = value;
            }

            string global::BridaNia.Model.IFlow.Description {
                get => Description;
                set => Description = value;
            }

            string global::BridaNia.Model.IFlow.LastMergedBy {
                get => LastMergedBy;
                set => LastMergedBy = value;
            }

            DateTime global::BridaNia.Model.IFlow.LastMergedDate {
                get => LastMergedDate;
                set => LastMergedDate = value;
            }

            string global::BridaNia.Model.IFlow.LastModifiedBy {
                get => LastModifiedBy;
                set => LastModifiedBy = value;
            }

            DateTime global::BridaNia.Model.IFlow.LastModifiedDate {
                get => LastModifiedDate;
                set => LastModifiedDate = value;
            }

            IEnumerable<string> global::BridaNia.Model.IFlow.TextResourcesIds
                => GetTextResourcesIds();

            IEnumerable<global::BridaNia.Model.ITextResource> global::BridaNia.Model.IFlow.TextResources {
                get {
                    // Both TextResources and its Resources may be null; either case falls through
                    // to an empty sequence, so interface callers never get null.
                    IEnumerable<global::BridaNia.Model.ITextResource> resources = TextResources?.Resources;
                    return resources ?? Enumerable.Empty<global::BridaNia.Model.ITextResource>();
                }
            }

            /// <summary>
            /// Passes a null key to the factory, unlike the node and parameter creators below,
            /// which convert the caller's key with ToObjectKey.
            /// </summary>
            T global::BridaNia.Model.IFlow.CreateMetadata<T>(string name, string managedBy)
                => API.ModelFactory.Create<T>(this, null, name, managedBy);

            /// <summary>
            /// Converts the BridaNia culture enumeration to a CultureInfo before delegating to the
            /// class's own translation method.
            /// </summary>
            void global::BridaNia.Model.IFlow.CreateOrUpdateTranslation(global::BridaNia.Model.Enumerations.Culture culture, string id, string value)
                => CreateOrUpdateTranslation(culture.ToCultureInfo(), id, value);

            void global::BridaNia.Model.IFlow.SetTranslationBehavior(string id, global::BridaNia.Model.Enumerations.TranslationBehavior behavior)
                => CreateOrUpdateTranslationBehavior(id, behavior);

            /// <summary>
            /// The interface setter calls the public SetName, so names set this way get the
            /// PropertyChanged reason and therefore name-clash resolution.
            /// </summary>
            string global::BridaNia.Model.IFlowSignature.Name {
                get => Name;
                set => SetName(value);
            }

            #endregion

            #region IAction API

            /// <summary>
            /// The wrapper gets a lambda rather than the collection, so InputParameters is read
            /// when the wrapper evaluates it; this matters because AddChild can replace the
            /// collection through Collections.Initialize. The second lambda is an identity
            /// conversion from GenericInputParameter to IInputParameter.
            /// </summary>
            global::BridaNia.Model.ISequence<global::BridaNia.Model.IInputParameter> global::BridaNia.Model.Logic.IAction.InputParameters
                => new API.SequenceOfModelObjects<global::BridaNia.Model.IInputParameter, Variables.GenericInputParameter>(() => InputParameters, c => c);

            global::BridaNia.Model.ISequence<global::BridaNia.Model.ILocalVariable> global::BridaNia.Model.Logic.IAction.LocalVariables
                => new API.SequenceOfModelObjects<global::BridaNia.Model.ILocalVariable, Variables.LocalVariable>(() => LocalVariables, c => c);

            /// <summary>
            /// Only nodes that implement IActionNode are exposed; any other node in Nodes is
            /// silently left out of this view.
            /// </summary>
            IEnumerable<global::BridaNia.Model.Logic.Nodes.IActionNode> global::BridaNia.Model.Logic.IAction.Nodes
                => Nodes.OfType<global::BridaNia.Model.Logic.Nodes.IActionNode>();

            global::BridaNia.Model.ISequence<global::BridaNia.Model.IOutputParameter> global::BridaNia.Model.Logic.IAction.OutputParameters
                => new API.SequenceOfModelObjects<global::BridaNia.Model.IOutputParameter, Variables.GenericOutputParameter>(() => OutputParameters, c => c);

            global::BridaNia.Model.IInputParameter global::BridaNia.Model.Logic.IAction.CreateInputParameter(string name, global::BridaNia.Model.IKey key)
                => new Variables.GenericInputParameter(this, ToObjectKey(key), name);

            global::BridaNia.Model.ILocalVariable global::BridaNia.Model.Logic.IAction.CreateLocalVariable(string name, global::BridaNia.Model.IKey key)
                => new Variables.LocalVariable(this, ToObjectKey(key), name);

            /// <summary>
            /// The factory-created node is placed at the default position before being returned, so
            /// callers receive an already positioned node.
            /// </summary>
            T global::BridaNia.Model.Logic.IAction.CreateNode<T>(string name, global::BridaNia.Model.IKey key)
                => API.ModelFactory.Create<T>(this, ToObjectKey(key), name).AtDefaultPosition();

            global::BridaNia.Model.IOutputParameter global::BridaNia.Model.Logic.IAction.CreateOutputParameter(string name, global::BridaNia.Model.IKey key)
                => new Variables.GenericOutputParameter(this, ToObjectKey(key), name);

            /// <summary>
            /// The signature views filter with OfType, so a parameter that does not implement the
            /// signature interface is skipped rather than causing an error.
            /// </summary>
            IEnumerable<global::BridaNia.Model.IInputParameterSignature> global::BridaNia.Model.Logic.IActionSignature.InputParameters
                => InputParameters.OfType<global::BridaNia.Model.IInputParameterSignature>();

            IEnumerable<global::BridaNia.Model.IOutputParameterSignature> global::BridaNia.Model.Logic.IActionSignature.OutputParameters
                => OutputParameters.OfType<global::BridaNia.Model.IOutputParameterSignature>();

            #endregion

            #region IClientAction API

            bool global::BridaNia.Model.Logic.IClientAction.Function {
                get => IsFunction;
                set => IsFunction = value;
            }

            /// <summary>
            /// Icon and Image share one byte array reference; SetImage compares references, so a
            /// write through either side follows the same rule.
            /// </summary>
            byte[] global::BridaNia.Model.Logic.IClientAction.Icon {
                get => Image;
                set => Image = value;
            }

            bool global::BridaNia.Model.Logic.IClientAction.Public {
                get => Public;
                set => Public = value;
            }

            // The folder belongs to the concrete client action (ClientActionFlow, which implements these again).
            global::BridaNia.Model.IFolder global::BridaNia.Model.Logic.IClientAction.Folder {
                // The getter casts the model folder to IFolder. The setter converts the incoming
                // IFolder with TryCast to AbstractModelFolder, passing the property name "Folder"
                // to that helper.
                get => (global::BridaNia.Model.IFolder)((IObjectWithModelFolder)this).Folder;
                set => ((IObjectWithModelFolder)this).Folder = this.TryCast<AbstractModelFolder>(value, "Folder");
            }

            global::BridaNia.Model.IFolderSignature global::BridaNia.Model.Logic.IClientActionSignature.Folder => ((IObjectWithModelFolder)this).Folder;

            /// <summary>
            /// Read-only signature members return the same values as the writable IFlow members
            /// above, with no conversion.
            /// </summary>
            string global::BridaNia.Model.Logic.IClientActionSignature.CreatedBy => CreatedBy;

            string global::BridaNia.Model.Logic.IClientActionSignature.Description => Description;

            byte[] global::BridaNia.Model.Logic.IClientActionSignature.Icon => Image;

            string global::BridaNia.Model.Logic.IClientActionSignature.LastMergedBy => LastMergedBy;

            DateTime global::BridaNia.Model.Logic.IClientActionSignature.LastMergedDate => LastMergedDate;

            string global::BridaNia.Model.Logic.IClientActionSignature.LastModifiedBy => LastModifiedBy;

            DateTime global::BridaNia.Model.Logic.IClientActionSignature.LastModifiedDate => LastModifiedDate;

            #endregion

            #region IClientActionFlow API

            /// <summary>
            /// The value is normalized by StringUtils before anything else, so the equality check
            /// compares the current name against the normalized value. A call whose normalized
            /// value equals the current name returns without locking, recording or notifying.
            /// </summary>
            private void SetName(string value, SetReason reason) {
                value = StringUtils.FixEmptyStringAndRemoveNewLines(value);
                if (reason == SetReason.PropertyChanged) {
                    // Clash resolution runs only for PropertyChanged; any other reason stores the
                    // normalized value as given, even if it clashes with a sibling name.
                    value = NameClash(this, value);
                }
                if (_name != value) {
                    EnterWriteLock();
                    try {
                        // The before-change callback runs before the field is written, so
                        // this.Name still returns the old name; the owning eSpace can turn the
                        // callback off through SkipOnBeforeNameChange.
                        if (!OwnerESpace.SkipOnBeforeNameChange) {
                            CallOnBeforeNameChange(this.Name, value, reason);
                        }
                        // The change is recorded before assignment, while the getter still returns
                        // the old name, and both steps happen under the write lock.
                        Operations.CreateChangeField(this, _nameGetter, _nameSetter, NamePropertyDescriptor.PropertyCSharpType);
                        _name = value;
                        // The update is raised while the lock is still held; the finally block
                        // releases the lock even if the callback, the recording or the
                        // notification throws.
                        OnPropertyUpdate(NamePropertyMetadata);
                    }
                    finally {
                        ExitWriteLock();
                    }
                }
            }

            /// <summary>
            /// Follows the SetName pattern but with newline normalization and no clash resolution;
            /// the normalized text is what is compared and stored.
            /// </summary>
            private void SetDescription(string value, SetReason reason) {
                value = StringUtils.FixEmptyStringAndNormalizeNewLines(value);
                if (_description != value) {
                    EnterWriteLock();
                    try {
                        Operations.CreateChangeField(this, _descriptionGetter, _descriptionSetter, DescriptionPropertyDescriptor.PropertyCSharpType);
                        _description = value;
                        OnPropertyUpdate(DescriptionPropertyMetadata);
                    }
                    finally {
                        ExitWriteLock();
                    }
                }
            }

            /// <summary>
            /// A plain boolean setter: an unchanged value returns without taking the lock,
            /// recording a change or raising an update.
            /// </summary>
            private void SetIsFunction(bool value, SetReason reason) {
                if (_isFunction != value) {
                    EnterWriteLock();
                    try {
                        Operations.CreateChangeField(this, _isFunctionGetter, _isFunctionSetter, IsFunctionPropertyDescriptor.PropertyCSharpType);
                        _isFunction = value;
                        OnPropertyUpdate(IsFunctionPropertyMetadata);
                    }
                    finally {
                        ExitWriteLock();
                    }
                }
            }

            private void SetImage(byte[] value, SetReason reason) {
                // Compares array references, not contents: assigning a new array with identical
                // bytes counts as a change, and changing the bytes of the stored array in place
                // raises nothing.
                if (_image != value) {
                    EnterWriteLock();
                    try {
                        Operations.CreateChangeField(this, _imageGetter, _imageSetter, ImagePropertyDescriptor.PropertyCSharpType);
                        _image = value;
                        OnPropertyUpdate(ImagePropertyMetadata);
                    }
                    finally {
                        ExitWriteLock();
                    }
                }
            }

            /// <summary>
            /// Reached only through the protected IsAsync setter, so only this class and its
            /// subclasses can write the async flag through it.
            /// </summary>
            private void SetIsAsync(bool value, SetReason reason) {
                if (_isAsync != value) {
                    EnterWriteLock();
                    try {
                        Operations.CreateChangeField(this, _isAsyncGetter, _isAsyncSetter, IsAsyncPropertyDescriptor.PropertyCSharpType);
                        _isAsync = value;
                        OnPropertyUpdate(IsAsyncPropertyMetadata);
                    }
                    finally {
                        ExitWriteLock();
                    }
                }
            }

            /// <summary>
            /// Stores the override enumeration separately from IsAsync; this method changes only
            /// the override field and raises only the override's update.
            /// </summary>
            private void SetIsAsyncOverride(BridaNia.Model.Implementation.Enumerations.BooleanWithInheritance value, SetReason reason) {
                if (_isAsyncOverride != value) {
                    EnterWriteLock();
                    try {
                        Operations.CreateChangeField(this, _isAsyncOverrideGetter, _isAsyncOverrideSetter, IsAsyncOverridePropertyDescriptor.PropertyCSharpType);
                        _isAsyncOverride = value;
                        OnPropertyUpdate(IsAsyncOverridePropertyMetadata);
                    }
                    finally {
                        ExitWriteLock();
                    }
                }
            }

            private void SetPublic(bool value, SetReason reason) {
                if (_public != value) {
                    EnterWriteLock();
                    try {
                        Operations.CreateChangeField(this, _publicGetter, _publicSetter, PublicPropertyDescriptor.PropertyCSharpType);
                        _public = value;
                        OnPropertyUpdate(PublicPropertyMetadata);
                    }
                    finally {
                        ExitWriteLock();
                    }
                }
            }

            /// <summary>
            /// Returns the metadata of this Flow.
            /// </summary>
            global::BridaNia.Model.ISequence<global::BridaNia.Model.IMetadata> global::BridaNia.Model.IFlow.Metadata
                => new API.SequenceOfModelObjects<global::BridaNia.Model.IMetadata, AbstractMetadata>(() => this.Metadata, c => c);

            /// <summary>
            /// Returns the client action kind for this Flow.
            /// </summary>
            public abstract AbstractClientActionFlowKind AbstractClientActionFlowKind { get; }

            /// <summary>
            /// Sealed, so subclasses cannot supply a different standalone kind; the standalone kind
            /// is always the client action kind.
            /// </summary>
            public sealed override Flows.AbstractStandaloneActionFlowKind AbstractStandaloneActionFlowKind => AbstractClientActionFlowKind;

            /// <summary>
            /// Name has no setter here; writes go through SetName(string), which applies
            /// normalization and clash resolution.
            /// </summary>
            public sealed override string Name => _name;
            public void SetName(string value)
                => SetName(value, SetReason.PropertyChanged);
            public string Description {
                get => _description;
                [ModelModifier]
                set => SetDescription(value, SetReason.PropertyChanged);
            }
            public bool IsFunction {
                get => _isFunction;
                [ModelModifier]
                set => SetIsFunction(value, SetReason.PropertyChanged);
            }
            public byte[] Image {
                get => _image;
                [ModelModifier]
                set => SetImage(value, SetReason.PropertyChanged);
            }

            /// <summary>
            /// Before returning the flag, the getter refreshes cached properties, but only when the
            /// eSpace allows it and the lock on typeof(Command) is free. TryEnter without a timeout
            /// returns false at once when another thread holds that lock, and the getter then
            /// returns _isAsync without refreshing instead of blocking. A thread that already holds
            /// the lock re-enters it.
            /// </summary>
            public bool IsAsync {
                get {
                    if (OwnerESpace.CanRefreshCachePropertiesNow
                     && Monitor.TryEnter(typeof(Command))) {
                        try {
                            RefreshCacheProperties();
                        }
                        finally {
                            // Releasing the lock in finally keeps it from staying held if
                            // RefreshCacheProperties throws.
                            Monitor.Exit(typeof(Command));
                        }
                    }
                    return _isAsync;
                }
                // The setter is protected, so outside code can read IsAsync but cannot set it.
                [ModelModifier]
                protected set => SetIsAsync(value, SetReason.PropertyChanged);
            }
            public global::BridaNia.Model.Implementation.Enumerations.BooleanWithInheritance IsAsyncOverride {
                get => _isAsyncOverride;
                [ModelModifier]
                set => SetIsAsyncOverride(value, SetReason.PropertyChanged);
            }
            public bool Public {
                get => _public;
                [ModelModifier]
                set => SetPublic(value, SetReason.PropertyChanged);
            }

            /// <summary>
            /// Built once per instance: the base descriptors come first, followed by this class's
            /// seven descriptors, and the result is copied to an array. base.Properties is read
            /// only on that first call.
            /// </summary>
            public override IEnumerable<PropertyDescriptor> Properties
                => properties ?? (properties = base.Properties.Concat(new PropertyDescriptor[] {
                    NamePropertyDescriptor,
                    DescriptionPropertyDescriptor,
                    IsFunctionPropertyDescriptor,
                    ImagePropertyDescriptor,
                    IsAsyncPropertyDescriptor,
                    IsAsyncOverridePropertyDescriptor,
                    PublicPropertyDescriptor
                }).ToArray());

            /// <summary>
            /// Checks this class's seven descriptors in order with ordinal, case-sensitive string
            /// equality before falling back to the base. If a base descriptor has the same name,
            /// the descriptor from this class wins.
            /// </summary>
            public override PropertyDescriptor GetPropertyByName(string name) {
                if (name == NamePropertyDescriptor.Name) {
                    return NamePropertyDescriptor;
                }
                if (name == DescriptionPropertyDescriptor.Name) {
                    return DescriptionPropertyDescriptor;
                }
                if (name == IsFunctionPropertyDescriptor.Name) {
                    return IsFunctionPropertyDescriptor;
                }
                if (name == ImagePropertyDescriptor.Name) {
                    return ImagePropertyDescriptor;
                }
                if (name == IsAsyncPropertyDescriptor.Name) {
                    return IsAsyncPropertyDescriptor;
                }
                if (name == IsAsyncOverridePropertyDescriptor.Name) {
                    return IsAsyncOverridePropertyDescriptor;
                }
                if (name == PublicPropertyDescriptor.Name) {
                    return PublicPropertyDescriptor;
                }
                return base.GetPropertyByName(name);
            }

            /// <summary>
            /// Base validation runs first, then a 2000 maximum length for the description; each
            /// failure is reported through addMessage.
            /// </summary>
            protected override void ValidateProperties(Action<VerifyMessage> addMessage) {
                base.ValidateProperties(addMessage);
                DescriptionPropertyDescriptor.ValidateMaxLength(this, 2000, addMessage);
            }
            #endregion

            #region IObjectWithCustomizableIcon API

            /// <summary>
            /// Exposes the same ImagePropertyDescriptor that Properties and GetPropertyByName
            /// return for Image.
            /// </summary>
            PropertyDescriptor global::ServiceStudio.Model.Interfaces.IObjectWithCustomizableIcon.ImagePropertyDescriptor => ImagePropertyDescriptor;

            #endregion

            #region Input Parameters

            /// <summary>
            /// Client Action input parameters.
            /// </summary>
            public ISSSequence<Variables.GenericInputParameter> InputParameters {
                // Returns the backing field directly; TryGetChildCollection and
                // InitializeCollectionDuringLoad also use that field.
                get => _inputParameters;

                // Replacing the collection reference is recorded as a change field; assigning the
                // same reference does nothing. AddChild reaches this setter through
                // Collections.Initialize.
                private set {
                    if (_inputParameters != value) {
                        Operations.CreateChangeField(this, _inputParametersGetter, _inputParametersSetter);
                        _inputParameters = value;
                    }
                }
            }

            #endregion

            #region Output Parameters

            /// <summary>
            /// Client Action Output parameters.
            /// </summary>
            public ISSSequence<Variables.GenericOutputParameter> OutputParameters {
                get => _outputParameters;
                // Same reference check and change recording as the input parameter setter.
                private set {
                    if (_outputParameters != value) {
                        Operations.CreateChangeField(this, _outputParametersGetter, _outputParametersSetter);
                        _outputParameters = value;
                    }
                }
            }
            #endregion

            #region  Model/Merge/MetadataProcessors/SequenceOrderMergeMetadataProcessor<>

            /// <summary>
            /// Runs the base merge first, then reorders each parameter sequence after the foreign
            /// object of the current match. The cast assumes the foreign object is also a client
            /// action flow. A sequence is skipped when Match skips its property or when the local
            /// sequence is null, and the ChildMoved notification fires only when MergeOrderWith
            /// returns true.
            /// </summary>
            internal override void MergeSequencesOrder() {
                base.MergeSequencesOrder();
                var matchCAF = (NRFlows.AbstractClientActionFlow)Match.ForeignObject;
                if (!Match.SkipProperty(GenericInputParametersIndex) && InputParameters != null
                    && InputParameters.MergeOrderWith(matchCAF.InputParameters))
                {
                    OnCollectionUpdate(InputParametersCollectionMetadata, UpdateReason.ChildMoved);
                }
                if (!Match.SkipProperty(GenericOutputParametersIndex) && OutputParameters != null
                    && OutputParameters.MergeOrderWith(matchCAF.OutputParameters))
                {
                    OnCollectionUpdate(OutputParametersCollectionMetadata, UpdateReason.ChildMoved);
                }
            }

            #endregion

            #region  Model/Parenting/ParentingMetadataProcessor

            /// <summary>
            /// Accepts only the exact singleton kind instance for each parameter collection,
            /// compared with ReferenceEquals, and only if that kind also reports it is allowed in
            /// this flow; other indices go to the base.
            /// </summary>
            public override bool AcceptsKindInCollection(CollectionIndex collectionIndex, AbstractObjectKind childKind) {
                switch (collectionIndex) {
                    case GenericInputParametersIndex:
                         return ReferenceEquals(childKind, Variables.AbstractGenericInputParameterKind<Variables.GenericInputParameter.Kind>.Instance) && childKind.IsAllowedIn(this);
                    case GenericOutputParametersIndex:
                        return ReferenceEquals(childKind, Variables.AbstractGenericOutputParameterKind<Variables.GenericOutputParameter.Kind>.Instance) && childKind.IsAllowedIn(this);
                    default:
                        return base.AcceptsKindInCollection(collectionIndex, childKind);
                }
            }

            /// <summary>
            /// Returns the backing fields directly for the two parameter indices;
            /// skipUnloadedObjects is used only by the base for other indices.
            /// </summary>
            protected override ISSCollection TryGetChildCollection(CollectionIndex collectionIndex, bool skipUnloadedObjects) {
                switch (collectionIndex) {
                    case GenericInputParametersIndex:
                        return _inputParameters;
                    case GenericOutputParametersIndex:
                        return _outputParameters;
                    default:
                        return base.TryGetChildCollection(collectionIndex, skipUnloadedObjects);
                }
            }

            /// <summary>
            /// Precondition for each parameter index: the current collection is read-only, or, when
            /// the feature flag allows system objects in editable collections, the index may hold
            /// system objects. An empty collection is replaced by one sized to capacity. Otherwise
            /// all existing items must come from the system structure, and they are copied first
            /// into a new sequence sized capacity plus their count. For example, 2 system
            /// parameters and a capacity of 3 give a sequence sized 5 that already holds those 2.
            /// </summary>
            internal override void InitializeCollectionDuringLoad(CollectionIndex collectionIndex, int capacity) {
                switch (collectionIndex) {
                    case GenericInputParametersIndex:
                        // The feature flag changes only the debug assertion, not the rebuild that
                        // follows.
                        if (Common.FeatureManagement.FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly) {
                            DebugExtensions.MustBeTrue(_inputParameters.IsReadOnly || collectionIndex.MayContainSystemObjects());
                        } else {
                            DebugExtensions.MustBeTrue(_inputParameters.IsReadOnly);
                        }
                        if (_inputParameters.IsEmpty()) {
                            _inputParameters = Collections.CreateSSSequence<Variables.GenericInputParameter>(this, InputParametersCollectionMetadata, capacity);
                        }
                        else {
                            DebugExtensions.MustBeTrue(_inputParameters.All(x => x.FromSystemStructure));
                            var oldCollection = _inputParameters;
                            _inputParameters = Collections.CreateSSSequence<Variables.GenericInputParameter>(this, InputParametersCollectionMetadata, capacity + oldCollection.Count);
                            // Copying the old items first keeps them ahead of anything added to
                            // the sequence afterward.
                            _inputParameters.AddAll(oldCollection);
                        }
                        break;
                    case GenericOutputParametersIndex:
                        if (Common.FeatureManagement.FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly) {
                            DebugExtensions.MustBeTrue(_outputParameters.IsReadOnly || collectionIndex.MayContainSystemObjects());
                        } else {
                            DebugExtensions.MustBeTrue(_outputParameters.IsReadOnly);
                        }
                        if (_outputParameters.IsEmpty()) {
                            _outputParameters = Collections.CreateSSSequence<Variables.GenericOutputParameter>(this, OutputParametersCollectionMetadata, capacity);
                        }
                        else {
                            DebugExtensions.MustBeTrue(_outputParameters.All(x => x.FromSystemStructure));
                            var oldCollection = _outputParameters;
                            _outputParameters = Collections.CreateSSSequence<Variables.GenericOutputParameter>(this, OutputParametersCollectionMetadata, capacity + oldCollection.Count);
                            _outputParameters.AddAll(oldCollection);
                        }
                        break;
                    default:
                        base.InitializeCollectionDuringLoad(collectionIndex, capacity);
                        break;
                }
            }

            /// <summary>
            /// Reads through the public properties; the IsEmpty helper decides the result for both
            /// parameter collections.
            /// </summary>
            public override bool ChildCollectionIsEmpty(CollectionIndex collectionIndex) {
                switch(collectionIndex) {
                    case GenericInputParametersIndex:
                        return InputParameters.IsEmpty();
                    case GenericOutputParametersIndex:
                        return OutputParameters.IsEmpty();
                    default:
                        return base.ChildCollectionIsEmpty(collectionIndex);
                }
            }

            #region IParent<GenericInputParameter> API

            /// <summary>
            /// The collection is initialized and the child added inside
            /// DoModelChangeAffectingScopeCaches, which receives isLazyLoading. AndCheckResult
            /// verifies the add result. The after-added hook and the ChildCreated notification run
            /// after that wrapped change, in that order.
            /// </summary>
            void Interfaces.IParent<Variables.GenericInputParameter>.AddChild(Variables.GenericInputParameter child, bool isLazyLoading) {
                OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () => {
                    InputParameters = Collections.Initialize(InputParameters, this, InputParametersCollectionMetadata);
                    InputParameters.Add(child).AndCheckResult();
                });
                OnAfterChildAdded(child);
                OnCollectionUpdate(InputParametersCollectionMetadata, UpdateReason.ChildCreated);
            }

            /// <summary>
            /// The index is looked up and checked before removal, because it can no longer be found
            /// afterward. Removal always runs as a non-lazy change. The ChildDeleted notification
            /// precedes OnAfterChildRemoved, the reverse of AddChild's order, and the hook receives
            /// the old position: removing the second of three parameters passes 1.
            /// </summary>
            void Interfaces.IParent<Variables.GenericInputParameter>.RemoveChild(Variables.GenericInputParameter child) {
                var indexInParent = InputParameters.IndexOf(child).AndCheckResult();
                OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading: false, () => {
                    InputParameters.RemoveAt(indexInParent);
                });
                OnCollectionUpdate(InputParametersCollectionMetadata, UpdateReason.ChildDeleted);
                OnAfterChildRemoved(child, indexInParent);
            }

            /// <summary>
            /// Forwards the original change metadata, its owner and ignoreChangeTracking to the
            /// collection update, then runs the after-updated hook.
            /// </summary>
            void Interfaces.IParent<Variables.GenericInputParameter>.OnChildUpdate(Variables.GenericInputParameter child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking) {
                OnCollectionUpdate(InputParametersCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
                OnAfterChildUpdated(child);
            }

            /// <summary>
            /// Every input parameter maps to the same collection metadata, so the child argument is
            /// not inspected.
            /// </summary>
            CollectionMetadata Interfaces.IParent<Variables.GenericInputParameter>.GetChildCollectionMetadata(Variables.GenericInputParameter child) {
                return InputParametersCollectionMetadata;
            }

            /// <summary>
            /// Returns the whole input sequence whichever child is passed in.
            /// </summary>
            ISSCollection<Variables.GenericInputParameter> Interfaces.IParent<Variables.GenericInputParameter>.GetChildCollection(Variables.GenericInputParameter child) {
                return InputParameters;
            }

            #endregion

            #region IParent<GenericOutputParameter> API

            /// <summary>
            /// Mirrors the input parameter AddChild: initialization and the checked add run inside
            /// the scope-cache change, then the hook and the ChildCreated notification for the
            /// output collection.
            /// </summary>
            void Interfaces.IParent<Variables.GenericOutputParameter>.AddChild(Variables.GenericOutputParameter child, bool isLazyLoading) {
                OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () => {
                    OutputParameters = Collections.Initialize(OutputParameters, this, OutputParametersCollectionMetadata);
                    OutputParameters.Add(child).AndCheckResult();
                });
                OnAfterChildAdded(child);
                OnCollectionUpdate(OutputParametersCollectionMetadata, UpdateReason.ChildCreated);
            }

            #endregion

            #endregion
        }
    }
}
