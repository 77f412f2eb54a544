/*
 * Holds the UserScriptAction's editable state and routes every change through guarded setters.
 * Each setter first normalizes or compares the value, then takes the write lock, registers an undo
 * field change, assigns, raises a property update, and releases the lock in a finally block. The
 * public properties call these setters with PropertyChanged, which turns on name-clash resolution
 * and folder validation. Setters reached with other reasons skip those steps. The remaining
 * members dispatch visitors and actions, expose the six own property descriptors by list and by
 * name, and cap the description length during validation.
 */
using ServiceStudio.ExpressionParser;
using ServiceStudio.Hashes;
using ServiceStudio.Import;
using ServiceStudio.Model;
using ServiceStudio.PluginAPI;
using ServiceStudio.Scope;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.WeakReferences;
using System;
using System.Collections.Generic;
using System.Linq;
using ScriptFlows = ServiceStudio.Model.ScriptFlows;
using ServiceStudio.Model.PropertyDescriptors;
// Generated code
namespace ServiceStudio.Model
{
    public static partial class ScriptFlows
    {
        public sealed partial class UserScriptAction : ScriptFlows.AbstractScriptActionFlow, Interfaces.IExecuteScriptActionTarget, Interfaces.IAction, Interfaces.ICallable, Interfaces.IInputParametersProvider, Interfaces.IReferedByName, Interfaces.IReferedInScope, Interfaces.IObjectWithCustomizableIcon, Interfaces.IObjectWithDescription, Interfaces.IObjectWithWritableName, Interfaces.IObjectWithModelFolder, Interfaces.IReferer
        {
            /// <summary>
            /// Per-instance cache of base plus own descriptors, filled on the first read of
            /// Properties.
            /// </summary>
            private IEnumerable<PropertyDescriptor> properties;
            #region ScriptFlow abstract implementation
            /// <inheritdoc />
            public sealed override AbstractScriptActionFlowKind AbstractScriptActionFlowKind
            {
                get
                {
                    // Returns the shared instance for this flow's Kind, not a new object per call.
                    return ScriptFlows.AbstractScriptActionFlowKind<ScriptFlows.UserScriptAction.Kind>.Instance;
                }
            }
            #endregion // ScriptFlow abstract implementation
            #region Property setters
            /// <inheritdoc />
            private void SetName(string value, SetReason reason)
            {
                // Normalizing before the comparison means a value that only differs by newlines or
                // emptiness leaves the name unchanged.
                value = BridaNia.RuntimeCommon.StringUtils.FixEmptyStringAndRemoveNewLines(value);
                // Only user edits are passed through NameClash; merge and other reasons keep the
                // incoming name as given.
                if (reason == SetReason.PropertyChanged)
                {
                    value = NameClash(this, value);
                }
                if (_name != value)
                {
                    EnterWriteLock();
                    try
                    {
                        // The espace can suppress the before-change callback; when it runs, it
                        // gets the old name, the new value and the reason.
                        if (OwnerESpace.SkipOnBeforeNameChange == false)
                        {
                            CallOnBeforeNameChange(Name, value, reason);
                        }
                        // The undo change is created before the assignment, while the field still
                        // holds the old value.
                        Undo.Operations.CreateChangeField(this, _nameGetter, _nameSetter, NamePropertyDescriptor.PropertyCSharpType);
                        _name = value;
                        OnPropertyUpdate(NamePropertyMetadata);
                    }
                    finally
                    {
                        // The finally block releases the write lock even if a callback, the undo
                        // step or the update throws.
                        ExitWriteLock();
                    }
                }
            }
            /// <inheritdoc />
            private void SetDescription(string value, SetReason reason)
            {
                // Unlike Name, newlines in a description are normalized, not removed.
                value = BridaNia.RuntimeCommon.StringUtils.FixEmptyStringAndNormalizeNewLines(value);
                if (_description != value)
                {
                    EnterWriteLock();
                    try
                    {
                        Undo.Operations.CreateChangeField(this, _descriptionGetter, _descriptionSetter, DescriptionPropertyDescriptor.PropertyCSharpType);
                        _description = value;
                        OnPropertyUpdate(DescriptionPropertyMetadata);
                    }
                    finally
                    {
                        ExitWriteLock();
                    }
                }
            }
            /// <inheritdoc />
            private void SetIsFunction(bool value, SetReason reason)
            {
                if (_isFunction != value)
                {
                    EnterWriteLock();
                    try
                    {
                        Undo.Operations.CreateChangeField(this, _isFunctionGetter, _isFunctionSetter, IsFunctionPropertyDescriptor.PropertyCSharpType);
                        _isFunction = value;
                        OnPropertyUpdate(IsFunctionPropertyMetadata);
                    }
                    finally
                    {
                        ExitWriteLock();
                    }
                }
            }
            /// <inheritdoc />
            private void SetImage(Byte[] value, SetReason reason)
            {
                // Arrays are compared by reference, so a new array with identical bytes still
                // counts as a change and is recorded.
                if (_image != value)
                {
                    EnterWriteLock();
                    try
                    {
                        Undo.Operations.CreateChangeField(this, _imageGetter, _imageSetter, ImagePropertyDescriptor.PropertyCSharpType);
                        _image = value;
                        OnPropertyUpdate(ImagePropertyMetadata);
                    }
                    finally
                    {
                        ExitWriteLock();
                    }
                }
            }
            /// <inheritdoc />
            private void SetHasValidations(bool value, SetReason reason)
            {
                if (_hasValidations != value)
                {
                    EnterWriteLock();
                    try
                    {
                        Undo.Operations.CreateChangeField(this, _hasValidationsGetter, _hasValidationsSetter, HasValidationsPropertyDescriptor.PropertyCSharpType);
                        _hasValidations = value;
                        OnPropertyUpdate(HasValidationsPropertyMetadata);
                    }
                    finally
                    {
                        ExitWriteLock();
                    }
                }
            }
            /// <inheritdoc />
            private void SetFolder(AbstractModelFolder value, SetReason reason)
            {
                // Casting to object makes this a reference comparison of the two folders.
                if (((object)_folder) != value)
                {
                    EnterWriteLock();
                    try
                    {
                        // Only user edits are validated, and ValidateFolderChange may replace the
                        // value through the ref parameter.
                        if (reason == SetReason.PropertyChanged)
                        {
                            ValidateFolderChange(ref value);
                        }
                        // The old folder is kept so it can drop this object as a referer once the
                        // new folder has it.
                        var oldValue = _folder;
                        Undo.Operations.CreateChangeField(this, _folderGetter, _folderSetter, FolderPropertyDescriptor.PropertyCSharpType);
                        _folder = value;
                        if (_folder != null)
                        {
                            // The new folder gains this referer before the old one loses it.
                            _folder.AddReferer(this);
                        }
                        if (oldValue != null)
                        {
                            oldValue.RemoveReferer(this);
                        }
                        OnPropertyUpdate(FolderPropertyMetadata);
                    }
                    finally
                    {
                        ExitWriteLock();
                    }
                }
            }
            #endregion // Property setters
            #region Properties
            /// <inheritdoc />
            public sealed override string Name
            {
                get
                {
                    return _name;
                }
            }
            /// <inheritdoc />
            public void SetName(string value)
            {
                // Passes PropertyChanged, so a clashing name is adjusted by NameClash before it is
                // stored.
                SetName(value, SetReason.PropertyChanged);
            }
            public String Description
            { get { return _description; } set { SetDescription(value, SetReason.PropertyChanged); } }
            public Boolean IsFunction
            { get { return _isFunction; } set { SetIsFunction(value, SetReason.PropertyChanged); } }
            public Byte[] Image
            { get { return _image; } set { SetImage(value, SetReason.PropertyChanged); } }
            public Boolean HasValidations
            {
                get
                {
                    // TryEnter does not wait: if refreshing is not allowed now or the command lock
                    // is taken, the cached value is returned without a refresh.
                    if (OwnerESpace.CanRefreshCachePropertiesNow && System.Threading.Monitor.TryEnter(typeof(ServiceStudio.Commands.Command)))
                    {
                        try
                        {
                            RefreshCacheProperties();
                        }
                        finally
                        {
                            System.Threading.Monitor.Exit(typeof(ServiceStudio.Commands.Command));
                        }
                    }
                    return _hasValidations;
                }
                // Only this class can set the flag; the refresh above is the expected way it
                // changes.
                private set
                { SetHasValidations(value, SetReason.PropertyChanged); }
            }
            public AbstractModelFolder Folder
            { get { return _folder; } set { SetFolder(value, SetReason.PropertyChanged); } }
            public ESpace Parent
            {
                // The cast throws if the parent is not an ESpace, and gives null if there is no
                // parent.
                get { return ((ESpace)GetParent()); }
            }
            #endregion // Properties
            #region Execution and visiting
            /// <inheritdoc/>
            public sealed override void Execute(ParentDependentAction action)
            {
                // Hands the parent espace and this action to the action, which decides what to
                // run.
                action.Execute(Parent, this);
            }
            /// <inheritdoc />
            [System.Diagnostics.DebuggerNonUserCode]
            public sealed override void Accept(Visitor visitor)
            {
                visitor.Visit(this);
            }
            /// <inheritdoc />
            [System.Diagnostics.DebuggerNonUserCode]
            protected sealed override VisitorResult CallOnEnterOfVisitor(RecursiveVisitor visitor)
            {
                return visitor.OnEnter(this);
            }
            /// <inheritdoc />
            [System.Diagnostics.DebuggerNonUserCode]
            protected sealed override void CallOnExitOfVisitor(RecursiveVisitor visitor)
            {
                visitor.OnExit(this);
            }
            #endregion
            #region Complex property handling
            /// <inheritdoc />
            public override IEnumerable<PropertyDescriptor> Properties
            {
                get
                {
                    // Built once per instance: the base descriptors followed by the six own ones,
                    // copied to an array.
                    if (properties == null)
                    {
                        properties = base.Properties.Concat(new PropertyDescriptor[] {
                            NamePropertyDescriptor, DescriptionPropertyDescriptor, IsFunctionPropertyDescriptor, ImagePropertyDescriptor, HasValidationsPropertyDescriptor, FolderPropertyDescriptor
                         }).ToArray();
                    }
                    return properties;
                }
            }
            /// <inheritdoc />
            public override PropertyDescriptor GetPropertyByName(string name)
            {
                // Own property names are checked first; any other name falls through to the base
                // lookup.
                if (name == NamePropertyDescriptor.Name)
                {
                    return NamePropertyDescriptor;
                }
                else if (name == DescriptionPropertyDescriptor.Name)
                {
                    return DescriptionPropertyDescriptor;
                }
                else if (name == IsFunctionPropertyDescriptor.Name)
                {
                    return IsFunctionPropertyDescriptor;
                }
                else if (name == ImagePropertyDescriptor.Name)
                {
                    return ImagePropertyDescriptor;
                }
                else if (name == HasValidationsPropertyDescriptor.Name)
                {
                    return HasValidationsPropertyDescriptor;
                }
                else if (name == FolderPropertyDescriptor.Name)
                {
                    return FolderPropertyDescriptor;
                }
                else
                {
                    return base.GetPropertyByName(name);
                }
            }
            /// <inheritdoc />
            protected override void ValidateProperties(Action<ServiceStudio.Verify.VerifyMessage> addMessage)
            {
                base.ValidateProperties(addMessage);
                // Adds a message when the description is longer than 2000 characters.
                DescriptionPropertyDescriptor.ValidateMaxLength(this, 2000, addMessage);
            }
            #endregion // Complex property handling
            #region IObjectWithCustomizableIcon
            /// <inheritdoc />
            PropertyDescriptor Interfaces.IObjectWithCustomizableIcon.ImagePropertyDescriptor
            {
                get
                {
                    return ImagePropertyDescriptor;
                }
            }
            #endregion
        }
    }
}
