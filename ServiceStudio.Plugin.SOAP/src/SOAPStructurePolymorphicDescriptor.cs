/*
 * Describes the polymorphic SOAP structure type: its four extra string properties, which of them
 * are locked against editing, and a factory that creates a structure from WSDL data.
 * CreateSOAPStructurePolymorphic asks the client to create a structure with this descriptor. It
 * then records the trimmed documentation, the namespace and local name of the qualified name, and
 * an XML kind tag. The original name, namespace and description are reported read-only, while
 * XmlKind and all other properties follow the base rules. ConcreteClassType and GetESpaceTab bind
 * the descriptor to SOAPStructurePolymorphic and its Kind.
 */
using System.Collections.Generic;
using System.Xml;
using BridaNia.Model.Plugins;
using BridaNia.RuntimeCommon;
using ServiceStudio.PluginAPI;
using ServiceStudio.PluginAPI.Descriptors;
using ServiceStudio.PluginAPI.Descriptors.Properties;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.PluginAPI.Model.Integration;

namespace ServiceStudio.Plugin.SOAP
{
    [CustomServiceStudioObject(HasAddCommand = false, CommandsInGroupOrder = 1)]
    [CustomObject("{541ca409-1d36-4a46-897a-6bc3409a0042}")]
    internal sealed class SOAPStructurePolymorphicDescriptor : CustomStructureDescriptor<SOAPStructurePolymorphicDescriptor, SOAPClientDescriptor>
    {
        private const int DescriptionMaxSize = 2000;

        /// <summary>
        /// The structure is requested under qualifiedName.Name only; the namespace is kept apart in
        /// OriginalNamespace, so elements with the same local name in different namespaces request
        /// the same name.
        /// </summary>
        internal static ICustomStructure CreateSOAPStructurePolymorphic(ICustomClient client, string elementDocumentation,
            XmlQualifiedName qualifiedName, string xmlTag)
        {
            // Create the SOAPStructurePolymorphic and store the relevant information from the qualified name

            var method = client.CreateStructure(qualifiedName.Name, Instance);

            // The documentation is passed through StringUtils.TrimWithEllipsis with the
            // DescriptionMaxSize limit of 2000 before it is stored anywhere.
            var descriptionWithReplacementDecoration = StringUtils.TrimWithEllipsis(elementDocumentation, DescriptionMaxSize);

            // The same trimmed text goes into Description and into OriginalDescription; the latter
            // is locked by PropertyIsReadOnly, so the WSDL text is kept even if Description is
            // changed later.
            method.Description = descriptionWithReplacementDecoration;
            OriginalDescriptionProperty.SetValue(method, descriptionWithReplacementDecoration);

           OriginalNamespaceProperty.SetValue(method, qualifiedName.Namespace);
           OriginalNameProperty.SetValue(method, qualifiedName.Name);
           // xmlTag is stored as given; XmlKind is the only one of the four properties that
           // PropertyIsReadOnly leaves to the base rules.
           XmlKindProperty.SetValue(method, xmlTag);

            return method;
        }

        public override bool PropertyIsReadOnly(ICustomObject obj, Property property)
        {
            // A match against any of the three original-value properties makes it read-only for
            // every object, whatever obj is.
            if (property.IsOneOf(OriginalNameProperty,
                OriginalNamespaceProperty,
                OriginalDescriptionProperty))
            {
                return true;
            }

            return base.PropertyIsReadOnly(obj, property);
        }

        public static readonly StringProperty OriginalNamespaceProperty =
            new StringProperty("OriginalNamespace", "Original Namespace", null, "Namespace as defined in the WSDL.", false, "Advanced", "", true, false, false, null);


        public static readonly StringProperty OriginalNameProperty =
            new StringProperty("OriginalName", "Original Name", null, "Name as defined in the WSDL.", false, "Advanced", "", true, false, false, null);


        public static readonly StringProperty OriginalDescriptionProperty =
            new StringProperty("OriginalDescription", "Original Description", null, "Description of the Web Service as provided in the WSDL.", false, "Advanced", "", true, false, false, null);


        public static readonly StringProperty XmlKindProperty =
            new StringProperty("XmlKind", "XML Kind", null, "", false, "Advanced", "", false, false, false, null);

        /// <summary>
        /// Yields the four descriptor properties in declaration order: namespace, name,
        /// description, XML kind.
        /// </summary>
        protected sealed override IEnumerable<Property> GetBasePropertyDefinitions()
        {
            yield return OriginalNamespaceProperty;
            yield return OriginalNameProperty;
            yield return OriginalDescriptionProperty;
            yield return XmlKindProperty;
        }

        public sealed override void OnPropertyUpdate(ICustomObject obj, Property property, object value, UpdateReason reason)
        {
            // if the object is not ready yet, do not proceed (see AS-23668) 
            if (!obj.IsInitialized)
            {
                return;
            }

            var method = (ISOAPStructurePolymorphic)obj;
            switch (property.Name)
            {
                case "OriginalNamespace":
                    break;
                case "OriginalName":
                    break;
                case "OriginalDescription":
                    break;
                case "XmlKind":
                    break;
                default:
                    break;
            }
        }

        public sealed override void ValidateProperty(ICustomObject obj, Property property, object value, IValidationMessageCreator validationMessageCreator)
        {
            var method = (ISOAPStructurePolymorphic)obj;
            switch (property.Name)
            {
                case "OriginalNamespace":
                    break;
                case "OriginalName":
                    break;
                case "OriginalDescription":
                    break;
                case "XmlKind":
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Private wrappers that cast the typed object back to ICustomObject and forward to the
        /// base help lookups.
        /// </summary>
        private string GetHelpUrl(ISOAPStructurePolymorphic obj)
        {
            return base.GetHelpUrl((ICustomObject)obj);
        }

        private string GetHelpUrlForProperties(ISOAPStructurePolymorphic obj, string propertyName)
        {
            return base.GetHelpUrlForProperties((ICustomObject)obj, propertyName);
        }

        public override System.Type ConcreteInterfaceType => typeof(ISOAPStructurePolymorphic);

        public override System.Type ConcreteClassType => typeof(SOAPStructurePolymorphic);

        /// <summary>
        /// The eSpace tab is taken from SOAPStructurePolymorphic.Kind, so the descriptor and the
        /// model kind report the same tab.
        /// </summary>
        public override string GetESpaceTab()
        {
            return SOAPStructurePolymorphic.Kind.Instance.ESpaceTreeTab;
        }
    }
}
