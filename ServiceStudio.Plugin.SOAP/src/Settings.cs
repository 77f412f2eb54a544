/*
 * Keeps a most-recent-first list of SOAP WSDL URLs as a JSON array in the workspace settings,
 * stored under the SOAP client descriptor and capped at four distinct entries.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using ServiceStudio.PluginAPI;
using ServiceStudio.PluginAPI.Descriptors;

namespace ServiceStudio.Plugin.SOAP
{
    public class Settings : ISettings
    {
        // keep these constants in this namespace, so old values stored are retrieved onces the plugin is updated
        internal const string RecentUrlsKey = "SAVED_URLS";
        internal const int MaxUrlEntries = 4;
        private const string EmptySetString = "[]";

        private static readonly ISettingsProvider SettingsProvider = WorkspaceProvider.Settings;
        
        // Methods from ISettings
        public IList<string> GetRecentUrls() => JsonConvert.DeserializeObject<List<string>>(
            SettingsProvider.GetSetting(CustomObjectDescriptor<SOAPClientDescriptor>.Instance, RecentUrlsKey) ?? EmptySetString);

        /// <summary>
        /// Example: with ["b","a","c"] stored, adding "a" gives ["a","b","a","c"] after the insert,
        /// and Distinct keeps first occurrences, so ["a","b","c"] is saved. A fifth distinct URL
        /// pushes the oldest one out.
        /// </summary>
        public void AddRecentUrl(Uri uri)
        {
            var recentUrls = GetRecentUrls();
            recentUrls.Insert(0, uri.AbsoluteUri);
            SettingsProvider.SetSetting(
                CustomObjectDescriptor<SOAPClientDescriptor>.Instance,
                RecentUrlsKey,
                JsonConvert.SerializeObject(recentUrls.Distinct().Take(MaxUrlEntries)));
        }

    }
}
