using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using BridaNia.CompilerAPI.Descriptors.Properties;
using BridaNia.CompilerAPI.Model;
using BridaNia.CompilerAPI.Model.Integration;
using BridaNia.ModelPlugins;
using BridaNia.RuntimeCommon;

namespace BridaNia.CompilerAPI.Descriptors
{
    /// <summary>
    /// Generic over the model object type, so dump and class-name methods receive typed objects.
    /// The base sees the property definitions only as AbstractProperty.
    /// </summary>
    public abstract class CustomObjectDescriptor<CustomObjectType> : AbstractCustomObjectDescriptor, IPluginObject where CustomObjectType : ICustomObjectWithProperties
    {
        /// <summary>
        /// This is an adapter method required due to generic variance inconsistency between Java and C#
        /// i.e. the compiler barfs if this is not done
        /// </summary>
        protected sealed override IEnumerable<AbstractProperty> InternalGetPropertyDefinitions()
        {
            // Elements are cast lazily during enumeration. Every Property is an AbstractProperty,
            // so the cast cannot fail.
            return GetPropertyDefinitions().Cast<AbstractProperty>();
        }

        /// GetBasePropertyDefinitions is an internal method that is returning the necessary properties
        /// for the base CustomObjectDescriptor class.
        protected virtual IEnumerable<Property> GetBasePropertyDefinitions()
        {
            return Enumerable.Empty<Property>();
        }

        /// <summary>
        /// An override that does not include GetBasePropertyDefinitions() in its result drops the
        /// base properties.
        /// </summary>
        protected virtual IEnumerable<Property> GetPropertyDefinitions()
        {
            return GetBasePropertyDefinitions();
        }

        /// <summary>
        /// This method represents the supply time API of getting all the imports required to compile custom generated source code.
        /// If no imports are required an empty enumerable must be returned.
        /// </summary>
        public virtual IEnumerable<string> GetImports()
        {
            return Enumerable.Empty<string>();
        }

        /// <summary>
        /// Every object that inherits from this class is mapped to a Java class (that eventually can extend another).
        /// This is a supply time API method that is required to return the the fully qualified name of the Java class that
        /// is in charge of computing the runtime behavior for a objectToInfluence. If no such runtime class is required,
        /// an empty string must be returned.
        /// </summary>
        public virtual string GetCustomClassName(CustomObjectType obj)
        {
            // An empty string, not null, means no runtime class is needed.
            return "";
        }
        
        /// <summary>
        /// Every object that inherits from this class must override this method so that it can dump its contents to its companion Java class.
        /// This can be made by directly serializing to Java code, or by serializing something that its consumed by a generic Java artifact.
        /// </summary>
        [STAttribute(Throws = "java.lang.Exception")]
        public virtual void DumpCustomClass(TextWriter writer, CustomObjectType obj)
        { }

        /// <summary>
        /// Hides the base property with a typed view. The getter throws InvalidCastException if the
        /// base holds an owner that is not a PluginDescriptor.
        /// </summary>
        public new PluginDescriptor OwnerPlugin
        {
            get { return (PluginDescriptor)base.OwnerPlugin; }
            set { base.OwnerPlugin = value; }
        }

        #region IPluginObject

        /// <summary>
        /// Explicit implementation that forwards to the inherited GetGuid. IsEnabled is not
        /// declared here, so it must come from the base class.
        /// </summary>
        Guid IPluginObject.GetGuid()
        {
            return base.GetGuid();
        }

        #endregion

    }

    public abstract class CustomServiceDescriptor : CustomObjectDescriptor<ICustomService>
    {
        /// <summary>
        /// This method will be called once for each external service, and needs to return a list of RuntimeResource
        /// that will then be packaged and hosted on the server.
        /// This type of static resources are made available to any scaffolding device (e.g. Basic Authentication types that
        /// will be used in UA) and also at runtime to the client.
        /// </summary>
        [STAttribute(Throws = "java.lang.Exception")]
        public virtual IEnumerable<RuntimeResource> GetServiceResources(ICustomService service)
        {
            return Enumerable.Empty<RuntimeResource>();
        }
    }

    /// <summary>
    /// Concrete event type that widget descriptors return from Events.
    /// </summary>
    public class Event : AbstractEvent
    {
        public Event(String name) : base(name) { }
    }

    public abstract class CustomActionFlowDescriptor : CustomObjectDescriptor<ICustomActionFlow>
    { }

    /// <summary>
    /// Reuses the action flow descriptor and its ICustomActionFlow object type unchanged.
    /// </summary>
    public abstract class CustomCallbackFlowDescriptor : CustomActionFlowDescriptor
    { }

    public abstract class CustomActionDescriptor: CustomObjectDescriptor<ICustomAction>
    {
        /// <summary>
        /// For a specified action, this method must return all the implementation code required to make it work.
        /// </summary>
        [STAttribute(Throws = "java.lang.Exception")]
        public virtual void DumpActionImplementation(TextWriter writer, ICustomAction action, ILoggingInfo logging)
        { }
    }

    /// <summary>
    /// Unlike GetServiceResources, GetClientResources receives no client object.
    /// </summary>
    public abstract class CustomClientDescriptor: CustomObjectDescriptor<ICustomClient>
    {
        /// <summary>
        /// This method will be called once for each custom Client, and needs to return a list of RuntimeResource
        /// that will then be packaged and hosted on the server.
        /// This type of static resources are made available to the client (for example using a script, using a use-resource tag in the CSS file
        /// or using a download link in the HTML file (Display)
        /// </summary>
        [STAttribute(Throws = "java.lang.Exception")]
        public virtual IEnumerable<RuntimeResource> GetClientResources()
        {
            return Enumerable.Empty<RuntimeResource>();
        }
    }

    /// <summary>
    /// Each descriptor from here on only fixes the model object type. All behaviour comes from
    /// CustomObjectDescriptor.
    /// </summary>
    public abstract class CustomStructureAttributeDescriptor : CustomObjectDescriptor<ICustomStructureAttribute>
    { }

    public abstract class CustomStructureDescriptor : CustomObjectDescriptor<ICustomStructure>
    { }


    public abstract class CustomActionOutputDescriptor : CustomObjectDescriptor<ICustomActionOutput>
    { }

    public abstract class CustomActionInputDescriptor : CustomObjectDescriptor<ICustomActionInput>
    { }
}
