/*
 * Upgrades a custom client to model version 11.54.27. This runs only when the REST OAuth2 feature
 * can be used in the client's context and the client is an IRestClient. The authentication type is
 * first reset to None. If the client's descriptor holds stored basic-auth parameters for this
 * client, the type becomes BasicAuthentication and the stored username and password are copied
 * over.
 */
using System;
using ServiceStudio.PluginAPI;
using ServiceStudio.PluginAPI.Features;
using ServiceStudio.PluginAPI.Model.Integration;

namespace ServiceStudio.Plugin.REST.Upgraders {
    class Upgrader_11_54_27 : AbstractUpgrader<Upgrader_11_54_27, ICustomClient> {

        /*======================================= ICustomObjectUpgrader ========================================*/

        public override Version Version => new Version(11, 54, 27, 0);

        /*======================================= AbstractUpgrader ========================================*/

        protected override void ExecuteUpgrade(ICustomClient client) {
            if (ModelFeatures.RestConsumeOAuth2.CanBeUsedInServiceStudio(PluginAPI.PluginProvider.GetContext((BridaNia.Model.IObjectSignature)client)) &&
                client is IRestClient) {
                RestClientDescriptor descriptor = (RestClientDescriptor)client?.GetCustomObjectDescriptor();

                // Set before the lookup so that clients with no stored credentials end up with
                // None.
                RestClientDescriptor.AuthenticationTypeProperty.SetValue(client, Enumerations.AuthenticationType.None);

                if (descriptor != null && descriptor.basicAuthParamsUpgrader.ContainsKey(client)) {
                    RestClientDescriptor.AuthenticationTypeProperty.SetValue(client, Enumerations.AuthenticationType.BasicAuthentication);
                    // First holds the username and Second the password of the stored pair.
                    RestClientDescriptor.UsernameProperty.SetValue(client, descriptor.basicAuthParamsUpgrader[client].First);
                    RestClientDescriptor.PasswordProperty.SetValue(client, descriptor.basicAuthParamsUpgrader[client].Second);
                    // The entry is removed once it has been applied to the client.
                    descriptor.basicAuthParamsUpgrader.Remove(client);
                }
            }
        }
    }
}
