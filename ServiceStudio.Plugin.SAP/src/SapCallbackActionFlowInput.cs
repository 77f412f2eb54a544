/*
 * Defines the model object for an input parameter of an SAP callback action flow, a
 * CustomActionInput tied to the SapCallbackActionFlowInputDescriptor singleton. The nested kind
 * class creates instances during load, merge or insertion under a parent, and ConcreteKind returns
 * that kind's shared instance. SapCallbackActionFlow.CreateSapCallbackActionFlowInput constructs
 * these with the flow as parent.
 */
using ServiceStudio.Model;
using ServiceStudio.Model.Types;
using static ServiceStudio.Model.Variables;
using ServiceStudio.PluginAPI.Descriptors;
using ServiceStudio.PluginAPI.Descriptors.Properties;
using ServiceStudio.Undo;
using System;
using BridaNia.ObjectKeys;
using BridaNia.Model;
using ServiceStudio.Plugin.SAP;
using ServiceStudio.Plugin.SAP.Enumerations;

internal sealed class SapCallbackActionFlowInput : CustomActionInput, ISapCallbackActionFlowInput
{
    /// <summary>
    /// Factory the model calls to create SapCallbackActionFlowInput objects; load and merge supply
    /// only a key, while insertion supplies a parent and name.
    /// </summary>
    public class SapCallbackActionFlowInputKind : CustomActionInput.Kind
    {
        protected override AbstractObject CreateInstanceFromLoader(ObjectKey key)
        {
            return new SapCallbackActionFlowInput(key);
        }

        protected override AbstractObject CreateInstanceOnMerge(ObjectKey key)
        {
            return new SapCallbackActionFlowInput(key);
        }

        public override AbstractObject CreateInstanceInParent(AbstractObject parent, string name, CustomObjectDescriptor customObjectDescriptor)
        {
            // A reference check against the descriptor singleton; any other descriptor throws so
            // this kind never builds an input with a foreign descriptor.
            if (customObjectDescriptor != CustomObjectDescriptor<SapCallbackActionFlowInputDescriptor>.Instance)
            {
                throw new InvalidOperationException("This function should only be used for SapCallbackActionFlowInput instances.");
            }
            return new SapCallbackActionFlowInput(parent, null, name);
        }
        protected override string ConcreteClassTagName { get { return "sapCallbackActionFlowInput"; } }
        public override CustomObjectDescriptor Descriptor
        {
            get
            {
                return CustomObjectDescriptor<SapCallbackActionFlowInputDescriptor>.Instance;
            }
        }

        public override Type ConcreteInterfaceType
        {
            get
            {
                return typeof(ISapCallbackActionFlowInput);
            }
        }

        /// <summary>
        /// Single shared kind instance, returned by ConcreteKind for every input of this type.
        /// </summary>
        public static readonly SapCallbackActionFlowInput.SapCallbackActionFlowInputKind Instance = new SapCallbackActionFlowInput.SapCallbackActionFlowInputKind();
    }

    /// <summary>
    /// Key-only constructor reached only from the kind's loader and merge methods.
    /// </summary>
    private SapCallbackActionFlowInput(ObjectKey key) : base(key, null)
    {
    }

    public SapCallbackActionFlowInput(AbstractObject parent, string name) : this(parent, null, name) { }

    /// <summary>
    /// Binds the input to the descriptor singleton; key may be null, as in the kind's
    /// CreateInstanceInParent and the public two-argument constructor.
    /// </summary>
    [ModelAPIConstructor]
    internal SapCallbackActionFlowInput(AbstractObject parent, ObjectKey key, string name) : base(parent, key, name, CustomObjectDescriptor<SapCallbackActionFlowInputDescriptor>.Instance) { }
    public SapCallbackActionFlowInput(IUndoDeserializer undoDeserializer) : base(undoDeserializer) { }

    protected override AbstractObjectKind ConcreteKind { get { return SapCallbackActionFlowInputKind.Instance; } }
}
