/*
 * Describes SOAP static entities to the plugin framework, registered under its own GUID with
 * SOAPClientDescriptor as the parent descriptor. It declares six static properties in the Advanced
 * group: original namespace, original name and original type, an anonymous flag, a parent element
 * name, and an XML kind. GetBasePropertyDefinitions hands them to the base class, and
 * PropertyIsReadOnly reports every one as read-only. The update and validation hooks cast the
 * object to ISOAPStaticEntity and switch over the six names without further action, while the
 * management members link the descriptor to SOAPStaticEntity and its Kind singleton.
 */
using System;
using System.Collections.Generic;

using ServiceStudio.PluginAPI.Model;
using ServiceStudio.PluginAPI.Descriptors;
using ServiceStudio.PluginAPI.Descriptors.Properties;
using ServiceStudio.PluginAPI;
using BridaNia.Model.Plugins;

namespace ServiceStudio.Plugin.SOAP
{
    [CustomServiceStudioObject(
        CommandsInGroupOrder = 1,
        HasAddCommand = false)]
    [CustomObject("{2160E602-2696-48CC-B815-14C6B541A71E}")]
    internal sealed class SOAPStaticEntityDescriptor : CustomEntityDescriptor<SOAPStaticEntityDescriptor, SOAPClientDescriptor>
    {
        #region Properties
        /// <summary>
        /// Static, so one definition serves every entity; the first argument is the name that the
        /// switch statements below match on.
        /// </summary>
        public static readonly StringProperty OriginalNamespaceProperty = new ServiceStudio.PluginAPI.Descriptors.Properties.StringProperty(
            "OriginalNamespace",
            "Original Namespace",
            null,
            "Namespace as defined in the WSDL.",
            false,
            "Advanced",
            "",
            true,
            false,
            false,
            null
            );

        public static readonly StringProperty OriginalNameProperty = new ServiceStudio.PluginAPI.Descriptors.Properties.StringProperty(
            "OriginalName",
            "Original Name",
            null,
            "Name as defined in the WSDL.",
            false,
            "Advanced",
            "",
            true,
            false,
            false,
            null
            );

        /// <summary>
        /// Unlike its neighbours, this property passes an empty description string.
        /// </summary>
        public static readonly StringProperty OriginalTypeProperty = new ServiceStudio.PluginAPI.Descriptors.Properties.StringProperty(
            "OriginalType",
            "Original Type",
            null,
            "",
            false,
            "Advanced",
            "",
            true,
            false,
            false,
            null
            );

        /// <summary>
        /// Boolean counterpart with an empty label and description; its value type differs, but it
        /// is matched by name just like the string properties.
        /// </summary>
        public static readonly BooleanProperty IsAnonymousProperty = new ServiceStudio.PluginAPI.Descriptors.Properties.BooleanProperty(
            "IsAnonymous",
            "",
            "",
            false,
            "Advanced",
            false,
            false,
            false,
            null
            );

        /// <summary>
        /// According to its description, it holds the parent element name when the enumeration is
        /// anonymous, pairing with IsAnonymousProperty.
        /// </summary>
        public static readonly StringProperty ParentElementProperty = new ServiceStudio.PluginAPI.Descriptors.Properties.StringProperty(
            "ParentElement",
            "Parent Element",
            null,
            "When the enumeration is anonymous save the parent element name.",
            false,
            "Advanced",
            "",
            false,
            false,
            false,
            null
            );

        public static readonly StringProperty XmlKindProperty = new ServiceStudio.PluginAPI.Descriptors.Properties.StringProperty(
            "XmlKind",
            "XML Kind",
            null,
            "",
            false,
            "Advanced",
            "",
            false,
            false,
            false,
            null
            );

        /// <inheritdoc/>
        public override bool PropertyIsReadOnly(ICustomObject obj, Property property)
        {
            // Ignores both arguments and returns true, so all six properties are read-only on
            // every object.
            return true;
        }

        /// <inheritdoc/>
        protected sealed override IEnumerable<Property> GetBasePropertyDefinitions()
        {
            // The yield order sets the order in which the six definitions are handed to the base
            // class.
            yield return OriginalNamespaceProperty;
            yield return OriginalNameProperty;
            yield return OriginalTypeProperty;
            yield return IsAnonymousProperty;
            yield return ParentElementProperty;
            yield return XmlKindProperty;
        }
        /// <inheritdoc/>
        public sealed override void OnPropertyUpdate(ICustomObject obj, Property property, object value, UpdateReason reason)
        {
            // Uninitialized objects return before the cast is reached.
            if (!obj.IsInitialized) return;
            
            ISOAPStaticEntity thisIsOfTypeISOAPStaticEntity = (ISOAPStaticEntity)obj;
            string thisPropertyName = property.Name;
            // The case labels repeat the first constructor arguments of the six properties; every
            // case only breaks, and names that are not listed fall through with no effect.
            switch (thisPropertyName)
            {
                case "OriginalNamespace":
                case "OriginalName":
                case "OriginalType":
                case "IsAnonymous":
                case "ParentElement":
                case "XmlKind":
                    break;
            }
        }

        /// <inheritdoc/>
        public sealed override void ValidateProperty(ICustomObject obj, Property property, object value, IValidationMessageCreator validationMessageCreator)
        {
            ISOAPStaticEntity thisIsOfTypeISOAPStaticEntity = (ISOAPStaticEntity)obj;
            string thisPropertyName = property.Name;
            // Uses the same six labels as OnPropertyUpdate, and no case reports a validation
            // message.
            switch (thisPropertyName)
            {
                case "OriginalNamespace":
                case "OriginalName":
                case "OriginalType":
                case "IsAnonymous":
                case "ParentElement":
                case "XmlKind":
                    break;
            }
        }
        #endregion /Properties

        #region Help Methods

        private string GetHelpUrl(ISOAPStaticEntity obj)
        {
            return base.GetHelpUrl((ICustomObject)obj);
        }

        private string GetHelpUrlForProperties(ISOAPStaticEntity obj, string propertyName)
        {
            return base.GetHelpUrlForProperties((ICustomObject)obj, propertyName);
        }

        #endregion /Help Methods

        #region Management Methods

        /// <inheritdoc/>
        public override System.Type ConcreteInterfaceType
        {
            get { return typeof(ISOAPStaticEntity); }
        }

        /// <inheritdoc/>
        public override System.Type ConcreteClassType
        {
            // ConcreteClassType and GetESpaceTab both point at SOAPStaticEntity, so renaming or
            // replacing that class means updating both.
            get { return typeof(SOAPStaticEntity); }
        }

        /// <inheritdoc/>
        public override string GetESpaceTab()
        {
            return SOAPStaticEntity.Kind.Instance.ESpaceTreeTab;
        }

        #endregion /Management Methods
    }
}
