/*
 * Adds a Folder reference to system server actions and exposes them through the platform's IFlow,
 * IFlowSignature and ISystemEvent interfaces. The folder field is changed only through SetFolder.
 * SetFolder validates the value, records an undo step, swaps the referer registration from the old
 * folder to the new one and raises a property update. The folder also travels through the
 * Properties list, binary serialization, the undo deserializer, and XML load and save, each gated
 * by FolderPropertyMetadata. The interface members wrap the action's own collections and create
 * parameters, variables and nodes parented to it.
 */
using ServiceStudio.Model.Interfaces;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.WeakReferences;
using ServiceStudio.PluginAPI.Commands;
using BridaNia.Model.Implementation;
using ServiceStudio.Verify;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using System;
using System.IO;
using System.Linq;
using System.Collections.Generic;
using BridaNia.RuntimeCommon;
using BridaNia.Model.Logic;
using BridaNia.Model.Enumerations;
using BridaNia.MetaModel.Enumerations;
using BridaNia.ObjectKeys;
using ServiceStudio.CopyPaste;
using ServiceStudio.Model.API;
using ServiceStudio.Model.API.V1;
using static ServiceStudio.Model.Nodes;
using ServiceStudio.Model.PropertyDescriptors;
using static ServiceStudio.Model.Variables;
using IKey = BridaNia.Model.IKey;
using IMetadata = BridaNia.Model.IMetadata;

namespace ServiceStudio.Model
{
    public static partial class Flows
    {
        public abstract partial class AbstractSystemServerAction : AbstractSystemAction, BridaNia.Model.IFlow, BridaNia.Model.IFlowSignature, BridaNia.Model.Logic.ISystemEvent
        {
            /// <summary>
            /// Always set through SetFolder at run time so referer bookkeeping and undo stay in
            /// step; the deserializing constructor and LoadPropertyAttributes assign it directly.
            /// </summary>
            private AbstractModelFolder _folder;
            /// <summary>
            /// Cache for the Properties list, built on first access and reused afterwards.
            /// </summary>
            private IEnumerable<PropertyDescriptor> properties;
            /// <summary>
            /// The static getter and setter let the undo system read and restore _folder without
            /// going through SetFolder.
            /// </summary>
            private static readonly Func<AbstractSystemServerAction, AbstractModelFolder> _folderGetter = obj => obj._folder;
            private static readonly Action<AbstractSystemServerAction, AbstractModelFolder> _folderSetter = (obj, val) => obj._folder = val;

            /// <summary>
            /// This metadata object is the key that the serializers' ShouldSerialize, ShouldSave
            /// and LoadReference checks and OnPropertyUpdate use for the Folder property.
            /// </summary>
            public static readonly PropertyMetadata FolderPropertyMetadata = new PropertyMetadata("Folder", "Folder", true, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, true, null);

            /// <summary>
            /// The descriptor's getter and setter go through the Folder property, so edits made
            /// through the descriptor also run validation and undo recording.
            /// </summary>
            public static readonly ModelObjectPropertyDescriptor<AbstractSystemServerAction, AbstractModelFolder> FolderPropertyDescriptor =
                new ModelObjectPropertyDescriptor<AbstractSystemServerAction, AbstractModelFolder>(
                    new PropertyDescriptorInfo(PropertyType.ModelFolder, "Folder", "Folder", null, null, false, false, false, false, false, true, false, obj => null, null),
                    o => FolderPropertyMetadata,
                    obj => obj.Folder,
                    (obj, val) => obj.Folder = val);

            #region Interface BridaNia.Model.IFlow

            string BridaNia.Model.IFlow.CreatedBy { get { return CreatedBy; } set { CreatedBy = value; } }
            string BridaNia.Model.IFlow.Description { get { return Description; } set { Description = value; } }
            string BridaNia.Model.IFlow.LastMergedBy { get { return LastMergedBy; } set { LastMergedBy = value; } }
            DateTime BridaNia.Model.IFlow.LastMergedDate { get { return LastMergedDate; } set { LastMergedDate = value; } }
            string BridaNia.Model.IFlow.LastModifiedBy { get { return LastModifiedBy; } set { LastModifiedBy = value;  } }
            DateTime BridaNia.Model.IFlow.LastModifiedDate { get { return LastModifiedDate; } set { LastModifiedDate = value; } }
            IEnumerable<string> BridaNia.Model.IFlow.TextResourcesIds { get { return GetTextResourcesIds(); } }

            BridaNia.Model.ISequence<IMetadata> BridaNia.Model.IFlow.Metadata => new SequenceOfModelObjects<IMetadata, AbstractMetadata>(() => Metadata, c => c);

            IEnumerable<BridaNia.Model.ITextResource> BridaNia.Model.IFlow.TextResources => TextResources?.Resources ?? Enumerable.Empty<BridaNia.Model.ITextResource>();
            T BridaNia.Model.IFlow.CreateMetadata<T>(string name, string managedBy)
            {
                return Model.API.ModelFactory.Create<T>(this, null, name, managedBy);
            }

            void BridaNia.Model.IFlow.CreateOrUpdateTranslation(BridaNia.Model.Enumerations.Culture culture, string id, string value)
            {
                CreateOrUpdateTranslation(culture.ToCultureInfo(), id, value);
            }

            void BridaNia.Model.IFlow.SetTranslationBehavior(string id, BridaNia.Model.Enumerations.TranslationBehavior behavior)
            {
                CreateOrUpdateTranslationBehavior(id, behavior);
            }

            #endregion

            #region Interface BridaNia.Model.Logic.ISystemEvent

            /// <summary>
            /// Each call returns a new wrapper whose delegate reads InputParameters live; c =&gt; c
            /// exposes each GenericInputParameter as the interface type.
            /// </summary>
            BridaNia.Model.ISequence<BridaNia.Model.IInputParameter> BridaNia.Model.Logic.ISystemEvent.InputParameters => new SequenceOfModelObjects<BridaNia.Model.IInputParameter, GenericInputParameter>(() => InputParameters, c => c);
            BridaNia.Model.ISequence<BridaNia.Model.ILocalVariable> BridaNia.Model.Logic.ISystemEvent.LocalVariables => new SequenceOfModelObjects<BridaNia.Model.ILocalVariable, LocalVariable>(() => LocalVariables, c => c);
            IEnumerable<BridaNia.Model.Logic.Nodes.IActionNode> BridaNia.Model.Logic.ISystemEvent.Nodes => Nodes.OfType<BridaNia.Model.Logic.Nodes.IActionNode>();
            BridaNia.Model.ISequence<BridaNia.Model.IOutputParameter> BridaNia.Model.Logic.ISystemEvent.OutputParameters => new SequenceOfModelObjects<BridaNia.Model.IOutputParameter, GenericOutputParameter>(() => OutputParameters, c => c);

            BridaNia.Model.IInputParameter BridaNia.Model.Logic.ISystemEvent.CreateInputParameter(string name, BridaNia.Model.IKey key)
            {
                // The cast requires the concrete subclass to implement
                // IParent<GenericInputParameter>; otherwise it throws InvalidCastException.
                return new GenericInputParameter((IParent<GenericInputParameter>)this, ToObjectKey(key), name);
            }

            BridaNia.Model.ILocalVariable BridaNia.Model.Logic.ISystemEvent.CreateLocalVariable(string name, BridaNia.Model.IKey key)
            {
                return new LocalVariable((IParent<LocalVariable>)this, ToObjectKey(key), name);
            }

            T BridaNia.Model.Logic.ISystemEvent.CreateNode<T>(string name, BridaNia.Model.IKey key)
            {
                // The factory creates the node under this action with the converted key, and
                // AtDefaultPosition then places it on the canvas.
                return Model.API.ModelFactory.Create<T>(this, ToObjectKey(key), name).AtDefaultPosition();
            }

            BridaNia.Model.IOutputParameter BridaNia.Model.Logic.ISystemEvent.CreateOutputParameter(string name, BridaNia.Model.IKey key)
            {
                return new GenericOutputParameter((IParent<GenericOutputParameter>)this, ToObjectKey(key), name);
            }

            #endregion

            #region Interface BridaNia.Model.IFlowSignature

            /// <summary>
            /// The name can be read through IFlowSignature, but setting it always throws
            /// InvalidOperationException.
            /// </summary>
            string BridaNia.Model.IFlowSignature.Name { get { return Name; } set { throw new InvalidOperationException("Property Name is not writable"); } }

            #endregion

            public abstract AbstractSystemServerActionKind AbstractSystemServerActionKind { get; }

            /// <summary>
            /// Sealed so subclasses supply only the server-specific kind and the inherited kind
            /// follows it.
            /// </summary>
            public sealed override AbstractSystemActionKind AbstractSystemActionKind { get { return AbstractSystemServerActionKind; } }

            private void SetFolder(AbstractModelFolder value, SetReason reason)
            {
                // The casts to object force reference comparison, so an overloaded equality
                // operator cannot skip or force the change; assigning the same instance does
                // nothing.
                if ((object)_folder != (object)value)
                {
                    EnterWriteLock();
                    try
                    {
                        // Only user-driven changes are validated, and ValidateFolderChange may
                        // replace the value through ref, so the folder stored is the validated
                        // one.
                        if (reason == SetReason.PropertyChanged)
                        {
                            ValidateFolderChange(ref value);
                        }

                        var oldValue = _folder;

                        // The undo step is recorded before the field changes, so undo can restore
                        // the old folder through _folderSetter.
                        ServiceStudio.Undo.Operations.CreateChangeField(this, _folderGetter, _folderSetter, FolderPropertyDescriptor.PropertyCSharpType);

                        _folder = value;

                        // The new folder is registered as referred to before the old one is
                        // released; either may be null, and then its step is skipped.
                        if (_folder != null)
                            _folder.AddReferer(this);

                        if (oldValue != null)
                            oldValue.RemoveReferer(this);

                        // Listeners are notified after the field and the referers are updated,
                        // still inside the write lock.
                        this.OnPropertyUpdate(FolderPropertyMetadata);
                    }
                    finally
                    {
                        ExitWriteLock();
                    }
                }
            }
            /// <summary>
            /// Setting the property always counts as PropertyChanged, so external assignments are
            /// validated.
            /// </summary>
            public AbstractModelFolder Folder { get { return _folder; } set { SetFolder(value, SetReason.PropertyChanged); } }

            /// <summary>
            /// The cast throws InvalidCastException if the parent is not an ESpace.
            /// </summary>
            public ESpace Parent { get { return (ESpace)GetParent(); } }

            public sealed override void Execute(ParentDependentAction action)
            {
                action.Execute(Parent, this);
            }

            //this is the list that will be returned when we access the Properties property of this class
            // let us cache the result: make a single array for all the properties including all the properties of the base class
            public override IEnumerable<PropertyDescriptor> Properties => properties ??= base.Properties.Concat(FolderPropertyDescriptor).ToArray();

            public override PropertyDescriptor GetPropertyByName(string name) //this virtual method allow us to access to a property descriptor by its name
            {
                // The Folder descriptor is matched by name first; every other name falls through
                // to the base lookup.
                if (name == FolderPropertyDescriptor.Name)
                    return FolderPropertyDescriptor;

                return base.GetPropertyByName(name);
            }

            #region Constructors
            /// <summary>
            /// Routes an ESpace parent through the IParent constructor, so ESpace must implement
            /// IParent&lt;AbstractSystemServerAction&gt; or the cast throws.
            /// </summary>
            protected AbstractSystemServerAction(ESpace parent) : this((IParent<AbstractSystemServerAction>)parent) { }

            protected AbstractSystemServerAction(IParent<AbstractSystemServerAction> parent)
                : base(parent.AsAbstractObject)
            {
                EnterWriteLock();
                try
                {
                }
                finally
                {
                    ExitWriteLock();
                }
            }

            /// <summary>
            /// The key-only constructor passes straight to the base, takes no write lock and leaves
            /// the folder null.
            /// </summary>
            protected AbstractSystemServerAction(BridaNia.ObjectKeys.ObjectKey key)
                : base(key)
            {
            }

            protected internal AbstractSystemServerAction(IParent<AbstractSystemServerAction> parent, BridaNia.ObjectKeys.ObjectKey key)
                : base(parent.AsAbstractObject, key)
            {
                EnterWriteLock();
                try
                {
                }
                finally
                {
                    ExitWriteLock();
                }
            }

            //needed for UndoSystem
            protected AbstractSystemServerAction(IUndoDeserializer reader)
                : base(reader)
            {
                // The folder is read after the base constructor has consumed its own state, and it
                // is assigned directly, so no referer is registered and no undo step is recorded.
                reader.Read(out _folder);
            }
            #endregion

            protected override void ValidateProperties(Action<VerifyMessage> addMessage)
            {
                // Adds no checks of its own; the folder is not validated here.
                base.ValidateProperties(addMessage);
            }

            public override void Serialize(IBinarySerializer writer)
            {
                base.Serialize(writer);
                // The folder is written after the base state and only when the writer asks for
                // this metadata.
                if (writer.ShouldSerialize(FolderPropertyMetadata))
                    writer.Write(_folder);
            }

            public override void LoadPropertyAttributes(IObjectAttributeReader loader)
            {
                base.LoadPropertyAttributes(loader);
                // The loaded reference is assigned directly, bypassing SetFolder, so neither
                // validation nor an undo record runs on load.
                _folder = loader.LoadReference<AbstractModelFolder>(this, FolderPropertyMetadata);
            }


            public override void SavePropertyAttributes(IXmlSerializer saver)
            {
                base.SavePropertyAttributes(saver);
                // Saved only when the saver asks for it; a null folder is passed through as null.
                if (saver.ShouldSave(this, FolderPropertyMetadata))
                    saver.SaveReference(this, FolderPropertyMetadata, null, _folder == null ? null : _folder);
            }
        }
    }
}
