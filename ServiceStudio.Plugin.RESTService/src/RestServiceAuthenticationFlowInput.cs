/*
 * Implements the model object for an input parameter of the REST authentication callback flow,
 * adding no properties or logic of its own. It offers the same creation paths as the flow
 * (key-only loading, parented creation, undo deserialization). A nested Kind factory builds
 * instances and rejects any descriptor other than
 * RestServiceAuthenticationFlowInputDescriptor.Instance.
 */
using ServiceStudio.PluginAPI;
using ServiceStudio.PluginAPI.Descriptors;
using ServiceStudio.Model;
using static ServiceStudio.Model.Variables;
using ServiceStudio.PluginAPI.Model;
using BridaNia.ObjectKeys;
using ServiceStudio.Undo;
using System;

namespace ServiceStudio.Plugin.RESTService
{
    internal sealed class RestServiceAuthenticationFlowInput : CustomActionInput, IRestServiceAuthenticationFlowInput
    {
        #region Class Details

        /// <summary>
        /// Key-only constructor, reached only through the Kind's loader and merge factories.
        /// </summary>
        private RestServiceAuthenticationFlowInput(ObjectKey key)
            : base(key, null) { }

        /// <summary>
        /// Chains to the ModelAPI constructor with a null key.
        /// </summary>
        public RestServiceAuthenticationFlowInput(AbstractObject parent, string name)
            : this(parent, null, name) { }

        /// <summary>
        /// Parented creation ends here and attaches the
        /// RestServiceAuthenticationFlowInputDescriptor singleton.
        /// </summary>
        [ModelAPIConstructor]
        internal RestServiceAuthenticationFlowInput(AbstractObject parent, ObjectKey key, string name)
            : base(parent, key, name, RestServiceAuthenticationFlowInputDescriptor.Instance) { }

        public RestServiceAuthenticationFlowInput(IUndoDeserializer reader)
            : base(reader) { }

        public new class Kind : CustomActionInput.Kind
        {
            #region ModelAPI Constructors

            protected override AbstractObject CreateInstanceFromLoader(ObjectKey key) => new RestServiceAuthenticationFlowInput(key);
            protected override AbstractObject CreateInstanceOnMerge(ObjectKey key) => new RestServiceAuthenticationFlowInput(key);

            #endregion ModelAPI Constructors

            public override AbstractObject CreateInstanceInParent(AbstractObject parent, string name, PluginAPI.Descriptors.CustomObjectDescriptor customObjectDescriptor)
            {
                // Throws InvalidOperationException for any descriptor but this type's singleton.
                if (customObjectDescriptor != RestServiceAuthenticationFlowInputDescriptor.Instance)
                {
                    throw new InvalidOperationException("Object descriptor is not of the correct type");
                }
                return new RestServiceAuthenticationFlowInput(parent, null, name);
            }

            #region Class Details

            protected override string ConcreteClassTagName => "BridaNia.Plugin.RESTService.RestServiceAuthenticationFlowInput";
            public override PluginAPI.Descriptors.CustomObjectDescriptor Descriptor => RestServiceAuthenticationFlowInputDescriptor.Instance;
            public override Type ConcreteInterfaceType => typeof(IRestServiceAuthenticationFlowInput);

            /// <summary>
            /// Shared Kind singleton, returned by ConcreteKind below.
            /// </summary>
            public static readonly RestServiceAuthenticationFlowInput.Kind Instance = new Kind();

            #endregion Interfaces Implementations
        }
        #endregion Class Details
        protected override AbstractObjectKind ConcreteKind => RestServiceAuthenticationFlowInput.Kind.Instance;
    }
}
