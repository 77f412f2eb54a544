using System;

namespace ServiceStudio.Presenter.Forge
{
    public partial class ForgeSampleAppsProvider
    {
        // chosen: the tree holds no value for this
        private static readonly TimeSpan SampleAppsRequestTimeout = TimeSpan.FromSeconds(30);

        /// <summary>
        /// The body of a GET to the Forge sample-apps endpoint, or null when the request fails or
        /// answers with no text (callers then report no data).
        /// </summary>
        private string GetResponseJson(string endpointUrl)
        {
            if (string.IsNullOrEmpty(endpointUrl)) return null;
            try
            {
                string json = PerformGetRequest(endpointUrl, SampleAppsRequestTimeout);
                return string.IsNullOrWhiteSpace(json) ? null : json;
            }
            catch (Exception)
            {
                return null;
            }
        }
    }
}
