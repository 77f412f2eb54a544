/*
 * Loads, stores, copies and resets the user settings, and holds their default values. Initialize
 * builds the per-user and global file path lists, loads the first readable file of each through
 * LoadFirstSettingsFile, and installs a new Instance; if an exception escapes, it falls back to
 * default objects. Save either writes at once or debounces through the task runner.
 * WriteSettingsFileWithBackup serializes to a backup path first and then copies those bytes to the
 * main file. The static skipSave flag is shared by every instance: it starts raised, is lowered at
 * the end of Initialize, and is raised for a while by SetDefaults, Clone and SetTo. Clone and
 * SetTo copy state by round-tripping through the wrapper serializer under settingsLock.
 */
using Password = BridaNia.Communication.Identity.Login.Password;
using ServiceStudio.CrashAPI;
using DebugExtensions = BridaNia.RuntimeCommon.DebugExtensions;
using System.ComponentModel;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Runtime.InteropServices;
using System.Xml.Serialization;
using BridaNia.Communication.Identity.Login;
using System.Linq.Expressions;
using ServiceStudio.Common;
using ServiceStudio.Common.TaskRunner;
using System.IO;
using BridaNia.RuntimeCommon;
using System.Threading;
using BridaNia.ObjectKeys;
using ServiceStudio.Common.Proxy;
using ServiceStudio.Common.FeatureManagement;
using BridaNia.FrameworkExtensions;

namespace ServiceStudio.UserSettings;

[BridaNia.RuntimeCommon.ObfuscationProperties.DoNotObfuscateTypeAttribute]
[Serializable]
public sealed partial class Settings : BindableObject
{
    #region Static Fields
    /// <summary>
    /// Built once by the static constructor and shared by all instances, since building an
    /// XmlSerializer for a type is costly. The per-user serializer reads and writes Settings, the
    /// legacy one LegacySettings, and the global one GlobalSettings.
    /// </summary>
    private static XmlSerializer perUserSettingsSerializer;
    private static XmlSerializer perUserLegacySettingsSerializer;
    private static XmlSerializer globalSettingsSerializer;
    /// <summary>
    /// Serializer for Settings built with an XmlAttributeOverrides entry for skipSave. Export,
    /// Read, Clone and SetTo all use it, so exported streams and round-trip copies share one
    /// format.
    /// </summary>
    private static XmlSerializer? wrapperSerializer;

    /// <summary>
    /// Used to skip saving the settings.
    /// </summary>
    private static volatile bool skipSave = true;

    /// <summary>
    /// Runs before any member of Settings is used. It creates the serializers and a placeholder
    /// Instance with default Global settings, so Instance is not null before Initialize replaces
    /// it.
    /// </summary>
    static Settings()
    {
        perUserSettingsSerializer = new XmlSerializer(typeof(Settings));
        perUserLegacySettingsSerializer = new XmlSerializer(typeof(LegacySettings));
        globalSettingsSerializer = new XmlSerializer(typeof(GlobalSettings));

        // Global is set explicitly here because the property initializer does not create it. Code
        // that touches Global before Initialize would otherwise see null.
        Instance = new Settings
        {
            Global = new GlobalSettings(),
        };

        // wrapperSerializer is not assigned anywhere before this point, so the branch runs on the
        // first and only pass through the static constructor.
        if (wrapperSerializer == null)
        {
            XmlAttributes attribs = new XmlAttributes
            {
                XmlIgnore = false
            };

            XmlAttributeOverrides ignoreSkipSaveSerialization = new XmlAttributeOverrides();
            ignoreSkipSaveSerialization.Add(typeof(Settings), nameof(skipSave), attribs);

            wrapperSerializer = new XmlSerializer(typeof(Settings), ignoreSkipSaveSerialization);
        }

        // At this point saves must still be suppressed, because nothing has been loaded yet and a
        // write would replace the files on disk with defaults.
        DebugExtensions.MustBeTrue(skipSave);
    }

    /// <summary>
    /// Changes a settings folder path only on macOS. On any other platform, or when currentPath is
    /// null, the input is returned unchanged. On macOS, one string-table substring is replaced by a
    /// per-user or a shared alternative, chosen by perUser.
    /// </summary>
    public static string GetNet6VersionSettingsFolderPath(string currentPath, bool perUser)
    {
        if (!RuntimeInformation.IsOSPlatform(OSPlatform.OSX) || currentPath == null)
        {
            return currentPath;
        }

        // String.Replace swaps every occurrence of the substring. If the substring does not occur,
        // the path is returned as it came in.
        return currentPath.Replace(StringTable.GetString(36408), perUser ? StringTable.GetString(36444) : StringTable.GetString(36436));
    }

    /// <summary>
    /// Must be called once at startup, before saves are expected to reach disk. It fills the static
    /// path lists, loads per-user and global settings, and runs the file and legacy migrations. It
    /// then lowers skipSave, publishes the new Instance and schedules a save. Any exception during
    /// loading is swallowed and replaced by a fresh default Settings with default Global, so
    /// startup goes on with defaults.
    /// </summary>
    public static void Initialize(IEnumerable<string> perUserResourcesDirectories,
                                  IEnumerable<string> commonResourcesDirectories,
                                  IEnumerable<string> legacyPerUserResourcesDirectories)
    {
        // Select is lazy, so these paths are recomputed, workaround included, each time the
        // sequence is enumerated, not once here.
        perUserSettingsFilePaths = perUserResourcesDirectories.Select(e => e.ApplyWorkaroundForNet6Version(true) + SETTINGS_FILE_SUFFIX);
        IEnumerable<string> commonSettingsFilePaths = commonResourcesDirectories.Select(e => e.ApplyWorkaroundForNet6Version(false) + SETTINGS_PERSISTENCY_HELPER_FILE_SUFFIX);
        globalSettingsFilePaths = commonSettingsFilePaths;
        // The installer helper paths come first and the GlobalSettings paths follow. With one
        // common directory C, the order is C + helper suffix, then C + global suffix, so
        // LoadFirstSettingsFile tries the helper file first. WriteSettingsFileWithBackup writes to
        // First(), which is that same helper path.
        globalSettingsFilePaths = globalSettingsFilePaths.Concat(commonResourcesDirectories.Select(e => e.ApplyWorkaroundForNet6Version(false) + GLOBAL_SETTINGS_FILE_SUFFIX));

        Settings newInstance = null;
        try
        {
            // Load per-user and global settings.
            newInstance = LoadFirstSettingsFile(perUserSettingsSerializer, perUserSettingsFilePaths) as Settings;
            // LoadFirstSettingsFile returns null on a read error, and "as" yields null if the
            // result is not a Settings. Either way this falls back to a default instance instead
            // of failing.
            newInstance ??= new Settings();

            newInstance.Global = LoadFirstSettingsFile(globalSettingsSerializer, globalSettingsFilePaths) as GlobalSettings;
            newInstance.Global ??= new GlobalSettings();

            // These steps run only after the per-user file and Global have been loaded. An
            // exception thrown by either one sends control to the catch block, which discards
            // everything loaded so far.
            LoadSettingsFromFile(newInstance, perUserSettingsFilePaths);
            MigrateLegacySettings(newInstance, legacyPerUserResourcesDirectories);
        }
        catch
        {
            // Something went wrong, restore defaults.
            newInstance = new Settings
            {
                Global = new GlobalSettings()
            };
        }
        finally
        {
            // Runs on both the success path and the defaults path. Because the catch always
            // assigns newInstance, it is not null here. skipSave is lowered only after loading, so
            // writes attempted during loading were still suppressed.
            newInstance.Initialize2();
            skipSave = false;
        }

        // Instance is swapped only after the new object is fully initialized. Until then, readers
        // keep seeing the placeholder built by the static constructor.
        Instance = newInstance;

        // A debounced save right after loading writes the merged and migrated state back to the
        // first per-user and global paths.
        Instance.Save(true);
    }
    #endregion // Static Fields

    #region Instance Fields
    #endregion // Instance Fields

    #region Methods
    /// <summary>
    /// Writes this object as XML to the caller's stream through the wrapper serializer. Holding
    /// settingsLock keeps other locked operations from changing the settings mid-write. The stream
    /// is left open and positioned after the data.
    /// </summary>
    public void Export(Stream stream)
    {
        lock (settingsLock)
        {
            wrapperSerializer.Serialize(stream, this);
        }
    }

    /// <summary>
    /// Without debouncing, or when the feature system or task runner is not ready, the save runs
    /// synchronously and silently. Otherwise each call cancels the token of the previous pending
    /// request and queues a new runner. For example, three calls in quick succession create tokens
    /// T1, T2 and T3, cancel T1 and T2, and leave only the third runner's token live.
    /// </summary>
    public void Save(bool shouldDebounce = true)
    {
        var saveRunner = new DebouncedSaveRunner { Owner = this };

        // Before FeaturesProvider and TaskRunnerProvider are ready, as during Initialize, there is
        // no runner to queue on, so the write happens on the calling thread.
        if (!shouldDebounce || !FeaturesProvider.IsInitialized || TaskRunnerProvider.Instance == null)
        {
            SaveWithoutDebounceSilently();
            return;
        }

        lock (saveCoordinatorLock)
        {
            // While a save is in progress, this call queues nothing and leaves the pending token
            // as it is.
            if (isSaveRunning)
            {
                return;
            }

            // Cancelling the previous source is what collapses a burst of Save calls into one. The
            // fresh source belongs to this request alone.
            saveDebounceCts?.Cancel();
            saveDebounceCts = new CancellationTokenSource();
            saveRunner.DelayToken = saveDebounceCts.Token;
            TaskRunnerProvider.Instance.Run(() => saveRunner.RunDebouncedSave(), saveRunner.DelayToken);
        }
    }

    /// <summary>
    /// Runs SaveWithLock through the Safe wrapper. The error context records a failure through
    /// CaptureSaveError and passes the string-table message to the silent handler, so the caller
    /// gets no exception.
    /// </summary>
    private void SaveWithoutDebounceSilently()
    {
        var saveErrorContext = new SaveErrorContext
        {
            owner = this,
            saveErrorMessage = StringTable.GetString(36425)
        };

        Safe.Action(saveErrorContext.SaveWithLock)
            .OnError(saveErrorContext.CaptureSaveError)
            .ExecuteWithSilentErrorHandling(saveErrorContext.saveErrorMessage);
    }

    /// <summary>
    /// Same pattern as the silent save, but it writes only the global settings file and uses its
    /// own error message.
    /// </summary>
    internal void SaveGlobalSettingsSilently()
    {
        var errorCapture = new ErrorMessageCapture
        {
            errorMessage = StringTable.GetString(36473)
        };

        Safe.Action(WriteGlobalSettings)
            .OnError(errorCapture.CaptureError)
            .ExecuteWithSilentErrorHandling(errorCapture.errorMessage);
    }

    /// <summary>
    /// Does nothing while skipSave is raised, which covers the time before Initialize finishes and
    /// the reset and copy windows. After writing, it resets the file permissions on the global
    /// settings file.
    /// </summary>
    private void WriteGlobalSettings()
    {
        lock (settingsLock)
        {
            if (skipSave)
            {
                return;
            }

            WriteSettingsFileWithBackup(Global, globalSettingsSerializer, globalSettingsFilePaths);
            SetGlobalSettingsFilePermissions();
        }
    }

    /// <summary>
    /// Serializes into a backup file opened with FileMode.Create, reads those bytes back into
    /// memory, and only then overwrites the main file, which is the first entry of filePaths. If
    /// the backup cannot be opened, nothing is written and no exception is thrown. Any failure is
    /// rethrown with both paths and, for access errors, permission details.
    /// </summary>
    private static void WriteSettingsFileWithBackup(object settings, XmlSerializer serializer, IEnumerable<string> filePaths)
    {
        string filePath = filePaths.First();
        bool serialized = false;
        string backupFilePath = filePath + StringTable.GetString(36496);

        try
        {
            using (var buffer = new MemoryStream())
            {
                // OpenFirstAvailableFile returns null when the backup path cannot be opened. In
                // that case serialized stays false and the main file is left alone.
                using (Stream backupStream = OpenFirstAvailableFile(FileMode.Create, backupFilePath.ToEnumerable()))
                {
                    if (backupStream != null)
                    {
                        SerializeSettingsToStream(settings, serializer, backupStream);
                        serialized = true;
                        // Rewinding the backup stream lets its own bytes be copied into the
                        // buffer. The main file then gets exactly what the backup received,
                        // without a second serialization.
                        backupStream.Position = 0;
                        backupStream.CopyTo(buffer);
                    }
                }

                // The main file is truncated and rewritten only after a full serialization has
                // succeeded. A serializer exception therefore leaves the previous main file
                // intact.
                if (serialized)
                {
                    using (var fileStream = new FileStream(filePath, FileMode.Create, FileAccess.ReadWrite, FileShare.ReadWrite))
                    {
                        buffer.Position = 0;
                        buffer.CopyTo(fileStream);
                    }
                }
            }
        }
        catch (Exception e)
        {
            // This is the default detail text. It is replaced with the file's permission
            // information only when access was denied.
            string permissionsInfo = StringTable.GetString(36504);
            if (e is UnauthorizedAccessException)
            {
                permissionsInfo = FileSystemAccessControl.GetPermissionsInfo(filePath, false);
            }

            // Wraps the original exception as the inner exception. The message carries the main
            // and backup paths and the permission text, followed by a line break.
            throw new Exception($"{StringTable.GetString(36532)}{filePath}{StringTable.GetString(36516)}{backupFilePath}{StringTable.GetString(36567)}{Environment.NewLine}{StringTable.GetString(36570)}{permissionsInfo}", e);
        }
    }

    private static void SerializeSettingsToStream(object settings, XmlSerializer serializer, Stream stream)
    {
        serializer.Serialize(stream, settings);
    }

    /// <summary>
    /// Builds a new Settings from XML written by Export, using the same wrapper serializer. No lock
    /// is taken and Initialize2 is not called, so callers such as Clone do that themselves.
    /// </summary>
    public static Settings Read(Stream stream)
    {
        return (Settings)wrapperSerializer.Deserialize(stream);
    }

    /// <summary>
    /// Reads through a loader object that holds the candidate paths and serializer. Any read error
    /// yields null instead of an exception, which is why callers follow it with ??= defaults.
    /// </summary>
    private static object LoadFirstSettingsFile(XmlSerializer serializer, IEnumerable<string> filePaths)
    {
        var loader = new SettingsFileLoader
        {
            filePaths = filePaths,
            serializer = serializer
        };

        FunctionWrapper<object> readFunction = Safe.Function<object>(loader.ReadSettingsFile);
        // The OnError handler maps every failure to null. The string-table text is the message
        // given to silent error handling.
        return readFunction
            .OnError<object>(_ => null)
            .ExecuteWithSilentErrorHandling<object>(StringTable.GetString(36572));
    }

    /// <summary>
    /// Raises a property change only for the live Instance, so clones and copies change silently.
    /// </summary>
    private void NotifyIfCurrentInstance<T>(Expression<Func<Settings, T>> property)
    {
        if (ReferenceEquals(this, Instance))
        {
            BindableObject.Notify(this, property);
        }
    }

    /// <summary>
    /// For the live Instance, notifies and then requests a debounced save. For any other object it
    /// does neither.
    /// </summary>
    private void NotifyAndSave<T>(Expression<Func<Settings, T>> property)
    {
        if (!ReferenceEquals(this, Instance))
        {
            return;
        }

        BindableObject.Notify(this, property);
        Save(true);
    }

    /// <summary>
    /// Raises skipSave while the per-user and global defaults are applied and then restores the
    /// earlier value, even if the reset throws. It then requests one debounced save. If saves were
    /// already disabled before the call, they stay disabled afterwards.
    /// </summary>
    public void SetDefaults()
    {
        lock (settingsLock)
        {
            bool previousSkipSave = skipSave;
            skipSave = true;
            try
            {
                ResetToDefaults();
                Global.InitializeDefaults();
            }
            finally
            {
                skipSave = previousSkipSave;
            }

            // This call comes after skipSave has been restored. If saves were enabled before, the
            // reset state is saved once.
            Save(true);
        }
    }

    /// <summary>
    /// Returns credentials only when proxy authentication is on and both the user name and password
    /// are non-empty. Otherwise it returns null, and callers must treat null as "no proxy
    /// credentials".
    /// </summary>
    public ProxyInfo GetCurrentProxyInfo()
    {
        if (!UseProxyAuthentication
            || CollectionsExtensions.IsNullOrEmpty(ProxyUserName)
            || CollectionsExtensions.IsNullOrEmpty(ProxyPassword.Value))
        {
            return null;
        }

        return new ProxyInfo
        {
            Username = ProxyUserName,
            Password = ProxyPassword.Value
        };
    }

    /// <summary>
    /// Unlike SetDefaults, this leaves skipSave raised. Because the flag is static, it disables
    /// saves for every Settings object until something lowers it again, such as Initialize.
    /// </summary>
    public void DisableSaveAndSetDefaults()
    {
        lock (settingsLock)
        {
            skipSave = true;
            ResetToDefaults();
            Global.InitializeDefaults();
        }
    }

    /// <summary>
    /// Builds the list of candidate paths and opens the first usable one. With includeBackups, each
    /// path is followed by a variant with a string-table suffix appended: paths [A, B] become [A,
    /// A+suffix, B, B+suffix].
    /// </summary>
    [DebuggerNonUserCode]
    private static Stream OpenSettingsFileStream(FileMode mode, IEnumerable<string> filePaths, bool includeBackups)
    {
        IEnumerable<string> candidatePaths;
        if (includeBackups)
        {
            var pathsWithBackups = new List<string>();
            foreach (string filePath in filePaths)
            {
                pathsWithBackups.Add(filePath);
                pathsWithBackups.Add(filePath + StringTable.GetString(36595));
            }
            candidatePaths = pathsWithBackups;
        }
        else
        {
            candidatePaths = filePaths;
        }

        return OpenFirstAvailableFile(mode, candidatePaths);
    }

    /// <summary>
    /// Tries the paths in order and returns the first stream that opens. Open errors are swallowed
    /// and the next path is tried. In modes other than Create, an empty file is closed and skipped,
    /// so a zero-length file is never returned as valid content. Returns null when no path
    /// qualifies, and the caller owns and must dispose the returned stream.
    /// </summary>
    [DebuggerNonUserCode]
    private static Stream OpenFirstAvailableFile(FileMode mode, IEnumerable<string> filePaths)
    {
        foreach (string filePath in filePaths)
        {
            try
            {
                var stream = new FileStream(filePath, mode, FileAccess.ReadWrite, FileShare.ReadWrite);
                // With FileMode.Create the file is truncated to length 0 on open, so the length
                // test would always fail. That is why Create is accepted regardless of length.
                if (stream.Length != 0 || mode == FileMode.Create)
                {
                    return stream;
                }
                stream.Dispose();
            }
            catch
            {
            }
        }

        return null;
    }

    /// <summary>
    /// Makes a deep copy by exporting to memory and reading it back, then runs Initialize2 on the
    /// copy. skipSave is raised during the round trip and restored afterwards, even on failure.
    /// </summary>
    public Settings Clone()
    {
        lock (settingsLock)
        {
            bool previousSkipSave = skipSave;
            skipSave = true;
            try
            {
                using (var stream = new MemoryStream())
                {
                    // Export also takes settingsLock. Re-entering a lock on the same thread is
                    // allowed in C#, so this does not deadlock.
                    Export(stream);
                    stream.Position = 0;
                    Settings clone = Read(stream);
                    // The clone is not the live Instance, so later property changes on it raise no
                    // notifications and do not save.
                    clone.Initialize2();
                    return clone;
                }
            }
            finally
            {
                skipSave = previousSkipSave;
            }
        }
    }

    /// <summary>
    /// Copies another Settings into this object. First it round-trips other through XML so no
    /// object references are shared, then it copies the serializable members and runs SaveAction
    /// while saves are still suppressed. Finally it restores skipSave and requests a debounced
    /// save.
    /// </summary>
    public void SetTo(Settings other)
    {
        lock (settingsLock)
        {
            bool previousSkipSave = skipSave;
            skipSave = true;
            try
            {
                using (var stream = new MemoryStream())
                {
                    // Other is serialized here without taking its lock. Only this object's
                    // settingsLock is held.
                    wrapperSerializer.Serialize(stream, other);
                    stream.Position = 0;
                    Settings copy = Read(stream);
                    ApplySettingsFrom(copy);
                }

                // SaveAction runs while skipSave is still raised. Any write it attempts through
                // the skipSave checks is skipped.
                SaveAction?.Invoke();
            }
            finally
            {
                skipSave = previousSkipSave;
            }

            // This is the only save of the copied state, and it follows the flag restore.
            Save(true);
        }
    }

    /// <summary>
    /// Copies XML-serializable members onto this object and, when the source has Global settings,
    /// onto the existing Global object. A null other.Global leaves the current global settings
    /// unchanged. Initialize2 runs last so it sees the copied values.
    /// </summary>
    private void ApplySettingsFrom(Settings other)
    {
        CopyXmlSerializableMembers(this, other);
        if (other.Global != null)
        {
            CopyXmlSerializableMembers(Global, other.Global);
        }
        Initialize2();
    }
    #endregion // Methods

    #region Constants
    /// <summary>
    /// Half a second, held as a TimeSpan.
    /// </summary>
    private static readonly TimeSpan SaveDebounceDelay = TimeSpan.FromMilliseconds(500);

    // Default values (that apply when we can't read the actual values or the settings file is missing).
    private static readonly string FirstRunVersionDefaultValue = string.Empty;
    private const bool FirstRunDefaultValue = true;
    private const bool HideWhatsNewOnStartupDefaultValue = false;
    private static readonly WhatsNewSeenState WhatsNewSeenStateDefaultValue = new();

    #region File Paths
    /// <summary>
    /// These suffixes start with a backslash and are appended directly to resource directory paths
    /// in Initialize.
    /// </summary>
    private const string SETTINGS_FILE_SUFFIX = @"\Service Studio\Settings.xml";
    private const string GLOBAL_SETTINGS_FILE_SUFFIX = @"\Service Studio\GlobalSettings.xml";
    private const string LEGACY_RELEASE_INFO_XML = @"\Service Studio\ReleaseInfo.xml";
    private const string OLD_SETTINGS_FILE_SUFFIX = @"\BridaNia Agile Platform Development Environment\DevEnvPreferences.xml";
    private const string SETTINGS_PERSISTENCY_HELPER_FILE_SUFFIX = @"\Service Studio\InstallerBackup.xml";
    #endregion // File Paths

    #region Main Window State Settings

    #region Window Splitter Default Positions

    private const bool ShowGridDefaultValue = false;






    #endregion // Window Splitter Default Positions
    #endregion // Main Window State Settings

    #region Service Studio Settings
    #region Calls
    /// <summary>
    /// Ten minutes for long server calls and one minute for short ones.
    /// </summary>
    private const int ServerCommunicationLongTimeoutInSecondsDefaultValue = 600;
    private const int ServerCommunicationShortTimeoutInSecondsDefaultValue = 60;
    #endregion // Calls

    #region MCP Server Settings
    /// <summary>
    /// Read and write tool timeouts of two and five minutes.
    /// </summary>
    private const int McpOmlToolReadTimeoutInSecondsDefaultValue = 120;
    private const int McpOmlToolWriteTimeoutInSecondsDefaultValue = 300;
    private const int McpServerPortDefaultValue = 41820;
    private const bool McpAutoStartEnabledDefaultValue = false;
    private const bool McpAutoMergeAndPublishAllowedDefaultValue = false;
    #endregion // MCP Server Settings

    #region System.Diagnostics
    private const string SystemDiagnosticsSwitchesDefaultValue = "";
    private const string SystemDiagnosticsListenerFileDefaultValue = "";
    #endregion // System.Diagnostics

    #region Connection
    private const bool UseProxyAuthenticationDefaultValue = false;

    private static readonly string? ProxyUserNameDefaultValue = null;
    private static readonly Password ProxyPasswordDefaultValue = new Password("");
    private static readonly string? LastServerDefaultValue = null;
    private static readonly string? LastServerUserNameDefaultValue = null;
    #endregion // Connection

    #region Misc
    private const int TestQueryReturnedRowsLimitDefaultValue = 100;
    private const bool BreakOnAllErrorsDefaultValue = false;
    #endregion // Misc
    #endregion // Service Studio Settings

    #region Editors Settings
    #region AutomaticRefreshPreview
    private const bool IsAutomaticRefreshPreviewDataEnabledDefaultValue = true;
    #endregion // AutomaticRefreshPreview

    #region Find in Files / Replace in Files
    private static readonly string FindStringDefaultValue = String.Empty;
    private const bool FindMatchCaseDefaultValue = false;
    private const bool FindMatchWholeWordDefaultValue = false;
    private const bool FindLocalScopeDefaultValue = false;
    private static readonly string ReplaceStringDefaultValue = String.Empty;
    private const bool IsFindDefaultValue = false;
    #endregion // Find in Files / Replace in Files
    #endregion // Editors Setttings

    #region New Service Studio Version
    /// <summary>
    /// DateTime.MinValue, so any real check date compares as later than the default.
    /// </summary>
    private static readonly DateTime LastNewVersionCheckDateDefaultValue = DateTime.MinValue;
    /// <summary>
    /// A version of all zeros, so any real version compares as higher.
    /// </summary>
    private static readonly string VersionToSkipDownloadStringDefaultValue = new Version(0, 0, 0, 0).VersionString();
    #endregion // New Service Studio Version

    #region Localization
    private static readonly string SelectedLocaleDefaultValue = string.Empty;
    private static readonly string SelectedBehaviorDefaultValue = string.Empty;
    #endregion // Localization

    #region Last Used Folders
    private static readonly string LastOpenESpaceFolderDefaultValue = string.Empty;
    private static readonly string LastSaveESpaceFolderDefaultValue = string.Empty;
    private static readonly string LastOpenImageFolderDefaultValue = string.Empty;
    private static readonly string LastSaveImageFolderDefaultValue = string.Empty;
    private static readonly string LastOpenIconFolderDefaultValue = string.Empty;
    private static readonly string LastSaveIconFolderDefaultValue = string.Empty;
    private static readonly string LastOpenResourceFolderDefaultValue = string.Empty;
    private static readonly string BridaNiaUrlDefaultValue = string.Empty;
    private static readonly string LastSaveResourceFolderDefaultValue = string.Empty;
    private static readonly string LastOpenTextResourceFolderDefaultValue = string.Empty;
    private static readonly string LastSaveTextResourceFolderDefaultValue = string.Empty;
    private static readonly string LastImportExcelFolderDefaultValue = string.Empty;
    private static readonly string LastExportExcelFolderDefaultValue = string.Empty;
    private static readonly string LastOpenScriptFolderDefaultValue = string.Empty;
    private static readonly string LastSaveScriptFolderDefaultValue = string.Empty;
    private static readonly string LastImportOrganizationsFolderDefaultValue = string.Empty;
    private static readonly string LastExportOrganizationsFolderDefaultValue = string.Empty;
    #endregion // Last Used Folders

    #region Import Assistant
    private static readonly bool InstalledAppFromBridaNiaTabDefaultValue = false;
    #endregion // Import Assistant

    #region Development/Debugging


    #endregion // Development/Debugging

    #region Last Operations
    private static readonly TableMoveOperation LastTableMoveOperationDefaultValue = TableMoveOperation.Up;
    private static readonly TableInsertOperation LastTableInsertOperationDefaultValue = TableInsertOperation.ColumnToTheLeft;
    private static readonly TableDeleteOperation LastTableDeleteOperationDefaultValue = TableDeleteOperation.Column;
    #endregion // Last Operations

    #region Tutorials
    private const ShouldShow ShouldShowExternalWebPortalTutorialDefaultValue = ShouldShow.NotSet;
    #endregion // Tutorials

    #region General Preferences
    private const bool DisableAutoConnectToLastServerDefaultValue = false;
    #endregion // General Preferences

    #region Dialog sizes
    /// <summary>
    /// Public lower bounds of 700 by 450 for dialog sizes.
    /// </summary>
    public const int MinimumWidth = 700;
    public const int MinimumHeight = 450;
    #endregion // Dialog sizes

    #region ZOOM Levels
    /// <summary>
    /// Private zoom range from 50 to 200. The flow editor's public range below is narrower at the
    /// low end, from 70 to 200.
    /// </summary>
    private const int MinimumZoomLevel = 50;
    private const int MaximumZoomLevel = 200;

    public const int FlowEditorMinimumZoomLevel = 70;
    public const int FlowEditorMaximumZoomLevel = 200;
    private const double LastFlowEditorZoomValueDefaultValue = 1;

    private const double LastTextEditorZoomValueDefaultValue = 1;

    public const int DataDiagramEntityControlMinimumWidth = 160;
    private const double LastDiagramEntityFlowEditorZoomValueDefaultValue = 1;
    #endregion ZOOM Levels

    #region Notification Popups
    private const bool ShowOnlyCommitsOfCurrentESpaceDefaultValue = true;
    #endregion // Notification Popups

    #region Backstage Messages
    private const int ActivityPaneRefreshIntervalInMinutesDefaultValue = 5;
    private const int DeveloperOperationsActivityThresholdInMinutesDefaultValue = 15;
    private const int DeveloperOperationsPingIntervalInMinuesDefaultValue = 5;
    private const int DeveloperOperationsFirstPingDelayInMinuesDefaultValue = 2;
    #endregion // Backstage Messages

    #region AutoSave
    private const bool AutoSaveEnabledDefaultValue = true;
    private const int AutoSaveIntervalDefaultValue = 600;
    #endregion // AutoSave

    #region Debugger
    private const bool UseShortRequestConnectionInDebuggerDefaultValue = false;
    private static readonly string? SelectedTargetForClientSideDebuggerDefaultValue = null;
    #endregion

    #region Main Layout Splitters

    #endregion // Main Layout Splitters

    #region Forge Pane Settings
    private const bool ToolbarExpandedDefaultValue = true;
    #endregion // Forge Pane Settings

    #region MultipleEditorPane Settings
    #endregion // MultipleEditorPane Settings

    #region Add/Remove References Settings
    #endregion // Add/Remove References Settings

    #region Solution Explorer Settings
    private const bool OpenInBrowserDefaultValue = false;
    #endregion // Solution Explorer Settings

    #region Aggregates Editor Settings
    private const bool ShowAggregatesInPopupWindowDefaultValue = false;
    #endregion

    #region Data Model Settings
    private const int DataSetEditorHeightDefaultValue = 600;
    private const int DataSetEditorWidthDefaultValue = 960;
    #endregion // Data Model Settings

    #region Service Studio User Feedbacks and Surveys Settings
    private const bool AcceptShareSubmitFeedbackDataDefaultValue = true;
    private const bool UserIsSubscribedToCSATRequestsDefaultValue = true;

    private const bool ConsentedToSharePersonalDataDefaultValue = false;
    private static readonly string LastSubmitFeedbackEmailDefaultValue = string.Empty;
    private static readonly DateTime LastOverallCSATRequestDefaultValue = DateTime.MinValue;
    private const int UserActiveDaysDefaultValue = 0;
    private static readonly DateTime LastActiveDayDefaultValue = DateTime.MinValue;
    #endregion // Service Studio User Feedbacks and Surveys Settings

    /// <summary>
    /// Thirty seconds, written as 30 × 1000 milliseconds.
    /// </summary>
    private const int ProductSurveyReactivation_MilisecondsDefaultValue = 30 * 1000;

    private const bool ShowForgeNotificationsDefaultValue = true;
    private const bool PendingUpdatesDefaultValue = false;

    // Backstage - Warning Message
    private const bool ShowAjaxRefreshBannerDefaultValue = true;

    #region Backstage - Installed Applications
    private const bool ShowAllApplicationsDefaultValue = false;
    private const bool HasAlreadyInstalledReadonlyApplicationDefaultValue = false;
    #endregion // Backstage - Installed Applications

    #region Backstage - AI Assistants
    private const bool ShowAIFlowAssistantDefaultValue = true;
    private const bool ShowDataManipulationAssistantDefaultValue = true;
    #endregion // Backstage - AI Assistants

    private static readonly string ApplicationUseCaseDefaultValue = string.Empty;
    private static readonly string TutorialAppTypeDefaultValue = string.Empty;

    #region Backstage - IDE Themes
    private static readonly ThemeName ThemeColorDefaultValue = ThemeName.Default;
    #endregion // Backstage - IDE Themes

    #region Backstage - Notifications
    private const bool IsNotificationSoundEnabledDefaultValue = true;
    private const bool IsToastNotificationEnabledDefaultValue = true;
    #endregion // Backstage - Notifications

    #region Backstage - ODC Community
    private const bool ShowBuildForTheFutureHackathon2026AnnouncementDefaultValue = true;
    #endregion // Backstage - ODC Community

    #region Backstage - Privacy
    private const bool HasAlreadySentFeedbackDefaultValue = false;
    #endregion // Backstage - Privacy

    #region SmartAssistant

    private const bool HasAlreadyIntegratedWithExternalDbDefaultValue = false;

    private const bool DataSetSmartAssistantStartsCollapsedDefaultValue = false;
    private const bool HasUsedSmartGuidanceDefaultValue = false;
    #endregion // SmartAssistant

    #region 1CP - ODCST-44280 - Free Edition
    private const bool IsFreeEditionDefaultValue = false;
    #endregion

    #region Stats

    private static readonly long UserSuccessful1CPsDefaultValue = 0;
    private const bool HasSuccessful1CPKeyMomentBeenTriggeredDefaultValue = false;

    private static readonly long CountOfConsecutiveUserFailed1CPsDefaultValue = 0;
    private const bool HasFailed1CPKeyMomentBeenTriggeredDefaultValue = false;

    private static readonly long CountOfUserGenerateNativeAppsDefaultValue = 0;
    private const bool HasGenerateNativeAppKeyMomentBeenTriggeredDefaultValue = false;

    private static readonly long CountOfUserCreateEntityAttributesDefaultValue = 0;
    private const bool HasCreateEntityAttributeKeyMomentBeenTriggeredDefaultValue = false;
    #endregion // Stats

    #region Tutorial

    private const bool HasSeenSampleAppWalkthroughDefaultValue = false;
    #endregion // Tutorial

    #region EULA
    #endregion // EULA

    #region Standard Edition Trial
    /// <summary>
    /// Minus one, so no real day count matches the default.
    /// </summary>
    private static readonly int StandardEditionTrialLastNotificationDaysShownDefaultValue = -1;
    private const bool StandardEditionTrialLastIsTrialElegibleDefaultValue = false;
    #endregion // Standard Edition Trial

    private const bool LegacySettingsCopiedDefaultValue = false;

    private static readonly int DownloadSmallerDialogHeightDefaultValue = 424;
    private static readonly int DownloadDialogHeightDefaultValue = 504;
    private static readonly int DownloadDialogWidthDefaultValue = 787;

    private const bool HasSeenBookAMeetingAfter1CPDefaultValue = false;
    private const bool HasSeenBookAMeetingAfterFailed1CPDefaultValue = false;
    public const int FlowEditorPadding = 20;
    #endregion // Constants

    #region Window Settings
    private const bool ShowHiddenPropertiesDefaultValue = false;

    private const bool ShowHiddenElementsInTreeDefaultValue = false;

    private const bool ToggleHideMissingDependencyDefaultValue = false;

    private const bool ToggleHideModifiedReferenceDefaultValue = false;

    private const bool ToggleHideMissingReferenceDefaultValue = false;

    private const bool ToggleHideMissingEntityDefaultValue = false;

    private const bool ToggleHideMissingEntityAssociationDefaultValue = false;
    #endregion // Window Settings

    #region Compatibility Settings
    private const bool AllowMultipleESpacesDefaultValue = false;

    private const bool ShowEverythingInESpaceTreeDefaultValue = false;

    private const bool DisableReferenceCacheDefaultValue = false;

    private const bool DisableDecorationCacheDefaultValue = false;

    private const bool DumpImportWSResultDefaultValue = false;

    private const string DumpImportWSResultFileDefaultValue = "";
    #endregion // Compatibility Settings

    #region TopSecret
    private const bool DisableToolTipsDefaultValue = false;

    private const bool ShowWidgetRepresentationIdDefaultValue = false;
    #endregion

    #region Hidden BridaNia Partner Settings

    /// <summary>
    /// Public default that returns false for every key.
    /// </summary>
    public static readonly Func<ObjectKey, bool> AllowProtectedESpacesAndExtensionsDefaultValue = (_) => false;

    private const bool AllowTestActionDefaultValue = false;

    private const string TestQueryLastExecutedSQLDefaultValue = "";

    private const bool AllowModelFeaturesCommandsDefaultValue = false;

    private const bool AllowProtectedModuleCommandsDefaultValue = false;

    private const bool AllowShowAllReferersCommandDefaultValue = false;
    #endregion

    #region Hidden Service Studio Experimental Features Settings
    private static readonly string? CustomWebViewResourcePathDefaultValue = null;

    private const bool DisableWebViewExecutionTimeoutsDefaultValue = false;
    #endregion

    #region Advanced Properties
    private const bool ShowConflictsOnlyDefaultValue = false;
    #endregion
}
