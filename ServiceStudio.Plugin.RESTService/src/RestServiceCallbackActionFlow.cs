/*
 * Implements the model object for a REST service callback action flow. Its nested Kind singleton
 * is the factory the model goes through: it builds instances while loading and merging, and inside
 * a parent, but only when given RestServiceCallbackActionFlowDescriptor's singleton. CallbackType
 * keeps no field of its own and reads and writes through that descriptor's property. The explicit
 * interface factory methods build child inputs and outputs with this flow as their parent, after
 * turning the caller's IKey into an ObjectKey.
 */
using ServiceStudio.Model;
using static ServiceStudio.Model.Flows;
using ServiceStudio.Plugin.RESTService.Enumerations;
using BridaNia.ObjectKeys;
using ServiceStudio.PluginAPI.Descriptors;
using ServiceStudio.PluginAPI;
using ServiceStudio.Undo;
using System;
using BridaNia.Model;
using BridaNia.Model.Logic.Integrations;

namespace ServiceStudio.Plugin.RESTService
{
    internal sealed class RestServiceCallbackActionFlow : CustomCallbackFlow, IRestServiceCallbackActionFlow
    {
        #region Kind class

        /// <summary>
        /// Holds the per-type factory and metadata; ConcreteKind returns Instance, so every object
        /// of this class shares one Kind.
        /// </summary>
        public class Kind : CustomCallbackFlow.Kind
        {
            public static readonly RestServiceCallbackActionFlow.Kind Instance = new RestServiceCallbackActionFlow.Kind();


            /// <summary>
            /// Loading and merging both call the private key-only constructor, which passes null as
            /// the base's second argument.
            /// </summary>
            protected override AbstractObject CreateInstanceFromLoader(ObjectKey key)
            {
                return new RestServiceCallbackActionFlow(key);
            }

            protected override AbstractObject CreateInstanceOnMerge(ObjectKey key)
            {
                return new RestServiceCallbackActionFlow(key);
            }

            public override AbstractObject CreateInstanceInParent(AbstractObject parent, string name, CustomObjectDescriptor customObjectDescriptor)
            {
                // The check compares references with the descriptor singleton; any other
                // descriptor throws, and no object is created.
                if (customObjectDescriptor != CustomObjectDescriptor<RestServiceCallbackActionFlowDescriptor>.Instance)
                {
                    throw new InvalidOperationException("Object descriptor is not of the correct type");
                }
                // The key is null here, so only the parent and the name come from the caller.
                return new RestServiceCallbackActionFlow(parent, null, name);
            }

            /// <summary>
            /// The tag uses the BridaNia namespace, which differs from the namespace this class is
            /// declared in.
            /// </summary>
            protected override string ConcreteClassTagName => @"BridaNia.Plugin.RESTService.RestServiceCallbackActionFlow";

            public override CustomObjectDescriptor Descriptor
            {
                get
                {
                    return CustomObjectDescriptor<RestServiceCallbackActionFlowDescriptor>.Instance;
                }
            }

            public override Type ConcreteInterfaceType => typeof(IRestServiceCallbackActionFlow);

        }

        #endregion

        private RestServiceCallbackActionFlow(ObjectKey key) : base(key, null) { }
        /// <summary>
        /// Forwards to the internal constructor with a null key.
        /// </summary>
        public RestServiceCallbackActionFlow(AbstractObject parent, string name) : this(parent, null , name) { }

        /// <summary>
        /// Ties every instance to the same descriptor singleton that CreateInstanceInParent
        /// requires.
        /// </summary>
        [ModelAPIConstructor()]
        internal RestServiceCallbackActionFlow(AbstractObject parent, ObjectKey key, string name) : base(parent, key, name, CustomObjectDescriptor<RestServiceCallbackActionFlowDescriptor>.Instance)
        {
        }

        /// <summary>
        /// Rebuilds the flow from undo data through the base class.
        /// </summary>
        public RestServiceCallbackActionFlow(IUndoDeserializer reader)
            : base(reader)
        {
        }

        /// <summary>
        /// Get and set both go through the descriptor's CallbackTypeProperty on this object, so the
        /// value lives with the object's other property values.
        /// </summary>
        CallbackType IRestServiceCallbackActionFlow.CallbackType
        {
            get { return RestServiceCallbackActionFlowDescriptor.CallbackTypeProperty.GetValue(this); }
            set { RestServiceCallbackActionFlowDescriptor.CallbackTypeProperty.SetValue(this, value) ; }
        }

        /// <summary>
        /// Each factory below passes this flow as the parent and converts the public IKey with
        /// ToObjectKey before calling the child's constructor.
        /// </summary>
        IRestServiceActionInput IRestServiceCallbackActionFlow.CreateRestServiceActionInput(string name, BridaNia.Model.IKey key)
        {
            return new RestServiceActionInput(this, ToObjectKey(key), name);
        }

        IRestServiceAuthenticationFlowInput IRestServiceCallbackActionFlow.CreateRestServiceAuthenticationFlowInput(string name, BridaNia.Model.IKey key)
        {
            return new RestServiceAuthenticationFlowInput(this, ToObjectKey(key), name);
        }

        IRestServiceCallbackActionFlowInput IRestServiceCallbackActionFlow.CreateRestServiceCallbackActionFlowInput(string name, BridaNia.Model.IKey key)
        {
            return new RestServiceCallbackActionFlowInput(this, ToObjectKey(key), name);
        }


        IRestServiceActionOutput IRestServiceCallbackActionFlow.CreateRestServiceActionOutput(string name, BridaNia.Model.IKey key)
        {
            return new RestServiceActionOutput(this, ToObjectKey(key), name);
        }

        /// <summary>
        /// Follows the same parent and key pattern to build the callback-specific output.
        /// </summary>
        IRestServiceCallbackActionFlowOutput IRestServiceCallbackActionFlow.CreateRestServiceCallbackActionFlowOutput(string name, BridaNia.Model.IKey key)
        {
            return new RestServiceCallbackActionFlowOutput(this, ToObjectKey(key), name);
        }

        /// <summary>
        /// Returns the shared Kind, linking the object to the factory and descriptor above.
        /// </summary>
        protected override AbstractObjectKind ConcreteKind
        {
            get { return Kind.Instance; }
        }
    }
}
