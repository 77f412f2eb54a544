/*
 * Keeps a single shared set of feature flags that is loaded from an XML file in the per-user
 * settings folder, written back whenever a flag changes, and refreshed from a remote provider on a
 * background timer. The static constructor builds defaults with saving turned off, replaces them
 * with the file's contents when it can be read, then turns saving on and writes the result. The
 * static flag skipSave is shared by every instance and decides whether Save writes anything.
 * Reload starts one fetch at a time, and the timer callback applies the server's flags by property
 * name, saves, and clears the loading state.
 */
#pragma warning disable 1591

using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.ServiceModel;
using System.Xml.Serialization;
using Microsoft.Win32;
using BridaNia.MetaModel;
using BridaNia.RuntimeCommon;
using BridaNia.RuntimeCommon.ObfuscationProperties;
using ServiceStudio.Common;
using ServiceStudio.FeatureManagement;
using ServiceStudio.Presenter;
using ServiceStudio.ServerCommunications;
using ServiceStudio.FeatureManagement.FeatureManagement;
namespace ServiceStudio.FeatureManagement {
    [DoNotObfuscateType]
    public sealed class Features : BindableObject {
        public const string Filename = "Features.xml";
        private static XmlSerializer serializer;
        private static bool skipSave;

        public static readonly Features Instance;
        private static bool isLoading;
        /// <summary>
        /// Saving stays off until the finally block, so the default setters and a failed or partial
        /// load never write the file. If the file is missing or unreadable, the default-valued
        /// instance is kept. It is then saved once, which creates the file on first run.
        /// </summary>
        static Features() {
            serializer = new XmlSerializer(typeof(Features));
            skipSave = true;
            Instance = new Features();
            DebugExtensions.MustBeTrue(skipSave);
            try {
                using (Stream stream = GetFeaturesFile(Filename, FileMode.Open)) {
                    if (stream != null) {
                        try {
                            Instance = Features.Load(stream);
                        } catch {
                            //Load from file failed. 
                        }
                    }
                }
            } finally {
                skipSave = false;
            }
            Instance.Save();
        }
        public static bool IsLoading()
        {
            return isLoading;
        }
        /// <summary>
        /// make a new request for remote features
        /// </summary>
        public static void Reload()
        {
            // Uses the web-service provider. The overload below lets a different provider be
            // given.
            Reload(new FeatureManagementWebService());
        }
        /// <summary>
        /// make a new request for remote features having the given provider to be used
        /// </summary>
        /// <param name="provider"></param>
        public static void Reload(FeatureManagementCommunicationsProvider provider)
        {
            // While a fetch is running, isLoading stays true and extra calls are dropped rather
            // than queued. It is reset only by StopAutoFetchFeaturesTimer.
            if (isLoading) 
            { 
                return; 
            }
            isLoading = true;
            communicationsProvider = provider;
            StartAutoFetchFeaturesTimer();
        }

        private static FeatureManagementCommunicationsProvider communicationsProvider;

        /// <summary>
        /// Creates the timer only when none exists. FetchFeaturesTimerAction runs the fetch and
        /// then disposes the timer, so each Reload gives one fetch.
        /// </summary>
        private static void StartAutoFetchFeaturesTimer() {
            if (autoFetchFeaturesTimer == null) {
                autoFetchFeaturesTimer = new AbortableTimer(FetchFeaturesTimerAction, null, 0, 0);
            }
        }
        /// <summary>
        /// The finally block clears the timer and isLoading even if Dispose throws, so a later
        /// Reload can start a new fetch.
        /// </summary>
        private static void StopAutoFetchFeaturesTimer() {
            if (autoFetchFeaturesTimer != null) {
                try {
                    autoFetchFeaturesTimer.Dispose();
                } finally {
                    autoFetchFeaturesTimer = null;
                    isLoading = false;
                }
            }
        }
        private static AbortableTimer autoFetchFeaturesTimer = null;
        /// <summary>
        /// LoadUpdatesFromWS logs and swallows its own provider errors. The save and the timer stop
        /// still run, so isLoading is always cleared when this callback ends.
        /// </summary>
        private static void FetchFeaturesTimerAction(object state) {
            LoadUpdatesFromWS();
            try {
                Instance.Save();
            } catch (Exception ex) {
                Runtime.Instance.LogException(null, ex);
            } finally {
                StopAutoFetchFeaturesTimer();
            }
        }
        /// <summary>
        /// Sends the current hash, the activation code (empty when it equals the default), the
        /// installer id and the version strings. When the provider reports updates, each returned
        /// feature is matched to a public property of Features by its exact name. Names with no
        /// matching property are skipped.
        /// </summary>
        private static void LoadUpdatesFromWS() {
            ServiceStudio.FeatureManagement.FeatureManagement.Feature[] featuresList = default(ServiceStudio.FeatureManagement.FeatureManagement.Feature[]);
            String newFeatureHash;
            // update feature states from web service
            bool hasUpdates = false;
            try {
                // A failure here leaves every flag and the stored hash unchanged.
                hasUpdates = communicationsProvider.GetFeaturesList(
                        Features.Instance.FeaturesHash,
                        EnvironmentInfo.LastActivationCode != EnvironmentInfo.DefaultActivationCode ? EnvironmentInfo.LastActivationCode : string.Empty,
                        BridaNiaInstallation.InstallerId,
                        Versioning.Version.VersionString(),
                        LastUpgradeVersion.Value.ToString(),
                        out featuresList,
                        out newFeatureHash);
            } catch (Exception ex) {
                Runtime.Instance.LogException(null, ex);
                return;
            }
            if (hasUpdates) {
                foreach (ServiceStudio.FeatureManagement.FeatureManagement.Feature update in featuresList) {
                    // reflect the changes to the properties
                    PropertyInfo featurePropertyInfo = Features.Instance.GetType().GetProperty(update.Name);
                    if (featurePropertyInfo != null) {
                        // Goes through the property setter, so a changed value notifies listeners
                        // and saves the file right away.
                        featurePropertyInfo.SetValue(Features.Instance, update.IsActive, null);
                    }
                }
                // Updated only when hasUpdates is true, so a call that reports no updates keeps
                // the previous hash.
                Features.Instance.FeaturesHash = newFeatureHash;
            }
        }

        /// <summary>
        /// In the code shown, this is raised only by SetTo, after the copied values are in place.
        /// </summary>
        public event Action Loaded;

        /// <summary>
        /// Turns saving on just long enough to write the defaults, then leaves saving off for every
        /// instance until EnableSave is called.
        /// </summary>
        public void DisableSaveAndSetDefaults() {
            lock (this) {
                skipSave = false;
                InnerSetDefaults();
                Save();
                skipSave = true;
            }
        }

        public void EnableSave() {
            skipSave = false;
        }

        /// <summary>
        /// Does nothing while skipSave is set. FileMode.Create truncates any existing file. If the
        /// file cannot be opened, GetFeaturesFile returns null and nothing is written.
        /// </summary>
        public void Save() {
            lock (this) {
                if (skipSave) {
                    return;
                }
                using(Stream stream = GetFeaturesFile(Filename, FileMode.Create))
                    if(stream != null)
                        Save(stream);
            }
        }
        
        public static Features Load(Stream stream) {
            return (Features)Features.serializer.Deserialize(stream);
        }
        /// <summary>
        /// Stamps SchemaVersion with the running version before writing. The serializer is one
        /// static object shared by all instances, so the write locks on the type rather than on
        /// this instance.
        /// </summary>
        public void Save(Stream stream) {
            SchemaVersion = Versioning.Version.VersionString();
            lock (typeof(Features)) {
                Features.serializer.Serialize(stream, this);
            }
        }
        /// <summary>
        /// Only the shared Instance notifies and saves. Clones and freshly deserialized copies
        /// change silently when their setters run.
        /// </summary>
        private void NotifyAndSave<R>(Expression<Func<Features, R>> propertyGetter) {
            if (this == Instance) {
                Notify(this, propertyGetter);
                Save();
            }
        }
        #region Defaults
        const bool SendErrorReportsDefaultValue = true;
        const bool UseOldEntityDiagramDefaultValue = false;
        const bool BetaLogMetricsDefaultValue = false;
        const bool BetaLogMetricsOnNonBetaDefaultValue = false;
        /// <summary>
        /// Saving is paused while each setter runs, so there is one file write at the end instead
        /// of one per changed property. The earlier flag is restored first, so if saving was
        /// already off, the final Save writes nothing.
        /// </summary>
        public void SetDefaults() {
            lock (this) {
                var curSkippingSave = skipSave;
                skipSave = true;
                try {
                    
                    InnerSetDefaults();
                } finally {
                    skipSave = curSkippingSave;
                }

                Save();
            }
        }

        /// <summary>
        /// Clears the stored hash, so the next fetch sends an empty hash.
        /// </summary>
        private void ExtraSetDefaults()
        {
            this.FeaturesHash = "";
        }
        #endregion
        
        #region Base paths
        /// <summary>
        /// Each version gets its own folder and is created when missing. For example, version 9.1.2
        /// gives "&lt;AppData&gt;\BridaNia\ServiceStudio 9.1.2".
        /// </summary>
        public static string GetSettingsDirectory(bool perUser) {
            // perUser picks the roaming ApplicationData folder; otherwise the machine-wide
            // CommonApplicationData folder is used.
            string path = Path.Combine(
                Environment.GetFolderPath(perUser ? Environment.SpecialFolder.ApplicationData : Environment.SpecialFolder.CommonApplicationData),
                Path.Combine(
                    "BridaNia",
                    string.Concat("ServiceStudio ", Versioning.Version.Major, ".", Versioning.Version.Minor, ".", Versioning.Version.Build)
                    )
                );
            if (!Directory.Exists(path)) {
                Directory.CreateDirectory(path);
            }
            return path;
        }
        #endregion

        #region File system
        [DebuggerNonUserCode]
        private static Stream GetFeaturesFile(string fileName, FileMode mode) {                        
            try {
                string fullPath = Path.Combine(Features.GetSettingsDirectory(true), fileName);
                return new FileStream(fullPath, mode);
            } catch {
                return null;
            }
        }
        #endregion
        #region Copy and update
        /// <summary>
        /// Makes a detached copy through an XML round trip. The copy is not Instance, so later
        /// changes to it neither notify nor save.
        /// </summary>
        public Features Clone() {
            lock (this) {
                var curSkippingSave = skipSave;
                skipSave = true;
                try {
                    using (MemoryStream memStream = new MemoryStream()) {
                        serializer.Serialize(memStream, this);
                        memStream.Position = 0;
                        Features newValues = (Features)serializer.Deserialize(memStream);
                        return newValues;
                    }
                } finally {
                    skipSave = curSkippingSave;
                }
            }
        }
        /// <summary>
        /// The round trip gives fresh objects before copying, so this instance does not share
        /// references with other. While the values are copied, setters on Instance still notify,
        /// but saving is held off. The previous flag is restored, and then a single Save runs.
        /// </summary>
        public void SetTo(Features other) {
            lock (this) {
                var curSkippingSave = skipSave;
                skipSave = true;
                try {
                    using (MemoryStream memStream = new MemoryStream()) {
                        serializer.Serialize(memStream, other);
                        memStream.Position = 0;
                        Features newValues = (Features)serializer.Deserialize(memStream);
                        InnerSetTo(newValues);
                    }
                    if (Loaded != null) {
                        Loaded();
                    }
                } finally {
                    skipSave = curSkippingSave;
                }
                Save();
            }
        }
        /// <summary>
        /// Copies public writable fields and public readable properties that are not marked
        /// XmlIgnore. Properties with a public setter are set directly. A property without one but
        /// marked with FeaturesXmlElementAttribute is written to its private backing field.
        /// </summary>
        private void InnerSetTo(Features other) {
            Type instanceType = this.GetType();
            // copy fields
            foreach (FieldInfo fieldInfo in instanceType.GetFields(
                        BindingFlags.Instance | BindingFlags.Public)) {
                if (!fieldInfo.IsInitOnly && fieldInfo.GetCustomAttributes(typeof(XmlIgnoreAttribute), false).IsEmpty()) {
                    fieldInfo.SetValue(this, fieldInfo.GetValue(other));
                }
            }
            // copy properties
            foreach (PropertyInfo pInfo in instanceType.GetProperties(
                        BindingFlags.Instance | BindingFlags.Public)) {
                if (pInfo.CanRead && pInfo.GetCustomAttributes(typeof(XmlIgnoreAttribute), false).IsEmpty()) {
                    MethodInfo setMethod = pInfo.GetSetMethod();
                    if (setMethod != null && setMethod.IsPublic) {
                        pInfo.SetValue(this, pInfo.GetValue(other, null), null);
                    } else {
                        IEnumerable<FeaturesXmlElementAttribute> customElements = pInfo.GetCustomAttributes(typeof(FeaturesXmlElementAttribute), false).Cast<FeaturesXmlElementAttribute>();
                        if (customElements.Any()) {
                            // this is a custom element, use given field name
                            var fieldName = customElements.Single().FieldName ?? pInfo.Name.Substring(0, 1).ToLower() + pInfo.Name.Substring(1);
                            FieldInfo fi = instanceType.GetField(fieldName, BindingFlags.NonPublic | BindingFlags.Instance);
                            DebugExtensions.MustBeSet(fi, "Settings." + fieldName + " not found");
                            fi.SetValue(this, pInfo.GetValue(other, null));
                        } else if (pInfo.GetCustomAttributes(typeof(XmlElementAttribute), false).Any()) {
                            // use old behaviour, normal XmlElements have public setters
                            pInfo.SetValue(this, pInfo.GetValue(other, null), null);
                        }
                    }
                }
            }
        }
        #endregion
        #region Auxiliary methods
        /// <summary>
        /// Returns the stored value when the subkey already exists. That value can be null if the
        /// value name is absent. Otherwise it writes a new GUID string under a newly created subkey
        /// and returns it. Any exception gives null.
        /// </summary>
        private static string GetOrCreateId(RegistryKey key, string subKeyName, string valueName) {
            try {
                using (RegistryKey subKey = key.OpenSubKey(subKeyName)) {
                    if (subKey != null) {
                        return (string)subKey.GetValue(valueName);
                    }
                    string newId = Guid.NewGuid().ToString();
                    using (RegistryKey newSubKey = key.CreateSubKey(subKeyName)) {
                        newSubKey.SetValue(valueName, newId);
                    }
                    return newId;
                }
            } catch {
                return null;
            }
        }
        #endregion
        #region Settings
        /// <summary>
        /// The version of the schema used to store the features; it is set each time the features are saved.
        /// </summary>
        [XmlAttribute]
        public string SchemaVersion { get; set; }

        public string ServiceStudioId { get; set; }

        [XmlAttribute]
        public string FeaturesHash { get; set; }

        #region MembersDefinition
        
        private bool sendErrorReports;
        /// <summary>
        /// Each flag property follows the same pattern: the setter does nothing when the value is
        /// unchanged. Otherwise it stores the value and calls NotifyAndSave.
        /// </summary>
        public bool SendErrorReports
        {
           get { return sendErrorReports; }
           set
           {
               if (sendErrorReports != value)
               {
                   sendErrorReports = value;
                   NotifyAndSave(features => features.SendErrorReports);
               }
           }
        }

        private bool useOldEntityDiagram;
        public bool UseOldEntityDiagram
        {
           get { return useOldEntityDiagram; }
           set
           {
               if (useOldEntityDiagram != value)
               {
                   useOldEntityDiagram = value;
                   NotifyAndSave(features => features.UseOldEntityDiagram);
               }
           }
        }

        private bool betaLogMetrics;
        public bool BetaLogMetrics
        {
            get { return betaLogMetrics; }
            set {
                if (betaLogMetrics != value) {
                    betaLogMetrics = value;
                    NotifyAndSave(features => features.BetaLogMetrics);
                }
            }
        }

        private bool betaLogMetricsOnNonBeta;
        public bool BetaLogMetricsOnNonBeta
        {
            get { return betaLogMetricsOnNonBeta; }
            set {
                if (betaLogMetricsOnNonBeta != value) {
                    betaLogMetricsOnNonBeta = value;
                    NotifyAndSave(features => features.BetaLogMetricsOnNonBeta);
                }
            }
        }

        /// <summary>
        /// Goes through the setters, so on Instance a changed default notifies listeners and,
        /// unless saving is paused, saves.
        /// </summary>
        private void InnerSetDefaults() {
            SendErrorReports = SendErrorReportsDefaultValue;
            UseOldEntityDiagram = UseOldEntityDiagramDefaultValue;
            BetaLogMetrics = BetaLogMetricsDefaultValue;
            BetaLogMetricsOnNonBeta = BetaLogMetricsOnNonBetaDefaultValue;
            ExtraSetDefaults();
        }
        #endregion
        #endregion
        
        /// <summary>
        /// During the static constructor, Instance is still null when this runs. The setter calls
        /// therefore skip NotifyAndSave. Only SendErrorReports differs from its field's initial
        /// false value.
        /// </summary>
        private Features() {
            InnerSetDefaults();
        }
        
        /// <summary>
        /// Marks a property whose value InnerSetTo should write to a non-public field. FieldName
        /// stays null with the parameterless constructor, which selects the lowered-first-letter
        /// name.
        /// </summary>
        private class FeaturesXmlElementAttribute : XmlElementAttribute {
            public FeaturesXmlElementAttribute() {}
            public FeaturesXmlElementAttribute(string fieldName) : this() {
                this.FieldName = fieldName;
            }
            public string FieldName { get; private set; }
        }
    }

    /// <summary>
    /// Returns true when newer features exist. Only then does LoadUpdatesFromWS apply featureList
    /// and store newFeatureHash.
    /// </summary>
    public interface FeatureManagementCommunicationsProvider {
        bool GetFeaturesList(String featureHash, String activationCode, String installerID, String version, String LUV, out ServiceStudio.FeatureManagement.FeatureManagement.Feature[] featureList, out String newFeatureHash);
    }

    #region IBetaLog
    public interface IBetaLog {
        void Notify(String msg);
        void Time(String msg, Action timeAction);
        void Flush();
        void Init();
    }
    #endregion
}
