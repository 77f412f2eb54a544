/*
 * Fetches sample-app descriptions and installation data from the Forge sample-apps endpoints and
 * parses the JSON into SampleApplicationData or ApplicationDataInstall. Each public method builds
 * a relative URL from the app key with ForgeUrls and gets the response text through
 * GetResponseJson. If that text is null, the method returns null without parsing, so callers must
 * handle null. PerformGetRequest is the HTTP step: it sends a GET through the injected
 * IRestService with the ForgeAPIAuthentication credentials and API-key header. It is virtual, so a
 * subclass can replace the network call.
 */
using BridaNia.Communication.Rest;
using ServiceStudio.ServerCommunications;
using ServiceStudio.Presenter.ForgeJSApi.Json;
using System;

namespace ServiceStudio.Presenter.Forge
{
    public partial class ForgeSampleAppsProvider
    {
        public const string SampleAppsTelemetryEventName = "SampleApps";

        private readonly IRestService _restService;

        public ForgeSampleAppsProvider(IRestService restService)
        {
            _restService = restService;
        }

        public SampleApplicationData GetSampleApplicationData(string appKey)
        {
            // For appKey "abc" this gives "sampleapps/abc/appdata", which has no host part.
            string endpointUrl = ForgeUrls.GetForgeSampleAppsDataEndpoint(appKey);
            string jsonDataSampleApps = GetResponseJson(endpointUrl);
            if (jsonDataSampleApps == null) return null;

            SampleApplicationData sampleApptData = SampleApplicationData.ParseSampleApplicationData(jsonDataSampleApps);
            return sampleApptData;
        }

        public ApplicationDataInstall GetSampleApplicationInstallationData(string appKey)
        {
            string endpointUrl = ForgeUrls.GetForgeSampleAppsInstallationEndpoint(appKey);
            string jsonDataSampleApps = GetResponseJson(endpointUrl);
            if (jsonDataSampleApps == null) return null;

            ApplicationDataInstall installationApptData = ApplicationDataInstall.Parse(jsonDataSampleApps);
            return installationApptData;
        }

        /// <summary>
        /// Credentials and API key come from ForgeAPIAuthentication's static fields, so they
        /// reflect the configuration read when that type was initialized. The response body is
        /// returned as text straight from GetStringResult.
        /// </summary>
        protected virtual string PerformGetRequest(string endpointUrl, TimeSpan timeout)
        {
            var requestParameters = new HttpRequestParameters(endpointUrl, null, null, timeout);
            requestParameters.AddAuthenticationHeader(ForgeAPIAuthentication.Username, ForgeAPIAuthentication.Password);
            requestParameters.RequestHeaders.Add(ForgeAPIAuthentication.ApiKeyHeader);
            var response = _restService.Get(requestParameters);
            var responseJSON = response.GetStringResult();
            return responseJSON;
        }
    }
}
