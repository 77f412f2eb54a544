/*
 * Holds the state of a script action and exposes it to the model framework: its name, description,
 * function flag, image, validation flag, folder, and three child collections of input parameters,
 * output parameters and local variables. Static getter and setter delegates, PropertyMetadata,
 * CollectionMetadata and PropertyDescriptor entries are shared by all instances. During load,
 * InitializeCollectionDuringLoad swaps each shared empty placeholder sequence for a sequence owned
 * by this action. Later, the explicit IParent implementations add and remove children inside
 * OwnerESpace.DoModelChangeAffectingScopeCaches and then raise the after-child hooks and
 * collection-update notifications. The public constructor sets the name and runs OnAfterInit under
 * the write lock, and OnAfterInit invalidates all cached properties.
 */
namespace ServiceStudio.Model {
    using System;
    using System.Linq;
    using BridaNia.Model.Implementation;
    using BridaNia.ObjectKeys;
    using ServiceStudio.Common;
    using ServiceStudio.Model.Interfaces;
    using ServiceStudio.Model.PropertyDescriptors;
    using GenericInputParameter = ServiceStudio.Model.Variables.GenericInputParameter;
    using GenericOutputParameter = ServiceStudio.Model.Variables.GenericOutputParameter;
    using LocalVariable = ServiceStudio.Model.Variables.LocalVariable;

    /// <summary>
    /// Contains methods and definitions of a Script Flow
    /// </summary>
    public static partial class ScriptFlows {

        /// <summary>
        /// Represents an action
        /// </summary>
        public sealed partial class UserScriptAction : AbstractScriptActionFlow, IExecuteScriptActionTarget, IAction, ICallable, IInputParametersProvider, IReferedByName, IReferedInScope, IObjectWithCustomizableIcon, IObjectWithDescription, IObjectWithWritableName, IObjectWithModelFolder, IReferer, IParent<GenericInputParameter>, IParent<GenericOutputParameter>, IParent<LocalVariable> {
            /// <summary>
            /// The private key constructor sets this to Icon.Empty, so a freshly keyed instance
            /// starts with an empty cached icon rather than null.
            /// </summary>
            private Icon icon; // cached effective icon (see GetEffectiveIcon)
            #region Object back-end

            #region Fields

            #region Cache and back-end fields
            // Backing fields (UserScriptAction.ConstructorsAndParameterHelpers.cs declares them under another generator's attributes).
            private string _name;
            /// <summary>
            /// Like _name, these plain fields are read and written directly by the static delegate
            /// pairs below. Writes through those delegates skip SetName and the property setters,
            /// so no validation or change notification runs.
            /// </summary>
            private string _description;
            /// <summary>
            /// Defaults to false here, and the private key constructor does not change it, so a
            /// keyed instance starts as a non-function.
            /// </summary>
            private bool _isFunction = false;
            private byte[] _image;
            /// <summary>
            /// Starts false. The paired _hasValidationsValueIsValid flag also starts false, and its
            /// own getter and setter pair is declared with the initialization members rather than
            /// with these delegates.
            /// </summary>
            private bool _hasValidations = false;
            private AbstractModelFolder _folder;
            /// <summary>
            /// All three collections start as shared empty sequences from
            /// Collections.EmptySequence, not as sequences owned by this object. Both the load path
            /// and AddChild replace them before anything is added. The load path checks that they
            /// still report IsReadOnly at that point, so code must not add to these placeholders
            /// directly.
            /// </summary>
            private ISSSequence<GenericInputParameter> _inputParameters = Collections.EmptySequence<GenericInputParameter>();
            private ISSSequence<GenericOutputParameter> _outputParameters = Collections.EmptySequence<GenericOutputParameter>();
            private ISSSequence<LocalVariable> _localVariables = Collections.EmptySequence<LocalVariable>();
            private bool _hasValidationsValueIsValid = false;
            /// <summary>
            /// Each static pair gives typed access to one private field for any instance. Because
            /// they are static readonly, one delegate serves every UserScriptAction instead of one
            /// being allocated per object.
            /// </summary>
            private static readonly Func<UserScriptAction, string> _nameGetter = obj => obj._name;
            private static readonly Action<UserScriptAction, string> _nameSetter = (obj, val) => obj._name = val;
            private static readonly Func<UserScriptAction, string> _descriptionGetter = obj => obj._description;
            private static readonly Action<UserScriptAction, string> _descriptionSetter = (obj, val) => obj._description = val;
            private static readonly Func<UserScriptAction, bool> _isFunctionGetter = obj => obj._isFunction;
            private static readonly Action<UserScriptAction, bool> _isFunctionSetter = (obj, val) => obj._isFunction = val;
            private static readonly Func<UserScriptAction, byte[]> _imageGetter = obj => obj._image;
            private static readonly Action<UserScriptAction, byte[]> _imageSetter = (obj, val) => obj._image = val;
            private static readonly Func<UserScriptAction, bool> _hasValidationsGetter = obj => obj._hasValidations;
            private static readonly Action<UserScriptAction, bool> _hasValidationsSetter = (obj, val) => obj._hasValidations = val;
            private static readonly Func<UserScriptAction, AbstractModelFolder> _folderGetter = obj => obj._folder;
            private static readonly Action<UserScriptAction, AbstractModelFolder> _folderSetter = (obj, val) => obj._folder = val;
            #endregion

            #region Metadata
            /// <summary>
            /// Property metadata for Name
            /// </summary>
            public new static readonly PropertyMetadata NamePropertyMetadata = new PropertyMetadata(
                "Name", "Name", true, String.Empty,
                false, false, false, false, false, true, false, false, false, false, false, true, false, false,
                null);
            /// <summary>
            /// Property metadata for Description
            /// </summary>
            public static readonly new PropertyMetadata DescriptionPropertyMetadata = new PropertyMetadata(
                "Description", "Description", true, String.Empty,
                true, false, false, false, true, false, false, false, false, false, false, false, false, false,
                null);
            /// <summary>
            /// Property metadata for Is Function
            /// </summary>
            public new static readonly PropertyMetadata IsFunctionPropertyMetadata = new PropertyMetadata(
                "IsFunction", null, false, String.Empty,
                true, true, true, false, false, true, false, true, false, false, false, false, false, false,
                null);
            /// <summary>
            /// Property metadata for Image
            /// </summary>
            public new static readonly PropertyMetadata ImagePropertyMetadata = new PropertyMetadata(
                "Image", null, false, String.Empty,
                false, false, false, false, false, false, false, false, false, false, false, false, false, false,
                null);
            /// <summary>
            /// Property metadata for HasValidations
            /// </summary>
            public new static readonly PropertyMetadata HasValidationsPropertyMetadata = new PropertyMetadata(
                "HasValidations", null, false, String.Empty,
                true, false, false, false, false, false, false, false, false, false, false, false, false, true,
                null);
            /// <summary>
            /// Property metadata for HasValidationsWasSkipped
            /// </summary>
            public new static readonly PropertyMetadata HasValidationsWasSkippedPropertyMetadata = new PropertyMetadata(
                "HasValidationsWasSkipped", null, false, String.Empty,
                false, false, false, false, true, false, true, false, true, true, false, true, false, true,
                null);
            /// <summary>
            /// Property metadata for Folder
            /// </summary>
            public static readonly new PropertyMetadata FolderPropertyMetadata = new PropertyMetadata(
                "Folder", "Folder", true, String.Empty,
                true, false, false, false, false, false, false, false, false, false, false, false, false, true,
                null);
            #endregion

            #region Collection back-end fields
            /// <summary>
            /// Getter and setter pairs for the three child sequences. The setter replaces the whole
            /// sequence reference, which is how an owned sequence can take the place of the shared
            /// empty placeholder.
            /// </summary>
            private static readonly Func<UserScriptAction, ISSSequence<GenericInputParameter>> _inputParametersGetter = obj => obj._inputParameters;
            private static readonly Action<UserScriptAction, ISSSequence<GenericInputParameter>> _inputParametersSetter = (obj, val) => obj._inputParameters = val;
            private static readonly Func<UserScriptAction, ISSSequence<GenericOutputParameter>> _outputParametersGetter = obj => obj._outputParameters;
            private static readonly Action<UserScriptAction, ISSSequence<GenericOutputParameter>> _outputParametersSetter = (obj, val) => obj._outputParameters = val;
            private static readonly Func<UserScriptAction, ISSSequence<LocalVariable>> _localVariablesGetter = obj => obj._localVariables;
            private static readonly Action<UserScriptAction, ISSSequence<LocalVariable>> _localVariablesSetter = (obj, val) => obj._localVariables = val;
            #endregion

            #region Collections
            /// <summary>
            /// Collection metadata for <see cref="UserScriptAction.InputParameters"/>
            /// </summary>
            public static readonly new CollectionMetadata InputParametersCollectionMetadata = new CollectionMetadata(
                CollectionIndex.InputParameters, "InputParameters",
                false, false, true, false, true, true, false,
                null, "All", false,
                typeof(GenericInputParameter.Kind),
                false, false, false, true, false, true, false, false, false, false);
            /// <summary>
            /// Collection metadata for <see cref="UserScriptAction.OutputParameters"/>
            /// </summary>
            public static readonly new CollectionMetadata OutputParametersCollectionMetadata = new CollectionMetadata(
                CollectionIndex.OutputParameters, "OutputParameters",
                false, false, true, false, true, true, false,
                null, "All", false,
                typeof(GenericOutputParameter.Kind),
                true, false, false, true, false, true, false, false, false, false);
            /// <summary>
            /// Collection metadata for <see cref="UserScriptAction.LocalVariables"/>
            /// </summary>
            public static readonly new CollectionMetadata LocalVariablesCollectionMetadata = new CollectionMetadata(
                CollectionIndex.LocalVariables, "LocalVariables",
                false, false, true, false, true, true, false,
                null, "All", false,
                typeof(LocalVariable.Kind),
                false, false, false, false, true, false, false, false, false, false);
            #endregion

            #endregion

            /// <summary>
            /// Called while loading, with the number of children about to be read. The method
            /// replaces the placeholder sequence for the given collection with one created for this
            /// owner and its metadata. If the placeholder already holds items, the new sequence is
            /// sized to capacity plus those items, and they are re-added. For example, a capacity
            /// of 3 with 2 existing items gives a sequence sized 5 that already contains the 2
            /// items. Any other collection index goes to the base class.
            /// </summary>
            internal override void InitializeCollectionDuringLoad(CollectionIndex collectionIndex, int capacity) {
                switch (collectionIndex) {
                    case CollectionIndex.InputParameters:
                        // With the feature flag off, the field must still be the read-only
                        // placeholder. With it on, MustBeTrue also accepts a writable collection
                        // when MayContainSystemObjects is true for this index.
                        if (!ServiceStudio.Common.FeatureManagement.FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly) {
                            global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(_inputParameters.IsReadOnly);
                        }
                        else {
                            global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(_inputParameters.IsReadOnly || ModelExtensions.MayContainSystemObjects(collectionIndex));
                        }
                        // The usual case on load: nothing has been added yet, so a fresh sequence
                        // with exactly the requested capacity takes the field's place.
                        if (Collections.IsEmpty(_inputParameters)) {
                            _inputParameters = Collections.CreateSSSequence<GenericInputParameter>(this, InputParametersCollectionMetadata, capacity);
                        }
                        else {
                            //This can only happen for system types or struct copies
                            global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(_inputParameters.All(x => x.FromSystemStructure));
                            // The current sequence is kept in a local first, because the next line
                            // overwrites the field. Without this, the existing items would be lost
                            // before they could be copied.
                            ISSSequence<GenericInputParameter> currentInputParameters = _inputParameters;
                            _inputParameters = Collections.CreateSSSequence<GenericInputParameter>(this, InputParametersCollectionMetadata, capacity + currentInputParameters.Count);
                            // The kept items are re-added to the new owned sequence. The expected
                            // extra capacity was already reserved on the previous line, so the
                            // loaded children still fit in the requested capacity.
                            _inputParameters.AddAll(currentInputParameters);
                        }
                        break;
                    // Same steps as for input parameters, applied to the output parameter sequence
                    // and its metadata.
                    case CollectionIndex.OutputParameters:
                        if (!ServiceStudio.Common.FeatureManagement.FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly) {
                            global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(_outputParameters.IsReadOnly);
                        }
                        else {
                            global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(_outputParameters.IsReadOnly || ModelExtensions.MayContainSystemObjects(collectionIndex));
                        }
                        // Empty placeholder case: a new sequence is sized to capacity alone.
                        if (Collections.IsEmpty(_outputParameters)) {
                            _outputParameters = Collections.CreateSSSequence<GenericOutputParameter>(this, OutputParametersCollectionMetadata, capacity);
                        }
                        else {
                            //This can only happen for system types or struct copies
                            global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(_outputParameters.All(x => x.FromSystemStructure));
                            // The local keeps the old output sequence alive while the field is
                            // overwritten.
                            ISSSequence<GenericOutputParameter> currentOutputParameters = _outputParameters;
                            _outputParameters = Collections.CreateSSSequence<GenericOutputParameter>(this, OutputParametersCollectionMetadata, capacity + currentOutputParameters.Count);
                            _outputParameters.AddAll(currentOutputParameters);
                        }
                        break;
                    // Same steps again for local variables, using
                    // LocalVariablesCollectionMetadata.
                    case CollectionIndex.LocalVariables:
                        if (!ServiceStudio.Common.FeatureManagement.FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly) {
                            global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(_localVariables.IsReadOnly);
                        }
                        else {
                            global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(_localVariables.IsReadOnly || ModelExtensions.MayContainSystemObjects(collectionIndex));
                        }
                        // Empty placeholder case: a new sequence is sized to capacity alone.
                        if (Collections.IsEmpty(_localVariables)) {
                            _localVariables = Collections.CreateSSSequence<LocalVariable>(this, LocalVariablesCollectionMetadata, capacity);
                        }
                        else {
                            //This can only happen for system types or struct copies
                            global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(_localVariables.All(x => x.FromSystemStructure));
                            // The local keeps the old local-variable sequence alive while the
                            // field is overwritten.
                            ISSSequence<LocalVariable> currentLocalVariables = _localVariables;
                            _localVariables = Collections.CreateSSSequence<LocalVariable>(this, LocalVariablesCollectionMetadata, capacity + currentLocalVariables.Count);
                            _localVariables.AddAll(currentLocalVariables);
                        }
                        break;
                    default:
                        // Collections not declared by this class are created by the base class.
                        base.InitializeCollectionDuringLoad(collectionIndex, capacity);
                        break;
                }
            }

            /// <inheritdoc />
            public override bool ChildCollectionIsEmpty(CollectionIndex collectionIndex) {
                // Reads each collection through its property rather than its field, so an
                // untouched placeholder and an owned but emptied sequence both count as empty to
                // Collections.IsEmpty.
                switch (collectionIndex) {
                    case CollectionIndex.InputParameters:
                        return Collections.IsEmpty(this.InputParameters);
                    case CollectionIndex.OutputParameters:
                        return Collections.IsEmpty(this.OutputParameters);
                    case CollectionIndex.LocalVariables:
                        return Collections.IsEmpty(this.LocalVariables);
                    default:
                        return base.ChildCollectionIsEmpty(collectionIndex);
                }
            }

            #region Children management

            /// <summary>
            /// The insert runs inside DoModelChangeAffectingScopeCaches, which is given the
            /// lazy-loading flag. Collections.Initialize runs first so that Add never targets the
            /// shared empty placeholder. The OnAfterChildAdded hook runs before the ChildCreated
            /// collection update is raised.
            /// </summary>
            void IParent<GenericInputParameter>.AddChild(GenericInputParameter child, bool isLazyLoading) {
                OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () => {
                    this.InputParameters = Collections.Initialize(this.InputParameters, this, InputParametersCollectionMetadata);
                    // AndCheckResult wraps the result of Add, so an add that reports failure is
                    // caught there rather than ignored.
                    global::BridaNia.RuntimeCommon.DebugExtensions.AndCheckResult(this.InputParameters.Add(child));
                });
                this.OnAfterChildAdded(child);
                this.OnCollectionUpdate(InputParametersCollectionMetadata, UpdateReason.ChildCreated, null, null, false);
            }

            /// <summary>
            /// The child's index is read before the removal, because once RemoveAt runs the child
            /// can no longer be found. OnAfterChildRemoved gets that old position. For example,
            /// removing the third of four parameters calls RemoveAt(2) and then
            /// OnAfterChildRemoved(child, 2).
            /// </summary>
            void IParent<GenericInputParameter>.RemoveChild(GenericInputParameter child) {
                int indexInParent = global::BridaNia.RuntimeCommon.DebugExtensions.AndCheckResult(this.InputParameters.IndexOf(child));
                // Removal always passes false for lazy loading, unlike AddChild, which forwards
                // its caller's flag.
                OwnerESpace.DoModelChangeAffectingScopeCaches(false, () => {
                    this.InputParameters.RemoveAt(indexInParent);
                });
                // Removal raises the ChildDeleted update before the after-removed hook, the
                // reverse of the order used by AddChild.
                this.OnCollectionUpdate(InputParametersCollectionMetadata, UpdateReason.ChildDeleted, null, null, false);
                this.OnAfterChildRemoved(child, indexInParent);
            }

            /// <summary>
            /// Passes on the metadata and owner of the original change, along with
            /// ignoreChangeTracking. Listeners on this action can therefore see which property of
            /// which object changed, not only that a child changed. The after-updated hook runs
            /// last.
            /// </summary>
            void IParent<GenericInputParameter>.OnChildUpdate(
                GenericInputParameter child,
                Metadata originalChangeMetadata,
                AbstractObject originalChangeMetadataOwner,
                bool ignoreChangeTracking) {
                this.OnCollectionUpdate(InputParametersCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
                this.OnAfterChildUpdated(child);
            }

            /// <summary>
            /// Every input parameter lives in the same collection, so the child argument is not
            /// consulted.
            /// </summary>
            CollectionMetadata IParent<GenericInputParameter>.GetChildCollectionMetadata(GenericInputParameter child) {
                return InputParametersCollectionMetadata;
            }

            /// <summary>
            /// Returns the live collection through its property, which may still be the empty
            /// placeholder if no child has been added or loaded.
            /// </summary>
            ISSCollection<GenericInputParameter> IParent<GenericInputParameter>.GetChildCollection(GenericInputParameter child) {
                return InputParameters;
            }

            /// <summary>
            /// Output parameter counterpart of AddChild: Initialize, then Add checked with
            /// AndCheckResult, then the hook, then the ChildCreated update.
            /// </summary>
            void IParent<GenericOutputParameter>.AddChild(GenericOutputParameter child, bool isLazyLoading) {
                OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () => {
                    this.OutputParameters = Collections.Initialize(this.OutputParameters, this, OutputParametersCollectionMetadata);
                    global::BridaNia.RuntimeCommon.DebugExtensions.AndCheckResult(this.OutputParameters.Add(child));
                });
                this.OnAfterChildAdded(child);
                this.OnCollectionUpdate(OutputParametersCollectionMetadata, UpdateReason.ChildCreated, null, null, false);
            }

            /// <summary>
            /// Captures the index before RemoveAt so OnAfterChildRemoved receives the former
            /// position. The update is raised before the hook.
            /// </summary>
            void IParent<GenericOutputParameter>.RemoveChild(GenericOutputParameter child) {
                int indexInParent = global::BridaNia.RuntimeCommon.DebugExtensions.AndCheckResult(this.OutputParameters.IndexOf(child));
                OwnerESpace.DoModelChangeAffectingScopeCaches(false, () => {
                    this.OutputParameters.RemoveAt(indexInParent);
                });
                this.OnCollectionUpdate(OutputParametersCollectionMetadata, UpdateReason.ChildDeleted, null, null, false);
                this.OnAfterChildRemoved(child, indexInParent);
            }

            /// <summary>
            /// Forwards the original change details to OnCollectionUpdate before
            /// OnAfterChildUpdated, as for input parameters.
            /// </summary>
            void IParent<GenericOutputParameter>.OnChildUpdate(
                GenericOutputParameter child,
                Metadata originalChangeMetadata,
                AbstractObject originalChangeMetadataOwner,
                bool ignoreChangeTracking) {
                this.OnCollectionUpdate(OutputParametersCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
                this.OnAfterChildUpdated(child);
            }

            /// <summary>
            /// Returns the same metadata for every output parameter child.
            /// </summary>
            CollectionMetadata IParent<GenericOutputParameter>.GetChildCollectionMetadata(GenericOutputParameter child) {
                return OutputParametersCollectionMetadata;
            }

            /// <summary>
            /// Returns the live output collection, which may still be the placeholder.
            /// </summary>
            ISSCollection<GenericOutputParameter> IParent<GenericOutputParameter>.GetChildCollection(GenericOutputParameter child) {
                return OutputParameters;
            }

            /// <summary>
            /// Local variable counterpart of AddChild, with the same order of steps and the same
            /// replacement of the placeholder inside the scope-cache change.
            /// </summary>
            void IParent<LocalVariable>.AddChild(LocalVariable child, bool isLazyLoading) {
                OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () => {
                    this.LocalVariables = Collections.Initialize(this.LocalVariables, this, LocalVariablesCollectionMetadata);
                    global::BridaNia.RuntimeCommon.DebugExtensions.AndCheckResult(this.LocalVariables.Add(child));
                });
                this.OnAfterChildAdded(child);
                this.OnCollectionUpdate(LocalVariablesCollectionMetadata, UpdateReason.ChildCreated, null, null, false);
            }

            /// <summary>
            /// Captures the index before RemoveAt. The change always runs with lazy loading off,
            /// and the ChildDeleted update is raised before the hook.
            /// </summary>
            void IParent<LocalVariable>.RemoveChild(LocalVariable child) {
                int indexInParent = global::BridaNia.RuntimeCommon.DebugExtensions.AndCheckResult(this.LocalVariables.IndexOf(child));
                OwnerESpace.DoModelChangeAffectingScopeCaches(false, () => {
                    this.LocalVariables.RemoveAt(indexInParent);
                });
                this.OnCollectionUpdate(LocalVariablesCollectionMetadata, UpdateReason.ChildDeleted, null, null, false);
                this.OnAfterChildRemoved(child, indexInParent);
            }

            /// <summary>
            /// Forwards the original change details to OnCollectionUpdate and then runs
            /// OnAfterChildUpdated.
            /// </summary>
            void IParent<LocalVariable>.OnChildUpdate(
                LocalVariable child,
                Metadata originalChangeMetadata,
                AbstractObject originalChangeMetadataOwner,
                bool ignoreChangeTracking) {
                this.OnCollectionUpdate(LocalVariablesCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
                this.OnAfterChildUpdated(child);
            }

            /// <summary>
            /// Returns the same metadata for every local variable child.
            /// </summary>
            CollectionMetadata IParent<LocalVariable>.GetChildCollectionMetadata(LocalVariable child) {
                return LocalVariablesCollectionMetadata;
            }

            /// <summary>
            /// Returns the live local-variable collection, which may still be the placeholder.
            /// </summary>
            ISSCollection<LocalVariable> IParent<LocalVariable>.GetChildCollection(LocalVariable child) {
                return LocalVariables;
            }

            /// <inheritdoc />
            public override CollectionMetadata GetChildCollectionMetadataForKind(AbstractObjectKind kind) {
                // Kinds are matched by reference against each singleton Instance, so only those
                // exact kind objects map to these collections. Local variables are matched through
                // the scoped-variable-with-default-value kind. Any other kind is passed to the
                // base class.
                if (kind == Variables.AbstractGenericInputParameterKind<GenericInputParameter.Kind>.Instance) {
                    return InputParametersCollectionMetadata;
                }
                if (kind == Variables.AbstractGenericOutputParameterKind<GenericOutputParameter.Kind>.Instance) {
                    return OutputParametersCollectionMetadata;
                }
                if (kind == Variables.AbstractScopedVariableWithDefaultValueKind<LocalVariable.Kind>.Instance) {
                    return LocalVariablesCollectionMetadata;
                }
                return base.GetChildCollectionMetadataForKind(kind);
            }
            #endregion

            #region Initialization

            /// <summary>
            /// Accessor pair for _hasValidationsValueIsValid, shaped the same way as the field
            /// delegates declared earlier.
            /// </summary>
            private static readonly Func<UserScriptAction, bool> _hasValidationsValueIsValidGetter = obj => obj._hasValidationsValueIsValid;
            private static readonly Action<UserScriptAction, bool> _hasValidationsValueIsValidSetter = (obj, val) => obj._hasValidationsValueIsValid = val;

            /// <summary>
            /// User created constructor of a <see cref="UserScriptAction"/>.
            /// </summary>
            /// <param name="parent">Parent ESpace</param>
            /// <param name="name">Object name</param>
            public UserScriptAction(ESpace parent, string name) : this((IParent<UserScriptAction>)parent, name) {}

            /// <summary>
            /// The parent's AsAbstractObject goes to the base constructor before the body runs.
            /// SetName and OnAfterInit run under the write lock, and the finally block releases the
            /// lock even if either call throws.
            /// </summary>
            public UserScriptAction(IParent<UserScriptAction> parent, string name) : base(parent.AsAbstractObject)
            {
                EnterWriteLock();
                try
                {
                    SetName(name);
                    OnAfterInit();
                }
                finally
                {
                    ExitWriteLock();
                }
            }

            /// <summary>
            /// Resets all three collections to empty placeholders and both icons to Icon.Empty. It
            /// does not set a name and does not call OnAfterInit, so no cached properties are
            /// invalidated here.
            /// </summary>
            private UserScriptAction(ObjectKey key)
                : base(key) {
                this._inputParameters = global::ServiceStudio.Model.Collections.EmptySequence<GenericInputParameter>();
                this._outputParameters = global::ServiceStudio.Model.Collections.EmptySequence<GenericOutputParameter>();
                this._localVariables = global::ServiceStudio.Model.Collections.EmptySequence<LocalVariable>();
                this.icon = Icon.Empty;
                validationsIcon = Icon.Empty;
            }
            
            /// <inheritdoc />
            public override void OnAfterInit() {
                base.OnAfterInit();
                this.InvalidateAllCacheProperties();
            }

            
            #endregion

            #region Properties

            #region Actual property management

            #region Name

            /// <summary>
            /// Describes Name to the property framework. Writes go through SetName rather than
            /// straight to the field, so any rules SetName enforces also apply to edits made
            /// through this descriptor. The default-value lambda returns null.
            /// </summary>
            private static readonly PropertyDescriptor<UserScriptAction, string> NamePropertyDescriptor = new NamePropertyDescriptor<UserScriptAction>(
                new PropertyDescriptorInfo(
                    BridaNia.MetaModel.Enumerations.PropertyType.Name,
                    "Name",
                    "Name",
                    null,
                    null,
                    false, false, false, true, true, false, false,
                    obj => default(string),
                    null
                ),
                o => NamePropertyMetadata,
                obj => obj.Name,
                (obj, val) => obj.SetName(val)
            );
            #endregion

            #region Description

            /// <summary>
            /// Describes Description. Reads and writes go through the Description property rather
            /// than the backing field, and the default is null.
            /// </summary>
            private static readonly DescriptionPropertyDescriptor<UserScriptAction> DescriptionPropertyDescriptor = new DescriptionPropertyDescriptor<UserScriptAction>(
                new PropertyDescriptorInfo(
                    BridaNia.MetaModel.Enumerations.PropertyType.Description,
                    "Description",
                    "Description",
                    null,
                    null,
                    false, false, false, true, true, true, false,
                    obj => default(string),
                    null
                ),
                o => DescriptionPropertyMetadata,
                obj => obj.Description,
                (obj, val) => obj.Description = val
            );
            #endregion

            #region IsFunction

            /// <summary>
            /// Describes the function flag, using the IsStatic property type and the display label
            /// Function. Writes go through the IsFunction property, and the default is false.
            /// </summary>
            private static readonly PropertyDescriptor<UserScriptAction, bool> IsFunctionPropertyDescriptor = new ActionIsFunctionPropertyDescriptor<UserScriptAction>(
                new PropertyDescriptorInfo(
                    BridaNia.MetaModel.Enumerations.PropertyType.IsStatic,
                    "IsFunction",
                    "Function",
                    null,
                    null,
                    false, false, false, true, true, false, false,
                    obj => default(bool),
                    null
                ),
                o => IsFunctionPropertyMetadata,
                obj => obj.IsFunction,
                (obj, val) => obj.IsFunction = val
            );
            #endregion

            #region Icon

            /// <summary>
            /// Describes the custom image as an Icon-type property over the Image byte array. The
            /// two trailing strings are the labels passed to IconPropertyDescriptor, and the
            /// default image is null.
            /// </summary>
            private static readonly PropertyDescriptor<UserScriptAction, byte[]> ImagePropertyDescriptor = new IconPropertyDescriptor<UserScriptAction>(
                new PropertyDescriptorInfo(
                    BridaNia.MetaModel.Enumerations.PropertyType.Icon,
                    "Image",
                    "Icon",
                    null,
                    null,
                    false, false, false, true, false, false, false,
                    obj => default(byte[]),
                    null
                ),
                o => ImagePropertyMetadata,
                obj => obj.Image,
                (obj, val) => obj.Image = val,
                "Default Icon",
                "Custom Icon"
            );
            #endregion

            #region HasValidations

            /// <summary>
            /// The setter is null, so this descriptor can read HasValidations but cannot write it.
            /// The property is registered under the HasDebugging property type.
            /// </summary>
            private static readonly PropertyDescriptor<UserScriptAction, bool> HasValidationsPropertyDescriptor = new BooleanPropertyDescriptor<UserScriptAction>(
                new PropertyDescriptorInfo(
                    BridaNia.MetaModel.Enumerations.PropertyType.HasDebugging,
                    "HasValidations",
                    "HasValidations",
                    null,
                    null,
                    true, false, true, false, false, false, false,
                    obj => default(bool),
                    null
                ),
                o => HasValidationsPropertyMetadata,
                obj => obj.HasValidations,
                null
            );
            #endregion

            #region Folder

            /// <summary>
            /// Describes the model folder that holds this action. Reads and writes go through the
            /// Folder property, and the default is null, meaning no folder.
            /// </summary>
            private static readonly ModelObjectPropertyDescriptor<UserScriptAction, AbstractModelFolder> FolderPropertyDescriptor = new ModelObjectPropertyDescriptor<UserScriptAction, AbstractModelFolder>(
                new PropertyDescriptorInfo(
                    BridaNia.MetaModel.Enumerations.PropertyType.ModelFolder,
                    "Folder",
                    "Folder",
                    null,
                    null,
                    false, false, false, false, false, true, false,
                    obj => default(AbstractModelFolder),
                    null
                ),
                o => FolderPropertyMetadata,
                obj => obj.Folder,
                (obj, val) => obj.Folder = val
            );
            #endregion
            #endregion
            #endregion

            #endregion
        }
    }
}
