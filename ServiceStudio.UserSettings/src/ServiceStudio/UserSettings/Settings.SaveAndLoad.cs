using System.Xml.Serialization;
using BridaNia.RuntimeCommon;
using ServiceStudio.Common;

namespace ServiceStudio.UserSettings
{
    public sealed partial class Settings
    {
        /// <summary>
        /// One debounced save: waits SaveDebounceDelay (a newer request cancels the wait) and then saves, marking the
        /// save as running so that requests made meanwhile are dropped.
        /// </summary>
        private sealed class DebouncedSaveRunner
        {
            public Settings Owner;
            public CancellationToken DelayToken;

            public async Task RunDebouncedSave()
            {
                try
                {
                    await Task.Delay(SaveDebounceDelay, DelayToken);
                }
                catch (OperationCanceledException)
                {
                    return;
                }

                lock (Owner.saveCoordinatorLock)
                {
                    if (DelayToken.IsCancellationRequested)
                    {
                        return;
                    }
                    Owner.isSaveRunning = true;
                }
                try
                {
                    Owner.SaveWithoutDebounceSilently();
                }
                finally
                {
                    lock (Owner.saveCoordinatorLock)
                    {
                        Owner.isSaveRunning = false;
                    }
                }
            }
        }

        /// <summary>
        /// Writes the per-user settings file (with its backup) under the settings lock, unless saving is suspended;
        /// a failure is kept for the silent error report.
        /// </summary>
        private sealed class SaveErrorContext
        {
            public Settings owner;
            public string saveErrorMessage;
            public Exception error;

            public void SaveWithLock()
            {
                lock (owner.settingsLock)
                {
                    if (skipSave)
                    {
                        return;
                    }
                    owner.EncryptPasswords();
                    owner.EncryptTokens();
                    WriteSettingsFileWithBackup(owner, perUserSettingsSerializer, perUserSettingsFilePaths);
                }
                SettingsSavedHandler?.Invoke(owner);
            }

            public void CaptureSaveError(Exception e)
            {
                error = e;
            }
        }

        /// <summary>
        /// Keeps the error of a silent save of the global settings.
        /// </summary>
        private sealed class ErrorMessageCapture
        {
            public string errorMessage;
            public Exception error;

            public void CaptureError(Exception e)
            {
                error = e;
            }
        }

        /// <summary>
        /// Reads the first settings file (or its backup) that opens, with the given serializer.
        /// </summary>
        private sealed class SettingsFileLoader
        {
            public IEnumerable<string> filePaths;
            public XmlSerializer serializer;

            public object ReadSettingsFile()
            {
                using (var stream = OpenSettingsFileStream(FileMode.Open, filePaths, true))
                {
                    return stream == null ? null : serializer.Deserialize(stream);
                }
            }
        }

        /// <summary>
        /// Recent modules opened from disk are filed under the local node name; entries of that list saved with
        /// another host name are moved to it.
        /// </summary>
        private static void MigrateLocalModuleRecentInfo(DictionaryEntry<string, MRUList<RecentItemInfo>> modulesInEnvironment)
        {
            if (modulesInEnvironment.Key != RecentItemInfo.LOCAL_NODE_NAME || modulesInEnvironment.Value == null)
            {
                return;
            }
            var items = modulesInEnvironment.Value.ToList();
            if (items.All(item => item.HostInfo.HostName == RecentItemInfo.LOCAL_NODE_NAME))
            {
                return;
            }
            modulesInEnvironment.Value.Clear();
            foreach (var item in items)
            {
                var migrated = item;
                migrated.HostInfo = new BridaNia.Communication.Identity.HostInfo { HostName = RecentItemInfo.LOCAL_NODE_NAME };
                modulesInEnvironment.Value.Add(migrated);
            }
        }
    }

    internal static class SettingsPathExtensions
    {
        /// <summary>
        /// The settings folder as the .NET 6 builds of the IDE name it (Settings.GetNet6VersionSettingsFolderPath).
        /// </summary>
        public static string ApplyWorkaroundForNet6Version(this string settingsFolderPath, bool perUser)
        {
            return Settings.GetNet6VersionSettingsFolderPath(settingsFolderPath, perUser);
        }
    }
}
