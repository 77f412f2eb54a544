/*
 * Describes, for the editor, the attributes that sit inside multipart request-part structures.
 * Every such attribute is read-only, gets no base property definitions, and is backed by the
 * IRestMultipartStructureAttribute interface and the RestMultipartStructureAttribute class. The
 * generic base ties this descriptor to RestMultipartStructureDescriptor as the owning structure.
 * The property-update and validation hooks only cast the object and read the property name.
 */
using System.Collections.Generic;
using BridaNia.Model;
using BridaNia.Model.Plugins;
using ServiceStudio.PluginAPI;
using ServiceStudio.PluginAPI.Descriptors;
using ServiceStudio.PluginAPI.Descriptors.Properties;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.PluginAPI.Model.Integration;

namespace ServiceStudio.Plugin.REST
{
    /// <summary>
    /// Defines the visual appearance and behavior of the attribute of Multipart structures that appear in the Service Studio UI (e.g. in the ESpace tree).
    /// </summary>
    [CustomServiceStudioObject
    (
        DisplayName = "Attribute",
        Description = "Attribute belonging to a structure used in Multipart when creating a list of parts.",
        HasAddCommand = false
    )]
    [CustomObject("{3CC40420-9081-4A9A-85B9-6779111A575A}")]
    internal sealed class RestMultipartStructureAttributeDescriptor
        :
        CustomStructureAttributeDescriptor<RestMultipartStructureAttributeDescriptor, RestMultipartStructureDescriptor
        >
    {
        /// <summary>
        /// Returns true for every object, so users cannot edit these attributes.
        /// RestMultipartStructureHelper creates them in code under this descriptor.
        /// </summary>
        public override bool IsReadOnly(ICustomObject obj)
        {
            return true;
        }

        /// <summary>
        /// The same help topic identifier is returned for every attribute, whatever the object.
        /// </summary>
        public override string GetHelpUrl(ICustomObject obj)
        {
            return "30452";
        }

        /// <summary>
        /// Yields an empty sequence, so this descriptor adds no base property definitions of its
        /// own.
        /// </summary>
        protected sealed override IEnumerable<Property> GetBasePropertyDefinitions()
        {
            yield break;
        }

        public sealed override void OnPropertyUpdate
        (
            ICustomObject obj,
            Property property,
            object value,
            UpdateReason reason
        )
        {
            // Updates that arrive before the object is initialized are ignored. The validation
            // hook below has no such check.
            if (!obj.IsInitialized)
            {
                return;
            }

            // Avoid compiler warning
            // Interface...
            var restMultipartStructureAttribute = (IRestMultipartStructureAttribute) obj;
            // Interface property name...
            var propertyName = property.Name;
        }

        public sealed override void ValidateProperty
        (
            ICustomObject obj,
            Property property,
            object value,
            IValidationMessageCreator validationMessageCreator
        )
        {
            // Avoid compiler warning
            // Interface...
            var restMultipartStructureAttribute = (IRestMultipartStructureAttribute) obj;
            // Interface property name...
            var propertyName = property.Name;
        }

        /// <summary>
        /// Typed overload that forwards to the ICustomObject version through a cast.
        /// GetHelpUrlForProperties below follows the same pattern.
        /// </summary>
        private string GetHelpUrl(IRestMultipartStructureAttribute obj)
        {
            return
                GetHelpUrl((ICustomObject) obj);
        }

        private string GetHelpUrlForProperties(IRestMultipartStructureAttribute obj, string propertyName)
        {
            return
                GetHelpUrlForProperties((ICustomObject) obj, propertyName);
        }

        /// <summary>
        /// These two types tell the host which interface and which concrete class back objects of
        /// this descriptor.
        /// </summary>
        public override System.Type ConcreteInterfaceType => typeof(IRestMultipartStructureAttribute);

        public override System.Type ConcreteClassType => typeof(RestMultipartStructureAttribute);

        /// <summary>
        /// Puts the attribute on the same eSpace tree tab that its concrete class's kind declares.
        /// </summary>
        public override string GetESpaceTab()
        {
            return RestMultipartStructureAttribute.Kind.Instance.ESpaceTreeTab;
        }
    }
}
