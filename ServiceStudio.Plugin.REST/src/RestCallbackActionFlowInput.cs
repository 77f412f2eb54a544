/*
 * Defines the model object for one input of a REST callback action flow, with its Kind factory.
 * The Kind uses the key-only constructor when loading or merging. It uses the parent-based
 * constructor when asked to create an instance inside a parent, which it allows only for the
 * RestCallbackActionFlowInputDescriptor singleton. The class adds no state of its own; the
 * descriptor, the tag name and ConcreteKind are what set it apart.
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
    internal sealed class RestCallbackActionFlowInput : CustomActionInput, IRestCallbackActionFlowInput
    { 
        
        /// <summary>
        /// Key-only constructor that passes null as the second base argument. It is reached only
        /// from the Kind loader and merge factories.
        /// </summary>
        private RestCallbackActionFlowInput(ObjectKey key)
            : base(key, null) 
        {
        }

        /// <summary>
        /// Leaves key null by chaining to the internal three-argument constructor.
        /// </summary>
        public RestCallbackActionFlowInput(AbstractObject parent, string name)
            : this(parent, null, name)
        {
        }

        /// <summary>
        /// Passes the descriptor singleton that CreateInstanceInParent checks for.
        /// </summary>
        [ModelAPIConstructor]
        internal RestCallbackActionFlowInput(AbstractObject parent, ObjectKey key, string name)
            : base(parent, key, name, CustomObjectDescriptor<RestCallbackActionFlowInputDescriptor>.Instance)
        {
        }

        public RestCallbackActionFlowInput(IUndoDeserializer reader) : base(reader)
        {
        }

        #region Concretes
        public class Kind : CustomActionInput.Kind
        {
            /// <summary>
            /// Shared singleton Kind, returned by ConcreteKind for every input of this class.
            /// </summary>
            public static readonly RestCallbackActionFlowInput.Kind Instance = new RestCallbackActionFlowInput.Kind();

            protected override AbstractObject CreateInstanceFromLoader(ObjectKey key)
            {
                return new RestCallbackActionFlowInput(key);
            }

            protected override AbstractObject CreateInstanceOnMerge(ObjectKey key)
            {
                return new RestCallbackActionFlowInput(key);
            }

            public override AbstractObject CreateInstanceInParent(AbstractObject parent, string name, CustomObjectDescriptor customObjectDescriptor) 
            {
                // Reference check against the descriptor singleton. Any other object, null
                // included, falls through to the InvalidOperationException.
                if ((ReferenceEquals(customObjectDescriptor, CustomObjectDescriptor<RestCallbackActionFlowInputDescriptor>.Instance))) 
                {
                    return new RestCallbackActionFlowInput(parent, null, name);
                }

                throw new InvalidOperationException("Object descriptor is not of the correct type");
            }

            protected override string ConcreteClassTagName
            {
                // Fixed tag text using the BridaNia.Plugin.REST prefix, not this file's namespace.
                get { return "BridaNia.Plugin.REST.RestCallbackActionFlowInput"; }
            }

            public override CustomObjectDescriptor Descriptor 
            {
                get { return CustomObjectDescriptor<RestCallbackActionFlowInputDescriptor>.Instance; }
            }

            public override Type ConcreteInterfaceType 
            {
                get 
                {
                    return typeof(IRestCallbackActionFlowInput);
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
