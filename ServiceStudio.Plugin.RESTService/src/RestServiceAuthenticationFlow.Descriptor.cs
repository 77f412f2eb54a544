/*
 * Describes the authentication callback flow that lives under an exposed REST service. The
 * descriptor declares a single hidden property recording which authentication mode the callback
 * serves. It links itself to the model class RestServiceAuthenticationFlow and its interface.
 * Deleting the callback also resets the parent service's Authentication to None.
 */
using BridaNia.Model.Plugins;
using ServiceStudio.Plugin.RESTService.Enumerations;
using ServiceStudio.PluginAPI;
using ServiceStudio.PluginAPI.Descriptors;
using ServiceStudio.PluginAPI.Descriptors.Properties;
using ServiceStudio.PluginAPI.Model;
using System;
using System.Collections.Generic;

namespace ServiceStudio.Plugin.RESTService
{
    [CustomObject("{68EB1368-288C-4C5D-B9E8-72F293AEEA72}")]
    [CustomServiceStudioObject(
        DisplayName = "REST API Callback",
        Description = "Action called while authenticating a client that is invoking the exposed REST API. An action named OnAuthentication is automatically created by Service Studio when the exposed REST API's Authentication is set to Basic or Custom.",
        Icon = "Callback.ico",
        HasAddCommand = false
        )]
    internal sealed class RestServiceAuthenticationFlowDescriptor : CustomCallbackFlowDescriptor<RestServiceAuthenticationFlowDescriptor, RestServiceDescriptor>
    {
        /// <summary>
        /// Hidden from the properties panel and editable; the two empty strings are its description
        /// and category. Defaults to None, and the delegate accepts every value.
        /// </summary>
        public static readonly EnumProperty<AuthenticationCallbackType> AuthenticationCallbackTypeProperty = new EnumProperty<AuthenticationCallbackType>("AuthenticationCallbackType", "Authentication",
                AuthenticationCallbackType.None,
                "",
                "",
                false, false,
                new EnumProperty<AuthenticationCallbackType>.Values
                {
                    { AuthenticationCallbackType.None, "None" },
                    { AuthenticationCallbackType.Custom, "Custom" },
                    { AuthenticationCallbackType.Basic, "Basic" },
                    { AuthenticationCallbackType.OAuth2, "OAuth2" }
                },
                (obj, value) => true);

        protected sealed override IEnumerable<Property> GetBasePropertyDefinitions()
        {
            yield return AuthenticationCallbackTypeProperty;
        }

        public sealed override void OnPropertyUpdate(ICustomObject obj, Property property, object value, UpdateReason reason)
        {
            // Uninitialized objects are skipped. After that, no case has a side effect, so this
            // override only casts and returns.
            if (!obj.IsInitialized)
            {
                return;
            }

            // to access the properties in obj, cast it to the interface we have defined
            var authCallbackObj = (IRestServiceAuthenticationFlow)obj;
            switch (property.Name)
            {
                case "AuthenticationCallbackType":
                    break;
            }
        }

        public sealed override void ValidateProperty(ICustomObject obj, Property property, object value, IValidationMessageCreator validationMessageCreator)
        {
            // No property of this flow produces validation messages; the switch has an empty case.
            var authCallbackObj = (IRestServiceAuthenticationFlow)obj;
            switch (property.Name)
            {
                case "AuthenticationCallbackType":
                    break;
            }
        }

        #region Help
        string GetHelpUrl(IRestServiceAuthenticationFlow obj) => GetHelpUrl((ICustomObject)obj);

        string GetHelpUrlForProperties(IRestServiceAuthenticationFlow obj, string propertyName) => GetHelpUrlForProperties((ICustomObject)obj, propertyName);
        #endregion Help

        #region Class properties


        public override Type ConcreteInterfaceType => typeof(IRestServiceAuthenticationFlow);

        public override Type ConcreteClassType => typeof(RestServiceAuthenticationFlow);

        public override string GetESpaceTab() => RestServiceAuthenticationFlow.Kind.Instance.ESpaceTreeTab;
        #endregion Class properties

        /// <summary>
        /// Deleting the callback puts the parent REST service's Authentication back to None, so the
        /// service does not keep a mode whose callback is gone. The parent must be an
        /// ICustomObject, or the cast throws.
        /// </summary>
        public override void OnDelete(ICustomObject obj)
        {
            var parent = (ICustomObject)((IModelObject)obj).GetParent();

            // The value is written only when it differs from None.
            if (RestServiceDescriptor.AuthenticationProperty.GetValue(parent) != Authentication.None)
            {
                RestServiceDescriptor.AuthenticationProperty.SetValue(parent, Authentication.None);
            }
        }

        #region Overrides
        /// <summary>
        /// Fixed help topic id returned for every callback object.
        /// </summary>
        public override string GetHelpUrl(ICustomObject obj) => "17261";

        #endregion Overrides
    }
}
