/*
 * Models an input parameter of an SAP callback flow. Unlike SapActionInput, it adds no properties
 * of its own, so ISapCallbackActionFlowInput mainly gives it a separate type. SapAction and
 * SapCallbackActionFlow create it through CreateSapCallbackActionFlowInput and pass themselves as
 * parent. The nested Kind builds instances on load, merge or creation in a parent, and accepts
 * only its own descriptor.
 */
using BridaNia.Model;
using ServiceStudio.Model;
using static ServiceStudio.Model.Variables;
using BridaNia.ObjectKeys;
using ServiceStudio.PluginAPI.Descriptors.Properties;
using ServiceStudio.PluginAPI.Descriptors;
using System;
using ServiceStudio.Undo;

namespace ServiceStudio.Plugin.SAP
{
    /// <summary>
    /// Empty interface; Kind reports it as the concrete interface type, distinct from
    /// ISapActionInput, even though both classes derive from CustomActionInput.
    /// </summary>
    public interface ISapCallbackActionFlowInput : IInputParameter
    {
    }

    internal sealed class SapCallbackActionFlowInput : CustomActionInput, ISapCallbackActionFlowInput
    {
        #region Constructor

        /// <summary>
        /// Used by Kind for loading and merging, where the key already exists.
        /// </summary>
        private SapCallbackActionFlowInput(ObjectKey key) : base(key, null)
        {
        }

        public SapCallbackActionFlowInput(AbstractObject parent, string name) : this(parent, null, name)
        {
        }

        /// <summary>
        /// Binds the object to the SapCallbackActionFlowInputDescriptor singleton instead of the
        /// SapActionInput one.
        /// </summary>
        [ModelAPIConstructor]
        internal SapCallbackActionFlowInput(AbstractObject parent, ObjectKey key, string name)
            : base(parent, key, name, CustomObjectDescriptor<SapCallbackActionFlowInputDescriptor>.Instance)
        {
        }

        public SapCallbackActionFlowInput(IUndoDeserializer reader) : base(reader) { }
        #endregion

        protected override AbstractObjectKind ConcreteKind
        {
            get { return Kind.Instance; }
        }

        public class Kind : CustomActionInput.Kind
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
                // Example: passing SapActionInputDescriptor here throws InvalidOperationException,
                // which keeps the two input kinds from being swapped.
                if (customObjectDescriptor != CustomObjectDescriptor<SapCallbackActionFlowInputDescriptor>.Instance)
                {
                    throw new InvalidOperationException("Object descriptor is not of the correct type");
                }
                return new SapCallbackActionFlowInput(parent, null, name);
            }

            protected override string ConcreteClassTagName
            {
                get { return "BridaNia.Plugin.SAP.SapCallbackActionFlowInput"; }
            }

            public override CustomObjectDescriptor Descriptor
            {
                get { return CustomObjectDescriptor<SapCallbackActionFlowInputDescriptor>.Instance; }
            }

            public override Type ConcreteInterfaceType
            {
                get { return typeof(ISapCallbackActionFlowInput); }
            }

            /// <summary>
            /// Shared singleton returned by ConcreteKind for every SapCallbackActionFlowInput.
            /// </summary>
            public static readonly SapCallbackActionFlowInput.Kind Instance = new SapCallbackActionFlowInput.Kind();
        }
    }
}
