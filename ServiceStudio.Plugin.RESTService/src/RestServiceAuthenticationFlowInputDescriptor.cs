/*
 * Describes to the plugin framework the read-only model object for an input parameter of a REST
 * service authentication flow. It names the interface and concrete class behind the object, takes
 * its eSpace tree tab from that class's Kind singleton, and gives a fixed help topic. It
 * contributes two built-in properties, IsMandatory and DefaultValue. Every instance is reported
 * read-only, and the attribute turns off the add command.
 */
using ServiceStudio.Model;
using System.Collections.Generic;
using ServiceStudio.Plugin.RESTService.Enumerations;
using ServiceStudio.PluginAPI;
using ServiceStudio.PluginAPI.Descriptors;
using ServiceStudio.PluginAPI.Descriptors.Properties;
using ServiceStudio.PluginAPI.Model;
using BridaNia.Model.Plugins;
using UpdateReason = ServiceStudio.PluginAPI.UpdateReason;

namespace ServiceStudio.Plugin.RESTService {
    [CustomObject("{5D75B78E-2B73-4EF1-A5D4-A8C2E852A817}"), CustomServiceStudioObject(DisplayName = "Input Parameter", Description = "Input parameter of the exposed REST API authentication action (Username or Password). Both Username and Password input parameters are added/removed automatically by Service Studio when configuring the REST API to use Basic authentication/Custom authentication, respectively.", HasAddCommand = false)]
    internal sealed class RestServiceAuthenticationFlowInputDescriptor : CustomActionInputDescriptor<RestServiceAuthenticationFlowInputDescriptor, RestServiceAuthenticationFlowDescriptor>
    {

        /// <summary>
        /// Neither property is stored here; both are handed to the framework through
        /// GetBasePropertyDefinitions below.
        /// </summary>
        public static readonly BuiltInProperty IsMandatoryProperty = new BuiltInProperty("IsMandatory", "", true);
        public static readonly BuiltInProperty DefaultValueProperty = new BuiltInProperty("DefaultValue", "Advanced", true);

        /// <summary>
        /// Yields exactly two properties, IsMandatory then DefaultValue, as this object's base
        /// property set.
        /// </summary>
        protected sealed override IEnumerable<Property> GetBasePropertyDefinitions()
        {
            yield return IsMandatoryProperty;
            yield return DefaultValueProperty;
        }



        public sealed override void OnPropertyUpdate(ICustomObject obj, Property property, object value, UpdateReason reason)
        {
            // Updates that arrive before the object reports itself initialized return at once.
            if (!obj.IsInitialized)
            {
                return;
            }

            IRestServiceAuthenticationFlowInput authenticationRestServiceFlowInput = (IRestServiceAuthenticationFlowInput)obj;
        }

        public sealed override void ValidateProperty(ICustomObject obj, Property property, object value, IValidationMessageCreator validationMessageCreator)
        {
            IRestServiceAuthenticationFlowInput authenticationRestServiceFlowInput = (IRestServiceAuthenticationFlowInput)obj;
        }

        private string GetHelpUrl(IRestServiceAuthenticationFlowInput obj)
        {
            // The cast to ICustomObject picks the public overload at the end of the class, so this
            // returns that fixed help id and does not call itself again.
            return GetHelpUrl((ICustomObject)obj);
        }

        private string GetHelpUrlForProperties(IRestServiceAuthenticationFlowInput obj, string propertyName)
        {
            // The cast routes the call to the inherited overload that takes ICustomObject rather
            // than back into this method.
            return GetHelpUrlForProperties((ICustomObject)obj, propertyName);
        }

        public override System.Type ConcreteInterfaceType => typeof(IRestServiceAuthenticationFlowInput);

        public override System.Type ConcreteClassType => typeof(RestServiceAuthenticationFlowInput);

        public override string GetESpaceTab()
        {
            // Reading the tab from the concrete class's Kind keeps the descriptor and the object
            // kind on the same tab.
            return RestServiceAuthenticationFlowInput.Kind.Instance.ESpaceTreeTab;
        }

        public override bool IsReadOnly(ICustomObject obj)
        {
            // Returns true whatever object is passed, so no instance can be edited.
            return true;
        }

        public override string GetHelpUrl(ICustomObject obj)
        {
            // The same verbatim help identifier is returned for every object.
            return @"30061";
        }
    }
}
