/*
 * Keeps a short, newest-first list of URLs in the host settings. The list is stored as a JSON
 * array under the SAVED_URLS key of the REST client descriptor.
 */
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using ServiceStudio.PluginAPI;
using ServiceStudio.PluginAPI.Descriptors;

namespace ServiceStudio.Plugin.REST
{
    using System;

    public class RestSettings : IRestSettings
    {
        private static readonly ISettingsProvider SettingsProvider = WorkspaceProvider.Settings;

        internal const string RecentUrlsKey = "SAVED_URLS";
        internal const int MaxUrlEntries = 4;
        private const string EmptySetString = "[]";

        public IList<string> GetRecentUrls()
        {
            var savedUrlsString = SettingsProvider.GetSetting(CustomObjectDescriptor<RestClientDescriptor>.Instance, RecentUrlsKey);

            // A missing setting is read as an empty JSON array, so the result is an empty list.
            return JsonConvert.DeserializeObject<List<string>>(savedUrlsString ?? EmptySetString);
        }

        public void AddRecentUrl(Uri uri)
        {
            var currentlySavedUrls = GetRecentUrls();
            // The new URL goes to the front, then Distinct keeps each URL at its first position
            // and Take trims the list. With [a,b,c,d] saved, adding c gives [c,a,b,d] and adding e
            // gives [e,a,b,c].
            currentlySavedUrls.Insert(0, uri.AbsoluteUri);

            var updatedUrls = currentlySavedUrls.Distinct().Take(MaxUrlEntries);
            SettingsProvider.SetSetting(CustomObjectDescriptor<RestClientDescriptor>.Instance, RecentUrlsKey, JsonConvert.SerializeObject(updatedUrls));
        }
    }
}
