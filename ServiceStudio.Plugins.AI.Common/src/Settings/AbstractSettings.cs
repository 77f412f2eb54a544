using System.Collections.Concurrent;
using System.Configuration;
using System.Globalization;
using ServiceStudio.CrashAPI;
using ServiceStudio.PluginAPI;

namespace ServiceStudio.Plugins.AI.Common.Settings;

/// <summary>
/// Settings are read from an optional override file first, then from the subclass default. Once
/// looked up, a value is cached per key.
/// </summary>
public abstract class AbstractSettings
{
    private readonly ConcurrentDictionary<string, PluginConfig> configsCache = new ConcurrentDictionary<string, PluginConfig>();
    /// <summary>
    /// Stays null when running unit tests, when the file is absent, or when loading fails, in which
    /// case only defaults are used.
    /// </summary>
    private Configuration? configsOverride;
    /// <summary>
    /// Overrides AppSettings with values in the file <c>{SettingsFolderName}/{SettingsFileName}</c> in the Service Studio resources directory.
    /// </summary>
    /// <param name="SettingsFolderName">The name of the folder where the file containing the override values should reside.</param>
    /// <param name="SettingsFileName">The name of the file containing the override AppSettings values.</param>
    protected abstract string SettingsFolderName { get; }
    protected abstract string SettingsFileName { get; }

    /// <summary>
    /// This method is called when initializing a setting at first value lookup from the application level AppSettings.
    /// </summary>
    /// <param name="configKey">The key of which the value is looked up.</param>
    /// <returns>The value of the setting created from the application level AppSettings, </returns>
    protected abstract string GetDefaultValue(string configKey);

    protected AbstractSettings()
    {
        // Errors are swallowed, so a malformed override file only means no overrides are applied.
        Safe
            .Action(InitializeOverrideValues)
            .ExecuteWithSilentErrorHandling($"{nameof(AbstractSettings)} failed initializing overrides for {SettingsFileName} from {SettingsFolderName}.");

    }

    private void InitializeOverrideValues()
    {
        // BTs should not access maintainer's config files
        if (Runtime.Instance.RunningUnitTests)
            return;

        var overridesPath = Path.Combine(WorkspaceProvider.Resources.GetResourcesDirectory(), SettingsFolderName, SettingsFileName);

        if (File.Exists(overridesPath))
        {
            var configFileMap = new ExeConfigurationFileMap { ExeConfigFilename = overridesPath };
            configsOverride = ConfigurationManager.OpenMappedExeConfiguration(configFileMap, ConfigurationUserLevel.None);
        }
    }

    /// <summary>
    /// Returns the setting defined for the input key. The key is searched for in the override
    /// file first and falls back to the default value otherwise.
    /// </summary>
    /// <param name="key">The key to look for.</param>
    /// <returns>The value defined for the key, converted to <typeparamref name="T"/>.</returns>
    public T GetSetting<T>(string key)
    {
        // The default is evaluated on every call, even if the key is already cached. For a
        // Nullable<T> target, a null value gives null instead of a conversion error.
        var valueStr = GetSetting(key, GetDefaultValue(key)).Value;
        if (valueStr == null && Nullable.GetUnderlyingType(typeof(T)) != null)
        {
            return default;
        }

        var outputType = Nullable.GetUnderlyingType(typeof(T)) ?? typeof(T);
        // Invariant culture, so "1.5" parses the same on every machine locale.
        return (T)Convert.ChangeType(valueStr, outputType, CultureInfo.InvariantCulture);
    }
    private PluginConfig GetSetting(string key, string? defaultValue = null)
    {
        // The value is computed eagerly, but only the first one stored for a key is kept, so the
        // cache holds the earliest lookup.
        return configsCache.GetOrAdd(key, GetActualValue(key, defaultValue));
    }

    private PluginConfig GetActualValue(string key, string? value)
    {
        var entryValueFromOverrideFile = configsOverride?.AppSettings?.Settings[key]?.Value;
        // A whitespace or empty override entry is treated as absent and falls back to the given
        // value.
        var overrideExists = !string.IsNullOrWhiteSpace(entryValueFromOverrideFile);

        return new PluginConfig(key, overrideExists ? entryValueFromOverrideFile : value, overrideExists);
    }

    /// <summary>
    /// Updates the setting value.
    /// </summary>
    /// <param name="key">The key associated with the setting.</param>
    /// <param name="updateValue">The new value to set.</param>
    public void UpdateSetting(string key, string? updateValue, bool forceOverride = false)
    {
        // If the key is not cached yet, the override file still wins over updateValue. Otherwise
        // an override entry ignores the update unless forceOverride is set.
        configsCache.AddOrUpdate(key, GetActualValue(key, updateValue), (keyToUpdate, configToUpdate) =>
        {
            if (forceOverride)
            {
                // Replaces the entry and marks it as an override, so later non-forced updates are
                // ignored.
                return new PluginConfig(key, updateValue, true);
            }

            configToUpdate.Value = updateValue;
            return configToUpdate;
        });
    }

    private sealed class PluginConfig(string key, string value, bool isOverride)
    {
        private string value = value;

        public string Key { get; } = key;
        public string? Value
        {
            get
            {
                return value;
            }
            set
            {
                // Override values are pinned: assigning to an override entry has no effect.
                if (!IsOverride)
                {
                    this.value = value;
                }
            }
        }

        public bool IsOverride { get; } = isOverride;
    }
}
