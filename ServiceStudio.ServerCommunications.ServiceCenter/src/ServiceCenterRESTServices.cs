/*
 * Calls Service Center REST endpoints for environment features and for starting and polling an
 * apply-settings operation. Each method builds a URL from the protocol, the complete host name and
 * a service path. It then runs the request inside
 * communicationsProvider.SafeDoAuthenticatedOperation, adding an authentication header from the
 * login's user name and secret. Errors are logged in every case, but only the feature query turns
 * them into a null result; the apply-settings calls rethrow them.
 */
using BridaNia.Communication.Identity.Login;
using ServiceStudio.ServerCommunications.API;
using BridaNia.Communication.Rest;
using System;
using BridaNia.Model.DependenciesProviders;

namespace ServiceStudio.ServerCommunications.ServiceCenter {
    public class ServiceCenterRESTServices : IServiceCenterREST
    {
        private const string EnvironmentsFeatureAPI = "ServiceStudio/EnvironmentFeatures";
        private const string ApplySettingsAPI = "PlatformServices/applysettings/application/{0}";
        private const string ApplySettingsStatusAPI = "PlatformServices/applysettings/{0}/status";

        private readonly IServerCommunicationsProviderProxy communicationsProvider;

        public ServiceCenterRESTServices(IServerCommunicationsProviderProxy communicationsProvider)
        {
            this.communicationsProvider = communicationsProvider;
            // Taken from the provider once, so this instance keeps using the RestService that
            // existed at construction.
            RestService = this.communicationsProvider.RestService;
        }

        public IRestService RestService { get; }

        public ServerModelFeaturesInfo GetServerModelFeatures(ILoginInfoBase loginInfo, string protocol)
        {
            try
            {
                // The URL is built inside the try, so a malformed host or protocol is also logged
                // and yields null.
                var endpoint = GetServiceCenterUri(protocol, loginInfo.HostInfo.GetCompleteHostName(), EnvironmentsFeatureAPI);

                return communicationsProvider.SafeDoAuthenticatedOperation(loginInfo,
                    () =>
                    {
                        // The request is built inside the lambda, so the secret is read when the
                        // provider runs the operation, not when this method starts.
                        var request = new HttpRequestParameters(endpoint);
                        request.AddAuthenticationHeader(loginInfo.UserName, loginInfo.GetSecretForWebServiceRequest());
                        return RestService.Get<ServerModelFeaturesInfo>(request);
                    });
            }
            catch (Exception e)
            {
                Providers.Instance.GetGeneralLogger().LogException(e);
                return null; // In case of any error we can't expect the features
            }
        }

        public StartApplySettingsServerResponse StartApplySettings(ILoginInfoBase loginInfo, string protocol, string applicationKey)
        {
            try
            {
                var endpoint = GetServiceCenterUri(protocol, loginInfo.HostInfo.GetCompleteHostName(), string.Format(ApplySettingsAPI, applicationKey));

                return communicationsProvider.SafeDoAuthenticatedOperation(loginInfo,
                    () =>
                    {
                        var request = new HttpRequestParameters(endpoint);
                        request.AddAuthenticationHeader(loginInfo.UserName, loginInfo.GetSecretForWebServiceRequest());
                        return RestService.Put<StartApplySettingsServerResponse>(request);
                    });
            }
            catch (Exception e)
            {
                Providers.Instance.GetGeneralLogger().LogException(e);
                // A bare throw keeps the original stack trace, and the caller still sees the
                // failure after it is logged.
                throw;
            }
        }

        public ApplySettingsStatusServerResponse GetApplySettingsStatus(ILoginInfoBase loginInfo, string protocol, int operationId)
        {
            try
            {
                // With operationId 42, the path ends in PlatformServices/applysettings/42/status.
                var endpoint = GetServiceCenterUri(protocol, loginInfo.HostInfo.GetCompleteHostName(), string.Format(ApplySettingsStatusAPI, operationId));

                return communicationsProvider.SafeDoAuthenticatedOperation(loginInfo,
                    () =>
                    {
                        var request = new HttpRequestParameters(endpoint);
                        request.AddAuthenticationHeader(loginInfo.UserName, loginInfo.GetSecretForWebServiceRequest());
                        return RestService.Get<ApplySettingsStatusServerResponse>(request);
                    });
            }
            catch (Exception e)
            {
                Providers.Instance.GetGeneralLogger().LogException(e);
                throw;
            }
        }

        /// <summary>
        /// Joins the parts as plain text with no escaping, so any characters in service go into the
        /// path unchanged before Uri parses it.
        /// </summary>
        private Uri GetServiceCenterUri(string protocol, string domain, string service)
        {
            return new Uri($"{protocol}://{domain}/ServiceCenter/rest/{service}");
        }
    }
}
