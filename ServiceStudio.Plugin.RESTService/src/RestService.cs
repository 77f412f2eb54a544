/*
 * Model object for a REST service whose settings are not held in fields. Each IRestService
 * property reads and writes its value through a RestServiceDescriptor property object, against
 * this instance. The service also lists its actions and creates RestServiceAction children with
 * itself as parent. The nested Kind singleton builds instances from a key or inside a parent. It
 * also supplies the tag name, descriptor and interface type for this class.
 */
using System.Linq;
using BridaNia.ObjectKeys;

using ServiceStudio.Undo;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.PluginAPI.Descriptors;
using ServiceStudio.Model;
using ServiceStudio.Plugin.RESTService.Enumerations;
using BridaNia.Model;

namespace ServiceStudio.Plugin.RESTService
{
    internal sealed class RestService : ServiceStudio.Model.CustomService, IRestService
    {
        /// <summary>
        /// Takes a key only and passes null as the second base argument. Because it is private,
        /// only the two key-based factory methods of Kind call it.
        /// </summary>
        private RestService(ObjectKey key)
            : base(key, null)
        {
        }
        /// <summary>
        /// Chains to the internal constructor with a null key.
        /// </summary>
        public RestService(AbstractObject parent, string name)
            : this(parent, null, name)
        {
        }
        /// <summary>
        /// Both the public name constructor and Kind.CreateInstanceInParent reach this constructor.
        /// It hands the descriptor singleton to the base class.
        /// </summary>
        [ModelAPIConstructor]
        internal RestService(AbstractObject parent, ObjectKey key, string name)
            : base(parent, key, name, CustomObjectDescriptor<RestServiceDescriptor>.Instance)
        {
        }
        /// <summary>
        /// Passes the undo reader straight to the base constructor and adds no state of its own.
        /// </summary>
        public RestService(IUndoDeserializer reader)
            : base(reader)
        {
        }

        #region Implementation of IRestService

        /// <summary>
        /// Like every property in this region, the value is stored by the descriptor's property
        /// object for this instance. A change made here is therefore the same change as one made
        /// through that property object.
        /// </summary>
        string IRestService.BaseURL
        {
            get { return RestServiceDescriptor.BaseURLProperty.GetValue(this); }
            set { RestServiceDescriptor.BaseURLProperty.SetValue(this, value); }
        }

        string IRestService.URL
        {
            get { return RestServiceDescriptor.URLProperty.GetValue(this); }
            set { RestServiceDescriptor.URLProperty.SetValue(this, value); }
        }

        HttpSecurity IRestService.HttpSecurity
        {
            get { return RestServiceDescriptor.HttpSecurityProperty.GetValue(this); }
            set { RestServiceDescriptor.HttpSecurityProperty.SetValue(this, value); }
        }

        Authentication IRestService.Authentication
        {
            get { return RestServiceDescriptor.AuthenticationProperty.GetValue(this); }
            set { RestServiceDescriptor.AuthenticationProperty.SetValue(this, value); }
        }

        InternalAccess IRestService.InternalAccess
        {
            get { return RestServiceDescriptor.InternalAccessProperty.GetValue(this); }
            set { RestServiceDescriptor.InternalAccessProperty.SetValue(this, value); }
        }

        ShowDocumentation IRestService.ShowDocumentation
        {
            get { return RestServiceDescriptor.ShowDocumentationProperty.GetValue(this); }
            set { RestServiceDescriptor.ShowDocumentationProperty.SetValue(this, value); }
        }

        CrossSiteRequests IRestService.CrossSiteRequests
        {
            get { return RestServiceDescriptor.CrossSiteRequestsProperty.GetValue(this); }
            set { RestServiceDescriptor.CrossSiteRequestsProperty.SetValue(this, value); }
        }

        DefaultValueBehavior IRestService.DefaultValueBehavior
        {
            get { return RestServiceDescriptor.DefaultValueBehaviorProperty.GetValue(this); }
            set { RestServiceDescriptor.DefaultValueBehaviorProperty.SetValue(this, value); }
        }

        Interoperability IRestService.Interoperability
        {
            get { return RestServiceDescriptor.InteroperabilityProperty.GetValue(this); }
            set { RestServiceDescriptor.InteroperabilityProperty.SetValue(this, value); }
        }

        System.Collections.Generic.IEnumerable<IRestServiceAction> IRestService.Actions
        {
            // Each action from the base IService view is cast to IRestServiceAction. ToList copies
            // the references into a new list, so callers iterate a snapshot. An action of another
            // type would make the cast throw when ToList enumerates.
            get { return ((BridaNia.Model.Logic.Integrations.IService)this).Actions.Cast<IRestServiceAction>().ToList(); }
        }

        IRestServiceAction IRestService.CreateAction(string name, IKey key)
        {
            // The interface key is converted with ToObjectKey, and this service becomes the parent
            // of the new action.
            return new RestServiceAction(this, ToObjectKey(key), name);
        }
        #endregion

        protected override AbstractObjectKind ConcreteKind => Kind.Instance;

        /// <summary>
        /// Hides the base Kind with new. Its overrides decide how RestService objects are created
        /// and described.
        /// </summary>
        public new class Kind : ServiceStudio.Model.CustomService.Kind
        {
            public static readonly Kind Instance = new Kind();

            protected override AbstractObject CreateInstanceFromLoader(ObjectKey key)
            {
                return new RestService(key);
            }
            protected override AbstractObject CreateInstanceOnMerge(ObjectKey key)
            {
                return new RestService(key);
            }
            public override AbstractObject CreateInstanceInParent(AbstractObject parent, string name, CustomObjectDescriptor customObjectDescriptor)
            {
                // This is a reference comparison against the singleton, so any other descriptor is
                // rejected before an object is created.
                if (customObjectDescriptor != RestServiceDescriptor.Instance)
                {
                    throw new System.InvalidOperationException("Object descriptor is not of the correct type");
                }
                return new RestService(parent, null, name);
            }

            /// <summary>
            /// These three overrides fix the tag name, the descriptor and the interface type that
            /// the model reads for this kind.
            /// </summary>
            protected override string ConcreteClassTagName => "BridaNia.Plugin.RESTService.RestService";
            public override CustomObjectDescriptor Descriptor => RestServiceDescriptor.Instance;
            public override System.Type ConcreteInterfaceType => typeof(IRestService);
        }
    }
}
