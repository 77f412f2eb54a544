/*
 * Describes SOAP static entity attributes to the plugin framework, registered under its own GUID
 * with SOAPStaticEntityDescriptor as the parent descriptor. It adds no properties beyond the base
 * definitions and, unlike the dynamic input descriptors, does not override IsReadOnly. Its update
 * and validation hooks only cast the object to ISOAPStaticEntityAttribute. The management members
 * link it to SOAPStaticEntityAttribute, whose Kind singleton gives the eSpace tab.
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
        HasAddCommand = false)]
    [CustomObject("{e92b7c68-32e3-4225-a4a2-93d577af864a}")]
    internal sealed class SOAPStaticEntityAttributeDescriptor : CustomEntityAttributeDescriptor<SOAPStaticEntityAttributeDescriptor, SOAPStaticEntityDescriptor>
    {
        #region Properties

        /// <inheritdoc/>
        protected sealed override IEnumerable<Property> GetBasePropertyDefinitions()
        {
            // Yields an empty sequence, so no attribute-specific properties are declared.
            yield break;
        }
        /// <inheritdoc/>
        public sealed override void OnPropertyUpdate(ICustomObject obj, Property property, object value, UpdateReason reason)
        {
            // Updates to objects that are not yet initialized are ignored before the cast.
            if (!obj.IsInitialized) return;
            
            ISOAPStaticEntityAttribute thisIsOfTypeISOAPStaticEntityAttribute = (ISOAPStaticEntityAttribute)obj;
            string thisPropertyName = property.Name;
        }

        /// <inheritdoc/>
        public sealed override void ValidateProperty(ICustomObject obj, Property property, object value, IValidationMessageCreator validationMessageCreator)
        {
            ISOAPStaticEntityAttribute thisIsOfTypeISOAPStaticEntityAttribute = (ISOAPStaticEntityAttribute)obj;
            string thisPropertyName = property.Name;
        }
        #endregion /Properties

        #region Help Methods

        private string GetHelpUrl(ISOAPStaticEntityAttribute obj)
        {
            return base.GetHelpUrl((ICustomObject)obj);
        }

        private string GetHelpUrlForProperties(ISOAPStaticEntityAttribute obj, string propertyName)
        {
            return base.GetHelpUrlForProperties((ICustomObject)obj, propertyName);
        }

        #endregion /Help Methods

        #region Management Methods

        /// <inheritdoc/>
        public override System.Type ConcreteInterfaceType
        {
            get { return typeof(ISOAPStaticEntityAttribute); }
        }

        /// <inheritdoc/>
        public override System.Type ConcreteClassType
        {
            // Must stay in step with SOAPStaticEntityAttribute, whose constructors and Kind hand
            // back this descriptor's singleton.
            get { return typeof(SOAPStaticEntityAttribute); }
        }

        /// <inheritdoc/>
        public override string GetESpaceTab()
        {
            // Reads the tab from the model class's Kind singleton, not from this descriptor.
            return SOAPStaticEntityAttribute.Kind.Instance.ESpaceTreeTab;
        }

        #endregion /Management Methods
    }
}
