/*
 * Stores per-plugin string settings and exposes a few global user settings to plugins. Settings
 * live in the user-settings singleton as a map from plugin Guid to a name-to-value dictionary. The
 * interface methods take the owner descriptor's Guid and forward to the public Guid overloads. The
 * remaining properties read straight through to the same singleton.
 */
#pragma warning disable 1591
#pragma warning disable 1573
#pragma warning disable 0162
#pragma warning disable 0219
#pragma warning disable 0414
#pragma warning disable 0436
#pragma warning disable 1570
using System;
using System.Net;
using BridaNia.RuntimeCommon;
using ServiceStudio.Common.Proxy;
using ServiceStudio.PluginAPI;
using ServiceStudio.PluginAPI.Descriptors;
using ServiceStudio.UserSettings;

namespace ServiceStudio.BuiltInBehaviors.Providers
{
    public sealed class SettingsProvider : ISettingsProvider
    {
        void ServiceStudio.PluginAPI.ISettingsProvider.SetSetting(ServiceStudio.PluginAPI.Descriptors.CustomObjectDescriptor settingOwner, string settingName, string value)
        {
            SetSetting(settingOwner.GetGuid(), settingName, value);
        }

        string ServiceStudio.PluginAPI.ISettingsProvider.GetSetting(ServiceStudio.PluginAPI.Descriptors.CustomObjectDescriptor settingOwner, string settingName)
        {
            return GetSetting(settingOwner.GetGuid(), settingName);
        }

        public void SetSetting(Guid pluginGuid, string settingName, string value)
        {
            var pluginSettingsMap = ServiceStudio.UserSettings.Settings.Instance.PluginSettings.GetValueOrDefault(pluginGuid);
            // A plugin's map is created on its first write, even when that write is a null-value
            // removal. In that case the new empty map is dropped again below.
            if (pluginSettingsMap == null)
            {
                pluginSettingsMap = new SerializableDictionary<string, string>();
                ServiceStudio.UserSettings.Settings.Instance.PluginSettings[pluginGuid] = pluginSettingsMap;
            }

            // A null value deletes the setting rather than storing null. When a plugin's last
            // setting goes, its whole entry is removed, so empty maps are not kept.
            if (value != null)
            {
                pluginSettingsMap[settingName] = value;
            }
            else
            {
                pluginSettingsMap.Remove(settingName);
                if (pluginSettingsMap.IsEmpty())
                {
                    ServiceStudio.UserSettings.Settings.Instance.PluginSettings.Remove(pluginGuid);
                }
            }
            return;
        }

        public string GetSetting(Guid pluginGuid, string settingName)
        {
            var pluginSettingsMap = ServiceStudio.UserSettings.Settings.Instance.PluginSettings.GetValueOrDefault(pluginGuid);
            // Returns null both when the plugin has no map and when the name is absent. Because
            // SetSetting never stores null, null always means the setting is unset.
            return pluginSettingsMap?.GetValueOrDefault(settingName);
        }

        public bool IsFeedbackDisabled => ServiceStudio.UserSettings.Settings.Instance.IsFeedbackDisabled;

        public bool DisabledCommunications => ServiceStudio.UserSettings.Settings.Instance.DisabledCommunications;

        public bool AllowProtectedModuleCommands => ServiceStudio.UserSettings.Settings.Instance.AllowProtectedModuleCommands;

        public int LongOperationsTimeoutInSeconds => ServiceStudio.UserSettings.Settings.Instance.ServerCommunicationLongTimeoutInSeconds;

        /// <summary>
        /// Null when there is no current proxy info; otherwise the proxy info is converted to
        /// credentials.
        /// </summary>
        public ICredentials ProxyCredentials => ServiceStudio.UserSettings.Settings.Instance.GetCurrentProxyInfo()?.ToCredentials();
    }
}
