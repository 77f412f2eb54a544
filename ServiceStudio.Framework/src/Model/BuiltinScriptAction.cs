namespace ServiceStudio.Model {
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Linq;
    using Commands;
    using Common.FeatureManagement;
    using CopyPaste;
    using DragDrop;
    using Expressions;
    using Import;
    using Merge;
    using PluginAPI.Commands;
    using PluginAPI.DragDrop;
    using Undo;
    using Model.Interfaces;
    using BridaNia.Model.Implementation;
    using BridaNia.ObjectKeys;
    using BridaNia.RuntimeCommon;
    using PropertyDescriptors;
    using Serialization;
    using Scope;
    using ServiceStudio.WeakReferences;
    using static Variables;
    using Verify;
    using WeakReferences;
    using BridaNia.MetaModel;
    using ModelFeatures;
    using ScopeEntry = ServiceStudio.Scope.ScopeEntry;

    /// <summary>An <see cref="ESpace" /> built-in script action.</summary>
    public sealed partial class BuiltinScriptAction : AbstractActionSignature, IExecuteScriptActionTarget, ServiceStudio.Model.Interfaces.IReferedInScope, IAction, IInputParametersProvider, IParent<GenericInputParameter>, IParent<GenericOutputParameter>, IParent<AbstractMetadata>, IObjectWithWritableName, IObjectWithModelFolder, IObjectWithDescription, ServiceStudio.Model.Interfaces.IReferer {
        private IEnumerable<PropertyDescriptor> properties;
        private static List<IPropertyDescriptor> specificProperties;
        private static List<IPropertyDescriptor> inheritedProperties;
        private static List<IPropertyDescriptor> propertyCollection;

        #region Cache Invalidation

        /// <summary>Invalidates the top-level scope entries of references that can point to this BuiltinScriptAction.</summary>
        public void InvalidateTopLevelScopeEntriesCachesOfPossibleReferers() {
            // The invalidation is ESpace-wide rather than per referer, because any top-level scope
            // in the ESpace may list this object.
            this.OwnerESpace.InvalidateTopLevelScopeEntriesCaches();
        }

        /// <summary>Checks whether this <see cref="Action" /> should be excluded of a scope defined by another <see cref="AbstractObject" /> given a property of that object.</summary>
        /// <param name="context">The object defining a scope in which this object can be visible.</param>
        /// <param name="propertyInEdition">The property of the context in which this object lives.</param>
        /// <returns>True if this element should be excluded of the scope. False if not.</returns>
        public override bool ExcludeFromScope(AbstractObject context, PropertyDescriptor propertyInEdition) {
            // Only functions take part in scopes. A non-function is always excluded, whatever the
            // context or property.
            return !IsFunction;
        }

        bool IExecuteScriptActionTarget.IsVisibleOnReferer(IReferer referer) {
            return true;
        }
        bool IExecuteScriptActionTarget.IsVisibleOnScriptActionFlow(ScriptFlows.AbstractScriptActionFlow scriptActionFlow) {
            return true;
        }

        IEnumerable<AbstractInputParameter> IAction.InputParameters {
            get { return InputParameters.Cast<AbstractInputParameter>(); }
        }

        IEnumerable<AbstractOutputParameter> IAction.OutputParameters {
            get { return OutputParameters.Cast<AbstractOutputParameter>(); }
        }

        /// <summary>Reevaluates the state of the properties of this <see cref="Action" />.</summary>
        /// <param name="reason">Indicates the reason why this method was called.</param>
        /// <param name="wasSet">A function that can be called to find out if a property was previously set with an explicit value.</param>
        /// <param name="additionalDataGetter">A function that can be called to get additional data for import related with a given tag name.</param>
        internal override void RefreshState(RefreshReason reason, Func<PropertyMetadata, bool> wasSet, Func<string, IImportAdditionalData> additionalDataGetter) {

            base.RefreshState(reason, wasSet, additionalDataGetter);

            // The Is Function flag matters only when the refresh explicitly set it.
            if (wasSet(IsFunctionPropertyMetadata)) {
                // Transform action into a Function
                if (IsFunction) {
                    // When the object becomes a function, a name clash check is forced, because
                    // functions enter scopes and their names can then collide there.
                    ForceNameClash(reason, false);
                }

                // Function can be referenced by Action References so we invalidate their top-level scope entries caches
                InvalidateTopLevelScopeEntriesCachesOfPossibleReferers();
            }

            // Script action nodes read the callback name from this object. Because the object is
            // read-only, they are not refreshed by a normal edit, so they are refreshed here.
            if (wasSet(CallbackPredicateNamePropertyMetadata)) {
                // BuiltinScriptActions are readonly, so we have to manually invalidate read-only properties that reference it by name, in this case, ExecuteScriptActions referers
                ReferersOfType<ScriptNodes.ExecuteScriptAction>().Apply(executeScriptAction => executeScriptAction.RefreshCallback());
            }

        }

        bool IExecuteScriptActionTarget.HasValidations {
            get { return false; }
        }

        #endregion

        #region Kind

        /// <inheritdoc />
        public sealed override AbstractActionSignatureKind AbstractActionSignatureKind {
            get { return Kind.Instance; }
        }

        #endregion


        #region Metadata about this object

        /// <summary>The metadata of the information this object stores.</summary>
        public readonly static PropertyMetadata NamePropertyMetadata = new PropertyMetadata("Name", "Name", true, string.Empty, false, false, false, false, false, true, false, false, false, false, false, true, false, false, null);
        /// <summary>The metadata of the information this object stores.</summary>
        public readonly static PropertyMetadata DescriptionPropertyMetadata = new PropertyMetadata("Description", "Description", true, string.Empty, true, false, false, false, true, false, false, false, false, false, false, false, false, false, null);
        /// <summary>The metadata of the information this object stores.</summary>
        public readonly static PropertyMetadata IsFunctionPropertyMetadata = new PropertyMetadata("IsFunction", null, false, string.Empty, true, true, true, false, false, true, false, false, false, false, false, false, false, false, null);
        /// <summary>The metadata of the information this object stores.</summary>
        public readonly static PropertyMetadata IsPointerPropertyMetadata = new PropertyMetadata("IsPointer", null, false, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, true, null);
        /// <summary>The metadata of the information this object stores.</summary>
        public readonly static PropertyMetadata CallbackPredicateNamePropertyMetadata = new PropertyMetadata("CallbackPredicateName", null, false, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, true, null);
        /// <summary>The metadata of the information this object stores.</summary>
        public readonly static PropertyMetadata CallbackPredicateInputNamePropertyMetadata = new PropertyMetadata("CallbackPredicateInputName", null, false, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, true, null);
        /// <summary>The metadata of the information this object stores.</summary>
        public readonly static PropertyMetadata CallbackPredicateOutputNamePropertyMetadata = new PropertyMetadata("CallbackPredicateOutputName", null, false, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, true, null);
        /// <summary>The metadata of the information this object stores.</summary>
        public readonly static PropertyMetadata FolderPropertyMetadata = new PropertyMetadata("Folder", "Folder", true, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, true, null);

        /// <summary>The descriptor of the information this object stores.</summary>
        public readonly static NamePropertyDescriptor<BuiltinScriptAction> NamePropertyDescriptor;
        /// <summary>The descriptor of the information this object stores.</summary>
        public readonly static DescriptionPropertyDescriptor<BuiltinScriptAction> DescriptionPropertyDescriptor;
        /// <summary>The descriptor of the information this object stores.</summary>
        public readonly static BooleanPropertyDescriptor<BuiltinScriptAction> IsFunctionPropertyDescriptor;
        /// <summary>The descriptor of the information this object stores.</summary>
        public readonly static BooleanPropertyDescriptor<BuiltinScriptAction> IsPointerPropertyDescriptor;
        /// <summary>The descriptor of the information this object stores.</summary>
        public readonly static StringPropertyDescriptor<BuiltinScriptAction> CallbackPredicateNamePropertyDescriptor;
        /// <summary>The descriptor of the information this object stores.</summary>
        public readonly static StringPropertyDescriptor<BuiltinScriptAction> CallbackPredicateInputNamePropertyDescriptor;
        /// <summary>The descriptor of the information this object stores.</summary>
        public readonly static StringPropertyDescriptor<BuiltinScriptAction> CallbackPredicateOutputNamePropertyDescriptor;
        /// <summary>The descriptor of the information this object stores.</summary>
        public readonly static ModelObjectPropertyDescriptor<BuiltinScriptAction, AbstractModelFolder> FolderPropertyDescriptor;

        #endregion


        #region Storage of the information

        // Reads and writes should be done using the properties and SetXXX methods respectively
        private string _name;
        private string _description;
        private bool _isFunction;
        private bool _isPointer;
        private string _callbackPredicateName;
        private string _callbackPredicateInputName;
        private string _callbackPredicateOutputName;
        private AbstractModelFolder _folder;

        // Getters and setters of the private information of this object
        private static readonly Func<BuiltinScriptAction, string> _nameGetter = obj => obj._name;
        private static readonly Action<BuiltinScriptAction, string> _nameSetter = (obj, val) => obj._name = val;
        private static readonly Func<BuiltinScriptAction, string> _descriptionGetter = obj => obj._description;
        private static readonly Action<BuiltinScriptAction, string> _descriptionSetter = (obj, val) => obj._description = val;
        private static readonly Func<BuiltinScriptAction, bool> _isFunctionGetter = obj => obj._isFunction;
        private static readonly Action<BuiltinScriptAction, bool> _isFunctionSetter = (obj, val) => obj._isFunction = val;
        private static readonly Func<BuiltinScriptAction, bool> _isPointerGetter = obj => obj._isPointer;
        private static readonly Action<BuiltinScriptAction, bool> _isPointerSetter = (obj, val) => obj._isPointer = val;
        private static readonly Func<BuiltinScriptAction, string> _callbackPredicateNameGetter = obj => obj._callbackPredicateName;
        private static readonly Action<BuiltinScriptAction, string> _callbackPredicateNameSetter = (obj, val) => obj._callbackPredicateName = val;
        private static readonly Func<BuiltinScriptAction, string> _callbackPredicateInputNameGetter = obj => obj._callbackPredicateInputName;
        private static readonly Action<BuiltinScriptAction, string> _callbackPredicateInputNameSetter = (obj, val) => obj._callbackPredicateInputName = val;
        private static readonly Func<BuiltinScriptAction, string> _callbackPredicateOutputNameGetter = obj => obj._callbackPredicateOutputName;
        private static readonly Action<BuiltinScriptAction, string> _callbackPredicateOutputNameSetter = (obj, val) => obj._callbackPredicateOutputName = val;
        private static readonly Func<BuiltinScriptAction, AbstractModelFolder> _folderGetter = obj => obj._folder;
        private static readonly Action<BuiltinScriptAction, AbstractModelFolder> _folderSetter = (obj, val) => obj._folder = val;

        // Persistent Children
        private ISSSequence<GenericInputParameter> _inputParameters = Collections.EmptySequence<GenericInputParameter>();
        private ISSSequence<GenericOutputParameter> _outputParameters = Collections.EmptySequence<GenericOutputParameter>();
        private ISSSequence<AbstractMetadata> _metadata = Collections.EmptySequence<AbstractMetadata>();
        private static readonly Func<BuiltinScriptAction, ISSSequence<GenericInputParameter>> _inputParametersGetter = obj => obj._inputParameters;
        private static readonly Action<BuiltinScriptAction, ISSSequence<GenericInputParameter>> _inputParametersSetter = (obj, val) => obj._inputParameters = val;
        private static readonly Func<BuiltinScriptAction, ISSSequence<GenericOutputParameter>> _outputParametersGetter = obj => obj._outputParameters;
        private static readonly Action<BuiltinScriptAction, ISSSequence<GenericOutputParameter>> _outputParametersSetter = (obj, val) => obj._outputParameters = val;
        private static readonly Func<BuiltinScriptAction, ISSSequence<AbstractMetadata>> _metadataGetter = obj => obj._metadata;
        private static readonly Action<BuiltinScriptAction, ISSSequence<AbstractMetadata>> _metadataSetter = (obj, val) => obj._metadata = val;

        /// <summary>
        /// Both the name and the input are passed through
        /// StringUtils.FixEmptyStringAndRemoveNewLines first, so a multi-line input becomes a
        /// single line before any comparison.
        /// </summary>
        private void SetName(string value, SetReason reason) {
            value = StringUtils.FixEmptyStringAndRemoveNewLines(value);

            // if the reason is not deserialization then we need to correct name clashes
            if (reason == SetReason.PropertyChanged) {
                value = NameClash(this, value);
            }

            // Change only on real value change
            if (_name != value)
            {
                // The undo registration, the field write and the notification all happen under the
                // write lock. The finally block releases the lock even if a listener throws.
                EnterWriteLock();
                try {
                    // The before-change notification can be suppressed at the ESpace level. The
                    // undo entry and the update notification are still produced.
                    if (!OwnerESpace.SkipOnBeforeNameChange) {
                        // Notify Name BeforeChange event
                        CallOnBeforeNameChange(this.Name, value, reason);
                    }

                    // Register the change into Undo System
                    Undo.Operations.CreateChangeField(this, _nameGetter, _nameSetter, NamePropertyDescriptor.PropertyCSharpType);

                    // Perform the change
                    _name = value;

                    // Notify update
                    OnPropertyUpdate(NamePropertyMetadata);

                } finally {
                    ExitWriteLock();
                }
            }
        }

        private void SetDescription(string value, SetReason reason) {
            // Unlike the name, a description keeps its line breaks. They are only normalized.
            value = StringUtils.FixEmptyStringAndNormalizeNewLines(value);

            // Change only on real value change
            if (_description != value) {
                EnterWriteLock();
                try {
                    // Register the change into Undo System
                    Undo.Operations.CreateChangeField(this, _descriptionGetter, _descriptionSetter, DescriptionPropertyDescriptor.PropertyCSharpType);

                    // Perform the change
                    _description = value;

                    // Notify update
                    OnPropertyUpdate(DescriptionPropertyMetadata);
                }
                finally {
                    ExitWriteLock();
                }
            }
        }

        private void SetIsFunction(bool value, SetReason reason) {
            // Change only on real value change
            if (_isFunction != value) {
                EnterWriteLock();
                try {
                    // Register the change into Undo System
                    Undo.Operations.CreateChangeField(this, _isFunctionGetter, _isFunctionSetter, IsFunctionPropertyDescriptor.PropertyCSharpType);

                    // Perform the change
                    _isFunction = value;

                    // Notify update
                    OnPropertyUpdate(IsFunctionPropertyMetadata);
                }
                finally {
                    ExitWriteLock();
                }
            }
        }

        private void SetIsPointer(bool value, SetReason reason) {
            // Change only on real value change
            if (_isPointer != value) {
                EnterWriteLock();
                try {
                    // Register the change into Undo System
                    Undo.Operations.CreateChangeField(this, _isPointerGetter, _isPointerSetter, IsPointerPropertyDescriptor.PropertyCSharpType);

                    // Perform the change
                    _isPointer = value;

                    // Notify update
                    OnPropertyUpdate(IsPointerPropertyMetadata);
                }
                finally {
                    ExitWriteLock();
                }
            }
        }

        private void SetCallbackPredicateName(string value, SetReason reason) {
            // The callback names are reduced to a single line, the same way as the name.
            value = StringUtils.FixEmptyStringAndRemoveNewLines(value);

            // Change only on real value change
            if (_callbackPredicateName != value) {
                EnterWriteLock();
                try {
                    // Register the change into Undo System
                    Undo.Operations.CreateChangeField(this, _callbackPredicateNameGetter, _callbackPredicateNameSetter, CallbackPredicateNamePropertyDescriptor.PropertyCSharpType);

                    // Perform the change
                    _callbackPredicateName = value;

                    // Notify update
                    OnPropertyUpdate(CallbackPredicateNamePropertyMetadata);
                }
                finally {
                    ExitWriteLock();
                }
            }
        }

        private void SetCallbackPredicateInputName(string value, SetReason reason) {
            value = StringUtils.FixEmptyStringAndRemoveNewLines(value);

            // Change only on real value change
            if (_callbackPredicateInputName != value) {
                EnterWriteLock();
                try {
                    // Register the change into Undo System
                    Undo.Operations.CreateChangeField(this, _callbackPredicateInputNameGetter, _callbackPredicateInputNameSetter, CallbackPredicateInputNamePropertyDescriptor.PropertyCSharpType);

                    // Perform the change
                    _callbackPredicateInputName = value;

                    // Notify update
                    OnPropertyUpdate(CallbackPredicateInputNamePropertyMetadata);
                }
                finally {
                    ExitWriteLock();
                }
            }
        }

        private void SetCallbackPredicateOutputName(string value, SetReason reason) {
            value = StringUtils.FixEmptyStringAndRemoveNewLines(value);

            // Change only on real value change
            if (_callbackPredicateOutputName != value) {
                EnterWriteLock();
                try {
                    // Register the change into Undo System
                    Undo.Operations.CreateChangeField(this, _callbackPredicateOutputNameGetter, _callbackPredicateOutputNameSetter, CallbackPredicateOutputNamePropertyDescriptor.PropertyCSharpType);

                    // Perform the change
                    _callbackPredicateOutputName = value;

                    // Notify update
                    OnPropertyUpdate(CallbackPredicateOutputNamePropertyMetadata);
                }
                finally {
                    ExitWriteLock();
                }
            }
        }

        /// <summary>
        /// The folder setter also keeps each folder's referer list consistent with the field.
        /// </summary>
        private void SetFolder(AbstractModelFolder value, SetReason reason) {

            // Change only on real value change
            if (_folder != value) {
                EnterWriteLock();
                try {
                    // Folder validation can change the value through ref. It runs only for user
                    // edits, not for merge, load or reference replacement.
                    if (reason == SetReason.PropertyChanged) {
                        ValidateFolderChange(ref value);
                    }

                    // save the old value for later
                    var oldValue = _folder;

                    // Register the change into Undo System
                    Undo.Operations.CreateChangeField(this, _folderGetter, _folderSetter, FolderPropertyDescriptor.PropertyCSharpType);

                    // Perform the change
                    _folder = value;

                    // if we are changing the reference then we need to add the referer
                    if (_folder != null) {
                        _folder.AddReferer(this);
                    }

                    // also want to remove the referer from the old folder if it changed
                    oldValue?.RemoveReferer(this);

                    // Notify update
                    OnPropertyUpdate(FolderPropertyMetadata);
                }
                finally {
                    ExitWriteLock();
                }
            }
        }

        #endregion


        #region Properties

        /// <summary>Gets the name of this <see cref="BuiltinScriptAction" />.</summary>
        public sealed override string Name {
            get { return _name; }
        }

        /// <summary>Sets the name of this <see cref="BuiltinScriptAction" />.</summary>
        /// <param name="value">The new name.</param>
        public void SetName(string value) {
            SetName(value, SetReason.PropertyChanged);
        }

        /// <summary>Gets or sets the description of this <see cref="BuiltinScriptAction" />.</summary>
        public string Description {
            get { return _description; }
            set { SetDescription(value, SetReason.PropertyChanged); }
        }

        /// <summary>Gets or sets whether this <see cref="BuiltinScriptAction" /> is a function.</summary>
        public bool IsFunction {
            get { return _isFunction; }
            set { SetIsFunction(value, SetReason.PropertyChanged); }
        }

        /// <summary>Gets or sets whether this <see cref="BuiltinScriptAction" /> is a pointer.</summary>
        public bool IsPointer {
            get { return _isPointer; }
            set { SetIsPointer(value, SetReason.PropertyChanged); }
        }

        /// <summary>Gets or sets the callback predicate name.</summary>
        public string CallbackPredicateName {
            get { return _callbackPredicateName; }
            set { SetCallbackPredicateName(value, SetReason.PropertyChanged); }
        }

        /// <summary>Gets or sets the callback predicate input name.</summary>
        public string CallbackPredicateInputName {
            get { return _callbackPredicateInputName; }
            set { SetCallbackPredicateInputName(value, SetReason.PropertyChanged); }
        }

        /// <summary>Gets or sets the callback predicate output name.</summary>
        public string CallbackPredicateOutputName {
            get { return _callbackPredicateOutputName; }
            set { SetCallbackPredicateOutputName(value, SetReason.PropertyChanged); }
        }

        /// <summary>Gets or sets the folder of this <see cref="BuiltinScriptAction" />.</summary>
        public AbstractModelFolder Folder {
            get { return _folder; }
            set { SetFolder(value, SetReason.PropertyChanged); }
        }

        /// <inheritdoc />
        public override bool IsReadOnly {
            get { return true; }
        }

        /// <inheritdoc />
        public override bool SkipNameClashing {
            get { return true; }
        }

        /// <inheritdoc />
        public override bool IsMetaObject {
            get { return true; }
        }

        /// <summary>Gets the <see cref="ESpace" /> owning this <see cref="BuiltinScriptAction" />.</summary>
        /// <value>Returns the value of <see cref="ESpace" />.</value>
        public new ESpace Parent {
            get {
                // The cast assumes the parent is an ESpace, which the kind's IsAllowedInKind
                // enforces.
                return (ESpace)GetParent();
            }
        }

        #endregion


        #region Actions that can be performed on this model elements

        /// <inheritdoc />
        public sealed override void Execute(ParentDependentAction action) {
            // The action is executed with the owning ESpace as the parent.
            action.Execute<BuiltinScriptAction>(this.Parent, this);
        }

        /// <inheritdoc />
        [DebuggerNonUserCode]
        public sealed override void Accept(Visitor visitor) {
            visitor.Visit(this);
        }

        /// <inheritdoc />
        [DebuggerNonUserCode]
        protected sealed override VisitorResult CallOnEnterOfVisitor(RecursiveVisitor visitor) {
            return visitor.OnEnter(this);
        }

        /// <inheritdoc />
        [DebuggerNonUserCode]
        protected sealed override void CallOnExitOfVisitor(RecursiveVisitor visitor) {
            visitor.OnExit(this);
        }

        /// <inheritdoc />
        public override IEnumerable<PropertyDescriptor> Properties {
            get {
                // The combined list is built once on first access and then reused.
                if (properties == null) {
                    properties = base.Properties.Concat(new PropertyDescriptor[]{
                        NamePropertyDescriptor,
                        DescriptionPropertyDescriptor,
                        IsFunctionPropertyDescriptor,
                        IsPointerPropertyDescriptor,
                        CallbackPredicateNamePropertyDescriptor,
                        CallbackPredicateInputNamePropertyDescriptor,
                        CallbackPredicateOutputNamePropertyDescriptor,
                        FolderPropertyDescriptor
                    }).ToArray();
                }

                return properties;
            }
        }

        /// <inheritdoc />
        public override PropertyDescriptor GetPropertyByName(string name) {
            // The names are compared against each descriptor's own Name, and anything unmatched
            // falls back to the base lookup.
            if (name == NamePropertyDescriptor.Name)
                return NamePropertyDescriptor;
            if (name == DescriptionPropertyDescriptor.Name)
                return DescriptionPropertyDescriptor;
            if (name == IsFunctionPropertyDescriptor.Name)
                return IsFunctionPropertyDescriptor;
            if (name == IsPointerPropertyDescriptor.Name)
                return IsPointerPropertyDescriptor;
            if (name == CallbackPredicateNamePropertyDescriptor.Name)
                return CallbackPredicateNamePropertyDescriptor;
            if (name == CallbackPredicateInputNamePropertyDescriptor.Name)
                return CallbackPredicateInputNamePropertyDescriptor;
            if (name == CallbackPredicateOutputNamePropertyDescriptor.Name)
                return CallbackPredicateOutputNamePropertyDescriptor;
            if (name == FolderPropertyDescriptor.Name)
                return FolderPropertyDescriptor;

            return base.GetPropertyByName(name);
        }

        /// <inheritdoc />
        protected override void ValidateProperties(Action<VerifyMessage> addMessage) {
            base.ValidateProperties(addMessage);
            // A description over 2000 characters produces a verification message. It is not
            // rejected when it is set.
            DescriptionPropertyDescriptor.ValidateMaxLength(this, 2000, addMessage);
        }

        #endregion


        #region Children Collections

        /// <inheritdoc />
        [DebuggerNonUserCode]
        public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type>() {
            // Each requested type maps to the child collections that may contain it at any depth.
            // Unknown types go to the ESpace element selector check.
            if (typeof(Type) == typeof(AbstractVariable)) {
                yield return InputParametersCollectionMetadata;
                yield return OutputParametersCollectionMetadata;
            } else if (typeof(Type) == typeof(IInputOrOutputParameter)) {
                yield return InputParametersCollectionMetadata;
                yield return OutputParametersCollectionMetadata;
            } else if (typeof(Type) == typeof(IInputParameter)) {
                yield return InputParametersCollectionMetadata;
            } else if (typeof(Type) == typeof(IIntermediateObject)) {
                yield return MetadataCollectionMetadata;
                yield return InputParametersCollectionMetadata;
                yield return OutputParametersCollectionMetadata;
            } else if (typeof(Type) == typeof(IObjectWithChangeTracking)) {
                yield return InputParametersCollectionMetadata;
                yield return OutputParametersCollectionMetadata;
            } else if (typeof(Type) == typeof(IObjectWithDefaultValue)) {
                yield return InputParametersCollectionMetadata;
                yield return OutputParametersCollectionMetadata;
            } else if (typeof(Type) == typeof(IObjectWithMetadata)) {
                yield return InputParametersCollectionMetadata;
                yield return OutputParametersCollectionMetadata;
            } else if (typeof(Type) == typeof(IObjectWithPropertiesReferedByName)) {
                yield return InputParametersCollectionMetadata;
                yield return OutputParametersCollectionMetadata;
            } else if (typeof(Type) == typeof(IObjectWithTypeProperty)) {
                yield return InputParametersCollectionMetadata;
                yield return OutputParametersCollectionMetadata;
            } else if (typeof(Type) == typeof(IObjectWithWritableName)) {
                yield return InputParametersCollectionMetadata;
                yield return OutputParametersCollectionMetadata;
            } else if (typeof(Type) == typeof(IParameter)) {
                yield return InputParametersCollectionMetadata;
                yield return OutputParametersCollectionMetadata;
            } else if (typeof(Type) == typeof(IReferedByName)) {
                yield return InputParametersCollectionMetadata;
                yield return OutputParametersCollectionMetadata;
            } else if (typeof(Type) == typeof(IReferenceableElement)) {
                yield return InputParametersCollectionMetadata;
                yield return OutputParametersCollectionMetadata;
            } else if (typeof(Type) == typeof(ITreeElementWithTypeHierarchyRoot)) {
                yield return InputParametersCollectionMetadata;
                yield return OutputParametersCollectionMetadata;
            } else if (typeof(Type) == typeof(IWatchable)) {
                yield return InputParametersCollectionMetadata;
                yield return OutputParametersCollectionMetadata;
            } else if (typeof(Type) == typeof(AbstractInputParameter)) {
                yield return InputParametersCollectionMetadata;
            } else if (typeof(Type) == typeof(AbstractOutputParameter)) {
                yield return OutputParametersCollectionMetadata;
            }
            else
                CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
        }

        /// <inheritdoc />
        [DebuggerNonUserCode]
        public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>() {
            if (typeof(Type) == typeof(AbstractVariable)) {
                yield return InputParametersCollectionMetadata;
                yield return OutputParametersCollectionMetadata;
            } else if (typeof(Type) == typeof(IInputOrOutputParameter)) {
                yield return InputParametersCollectionMetadata;
                yield return OutputParametersCollectionMetadata;
            } else if (typeof(Type) == typeof(IInputParameter)) {
                yield return InputParametersCollectionMetadata;
            } else if (typeof(Type) == typeof(IIntermediateObject)) {
                yield return MetadataCollectionMetadata;
            } else if (typeof(Type) == typeof(IObjectWithChangeTracking)) {
                yield return InputParametersCollectionMetadata;
                yield return OutputParametersCollectionMetadata;
            } else if (typeof(Type) == typeof(IObjectWithDefaultValue)) {
                yield return InputParametersCollectionMetadata;
                yield return OutputParametersCollectionMetadata;
            } else if (typeof(Type) == typeof(IObjectWithMetadata)) {
                yield return InputParametersCollectionMetadata;
                yield return OutputParametersCollectionMetadata;
            } else if (typeof(Type) == typeof(IObjectWithPropertiesReferedByName)) {
                yield return InputParametersCollectionMetadata;
                yield return OutputParametersCollectionMetadata;
            } else if (typeof(Type) == typeof(IObjectWithTypeProperty)) {
                yield return InputParametersCollectionMetadata;
                yield return OutputParametersCollectionMetadata;
            } else if (typeof(Type) == typeof(IObjectWithWritableName)) {
                yield return InputParametersCollectionMetadata;
                yield return OutputParametersCollectionMetadata;
            } else if (typeof(Type) == typeof(IParameter)) {
                yield return InputParametersCollectionMetadata;
                yield return OutputParametersCollectionMetadata;
            } else if (typeof(Type) == typeof(IReferedByName)) {
                yield return InputParametersCollectionMetadata;
                yield return OutputParametersCollectionMetadata;
            } else if (typeof(Type) == typeof(IReferenceableElement)) {
                yield return InputParametersCollectionMetadata;
                yield return OutputParametersCollectionMetadata;
            } else if (typeof(Type) == typeof(ITreeElementWithTypeHierarchyRoot)) {
                yield return InputParametersCollectionMetadata;
                yield return OutputParametersCollectionMetadata;
            } else if (typeof(Type) == typeof(IWatchable)) {
                yield return InputParametersCollectionMetadata;
                yield return OutputParametersCollectionMetadata;
            } else if (typeof(Type) == typeof(AbstractInputParameter)) {
                yield return InputParametersCollectionMetadata;
            } else if (typeof(Type) == typeof(AbstractOutputParameter)) {
                yield return OutputParametersCollectionMetadata;
            }
            else
                CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
        }

        /// <inheritdoc />
        public readonly static CollectionMetadata InputParametersCollectionMetadata = new CollectionMetadata(CollectionIndex.InputParameters, "InputParameters", false, false, true, false, true, true, false, null, "All", false, typeof(GenericInputParameter.Kind), false, false, false, true, false, true, false, false, false, false);
        /// <inheritdoc />
        public readonly static CollectionMetadata OutputParametersCollectionMetadata = new CollectionMetadata(CollectionIndex.OutputParameters, "OutputParameters", false, false, true, false, true, true, false, null, "All", false, typeof(GenericOutputParameter.Kind), true, false, false, true, false, true, false, false, false, false);
        /// <inheritdoc />
        public readonly static CollectionMetadata MetadataCollectionMetadata = new CollectionMetadata(CollectionIndex.Metadata, null, false, false, true, false, false, false, false, null, "All", false, typeof(AbstractMetadataKind), false, true, false, false, true, false, false, false, false, false);
        /// <summary>Gets the value of input parameters.</summary>
        ///
        /// <value>Value which won't be null.</value>
        public ISSSequence<GenericInputParameter> InputParameters {
            get {
                return _inputParameters;
            }
            private set {
                // Only register the change when the value changes
                if (_inputParameters != value) {
                    // register the change into Undo System
                    Undo.Operations.CreateChangeField(this, _inputParametersGetter, _inputParametersSetter);

                    // Change the value
                    _inputParameters = value;
                }
            }
        }
        /// <summary>Gets the value of output parameters.</summary>
        ///
        /// <value>Value which won't be null.</value>
        public ISSSequence<GenericOutputParameter> OutputParameters {
            get {
                return _outputParameters;
            }
            private set {
                // Only register the change when the value changes
                if (_outputParameters != value) {
                    // register the change into Undo System
                    Undo.Operations.CreateChangeField(this, _outputParametersGetter, _outputParametersSetter);

                    // Change the value
                    _outputParameters = value;
                }
            }
        }

        /// <summary>Gets the value of metadata.</summary>
        public ISSSequence<AbstractMetadata> Metadata {
            get {
                return _metadata;
            }
            private set {
                if (_metadata != value) {
                    // register the change into Undo System
                    Undo.Operations.CreateChangeField(this, _metadataGetter, _metadataSetter);

                    // Change the value
                    _metadata = value;
                }
            }
        }
        
        /// <summary>Merges the sequences of this object as the match.</summary>
        internal override void MergeSequencesOrder() {

            base.MergeSequencesOrder();

            // Each child sequence takes the order of the matching foreign sequence. A ChildMoved
            // update is raised only when MergeOrderWith reports that the order actually changed.
            BuiltinScriptAction match = (BuiltinScriptAction)Match.ForeignObject;

            // Null sequences and skipped collection indexes are left untouched.
            if (!Match.SkipProperty(CollectionIndex.InputParameters) && InputParameters != null && InputParameters.MergeOrderWith(match.InputParameters)) {
                OnCollectionUpdate(InputParametersCollectionMetadata, UpdateReason.ChildMoved);
            }

            if (!Match.SkipProperty(CollectionIndex.OutputParameters) && OutputParameters != null && OutputParameters.MergeOrderWith(match.OutputParameters)) {
                OnCollectionUpdate(OutputParametersCollectionMetadata, UpdateReason.ChildMoved);
            }

            if (!Match.SkipProperty(CollectionIndex.Metadata) && Metadata != null && Metadata.MergeOrderWith(match.Metadata)) {
                OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildMoved);
            }
        }
        /// <summary>Gets the value of the child collections of this <see cref="BuiltinScriptAction" />.</summary>
        /// <value>The value of the child collections of this <see cref="BuiltinScriptAction" />.</value>
        public sealed override IEnumerable<CollectionMetadata> ChildCollections {
            get {
                yield return InputParametersCollectionMetadata;
                yield return OutputParametersCollectionMetadata;
                yield return MetadataCollectionMetadata;
            }
        }

        /// <summary>Checks if the given kind is allowed in a child collection.</summary>
        /// <param name="collectionIndex">The index of the child collection.</param>
        /// <param name="childKind">The kind of the reference within the collection to be checked.</param>
        /// <returns>True if the kind is allowed in the collection.</returns>
        public override bool AcceptsKindInCollection(CollectionIndex collectionIndex, AbstractObjectKind childKind) {
            // Each collection index accepts exactly one kind family: 85 takes input parameters, 87
            // takes output parameters, and 398 takes any metadata kind. The kind must also allow
            // itself in this object.
            switch (collectionIndex) {
                case CollectionIndex.InputParameters: return childKind == GenericInputParameter.Kind.Instance && childKind.IsAllowedIn(this);
                case CollectionIndex.OutputParameters: return childKind == GenericOutputParameter.Kind.Instance && childKind.IsAllowedIn(this);
                case CollectionIndex.Metadata: return childKind is AbstractMetadataKind && childKind.IsAllowedIn(this);
                default: return base.AcceptsKindInCollection(collectionIndex, childKind);
            }
        }
        /// <summary>Gets a child collection if it is expected to exist because it was possible to create at least one child before.</summary>
        /// <param name="collectionIndex">the index <see cref="CollectionMetadata" /> identifying the collection to return.</param>
        /// <param name="skipUnloadedObjects">a boolean indicating if unloaded objects should be ignored if the child collection returned data incrementally.</param>
        /// <returns>the collection or <see langword="null" /> if that collection can't even have a single member.</returns>
        protected override ISSCollection TryGetChildCollection(CollectionIndex collectionIndex, bool skipUnloadedObjects) {
            // This returns the raw field, which may still be the shared empty sequence.
            switch (collectionIndex) {
                case CollectionIndex.InputParameters: return _inputParameters;
                case CollectionIndex.OutputParameters: return _outputParameters;
                case CollectionIndex.Metadata: return _metadata;
                default: return base.TryGetChildCollection(collectionIndex, skipUnloadedObjects);
            }
        }
        /// <summary>Initializes a child collection so that it is possible to start adding children to it.</summary>
        /// <param name="collectionIndex">the index <see cref="CollectionMetadata" /> identifying the collection to initialize.</param>
        /// <param name="capacity">The initial capacity of the collection.</param>
        internal override void InitializeCollectionDuringLoad(CollectionIndex collectionIndex, int capacity) {
            switch (collectionIndex) {
                case CollectionIndex.InputParameters:
                    // The read-only assertion is relaxed only when the feature flag allows
                    // collections with system objects to be writable, and then only for indexes
                    // that may contain them.
                    if (!FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly) {
                        DebugExtensions.MustBeTrue(_inputParameters.IsReadOnly);
                    }
                    else {
                        DebugExtensions.MustBeTrue(_inputParameters.IsReadOnly || collectionIndex.MayContainSystemObjects());
                    }

                    // An empty collection here is still the shared empty sequence from the
                    // constructor, so it is replaced by a real sequence sized to the number of
                    // children about to be loaded.
                    if (_inputParameters.IsEmpty()) {
                        _inputParameters = Collections.CreateSSSequence<GenericInputParameter>(this, InputParametersCollectionMetadata, capacity);
                    } else {
                        // It may have FromSystemStructure children created by the function TryGetChildCollection above.
                        // We need to copy ignoring the FromSystemStructure children (because we cannot delete from a read only collection and
                        // because the following code reads an XML structure coming from a file).
                        DebugExtensions.MustBeTrue(_inputParameters.All(x => x.FromSystemStructure));
                        // We always copy because the bigger the collections the bigger the likelihood it has already a large capacity
                        // and because we don't want to waste the FromSystemStructure children creating the collection with the extra capacity.
                        var oldCollection = _inputParameters;
                        // The new sequence is sized for both the existing and the loaded children.
                        // For example, 2 system children plus 3 loaded ones gives a capacity of 5,
                        // so no growth is needed while loading.
                        _inputParameters = Collections.CreateSSSequence<GenericInputParameter>(this, InputParametersCollectionMetadata, capacity + oldCollection.Count);
                        _inputParameters.AddAll(oldCollection);
                    }

                return;
                case CollectionIndex.OutputParameters:
                    // The same load rules as for the input parameters apply here to the output
                    // parameter collection at index 87.
                    if (!FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly) {
                        DebugExtensions.MustBeTrue(_outputParameters.IsReadOnly);
                    }
                    else {
                        DebugExtensions.MustBeTrue(_outputParameters.IsReadOnly || collectionIndex.MayContainSystemObjects());
                    }

                    if (_outputParameters.IsEmpty()) {
                        _outputParameters = Collections.CreateSSSequence<GenericOutputParameter>(this, OutputParametersCollectionMetadata, capacity);
                    } else {
                        // It may have FromSystemStructure children created by the function TryGetChildCollection above.
                        // We need to copy ignoring the FromSystemStructure children (because we cannot delete from a read only collection and
                        // because the following code reads an XML structure coming from a file).
                        DebugExtensions.MustBeTrue(_outputParameters.All(x => x.FromSystemStructure));
                        // We always copy because the bigger the collections the bigger the likelihood it has already a large capacity
                        // and because we don't want to waste the FromSystemStructure children creating the collection with the extra capacity.
                        var oldCollection = _outputParameters;
                        _outputParameters = Collections.CreateSSSequence<GenericOutputParameter>(this, OutputParametersCollectionMetadata, capacity + oldCollection.Count);
                        _outputParameters.AddAll(oldCollection);
                    }

                    return;
                case CollectionIndex.Metadata:
                    // The same load rules apply here to the metadata collection at index 398.
                    if (!FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly) {
                        DebugExtensions.MustBeTrue(_metadata.IsReadOnly);
                    }
                    else {
                        DebugExtensions.MustBeTrue(_metadata.IsReadOnly || collectionIndex.MayContainSystemObjects());
                    }

                    if (_metadata.IsEmpty()) {
                        _metadata = Collections.CreateSSSequence<AbstractMetadata>(this, MetadataCollectionMetadata, capacity);
                    } else {
                        // It may have FromSystemStructure children created by the function TryGetChildCollection above.
                        // We need to copy ignoring the FromSystemStructure children (because we cannot delete from a read only collection and
                        // because the following code reads an XML structure coming from a file).
                        DebugExtensions.MustBeTrue(_metadata.All(x => x.FromSystemStructure));
                        // We always copy because the bigger the collections the bigger the likelihood it has already a large capacity
                        // and because we don't want to waste the FromSystemStructure children creating the collection with the extra capacity.
                        var oldCollection = _metadata;
                        _metadata = Collections.CreateSSSequence<AbstractMetadata>(this, MetadataCollectionMetadata, capacity + oldCollection.Count);
                        _metadata.AddAll(oldCollection);
                    }

                    return;
                default: base.InitializeCollectionDuringLoad(collectionIndex, capacity); return;
            }
        }
        /// <summary>Checks if a given child collection has any children.</summary>
        /// <param name="collectionIndex">the index of the <see cref="CollectionMetadata" /> the child collection.</param>
        /// <returns>true if there are not any children in the child collection.</returns>
        public override bool ChildCollectionIsEmpty(CollectionIndex collectionIndex) {
            switch (collectionIndex) {
                case CollectionIndex.InputParameters: return InputParameters.IsEmpty();
                case CollectionIndex.OutputParameters: return OutputParameters.IsEmpty();
                case CollectionIndex.Metadata: return Metadata.IsEmpty();
                default: return base.ChildCollectionIsEmpty(collectionIndex);
            }
        }

        #region IParent<GenericInputParameter>

        /// <summary>Adds a child to this <see cref="BuiltinScriptAction" />.</summary>
        /// <param name="child">The child to be added to this <see cref="BuiltinScriptAction" />.</param>
        /// <param name="isLazyLoading">True if the child is being added during lazy loading with incremental children. This means the child was already saved in the model and it's not a new child. False if not.</param>
        void IParent<GenericInputParameter>.AddChild(GenericInputParameter child, bool isLazyLoading) {
            // Adding a parameter changes what is visible in scope, so the change runs inside
            // DoModelChangeAffectingScopeCaches. The isLazyLoading flag tells it the child already
            // existed in the saved model.
            OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () => {
                // Initialize turns the shared empty sequence into a real one owned by this object.
                // Assigning through the private setter records the swap in the undo system, so
                // undo restores the empty sequence.
                InputParameters = InputParameters.Initialize(this, InputParametersCollectionMetadata);
                DebugExtensions.AndCheckResult(((C5.IList<GenericInputParameter>)InputParameters).Add(child));
            });

            OnAfterChildAdded(child);
            OnCollectionUpdate(InputParametersCollectionMetadata, UpdateReason.ChildCreated);
        }

        /// <summary>Removes a child from this <see cref="BuiltinScriptAction" />.</summary>
        /// <param name="child">The child to be removed from this <see cref="BuiltinScriptAction" />.</param>
        void IParent<GenericInputParameter>.RemoveChild(GenericInputParameter child) {
            // The index is taken before removal because OnAfterChildRemoved needs the child's
            // former position. AndCheckResult asserts that the child is actually present.
            var indexInParent = DebugExtensions.AndCheckResult(((C5.IList<GenericInputParameter>)InputParameters).IndexOf(child));

            OwnerESpace.DoModelChangeAffectingScopeCaches(false, () => {
                ((C5.IList<GenericInputParameter>)InputParameters).RemoveAt(indexInParent);
            });

            // The collection update fires before OnAfterChildRemoved, which is the reverse of
            // AddChild, where the child hook runs before the collection update.
            OnCollectionUpdate(InputParametersCollectionMetadata, UpdateReason.ChildDeleted);
            OnAfterChildRemoved(child, indexInParent);
        }

        /// <summary>Method called when a child node of this <see cref="BuiltinScriptAction" /> is updated.</summary>
        /// <param name="child">The child that was updated.</param>
        /// <param name="originalChangeMetadata">The metadata that initiated the change. May be <see langword="null" /> if it is not known which metadata changed.</param>
        /// <param name="originalChangeMetadataOwner">The owner of the metadata that initiated the change. May be <see langword="null" /> if it is not known which metadata changed.</param>
        /// <param name="ignoreChangeTracking">If set to true the property this metadata represents won't be flagged, the rest of the logic of this method will occur.</param>
        void IParent<GenericInputParameter>.OnChildUpdate(GenericInputParameter child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking) {
            OnCollectionUpdate(InputParametersCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
            OnAfterChildUpdated(child);
        }

        /// <summary>Gets the metadata of the collection containing this child.</summary>
        /// <param name="child">The child to obtain the metadata of the collection containing it.</param>
        /// <returns>The metadata of the collection containing the child.</returns>
        CollectionMetadata IParent<GenericInputParameter>.GetChildCollectionMetadata(GenericInputParameter child) {
            return InputParametersCollectionMetadata;
        }

        /// <summary>Returns the collection that contains the given child. The child must exist, otherwise exception is thrown.</summary>
        /// <param name="child">The child within the container.</param>
        /// <returns>The collection that contains the child.</returns>
        ISSCollection<GenericInputParameter> IParent<GenericInputParameter>.GetChildCollection(GenericInputParameter child) {
            return InputParameters;
        }

        #endregion

        #region IParent<GenericOutputParameter>

        /// <summary>Adds a child to this <see cref="BuiltinScriptAction" />.</summary>
        /// <param name="child">The child to be added to this <see cref="BuiltinScriptAction" />.</param>
        /// <param name="isLazyLoading">True if the child is being added during lazy loading with incremental children. This means the child was already saved in the model and it's not a new child. False if not.</param>
        void IParent<GenericOutputParameter>.AddChild(GenericOutputParameter child, bool isLazyLoading) {
            OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () => {
                // Initialize swaps the empty output sequence for a real one before the first add.
                // The setter records that swap for undo.
                OutputParameters = OutputParameters.Initialize(this, OutputParametersCollectionMetadata);
                DebugExtensions.AndCheckResult(((C5.IList<GenericOutputParameter>)OutputParameters).Add(child));
            });

            OnAfterChildAdded(child);
            OnCollectionUpdate(OutputParametersCollectionMetadata, UpdateReason.ChildCreated);
        }

        /// <summary>Removes a child from this <see cref="BuiltinScriptAction" />.</summary>
        /// <param name="child">The child to be removed from this <see cref="BuiltinScriptAction" />.</param>
        void IParent<GenericOutputParameter>.RemoveChild(GenericOutputParameter child) {
            // The position is captured before RemoveAt so the removal notification can report
            // where the child was.
            var indexInParent = DebugExtensions.AndCheckResult(((C5.IList<GenericOutputParameter>)OutputParameters).IndexOf(child));

            OwnerESpace.DoModelChangeAffectingScopeCaches(false, () => {
                ((C5.IList<GenericOutputParameter>)OutputParameters).RemoveAt(indexInParent);
            });

            OnCollectionUpdate(OutputParametersCollectionMetadata, UpdateReason.ChildDeleted);
            OnAfterChildRemoved(child, indexInParent);
        }

        /// <summary>Method called when a child node of this <see cref="BuiltinScriptAction" /> is updated.</summary>
        /// <param name="child">The child that was updated.</param>
        /// <param name="originalChangeMetadata">The metadata that initiated the change. May be <see langword="null" /> if it is not known which metadata changed.</param>
        /// <param name="originalChangeMetadataOwner">The owner of the metadata that initiated the change. May be <see langword="null" /> if it is not known which metadata changed.</param>
        /// <param name="ignoreChangeTracking">If set to true the property this metadata represents won't be flagged, the rest of the logic of this method will occur.</param>
        void IParent<GenericOutputParameter>.OnChildUpdate(GenericOutputParameter child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking) {
            OnCollectionUpdate(OutputParametersCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
            OnAfterChildUpdated(child);
        }

        /// <summary>Gets the metadata of the collection containing this child.</summary>
        /// <param name="child">The child to obtain the metadata of the collection containing it.</param>
        /// <returns>The metadata of the collection containing the child.</returns>
        CollectionMetadata IParent<GenericOutputParameter>.GetChildCollectionMetadata(GenericOutputParameter child) {
            return OutputParametersCollectionMetadata;
        }

        /// <summary>Returns the collection that contains the given child. The child must exist, otherwise exception is thrown.</summary>
        /// <param name="child">The child within the container.</param>
        /// <returns>The collection that contains the child.</returns>
        ISSCollection<GenericOutputParameter> IParent<GenericOutputParameter>.GetChildCollection(GenericOutputParameter child) {
            return OutputParameters;
        }

        #endregion

        #region IParent<AbstractMetadata>

        /// <summary>Adds a child to this <see cref="BuiltinScriptAction" />.</summary>
        /// <param name="child">The child to be added to this <see cref="BuiltinScriptAction" />.</param>
        /// <param name="isLazyLoading">True if the child is being added during lazy loading with incremental children. This means the child was already saved in the model and it's not a new child. False if not.</param>
        void IParent<AbstractMetadata>.AddChild(AbstractMetadata child, bool isLazyLoading) {
            OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () => {
                // Initialize swaps the empty metadata sequence for a real one before the first
                // add. The setter records that swap for undo.
                Metadata = Metadata.Initialize(this, MetadataCollectionMetadata);
                DebugExtensions.AndCheckResult(((C5.IList<AbstractMetadata>)Metadata).Add(child));
            });

            OnAfterChildAdded(child);
            OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildCreated);
        }

        /// <summary>Removes a child from this <see cref="BuiltinScriptAction" />.</summary>
        /// <param name="child">The child to be removed from this <see cref="BuiltinScriptAction" />.</param>
        void IParent<AbstractMetadata>.RemoveChild(AbstractMetadata child) {
            // The index must be read before the metadata child is removed, because it is handed to
            // OnAfterChildRemoved afterwards.
            var indexInParent = DebugExtensions.AndCheckResult(((C5.IList<AbstractMetadata>)Metadata).IndexOf(child));

            OwnerESpace.DoModelChangeAffectingScopeCaches(false, () => {
                ((C5.IList<AbstractMetadata>)Metadata).RemoveAt(indexInParent);
            });

            OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildDeleted);
            OnAfterChildRemoved(child, indexInParent);
        }

        /// <summary>Method called when a child node of this <see cref="BuiltinScriptAction" /> is updated.</summary>
        /// <param name="child">The child that was updated.</param>
        /// <param name="originalChangeMetadata">The metadata that initiated the change. May be <see langword="null" /> if it is not known which metadata changed.</param>
        /// <param name="originalChangeMetadataOwner">The owner of the metadata that initiated the change. May be <see langword="null" /> if it is not known which metadata changed.</param>
        /// <param name="ignoreChangeTracking">If set to true the property this metadata represents won't be flagged, the rest of the logic of this method will occur.</param>
        void IParent<AbstractMetadata>.OnChildUpdate(AbstractMetadata child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking) {
            OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
            OnAfterChildUpdated(child);
        }

        /// <summary>Gets the metadata of the collection containing this child.</summary>
        /// <param name="child">The child to obtain the metadata of the collection containing it.</param>
        /// <returns>The metadata of the collection containing the child.</returns>
        CollectionMetadata IParent<AbstractMetadata>.GetChildCollectionMetadata(AbstractMetadata child) {
            return MetadataCollectionMetadata;
        }

        /// <summary>Returns the collection that contains the given child. The child must exist, otherwise exception is thrown.</summary>
        /// <param name="child">The child within the container.</param>
        /// <returns>The collection that contains the child.</returns>
        ISSCollection<AbstractMetadata> IParent<AbstractMetadata>.GetChildCollection(AbstractMetadata child) {
            return Metadata;
        }

        #endregion

        /// <summary>Gets the collection metadata for a given kind.</summary>
        /// <param name="kind">The kind of the child to obtain the child collection metadata.</param>
        /// <returns>The child collection metadata if the child can belong on this collection. Null otherwise.</returns>
        public override CollectionMetadata GetChildCollectionMetadataForKind(AbstractObjectKind kind) {
            // Input and output parameters match by exact kind instance. Metadata matches by kind
            // type.
            if (kind == GenericInputParameter.Kind.Instance) return InputParametersCollectionMetadata;
            if (kind == GenericOutputParameter.Kind.Instance) return OutputParametersCollectionMetadata;
            if (kind is AbstractMetadataKind) return MetadataCollectionMetadata;
            return base.GetChildCollectionMetadataForKind(kind);
        }

        #endregion


        #region Constructor

        static BuiltinScriptAction() {
            NamePropertyDescriptor = new NamePropertyDescriptor<BuiltinScriptAction>(
                new PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.Name, "Name", "Name", null, null, false, false, false, true, true, false, false, obj => null, null),
                o => NamePropertyMetadata,
                obj => obj.Name,
                (obj, val) => obj.SetName(val));
            DescriptionPropertyDescriptor = new DescriptionPropertyDescriptor<BuiltinScriptAction>(
                new PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.Description, "Description", "Description", null, null, false, false, false, true, true, true, false, obj => null, null),
                o => DescriptionPropertyMetadata,
                obj => obj.Description,
                (obj, val) => obj.Description = val);
            IsFunctionPropertyDescriptor = new BooleanPropertyDescriptor<BuiltinScriptAction>(
                new PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.Boolean, "IsFunction", "Is Function", null, null, false, false, false, true, true, false, false, obj => false, null),
                o => IsFunctionPropertyMetadata,
                obj => obj.IsFunction,
                (obj, val) => obj.IsFunction = val);
            IsPointerPropertyDescriptor = new BooleanPropertyDescriptor<BuiltinScriptAction>(
                new PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.Boolean, "IsPointer", "IsPointer", null, null, false, false, false, false, false, false, false, obj => false, null),
                o => IsPointerPropertyMetadata,
                obj => obj.IsPointer,
                (obj, val) => obj.IsPointer = val);
            CallbackPredicateNamePropertyDescriptor = new StringPropertyDescriptor<BuiltinScriptAction>(
                new PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.Text, "CallbackPredicateName", "CallbackPredicateName", null, null, false, false, false, false, false, true, false, obj => null, null),
                o => CallbackPredicateNamePropertyMetadata,
                obj => obj.CallbackPredicateName,
                (obj, val) => obj.CallbackPredicateName = val,
                false);
            CallbackPredicateInputNamePropertyDescriptor = new StringPropertyDescriptor<BuiltinScriptAction>(
                new PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.Text, "CallbackPredicateInputName", "CallbackPredicateInputName", null, null, false, false, false, false, false, true, false, obj => null, null),
                o => CallbackPredicateInputNamePropertyMetadata,
                obj => obj.CallbackPredicateInputName,
                (obj, val) => obj.CallbackPredicateInputName = val,
                false);
            CallbackPredicateOutputNamePropertyDescriptor = new StringPropertyDescriptor<BuiltinScriptAction>(
                new PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.Text, "CallbackPredicateOutputName", "CallbackPredicateOutputName", null, null, false, false, false, false, false, true, false, obj => null, null),
                o => CallbackPredicateOutputNamePropertyMetadata,
                obj => obj.CallbackPredicateOutputName,
                (obj, val) => obj.CallbackPredicateOutputName = val,
                false);
            FolderPropertyDescriptor = new ModelObjectPropertyDescriptor<BuiltinScriptAction, AbstractModelFolder>(
                new PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.ObjectReference, "Folder", "Folder", null, null, false, false, false, false, false, true, false, obj => null, null),
                o => FolderPropertyMetadata,
                obj => obj.Folder,
                (obj, val) => obj.Folder = val);
        }

        /// <summary>Constructor for the BuiltinScriptAction class.</summary>
        public BuiltinScriptAction(ESpace parent, string? name): this((IParent<BuiltinScriptAction>)parent, name) {
        }

        #endregion


        #region Serialization/Storage

        public BuiltinScriptAction(IParent<BuiltinScriptAction> parent, string name) : base(parent.AsAbstractObject)
        {
            _inputParameters = Collections.EmptySequence<GenericInputParameter>();
            _outputParameters = Collections.EmptySequence<GenericOutputParameter>();
            _metadata = Collections.EmptySequence<AbstractMetadata>();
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

        /// <summary>Empty constructor for the BuiltinScriptAction class used by deserialization.</summary>
        /// <param name="key">The primary key of the deserialized action.</param>
        private BuiltinScriptAction(ObjectKey key): base(key) {
            // The children start as shared empty sequences, not null. They are replaced by real
            // sequences only when a child is first added or loaded.
            _inputParameters = Collections.EmptySequence<GenericInputParameter>();
            _outputParameters = Collections.EmptySequence<GenericOutputParameter>();
            _metadata = Collections.EmptySequence<AbstractMetadata>();
        }
        /// <summary>Constructor of this class used for deserializing it.</summary>
        public BuiltinScriptAction(IUndoDeserializer reader): base(reader) {
            _inputParameters = Collections.EmptySequence<GenericInputParameter>();
            _outputParameters = Collections.EmptySequence<GenericOutputParameter>();
            _metadata = Collections.EmptySequence<AbstractMetadata>();

            // The fields are read directly, bypassing the setters, so no normalization, undo entry
            // or event happens during deserialization.
            reader.Read(out _name);
            reader.Read(out _description);
            reader.Read(out _isFunction);
            reader.Read(out _isPointer);
            reader.Read(out _callbackPredicateName);
            reader.Read(out _callbackPredicateInputName);
            reader.Read(out _callbackPredicateOutputName);
            reader.Read(out _folder);
            reader.Read(out _inputParameters);
            // A null sequence read from the stream is replaced by the empty sequence, so the child
            // collections are never null after deserialization.
            if (_inputParameters == null)  
                _inputParameters = Collections.EmptySequence<GenericInputParameter>();  
            reader.Read(out _outputParameters);
            if (_outputParameters == null)  
                _outputParameters = Collections.EmptySequence<GenericOutputParameter>();  
            reader.Read(out _metadata);
            if (_metadata == null)  
                _metadata = Collections.EmptySequence<AbstractMetadata>();  
        }

        /// <summary>This method serializes this object using the given binary serializer as input.</summary>
        /// <param name="writer">The serializer used to serialize this object.</param>
        public override void Serialize(IBinarySerializer writer) {
            // The base fields are written first, and each property is written only if the writer
            // asks for it through its metadata.
            base.Serialize(writer);

            if (writer.ShouldSerialize(NamePropertyMetadata)) {
                writer.Write(_name);
            }
            if (writer.ShouldSerialize(DescriptionPropertyMetadata)) {
                writer.Write(_description);
            }
            if (writer.ShouldSerialize(IsFunctionPropertyMetadata)) {
                writer.Write(_isFunction);
            }
            if (writer.ShouldSerialize(IsPointerPropertyMetadata)) {
                writer.Write(_isPointer);
            }
            if (writer.ShouldSerialize(CallbackPredicateNamePropertyMetadata)) {
                writer.Write(_callbackPredicateName);
            }
            if (writer.ShouldSerialize(CallbackPredicateInputNamePropertyMetadata)) {
                writer.Write(_callbackPredicateInputName);
            }
            if (writer.ShouldSerialize(CallbackPredicateOutputNamePropertyMetadata)) {
                writer.Write(_callbackPredicateOutputName);
            }
            if (writer.ShouldSerialize(FolderPropertyMetadata)) {
                writer.Write(_folder);
            }
            if (writer.ShouldSerialize(InputParametersCollectionMetadata)) {
                writer.Write(InputParameters);
            }
            if (writer.ShouldSerialize(OutputParametersCollectionMetadata)) {
                writer.Write(OutputParameters);
            }
            if (writer.ShouldSerialize(MetadataCollectionMetadata)) {
                writer.Write(Metadata);
            }
        }
        /// <inheritdoc />
        public override void LoadPropertyAttributes(IObjectAttributeReader loader) {
            base.LoadPropertyAttributes(loader);

            // Only these attributes are read in this pass. The callback names are read separately
            // in LoadCriticalPropertyAttributes.
            _name = loader.GetString(NamePropertyMetadata);
            _description = loader.GetString(DescriptionPropertyMetadata);
            _isFunction = loader.GetBoolean(IsFunctionPropertyMetadata); 
            _isPointer = loader.GetBoolean(IsPointerPropertyMetadata); 
            // The folder is loaded as a reference through the loader rather than as a plain value.
            _folder = loader.LoadReference<AbstractModelFolder>(this, FolderPropertyMetadata);
        }

        /// <inheritdoc />
        public override void LoadCriticalPropertyAttributes(IObjectSimpleAttributeReader loader) {
            base.LoadCriticalPropertyAttributes(loader);
            // The callback names are loaded with the critical attributes, apart from the other
            // properties.
            _callbackPredicateName = loader.GetString(CallbackPredicateNamePropertyMetadata);
            _callbackPredicateInputName = loader.GetString(CallbackPredicateInputNamePropertyMetadata);
            _callbackPredicateOutputName = loader.GetString(CallbackPredicateOutputNamePropertyMetadata);
        }

        /// <inheritdoc />
        public override void SavePropertyAttributes(IXmlSerializer saver) {
            base.SavePropertyAttributes(saver);

            if (saver.ShouldSave(this, NamePropertyMetadata)) {
                saver.AddAttribute(NamePropertyMetadata, _name);
            }

            if (saver.ShouldSave(this, DescriptionPropertyMetadata)) {
                saver.AddAttribute(DescriptionPropertyMetadata, _description);
            }

            if (saver.ShouldSave(this, IsFunctionPropertyMetadata)) {
                saver.AddAttribute(IsFunctionPropertyMetadata, _isFunction);
            }

            if (saver.ShouldSave(this, IsPointerPropertyMetadata)) {
                saver.AddAttribute(IsPointerPropertyMetadata, _isPointer);
            }

            if (saver.ShouldSave(this, CallbackPredicateNamePropertyMetadata)) {
                saver.AddAttribute(CallbackPredicateNamePropertyMetadata, _callbackPredicateName);
            }

            if (saver.ShouldSave(this, CallbackPredicateInputNamePropertyMetadata)) {
                saver.AddAttribute(CallbackPredicateInputNamePropertyMetadata, _callbackPredicateInputName);
            }

            if (saver.ShouldSave(this, CallbackPredicateOutputNamePropertyMetadata)) {
                saver.AddAttribute(CallbackPredicateOutputNamePropertyMetadata, _callbackPredicateOutputName);
            }

            if (saver.ShouldSave(this, FolderPropertyMetadata)) {
                // The folder is saved as a reference. The conditional passes null when no folder
                // is set.
                saver.SaveReference(this, FolderPropertyMetadata, null, _folder == null ? null : _folder);
            }
        }
        /// <inheritdoc />
        protected override void InnerLoadChildren(IXmlDeserializer loader) {
            base.InnerLoadChildren(loader);
            // Each child collection is loaded by its collection index: 85 for inputs, 87 for
            // outputs and 398 for metadata.
            if (loader.ShouldLoad(InputParametersCollectionMetadata)) {
                loader.LoadChildren(this, CollectionIndex.InputParameters);
            }
            if (loader.ShouldLoad(OutputParametersCollectionMetadata)) {
                loader.LoadChildren(this, CollectionIndex.OutputParameters);
            }
            if (loader.ShouldLoad(MetadataCollectionMetadata)) {
                loader.LoadChildren(this, CollectionIndex.Metadata);
            }
        }

        /// <inheritdoc />
        public override void SaveChildren(IXmlSerializer saver) {
            base.SaveChildren(saver);
            if (saver.ShouldSave(this, InputParametersCollectionMetadata)) {
                // The count is passed along with the sequence being saved.
                saver.SaveChildren(this, InputParametersCollectionMetadata, (IEnumerable<GenericInputParameter>)InputParameters, InputParameters.Count);
            }
            if (saver.ShouldSave(this, OutputParametersCollectionMetadata)) {
                saver.SaveChildren(this, OutputParametersCollectionMetadata, (IEnumerable<GenericOutputParameter>)OutputParameters, OutputParameters.Count);
            }
            if (saver.ShouldSave(this, MetadataCollectionMetadata)) {
                // Metadata is expected to be non-null here because the constructors always start
                // it as an empty sequence.
                saver.SaveChildren(this, MetadataCollectionMetadata, this.Metadata, this.Metadata!.Count);
            }
        }


        /// <inheritdoc />
        public override void ReplaceReferences(AbstractObject previousObject, AbstractObject newObject) {
            base.ReplaceReferences(previousObject, newObject);

            // Only a reference to the current folder is replaced. A replacement that is not an
            // AbstractModelFolder becomes null through the cast. ReferenceReplaced skips
            // validation.
            if (_folder != null && previousObject == _folder) {
                var value = newObject as AbstractModelFolder;
                SetFolder(value, SetReason.ReferenceReplaced);
            }
        }

        /// <inheritdoc />
        public override void CleanupReferences(AbstractObject previousObject) {

            base.CleanupReferences(previousObject);

            // This cleanup runs only while change tracking is off, and it writes the field
            // directly. It therefore creates no undo entry, sends no notification and does not
            // update the folder's referers.
            DebugExtensions.MustBeFalse(OwnerESpace.TrackChanges);

            if (_folder != null && previousObject == _folder) {
                // The field is cleared directly, without going through SetFolder.
                _folder = null;
            }
        }


        /// <inheritdoc />
        public override IEnumerable<AbstractObject> ReferedObjects {
            get {
                foreach (var referedObject in base.ReferedObjects) {
                    yield return referedObject;
                }

                if (_folder != null) {
                    yield return _folder;
                }
            }
        }



        IEnumerable<IInputParameter> IArgumentParametersProvider<IInputParameter>.Parameters {
            // The cast exposes the input sequence as a plain parameter list without copying it
            // into a new collection.
            get => InputParameters.Cast<IInputParameter>();
        }

        bool IInputOrReferenceParametersProvider<IInputParameter>.MayAddNewParameter {
            // IsReadOnly always returns true for this sealed class, so this is always false. The
            // rest of the condition is never evaluated.
            get => !IsReadOnly && AbstractObjectKind.AllowImportOf(this, GenericInputParameter.Kind.Instance, (tagName) => null);
        }

        AbstractObjectKind IInputOrReferenceParametersProvider<IInputParameter>.ParametersKind {
            get => GenericInputParameter.Kind.Instance;
        }

        IInputParameter IInputOrReferenceParametersProvider<IInputParameter>.AddNewParameter(string name, AbstractType type) {
            // Parameters can never be added through the provider interface. Any call throws.
            throw new InvalidOperationException("Cannot add parameters because the object is readonly");
        }
        #endregion

        #region Events

        /// <inheritdoc cref="AbstractObject.InnerOnAfterCollectionUpdate"/>
        protected override void InnerOnAfterCollectionUpdate(CollectionMetadata collection, UpdateReason reason) {
            base.InnerOnAfterCollectionUpdate(collection, reason);

            // *** Reacting to change in the order of the input parameters ***
            if (reason == UpdateReason.ChildMoved && collection == InputParametersCollectionMetadata) {
                ReferersOfType<ParsedExpression>().Apply(expr => expr.Rebind());
            }
        }

        /// <inheritdoc cref="AbstractObject.CallEventsForMergedProperties" />
        protected override void CallEventsForMergedProperties(Func<PropertyMetadata, bool> wasSet) {

            // After a merge, an update event is raised for each property that the merge set.
            base.CallEventsForMergedProperties(wasSet);

            if (wasSet(NamePropertyMetadata)) {
                OnPropertyUpdate(NamePropertyMetadata);
            }

            if (wasSet(DescriptionPropertyMetadata)) {
                OnPropertyUpdate(DescriptionPropertyMetadata);
            }

            if (wasSet(IsFunctionPropertyMetadata)) {
                OnPropertyUpdate(IsFunctionPropertyMetadata);
            }

            if (wasSet(IsPointerPropertyMetadata)) {
                OnPropertyUpdate(IsPointerPropertyMetadata);
            }

            if (wasSet(CallbackPredicateNamePropertyMetadata)) {
                OnPropertyUpdate(CallbackPredicateNamePropertyMetadata);
            }

            if (wasSet(CallbackPredicateInputNamePropertyMetadata)) {
                OnPropertyUpdate(CallbackPredicateInputNamePropertyMetadata);
            }

            if (wasSet(CallbackPredicateOutputNamePropertyMetadata)) {
                OnPropertyUpdate(CallbackPredicateOutputNamePropertyMetadata);
            }

            if (wasSet(FolderPropertyMetadata)) {
                OnPropertyUpdate(FolderPropertyMetadata);
            }

        }
        /// <inheritdoc cref="AbstractObject.MergeRegularProperties" />
        internal override void MergeRegularProperties(HashSet<PropertyMetadata> skippedProperties) {

            base.MergeRegularProperties(skippedProperties);
            // Match.ForeignObject is the matching object from the other model. Every property not
            // skipped is copied from it, and skipped ones are reported back through
            // skippedProperties.
            BuiltinScriptAction match = (BuiltinScriptAction)Match.ForeignObject;
            if (Match.SkipProperty(NamePropertyMetadata)) {
                skippedProperties.Add(NamePropertyMetadata);
            }
            else {
            // With SetReason.Merge, SetName skips the name-clash correction, so the merged name is
            // taken as it is.
            SetName(match.Name, SetReason.Merge);
            }

            if (Match.SkipProperty(DescriptionPropertyMetadata)) {
                skippedProperties.Add(DescriptionPropertyMetadata);
            }
            else {
            SetDescription(match.Description, SetReason.Merge);
            }

            if (Match.SkipProperty(IsFunctionPropertyMetadata)) {
                skippedProperties.Add(IsFunctionPropertyMetadata);
            }
            else {
            SetIsFunction(match.IsFunction, SetReason.Merge);
            }

            if (Match.SkipProperty(IsPointerPropertyMetadata)) {
                skippedProperties.Add(IsPointerPropertyMetadata);
            }
            else {
            SetIsPointer(match.IsPointer, SetReason.Merge);
            }

            if (Match.SkipProperty(CallbackPredicateNamePropertyMetadata)) {
                skippedProperties.Add(CallbackPredicateNamePropertyMetadata);
            }
            else {
            SetCallbackPredicateName(match.CallbackPredicateName, SetReason.Merge);
            }

            if (Match.SkipProperty(CallbackPredicateInputNamePropertyMetadata)) {
                skippedProperties.Add(CallbackPredicateInputNamePropertyMetadata);
            }
            else {
            SetCallbackPredicateInputName(match.CallbackPredicateInputName, SetReason.Merge);
            }

            if (Match.SkipProperty(CallbackPredicateOutputNamePropertyMetadata)) {
                skippedProperties.Add(CallbackPredicateOutputNamePropertyMetadata);
            }
            else {
            SetCallbackPredicateOutputName(match.CallbackPredicateOutputName, SetReason.Merge);
            }

            if (Match.SkipProperty(FolderPropertyMetadata)) {
                skippedProperties.Add(FolderPropertyMetadata);
            }
            else {
                var matchFolder = match.Folder;
                // The folder on the matched object belongs to the foreign model, so it is
                // translated to the local folder. A local folder that is a zombie is treated as no
                // folder.
                var transformedFolder = matchFolder == null ? null : (AbstractModelFolder)MatchTree.ForeignToLocal(matchFolder);
                if (transformedFolder != null && transformedFolder.IsZombie)
                    transformedFolder = null;

            // SetReason.Merge skips the folder validation in SetFolder, which only runs for
            // PropertyChanged.
            SetFolder(transformedFolder, SetReason.Merge);
            }

        }

        /// <summary>Creates a <see cref="ScopeEntry" /> for <see cref="BuiltinScriptAction" />.</summary>
        /// <param name="parent">The parent <see name="ScopeEntry" />.</param>
        /// <param name="context">The context within which this scope entry existed.</param>
        /// <returns>A newly created <see cref="ScopeEntry" /> for this object.</returns>
        public sealed override ScopeEntry AsScopeEntry(ScopeEntry parent, AbstractObject context) {
            return new BuiltinScriptActionScopeEntry(parent, context, this);
        }

        /// <inheritdoc />
        protected override ScopeCache CreateTopLevelScopeEntriesCache() {
            return new BuiltinScriptActionScopeCache(this);
        }

        /// <inheritdoc />
        protected override void InnerRefreshState(RefreshReason reason, Func<PropertyMetadata, bool>? wasSet, Func<string, IImportAdditionalData>? additionalDataGetter) {
            base.InnerRefreshState(reason, wasSet, additionalDataGetter);

            // The folder is coerced only after import or merge, where the folder may not suit this
            // object. In that case the previous value is kept.
            if (RefreshReason.ImportedObject == reason || RefreshReason.MergedObject == reason)
                FolderPropertyDescriptor.CoerceValueAndKeepPrevious(this);
        }
        #endregion

        #region IObjectWithWritableName Members

        /// <inheritdoc />
        bool IObjectWithWritableName.NameIsOptional {
            get { return false; }
        }

        PropertyDescriptor IObjectWithWritableName.NamePropertyDescriptor {
            get { return NamePropertyDescriptor; }
        }

        #endregion

        #region IObjectWithModelFolder

        IPropertyMetadata IObjectWithModelFolder.FolderPropertyMetadata {
            get { return FolderPropertyMetadata; }
        }

        #endregion

        #region IObjectWithModelFolder Members

        /// <inheritdoc />
        public override AbstractObject? CustomViewParent {
            // The custom view places this object under its folder. With no folder, this returns
            // null.
            get { return Folder; }
        }

        #endregion

        #region IReferedByName Members

        /// <inheritdoc />
        public override string GetDisplayNameUsedInReference(AbstractObject referer) {
            // A folder adds its display name as a prefix. For example, folder "Utils" and name
            // "Foo" give "Utils\Foo".
            return Folder != null ?
                Folder.DisplayName + "\\" + base.GetDisplayNameUsedInReference(referer) :
                base.GetDisplayNameUsedInReference(referer);
        }

        #endregion

        #region IObjectWithDescription Members

        PropertyMetadata IObjectWithDescription.DescriptionPropertyMetadata {
            get { return DescriptionPropertyMetadata; }
        }

        string IObjectWithDescription.CompleteDescription {
            get { return Description; }
        }

        #endregion

        /// <inheritdoc />
        protected sealed override List<IPropertyDescriptor> SpecificPropertyCollection {
            get {
                // This is cached after the first call. The children wrappers for indexes 85, 87
                // and 398 follow the eight scalar descriptors, so the editor lists the children
                // after the plain properties.
                if (specificProperties == null) {
                    specificProperties = new List<IPropertyDescriptor>{
                    NamePropertyDescriptor,
                    DescriptionPropertyDescriptor,
                    IsFunctionPropertyDescriptor,
                    IsPointerPropertyDescriptor,
                    CallbackPredicateNamePropertyDescriptor,
                    CallbackPredicateInputNamePropertyDescriptor,
                    CallbackPredicateOutputNamePropertyDescriptor,
                    FolderPropertyDescriptor,
                    (IPropertyDescriptor)new ChildrenWrapperPropertyDescriptor(CollectionIndex.InputParameters, "InputParameters"),
                    (IPropertyDescriptor)new ChildrenWrapperPropertyDescriptor(CollectionIndex.OutputParameters, "OutputParameters"),
                    (IPropertyDescriptor)new ChildrenWrapperPropertyDescriptor(CollectionIndex.Metadata, "Metadata"),
                };
                }

                return specificProperties;
            }
        }

        /// <inheritdoc />
        protected override List<IPropertyDescriptor> PropertyCollection {
            get {
                // The shared property list is built lazily on first access. The lock on the type
                // object makes concurrent first callers build it only once and see the same list
                // instance.
                lock (typeof(BuiltinScriptAction)) {
                    if (inheritedProperties == null) {
                    inheritedProperties = new List<IPropertyDescriptor>();
                    }

                    // The list is built once and cached. Inherited descriptors come first, then
                    // the specific ones, and CustomizePropertiesOrder runs last so it can reorder
                    // the combined list.
                    if (propertyCollection == null) {
                        propertyCollection = new List<IPropertyDescriptor>();
                    propertyCollection.AddRange(inheritedProperties);
                    propertyCollection.AddRange(SpecificPropertyCollection);
                        CustomizePropertiesOrder(propertyCollection);
                    }

                    return propertyCollection;
                }
            }
        }

        /// <inheritdoc />
        protected override void InnerAddModelFeaturesUsages(Action<BridaNia.MetaModel.ModelFeatures.ModelFeature, PropertyDescriptor> addUsage) {
            base.InnerAddModelFeaturesUsages(addUsage);

            // Metadata usage is reported when any metadata child has no model feature or a feature
            // other than ElementsMetadata.
            if (Metadata.Any(c => c.AbstractObjectKind.ModelFeature == null || c.AbstractObjectKind.ModelFeature != ModelFeatures.ElementsMetadata)) {
                addUsage(ModelFeatures.ElementsMetadata, null);
            }
        }

        #region Inner Classes

        private class BuiltinScriptActionScopeEntry: AbstractActionSignatureScopeEntry {
            private FunctionScopeEntryHelper helper;
            private static readonly Icon icon;
            private FunctionScopeEntryHelper Helper {
                get {
                    if (helper == null) {
                        helper = new FunctionScopeEntryHelper(this, Owner, context);
                    }

                    return helper;
                }
            }

            /// <inheritdoc />
            public override Icon Icon {
                get {
                    return icon;
                }
            }

            /// <inheritdoc />
            public override AbstractType Type {
                get {
                    // The helper builds the type from the Is Function flag, and it is created once
                    // per scope entry on first use.
                    return Helper.GetType(Owner.IsFunction, Owner);
                }
            }

            /// <inheritdoc />
            public override IFunctionScopeEntry FunctionScopeEntry {
                get {
                    // A non-function has no function scope entry, so callers get null.
                    if (Owner.IsFunction == false)
                        return null;
                    else
                        return Helper;
                }
            }

            /// <inheritdoc />
            public override string ScopeTreeFolder {
                get {
                    return "Miscellaneous";
                }
            }

            private new BuiltinScriptAction Owner {
                get {
                    return (BuiltinScriptAction)OwnerObject;
                }
            }


            /// <inheritdoc />
            public BuiltinScriptActionScopeEntry(ScopeEntry parent, AbstractObject context, BuiltinScriptAction owner) : base(parent, context, owner) {
            }

            static BuiltinScriptActionScopeEntry() {
                icon = ModelExtensions.ToIcon("ServiceStudio.Framework/Images/Function.ico");
            }
        }

        /// <summary>The Scope Entries of <see cref="AbstractObject" /> that can be referenced in a given scope of an <see cref="ESpaceKey" />.</summary>
        private class BuiltinScriptActionScopeCache: AbstractActionSignatureScopeCache {

            /// <inheritdoc />
            public override ScopeCache GetParent(AbstractObject context, PropertyDescriptor property) {
                // The scope cache is parented to the ESpace cache for script action flows,
                // whatever the context or property.
                return this.Owner.OwnerESpace.TopLevelScopeEntriesForAbstractScriptActionFlowsCache;
            }

            private BuiltinScriptAction Owner {
                get { return (BuiltinScriptAction)owner; }
            }

            /// <inheritdoc />
            public BuiltinScriptActionScopeCache(BuiltinScriptAction owner): base(owner) { }

            /// <inheritdoc />
            protected override void AddEntries() {
                base.AddEntries();

                // Input and output parameters are added as scope entries unless their collection
                // is avoided. Metadata children are never added.
                if (!AvoidEntry(BuiltinScriptAction.InputParametersCollectionMetadata)) {
                    this.Owner.InputParameters.Apply(obj => Add(obj));
                }

                if (!AvoidEntry(BuiltinScriptAction.OutputParametersCollectionMetadata)) {
                    this.Owner.OutputParameters.Apply(obj => Add(obj));
                }
            }
        }

        /// <summary>Represents the kind that defines the type of BuiltinScriptAction.</summary>
        public sealed class Kind: AbstractActionSignatureKind<BuiltinScriptAction.Kind> {
            private static readonly Icon _icon;

            /// <inheritdoc />
            public override string TagName {
                get { return "BuiltinScriptAction"; }
            }

            /// <inheritdoc />
            public override string DisplayName {
                get { return "Built-in Script Action"; }
            }

            /// <inheritdoc />
            public override Icon Icon {
                get { return _icon; }
            }

            /// <inheritdoc />
            public override bool ExcludeFromAutoDoc {
                get { return true; }
            }

            /// <inheritdoc />
            protected override AbstractObject CreateInstanceFromLoader(ObjectKey key) {
                // Loading and merging both create the object with the key-only constructor, which
                // starts every child collection empty.
                return new BuiltinScriptAction(key);
            }

            /// <inheritdoc />
            protected override AbstractObject CreateInstanceOnMerge(ObjectKey key) {
                return new BuiltinScriptAction(key);
            }

            /// <inheritdoc />
            protected override string ESpaceTreeFolder {
                get { return "Built-in Script Actions"; }
            }

            /// <inheritdoc />
            public override string ESpaceTreeTab {
                get { return "Tutorials"; }
            }

            /// <inheritdoc />
            public override string GetESpaceTreeTabForObject(AbstractObject obj) {
                return ESpaceTreeTab;
            }

            /// <inheritdoc />
            public override bool IsAllowedInKind(AbstractObjectKind? parentKind) {
                // This kind is allowed only directly under an ESpace, and the base rules must also
                // pass.
                return BaseIsAllowedInKind(parentKind) && parentKind == ESpace.Kind.Instance;
            }

            /// <inheritdoc />
            public override bool IsShownInESpaceDiffTree {
                get { return false; }
            }

            /// <inheritdoc />
            public override bool StoresTextResources {
                get { return false; }
            }

            /// <inheritdoc />
            public override bool GenerateScriptingMetadata {
                get { return false; }
            }

            /// <summary>
            /// Gets the software unit class by which <see cref = "AbstractObject" /> instances type are grouped
            /// to be compiled together or for generating  a given web api see.
            /// </summary>
            /// <value>an enumeration value indicating the way instances of this type  are grouped by.</value>
            public override BridaNia.Model.Implementation.SoftwareUnitClass SoftwareUnitClass {
                get {
                    // This value is a SoftwareUnitClass enumeration member chosen by its number.
                    return BridaNia.Model.Implementation.SoftwareUnitClass.TutorialWidgets_AbstractTopLevelWidget;
                }
            }

            /// <inheritdoc />
            public override IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> Properties {
                get {
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(BuiltinScriptAction.NamePropertyDescriptor, BuiltinScriptAction.NamePropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(BuiltinScriptAction.DescriptionPropertyDescriptor, BuiltinScriptAction.DescriptionPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(BuiltinScriptAction.IsFunctionPropertyDescriptor, BuiltinScriptAction.IsFunctionPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(BuiltinScriptAction.IsPointerPropertyDescriptor, BuiltinScriptAction.IsPointerPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(BuiltinScriptAction.CallbackPredicateNamePropertyDescriptor, BuiltinScriptAction.CallbackPredicateNamePropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(BuiltinScriptAction.CallbackPredicateInputNamePropertyDescriptor, BuiltinScriptAction.CallbackPredicateInputNamePropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(BuiltinScriptAction.CallbackPredicateOutputNamePropertyDescriptor, BuiltinScriptAction.CallbackPredicateOutputNamePropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(BuiltinScriptAction.FolderPropertyDescriptor, BuiltinScriptAction.FolderPropertyMetadata);
                }
            }

            /// <inheritdoc />
            public override IEnumerable<Triplet<string, bool, string>> RuntimeProperties {
                get {
                    // This kind exposes no runtime properties.
                    return Enumerable.Empty<Triplet<string, bool, string>>();
                }
            }

            /// <inheritdoc />
            public override IEnumerable<CollectionMetadata> Children {
                get {
                    yield return BuiltinScriptAction.InputParametersCollectionMetadata;
                    yield return BuiltinScriptAction.OutputParametersCollectionMetadata;
                    yield return BuiltinScriptAction.MetadataCollectionMetadata;
                }
            }

            static Kind() {
                _icon = ModelExtensions.ToIcon("ServiceStudio.Framework/Images/Action.ico");
            }
        }

        #endregion

    }
}
