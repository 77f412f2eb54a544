/*
 * Model object for one input parameter of an exposed REST API method, built on the platform's
 * custom action input. Its three plugin values (where the value is received, the name it has in
 * the request, and log redaction) have no fields of their own: each accessor reads or writes
 * through the matching static Property on RestServiceActionInputDescriptor, passing this object.
 * The nested Kind singleton creates instances when loading, merging or adding to a parent, and
 * ties the class to that descriptor and to IRestServiceActionInput. AddModelFeaturesUsages reports
 * the redacted-logs feature only while the input is marked sensitive.
 */
namespace ServiceStudio.Plugin.RESTService
{
    using System;
    using ServiceStudio.Model;
    using BridaNia.ObjectKeys;
    using ServiceStudio.PluginAPI;
    using ServiceStudio.PluginAPI.Descriptors;
    using ServiceStudio.PluginAPI.Descriptors.Properties;
    using ServiceStudio.PluginAPI.Model;
    using BridaNia.MetaModel.ModelFeatures;
    
    /// <summary>
    /// Object
    /// </summary>
    internal sealed partial class RestServiceActionInput : ServiceStudio.Model.Variables.CustomActionInput, ServiceStudio.Plugin.RESTService.IRestServiceActionInput
    {
        /// <summary>
        /// Constructor for cloning and deserialization
        /// </summary>
        private RestServiceActionInput(BridaNia.ObjectKeys.ObjectKey key) : 
                base(key)
        {
        }
        /// <summary>
        /// Constructor for creating a new object
        /// </summary>
        public RestServiceActionInput(ServiceStudio.Model.AbstractObject parent, string name) : 
                this(parent, null, name)
        {
        }
        /// <summary>
        /// Constructor for creating a new object with key
        /// </summary>
        [ServiceStudio.Model.ModelAPIConstructor()]
        internal RestServiceActionInput(ServiceStudio.Model.AbstractObject parent, BridaNia.ObjectKeys.ObjectKey key, string name) : 
                base(parent, key, name, ServiceStudio.PluginAPI.Descriptors.CustomObjectDescriptor<ServiceStudio.Plugin.RESTService.RestServiceActionInputDescriptor>.Instance)
        {
        }
        /// <summary>
        /// Constructor used when deserializing.
        /// </summary>
        public RestServiceActionInput(ServiceStudio.Undo.IUndoDeserializer reader) : 
                base(reader)
        {
        }
        /// <summary>
        /// Explicit interface implementation, so ReceiveIn can only be reached through an
        /// IRestServiceActionInput reference. The value is stored by the descriptor's
        /// ReceiveInProperty, with this object as the key.
        /// </summary>
        ServiceStudio.Plugin.RESTService.Enumerations.ReceiveIn ServiceStudio.Plugin.RESTService.IRestServiceActionInput.ReceiveIn
        {
            get
            {
                // The cast to the generic Property gives a typed GetValue, so the caller gets the
                // enum directly and does not have to unbox it.
                return ((ServiceStudio.PluginAPI.Descriptors.Properties.Property<ServiceStudio.Plugin.RESTService.Enumerations.ReceiveIn>)(ServiceStudio.Plugin.RESTService.RestServiceActionInputDescriptor.ReceiveInProperty)).GetValue(this);
            }
            set
            {
                ((ServiceStudio.PluginAPI.Descriptors.Properties.Property<ServiceStudio.Plugin.RESTService.Enumerations.ReceiveIn>)(ServiceStudio.Plugin.RESTService.RestServiceActionInputDescriptor.ReceiveInProperty)).SetValue(this, value);
            }
        }
        /// <summary>
        /// Works the same way for the request name. The descriptor sets this to null and makes it
        /// read-only while ReceiveIn is Body.
        /// </summary>
        string ServiceStudio.Plugin.RESTService.IRestServiceActionInput.ReceiveAs
        {
            get
            {
                return ((ServiceStudio.PluginAPI.Descriptors.Properties.Property<string>)(ServiceStudio.Plugin.RESTService.RestServiceActionInputDescriptor.ReceiveAsProperty)).GetValue(this);
            }
            set
            {
                ((ServiceStudio.PluginAPI.Descriptors.Properties.Property<string>)(ServiceStudio.Plugin.RESTService.RestServiceActionInputDescriptor.ReceiveAsProperty)).SetValue(this, value);
            }
        }
        /// <summary>
        /// Log-redaction flag. It defaults to NotSensitive in the descriptor, and its value decides
        /// what AddModelFeaturesUsages reports.
        /// </summary>
        ServiceStudio.Plugin.RESTService.Enumerations.IsSensitive ServiceStudio.Plugin.RESTService.IRestServiceActionInput.IsSensitive
        {
            get
            {
                return ((ServiceStudio.PluginAPI.Descriptors.Properties.Property<ServiceStudio.Plugin.RESTService.Enumerations.IsSensitive>)(ServiceStudio.Plugin.RESTService.RestServiceActionInputDescriptor.IsSensitiveProperty)).GetValue(this);
            }
            set
            {
                ((ServiceStudio.PluginAPI.Descriptors.Properties.Property<ServiceStudio.Plugin.RESTService.Enumerations.IsSensitive>)(ServiceStudio.Plugin.RESTService.RestServiceActionInputDescriptor.IsSensitiveProperty)).SetValue(this, value);
            }
        }
        protected override ServiceStudio.Model.AbstractObjectKind ConcreteKind
        {
            get
            {
                // Returns the one shared Kind instance, so every RestServiceActionInput reports
                // the same kind object.
                return ServiceStudio.Plugin.RESTService.RestServiceActionInput.Kind.Instance;
            }
        }
        /// <summary>
        /// Reports which model features this object uses. The framework supplies the addUsage
        /// callback, and this method calls it at most once.
        /// </summary>
        protected override void AddModelFeaturesUsages(System.Action<ModelFeature, ServiceStudio.PluginAPI.Descriptors.Properties.Property> addUsage)
        {
            // The cast is needed because IsSensitive is implemented explicitly. When the value is
            // NotSensitive nothing is reported, so only inputs set to Sensitive count as using the
            // feature.
            if (((ServiceStudio.Plugin.RESTService.IRestServiceActionInput)(this)).IsSensitive == Enumerations.IsSensitive.Sensitive)
            {
                // The usage is tied to IsSensitiveProperty, the same property whose definition in
                // the descriptor names RedactedIntegrationLogs.
                addUsage(ModelFeatures.RedactedIntegrationLogs, RestServiceActionInputDescriptor.IsSensitiveProperty);
            }
        }
        /// <summary>
        /// Kind for objects of type RestServiceActionInput.
        /// </summary>
        public class Kind : ServiceStudio.Model.Variables.CustomActionInput.Kind
        {
            /// <summary>
            /// Kind instance.
            /// </summary>
            public static readonly ServiceStudio.Plugin.RESTService.RestServiceActionInput.Kind Instance = new ServiceStudio.Plugin.RESTService.RestServiceActionInput.Kind();
            protected override ServiceStudio.Model.AbstractObject CreateInstanceFromLoader(BridaNia.ObjectKeys.ObjectKey key)
            {
                // Loading builds the object from its key alone, through the private constructor,
                // with no parent or name.
                return new ServiceStudio.Plugin.RESTService.RestServiceActionInput(key);
            }
            protected override ServiceStudio.Model.AbstractObject CreateInstanceOnMerge(BridaNia.ObjectKeys.ObjectKey key)
            {
                // Merging uses the same key-only constructor as loading.
                return new ServiceStudio.Plugin.RESTService.RestServiceActionInput(key);
            }
            public override ServiceStudio.Model.AbstractObject CreateInstanceInParent(ServiceStudio.Model.AbstractObject parent, string name, ServiceStudio.PluginAPI.Descriptors.CustomObjectDescriptor customObjectDescriptor)
            {
                // Only the RestServiceActionInputDescriptor singleton is accepted. Any other
                // descriptor, null included, throws InvalidOperationException before an object is
                // built.
                if ((customObjectDescriptor != ServiceStudio.PluginAPI.Descriptors.CustomObjectDescriptor<ServiceStudio.Plugin.RESTService.RestServiceActionInputDescriptor>.Instance))
                {
                    throw new InvalidOperationException("Object descriptor is not of the correct type");
                }
                // Passes a null key, the same as the public constructor that takes a parent and a
                // name.
                return new ServiceStudio.Plugin.RESTService.RestServiceActionInput(parent, null, name);
            }
            protected override string ConcreteClassTagName
            {
                get
                {
                    // A fixed literal tag for the concrete class. It is written out as a string
                    // and is not derived from the C# namespace.
                    return "BridaNia.Plugin.RESTService.RestServiceActionInput";
                }
            }
            public override ServiceStudio.PluginAPI.Descriptors.CustomObjectDescriptor Descriptor
            {
                get
                {
                    // This is the same descriptor singleton that the keyed constructor passes to
                    // its base class and that CreateInstanceInParent checks against.
                    return ServiceStudio.PluginAPI.Descriptors.CustomObjectDescriptor<ServiceStudio.Plugin.RESTService.RestServiceActionInputDescriptor>.Instance;
                }
            }
            public override System.Type ConcreteInterfaceType
            {
                get
                {
                    // Matches the descriptor's ConcreteInterfaceType, so the kind and the
                    // descriptor name the same interface.
                    return typeof(ServiceStudio.Plugin.RESTService.IRestServiceActionInput);
                }
            }
        }
    }

}
