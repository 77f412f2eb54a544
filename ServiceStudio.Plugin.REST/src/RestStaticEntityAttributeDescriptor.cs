/*
 * Describes how the attributes of REST static entities behave in the editor. They get no base
 * property definitions, share one help topic, and are backed by IRestStaticEntityAttribute and
 * RestStaticEntityAttribute. They appear on the tree tab that this class's kind declares. The
 * generic base ties the descriptor to RestStaticEntityDescriptor as the owning entity. The update
 * and validation hooks only cast the object and read the property name.
 */
using System.Collections.Generic;
using BridaNia.Model;
using BridaNia.Model.Plugins;
using ServiceStudio.Model;
using ServiceStudio.PluginAPI;
using UpdateReason = ServiceStudio.PluginAPI.UpdateReason;
using ServiceStudio.PluginAPI.Descriptors;
using ServiceStudio.PluginAPI.Descriptors.Properties;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.PluginAPI.Model.Integration;

namespace ServiceStudio.Plugin.REST
{
    /// <summary>
    /// Defines the visual appearance and behavior of the attribute of Static Entities that appear in the Service Studio UI (e.g. in the ESpace tree).
    /// </summary>
    [CustomServiceStudioObject
    (
        DisplayName = "Attribute",
        Description = "Attribute of Static Entity used in REST API Methods.",
        HasAddCommand = false
    )]
    [CustomObject("{2567DF97-137D-46dF-95B0-28C4DD55DFEA}")]
    internal sealed class RestStaticEntityAttributeDescriptor
        : CustomEntityAttributeDescriptor<RestStaticEntityAttributeDescriptor, RestStaticEntityDescriptor>
    {
        /// <summary>
        /// The same help topic identifier is returned for every attribute, whatever the object.
        /// </summary>
        public override string GetHelpUrl(ICustomObject obj)
        {
            return "30224";
        }

        /// <summary>
        /// Yields an empty sequence, so no base property definitions are added here.
        /// </summary>
        protected sealed override IEnumerable<Property> GetBasePropertyDefinitions()
        {
            yield break;
        }

        public sealed override void OnPropertyUpdate(ICustomObject obj, Property property, object value, UpdateReason reason)
        {
            // Updates that arrive before the object is initialized are ignored. The validation
            // hook below has no such check.
            if (!obj.IsInitialized)
            {
                return;
            }

            // Avoid compiler warning
            // Interface...
            var restStaticEntityAttribute = (IRestStaticEntityAttribute)obj;
            // Interface property name...
            var propertyName = property.Name;

        }

        public sealed override void ValidateProperty(ICustomObject obj, Property property, object value, IValidationMessageCreator validationMessageCreator)
        {
            // Avoid compiler warning
            // Interface...
            var restStaticEntityAttribute = (IRestStaticEntityAttribute)obj;
            // Interface property name...
            var propertyName = property.Name;

        }

        /// <summary>
        /// Typed overload that forwards to the ICustomObject version through a cast.
        /// GetHelpUrlForProperties below follows the same pattern.
        /// </summary>
        private string GetHelpUrl(IRestStaticEntityAttribute obj)
        {
            return
                GetHelpUrl((ICustomObject)obj);
        }

        private string GetHelpUrlForProperties(IRestStaticEntityAttribute obj, string propertyName)
        {
            return
                GetHelpUrlForProperties((ICustomObject)obj, propertyName);
        }

        /// <summary>
        /// These two types tell the host which interface and which concrete class back objects of
        /// this descriptor.
        /// </summary>
        public override System.Type ConcreteInterfaceType => typeof(IRestStaticEntityAttribute);

        public override System.Type ConcreteClassType => typeof(RestStaticEntityAttribute);

        /// <summary>
        /// Puts the attribute on the same eSpace tree tab that its concrete class's kind declares.
        /// </summary>
        public override string GetESpaceTab()
        {
            return RestStaticEntityAttribute.Kind.Instance.ESpaceTreeTab;
        }
    }
}
