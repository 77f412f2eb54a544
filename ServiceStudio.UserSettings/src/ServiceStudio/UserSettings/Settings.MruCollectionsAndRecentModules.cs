/*
 * Keeps the user's settings: recent-item lists and dictionaries, server logins, proxy and feature
 * flags, and the steps that run around loading and saving them. After load, the schema version is
 * stamped, each recent-module list is migrated, stored passwords and identity tokens are
 * decrypted, and the combined server list is rebuilt from the password-based and token-based
 * lists. Before saving, the matching encrypt methods fill in the cipher text from the plain
 * values. A legacy-file reader moves a few values from older XML schemas into the current
 * settings, chosen by the file's version attribute. The public recent-module methods save right
 * away after each change.
 */
using Password = BridaNia.Communication.Identity.Login.Password;
using ServiceStudio.Common;
using ServiceStudio.Common.ExtendedLoginInfo;
using ServiceStudio.Common.Proxy;
using ServiceStudio.Common.WeakReferences;
using ServiceStudio.Telemetry;
using ServiceStudio.Telemetry.Data;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Security.AccessControl;
using System.Security.Cryptography;
using System.Xml;
using System.Xml.Serialization;
using BridaNia.FrameworkExtensions;
using BridaNia.RuntimeCommon;
using BridaNia.RuntimeCommon.ObfuscationProperties;
using BridaNia.RuntimeCommon.Utils;
using BridaNia.ObjectKeys;
using ServiceStudio.CrashAPI;
using BridaNia.Communication.Identity;
using BridaNia.Communication.Identity.Identity;
using BridaNia.Communication.Identity.Login;
using ServiceStudio.UserSettings.MruServers;

namespace ServiceStudio.UserSettings
{
    public sealed partial class Settings : BindableObject
    {
        /// <summary>
        /// Written by UpdateSchemaVersion with the running product version, so after initialization
        /// it always holds the current version rather than the one read from disk.
        /// </summary>
        [XmlAttribute]
        public string SchemaVersion { get; set; }

        /// <summary>
        /// Pointer to the latest version of Service Studio that the user has skipped auto-upgrading
        /// </summary>
        [XmlIgnore]
        public Version VersionToSkipDownload
        {
            // Parses the stored string on each read. If parsing throws (null, empty or malformed
            // text), the stored string is replaced with the default and that default is parsed
            // instead, so a corrupt value repairs itself the first time it is read.
            get
            {
                try
                {
                    return new Version(VersionToSkipDownloadString);
                }
                catch  //restore the default value
                {
                    VersionToSkipDownloadString = VersionToSkipDownloadStringDefaultValue;
                    return new Version(VersionToSkipDownloadString);
                }
            }
            // The value is stored as a string; the Version object exists only on the property
            // surface and is never serialized.
            set { VersionToSkipDownloadString = value.VersionString(); }
        }

        #region Fields Retro-Compatiblity

        /// <summary>
        /// Properties here marked with ElementName and no setter are copied by
        /// CopyXmlSerializableMembers through their private backing field. The field name is
        /// derived from the attribute or from the property name, so renaming a backing field
        /// without updating either one breaks that copy.
        /// </summary>
        [ElementName]
        public bool IsHelpBoxEnabled { get => isHelpBoxEnabled; set => isHelpBoxEnabled = value; }

        [ElementName]
        public bool HasProductSurveyProcessRun { get => hasProductSurveyProcessRun; set => hasProductSurveyProcessRun = value; }

        [ElementName]
        public DateTime? FirstLoginDate { get => firstLoginDate; set => firstLoginDate = value; }
        /// <summary>
        /// Getter-only: when settings are copied, the instance comes from the source object through
        /// its backing field, not through a setter.
        /// </summary>
        [ElementName]
        public PTAModulesInfo SynchedPTAModules => synchedPTAModules;

        [ElementName]
        public SerializableDictionary<Guid, TutorialInfo> CompletedTutorials => completedTutorials;

        [ElementName]
        public HashSet<Pair<Guid, Guid>> CompletedTutorialTasks => completedTutorialTasks;

        [ElementName]
        public HashSet<string> PublishedTutorialBaselineSolutions => publishedTutorialBaselineSolutions;

        /// <summary>
        /// Key: string representing the host name OR host name + environment URL.
        /// Value: the MRU list of recent items.
        /// </summary>
        [ElementName]
        public MRUDictionary<string, MRUList<RecentItemInfo>> ModulesPerEnvironment => modulesPerEnvironment;

        [ElementName]
        public SerializableDictionary<string, int> OneCPsPerEnvironment => oneCPsPerEnvironment;

        /// <summary>
        /// Excluded from serialization and from the reflective copy; Initialize2 rebuilds it from
        /// the two persisted server lists.
        /// </summary>
        [XmlIgnore]
        public MruServersList MruServers => mruServers;

        #region Remote Logins
        /// <summary>
        /// Identity tokens in this list are encrypted by EncryptTokens and decrypted by
        /// DecryptTokens; only the TokenInfo fields are touched.
        /// </summary>
        [ElementName]
        public MruTokenBasedServersList MruTokenBasedServers => mruTokenBasedServers;
        
        /// <summary>
        /// Each entry's PasswordField takes part in the password encryption and decryption, along
        /// with the proxy password.
        /// </summary>
        [ElementName]
        public MruPasswordBasedServersList MruPasswordBasedServers => mruPasswordBasedServers;
        #endregion

        [ElementName]
        public SerializableDictionary<Guid, string> OmlEntryPointAssociations => omlEntryPointAssociations;

        [ElementName]
        public SerializableDictionary<Guid, int> OmlTestTenantAssociations => omlTestTenantAssociations;

        [ElementName]
        public MRUList<string> MruWsdlUris => mruWsdlUris;

        [ElementName]
        public MRUList<string> MruFindText => mruFindText;

        [ElementName]
        public MRUList<string> MruReplaceText => mruReplaceText;

        [ElementName]
        public MRUList<ServerTypeCache> MruServerTypeCache => mruServerTypeCache;

        [ElementName]
        public MRUList<TestQueryHiddenRecordAttributesInfo> TestQueryHiddenRecordAttributes => testQueryHiddenRecordAttributes;

        /// <summary>
        /// Key: Guid                -- ID of the flow that user was last in
        /// Triplet.First: Guid      -- an id that uniquely identifies all flow entities, if the flow was saved locally (EspaceKey), or remotely (ServerKey)
        /// Triplet.Second: string   -- environment relative url
        /// Triplet.Third: string    -- username
        /// Value: string            -- comma separated string values. Data that represents the user state, restored once a flow is reopened
        /// </summary>
        [ElementName]
        public MRUDictionary<Triplet<Guid, string, string>, string> UserState => userState;

        /// <summary>
        /// List of breakpoints set in the Library
        /// </summary>
        [ElementName]
        public List<Pair<string, bool>> Breakpoints => breakpoints;

        /// <summary>
        /// Key: Guid -- plugin guid
        /// Value: Another Dictionary; Key: string -- plugin setting key, Value: string -- plugin setting value
        /// </summary>
        [ElementName]
        public SerializableDictionary<Guid, SerializableDictionary<string, string>> PluginSettings => pluginSettings;

        /// <summary>
        /// List of Applications to launch automaticaly the customization wizard when a module is first opened
        /// </summary>
        [ElementName]
        public List<string> LaunchCustomizeFirstAppOnModuleOpenAppKeys
        {
            // Has a public setter, so the reflective copy assigns it directly and the destination
            // shares the same list instance as the source.
            get { return launchCustomizeFirstAppOnModuleOpenAppKeys; }
            set { launchCustomizeFirstAppOnModuleOpenAppKeys = value; }
        }

        /// <summary>
        /// List of filter lambdas (C#) for the telemetry monitor
        /// </summary>
        [ElementName]
        public List<string> TelemetryMonitorFilterLambdas
        {
            get { return telemetryMonitorFilterLambdas; }
            set { telemetryMonitorFilterLambdas = value; }
        }

        /// <summary>
        /// List of AppKeys corresponding to sample-based applications that will be edited within a temporary link path. Any temporary links corresponding to 
        /// apps in this list will be deleted after service studio closes 
        /// </summary>
        [ElementName]
        public List<string> SampleBasedApplicationsAppKeys
        {
            get { return sampleBasedApplicationsAppKeys; }
            set { sampleBasedApplicationsAppKeys = value; }
        }

        /// <summary>
        /// SaveJourney prunes expired entries from this dictionary each time a journey is stored.
        /// </summary>
        [ElementName]
        public SerializableDictionary<Guid, AbstractJourney> Journeys => journeys;

        [ElementName]
        public HashSet<string> InternalFeatures => internalFeatures;
        #endregion

        #region Methods

        /// <summary>
        /// Copies state between two settings objects by reflection, assigning references rather
        /// than cloning, so mutable collections end up shared by both objects. Public writable
        /// instance fields are copied unless marked XmlIgnore. Readable properties without
        /// XmlIgnore are copied through a public setter when one exists; otherwise through a
        /// private backing field when marked ElementName, or through the property itself when
        /// marked XmlElement. Any other property is skipped.
        /// </summary>
        private static void CopyXmlSerializableMembers(object destination, object source)
        {
            var sourceType = source.GetType();

            foreach (var sourceFieldInfo in sourceType.GetFields(BindingFlags.Public | BindingFlags.Instance))
            {
                // Readonly fields are skipped because FieldInfo.SetValue cannot assign them after
                // construction.
                if (!sourceFieldInfo.IsInitOnly && sourceFieldInfo.GetCustomAttributes(typeof(XmlIgnoreAttribute), false).IsEmpty())
                {
                    sourceFieldInfo.SetValue(destination, sourceFieldInfo.GetValue(source));
                }
            }

            var properties = sourceType.GetProperties(BindingFlags.Public | BindingFlags.Instance);

            foreach (var propertyInfo in properties)
            {
                // Write-only properties cannot supply a value, and XmlIgnore members such as
                // MruServers and VersionToSkipDownload are derived rather than persisted.
                if (!propertyInfo.CanRead || !propertyInfo.GetCustomAttributes(typeof(XmlIgnoreAttribute), false).IsEmpty())
                {
                    continue;
                }

                var setMethod = propertyInfo.GetSetMethod();

                if (setMethod != null && setMethod.IsPublic)
                {
                    propertyInfo.SetValue(destination, propertyInfo.GetValue(source, null), null);
                }
                else
                {
                    var elementNameAttributes = propertyInfo.GetCustomAttributes(typeof(ElementNameAttribute), false).Cast<ElementNameAttribute>();
                    if (elementNameAttributes.Any())
                    {
                        // The field name is the attribute's ElementName when set; otherwise it is
                        // the property name with its first letter lowercased. For example,
                        // MruFindText gives mruFindText. Single throws if the attribute is applied
                        // more than once.
                        var backingFieldName = elementNameAttributes.Single().ElementName ?? propertyInfo.Name.Substring(0, 1).ToLower() + propertyInfo.Name.Substring(1);
                        // The lookup covers only non-public instance fields declared on the
                        // source's runtime type.
                        var fi = sourceType.GetField(backingFieldName, BindingFlags.NonPublic | BindingFlags.Instance);
                        fi.MustBeSet("Please add the field named '" + backingFieldName + "' of same type and replace this code by assigning to it");
                        fi.SetValue(destination, propertyInfo.GetValue(source, null));
                    }
                    else if (propertyInfo.GetCustomAttributes(typeof(XmlElementAttribute), false).Any())
                    {
                        //use the generic rule
                        propertyInfo.SetValue(destination, propertyInfo.GetValue(source, null), null);
                    }
                }
            }
        }

        /// <summary>
        /// Collects every password that goes through encryption: one per password-based server,
        /// plus the proxy password, with null entries dropped. ToArray takes a snapshot of the
        /// server list before the query runs. With no servers and no proxy password the result is
        /// empty.
        /// </summary>
        private IEnumerable<Password> GetAllPasswords()
        {
            return MruPasswordBasedServers.ToArray().Select(s => s.PasswordField).Concat(new[] { ProxyPassword })
                .Where(p => p != null);
        }

        /// <summary>
        /// Runs after load and fills each Password's plain Value from its EncryptedValue. Entries
        /// with no cipher text are skipped.
        /// </summary>
        private void DecryptPasswords()
        {
            foreach (var secretField in GetAllPasswords().Where(p => !string.IsNullOrEmpty(p.EncryptedValue)))
            {
                //the UserSettings' schema and obfuscation prevents us from IXmlSerializable and IDeserializationCallback,
                //so we do this workaround to decrypt the encrypted passwords
                try
                {
                    secretField.Value = EncryptionService.Decrypt(secretField.EncryptedValue);
                }
                catch (Exception ex)
                {
                    // On failure the field is reset and the error goes to telemetry. The loop then
                    // moves on, so one bad secret does not stop the others from being decrypted.
                    secretField.Reset();

                    var errorMessage = "Deserialization has failed to decrypt user settings secret field.";
                    ITelemetryParameters errorParams = new TelemetryParameters
                    {
                        { ITelemetryParameterKeys.ERROR_MESSAGE, ex.GetFlattenedErrorMessage() },
                        { ITelemetryParameterKeys.ERROR_STACKTRACE, ex.GetExceptionStack() }
                    };
                    SSTelemetry.Statistics.Generic(errorMessage, errorParams, SSTelemetry.Feature.USERSETTINGS);
                }
            }
        }

        /// <summary>
        /// Runs before saving. It re-encrypts every password that has a non-empty plain Value,
        /// overwriting any earlier cipher text.
        /// </summary>
        private void EncryptPasswords()
        {
            foreach (var secretField in GetAllPasswords().Where(p => !string.IsNullOrEmpty(p.Value)))
            {
                try
                {
                    secretField.EncryptedValue = EncryptionService.Encrypt(secretField.Value);
                }
                catch (Exception ex)
                {
                    // A failed encryption leaves no cipher text for that field, so nothing is
                    // written out for it.
                    secretField.EncryptedValue = null;

                    var errorMessage = "Deserialization has failed to encrypt user settings secret field.";
                    ITelemetryParameters errorParams = new TelemetryParameters
                    {
                        { ITelemetryParameterKeys.ERROR_MESSAGE, ex.GetFlattenedErrorMessage() },
                        { ITelemetryParameterKeys.ERROR_STACKTRACE, ex.GetExceptionStack() }
                    };
                    SSTelemetry.Statistics.Generic(errorMessage, errorParams, SSTelemetry.Feature.USERSETTINGS);
                }
            }
        }

        /// <summary>
        /// Yields the Token of each token-based server, skipping servers without a token. Unlike
        /// GetAllPasswords, it enumerates the live list.
        /// </summary>
        private IEnumerable<IdentityToken> GetAllIdentityTokens()
        {
            return MruTokenBasedServers.Select(t => t.Token).Where(t => t != null);
        }

        /// <summary>
        /// Encrypts each token part only when its encrypted slot is still empty and a plain value
        /// exists. Existing cipher text is never replaced here, unlike EncryptPasswords. The id
        /// token and the refresh token are checked separately.
        /// </summary>
        private void EncryptTokens()
        {
            foreach (var identityToken in GetAllIdentityTokens())
            {
                try
                {
                    if (identityToken.TokenInfo.EncryptedIdToken.IsNullOrEmpty() && !identityToken.TokenInfo.IdToken.IsNullOrEmpty())
                    {
                        identityToken.TokenInfo.EncryptedIdToken = EncryptionService.Encrypt(identityToken.TokenInfo.IdToken);
                    }
                    if (identityToken.TokenInfo.EncryptedRefreshToken.IsNullOrEmpty() && !identityToken.TokenInfo.RefreshToken.IsNullOrEmpty())
                    {
                        identityToken.TokenInfo.EncryptedRefreshToken = EncryptionService.Encrypt(identityToken.TokenInfo.RefreshToken);
                    }
                }
                catch (Exception ex)
                {
                    var errorMessage = "Deserialization has failed to encrypt user settings secret field.";
                    ITelemetryParameters errorParams = new TelemetryParameters
                    {
                        { ITelemetryParameterKeys.ERROR_MESSAGE, ex.GetFlattenedErrorMessage() },
                        { ITelemetryParameterKeys.ERROR_STACKTRACE, ex.GetExceptionStack() }
                    };
                    SSTelemetry.Statistics.Generic(errorMessage, errorParams, SSTelemetry.Feature.USERSETTINGS);
                }
            }
        }

        /// <summary>
        /// Fills the plain id and refresh tokens from whichever encrypted parts are non-empty; an
        /// empty encrypted part leaves its plain value as it is.
        /// </summary>
        private void DecryptTokens()
        {
            foreach (var identityToken in GetAllIdentityTokens())
            {
                //the UserSettings' schema and obfuscation prevents us from IXmlSerializable and IDeserializationCallback,
                //so we do this workaround to decrypt the encrypted passwords
                try
                {
                    if (!identityToken.TokenInfo.EncryptedIdToken.IsNullOrEmpty())
                    {
                        identityToken.TokenInfo.IdToken = EncryptionService.Decrypt(identityToken.TokenInfo.EncryptedIdToken);
                    }
                    if (!identityToken.TokenInfo.EncryptedRefreshToken.IsNullOrEmpty())
                    {
                        identityToken.TokenInfo.RefreshToken = EncryptionService.Decrypt(identityToken.TokenInfo.EncryptedRefreshToken);
                    }
                }
                catch (Exception ex)
                {
                    var errorMessage = "Deserialization has failed to decrypt user settings secret field.";
                    ITelemetryParameters errorParams = new TelemetryParameters
                    {
                        { ITelemetryDefaultParameterKeys.ERROR_MESSAGE, ex.GetFlattenedErrorMessage() },
                        { ITelemetryDefaultParameterKeys.ERROR_STACKTRACE, ex.GetExceptionStack() }
                    };
                    SSTelemetry.Statistics.Generic(errorMessage, errorParams, SSTelemetry.Feature.USERSETTINGS);

                    // Reset fields
                    identityToken.TokenInfo.IdToken = null;
                    identityToken.TokenInfo.RefreshToken = null;
                }
            }
        }

        /// <summary>
        /// Post-load setup; the order matters. Migration runs after the schema version is stamped,
        /// and the combined server list is built last, over lists whose secrets have already been
        /// decrypted.
        /// </summary>
        private void Initialize2()
        {
            UpdateSchemaVersion();

            // Each key-value entry of modulesPerEnvironment, which is one host's recent-module
            // list, is migrated in place.
            foreach (var modulesInEnvironment in modulesPerEnvironment)
            {
                MigrateLocalModuleRecentInfo(modulesInEnvironment);
            }

            DecryptPasswords();
            DecryptTokens();

            mruServers = new MruServersList(mruPasswordBasedServers, mruTokenBasedServers);
        }

        /// <summary>
        /// Grants file permissions on the first global settings path that exists, and on its backup
        /// file if there is one, then stops. An exception on one path is swallowed and the next
        /// path is tried. If no path exists, nothing changes.
        /// </summary>
        private void SetGlobalSettingsFilePermissions()
        {
            foreach (var userSettingsFilePath in globalSettingsFilePaths)
            {
                try
                {
                    if (File.Exists(userSettingsFilePath))
                    {
                        FileSystemAccessControl.SetFilePermissionsToEveryone(userSettingsFilePath);

                        var backupFilePath = userSettingsFilePath + BackupFileSuffix;
                        if (File.Exists(backupFilePath))
                        {
                            FileSystemAccessControl.SetFilePermissionsToEveryone(backupFilePath);
                        }

                        // Only the first existing settings file is updated; later paths are not
                        // touched.
                        break;
                    }
                }
                catch
                {
                    // Try with another file path, if possible
                }
            }
        }

        /// <summary>
        /// Invokes SettingsSavedHandler with the given settings when a handler is attached, and
        /// does nothing otherwise.
        /// </summary>
        private static void RaiseSettingsLoaded(Settings settings)
        {
            if (SettingsSavedHandler == null)
            {
                return;
            }

            SettingsSavedHandler(settings);
        }

        /// <summary>
        /// Read the "<userSettings version number>" node attribute to get this information: e.g. <userSettings version="11.0.409.1" />
        /// A <userSettings/> needs to be defined so we can gather this information
        /// </summary>
        private static void LoadSettingsFromFile(Settings current, IEnumerable<string> diskSettings)
        {
            // A null stream means no candidate file could be opened, and loading leaves current
            // unchanged.
            using (var stream = OpenFirstAvailableFile(FileMode.Open, diskSettings))
            {
                if (stream == null)
                {
                    return;
                }

                // Any failure from here on, including invalid XML, an unparsable version, or an
                // exception while reading logins, is swallowed. Changes already made to current
                // are kept.
                try
                {
                    using (var reader = new StreamReader(stream))
                    {
                        var settingsXml = reader.ReadToEnd();
                        var xmlDoc = new XmlDocument();
                        xmlDoc.LoadXml(settingsXml);

                        // A missing version attribute reads as an empty string, which ends the
                        // legacy migration at once.
                        var diskSettingsVersion = xmlDoc.DocumentElement.GetAttribute(GlobalSettings.SchemaVersionName);
                        if (diskSettingsVersion.IsNullOrEmpty())
                        {
                            return;
                        }

                        var fileVersion = new Version(diskSettingsVersion);

                        if (fileVersion < new Version(11, 0, 415, 100) && fileVersion > new Version(11, 0, 409, 104))
                        {
                            var autoUpdateEnabledNode = xmlDoc.SelectSingleNode("userSettings/SchemaVersion11_0_409_104/AutoUpdateEnabled");
                            if (autoUpdateEnabledNode != null)
                            {
                                // Only the exact text "true" enables the flag; "True" or "1" set
                                // it to false.
                                current.Global.AutoUpdateEnabled = autoUpdateEnabledNode.InnerText == "true";
                            }
                        }

                        if (fileVersion < new Version(11, 55, 68, 0))
                        {
                            MigrateWhatsNewState(current, xmlDoc);
                        }

                        // Each matching legacy node is turned into a password-based login by
                        // ReadLoginInfo, and only non-null results are added to the recent server
                        // list.
                        var serverAuthInfoNode = xmlDoc.SelectNodes("userSettings/SchemaVersion11_0_409_104/SerializableDictionaryOfServerAuthenticationInfop982Githubcomp982Bridania11Interfacesp982UserSettingsv11p982ExecutionStepsWhitelistTypesp982ExecutionStepsWhitelistp982Stringp7c982Executionp982StepsWhitelistp982Stringv11124p44p32Culturep613p119up101p32neutralp44p32PublicKeyTokenp61null");
                        if (serverAuthInfoNode != null)
                        {
                            foreach (XmlNode node in serverAuthInfoNode)
                            {
                                var passwordBasedLoginInfo = ReadLoginInfo(node);
                                if (passwordBasedLoginInfo != null)
                                {
                                    current.MruPasswordBasedServers.Add(passwordBasedLoginInfo);
                                }
                            }
                        }

                        return;
                    }
                }
                catch
                {
                    // Ignore stream read errors
                    return;
                }
            }
        }

        /// <summary>
        /// Copies the legacy What's New content GUID into a new seen-state object. A missing node
        /// or empty text leaves the current state untouched.
        /// </summary>
        private static void MigrateWhatsNewState(Settings current, XmlDocument xmlDoc)
        {
            var whatsNewContentGuidNode = xmlDoc.SelectSingleNode("userSettings/SchemaVersion11_0_415_100/WhatsNewContentGuid");

            if (whatsNewContentGuidNode == null || whatsNewContentGuidNode.InnerText.IsNullOrEmpty())
            {
                return;
            }
            
            current.WhatsNewSeenState = new WhatsNewSeenState {ContentGuid = whatsNewContentGuidNode.InnerText };
        }

        #endregion

        /// <summary>
        /// Set the proxy credentials in the DefaultWebProxy
        /// </summary>
        private void ApplyProxyCredentials()
        {
            var currentProxyInfo = GetCurrentProxyInfo();
            if (currentProxyInfo != null)
            {
                WebRequest.DefaultWebProxy.Credentials = new NetworkCredential(currentProxyInfo.Username, currentProxyInfo.Password);
            }
            else
            {
                WebRequest.DefaultWebProxy.Credentials = CredentialCache.DefaultCredentials;
            }
        }

        #region Disabled Communications

        [XmlIgnore]
        public bool DisabledCommunications
        {
            get {
                // When Labeling.AllowSilentNotifications is false, this is always true. Otherwise
                // it depends on BreakdownConnections, trimmed and lowercased, equalling "killme":
                // " KillMe " gives true, while null or "" gives false.
                return Labeling.AllowSilentNotifications ? (BreakdownConnections != null && BreakdownConnections.Trim().ToLower() == "killme") : true;
            }
            set
            {
                // Backed by the persisted BreakdownConnections string, so the flag survives
                // restarts. Setting false stores an empty string.
                BreakdownConnections = value ? "killme" : "";
            }
        }

        #endregion

        #region Feedback

        [XmlIgnore]
        public bool IsFeedbackDisabled => Boolean.TryParse(DisableFeedback, out var isDisabled) && isDisabled;

        #endregion

        #region Module Input Output MRU methods

        /// <summary>
        /// Forces the item onto the local host name, so it lands in the disk list that
        /// GetRecentModules merges in when includeFromDisk is true. The passed item is changed in
        /// place.
        /// </summary>
        public void StoreRecentModuleFromDisk(RecentItemInfo recentItem)
        {
            recentItem.HostInfo = new HostInfo { HostName = RecentItemInfo.LOCAL_NODE_NAME };
            StoreRecentModule(recentItem);
        }

        public void RemoveRecentModuleFromDisk(RecentItemInfo recentItem)
        {
            // If no local list exists, there is nothing to remove and nothing is saved.
            var mruList = GetRecentModulesForHost(RecentItemInfo.LOCAL_NODE_NAME);
            if (mruList != null)
            {
                mruList.Remove(recentItem);
                Save(true);
            }
        }

        /// <summary>
        /// Adds the item to the front of its host's recent list, creating the list on first use,
        /// and saves at once.
        /// </summary>
        public void StoreRecentModule(RecentItemInfo recentItem)
        {
            var currentItemHost = recentItem.HostInfo.HostName;

            var mruList = GetRecentModulesForHost(currentItemHost);

            if (mruList == null)
            {
                // create a new mru list of recent changed
                mruList = new MRUList<RecentItemInfo>(10, RecentItemComparer.Instance);
                ModulesPerEnvironment.Add(currentItemHost, mruList);
            }
            else
            {
                mruList.SetCapacity(10);
            }

            // If the recent item being stored is from Local Disk, the Path can be the only information, so we can skip the retrieval of the other
            // fields from local disk and we can store only a Path, which it is useful for when a temporary path is stored and the user closes SS,
            // the next time SS starts it can retrieve the other fields associated to the same path
            if (currentItemHost != RecentItemInfo.LOCAL_NODE_NAME)
            {
                var existingRecentItem = mruList.SingleOrDefault(r => r.ESpaceKey == recentItem.ESpaceKey);
                recentItem.ApplicationKey = recentItem.ApplicationKey ?? existingRecentItem.ApplicationKey;
                recentItem.ApplicationName = recentItem.ApplicationName ?? existingRecentItem.ApplicationName;
                recentItem.ESpace = recentItem.ESpace ?? existingRecentItem.ESpace;
                recentItem.Path = "";
            }

            // A later save stores the item at the head of the list; ordering and eviction follow
            // MRUList and the comparer given when the list was created.
            mruList.AddFirst(recentItem);

            Save(true);  //save now, because we want others to see it's updated NOW (and not with a delay)
        }

        public void RemoveRecentModule(string hostName, ObjectKey moduleKey)
        {
            var mruList = GetRecentModulesForHost(hostName);

            if (mruList != null)
            {
                // Removal uses a probe item that carries only the module key, so a match must rely
                // on that key alone.
                mruList.Remove(new RecentItemInfo { ESpaceKey = moduleKey.ToString() });
                Save(true);  //save now, because we want others to see it's updated NOW (and not with a delay)
            }
        }

        /// <summary>
        /// Returns all "recent modules" in store for the specified "host"
        /// </summary>
        public IEnumerable<RecentItemInfo> GetRecentModules(string hostName, bool includeFromDisk = false)
        {
            // A null or unknown host gives an empty sequence rather than null, so callers can
            // enumerate the result without checking.
            var mruList = GetRecentModulesForHost(hostName) ?? Enumerable.Empty<RecentItemInfo>();

            if (!includeFromDisk)
            {
                return mruList;
            }

            var itemsFromdisk = GetRecentModulesForHost(RecentItemInfo.LOCAL_NODE_NAME) ?? Enumerable.Empty<RecentItemInfo>();

            // Disk items and host items are merged and sorted newest first by LastOpenedDate. For
            // example, a disk item opened yesterday comes after a remote item opened today.
            return itemsFromdisk.Concat(mruList).OrderByDescending(r => r.LastOpenedDate);
        }

        /// <summary>
        /// Returns the host's recent list, or null when the host name is null or has no list, so
        /// callers must handle null.
        /// </summary>
        private MRUList<RecentItemInfo> GetRecentModulesForHost(string hostName)
        {
            if (hostName == null)
            {
                return null;
            }

            return ModulesPerEnvironment.TryGetValue(hostName, out var mruList) ? mruList : null;
        }

        #endregion

        #region Notification

        [SuppressMessage("Microsoft.Security", "CA2109:ReviewVisibleEventHandlers", Justification = "This is a special situation, the class is a plain old object usually used for marshalling")]
        public override event PropertyChangedEventHandler PropertyChanged
        {
            // Handlers are passed through Weak() on both subscribe and unsubscribe; the same
            // transform must be used on remove for the handler to match the one added.
            add { base.PropertyChanged += value.Weak(); }
            remove { base.PropertyChanged -= value.Weak(); }
        }
        #endregion

        /// <summary>
        /// Drops expired journeys before storing the given one. ToList runs the query first, so
        /// removals do not change the dictionary while it is being enumerated.
        /// </summary>
        public void SaveJourney(AbstractJourney journey)
        {
            foreach (var jKey in journeys.Where(j => j.Value.IsExpired).Select(j=>j.Key).ToList())
            {
                journeys.Remove(jKey);
            }

            // The indexer adds the journey or replaces an existing one with the same Id, so
            // storing twice never throws.
            journeys[journey.Id] = journey;

            Save(true);
        }

        public void RemoveJourney(Guid journeyId)
        {
            // Saves only when something was actually removed; an unknown id changes nothing.
            if (journeys.Remove(journeyId))
            {
                Save(true);
            }
        }

        /// <summary>
        /// Stamps both this object and the global settings with the running product version, so the
        /// next save records the current schema.
        /// </summary>
        private void UpdateSchemaVersion()
        {
            SchemaVersion = Versioning.Version.VersionString();
            Global.SchemaVersion = SchemaVersion;
        }
    }
}
