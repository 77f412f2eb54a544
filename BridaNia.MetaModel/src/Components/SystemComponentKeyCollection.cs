/*
 * Holds one shared registry of fixed component keys, each paired with a set of flags, and answers
 * questions about a key. The flags cover whether it is an eSpace, whether it can consume
 * references, whether it can be published, and whether it is a referenceable system extension,
 * optionally for a given PlatformServerVersion. The static constructor runs LoadDictionary once.
 * LoadDictionary builds a fresh SystemComponentKeyCollectionWithMetadata from a hard-coded list,
 * where each key is wrapped in a SystemComponentMetadataCollection whose chained calls attach
 * flags and the versions they apply to, and then swaps the result into the single static field.
 * Every query reads only that field, so the C# guarantee that a static constructor finishes before
 * any static member is used means no query can see an unloaded registry. The overloads that take a
 * version string convert it with the collection's ConvertToPlarformServerVersion and hand the
 * result to the enum overloads, which hold the actual rules.
 */
using BridaNia.MetaModel.Enumerations;
using BridaNia.MetaModel.Metadata.MetadataTypes;
using BridaNia.MetaModel.Metadata.SystemComponent;
using System;
using BridaNia.ObjectKeys;

namespace BridaNia.MetaModel.Components
{
    /// <summary>
    /// Static, so there is exactly one registry shared by every caller; nobody creates or owns an
    /// instance, and all state lives in the dictionary field below, which only LoadDictionary
    /// assigns.
    /// </summary>
    public static class SystemComponentKeyCollection
    {
        #region Properties

        /// <summary>
        /// Contains the system components keys.
        /// </summary>
        static SystemComponentKeyCollectionWithMetadata dictionary;

        /// <summary>
        /// Number of system component keys.
        /// </summary>
        /// <value>The count.</value>
        public static int Count
        {
            // Reports how many entries the last completed LoadDictionary run registered, counting
            // plain and flagged keys alike.
            get
            {
                // dictionary is never null here, because the static constructor has already
                // assigned it before this getter can run; if that constructor had thrown, the type
                // would be unusable and this access would raise TypeInitializationException
                // instead.
                return dictionary.Count;
            }
        }

        #endregion

        #region Constructors
        /// <summary>
        /// Runs once per type initialization, before the first use of Count or any query method, so
        /// every public member can read dictionary without checking whether loading has happened.
        /// </summary>
        static SystemComponentKeyCollection()
        {
            // Any exception thrown while the list is built propagates out of the static
            // constructor, which leaves the whole class failing with TypeInitializationException
            // on every later access rather than running with a partial registry.
            LoadDictionary();
        }
        #endregion

        #region Methods
        /// <summary>
        /// Builds the complete registry from scratch and then publishes it. Being internal, it can
        /// be re-run from inside this assembly to rebuild the set; each run starts empty, so it
        /// never merges with or keeps entries from an earlier run. Entries are registered in the
        /// order listed, and each one's flags come only from the calls chained onto its own
        /// SystemComponentMetadataCollection.
        /// </summary>
        internal static void LoadDictionary()
        {
            // Entries go into a local collection first; the shared field keeps pointing at the
            // previous registry, if any, until the final assignment, so concurrent readers never
            // see a half-filled list.
            SystemComponentKeyCollectionWithMetadata newDictionary = new SystemComponentKeyCollectionWithMetadata();

            // Shows the pattern used throughout: the constructor takes the key, chained calls such
            // as ESpaceKey() add flags, and the value returned by the last call is what Add
            // stores, so every builder call returns the collection it was called on. Entries
            // marked with ESpaceKey() are the eSpace entries of this list.
            newDictionary.Add(new SystemComponentMetadataCollection(ComponentKeys.ServiceCenterESpaceKey).ESpaceKey());
            // A bare entry with nothing chained: the key is registered, so IsSystemComponent
            // returns true for it, and no restriction is added by a chained call.
            newDictionary.Add(new SystemComponentMetadataCollection(ComponentKeys.AuthenticationExtensionKey));
            newDictionary.Add(new SystemComponentMetadataCollection(ComponentKeys.AuthenticationSAMLExtensionKey));
            // Restricts both referencing and publishing for V12. Traced through
            // CanConsumeReferences: a call with V12 passes the guard, and if the metadata reports
            // V12 it returns false at the version-specific check. A call with the default All
            // skips that check, so its answer depends only on whether the metadata reports All.
            newDictionary.Add(new SystemComponentMetadataCollection(ComponentKeys.IncludeJavascript_APIExtensionKey).CannotBeReferenced(PlatformServerVersion.V12)
                   .CannotBePublished(PlatformServerVersion.V12)); 
            newDictionary.Add(new SystemComponentMetadataCollection(ComponentKeys.BinaryDataExtensionKey));
            newDictionary.Add(new SystemComponentMetadataCollection(ComponentKeys.BPT_APIExtensionKey));
            newDictionary.Add(new SystemComponentMetadataCollection(ComponentKeys.EPA_TaskboxExtensionExtensionKey).CannotBeReferenced(PlatformServerVersion.V12)
                .CannotBePublished(PlatformServerVersion.V12));
            newDictionary.Add(new SystemComponentMetadataCollection(ComponentKeys.ECT_ControllerExtensionKey).CannotBeReferenced(PlatformServerVersion.V12)
                .CannotBePublished(PlatformServerVersion.V12));
            newDictionary.Add(new SystemComponentMetadataCollection(ComponentKeys.ECT_PageRetrieverExtensionKey).CannotBeReferenced(PlatformServerVersion.V12)
                .CannotBePublished(PlatformServerVersion.V12));
            newDictionary.Add(new SystemComponentMetadataCollection(ComponentKeys.EnhancedWebReferencesExtensionKey).CannotBeReferenced(PlatformServerVersion.V12)
                .CannotBePublished(PlatformServerVersion.V12));
            newDictionary.Add(new SystemComponentMetadataCollection(ComponentKeys.HtmlRendererExtensionKey).CannotBeReferenced(PlatformServerVersion.V12)
                .CannotBePublished(PlatformServerVersion.V12));
            // Registered without restrictions, between flagged neighbours; the order of Add calls
            // does not tie one entry's flags to another's.
            newDictionary.Add(new SystemComponentMetadataCollection(ComponentKeys.HTTPRequestHandlerExtensionKey));
            newDictionary.Add(new SystemComponentMetadataCollection(ComponentKeys.RichMailExtensionKey).CannotBeReferenced(PlatformServerVersion.V12)
                .CannotBePublished(PlatformServerVersion.V12));
            newDictionary.Add(new SystemComponentMetadataCollection(ComponentKeys.TextExtensionKey));
            newDictionary.Add(new SystemComponentMetadataCollection(ComponentKeys.XmlExtensionKey));
            newDictionary.Add(new SystemComponentMetadataCollection(ComponentKeys.ZipExtensionKey));
            // Only the reference restriction is chained here, with no CannotBePublished call, so
            // this entry records no CannotBePublishedMetaData for IsPublishable's version checks
            // to find.
            newDictionary.Add(new SystemComponentMetadataCollection(ComponentKeys.RichWidgetsESpaceKey).ESpaceKey().CannotBeReferenced(PlatformServerVersion.V12));
            newDictionary.Add(new SystemComponentMetadataCollection(ComponentKeys.ChartingServicesESpaceKey).ESpaceKey().CannotBeReferenced(PlatformServerVersion.V12)
                .CannotBePublished(PlatformServerVersion.V12));
            newDictionary.Add(new SystemComponentMetadataCollection(ComponentKeys.ECTProviderESpaceKey).ESpaceKey().CannotBeReferenced(PlatformServerVersion.V12)
                .CannotBePublished(PlatformServerVersion.V12));
            // Same combination as the entry before the previous one: an eSpace with referencing
            // restricted for V12 and nothing recorded for publishing.
            newDictionary.Add(new SystemComponentMetadataCollection(ComponentKeys.EPATaskboxESpaceKey).ESpaceKey().CannotBeReferenced(PlatformServerVersion.V12));            
            newDictionary.Add(new SystemComponentMetadataCollection(ComponentKeys.UsersESpaceKey).ESpaceKey());
            newDictionary.Add(new SystemComponentMetadataCollection(ComponentKeys.UsersLibraryEspaceKey).ESpaceKey());
            // PlatformLogExtensionKey is the only entry in this list given
            // ReferenceableSystemExtension, and it is given PlatformServerVersion.All. It also
            // carries a V12 reference restriction. The two flags live side by side, and each query
            // reads only its own metadata type.
            newDictionary.Add(new SystemComponentMetadataCollection(ComponentKeys.PlatformLogExtensionKey).CannotBeReferenced(PlatformServerVersion.V12)
                .ReferenceableSystemExtension(PlatformServerVersion.All));
            newDictionary.Add(new SystemComponentMetadataCollection(ComponentKeys.PlatformRuntime_APIExtensionKey));
            newDictionary.Add(new SystemComponentMetadataCollection(ComponentKeys.AsynchronousLoggingExtensionKey));
            // An empty version array is passed here instead of a named version. What that records
            // is decided inside CannotBeReferenced, and the query methods only observe it through
            // ContainsPlatformServerVersion, so changing between an empty array and V12 can change
            // their answers.
            newDictionary.Add(new SystemComponentMetadataCollection(ComponentKeys.PerformanceProbeEspaceKey).ESpaceKey()
                .CannotBeReferenced(new PlatformServerVersion[] { })
                .CannotBePublished(PlatformServerVersion.V12));
            newDictionary.Add(new SystemComponentMetadataCollection(ComponentKeys.TextDictionaryExtensionKey));
            newDictionary.Add(new SystemComponentMetadataCollection(ComponentKeys.PreviewInDevicesESpaceKey).ESpaceKey().CannotBeReferenced(PlatformServerVersion.V12));
            newDictionary.Add(new SystemComponentMetadataCollection(ComponentKeys.DBCleanerAPIESpaceKey).ESpaceKey().CannotBeReferenced(PlatformServerVersion.V12)
                .CannotBePublished(PlatformServerVersion.V12));
            newDictionary.Add(new SystemComponentMetadataCollection(ComponentKeys.PlatformPasswordUtilsExtensionKey));
            // Pairs an empty-array reference restriction with a V12 publish restriction; the two
            // are stored as separate metadata types and are evaluated independently.
            newDictionary.Add(new SystemComponentMetadataCollection(ComponentKeys.SAPDevServiceEspacekey).ESpaceKey().CannotBeReferenced(new PlatformServerVersion[] { })
                .CannotBePublished(PlatformServerVersion.V12));
            newDictionary.Add(new SystemComponentMetadataCollection(ComponentKeys.SAPDevServiceExtensionExtensionKey).CannotBeReferenced(new PlatformServerVersion[] { })
                .CannotBePublished(PlatformServerVersion.V12));
            // An eSpace whose only flag besides ESpaceKey() is the empty-array reference
            // restriction; unlike the neighbouring SAP entries, publishing is left unrestricted.
            newDictionary.Add(new SystemComponentMetadataCollection(ComponentKeys.RESTDevServiceEspacekey).ESpaceKey().CannotBeReferenced(new PlatformServerVersion[] { }));
            newDictionary.Add(new SystemComponentMetadataCollection(ComponentKeys.RESTDevServiceExtensionExtensionKey).CannotBeReferenced(new PlatformServerVersion[] { }));
            newDictionary.Add(new SystemComponentMetadataCollection(ComponentKeys.SOAPDevServiceEspacekey).ESpaceKey().CannotBeReferenced(new PlatformServerVersion[] { }));
            newDictionary.Add(new SystemComponentMetadataCollection(ComponentKeys.SOAPDevServiceExtensionExtensionKey).CannotBeReferenced(new PlatformServerVersion[] { }));
            newDictionary.Add(new SystemComponentMetadataCollection(ComponentKeys.NativeAppBuilderESpaceKey).ESpaceKey().CannotBeReferenced(PlatformServerVersion.V12));
            newDictionary.Add(new SystemComponentMetadataCollection(ComponentKeys.SanitizationExtensionKey));
            newDictionary.Add(new SystemComponentMetadataCollection(ComponentKeys.AppFeedbackApiESpaceKey).ESpaceKey().CannotBeReferenced(PlatformServerVersion.V12)
                 .CannotBePublished(PlatformServerVersion.V12));
            newDictionary.Add(new SystemComponentMetadataCollection(ComponentKeys.AppFeedbackPluginESpaceKey).ESpaceKey().CannotBeReferenced(new PlatformServerVersion[] { })
                 .CannotBePublished(PlatformServerVersion.V12));
            newDictionary.Add(new SystemComponentMetadataCollection(ComponentKeys.SCBootstrapExtensionKey).CannotBeReferenced(new PlatformServerVersion[] { }));
            newDictionary.Add(new SystemComponentMetadataCollection(ComponentKeys.UserManagementProviderEspaceKey).ESpaceKey().CannotBeReferenced(new PlatformServerVersion[] { }));
            newDictionary.Add(new SystemComponentMetadataCollection(ComponentKeys.BridaNiaBetaESpaceKey).ESpaceKey().CannotBeReferenced(new PlatformServerVersion[] { }));
            newDictionary.Add(new SystemComponentMetadataCollection(ComponentKeys.LDAPAuthProviderESpaceKey).ESpaceKey().CannotBeReferenced(new PlatformServerVersion[] { })
                .CannotBePublished(PlatformServerVersion.V12));
            newDictionary.Add(new SystemComponentMetadataCollection(ComponentKeys.ADAuthProviderESpaceKey).ESpaceKey().CannotBeReferenced(new PlatformServerVersion[] { })
                .CannotBePublished(PlatformServerVersion.V12));
            newDictionary.Add(new SystemComponentMetadataCollection(ComponentKeys.DeviceDatabaseEspaceKey).ESpaceKey().CannotBeReferenced(new PlatformServerVersion[] { })
                .CannotBePublished(PlatformServerVersion.V12));
            newDictionary.Add(new SystemComponentMetadataCollection(ComponentKeys.DeviceDetectionWithWURFLExtensionKey).CannotBeReferenced(new PlatformServerVersion[] { })
                .CannotBePublished(PlatformServerVersion.V12));
            newDictionary.Add(new SystemComponentMetadataCollection(ComponentKeys.SecurityUtilsEspaceKey).ESpaceKey().CannotBeReferenced(new PlatformServerVersion[] { }));
            newDictionary.Add(new SystemComponentMetadataCollection(ComponentKeys.RuntimeEntityModelEspaceKey).ESpaceKey().CannotBeReferenced(new PlatformServerVersion[] { }));
            newDictionary.Add(new SystemComponentMetadataCollection(ComponentKeys.UsersServicesEspaceKey).ESpaceKey().CannotBeReferenced(new PlatformServerVersion[] { }));
            // An eSpace with no restriction chained, so only IsSystemESpace and IsSystemComponent
            // treat it specially.
            newDictionary.Add(new SystemComponentMetadataCollection(ComponentKeys.BranchingPrototypeEAPESpaceKey).ESpaceKey());
            newDictionary.Add(new SystemComponentMetadataCollection(ComponentKeys.InsightsProbeCoreEspaceKey).ESpaceKey().CannotBeReferenced(new PlatformServerVersion[] { }));
            newDictionary.Add(new SystemComponentMetadataCollection(ComponentKeys.InsightsProbeEspaceKey).ESpaceKey());
            newDictionary.Add(new SystemComponentMetadataCollection(ComponentKeys.InsightsProbeTestsEspaceKey).ESpaceKey());
            newDictionary.Add(new SystemComponentMetadataCollection(ComponentKeys.TemplatesManagerESpaceKey).ESpaceKey().CannotBeReferenced(new PlatformServerVersion[] { }));
            // Added with no ESpaceKey() call, so this key counts as a registered component but not
            // as one of the eSpace entries.
            newDictionary.Add(new SystemComponentMetadataCollection(ComponentKeys.CustomScreenTemplatesMobile));
            newDictionary.Add(new SystemComponentMetadataCollection(ComponentKeys.CustomScreenTemplatesWeb));
            newDictionary.Add(new SystemComponentMetadataCollection(ComponentKeys.BridaNiaAICoreEspaceKey).ESpaceKey());
            newDictionary.Add(new SystemComponentMetadataCollection(ComponentKeys.UsersSecurityExtensionKey).CannotBeReferenced(new PlatformServerVersion[] { }));
            newDictionary.Add(new SystemComponentMetadataCollection(ComponentKeys.CheckLifetimeCacheMetamodelEspace_RQR1994).ESpaceKey().CannotBeReferenced(new PlatformServerVersion[] { }));
            newDictionary.Add(new SystemComponentMetadataCollection(ComponentKeys.UDPLogsExtensionKey));
            // LifeTime() adds one more mark to this and the following group of entries, in
            // addition to the empty-array reference restriction.
            newDictionary.Add(new SystemComponentMetadataCollection(ComponentKeys.DependencyAnalysisExtensionKey).LifeTime().CannotBeReferenced(new PlatformServerVersion[] { }));
            newDictionary.Add(new SystemComponentMetadataCollection(ComponentKeys.LifeTimeUtilsExtensionKey).LifeTime().CannotBeReferenced(new PlatformServerVersion[] { }));
            newDictionary.Add(new SystemComponentMetadataCollection(ComponentKeys.LifeTimeCoreESpaceKey).ESpaceKey().LifeTime().CannotBeReferenced(new PlatformServerVersion[] { }));
            newDictionary.Add(new SystemComponentMetadataCollection(ComponentKeys.LifeTimeAuditEspaceKey).ESpaceKey().LifeTime().CannotBeReferenced(new PlatformServerVersion[] { }));
            // Within the LifeTime group, this entry and the monitoring entry below restrict
            // referencing for V12, while most of their neighbours pass an empty array.
            newDictionary.Add(new SystemComponentMetadataCollection(ComponentKeys.LifeTimeSDKEspaceKey).ESpaceKey().LifeTime().CannotBeReferenced(PlatformServerVersion.V12));
            newDictionary.Add(new SystemComponentMetadataCollection(ComponentKeys.LifeTimeEngineEspaceKey).ESpaceKey().LifeTime().CannotBeReferenced(new PlatformServerVersion[] { }));
            newDictionary.Add(new SystemComponentMetadataCollection(ComponentKeys.LifeTimeMonitoringEspaceKey).ESpaceKey().LifeTime().CannotBeReferenced(PlatformServerVersion.V12));
            newDictionary.Add(new SystemComponentMetadataCollection(ComponentKeys.LifeTimeServicesEspaceKey).ESpaceKey().LifeTime().CannotBeReferenced(new PlatformServerVersion[] { }));
            newDictionary.Add(new SystemComponentMetadataCollection(ComponentKeys.LifeTimeESpaceKey).ESpaceKey().LifeTime().CannotBeReferenced(new PlatformServerVersion[] { }));
            newDictionary.Add(new SystemComponentMetadataCollection(ComponentKeys.lifetimeapiEspaceKey).ESpaceKey().LifeTime().CannotBeReferenced(new PlatformServerVersion[] { }));
            newDictionary.Add(new SystemComponentMetadataCollection(ComponentKeys.LTEnvironmentsEspaceKey).ESpaceKey().LifeTime().CannotBeReferenced(new PlatformServerVersion[] { }));
            newDictionary.Add(new SystemComponentMetadataCollection(ComponentKeys.LTVersioningEspaceKey).ESpaceKey().LifeTime().CannotBeReferenced(new PlatformServerVersion[] { }));
            newDictionary.Add(new SystemComponentMetadataCollection(ComponentKeys.LTDeploymentsEspaceKey).ESpaceKey().LifeTime().CannotBeReferenced(new PlatformServerVersion[] { }));
            newDictionary.Add(new SystemComponentMetadataCollection(ComponentKeys.LTUserManagementEspaceKey).ESpaceKey().LifeTime().CannotBeReferenced(new PlatformServerVersion[] { }));
            newDictionary.Add(new SystemComponentMetadataCollection(ComponentKeys.LTResourcesEspaceKey).ESpaceKey().LifeTime().CannotBeReferenced(new PlatformServerVersion[] { }));
            newDictionary.Add(new SystemComponentMetadataCollection(ComponentKeys.PerformanceMonitoringV1EspaceKey).ESpaceKey().LifeTime().CannotBeReferenced(new PlatformServerVersion[] { }));
            newDictionary.Add(new SystemComponentMetadataCollection(ComponentKeys.PerformanceMonitoringV2EspaceKey).ESpaceKey().LifeTime().CannotBeReferenced(new PlatformServerVersion[] { }));
            newDictionary.Add(new SystemComponentMetadataCollection(ComponentKeys.LifeTimeCloudConnectorEspacekey).ESpaceKey().LifeTime().CannotBeReferenced(new PlatformServerVersion[] { }));
            // The eSpaces from here to the end of this run are registered without the LifeTime()
            // mark, each with the empty-array reference restriction.
            newDictionary.Add(new SystemComponentMetadataCollection(ComponentKeys.CloudOrchestrationAPIEspaceKey).ESpaceKey().CannotBeReferenced(new PlatformServerVersion[] { }));
            newDictionary.Add(new SystemComponentMetadataCollection(ComponentKeys.CloudConnectAgentEspacekey).ESpaceKey().CannotBeReferenced(new PlatformServerVersion[] { }));
            newDictionary.Add(new SystemComponentMetadataCollection(ComponentKeys.AnalyticsCollectorEspaceKey).ESpaceKey().CannotBeReferenced(new PlatformServerVersion[] { }));
            newDictionary.Add(new SystemComponentMetadataCollection(ComponentKeys.OMLProcessorExtensionKey).CannotBeReferenced(new PlatformServerVersion[] { }));           
            newDictionary.Add(new SystemComponentMetadataCollection(ComponentKeys.IntegrationStudioExtensionKey).CannotBeReferenced(new PlatformServerVersion[] { }));



            // Template Services eSpaces
            newDictionary.Add(new SystemComponentMetadataCollection(ComponentKeys.TemplateScreensWeb).CannotBeReferenced(new PlatformServerVersion[] { }));
            // These template entries carry the empty-array reference restriction but no
            // ESpaceKey() call.
            newDictionary.Add(new SystemComponentMetadataCollection(ComponentKeys.TemplateScreensMobile).CannotBeReferenced(new PlatformServerVersion[] { }));
            newDictionary.Add(new SystemComponentMetadataCollection(ComponentKeys.TemplateScreensReactive).CannotBeReferenced(new PlatformServerVersion[] { }));
            newDictionary.Add(new SystemComponentMetadataCollection(ComponentKeys.EmailsTemplatesReactive).CannotBeReferenced(new PlatformServerVersion[] { }));
            #region Flagged System Extensions                          

            //      Referenceable System Extensions
            newDictionary.Add(new SystemComponentMetadataCollection(ComponentKeys.ReferenceableSystemExtensionKey0));
            // Like key 0 just above, the rest of this block is added with no chained calls. These
            // keys therefore count as system components, are not marked through ESpaceKey(), and
            // are not given ReferenceableSystemExtensionMetaData by this list.
            newDictionary.Add(new SystemComponentMetadataCollection(ComponentKeys.ReferenceableSystemExtensionKey1));
            newDictionary.Add(new SystemComponentMetadataCollection(ComponentKeys.ReferenceableSystemExtensionKey2));
            newDictionary.Add(new SystemComponentMetadataCollection(ComponentKeys.ReferenceableSystemExtensionKey3));
            newDictionary.Add(new SystemComponentMetadataCollection(ComponentKeys.ReferenceableSystemExtensionKey4));
            newDictionary.Add(new SystemComponentMetadataCollection(ComponentKeys.ReferenceableSystemExtensionKey5));
            newDictionary.Add(new SystemComponentMetadataCollection(ComponentKeys.ReferenceableSystemExtensionKey6));
            newDictionary.Add(new SystemComponentMetadataCollection(ComponentKeys.ReferenceableSystemExtensionKey7));
            newDictionary.Add(new SystemComponentMetadataCollection(ComponentKeys.ReferenceableSystemExtensionKey8));
            newDictionary.Add(new SystemComponentMetadataCollection(ComponentKeys.ReferenceableSystemExtensionKey9));
            newDictionary.Add(new SystemComponentMetadataCollection(ComponentKeys.ReferenceableSystemExtensionKey10));
            newDictionary.Add(new SystemComponentMetadataCollection(ComponentKeys.ReferenceableSystemExtensionKey11));
            newDictionary.Add(new SystemComponentMetadataCollection(ComponentKeys.ReferenceableSystemExtensionKey12));
            newDictionary.Add(new SystemComponentMetadataCollection(ComponentKeys.ReferenceableSystemExtensionKey13));
            newDictionary.Add(new SystemComponentMetadataCollection(ComponentKeys.ReferenceableSystemExtensionKey14));
            newDictionary.Add(new SystemComponentMetadataCollection(ComponentKeys.ReferenceableSystemExtensionKey15));
            newDictionary.Add(new SystemComponentMetadataCollection(ComponentKeys.ReferenceableSystemExtensionKey16));
            newDictionary.Add(new SystemComponentMetadataCollection(ComponentKeys.ReferenceableSystemExtensionKey17));
            newDictionary.Add(new SystemComponentMetadataCollection(ComponentKeys.ReferenceableSystemExtensionKey18));
            
            //      Non Referenceable System Extensions
            newDictionary.Add(new SystemComponentMetadataCollection(ComponentKeys.NonReferenceableSystemExtensionKey1).CannotBeReferenced(new PlatformServerVersion[] { }));
            // Each non-referenceable extension gets the empty-array reference restriction and
            // nothing else. Whatever CannotBeReferenced records for that array is what
            // CanConsumeReferences later tests against PlatformServerVersion.All.
            newDictionary.Add(new SystemComponentMetadataCollection(ComponentKeys.NonReferenceableSystemExtensionKey2).CannotBeReferenced(new PlatformServerVersion[] { }));
            newDictionary.Add(new SystemComponentMetadataCollection(ComponentKeys.NonReferenceableSystemExtensionKey3).CannotBeReferenced(new PlatformServerVersion[] { }));
            newDictionary.Add(new SystemComponentMetadataCollection(ComponentKeys.NonReferenceableSystemExtensionKey4).CannotBeReferenced(new PlatformServerVersion[] { }));
            newDictionary.Add(new SystemComponentMetadataCollection(ComponentKeys.NonReferenceableSystemExtensionKey5).CannotBeReferenced(new PlatformServerVersion[] { }));
            newDictionary.Add(new SystemComponentMetadataCollection(ComponentKeys.NonReferenceableSystemExtensionKey6).CannotBeReferenced(new PlatformServerVersion[] { }));
            newDictionary.Add(new SystemComponentMetadataCollection(ComponentKeys.NonReferenceableSystemExtensionKey8).CannotBeReferenced(new PlatformServerVersion[] { }));
            newDictionary.Add(new SystemComponentMetadataCollection(ComponentKeys.NonReferenceableSystemExtensionKey9).CannotBeReferenced(new PlatformServerVersion[] { }));
            newDictionary.Add(new SystemComponentMetadataCollection(ComponentKeys.NonReferenceableSystemExtensionKey10).CannotBeReferenced(new PlatformServerVersion[] { }));
            newDictionary.Add(new SystemComponentMetadataCollection(ComponentKeys.NonReferenceableSystemExtensionKey11).CannotBeReferenced(new PlatformServerVersion[] { }));
            newDictionary.Add(new SystemComponentMetadataCollection(ComponentKeys.NonReferenceableSystemExtensionKey12).CannotBeReferenced(new PlatformServerVersion[] { }));
            newDictionary.Add(new SystemComponentMetadataCollection(ComponentKeys.NonReferenceableSystemExtensionKey13).CannotBeReferenced(new PlatformServerVersion[] { }));
            newDictionary.Add(new SystemComponentMetadataCollection(ComponentKeys.NonReferenceableSystemExtensionKey14).CannotBeReferenced(new PlatformServerVersion[] { }));
            newDictionary.Add(new SystemComponentMetadataCollection(ComponentKeys.NonReferenceableSystemExtensionKey15).CannotBeReferenced(new PlatformServerVersion[] { }));
            newDictionary.Add(new SystemComponentMetadataCollection(ComponentKeys.NonReferenceableSystemExtensionKey16).CannotBeReferenced(new PlatformServerVersion[] { }));
            newDictionary.Add(new SystemComponentMetadataCollection(ComponentKeys.NonReferenceableSystemExtensionKey17).CannotBeReferenced(new PlatformServerVersion[] { }));
            newDictionary.Add(new SystemComponentMetadataCollection(ComponentKeys.NonReferenceableSystemExtensionKey18).CannotBeReferenced(new PlatformServerVersion[] { }));
            newDictionary.Add(new SystemComponentMetadataCollection(ComponentKeys.NonReferenceableSystemExtensionKey19).CannotBeReferenced(new PlatformServerVersion[] { }));
            newDictionary.Add(new SystemComponentMetadataCollection(ComponentKeys.NonReferenceableSystemExtensionKey20).CannotBeReferenced(new PlatformServerVersion[] { }));

            #endregion

            #region Flagged System eSpaces

            //      Read only Referenceable System eSpaces                      

            newDictionary.Add(new SystemComponentMetadataCollection(ComponentKeys.ReadOnlyRefereneableSystemEspaceKey0).ESpaceKey());
            // The read-only eSpaces are marked only with ESpaceKey(), so they register as eSpaces
            // and system components with no reference or publish restriction chained.
            newDictionary.Add(new SystemComponentMetadataCollection(ComponentKeys.ReadOnlyRefereneableSystemEspaceKey1).ESpaceKey());
            newDictionary.Add(new SystemComponentMetadataCollection(ComponentKeys.ReadOnlyRefereneableSystemEspaceKey2).ESpaceKey());
            newDictionary.Add(new SystemComponentMetadataCollection(ComponentKeys.ReadOnlyRefereneableSystemEspaceKey3).ESpaceKey());
            newDictionary.Add(new SystemComponentMetadataCollection(ComponentKeys.ReadOnlyRefereneableSystemEspaceKey4).ESpaceKey());
            newDictionary.Add(new SystemComponentMetadataCollection(ComponentKeys.ReadOnlyRefereneableSystemEspaceKey5).ESpaceKey());
            newDictionary.Add(new SystemComponentMetadataCollection(ComponentKeys.ReadOnlyRefereneableSystemEspaceKey6).ESpaceKey());
            newDictionary.Add(new SystemComponentMetadataCollection(ComponentKeys.ReadOnlyRefereneableSystemEspaceKey7).ESpaceKey());
            newDictionary.Add(new SystemComponentMetadataCollection(ComponentKeys.ReadOnlyRefereneableSystemEspaceKey8).ESpaceKey());
            newDictionary.Add(new SystemComponentMetadataCollection(ComponentKeys.ReadOnlyRefereneableSystemEspaceKey9).ESpaceKey());
            newDictionary.Add(new SystemComponentMetadataCollection(ComponentKeys.ReadOnlyRefereneableSystemEspaceKey10).ESpaceKey());
            newDictionary.Add(new SystemComponentMetadataCollection(ComponentKeys.ReadOnlyRefereneableSystemEspaceKey11).ESpaceKey());
            newDictionary.Add(new SystemComponentMetadataCollection(ComponentKeys.ReadOnlyRefereneableSystemEspaceKey12).ESpaceKey());
            newDictionary.Add(new SystemComponentMetadataCollection(ComponentKeys.ReadOnlyRefereneableSystemEspaceKey13).ESpaceKey());
            newDictionary.Add(new SystemComponentMetadataCollection(ComponentKeys.ReadOnlyRefereneableSystemEspaceKey14).ESpaceKey());
            newDictionary.Add(new SystemComponentMetadataCollection(ComponentKeys.ReadOnlyRefereneableSystemEspaceKey15).ESpaceKey());
            newDictionary.Add(new SystemComponentMetadataCollection(ComponentKeys.ReadOnlyRefereneableSystemEspaceKey16).ESpaceKey());
            newDictionary.Add(new SystemComponentMetadataCollection(ComponentKeys.ReadOnlyRefereneableSystemEspaceKey17).ESpaceKey());
            newDictionary.Add(new SystemComponentMetadataCollection(ComponentKeys.ReadOnlyRefereneableSystemEspaceKey18).ESpaceKey());            
            
            //     Protected Refereneable System eSpaces
            
            newDictionary.Add(new SystemComponentMetadataCollection(ComponentKeys.ProtectedRefereneableSystemEspaceKey3).ESpaceKey());
            // These protected referenceable eSpaces are chained exactly like the read-only group,
            // so within this method the two groups differ only in which keys they list.
            newDictionary.Add(new SystemComponentMetadataCollection(ComponentKeys.ProtectedRefereneableSystemEspaceKey4).ESpaceKey());
            newDictionary.Add(new SystemComponentMetadataCollection(ComponentKeys.ProtectedRefereneableSystemEspaceKey5).ESpaceKey());
            newDictionary.Add(new SystemComponentMetadataCollection(ComponentKeys.ProtectedRefereneableSystemEspaceKey6).ESpaceKey());
            newDictionary.Add(new SystemComponentMetadataCollection(ComponentKeys.ProtectedRefereneableSystemEspaceKey7).ESpaceKey());
            newDictionary.Add(new SystemComponentMetadataCollection(ComponentKeys.ProtectedRefereneableSystemEspaceKey8).ESpaceKey());
            newDictionary.Add(new SystemComponentMetadataCollection(ComponentKeys.ProtectedRefereneableSystemEspaceKey9).ESpaceKey());
            newDictionary.Add(new SystemComponentMetadataCollection(ComponentKeys.ProtectedRefereneableSystemEspaceKey10).ESpaceKey());
            newDictionary.Add(new SystemComponentMetadataCollection(ComponentKeys.ProtectedRefereneableSystemEspaceKey11).ESpaceKey());
            newDictionary.Add(new SystemComponentMetadataCollection(ComponentKeys.ProtectedRefereneableSystemEspaceKey12).ESpaceKey());
            newDictionary.Add(new SystemComponentMetadataCollection(ComponentKeys.ProtectedRefereneableSystemEspaceKey13).ESpaceKey());
            newDictionary.Add(new SystemComponentMetadataCollection(ComponentKeys.ProtectedRefereneableSystemEspaceKey14).ESpaceKey());
            newDictionary.Add(new SystemComponentMetadataCollection(ComponentKeys.ProtectedRefereneableSystemEspaceKey15).ESpaceKey());
            newDictionary.Add(new SystemComponentMetadataCollection(ComponentKeys.ProtectedRefereneableSystemEspaceKey16).ESpaceKey());
            newDictionary.Add(new SystemComponentMetadataCollection(ComponentKeys.ProtectedRefereneableSystemEspaceKey17).ESpaceKey());
            newDictionary.Add(new SystemComponentMetadataCollection(ComponentKeys.ProtectedRefereneableSystemEspaceKey18).ESpaceKey());
            newDictionary.Add(new SystemComponentMetadataCollection(ComponentKeys.ProtectedRefereneableSystemEspaceKey19).ESpaceKey());

            //     Protected Non Refereneable System eSpaces

            newDictionary.Add(new SystemComponentMetadataCollection(ComponentKeys.ProtectedNonRefereneableSystemEspaceKey3).ESpaceKey().CannotBeReferenced(new PlatformServerVersion[] { }));
            // Protected non-referenceable eSpaces add the empty-array reference restriction on top
            // of ESpaceKey(), matching the non-referenceable extension block in how referencing is
            // flagged.
            newDictionary.Add(new SystemComponentMetadataCollection(ComponentKeys.ProtectedNonRefereneableSystemEspaceKey4).ESpaceKey().CannotBeReferenced(new PlatformServerVersion[] { }));
            newDictionary.Add(new SystemComponentMetadataCollection(ComponentKeys.ProtectedNonRefereneableSystemEspaceKey5).ESpaceKey().CannotBeReferenced(new PlatformServerVersion[] { }));
            newDictionary.Add(new SystemComponentMetadataCollection(ComponentKeys.ProtectedNonRefereneableSystemEspaceKey6).ESpaceKey().CannotBeReferenced(new PlatformServerVersion[] { }));
            newDictionary.Add(new SystemComponentMetadataCollection(ComponentKeys.ProtectedNonRefereneableSystemEspaceKey7).ESpaceKey().CannotBeReferenced(new PlatformServerVersion[] { }));
            newDictionary.Add(new SystemComponentMetadataCollection(ComponentKeys.ProtectedNonRefereneableSystemEspaceKey8).ESpaceKey().CannotBeReferenced(new PlatformServerVersion[] { }));
            newDictionary.Add(new SystemComponentMetadataCollection(ComponentKeys.ProtectedNonRefereneableSystemEspaceKey9).ESpaceKey().CannotBeReferenced(new PlatformServerVersion[] { }));
            newDictionary.Add(new SystemComponentMetadataCollection(ComponentKeys.ProtectedNonRefereneableSystemEspaceKey10).ESpaceKey().CannotBeReferenced(new PlatformServerVersion[] { }));
            newDictionary.Add(new SystemComponentMetadataCollection(ComponentKeys.ProtectedNonRefereneableSystemEspaceKey11).ESpaceKey().CannotBeReferenced(new PlatformServerVersion[] { }));
            newDictionary.Add(new SystemComponentMetadataCollection(ComponentKeys.ProtectedNonRefereneableSystemEspaceKey12).ESpaceKey().CannotBeReferenced(new PlatformServerVersion[] { }));
            newDictionary.Add(new SystemComponentMetadataCollection(ComponentKeys.ProtectedNonRefereneableSystemEspaceKey13).ESpaceKey().CannotBeReferenced(new PlatformServerVersion[] { }));
            newDictionary.Add(new SystemComponentMetadataCollection(ComponentKeys.ProtectedNonRefereneableSystemEspaceKey14).ESpaceKey().CannotBeReferenced(new PlatformServerVersion[] { }));
            newDictionary.Add(new SystemComponentMetadataCollection(ComponentKeys.ProtectedNonRefereneableSystemEspaceKey15).ESpaceKey().CannotBeReferenced(new PlatformServerVersion[] { }));
            newDictionary.Add(new SystemComponentMetadataCollection(ComponentKeys.ProtectedNonRefereneableSystemEspaceKey16).ESpaceKey().CannotBeReferenced(new PlatformServerVersion[] { }));
            newDictionary.Add(new SystemComponentMetadataCollection(ComponentKeys.ProtectedNonRefereneableSystemEspaceKey17).ESpaceKey().CannotBeReferenced(new PlatformServerVersion[] { }));
            newDictionary.Add(new SystemComponentMetadataCollection(ComponentKeys.ProtectedNonRefereneableSystemEspaceKey18).ESpaceKey().CannotBeReferenced(new PlatformServerVersion[] { }));
            #endregion

            // A single reference assignment publishes the finished registry, and it is atomic in
            // .NET. Readers switch from the old collection to the new one in one step, and the old
            // collection is simply dropped.
            dictionary = newDictionary;
        }

        /// <summary>
        /// Check if a metamodel object represented by the specified 
        /// <paramref name="key"/> can consume references    
        /// </summary>
        /// <param name="key">The Object Key</param>
        /// <returns>True if the object can consume references and false otherwise</returns>            
        public static bool CanConsumeReferences(ObjectKey key, PlatformServerVersion platformServerVersion = PlatformServerVersion.All)
        {
            // Defaults to allowing: a null key returns true before the dictionary is touched, as
            // does any key that was never registered or whose entry has no
            // CannotReferenceMetadata. For example, an entry added bare, such as the HTTP request
            // handler key, returns here.
            if (key == null || !dictionary.ContainsKey(key) || !dictionary[key].ContainsMetadata<CannotReferenceMetadata>())
            {
                return true;
            }

            // Past the guard the entry is known to hold CannotReferenceMetadata. A restriction
            // that reports PlatformServerVersion.All forbids referencing whatever version the
            // caller passed.
            if (dictionary[key].ContainsMetadata<CannotReferenceMetadata>() &&
                dictionary[key].ContainsPlatformServerVersion<CannotReferenceMetadata>(PlatformServerVersion.All))
            {
                return false;
            }
            // The version-specific check runs only when the caller names a concrete version. With
            // the default All, it is skipped, so a default call is blocked only by a restriction
            // reported for All.
            if (platformServerVersion != PlatformServerVersion.All && dictionary[key].ContainsPlatformServerVersion<CannotReferenceMetadata>(platformServerVersion))
            {
                return false;
            }
            // Reached when the entry is restricted, but not for All and not for the requested
            // version, so referencing is permitted.
            return true;
        }

        /// <summary>
        /// Check if a metamodel object represented by the specified 
        /// <paramref name="key"/> can consume references (used for team build)        
        /// </summary>
        /// <param name="key">The Object Key</param>
        /// <returns>True if the object can consume references and false otherwise</returns>            
        public static bool CanConsumeReferences(ObjectKey key, String serverApplicationsInfoVersion)
        {
            // Resolves the version text with the registry's ConvertToPlarformServerVersion and
            // reuses the enum overload's rules unchanged. Whatever that conversion returns for
            // unrecognized text decides which of the checks below apply.
            return CanConsumeReferences(key, dictionary.ConvertToPlarformServerVersion(serverApplicationsInfoVersion));
        }

        /// <summary>
        /// Check if a metamodel object represented by the specified 
        /// <paramref name="key"/> can be published        
        /// </summary>
        /// <param name="key">The Object Key</param>
        /// <returns>True if the object can be published and false otherwise</returns>           
        public static bool IsPublishable(ObjectKey key, PlatformServerVersion platformServerVersion = PlatformServerVersion.All)
        {
            if (key == null || !dictionary.ContainsKey(key) || !dictionary[key].ContainsMetadata<CannotReferenceMetadata>())
            {
                return true;
            }

            // Publishing is refused for every version when the entry's CannotBePublishedMetaData
            // reports PlatformServerVersion.All.
            if (dictionary[key].ContainsMetadata<CannotBePublishedMetaData>() &&
                dictionary[key].ContainsPlatformServerVersion<CannotBePublishedMetaData>(PlatformServerVersion.All))
            {
                return false;
            }
            // As in CanConsumeReferences, a concrete version is checked only when one was passed.
            // An entry such as the charting services eSpace, restricted for V12, returns false
            // here for a V12 call if its metadata reports V12.
            if (platformServerVersion != PlatformServerVersion.All && dictionary[key].ContainsPlatformServerVersion<CannotBePublishedMetaData>(platformServerVersion))
            {
                return false;
            }
            // Falls through to publishable when neither the All check nor the version-specific
            // check matched.
            return true;

        }
        /// <summary>
        /// Check if a metamodel object represented by the specified 
        /// <paramref name="key"/> can be published (used for team build)        
        /// </summary>
        /// <param name="key">The Object Key</param>
        /// <returns>True if the object can be published and false otherwise</returns>           
        public static bool IsPublishable(ObjectKey key, String serverApplicationsInfoVersion)
        {
            // Same conversion-then-delegate path as the string overload of CanConsumeReferences,
            // so both always interpret a version string the same way.
            return IsPublishable(key, dictionary.ConvertToPlarformServerVersion(serverApplicationsInfoVersion));
        }

          /// <summary>
        /// Checks if a eSpace is a system eSpace based on it's Key.
        /// </summary>
        /// <param name="key">eSpace Key</param>
        /// <returns>True if it is a System eSpace, false otherwise</returns>       
        public static bool IsSystemESpace(ObjectKey key)
        {
            // Narrows the lookup with the ESpaceKeyMetaData type argument, so a key that is
            // registered but lacks that metadata does not count here, even though
            // IsSystemComponent accepts it.
            return dictionary.ContainsKey<ESpaceKeyMetaData>(key);
        }

        /// <summary>
        /// Checks if a component is a platform based on it's Key.  Platform components are: extensions and eSpaces flagged as system
        /// </summary>
        /// <param name="key">The component key</param>
        public static bool IsSystemComponent(ObjectKey key)
        {
            // Plain membership: any key added in LoadDictionary returns true, whatever flags it
            // carries, and the answer ignores version entirely.
            return dictionary.ContainsKey(key);
        }
        /// <summary>
        /// Check if a metamodel object represented by the specified 
        /// <paramref name="key"/> is a ReferenceableSystemExtension.
        /// </summary>
        /// <param name="key">The Object Key.</param>                
        /// <returns>True if the object is a referenceable system extension.</returns>        
        public static bool IsReferenceableSystemExtension(ObjectKey key, String serverApplicationsInfoVersion)
        {
            // Converts the version text the same way as the other string overloads before applying
            // the enum rules below.
            return IsReferenceableSystemExtension(key, dictionary.ConvertToPlarformServerVersion(serverApplicationsInfoVersion));
        }

        /// <summary>
        /// Check if a metamodel object represented by the specified 
        /// <paramref name="key"/> is a ReferenceableSystemExtension.
        /// </summary>
        /// <param name="key">The Object Key.</param>                
        /// <returns>True if the object is a referenceable system extension.</returns>        
        public static bool IsReferenceableSystemExtension(ObjectKey key, PlatformServerVersion platformServerVersion = PlatformServerVersion.All)
        {
            // Unregistered keys are never referenceable system extensions. There is no separate
            // null test here, so a null key goes straight to the collection's ContainsKey.
            if (!dictionary.ContainsKey(key))
            {
                return false;
            }

            // True in two cases. In the first, the entry has ReferenceableSystemExtensionMetaData
            // that reports PlatformServerVersion.All, which is the value PlatformLogExtensionKey
            // was given in LoadDictionary. In the second, the caller passed a concrete version and
            // the metadata reports that version. The second case does not call ContainsMetadata
            // first; it relies on ContainsPlatformServerVersion alone.
            if ((dictionary[key].ContainsMetadata<ReferenceableSystemExtensionMetaData>() &&
                dictionary[key].ContainsPlatformServerVersion<ReferenceableSystemExtensionMetaData>(PlatformServerVersion.All)) ||
                (platformServerVersion != PlatformServerVersion.All &&
                dictionary[key].ContainsPlatformServerVersion<ReferenceableSystemExtensionMetaData>(platformServerVersion)))
            {
                return true;
            }
            // Registered keys that match neither case, such as the bare extension entries, are
            // reported as not referenceable system extensions.
            return false;
        }

        #endregion
    }
}
