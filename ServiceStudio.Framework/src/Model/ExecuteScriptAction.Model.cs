/*
 * Defines the ExecuteScriptAction model node: its stored state, how it is built, how it is saved
 * and loaded, and how its script-action reference is kept up to date. The static constructor
 * builds one metadata object per property and per child collection, then the property descriptors
 * that pair each metadata object with getter and setter functions. The binary serializer, the XML
 * attribute and child loaders and savers, and the deserializer constructor all consult that
 * metadata to decide what goes in or out. The fields _scriptAction and _previousScriptActionValue
 * work as a pair: reference replacement and cleanup change the reference, and Rebind uses the
 * stored previous name to bind the reference again after a rename. Arguments and Metadata are kept
 * non-null from construction onward, so the savers can take Count without checking for null.
 */
using System;
using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Serialization;

namespace ServiceStudio.Model
{
    public static partial class ScriptNodes
    {
        public sealed partial class ExecuteScriptAction : ServiceStudio.Model.Interfaces.IInputParametersConsumer
        {
            /// <summary>
            /// Static fields, assigned once in the static constructor and shared by every instance;
            /// Serialize, the XML savers and loaders, and the descriptors pass them around to
            /// identify each property.
            /// </summary>
            public static readonly PropertyMetadata NamePropertyMetadata;
            public static readonly PropertyMetadata ScriptActionPropertyMetadata;
            public static readonly PropertyMetadata PreviousScriptActionValuePropertyMetadata;
            public static readonly PropertyMetadata CustomNamePropertyMetadata;
            public static readonly PropertyMetadata CustomNameIsSuffixPropertyMetadata;
            /// <summary>
            /// Metadata for the three child collections, Arguments, Callback and Metadata, each
            /// tied to its CollectionIndex and to the kind type of its children.
            /// </summary>
            public static readonly CollectionMetadata ArgumentsCollectionMetadata;
            public static readonly CollectionMetadata CallbackCollectionMetadata;
            public static readonly CollectionMetadata MetadataCollectionMetadata;
            /// <summary>
            /// Each descriptor combines a PropertyDescriptorInfo, a function returning the matching
            /// metadata, and the accessors built in the static constructor.
            /// </summary>
            public static readonly PropertyDescriptors.NamePropertyDescriptor<ExecuteScriptAction> NamePropertyDescriptor;
            public static readonly PropertyDescriptors.ExecuteScriptActionTargetPropertyDescriptor<ExecuteScriptAction> ScriptActionPropertyDescriptor;
            public static readonly PropertyDescriptors.PreviousValuePropertyDescriptor<ExecuteScriptAction> PreviousScriptActionValuePropertyDescriptor;
            public static readonly PropertyDescriptors.StringPropertyDescriptor<ExecuteScriptAction> CustomNamePropertyDescriptor;
            public static readonly PropertyDescriptors.BooleanPropertyDescriptor<ExecuteScriptAction> CustomNameIsSuffixPropertyDescriptor;
            #region Properties

            /// <summary>
            /// These static lambdas read and write the backing fields directly, skipping the public
            /// properties and SetName that the descriptor accessors built in the static constructor
            /// go through.
            /// </summary>
            private static System.Func<ExecuteScriptAction, string> _nameGetter = (ExecuteScriptAction obj) => obj._name;
            private static System.Action<ExecuteScriptAction, string> _nameSetter = (ExecuteScriptAction obj, string val) => obj._name = val;
            private static System.Func<ExecuteScriptAction, ServiceStudio.Model.Interfaces.IExecuteScriptActionTarget> _scriptActionGetter = (ExecuteScriptAction obj) => obj._scriptAction;
            private static System.Action<ExecuteScriptAction, ServiceStudio.Model.Interfaces.IExecuteScriptActionTarget> _scriptActionSetter = (ExecuteScriptAction obj, ServiceStudio.Model.Interfaces.IExecuteScriptActionTarget val) => obj._scriptAction = val;
            private static System.Func<ExecuteScriptAction, PreviousValue> _previousScriptActionValueGetter = (ExecuteScriptAction obj) => obj._previousScriptActionValue;
            private static System.Action<ExecuteScriptAction, PreviousValue> _previousScriptActionValueSetter = (ExecuteScriptAction obj, PreviousValue val) => obj._previousScriptActionValue = val;
            private static System.Func<ExecuteScriptAction, string> _customNameGetter = (ExecuteScriptAction obj) => obj._customName;
            private static System.Action<ExecuteScriptAction, string> _customNameSetter = (ExecuteScriptAction obj, string val) => obj._customName = val;
            private static System.Func<ExecuteScriptAction, bool> _customNameIsSuffixGetter = (ExecuteScriptAction obj) => obj._customNameIsSuffix;
            private static System.Action<ExecuteScriptAction, bool> _customNameIsSuffixSetter = (ExecuteScriptAction obj, bool val) => obj._customNameIsSuffix = val;
            private static System.Func<ExecuteScriptAction, ISSCollection<Argument>> _argumentsGetter = (ExecuteScriptAction obj) => obj._arguments;
            private static System.Action<ExecuteScriptAction, ISSCollection<Argument>> _argumentsSetter = (ExecuteScriptAction obj, ISSCollection<Argument> val) => obj._arguments = val;
            private static System.Func<ExecuteScriptAction, ScriptActionCallback> _callbackGetter = (ExecuteScriptAction obj) => obj._callback;
            private static System.Action<ExecuteScriptAction, ScriptActionCallback> _callbackSetter = (ExecuteScriptAction obj, ScriptActionCallback val) => obj._callback = val;
            private static System.Func<ExecuteScriptAction, ISSSequence<AbstractMetadata>> _metadataGetter = (ExecuteScriptAction obj) => obj._metadata;
            private static System.Action<ExecuteScriptAction, ISSSequence<AbstractMetadata>> _metadataSetter = (ExecuteScriptAction obj, ISSSequence<AbstractMetadata> val) => obj._metadata = val;
            #endregion

            #region Class Constructors

            /// <summary>
            /// Metadata is built before the descriptors, and the ScriptAction descriptor before the
            /// PreviousScriptActionValue descriptor, because the latter takes the former as a
            /// constructor argument.
            /// </summary>
            static ExecuteScriptAction()
            {

                #region Property Metadata
                NamePropertyMetadata = new PropertyMetadata("Name", "Name", true, string.Empty, false, false, false, false, false, false, true, false, false, false, false, true, false, false);
                // Unlike the other property metadata, this one receives an extra function; it
                // ignores its argument and always returns the same UserScriptAction flow kind
                // instance.
                ScriptActionPropertyMetadata = new PropertyMetadata("ScriptAction", default, false, string.Empty, true, true, true, true, false, false, false, false, false, false, false, false, false, false, (obj) => ScriptFlows.AbstractScriptActionFlowKind<ScriptFlows.UserScriptAction.Kind>.Instance);
                PreviousScriptActionValuePropertyMetadata = new PropertyMetadata("PreviousScriptActionValue", "", false, string.Empty, true, false, false, false, true, false, true, false, false, false, false, false, false, true);
                CustomNamePropertyMetadata = new PropertyMetadata("CustomName", "", false, string.Empty, false, false, false, false, false, true, true, false, false, false, false, false, false, true);
                CustomNameIsSuffixPropertyMetadata = new PropertyMetadata("CustomNameIsSuffix", "", false, string.Empty, false, false, false, false, false, true, true, false, false, false, false, false, false, true);
                #endregion
                #region Collection Metadata
                // Metadata uses the base type AbstractMetadataKind as its kind, which matches the
                // `kind is AbstractMetadataKind` type test in GetChildCollectionMetadataForKind,
                // while Arguments and Callback name concrete kinds.
                ArgumentsCollectionMetadata = new CollectionMetadata(BridaNia.Model.Implementation.CollectionIndex.Arguments, null, false, false, false, false, false, false, false, null, "All", false, typeof(Argument.Kind), false, false, false, false, false, false, false, false, false, false);
                CallbackCollectionMetadata = new CollectionMetadata(BridaNia.Model.Implementation.CollectionIndex.Callback, null, false, false, true, true, false, false, false, null, "All", false, typeof(ScriptActionCallback.Kind), false, false, false, false, false, false, false, false, false, false);
                MetadataCollectionMetadata = new CollectionMetadata(BridaNia.Model.Implementation.CollectionIndex.Metadata, null, false, false, true, false, false, false, false, null, "All", false, typeof(AbstractMetadataKind), false, true, false, false, true, false, false, false, false, false);
                #endregion
                #region Property Descriptors

                // These accessors go through the public properties, and through SetName for Name.
                // Changes made through a descriptor therefore follow the same path as code that
                // sets the property itself, unlike the raw field lambdas above.
                System.Func<ExecuteScriptAction, string> nameGetter = (ExecuteScriptAction obj) => obj.Name;
                System.Action<ExecuteScriptAction, string> nameSetter = (ExecuteScriptAction obj, string val) => obj.SetName(val);
                System.Func<ExecuteScriptAction, ServiceStudio.Model.Interfaces.IExecuteScriptActionTarget> scriptActionGetter = (ExecuteScriptAction obj) => obj.ScriptAction;
                System.Action<ExecuteScriptAction, ServiceStudio.Model.Interfaces.IExecuteScriptActionTarget> scriptActionSetter = (ExecuteScriptAction obj, ServiceStudio.Model.Interfaces.IExecuteScriptActionTarget val) => obj.ScriptAction = val;
                System.Func<ExecuteScriptAction, PreviousValue> previousScriptActionValueGetter = (ExecuteScriptAction obj) => obj.PreviousScriptActionValue;
                System.Action<ExecuteScriptAction, PreviousValue> previousScriptActionValueSetter = (ExecuteScriptAction obj, PreviousValue val) => obj.PreviousScriptActionValue = val;
                System.Func<ExecuteScriptAction, string> customNameGetter = (ExecuteScriptAction obj) => obj.CustomName;
                System.Action<ExecuteScriptAction, string> customNameSetter = (ExecuteScriptAction obj, string val) => obj.CustomName = val;
                System.Func<ExecuteScriptAction, bool> customNameIsSuffixGetter = (ExecuteScriptAction obj) => obj.CustomNameIsSuffix;
                System.Action<ExecuteScriptAction, bool> customNameIsSuffixSetter = (ExecuteScriptAction obj, bool val) => obj.CustomNameIsSuffix = val;

                NamePropertyDescriptor = new ServiceStudio.Model.PropertyDescriptors.NamePropertyDescriptor<ExecuteScriptAction>(new ServiceStudio.Model.PropertyDescriptors.PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.Name, "Name", "Name", null, null, false, false, true, true, true, false, false, obj => null), o => NamePropertyMetadata, nameGetter, nameSetter);
                // The ScriptAction descriptor gets both the reference accessors and the
                // PreviousScriptActionValue accessors, so it can read and write the reference
                // together with its stored previous value.
                ScriptActionPropertyDescriptor = new ServiceStudio.Model.PropertyDescriptors.ExecuteScriptActionTargetPropertyDescriptor<ExecuteScriptAction>(new ServiceStudio.Model.PropertyDescriptors.PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.NodeReference, "ScriptAction", "Script Action", "ServiceStudio.Framework/Images/Action.ico", null, false, false, false, true, true, false, false, obj => null), o => ScriptActionPropertyMetadata, scriptActionGetter, scriptActionSetter, previousScriptActionValueGetter, previousScriptActionValueSetter);
                // Receives ScriptActionPropertyDescriptor, so this line must stay after the
                // ScriptAction descriptor is assigned; if the two were swapped, it would receive
                // null.
                PreviousScriptActionValuePropertyDescriptor = new ServiceStudio.Model.PropertyDescriptors.PreviousValuePropertyDescriptor<ExecuteScriptAction>(new ServiceStudio.Model.PropertyDescriptors.PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.PreviousValue, "PreviousScriptActionValue", "PreviousScriptActionValue", null, null, true, false, false, false, false, false, false, obj => null), o => PreviousScriptActionValuePropertyMetadata, previousScriptActionValueGetter, ScriptActionPropertyDescriptor);
                CustomNamePropertyDescriptor = new ServiceStudio.Model.PropertyDescriptors.StringPropertyDescriptor<ExecuteScriptAction>(new ServiceStudio.Model.PropertyDescriptors.PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.Text, "CustomName", "CustomName", null, null, false, false, false, false, false, true, false, obj => null), o => CustomNamePropertyMetadata, customNameGetter, customNameSetter);
                // This info's default function returns false, while the other descriptors use obj
                // => null.
                CustomNameIsSuffixPropertyDescriptor = new ServiceStudio.Model.PropertyDescriptors.BooleanPropertyDescriptor<ExecuteScriptAction>(new ServiceStudio.Model.PropertyDescriptors.PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.Boolean, "CustomNameIsSuffix", "CustomNameIsSuffix", null, null, false, false, false, false, false, false, false, obj => false), o => CustomNameIsSuffixPropertyMetadata, customNameIsSuffixGetter, customNameIsSuffixSetter);
                #endregion
            }

            /// <summary>
            /// The cast to IParent&lt;AbstractNode&gt; makes overload resolution pick the general
            /// constructor, so each typed parent overload ends up in the same initialization path.
            /// </summary>
            public ExecuteScriptAction(AbstractEntity parent, string name) : this((ServiceStudio.Model.Interfaces.IParent<AbstractNode>)parent, name)
            {
            }

            public ExecuteScriptAction(AbstractFlow parent, string name) : this((ServiceStudio.Model.Interfaces.IParent<AbstractNode>)parent, name)
            {
            }

            public ExecuteScriptAction(NRNodes.AbstractWebInteractiveContentNode parent, string name) : this((ServiceStudio.Model.Interfaces.IParent<AbstractNode>)parent, name)
            {
            }

            public ExecuteScriptAction(ServiceStudio.Model.Interfaces.IParent<AbstractNode> parent, string name) : base(parent)
            {
                // Both collections start empty rather than null. Code such as SaveChildren can
                // then read Count and enumerate them without null checks.
                _arguments = Collections.EmptyCollection<Argument>();
                _metadata = Collections.EmptySequence<AbstractMetadata>();
                // SetName and OnAfterInit run inside the write lock. The finally block releases
                // the lock even if either call throws.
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
            /// This key-only constructor sets up only the empty collections; it neither sets a name
            /// nor calls OnAfterInit.
            /// </summary>
            private ExecuteScriptAction(BridaNia.ObjectKeys.ObjectKey key) : base(key)
            {
                _arguments = Collections.EmptyCollection<Argument>();
                _metadata = Collections.EmptySequence<AbstractMetadata>();
            }

            /// <summary>
            /// Constructor for the new api
            /// </summary>
            /// <remarks>The parent still is an Interface cause when it's converted to XML we want to have the freedom
            /// to add it to a node, single property or child collection.</remarks>
            [ModelAPIConstructor]
            internal ExecuteScriptAction(ServiceStudio.Model.Interfaces.IParent<AbstractNode> parent, BridaNia.ObjectKeys.ObjectKey key, string name) : base(parent, key)
            {
                // Same initialization as the public parent-and-name constructor, but the base
                // receives an explicit key as well as the parent.
                _arguments = Collections.EmptyCollection<Argument>();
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
            #endregion

            #region Deserializer Constructor
            /// <summary>
            /// Deserializer constructor. Used to deserialize the Keys and the Properties that are a subset of Keys.
            /// </summary>
            public ExecuteScriptAction(ServiceStudio.Undo.IUndoDeserializer reader) : base(reader)
            {
                // The collections are set to empty first, and a read below may overwrite them with
                // null.
                _arguments = Collections.EmptyCollection<Argument>();
                _metadata = Collections.EmptySequence<AbstractMetadata>();
                // Fields are read in the same order Serialize writes them: name, script action,
                // previous value, custom name, suffix flag, arguments, callback, metadata.
                // Reordering either side would shift every later value.
                reader.Read(out _name);
                reader.Read(out _scriptAction);
                reader.Read(out _previousScriptActionValue);
                reader.Read(out _customName);
                reader.Read(out _customNameIsSuffix);
                reader.Read(out _arguments);
                // A null collection read from the stream is replaced with an empty one, keeping
                // the non-null invariant. Callback gets no such fallback and may stay null.
                if (_arguments == null) { _arguments = Collections.EmptyCollection<Argument>(); }
                reader.Read(out _callback);
                reader.Read(out _metadata);
                // Same null-to-empty fallback for the Metadata sequence.
                if (_metadata == null) { _metadata = Collections.EmptySequence<AbstractMetadata>(); }
            }
            #endregion

            #region Serializer

            /// <summary>
            /// Serializes this instance of ExecuteScriptAction using the Serializer.
            /// </summary>
            public override void Serialize(ServiceStudio.Serialization.IBinarySerializer writer)
            {
                // Base state is written first, matching the deserializer constructor, which reads
                // base state through base(reader) before its own fields.
                base.Serialize(writer);
                // The name is written only for undo streams. Every other field below is written
                // only when writer.ShouldSerialize accepts its metadata.
                if (writer.ForUndo) { writer.Write(_name); }
                // The cast to ISSSerializable selects the Write overload for serializable objects,
                // both for the reference target here and for Callback below.
                if (writer.ShouldSerialize(ScriptActionPropertyMetadata)) { writer.Write((ServiceStudio.Serialization.ISSSerializable)_scriptAction); }
                if (writer.ShouldSerialize(PreviousScriptActionValuePropertyMetadata)) { writer.Write(_previousScriptActionValue); }
                if (writer.ShouldSerialize(CustomNamePropertyMetadata)) { writer.Write(_customName); }
                if (writer.ShouldSerialize(CustomNameIsSuffixPropertyMetadata)) { writer.Write(_customNameIsSuffix); }
                // Arguments and Metadata are written through their public properties rather than
                // the backing fields.
                if (writer.ShouldSerialize(ArgumentsCollectionMetadata)) { writer.Write(Arguments); }
                if (writer.ShouldSerialize(CallbackCollectionMetadata)) { writer.Write((ServiceStudio.Serialization.ISSSerializable)Callback); }
                if (writer.ShouldSerialize(MetadataCollectionMetadata)) { writer.Write(Metadata); }
            }
            #endregion

            #region Attribute Loader

            /// <summary>
            /// Loads properties from the persistence Model. This is only used by the XML loader.
            /// </summary>
            public override void LoadPropertyAttributes(ServiceStudio.Serialization.IObjectAttributeReader loader)
            {
                base.LoadPropertyAttributes(loader);
                // The reference is resolved by the loader from this object and the ScriptAction
                // metadata. The name is not read in this method.
                _scriptAction = loader.LoadReference<ServiceStudio.Model.Interfaces.IExecuteScriptActionTarget>(this, ScriptActionPropertyMetadata);
                // The previous value is read independently of whether the reference above
                // resolved, so both fields can be non-null after loading.
                _previousScriptActionValue = loader.GetPreviousValue(PreviousScriptActionValuePropertyMetadata);
                _customName = loader.GetString(CustomNamePropertyMetadata);
                _customNameIsSuffix = loader.GetBoolean(CustomNameIsSuffixPropertyMetadata);
            }

            /// <summary>
            /// Saves properties to the persistence Model. This is only used by the XML saver.
            /// </summary>
            public override void SavePropertyAttributes(ServiceStudio.Serialization.IXmlSerializer saver)
            {
                base.SavePropertyAttributes(saver);
                // The name is added as an attribute only when the saver is a doc saver.
                if (saver.IsDocSaver)
                {
                    saver.AddAttribute(NamePropertyMetadata, Name);
                }
                if (saver.ShouldSave(this, ScriptActionPropertyMetadata))
                {
                    // SaveReference gets both the reference metadata and the previous-value
                    // metadata. The `?.` passes null when no target is set.
                    saver.SaveReference(this, ScriptActionPropertyMetadata, PreviousScriptActionValuePropertyMetadata, _scriptAction?.AsAbstractObject);
                }
                // The previous value is written as its own attribute only when one is stored and
                // there is no current reference. Example: with a previous value whose name is
                // "Foo" and _scriptAction null, the attribute is written; once a target is set,
                // only SaveReference above runs.
                if (saver.ShouldSave(this, PreviousScriptActionValuePropertyMetadata) && (_previousScriptActionValue != null) && (_scriptAction == null))
                {
                    saver.AddAttribute(PreviousScriptActionValuePropertyMetadata, _previousScriptActionValue);
                }
                // Custom name and suffix flag are each saved only when the saver accepts their
                // metadata.
                if (saver.ShouldSave(this, CustomNamePropertyMetadata))
                {
                    saver.AddAttribute(CustomNamePropertyMetadata, _customName);
                }
                if (saver.ShouldSave(this, CustomNameIsSuffixPropertyMetadata))
                {
                    saver.AddAttribute(CustomNameIsSuffixPropertyMetadata, _customNameIsSuffix);
                }
            }
            #endregion

            #region Children loader

            /// <remarks>
            /// Children are added in the same order they have been saved, so serializer must persist ordered accordingly
            /// </remarks>
            protected override void InnerLoadChildren(ServiceStudio.Serialization.IXmlDeserializer loader)
            {
                // Base children are loaded first, then Arguments, Callback and Metadata, in the
                // same order SaveChildren writes them.
                base.InnerLoadChildren(loader);
                if (loader.ShouldLoad(ArgumentsCollectionMetadata))
                {
                    loader.LoadChildren(this, BridaNia.Model.Implementation.CollectionIndex.Arguments);
                }
                if (loader.ShouldLoad(CallbackCollectionMetadata))
                {
                    loader.LoadChildren(this, BridaNia.Model.Implementation.CollectionIndex.Callback);
                }
                if (loader.ShouldLoad(MetadataCollectionMetadata))
                {
                    loader.LoadChildren(this, BridaNia.Model.Implementation.CollectionIndex.Metadata);
                }
            }
            #endregion

            #region Children saver

            /// <remarks>
            /// Children are added in the same order they have been loaded, so serializer must persist ordered accordingly
            /// </remarks>
            public override void SaveChildren(ServiceStudio.Serialization.IXmlSerializer saver)
            {
                base.SaveChildren(saver);
                if (saver.ShouldSave(this, ArgumentsCollectionMetadata))
                {
                    // Arguments are sorted by Key before saving, so the output order does not
                    // depend on the in-memory order. Metadata below is saved in its collection
                    // order. The count is passed alongside each sequence.
                    saver.SaveChildren(this, ArgumentsCollectionMetadata, System.Linq.Enumerable.OrderBy(Arguments, o => o.Key), Arguments.Count);
                }
                if (saver.ShouldSave(this, CallbackCollectionMetadata))
                {
                    // Callback is a single child, so it goes through SaveChild rather than
                    // SaveChildren.
                    saver.SaveChild(this, CallbackCollectionMetadata, Callback);
                }
                if (saver.ShouldSave(this, MetadataCollectionMetadata))
                {
                    saver.SaveChildren(this, MetadataCollectionMetadata, Metadata, Metadata.Count);
                }
            }
            #endregion

            #region Replacing References

            /// <summary>
            /// Replace a referenced AbstractObject with another
            /// </summary>
            /// <param name="previousObject">Object previously referenced.</param>
            /// <param name="newObject">New value of referenced Object.</param>
            public override void ReplaceReferences(AbstractObject previousObject, AbstractObject newObject)
            {
                // Only the current script-action target is handled here. newObject is cast with
                // `as`, so a replacement that is null or does not implement
                // IExecuteScriptActionTarget sets the reference to null. The change goes through
                // SetScriptAction with SetReason.ReferenceReplaced rather than a direct field
                // write.
                base.ReplaceReferences(previousObject, newObject);
                if ((_scriptAction != null) && (previousObject == _scriptAction.AsAbstractObject))
                {
                    ServiceStudio.Model.Interfaces.IExecuteScriptActionTarget referenced = newObject as ServiceStudio.Model.Interfaces.IExecuteScriptActionTarget;
                    SetScriptAction(referenced, SetReason.ReferenceReplaced);
                }
            }
            /// <summary>
            /// Clean all references to an AbstractObject
            /// </summary>
            /// <remarks>Only use this if you know what you're doing!</remarks>
            public override void CleanupReferences(AbstractObject previousObject)
            {
                base.CleanupReferences(previousObject);
                // The field below is cleared directly, not through SetScriptAction, and this
                // assertion requires change tracking of the owning eSpace to be off when that
                // happens.
                global::BridaNia.RuntimeCommon.DebugExtensions.MustBeFalse(OwnerESpace.TrackChanges);
                if ((_scriptAction != null) && (previousObject == _scriptAction.AsAbstractObject))
                {
                    // Only the reference is cleared; PreviousScriptActionValue is left as it was.
                    _scriptAction = null;
                }
            }

            #endregion

            #region Referred Objects
            /// <summary>
            /// Returns the objects referred by this instance.
            /// </summary>
            public override System.Collections.Generic.IEnumerable<AbstractObject> ReferedObjects
            {
                get
                {
                    // A lazy iterator: the base referred objects come first, then the
                    // script-action target if one is set. The sequence is rebuilt on every
                    // enumeration.
                    foreach (var referredObj in base.ReferedObjects)
                    {
                        yield return referredObj;
                    }
                    if (_scriptAction != null) { yield return _scriptAction.AsAbstractObject; }
                }
            }
            #endregion

            #region IArgumentParametersConsumer interface

            /// <inheritdoc cref="ServiceStudio.Model.Interfaces.IArgumentParametersConsumer{IInputParameter}.OnBeforeSynchronizeArguments"/>
            object ServiceStudio.Model.Interfaces.IArgumentParametersConsumer<ServiceStudio.Model.Interfaces.IInputParameter>.OnBeforeSynchronizeArguments()
            {
                // No state is carried across argument synchronization: this returns null and the
                // matching after-hook does nothing with what it receives.
                return null;
            }

            /// <inheritdoc cref="ServiceStudio.Model.Interfaces.IArgumentParametersConsumer{IInputParameter}.OnAfterSynchronizeArguments"/>
            void ServiceStudio.Model.Interfaces.IArgumentParametersConsumer<ServiceStudio.Model.Interfaces.IInputParameter>.OnAfterSynchronizeArguments(object stateBeforeSynchronization)
            {
            }

            /// <inheritdoc cref="ServiceStudio.Model.Interfaces.IArgumentParametersConsumer{IInputParameter}.Arguments"/>
            System.Collections.Generic.IEnumerable<ServiceStudio.Model.Interfaces.IArgument<ServiceStudio.Model.Interfaces.IInputParameter>> ServiceStudio.Model.Interfaces.IArgumentParametersConsumer<ServiceStudio.Model.Interfaces.IInputParameter>.Arguments
            { get { return System.Linq.Enumerable.Cast<ServiceStudio.Model.Interfaces.IArgument<ServiceStudio.Model.Interfaces.IInputParameter>>(Arguments); } }

            /// <inheritdoc cref="ServiceStudio.Model.Interfaces.IArgumentParametersConsumer{IInputParameter}.ParametersProvider"/>
            ServiceStudio.Model.Interfaces.IArgumentParametersProvider<IInputParameter> ServiceStudio.Model.Interfaces.IArgumentParametersConsumer<ServiceStudio.Model.Interfaces.IInputParameter>.ParametersProvider { get { return ScriptAction; } }

            /// <inheritdoc cref="ServiceStudio.Model.Interfaces.IArgumentParametersConsumer{IInputParameter}.ParametersProviderPropertyDescriptor"/>
            ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor ServiceStudio.Model.Interfaces.IArgumentParametersConsumer<ServiceStudio.Model.Interfaces.IInputParameter>.ParametersProviderPropertyDescriptor { get { return ScriptActionPropertyDescriptor; } }

            /// <inheritdoc cref="ServiceStudio.Model.Interfaces.IArgumentParametersConsumer{IInputParameter}.PreviousParametersProviderValue"/>
            ServiceStudio.Model.PreviousValue ServiceStudio.Model.Interfaces.IArgumentParametersConsumer<ServiceStudio.Model.Interfaces.IInputParameter>.PreviousParametersProviderValue { get { return PreviousScriptActionValue; } }

            /// <inheritdoc cref="ServiceStudio.Model.Interfaces.IArgumentParametersConsumer{IInputParameter}.CreateNewArgument"/>
            ServiceStudio.Model.Interfaces.IArgument<ServiceStudio.Model.Interfaces.IInputParameter> ServiceStudio.Model.Interfaces.IArgumentParametersConsumer<ServiceStudio.Model.Interfaces.IInputParameter>.CreateNewArgument()
            { return new Argument(this); }
            #endregion

            #region IInputParameterConsumer interface
            /// <summary>
            /// IInputParameters of this consumer. Can be <see langword="null"/>
            /// </summary>
            ServiceStudio.Model.Interfaces.IInputParametersProvider ServiceStudio.Model.Interfaces.IInputParametersConsumer.ParametersProvider { get { return ScriptAction; } }

            #endregion

            #region IObjectWithPropertiesReferedByName methods

            /// <summary>
            /// Rebinds the available references by name by using the renamedObject
            /// </summary>
            /// <param name="renamedObj">The renamed reference by this object </param>
            /// <returns>It returns true when a proper rebind was made</returns>
            bool ServiceStudio.Model.Interfaces.IObjectWithPropertiesReferedByName.Rebind(ServiceStudio.Model.Interfaces.IReferedByName renamedObj)
            {
                // Starts as true, so a rename whose name does not match the stored previous name
                // counts as success and changes nothing. Example: stored previous name "Foo",
                // renamed object "Bar" gives true with no change.
                bool success = true;
                // Two names are compared case-insensitively: the object's own name and the name it
                // is referred by from this object. Both must match the stored previous value
                // before the reference is rebound.
                var renamedObjUsedNameInRef = renamedObj.AsAbstractObject.GetNameUsedInReference(this);
                var renamedObjName = renamedObj.AsAbstractObject.Name;
                if (PreviousScriptActionValue != null && BridaNia.RuntimeCommon.StringUtils.EqualsIgnoreCase(renamedObjName, PreviousScriptActionValue.PreviousName))
                {
                    var reference = renamedObj as ServiceStudio.Model.Interfaces.IExecuteScriptActionTarget;
                    // A name match on an object that does not implement IExecuteScriptActionTarget
                    // is reported as failure, and nothing is changed.
                    if (reference == null)
                    {
                        success = false;
                    }
                    else if (BridaNia.RuntimeCommon.StringUtils.EqualsIgnoreCase(renamedObjUsedNameInRef, PreviousScriptActionValue.PreviousNameUsedInReference) && ScriptActionPropertyDescriptor.IsValid(this, renamedObj) && IsValidValueForPropertyRebind(ScriptActionPropertyDescriptor, renamedObj))
                    {
                        // On success the reference is set through the ScriptAction property and
                        // the previous value is cleared, which also removes the name from
                        // UnboundReferencesNames. Example: previous name "ShowMsg", renamed object
                        // "showmsg" whose reference name also matches and that passes both
                        // validity checks becomes the new target.
                        ScriptAction = reference;
                        PreviousScriptActionValue = null;
                    }
                    else
                    {
                        // A failed reference-name or validity check leaves both fields unchanged
                        // and returns false.
                        success = false;
                    }
                }
                return success;
            }

            /// <summary>
            /// The list of names of unbound references. Renaming a reference to one of these names will attempt to perform a rebinding on this object.
            /// </summary>
            System.Collections.Generic.IEnumerable<System.String> ServiceStudio.Model.Interfaces.IObjectWithPropertiesReferedByName.UnboundReferencesNames
            {
                get
                {
                    // Yields at most one name, the stored previous name, and only while a previous
                    // value is held.
                    if (PreviousScriptActionValue != null) { yield return PreviousScriptActionValue.PreviousName; }
                }
            }
            #endregion
        }
    }
}
