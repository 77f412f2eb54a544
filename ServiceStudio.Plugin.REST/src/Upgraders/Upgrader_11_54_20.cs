/*
 * Copies stored basic-authentication credentials onto a REST client during the upgrade to version
 * 11.54.20. It acts only when the OAuth2 consume feature is usable in the client's context and the
 * client is an IRestClient. If the descriptor's basicAuthParamsUpgrader has an entry for the
 * client, it sets basic authentication with that entry's First as username and Second as password,
 * then drops the entry.
 */
using ServiceStudio.PluginAPI;
using ServiceStudio.PluginAPI.Descriptors.Properties;
using ServiceStudio.PluginAPI.Features;
using ServiceStudio.PluginAPI.Model.Integration;
using ServiceStudio.Plugin.REST.Enumerations;
using System.Diagnostics.CodeAnalysis;
using System;

namespace ServiceStudio.Plugin.REST.Upgraders
{
    [SuppressMessage("ReSharper", "ConditionalAccessQualifierIsNonNullableAccordingToAPIContract")]
    class Upgrader_11_54_20 : AbstractUpgrader<Upgrader_11_54_20, ICustomClient>
    {
        public override Version Version
        {
            get { return new Version(11, 54, 20, 0); }
        }

        protected override void ExecuteUpgrade(ICustomClient client)
        {
            if (ModelFeatures.RestConsumeOAuth2.CanBeUsedInServiceStudio(PluginProvider.GetContext((BridaNia.Model.IObjectSignature)client)))
            {
                if(client is IRestClient idiomClient)
                {
                    RestClientDescriptor clientDescriptor = (RestClientDescriptor) client?.GetCustomObjectDescriptor();
                    // Comparing with true makes a null descriptor behave like a missing key, so
                    // nothing is set.
                    if (clientDescriptor?.basicAuthParamsUpgrader.ContainsKey(client) == true)
                    {
                        RestClientDescriptor.AuthenticationTypeProperty.SetValue(client,
                            AuthenticationType.BasicAuthentication);
                        RestClientDescriptor.UsernameProperty.SetValue(client,
                            clientDescriptor.basicAuthParamsUpgrader[client].First);
                        RestClientDescriptor.PasswordProperty.SetValue(client,
                            clientDescriptor.basicAuthParamsUpgrader[client].Second);
                        // Without this removal, a later pass on the same client would find the
                        // entry again and overwrite the properties.
                        clientDescriptor.basicAuthParamsUpgrader.Remove(client);
                    }
                }
            }
        }
    }
}
