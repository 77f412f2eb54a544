/*
 * Describes REST static entities owned by a REST client, as the editor shows them. Every property
 * of every such entity is read-only, and no base property definitions are added. The entity is
 * backed by IRestStaticEntity and RestStaticEntity. The class attributes hide the Add command and
 * set the command group order to 1. The update hook returns early until the object is initialized,
 * and both hooks only cast the object and read the property name.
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
    /// Defines the visual appearance and behavior of the static entities that appear in the Service Studio UI (e.g. in the ESpace tree).
    /// </summary>
    [CustomServiceStudioObject
    (
        DisplayName = "Static Entity",
        Description = "Static Entity used in attributes of REST API Methods.",
        CommandsInGroupOrder = 1,
        HasAddCommand = false
    )]
    [CustomObject("{B24569C6-E7B8-476B-9340-A62F96641F70}")]
    internal sealed class RestStaticEntityDescriptor
        : CustomEntityDescriptor<RestStaticEntityDescriptor, RestClientDescriptor>
    {
        /// <summary>
        /// Returns true for every object and property, so no property of a static entity can be
        /// edited.
        /// </summary>
        public override bool PropertyIsReadOnly(ICustomObject obj, Property property)
        {
            return true;
        }

        /// <summary>
        /// The same help topic identifier is returned for every static entity.
        /// </summary>
        public override string GetHelpUrl(ICustomObject obj)
        {
            return "30223";
        }

        /// <summary>
        /// Yields an empty sequence, so this descriptor adds no base property definitions.
        /// </summary>
        protected sealed override IEnumerable<Property> GetBasePropertyDefinitions()
        {
            yield break;
        }

        public sealed override void OnPropertyUpdate(ICustomObject obj, Property property, object value, UpdateReason reason)
        {
            // Updates that arrive before the object is initialized are ignored.
            if (!obj.IsInitialized)
            {
                return;
            }

            // Avoid compiler warning
            // Interface...
            var restStaticEntity = (IRestStaticEntity)obj;
            // Interface property name...
            var propertyName = property.Name;
        }

        public sealed override void ValidateProperty(ICustomObject obj, Property property, object value, IValidationMessageCreator validationMessageCreator)
        {
            // Avoid compiler warning
            // Interface...
            var restStaticEntity = (IRestStaticEntity)obj;
            // Interface property name...
            var propertyName = property.Name;

        }

        /// <summary>
        /// Typed overload that forwards to the ICustomObject version through a cast.
        /// GetHelpUrlForProperties below follows the same pattern.
        /// </summary>
        private string GetHelpUrl(IRestStaticEntity obj)
        {
            return
                GetHelpUrl((ICustomObject)obj);
        }

        private string GetHelpUrlForProperties(IRestStaticEntity obj, string propertyName)
        {
            return
                GetHelpUrlForProperties((ICustomObject)obj, propertyName);
        }

        /// <summary>
        /// These two types tell the host which interface and which concrete class back static
        /// entities.
        /// </summary>
        public override System.Type ConcreteInterfaceType => typeof(IRestStaticEntity);

        public override System.Type ConcreteClassType => typeof(RestStaticEntity);

        /// <summary>
        /// Places static entities on the eSpace tree tab that the RestStaticEntity kind declares.
        /// </summary>
        public override string GetESpaceTab()
        {
            return RestStaticEntity.Kind.Instance.ESpaceTreeTab;
        }
    }
}
