/*
 * Implements the model object for the REST authentication callback flow. It provides constructors
 * for each creation path (loading or merging by key, creating under a parent, undo
 * deserialization) and a nested Kind factory that builds instances and exposes the descriptor and
 * interface. AuthenticationCallbackType is read and written through the descriptor's property, so
 * the descriptor and this object share one stored value. The creator methods add parameter objects
 * as children of this flow.
 */
using BridaNia.ObjectKeys;
using ServiceStudio.Plugin.RESTService.Enumerations;
using ServiceStudio.PluginAPI;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.Model;
using static ServiceStudio.Model.Flows;
using ServiceStudio.Undo;
using System;

namespace ServiceStudio.Plugin.RESTService
{
    internal sealed class RestServiceAuthenticationFlow : CustomCallbackFlow, IRestServiceAuthenticationFlow
    {
        #region Class Details

        /// <summary>
        /// Key-only constructor, called only by the Kind's loader and merge factories below.
        /// </summary>
        private RestServiceAuthenticationFlow(ObjectKey key)
            : base(key, null) { }

        /// <summary>
        /// Chains to the ModelAPI constructor with a null key.
        /// </summary>
        public RestServiceAuthenticationFlow(AbstractObject parent, string name)
            : this(parent, null, name) { }

        /// <summary>
        /// All parented creation ends here, attaching the RestServiceAuthenticationFlowDescriptor
        /// singleton that property reads and writes go through.
        /// </summary>
        [ModelAPIConstructor]
        internal RestServiceAuthenticationFlow(AbstractObject parent, ObjectKey key, string name)
            : base(parent, key, name, RestServiceAuthenticationFlowDescriptor.Instance) { }

        public RestServiceAuthenticationFlow(IUndoDeserializer reader)
            : base(reader) { }

        /// <summary>
        /// Factory and type information for this model class, exposed through the static Instance.
        /// </summary>
        public new class Kind : CustomCallbackFlow.Kind
        {
            #region ModelAPI Constructors

            protected override AbstractObject CreateInstanceFromLoader(ObjectKey key) => new RestServiceAuthenticationFlow(key);
            protected override AbstractObject CreateInstanceOnMerge(ObjectKey key) => new RestServiceAuthenticationFlow(key);

            #endregion ModelAPI Constructors

            public override AbstractObject CreateInstanceInParent(AbstractObject parent, string name, PluginAPI.Descriptors.CustomObjectDescriptor customObjectDescriptor)
            {
                // Any descriptor other than this type's singleton is rejected with
                // InvalidOperationException, so this Kind never builds an object under a foreign
                // descriptor.
                if (customObjectDescriptor != RestServiceAuthenticationFlowDescriptor.Instance)
                {
                    throw new InvalidOperationException("Object descriptor is not of the correct type");
                }
                return new RestServiceAuthenticationFlow(parent, null, name);
            }

            #region Class Details

            /// <summary>
            /// Tag string reported for the concrete class, returned as-is and independent of this
            /// class's C# namespace.
            /// </summary>
            protected override string ConcreteClassTagName => "BridaNia.Plugin.RESTService.RestServiceAuthenticationFlow";
            public override PluginAPI.Descriptors.CustomObjectDescriptor Descriptor => RestServiceAuthenticationFlowDescriptor.Instance;
            public override Type ConcreteInterfaceType => typeof(IRestServiceAuthenticationFlow);

            /// <summary>
            /// Single shared Kind, also returned by ConcreteKind.
            /// </summary>
            public static readonly RestServiceAuthenticationFlow.Kind Instance = new Kind();

            #endregion Interfaces Implementations
        }
        #endregion Class Details

        #region Logic Implementations
        #region Properties
        /// <summary>
        /// Explicit interface implementation backed by the descriptor property, so the value
        /// defaults to None and matches what the descriptor reads.
        /// </summary>
        AuthenticationCallbackType IRestServiceAuthenticationFlow.AuthenticationCallbackType
        {
            get => RestServiceAuthenticationFlowDescriptor.AuthenticationCallbackTypeProperty.GetValue(this);
            set => RestServiceAuthenticationFlowDescriptor.AuthenticationCallbackTypeProperty.SetValue(this, value);
        }

        #endregion Properties

        #region Creators
        /// <summary>
        /// Each creator builds a child parameter with this flow as parent. It converts the IKey
        /// with AbstractObject.ToObjectKey and uses the child type's ModelAPI constructor.
        /// </summary>
        IRestServiceActionInput IRestServiceAuthenticationFlow.CreateRestServiceActionInput(string name, BridaNia.Model.IKey key) => new RestServiceActionInput(this, AbstractObject.ToObjectKey(key), name);
        IRestServiceAuthenticationFlowInput IRestServiceAuthenticationFlow.CreateRestServiceAuthenticationFlowInput(string name, BridaNia.Model.IKey key) => new RestServiceAuthenticationFlowInput(this, AbstractObject.ToObjectKey(key), name);
        IRestServiceCallbackActionFlowInput IRestServiceAuthenticationFlow.CreateRestServiceCallbackActionFlowInput(string name, BridaNia.Model.IKey key) => new RestServiceCallbackActionFlowInput(this, AbstractObject.ToObjectKey(key), name);
        IRestServiceActionOutput IRestServiceAuthenticationFlow.CreateRestServiceActionOutput(string name, BridaNia.Model.IKey key) => new RestServiceActionOutput(this, AbstractObject.ToObjectKey(key), name);
        IRestServiceCallbackActionFlowOutput IRestServiceAuthenticationFlow.CreateRestServiceCallbackActionFlowOutput(string name, BridaNia.Model.IKey key) => new RestServiceCallbackActionFlowOutput(this, AbstractObject.ToObjectKey(key), name);
        #endregion Creators

        #endregion Logic Implementations

        /// <summary>
        /// Links every instance to the shared Kind singleton.
        /// </summary>
        protected override AbstractObjectKind ConcreteKind => RestServiceAuthenticationFlow.Kind.Instance;
    }
}
