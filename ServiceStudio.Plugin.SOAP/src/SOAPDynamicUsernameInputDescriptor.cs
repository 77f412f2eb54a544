/*
 * Describes the dynamic username input of a SOAP action to the plugin framework, registered under
 * its own GUID with SOAPActionDescriptor as the parent descriptor. It reports every object as
 * read-only and adds no properties beyond the base definitions. Its update and validation hooks
 * only cast the object to ISOAPDynamicUsernameInput, so an object of another type fails there with
 * InvalidCastException. The management members tie the descriptor to the ISOAPDynamicUsernameInput
 * interface and the SOAPDynamicUsernameInput class, whose shared Kind singleton supplies the
 * eSpace tab.
 */
using System;
using System.Collections.Generic;
using ServiceStudio.PluginAPI;
using ServiceStudio.PluginAPI.Descriptors;
using ServiceStudio.PluginAPI.Descriptors.Properties;
using ServiceStudio.PluginAPI.Model;
using BridaNia.Model.Plugins;

namespace ServiceStudio.Plugin.SOAP
{
    [CustomServiceStudioObject(
        HasDependentProperties = true,
        HasAddCommand = false)]
    [CustomObject("{0ab06d19-d645-444d-a0fb-fae8dbc67e7b}")]
    internal sealed class SOAPDynamicUsernameInputDescriptor : CustomActionInputDescriptor<SOAPDynamicUsernameInputDescriptor, SOAPActionDescriptor>
    {
        #region Properties

        /// <inheritdoc/>
        public override bool IsReadOnly(ICustomObject obj)
        {
            // Returns true for any object without inspecting it, so no username input is ever
            // reported as editable.
            return true;
        }

        /// <inheritdoc/>
        protected sealed override IEnumerable<Property> GetBasePropertyDefinitions()
        {
            // An iterator whose only statement is yield break produces an empty sequence, so
            // nothing is added to the base property set.
            yield break;
        }
        /// <inheritdoc/>
        public sealed override void OnPropertyUpdate(ICustomObject obj, Property property, object value, UpdateReason reason)
        {
            // Objects that are not yet initialized return here, before the cast is reached.
            if (!obj.IsInitialized) return;
            
            ISOAPDynamicUsernameInput thisIsOfTypeISOAPDynamicUsernameInput = (ISOAPDynamicUsernameInput)obj;
            string thisPropertyName = property.Name;
        }

        /// <inheritdoc/>
        public sealed override void ValidateProperty(ICustomObject obj, Property property, object value, IValidationMessageCreator validationMessageCreator)
        {
            ISOAPDynamicUsernameInput thisIsOfTypeISOAPDynamicUsernameInput = (ISOAPDynamicUsernameInput)obj;
            string thisPropertyName = property.Name;
        }
        #endregion /Properties

        #region Help Methods

        private string GetHelpUrl(ISOAPDynamicUsernameInput obj)
        {
            // Casting back to ICustomObject selects the base overload rather than recursing into
            // this private one.
            return base.GetHelpUrl((ICustomObject)obj);
        }

        private string GetHelpUrlForProperties(ISOAPDynamicUsernameInput obj, string propertyName)
        {
            return base.GetHelpUrlForProperties((ICustomObject)obj, propertyName);
        }

        #endregion /Help Methods

        #region Management Methods

        /// <inheritdoc/>
        public override System.Type ConcreteInterfaceType
        {
            get { return typeof(ISOAPDynamicUsernameInput); }
        }

        /// <inheritdoc/>
        public override System.Type ConcreteClassType
        {
            get { return typeof(SOAPDynamicUsernameInput); }
        }

        /// <inheritdoc/>
        public override string GetESpaceTab()
        {
            return SOAPDynamicUsernameInput.Kind.Instance.ESpaceTreeTab;
        }

        #endregion /Management Methods
    }
}
