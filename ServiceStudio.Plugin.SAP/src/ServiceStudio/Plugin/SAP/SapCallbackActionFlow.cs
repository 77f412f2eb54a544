/*
 * Models a callback flow of the SAP plugin, with a CallbackType value stored by
 * SapCallbackActionFlowDescriptor. Like SapAction, it creates its own child parameters with itself
 * as parent. Inputs are made as SapActionInput or SapCallbackActionFlowInput, and outputs always
 * as SapActionOutput. The typed OutputParameters view casts the outputs read through IAction, and
 * that cast holds as long as outputs come from the two output factories here. The nested Kind
 * builds instances for loading, merging and adding to a parent, and accepts only the callback flow
 * descriptor.
 */
using BridaNia.Model.Logic.Integrations;
using ServiceStudio.Model;
using BridaNia.ObjectKeys;
using ServiceStudio.PluginAPI.Descriptors.Properties;
using ServiceStudio.PluginAPI.Descriptors;
using ServiceStudio.Plugin.SAP.Enumerations;
using BridaNia.Model;
using BridaNia.Model.Logic;
using System.Collections.Generic;
using System.Linq;
using System;
using ServiceStudio.Undo;
using static ServiceStudio.Model.Flows;

namespace ServiceStudio.Plugin.SAP
{
    public interface ISapCallbackActionFlow : IPluginCallback
    {
        /// <summary>
        /// Stored by the descriptor rather than a field; read and written only through an
        /// ISapCallbackActionFlow reference.
        /// </summary>
        CallbackType CallbackType { get; set; }
        ISapActionInput CreateSapActionInput(string name, IKey key = null);
        ISapCallbackActionFlowInput CreateSapCallbackActionFlowInput(string name, IKey key = null);
        IEnumerable<ISapActionOutput> OutputParameters { get; }
        ISapActionOutput CreateOutputParameter(string name, IKey key = null);
    }

    internal sealed class SapCallbackActionFlow : CustomCallbackFlow, ISapCallbackActionFlow
    {
        #region Constructor

        /// <summary>
        /// Key-only constructor, reached from Kind when loading or merging; no parent or name is
        /// given.
        /// </summary>
        private SapCallbackActionFlow(ObjectKey key) : base(key, null)
        {
        }

        public SapCallbackActionFlow(AbstractObject parent, string name) : this(parent, null, name)
        {
        }

        /// <summary>
        /// Binds the flow to the SapCallbackActionFlowDescriptor singleton, which backs
        /// CallbackType.
        /// </summary>
        [ModelAPIConstructor]
        internal SapCallbackActionFlow(AbstractObject parent, ObjectKey key, string name)
            : base(parent, key, name, CustomObjectDescriptor<SapCallbackActionFlowDescriptor>.Instance)
        {
        }

        public SapCallbackActionFlow(IUndoDeserializer reader) : base(reader) { }
        #endregion

        #region Properties

        CallbackType ISapCallbackActionFlow.CallbackType
        {
            get { return SapCallbackActionFlowDescriptor.CallbackTypeProperty.GetValue(this); }
            set { SapCallbackActionFlowDescriptor.CallbackTypeProperty.SetValue(this, value); }
        }

        #endregion Properties

        #region Methods

        /// <summary>
        /// Gives the new input this flow as parent; ToObjectKey converts the optional key, which
        /// stays null when the caller omits it.
        /// </summary>
        ISapActionInput ISapCallbackActionFlow.CreateSapActionInput(string name, IKey key)
        {
            return new SapActionInput(this, ToObjectKey(key), name);
        }

        ISapCallbackActionFlowInput ISapCallbackActionFlow.CreateSapCallbackActionFlowInput(string name, IKey key)
        {
            return new SapCallbackActionFlowInput(this, ToObjectKey(key), name);
        }

        IEnumerable<ISapActionOutput> ISapCallbackActionFlow.OutputParameters
        {
            // Reads the outputs through IAction, casts each one and copies them to a list. A
            // non-SAP output would throw InvalidCastException, and later additions do not appear
            // in a list already returned.
            get { return ((IAction)this).OutputParameters.Cast<ISapActionOutput>().ToList(); }
        }

        ISapActionOutput ISapCallbackActionFlow.CreateOutputParameter(string name, IKey key)
        {
            return new SapActionOutput(this, ToObjectKey(key), name);
        }

        /// <summary>
        /// Overrides the inherited factory so outputs created through the base path are
        /// SapActionOutput as well, keeping the cast in OutputParameters valid.
        /// </summary>
        protected override IOutputParameter CreateOutputParameter(string name, IKey key)
        {
            return new SapActionOutput(this, ToObjectKey(key), name);
        }

        #endregion Methods

        protected override AbstractObjectKind ConcreteKind
        {
            get { return Kind.Instance; }
        }

        public class Kind : CustomCallbackFlow.Kind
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
                // Example: passing SapActionDescriptor here throws InvalidOperationException, even
                // though SapAction exposes the same parameter factories.
                if (customObjectDescriptor != CustomObjectDescriptor<SapCallbackActionFlowDescriptor>.Instance)
                {
                    throw new InvalidOperationException("Object descriptor is not of the correct type");
                }
                return new SapCallbackActionFlow(parent, null, name);
            }

            protected override string ConcreteClassTagName
            {
                get { return "BridaNia.Plugin.SAP.SapCallbackActionFlow"; }
            }

            public override CustomObjectDescriptor Descriptor
            {
                get { return CustomObjectDescriptor<SapCallbackActionFlowDescriptor>.Instance; }
            }

            public override Type ConcreteInterfaceType
            {
                get { return typeof(ISapCallbackActionFlow); }
            }

            /// <summary>
            /// Shared singleton returned by ConcreteKind for every SapCallbackActionFlow.
            /// </summary>
            public static readonly SapCallbackActionFlow.Kind Instance = new SapCallbackActionFlow.Kind();
        }
    }
}
