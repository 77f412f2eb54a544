/*
 * Declares the synchronous server calls for databases, applications, modules, module versions,
 * references, entity records and identity-service checks. Most calls take an ILoginInfoBase for
 * the caller, but the identity-service and health checks take a HostInfo instead. The interface
 * extends IDisposable, so whoever holds an instance, including one returned by Clone, must dispose
 * it.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using BridaNia.Communication.Identity;
using BridaNia.Communication.Identity.Login;
using BridaNia.Communication.RESTServices.DTO;
using BridaNia.ObjectKeys;

namespace ServiceStudio.ServerCommunications.ServiceCenter;

public interface IServerAPI : IDisposable
{
    IEnumerable<DatabaseInfo> ListDatabases(ILoginInfoBase loginInfo, bool withAppsInfo);
    bool AssociateAppWithDatabase(ILoginInfoBase loginInfo, string applicationKey, string databaseId);
    DatabaseInfo GetDatabaseByApplicationKey(ILoginInfoBase loginInfo, string applicationKey);
    bool IsPWA(ILoginInfoBase loginInfo, string moduleName);
    bool SetIsPWA(ILoginInfoBase loginInfo, string applicationKey, bool value);
    IEnumerable<RestModuleInfo> ListModules(ILoginInfoBase loginInfo, bool withAppInfo, bool withLastVersionInfo);
    /// <summary>
    /// Leaving the token out passes new CancellationToken(), which can never be cancelled, so such
    /// a call cannot be stopped early.
    /// </summary>
    RestModuleInfo GetModuleByModuleKey(ILoginInfoBase loginInfo, string eSpaceKey, bool withAppInfo, CancellationToken cancellationToken = new ());
    IEnumerable<RestModuleVersionInfo> ListVersions(ILoginInfoBase loginInfo, string eSpaceKey);
    IEnumerable<ReferenceableModule> ListReferenceable(ILoginInfoBase loginInfo, string eSpaceKey, string appKey,
        CancellationToken cancellationToken = new ());
    ReferenceableModule GetReferenceDetails(ILoginInfoBase loginInfo, string referencedKey,
        CancellationToken cancellationToken = new ());
    byte[] Download(ILoginInfoBase loginInfo, string eSpaceKey, int versionToDownload);
    string GetApplicationUrl(ILoginInfoBase loginInfo, ObjectKey key, CancellationToken cancellationToken = new ());
    /// <summary>
    /// tenantId is an int?, so each record call can be made with no tenant value at all.
    /// </summary>
    IEnumerable<EditDataOperationReport> InsertRecords(ILoginInfoBase loginInfo, bool useHttps, string moduleKey, string entityKey,
        EntityRecordInfo[] entityRecordsInfo, int? tenantId);
    /// <summary>
    /// Called with only the required arguments, recordIds is null, forLabelAttribute and
    /// includeBinary are false and offset is 0.
    /// </summary>
    IEnumerable<EntityRecordInfo> GetRecords(ILoginInfoBase loginInfo, bool useHttps, string moduleKey, string entityKey,
        int? tenantId, string[] recordIds = null, bool forLabelAttribute = false, bool includeBinary = false, int offset = 0);
    IEnumerable<EditDataOperationReport> UpdateRecords(ILoginInfoBase loginInfo, bool useHttps, string moduleKey, string entityKey,
        EntityRecordInfo[] records, int? tenantId);
    IEnumerable<EditDataOperationReport> DeleteRecords(ILoginInfoBase loginInfo, bool useHttps, string moduleKey, string entityKey,
        string[] recordIds, int? tenantId);
    bool InsertBinaryToRecord(ILoginInfoBase loginInfo, bool useHttps, string moduleKey, string entityKey, string recordId, string attributeId,
        byte[] binary, int? tenantId);    
    /// <summary>
    /// Takes no arguments, unlike the HostInfo-based identity-service calls after it.
    /// </summary>
    void InvalidateIdentityServiceClientCache();
    bool EnvironmentSupportsIdentityServiceAuthentication(HostInfo hostInfo);
    bool CheckPlatformHealth(HostInfo hostInfo);
    string GetIdentityServiceUrlForEnvironment(HostInfo hostInfo);
    /// <summary>
    /// Returns bool?, so a null result is possible besides true and false.
    /// </summary>
    bool? CanActivationFeatureBeUsed(ILoginInfoBase loginInfo, bool useUntrustedCertificate, string featureId);
    EnvironmentDetailsResponse GetEnvironment(ILoginInfoBase loginInfo, string resources);

    IServerAPI Clone();
}
