/*
 * Defines the model object for one output of a REST callback action flow, with its Kind factory.
 * Loading and merging create instances through the key-only constructor. Creation inside a parent
 * goes through the parent-based constructor and is accepted only when the
 * RestCallbackActionFlowOutputDescriptor singleton is supplied. Apart from its descriptor, tag
 * name and interface type, the class carries no state or behaviour of its own.
 */
using System;
using ServiceStudio.Model;
using static ServiceStudio.Model.Variables;
using ServiceStudio.PluginAPI.Descriptors;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.Undo;
using BridaNia.ObjectKeys;

namespace ServiceStudio.Plugin.REST
{
    internal sealed class RestCallbackActionFlowOutput : CustomActionOutput, IRestCallbackActionFlowOutput
    { 
        /// <summary>
        /// Used only by the Kind loader and merge factories. Null is passed as the second base
        /// argument.
        /// </summary>
        private RestCallbackActionFlowOutput(ObjectKey key)
            : base(key, null) 
        {
        }

        /// <summary>
        /// Delegates with a null key to the internal constructor.
        /// </summary>
        public RestCallbackActionFlowOutput(AbstractObject parent, string name)
            : this(parent, null, name)
        {
        }

        /// <summary>
        /// Attaches the output descriptor singleton, which is the instance CreateInstanceInParent
        /// requires.
        /// </summary>
        [ModelAPIConstructor]
        internal RestCallbackActionFlowOutput(AbstractObject parent, ObjectKey key, string name)
            : base(parent, key, name, CustomObjectDescriptor<RestCallbackActionFlowOutputDescriptor>.Instance)
        {
        }      

        public RestCallbackActionFlowOutput(IUndoDeserializer reader) : base(reader)
        {
        }

        #region Concretes
        public class Kind : CustomActionOutput.Kind 
        {
            /// <summary>
            /// One shared Kind for all outputs of this class. ConcreteKind hands it back.
            /// </summary>
            public static readonly RestCallbackActionFlowOutput.Kind Instance = new RestCallbackActionFlowOutput.Kind();

            protected override AbstractObject CreateInstanceFromLoader(ObjectKey key)
            {
                return new RestCallbackActionFlowOutput(key);
            }

            protected override AbstractObject CreateInstanceOnMerge(ObjectKey key) 
            {
                return new RestCallbackActionFlowOutput(key);
            }

            public override AbstractObject CreateInstanceInParent(AbstractObject parent, string name, CustomObjectDescriptor customObjectDescriptor) 
            {
                // Identity comparison, so a different descriptor object, even of a related type,
                // is rejected with InvalidOperationException.
                if ((ReferenceEquals(customObjectDescriptor, CustomObjectDescriptor<RestCallbackActionFlowOutputDescriptor>.Instance)))
                {
                    return new RestCallbackActionFlowOutput(parent, null, name);
                }

                throw new InvalidOperationException("Object descriptor is not of the correct type");
            }

            protected override string ConcreteClassTagName
            {
                // Constant tag string with the BridaNia.Plugin.REST prefix, independent of the C#
                // namespace.
                get { return "BridaNia.Plugin.REST.RestCallbackActionFlowOutput"; }
            }

            public override CustomObjectDescriptor Descriptor
            {
                get { return CustomObjectDescriptor<RestCallbackActionFlowOutputDescriptor>.Instance; }
            }

            public override Type ConcreteInterfaceType 
            {
                get 
                {
                    return typeof(IRestCallbackActionFlowOutput);
                }
            }
        }
        #endregion Concretes

        protected override AbstractObjectKind ConcreteKind
        {
            get { return Kind.Instance; }
        }
    }
}
