/*
 * Defines the model object for an SAP callback action flow, a CustomCallbackFlow bound to the
 * SapCallbackActionFlowDescriptor singleton. The nested kind class is the factory that builds
 * instances when the model is loaded, merged or added under a parent. The object's ConcreteKind
 * points back to that kind's single instance. Its CallbackType value is read and written through a
 * descriptor property, not a field of this class. Its create methods turn the given IKey into an
 * ObjectKey and build SAP-specific inputs and outputs parented to this flow.
 */
using ServiceStudio.Model;
using static ServiceStudio.Model.Flows;
using ServiceStudio.PluginAPI.Descriptors;
using ServiceStudio.PluginAPI.Descriptors.Properties;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.Undo;
using System;
using BridaNia.ObjectKeys;
using BridaNia.Model;
using BridaNia.Model.Logic;
using BridaNia.Model.Logic.Integrations;
using ServiceStudio.Plugin.SAP;
using ServiceStudio.Plugin.SAP.Enumerations;
using System.Collections.Generic;
using System.Linq;

internal sealed class SapCallbackActionFlow : CustomCallbackFlow, ISapCallbackActionFlow, IPluginCallback
{
    /// <summary>
    /// Factory for SapCallbackActionFlow objects; the loader and merge paths get only a key, while
    /// CreateInstanceInParent gets a parent and a name.
    /// </summary>
    public class SapCallbackActionFlowKind : CustomCallbackFlow.Kind
    {
        protected override AbstractObject CreateInstanceFromLoader(ObjectKey key)
        {
            return new SapCallbackActionFlow(key);
        }

        protected override AbstractObject CreateInstanceOnMerge(ObjectKey key)
        {
            return new SapCallbackActionFlow(key);
        }

        public override AbstractObject CreateInstanceInParent(AbstractObject parent, string name, CustomObjectDescriptor customObjectDescriptor)
        {
            // Compares by reference against the descriptor singleton, so any other descriptor,
            // even a look-alike, throws instead of producing a flow with the wrong descriptor.
            if (customObjectDescriptor != CustomObjectDescriptor<SapCallbackActionFlowDescriptor>.Instance)
            {
                throw new InvalidOperationException("This function should only be used for SapCallbackActionFlow instances.");
            }
            // Passes a null ObjectKey, so the new flow is created under the parent by name alone.
            return new SapCallbackActionFlow(parent, null, name);
        }
        protected override string ConcreteClassTagName { get { return "sapCallbackActionFlow"; } }
        public override CustomObjectDescriptor Descriptor
        {
            get
            {
                return CustomObjectDescriptor<SapCallbackActionFlowDescriptor>.Instance;
            }
        }

        public override Type ConcreteInterfaceType
        {
            get
            {
                return typeof(ISapCallbackActionFlow);
            }
        }

        /// <summary>
        /// Shared single instance; ConcreteKind returns it, so every SapCallbackActionFlow reports
        /// the same kind object.
        /// </summary>
        public static readonly SapCallbackActionFlow.SapCallbackActionFlowKind Instance = new SapCallbackActionFlow.SapCallbackActionFlowKind();
    }

    /// <summary>
    /// Used only by the loader and merge factory methods, which have a key but no parent or name
    /// yet.
    /// </summary>
    private SapCallbackActionFlow(ObjectKey key) : base(key, null)
    {
    }

    public SapCallbackActionFlow(AbstractObject parent, string name) : this(parent, null, name) { }

    [ModelAPIConstructor]
    internal SapCallbackActionFlow(AbstractObject parent, ObjectKey key, string name) : base(parent, key, name, CustomObjectDescriptor<SapCallbackActionFlowDescriptor>.Instance) { }
    public SapCallbackActionFlow(IUndoDeserializer undoDeserializer) : base(undoDeserializer) { }

    /// <summary>
    /// Explicit interface member; the value comes from the descriptor's property, and the cast
    /// throws InvalidCastException if that property is not a Property&lt;CallbackType&gt;.
    /// </summary>
    CallbackType ISapCallbackActionFlow.CallbackType
    {
        get
        {
            return ((Property<CallbackType>)SapCallbackActionFlowDescriptor.CallbackTypeProperty).GetValue(this);
        }

        set
        {
            ((Property<CallbackType>)SapCallbackActionFlowDescriptor.CallbackTypeProperty).SetValue(this, value);
        }
    }

    ISapActionInput ISapCallbackActionFlow.CreateSapActionInput(string name, IKey key)
    {
        return new CustomSapActionInput(this, AbstractObject.ToObjectKey(key), name);
    }

    ISapCallbackActionFlowInput ISapCallbackActionFlow.CreateSapCallbackActionFlowInput(string name, IKey key)
    {
        return new SapCallbackActionFlowInput(this, AbstractObject.ToObjectKey(key), name);
    }

    /// <summary>
    /// Casts each base output parameter to ISapActionOutput and copies the result into a list, so a
    /// parameter lacking that interface throws here rather than later, and callers get a snapshot.
    /// </summary>
    IEnumerable<ISapActionOutput> ISapCallbackActionFlow.OutputParameters
    {
        get { return Enumerable.ToList(Enumerable.Cast<ISapActionOutput>(((IAction)this).OutputParameters)); }
    }

    /// <summary>
    /// Both this method and the override below build CustomSapActionOutput, so outputs created
    /// through either path pass the cast in OutputParameters.
    /// </summary>
    ISapActionOutput ISapCallbackActionFlow.CreateOutputParameter(string name, IKey key)
    {
        return new CustomSapActionOutput(this, AbstractObject.ToObjectKey(key), name);
    }

    protected override IOutputParameter CreateOutputParameter(string name, IKey key)
    {
        return new CustomSapActionOutput(this, AbstractObject.ToObjectKey(key), name);
    }

    protected override AbstractObjectKind ConcreteKind { get { return SapCallbackActionFlowKind.Instance; } }
}
