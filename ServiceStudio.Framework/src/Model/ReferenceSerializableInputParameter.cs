/*
 * Defines a reference serializable input parameter with two extra properties, Hidden and
 * OriginalKey. Each has a setter method that does nothing when the value is unchanged. Otherwise,
 * under the write lock, it records an undo field change, assigns the value and raises a property
 * update. Hidden drives two inherited behaviours, validation skipping and user visibility.
 * Properties and name lookup expose both descriptors, but validation checks only OriginalKey.
 */
using ServiceStudio.CopyPaste;
using BridaNia.RuntimeCommon;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using ServiceStudio.Commands;
using ServiceStudio.DragDrop;
using ServiceStudio.Hashes;
using ServiceStudio.Import;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Scope;
using ServiceStudio.Merge;
using ServiceStudio.Undo;
using ServiceStudio.PluginAPI.Commands;
using ServiceStudio.Serialization;
using ServiceStudio.UserSettings;
using ServiceStudio.Verify;
using AbstractObject = ServiceStudio.Model.AbstractObject;
using IPropertyMetadata = BridaNia.MetaModel.IPropertyMetadata;
using Task = System.Threading.Tasks.Task;
using ServiceStudio.Model.Interfaces;
using System.Linq;
using ServiceStudio.WeakReferences;
using static ServiceStudio.Undo.Operations;
using System.Threading.Tasks;
using ServiceStudio.Model;
using BridaNia.MetaModel.Enumerations;
using BridaNia.Model;

namespace ServiceStudio.Model
{
    public static partial class Variables
    {
        public sealed partial class ReferenceSerializableInputParameter : AbstractSerializableInputParameter, ISignatureVisibleReferenceElement
        {
            /// <summary>
            /// Defaults to false, so a new parameter is visible to the user and is validated.
            /// </summary>
            private bool _hidden;
            private BridaNia.ObjectKeys.ObjectKey _originalKey;
            /// <summary>
            /// Per-instance cache of base descriptors followed by Hidden and OriginalKey.
            /// </summary>
            private IEnumerable<PropertyDescriptor> properties;
            /// <summary>
            /// Returns the shared Instance of the kind generic over this type's Kind.
            /// </summary>
            public sealed override Variables.AbstractSerializableInputParameterKind AbstractSerializableInputParameterKind =>
                Variables.AbstractSerializableInputParameterKind<Variables.ReferenceSerializableInputParameter.Kind>.Instance;
            private void SetHidden(System.Boolean value, SetReason reason)
            {
                // An equal value returns here with no lock, undo record or event.
                if (_hidden != value) {
                    EnterWriteLock();
                    try {
                        // The undo record is created before the assignment, while the getter still
                        // returns the old flag.
                        Operations.CreateChangeField(this, _hiddenGetter, _hiddenSetter, HiddenPropertyDescriptor.PropertyCSharpType);
                        _hidden = value;
                        OnPropertyUpdate(HiddenPropertyMetadata);
                    } finally {
                        ExitWriteLock();
                    }
                }
            }
            private void SetOriginalKey(BridaNia.ObjectKeys.ObjectKey value, SetReason reason)
            {
                // Same pattern as SetHidden: nothing happens for an equal key; otherwise the undo
                // record, assignment and update all run under the write lock.
                if (_originalKey != value) {
                    EnterWriteLock();
                    try {
                        Operations.CreateChangeField(this, _originalKeyGetter, _originalKeySetter, OriginalKeyPropertyDescriptor.PropertyCSharpType);
                        _originalKey = value;
                        OnPropertyUpdate(OriginalKeyPropertyMetadata);
                    } finally {
                        ExitWriteLock();
                    }
                }
            }
            public System.Boolean Hidden
            {
                get
                {
                    return _hidden;
                }
                set
                {
                    SetHidden(value, SetReason.PropertyChanged);
                }
            }
            public BridaNia.ObjectKeys.ObjectKey OriginalKey
            {
                get
                {
                    return _originalKey;
                }
                set
                {
                    SetOriginalKey(value, SetReason.PropertyChanged);
                }
            }
            /// <summary>
            /// A hidden parameter skips validation and is not user visible. Setting Hidden to true
            /// therefore flips both results together.
            /// </summary>
            public override bool SkipValidation => Hidden;
            public override bool IsUserVisible => !Hidden;
            /// <summary>
            /// The cast requires the parent to implement the generic parent interface for this
            /// type.
            /// </summary>
            public IParent<Variables.ReferenceSerializableInputParameter> Parent => (IParent<Variables.ReferenceSerializableInputParameter>)GetParent();
            /// <summary>
            /// Hands the action the typed parent together with this parameter.
            /// </summary>
            public sealed override void Execute(ParentDependentAction action) =>
                action.Execute(Parent, this);
            [DebuggerNonUserCode]
            public sealed override void Accept(Visitor visitor) =>
                visitor.Visit(this);
            [DebuggerNonUserCode]
	        protected sealed override VisitorResult CallOnEnterOfVisitor(RecursiveVisitor visitor)
            {
                // Double dispatch: passing this selects the visitor overload for this concrete
                // type.
                return visitor.OnEnter(this);
            }
            [DebuggerNonUserCode]
	        protected sealed override void CallOnExitOfVisitor(RecursiveVisitor visitor)
            {
                visitor.OnExit(this);
            }
            public override IEnumerable<PropertyDescriptors.PropertyDescriptor> Properties
            {
                get
                {
                    if (properties == null) {
                        // Order is the base descriptors, then Hidden, then OriginalKey; with n
                        // base descriptors the cached array holds n + 2.
                        properties = base.Properties.Concat(
                            HiddenPropertyDescriptor,
                            OriginalKeyPropertyDescriptor).ToArray();
                    }
                    return properties!;
                }
            }
            public override Model.PropertyDescriptors.PropertyDescriptor GetPropertyByName(string name)
            {
                // Both added names are matched here before the base lookup handles the rest.
                if (name == HiddenPropertyDescriptor.Name)
                    return HiddenPropertyDescriptor;
                if (name == OriginalKeyPropertyDescriptor.Name)
                    return OriginalKeyPropertyDescriptor;
                return base.GetPropertyByName(name);
            }
            protected override void ValidateProperties(Action<VerifyMessage> addMessage)
            {
                base.ValidateProperties(addMessage);

                // Only OriginalKey gets a mandatory check here; Hidden is a boolean and has none.
                OriginalKeyPropertyDescriptor.ValidateMandatory(this, addMessage);
            }
            /// <summary>
            /// Returns the given type unchanged, so every type is accepted.
            /// </summary>
            public AbstractType FilterValidType(AbstractType type) =>
                type;
            public override sealed IEnumerable<CollectionMetadata> ChildCollections
            {
                get
                {
                    // The default-value collection is the only child collection reported.
                    yield return AbstractScopedVariableWithDefaultValue.DefaultValueCollectionMetadata;
                }
            }
        }
    }
}
