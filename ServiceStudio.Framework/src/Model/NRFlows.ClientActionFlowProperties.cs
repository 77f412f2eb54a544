/*
 * Adapts a client action flow to the BridaNia logic API and owns its Folder property. Explicit
 * interface members wrap the flow's parameter, variable and node collections in API views, and
 * they create new model objects from API keys. The API Folder setter converts the incoming folder
 * and then goes through the same SetFolder path as the public property. SetFolder runs under the
 * write lock, validates the change, records undo, moves the referer link between folders and
 * raises the property update. The Folder descriptor is added to the inherited property list and to
 * name lookup.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using BridaNia.Model;
using BridaNia.RuntimeCommon;
using ServiceStudio.Import;
using ServiceStudio.Model;
using ServiceStudio.Model.API.V1;
using static ServiceStudio.Model.Variables;
using ServiceStudio.Properties;
using ServiceStudio.Serialization;
using ServiceStudio.Verify;

namespace ServiceStudio.Model {
    public static partial class NRFlows {
        public sealed partial class ClientActionFlow : AbstractClientActionFlow, BridaNia.Model.Logic.IClientAction, BridaNia.Model.Logic.IAction
        {
            /// <summary>
            /// The undo change record receives this getter and setter pair so that it can read and
            /// write _folder directly, without going back through SetFolder.
            /// </summary>
            private static readonly Func<ClientActionFlow, AbstractModelFolder> _folderGetter = obj => obj._folder;
            private static readonly Action<ClientActionFlow, AbstractModelFolder> _folderSetter = (obj, val) => obj._folder = val;
            private AbstractModelFolder _folder;
            /// <summary>
            /// Lazily built cache for the Properties getter; it stays null until the first read.
            /// </summary>
            private IEnumerable<PropertyDescriptors.PropertyDescriptor> properties;
            /// <summary>
            /// The view is given a delegate that reads InputParameters when it is invoked, not the
            /// collection itself, along with an identity conversion from GenericInputParameter to
            /// IInputParameter.
            /// </summary>
            ISequence<IInputParameter> BridaNia.Model.Logic.IAction.InputParameters {
                get {
                    return new API.SequenceOfModelObjects<IInputParameter, Variables.GenericInputParameter>(() => InputParameters, c => c);
                }
            }

            ISequence<ILocalVariable> BridaNia.Model.Logic.IAction.LocalVariables {
                get {
                    return new API.SequenceOfModelObjects<ILocalVariable, Variables.LocalVariable>(() => LocalVariables, c => c);
                }
            }

            /// <summary>
            /// OfType filters the nodes, so any node that does not implement IActionNode is left
            /// out of the API view.
            /// </summary>
            IEnumerable<BridaNia.Model.Logic.Nodes.IActionNode> BridaNia.Model.Logic.IAction.Nodes
            {
                get {
                    return Nodes.OfType<BridaNia.Model.Logic.Nodes.IActionNode>();
                }
            }

            ISequence<IOutputParameter> BridaNia.Model.Logic.IAction.OutputParameters
            {
                get {
                    return new API.SequenceOfModelObjects<IOutputParameter, Variables.GenericOutputParameter>(() => OutputParameters, c => c);
                }
            }

            /// <summary>
            /// Each Create member builds a model object owned by this flow, using the given name
            /// and the API key converted by ToObjectKey.
            /// </summary>
            IInputParameter BridaNia.Model.Logic.IAction.CreateInputParameter(string name, BridaNia.Model.IKey key) {
                return new Variables.GenericInputParameter(this, ToObjectKey(key), name);
            }

            ILocalVariable BridaNia.Model.Logic.IAction.CreateLocalVariable(string name, BridaNia.Model.IKey key) {
                return new Variables.LocalVariable(this, ToObjectKey(key), name);
            }

            T BridaNia.Model.Logic.IAction.CreateNode<T>(string name, BridaNia.Model.IKey key) {
                // AtDefaultPosition gives the new node its default placement before it is
                // returned.
                return API.ModelFactory.Create<T>(this, ToObjectKey(key), name).AtDefaultPosition();
            }

            IOutputParameter BridaNia.Model.Logic.IAction.CreateOutputParameter(string name, BridaNia.Model.IKey key) {
                return new Variables.GenericOutputParameter(this, ToObjectKey(key), name);
            }

            /// <summary>
            /// These signature views are filtered enumerables, not ISequence wrappers, so they
            /// offer reading only.
            /// </summary>
            IEnumerable<IInputParameterSignature> BridaNia.Model.Logic.IActionSignature.InputParameters
            {
                get {
                    return InputParameters.OfType<IInputParameterSignature>();
                }
            }

            IEnumerable<IOutputParameterSignature> BridaNia.Model.Logic.IActionSignature.OutputParameters
            {
                get {
                    return OutputParameters.OfType<IOutputParameterSignature>();
                }
            }

            BridaNia.Model.IFolder BridaNia.Model.Logic.IClientAction.Folder {
                get {
                    return (BridaNia.Model.IFolder)Folder;
                }
                set {
                    // The API hands over a BridaNia folder, and TryCast turns it into the model
                    // folder type, naming "Folder" for its failure handling, before it goes
                    // through the normal Folder setter with its validation and undo.
                    Folder = this.TryCast<AbstractModelFolder>(value, "Folder");
                }
            }

            BridaNia.Model.IFolderSignature BridaNia.Model.Logic.IClientActionSignature.Folder
            {
                get {
                    return Folder;
                }
            }

            /// <summary>
            /// Every flow of this class returns the same shared kind instance.
            /// </summary>
            public sealed override AbstractClientActionFlowKind AbstractClientActionFlowKind {
                get {
                    return AbstractClientActionFlowKind<Kind>.Instance;
                }
            }

            /// <summary>
            /// Setting the same folder again returns at once, so it takes no lock, records no undo
            /// and raises no update.
            /// </summary>
            void SetFolder(AbstractModelFolder value, SetReason reason) {
                if (_folder != value) {
                    EnterWriteLock();
                    try {
                        // Validation runs only for PropertyChanged. ValidateFolderChange takes the
                        // value by ref and may replace it before it is stored.
                        if (reason == SetReason.PropertyChanged)
                            ValidateFolderChange(ref value);
                        var oldValue = _folder;

                        // The undo record is made before the assignment, while _folder still holds
                        // the old folder.
                        ServiceStudio.Undo.Operations.CreateChangeField(this, _folderGetter, _folderSetter, FolderPropertyDescriptor.PropertyCSharpType);
                        _folder = value;
                        // The referer bookkeeping follows the assignment: the new folder gains
                        // this flow and the old one loses it. A null folder on either side is
                        // skipped, so clearing the folder only removes the link.
                        if (_folder != null) _folder.AddReferer(this);
                        if (oldValue != null) oldValue.RemoveReferer(this);
                        OnPropertyUpdate(FolderPropertyMetadata);
                    } finally {
                        ExitWriteLock();
                    }
                }
            }

            public AbstractModelFolder Folder {
                get {
                    return _folder;
                }
                set {
                    SetFolder(value, SetReason.PropertyChanged);
                }
            }

            public new ESpace Parent {
                get {
                    return (ESpace)GetParent();
                }
            }

            /// <summary>
            /// Passes the owning eSpace and this flow to the action, so the action can work with
            /// both.
            /// </summary>
            public sealed override void Execute(ParentDependentAction action) {
                action.Execute(Parent, this);
            }

            [System.Diagnostics.DebuggerNonUserCode]
            public sealed override void Accept(Visitor visitor) {
                visitor.Visit(this);
            }

            [System.Diagnostics.DebuggerNonUserCode]
            protected sealed override VisitorResult CallOnEnterOfVisitor(RecursiveVisitor visitor) {
                 return visitor.OnEnter(this);
            }

            [System.Diagnostics.DebuggerNonUserCode]
            protected sealed override void CallOnExitOfVisitor(RecursiveVisitor visitor) {
                visitor.OnExit(this);
            }

            public override IEnumerable<PropertyDescriptors.PropertyDescriptor> Properties {
                get {
                    // The inherited descriptors are built once, with the Folder descriptor
                    // appended last. ToArray fixes the result so later reads reuse the array.
                    if (properties == null) properties = base.Properties.Concat(FolderPropertyDescriptor).ToArray();
                    return properties;
                }
            }

            public override PropertyDescriptors.PropertyDescriptor GetPropertyByName(string name) {
                // The Folder name is checked before the base lookup, so this descriptor is found
                // here first.
                if (name == FolderPropertyDescriptor.Name) {
                    return FolderPropertyDescriptor;
                }

                return base.GetPropertyByName(name);
            }

            /// <summary>
            /// This adds no folder-specific checks and relies only on the inherited validation.
            /// </summary>
            protected override void ValidateProperties(Action<VerifyMessage> addMessage)
            {
                base.ValidateProperties(addMessage);
            }
        }
    }
}
