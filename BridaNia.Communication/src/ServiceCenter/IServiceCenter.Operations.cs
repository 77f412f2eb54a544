/*
 * Synchronous contract for server operations: module download and upload, publishing, references,
 * applications and templates, licensing, query tests and PTA variants. Most calls take username
 * and password as plain strings and return extra results through out parameters. Some outputs feed
 * later calls: publish ids go to check methods, template bytes to application creation,
 * highlighting hashes to definition lookups. UseHttps and AllowUntrustedCertificates hold
 * connection settings, and Clone yields another instance.
 */
namespace BridaNia.Communication.ServiceCenter;

using BridaNia.Communication.RESTServices.DTO;
using BridaNia.MetaModel.CompoundKeys;
using BridaNia.ObjectKeys;
using RuntimeCommon;

using System;
using System.Collections.Generic;
using System.Threading;

/// <summary>
/// Disposable, so each instance, including one from Clone, needs its own disposal.
/// </summary>
public interface IServiceCenter : IDisposable
{
    int GetESpaceId(string username, string password, string eSpaceKey);

    /// <summary>
    /// The three eSpace downloads share their out parameters and differ in how the module is
    /// chosen: by name and version id, by key and version id, or by key and general hash.
    /// </summary>
    byte[] DownloadByName(string username, string password, int versionId, string eSpaceName, CancellationToken token, out DateTime uploadDate, out string uploadUser, out bool isPublishedVersion, out IMessage message, out bool success);

    /// <summary>
    /// Unlike the eSpace downloads, takes no token and reports nothing beside the returned bytes.
    /// </summary>
    byte[] DownloadExtension(string username, string password, int versionId, string extensionKey);

    byte[] Download(string username, string password, int versionId, string eSpaceKey, CancellationToken token, out DateTime uploadDate, out string uploadUser, out bool isPublishedVersion, out IMessage message, out bool success);

    byte[] DownloadESpaceBasedOnVersion(string username, string password, string eSpaceKey, string generalHash, CancellationToken cancellationToken, out DateTime uploadDate, out string uploadUser, out bool isPublishedVersion, out IMessage message, out bool success);

    TenantInfo[] EspaceTenants(string username, string password, string eSpaceKey);

    AssemblyInfo GetAssemblyInfo(string username, string password, string eSpaceKey, string consumerName, bool inPTA, string targetPTA);

    BasicESpaceInfo[] GetPossibleEntryESpaces(string username, string password, string eSpaceKey, CancellationToken cancellationToken = default);

    BasicESpaceInfo[] GetConsumers(string username, string password, string producerESpaceKey, string referenceableElementKey);

    EntryPointInfo[] GetEntryPoints(string username, string password, string eSpaceKey, bool inPTA, string targetPTA);

    /// <summary>
    /// versionId and statusCode come out as strings, not numbers, alongside the fragments text.
    /// </summary>
    string GetHashsetFragments(string username, string password, string eSpaceKey, int lastVersionId, string targetPTA, out string versionId, out string statusCode, out string fragments);

    /// <summary>
    /// Needs no credentials; database kind and application server type come out beside the returned
    /// kind.
    /// </summary>
    string GetInstallationKind(out string databaseKind, out string applicationServerType);

    /// <summary>
    /// Credential-free counterpart of GetProperties.
    /// </summary>
    IDictionary<string, string> GetPropertiesForHandshake();

    IDictionary<string, string> GetProperties(string username, string password);

    /// <summary>
    /// Takes arrays of month and week ids, no credentials, and returns nothing.
    /// </summary>
    void Metrics_Synchronized(int[] listMonthIDs, int[] listWeekIDs);

    /// <summary>
    /// Key and Kind come before username and password here, unlike most methods; with all four as
    /// strings, swapped positional arguments still compile.
    /// </summary>
    ReferenceInfo GetReferenceDetails(string Key, string Kind, string username, string password, out string Status, CancellationToken cancellationToken = default);

    BasicESpaceInfo[] GetUserProviders(string username, string password, string SelfEspaceKey);

    bool Handshake(string username, string password, string version, string lastUpVersion, out string error);

    /// <summary>
    /// Outputs column dictionaries keyed by int, rows as lists of int and string pairs, and
    /// existing records as string, string, bool triplets.
    /// </summary>
    string ImportTable(string username, string password, string entityGUID, string eSpaceKey, out Dictionary<int, string> headers, out Dictionary<int, string> headerKeys, out List<List<Pair<int, string>>> records, out List<Triplet<string, string, bool>> existingRecords);

    ModuleInfo[] ListEspaces(string username, string password);

    /// <summary>
    /// Same signature as ListEspaces; the other ForIsolated methods likewise parallel their base
    /// methods.
    /// </summary>
    ModuleInfo[] ListEspacesForIsolated(string username, string password);

    ModuleInfo[] ListExtensions(string username, string password);

    ModuleInfo[] ListVersions(string username, string password, string eSpaceKey);

    PublicElement[] GetPublicElements(string username, string password, out string Status);

    ReferenceInfo[] ListReferenceable(string username, string password, CancellationToken cancellationToken, out string status);

    /// <summary>
    /// Takes separate start versions for eSpaces and extensions plus a start date, and returns two
    /// module arrays as a Pair.
    /// </summary>
    Pair<ModuleInfo[], ModuleInfo[]> ListCommits(string username, string password, int eSpacesStartVersion, int extensionsStartVersion, DateTime startDate);

    void ChangeCommitMessage(string username, string password, int eSpaceVersionId, string newCommitMessage);

    SolutionComponentInfo[] ListSolutionComponents(string username, string password, string solutionName);

    DeveloperOperationInfo[] GetDeveloperOperations(string username, string password, DateTime startDate);

    /// <summary>
    /// The catalog ids returned here have the type of Upload's catalogId.
    /// </summary>
    DatabaseCatalogInfo[] ListCatalogs(string username, string password, out string status);

    /// <summary>
    /// partialoml is raw bytes; error message and code come out beside the returned messages.
    /// </summary>
    IMessage[] PublishPTA(string username, string password, string espacename, byte[] partialoml, string uid, bool skipDeploy, string targetPTA, out string errorMessage, out string errorCode);

    /// <summary>
    /// Outputs both the extension id and its version id.
    /// </summary>
    IMessage[] UploadAndPublishExtension(string username, string password, byte[] extension, string commitMessage, ObjectKey applicationKey, out int extensionId, out int extensionVersionId);

    /// <summary>
    /// Takes a username but no password, and an int operation type.
    /// </summary>
    void RegisterOperation(string username, string espacename, int operationType);

    IMessage[] PushProducerToConsumer(string username, string password, string producerName, string consumerName);

    /// <summary>
    /// Takes OML bytes, a compound query key and an int maxRecords; outputs result code, executed
    /// and advanced SQL and error text.
    /// </summary>
    string TestQuery(string username, string password, string eSpaceKey, int TenantID, byte[] OML, CompoundKey queryCompoundKey, int maxRecords, out string ResultCode, out string ExecutedSQL, out string ErrorText, out string AdvancedSQL);

    string ConvertToAdvancedQuery(string username, string password, string eSpaceKey, byte[] OML, CompoundKey queryCompoundKey, out string resultCode, out string errorText, out IDictionary<string, string> parametersMapping);

    string TestAction(string username, string password, string eSpaceName, string action, string[] parameters, out string resultCode, out string errorText);

    /// <summary>
    /// replaceIfDifferentKey goes in and existsWithDifferentKey comes out, next to the eSpace and
    /// version ids.
    /// </summary>
    IMessage[] Upload(string username, string password, byte[] eSpace, int catalogId, string commitMessage, ObjectKey applicationKey, bool replaceIfDifferentKey, out int eSpaceId, out int versionId, out bool existsWithDifferentKey);

    /// <summary>
    /// Takes an eSpace key and hash; outputs the Needs flag, eSpace id, equal and running version
    /// ids and basedOnPrevious.
    /// </summary>
    IMessage[] UploadNeeded(string username, string password, string eSpaceKey, string eSpaceHash, out bool Needs, out int eSpaceId, out int equalVersionId, out bool basedOnPrevious, out int runningVersionId);

    /// <summary>
    /// The solutionPublishId output is what CheckSolutionPublish takes; its lastMessageId output
    /// has the type of lastSeenMessageId, so a poll can pass one into the next call.
    /// </summary>
    IMessage[] PublishSolution(string username, string password, byte[] fileBytes, string filename, out int solutionPublishId, out string packUID, out bool needsConfiguration);

    IMessage[] CheckSolutionPublish(string username, string password, int solutionPublishId, int lastSeenMessageId, out int lastMessageId);

    /// <summary>
    /// Outputs an ActivationInfo, two LicensingFeatureInfo values, the server date and a trial
    /// flag.
    /// </summary>
    void GetLicenseInformation(string username, string password, out ActivationInfo licenseInfo, out LicensingFeatureInfo softwareUnits, out LicensingFeatureInfo namedUsers, out DateTime serverDate, out bool trialCommunityInstalled);

    /// <summary>
    /// Read-only, while AllowUntrustedCertificates can be changed on the instance.
    /// </summary>
    bool UseHttps { get; }

    bool AllowUntrustedCertificates { get; set; }

    string CanOpenOml(string username, string password, string encryptedRequest);

    /// <summary>
    /// Like several application and module calls below, returns a bool with detail in an out
    /// IMessage.
    /// </summary>
    bool AddModuleToApplication(string username, string password, string appKey, string moduleKind, string moduleKey, out IMessage msg);

    bool CreateOrUpdateApplication(string username, string password, ApplicationInfo applicationInfo, out IMessage msg);

    ApplicationInfo GetApplicationDetails(string username, string password, string appKey);

    ApplicationInfo GetApplicationDetailsForIsolated(string username, string password, string appKey);

    ApplicationInfo[] GetApplicationDependenciesDetails(string username, string password, string appKey);

    ApplicationInfo[] ListApplications(string username, string password, bool withIcons);

    ApplicationInfo[] LandingPageListApplications(string username, string password);

    ApplicationInfo[] LandingPageListApplicationsForIsolated(string username, string password);

    ApplicationAPI GetApplicationAPI(string username, string password, string appKey);

    IList<ApplicationAPI> GetApplicationConsumedAPI(string username, string password, string appKey);

    /// <summary>
    /// Takes new and current base versions as decimals plus a content hash; error text comes out.
    /// </summary>
    bool SynchronizeApps(string username, string password, string appKey, decimal newForgeBaseVersion, decimal currentForgeBaseVersion, string contentHash, out string errorMessage);

    /// <summary>
    /// simulate goes in beside outputs for messages, affected application names and deleted eSpace
    /// names.
    /// </summary>
    bool DeleteApplication(string username, string password, string appKey, bool simulate, out IEnumerable<IMessage> msgs, out IEnumerable<string> affectedAppNames, out IEnumerable<string> deletedEspaceNames);

    bool MoveModuleBetweenApps(string username, string password, string fromAppKey, string toAppKey, string moduleKind, string moduleKey, out IMessage msg);

    bool DeleteModule(string username, string password, string moduleKey, string moduleKind, out IMessage msg);

    IEnumerable<ApplicationTemplateInfo> ListTemplates(string username, string password);

    /// <summary>
    /// Returns eSpace bytes and a fresh name; CreateApplicationFromTemplate takes such bytes as
    /// freshESpaceFile.
    /// </summary>
    byte[] GetESpaceForTemplate(string username, string password, string templateKey, out string freshESpaceName);

    void GetTemplateInfo(string username, string password, string templateKey, out BasicESpaceInfo UserProvider);

    byte[] DownloadApplication(string username, string password, string appKey, out IMessage msg, out bool success);

    bool CreateApplicationFromTemplate(
        string username,
        string password,
        string templateKey,
        byte[] freshESpaceFile,
        out string applicationKey,
        out string applicationName,
        out IMessage msg);

    /// <summary>
    /// Takes the current credentials plus the new user's name, password and email.
    /// </summary>
    bool SetupAdminUser(
        string username,
        string password,
        string newUsername,
        string newPassword,
        string email,
        out string errorText);

    IServiceCenter Clone();

    IDictionary<string, string> GetEspaceEntitiesDBProviderKeys(string username, string password, string eSpaceKey);

    IDictionary<string, SQLHighlightingDefinition> GetHighlightingDefinitions(string username, string password, IEnumerable<string> hashes);

    /// <summary>
    /// Returns hashes per module and entity key pair and outputs ones for the current database and
    /// ANSI; GetHighlightingDefinitions takes hashes as input.
    /// </summary>
    IDictionary<ModuleKeyAndEntityKeyPair, string> GetHighlightingHashesForEntities(
        string username,
        string password,
        IEnumerable<string> moduleKeysForEntities,
        out string highlightingHashForCurrentDatabase,
        out string highlightingHashForANSIDB);

    /// <summary>
    /// Takes a version id and outputs completed beside the messages.
    /// </summary>
    IMessage[] CheckPublishAsync(string username, string password, int versionId, out bool completed);

    /// <summary>
    /// Takes a ModuleVersion and PublishOptions and returns a PublishResult instead of messages.
    /// </summary>
    PublishResult Start1CP(string username, string password, ModuleVersion moduleVersion, PublishOptions options);

    /// <summary>
    /// The two needed flags, last solved conflict version and version history bytes go in; catalog
    /// id, version comparison, fragments and publish id come out.
    /// </summary>
    void CheckPublishedVersion(
            string username,
            string password,
            bool catalogIdNeeded,
            bool conflictCheckNeeded,
            string eSpaceKey,
            int lastSolvedConflictVersion,
            byte[] versionHistory,
            out int catalogId,
            out IPublishVersionComparison versionComparison,
            out string fragments,
            out string publishId);

    /// <summary>
    /// Same as CheckPublishedVersion plus pendingApplicationKey after the eSpace key.
    /// </summary>
    void CheckPublishedVersionForIsolated(
        string username,
        string password,
        bool catalogIdNeeded,
        bool conflictCheckNeeded,
        string eSpaceKey,
        string pendingApplicationKey,
        int lastSolvedConflictVersion,
        byte[] versionHistory,
        out int catalogId,
        out IPublishVersionComparison versionComparison,
        out string fragments,
        out string publishId);

    /// <summary>
    /// These PTA calls take targetPTA as their last input, before any outputs.
    /// </summary>
    ModuleInfo[] ListEspacesInPTA(
            string username,
            string password,
            string targetPTA);

    ModuleInfo[] ListVersionsInPTA(
            string username,
            string password,
            string eSpaceKey,
            string targetPTA);

    /// <summary>
    /// Like Download, but without a token or an isPublishedVersion output.
    /// </summary>
    byte[] DownloadFromPTA(
        string username,
        string password,
        int versionId,
        string eSpaceKey,
        string targetPTA,
        out DateTime uploadDate,
        out string uploadUser,
        out IMessage message,
        out bool success);

    bool ExistsInPTA(
        string username,
        string password,
        string eSpaceKey,
        string targetPTA);

    IEnumerable<PersonalAreaInfo> ListPersonalAreas(string username, string password);

    /// <summary>
    /// Deleting and uploading a product license each return a bool and response text.
    /// </summary>
    bool DeleteProductLicense(string username, string password, string product_Id, out string responseText);

    bool UploadProductLicense(string username, string password, byte[] fileContent, out string responseText);
}
