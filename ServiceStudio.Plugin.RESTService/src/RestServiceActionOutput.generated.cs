/*
 * Model object for one output parameter of a REST service action, built on the platform's custom
 * action output in the same way the input object is built. Its three plugin values (where the
 * value is sent, the name it is sent as, and log redaction) are stored through the static Property
 * objects on RestServiceActionOutputDescriptor, with this object as the key. The nested Kind
 * singleton creates instances for loading, merging and adding to a parent, and ties the class to
 * that descriptor and to IRestServiceActionOutput. AddModelFeaturesUsages reports the
 * redacted-logs feature only for outputs marked sensitive.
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
    internal sealed partial class RestServiceActionOutput : ServiceStudio.Model.Variables.CustomActionOutput, ServiceStudio.Plugin.RESTService.IRestServiceActionOutput
    {
        /// <summary>
        /// Constructor for cloning and deserialization
        /// </summary>
        private RestServiceActionOutput(BridaNia.ObjectKeys.ObjectKey key) : 
                base(key)
        {
        }
        /// <summary>
        /// Constructor for creating a new object
        /// </summary>
        public RestServiceActionOutput(ServiceStudio.Model.AbstractObject parent, string name) : 
                this(parent, null, name)
        {
        }
        /// <summary>
        /// Constructor for creating a new object with key
        /// </summary>
        [ServiceStudio.Model.ModelAPIConstructor()]
        internal RestServiceActionOutput(ServiceStudio.Model.AbstractObject parent, BridaNia.ObjectKeys.ObjectKey key, string name) : 
                base(parent, key, name, ServiceStudio.PluginAPI.Descriptors.CustomObjectDescriptor<ServiceStudio.Plugin.RESTService.RestServiceActionOutputDescriptor>.Instance)
        {
        }
        /// <summary>
        /// Constructor used when deserializing.
        /// </summary>
        public RestServiceActionOutput(ServiceStudio.Undo.IUndoDeserializer reader) : 
                base(reader)
        {
        }
        /// <summary>
        /// Explicit interface implementation, so SendIn can only be reached through an
        /// IRestServiceActionOutput reference. Its value is held by the descriptor's SendInProperty
        /// for this object.
        /// </summary>
        ServiceStudio.Plugin.RESTService.Enumerations.SendIn ServiceStudio.Plugin.RESTService.IRestServiceActionOutput.SendIn
        {
            get
            {
                // The cast to the generic Property gives a typed GetValue, so the enum is returned
                // without unboxing at the call site.
                return ((ServiceStudio.PluginAPI.Descriptors.Properties.Property<ServiceStudio.Plugin.RESTService.Enumerations.SendIn>)(ServiceStudio.Plugin.RESTService.RestServiceActionOutputDescriptor.SendInProperty)).GetValue(this);
            }
            set
            {
                ((ServiceStudio.PluginAPI.Descriptors.Properties.Property<ServiceStudio.Plugin.RESTService.Enumerations.SendIn>)(ServiceStudio.Plugin.RESTService.RestServiceActionOutputDescriptor.SendInProperty)).SetValue(this, value);
            }
        }
        /// <summary>
        /// The name the value is sent as. It is stored the same way, through SendAsProperty with
        /// this object as the key.
        /// </summary>
        string ServiceStudio.Plugin.RESTService.IRestServiceActionOutput.SendAs
        {
            get
            {
                return ((ServiceStudio.PluginAPI.Descriptors.Properties.Property<string>)(ServiceStudio.Plugin.RESTService.RestServiceActionOutputDescriptor.SendAsProperty)).GetValue(this);
            }
            set
            {
                ((ServiceStudio.PluginAPI.Descriptors.Properties.Property<string>)(ServiceStudio.Plugin.RESTService.RestServiceActionOutputDescriptor.SendAsProperty)).SetValue(this, value);
            }
        }
        /// <summary>
        /// Log-redaction flag for the output. Its value alone decides whether
        /// AddModelFeaturesUsages reports anything.
        /// </summary>
        ServiceStudio.Plugin.RESTService.Enumerations.IsSensitive ServiceStudio.Plugin.RESTService.IRestServiceActionOutput.IsSensitive
        {
            get
            {
                return ((ServiceStudio.PluginAPI.Descriptors.Properties.Property<ServiceStudio.Plugin.RESTService.Enumerations.IsSensitive>)(ServiceStudio.Plugin.RESTService.RestServiceActionOutputDescriptor.IsSensitiveProperty)).GetValue(this);
            }
            set
            {
                ((ServiceStudio.PluginAPI.Descriptors.Properties.Property<ServiceStudio.Plugin.RESTService.Enumerations.IsSensitive>)(ServiceStudio.Plugin.RESTService.RestServiceActionOutputDescriptor.IsSensitiveProperty)).SetValue(this, value);
            }
        }
        protected override ServiceStudio.Model.AbstractObjectKind ConcreteKind
        {
            get
            {
                // Returns the one shared Kind instance, so every RestServiceActionOutput reports
                // the same kind object.
                return ServiceStudio.Plugin.RESTService.RestServiceActionOutput.Kind.Instance;
            }
        }
        /// <summary>
        /// Reports model-feature usage through the addUsage callback the framework supplies, and
        /// calls it at most once.
        /// </summary>
        protected override void AddModelFeaturesUsages(System.Action<ModelFeature, ServiceStudio.PluginAPI.Descriptors.Properties.Property> addUsage)
        {
            // The cast is needed because IsSensitive is implemented explicitly. Any value other
            // than Sensitive reports nothing.
            if (((ServiceStudio.Plugin.RESTService.IRestServiceActionOutput)(this)).IsSensitive == Enumerations.IsSensitive.Sensitive)
            {
                // The usage is tied to the descriptor's IsSensitiveProperty, so the feature points
                // back to the Log Redaction setting of this output.
                addUsage(ModelFeatures.RedactedIntegrationLogs, RestServiceActionOutputDescriptor.IsSensitiveProperty);
            }
        }
        /// <summary>
        /// Kind for objects of type RestServiceActionOutput.
        /// </summary>
        public class Kind : ServiceStudio.Model.Variables.CustomActionOutput.Kind
        {
            /// <summary>
            /// Kind instance.
            /// </summary>
            public static readonly ServiceStudio.Plugin.RESTService.RestServiceActionOutput.Kind Instance = new ServiceStudio.Plugin.RESTService.RestServiceActionOutput.Kind();
            protected override ServiceStudio.Model.AbstractObject CreateInstanceFromLoader(BridaNia.ObjectKeys.ObjectKey key)
            {
                // Loading builds the object from its key alone, through the private constructor,
                // with no parent or name.
                return new ServiceStudio.Plugin.RESTService.RestServiceActionOutput(key);
            }
            protected override ServiceStudio.Model.AbstractObject CreateInstanceOnMerge(BridaNia.ObjectKeys.ObjectKey key)
            {
                // Merging uses the same key-only constructor as loading.
                return new ServiceStudio.Plugin.RESTService.RestServiceActionOutput(key);
            }
            public override ServiceStudio.Model.AbstractObject CreateInstanceInParent(ServiceStudio.Model.AbstractObject parent, string name, ServiceStudio.PluginAPI.Descriptors.CustomObjectDescriptor customObjectDescriptor)
            {
                // Only the RestServiceActionOutputDescriptor singleton is accepted. Any other
                // descriptor, null included, throws InvalidOperationException before an object is
                // built.
                if ((customObjectDescriptor != ServiceStudio.PluginAPI.Descriptors.CustomObjectDescriptor<ServiceStudio.Plugin.RESTService.RestServiceActionOutputDescriptor>.Instance))
                {
                    throw new InvalidOperationException("Object descriptor is not of the correct type");
                }
                // Passes a null key, the same as the public constructor that takes a parent and a
                // name.
                return new ServiceStudio.Plugin.RESTService.RestServiceActionOutput(parent, null, name);
            }
            protected override string ConcreteClassTagName
            {
                get
                {
                    // A fixed literal tag for the concrete class. It is written out as a string
                    // and is not derived from the C# namespace.
                    return "BridaNia.Plugin.RESTService.RestServiceActionOutput";
                }
            }
            public override ServiceStudio.PluginAPI.Descriptors.CustomObjectDescriptor Descriptor
            {
                get
                {
                    // This is the same descriptor singleton that the keyed constructor passes to
                    // its base class and that CreateInstanceInParent checks against.
                    return ServiceStudio.PluginAPI.Descriptors.CustomObjectDescriptor<ServiceStudio.Plugin.RESTService.RestServiceActionOutputDescriptor>.Instance;
                }
            }
            public override System.Type ConcreteInterfaceType
            {
                get
                {
                    // Reports IRestServiceActionOutput as the interface of objects of this kind.
                    return typeof(ServiceStudio.Plugin.RESTService.IRestServiceActionOutput);
                }
            }
        }
    }

}
