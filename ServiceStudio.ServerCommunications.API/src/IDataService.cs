/*
 * Contract for server-side data work on a module: importing table data, testing queries and
 * actions, converting queries to advanced queries, editing entity records per tenant, and fetching
 * SQL highlighting data. Implementations hand results back through return values and out
 * parameters, and C# requires every out parameter to be assigned on each normal return.
 */
using BridaNia.RuntimeCommon;
using System.Collections.Generic;
using BridaNia.MetaModel.CompoundKeys;
using BridaNia.ObjectKeys;
using BridaNia.Communication.RESTServices.DTO;
using BridaNia.Communication.ServiceCenter;
using BridaNia.FrameworkExtensions;

namespace ServiceStudio.ServerCommunications.API
{
    public interface IDataService
    {
        DatabaseProviderKey DatabaseProviderKey { get; set; }

        bool EditData { get; }

        /// <summary>
        /// A nullable bool has three states; null is distinct from false, and callers have to
        /// handle it separately.
        /// </summary>
        bool? SupportsConvertToAdvancedQuery { get; }

        string ImportTable(string entityGUID, string espaceGUID, out Dictionary<int, string> headers, out Dictionary<int, string> headerKeys, out List<List<Pair<int, string>>> records, out List<Triplet<string, string, bool>> existingRecords);

        IEnumerable<TenantInfo> EspaceTenants(ObjectKey espaceKey, out bool eSpaceNotFound);

        /// <summary>
        /// TenantID here is a plain int, while the record-editing methods take int?, where null is
        /// a separate case from 0.
        /// </summary>
        string TestQuery(ObjectKey eSpaceKey, int TenantID, byte[] OML, CompoundKey queryCompoundKey, int maxRecords, out string ResultCode, out string ExecutedSQL, out string ErrorText, out string AdvancedSQL);

        string ConvertToAdvancedQuery(ObjectKey eSpaceKey, byte[] oml, CompoundKey queryCompoundKey, out string resultCode, out string errorText, out IDictionary<string, string> parametersMapping);

        string TestAction(string eSpaceName, string action, string[] parameters, out string resultCode, out string errorText);

        IEnumerable<EditDataOperationReport> InsertRecords(string moduleKey, string entityKey, EntityRecordInfo[] entityRecordsInfo, int? tenantId);

        /// <summary>
        /// Default argument values are compiled into each call site, so calls made through this
        /// interface use these defaults whatever an implementation declares; changing them means
        /// rebuilding the callers.
        /// </summary>
        IEnumerable<EntityRecordInfo> GetRecords(string moduleKey, string entityKey, int? tenantId, string[] recordIds = null, bool forLabelAttribute = false, bool includeBinary = false, int offset = 0);

        IEnumerable<EditDataOperationReport> UpdateRecords(string moduleKey, string entityKey, EntityRecordInfo[] records, int? tenantId);

        IEnumerable<EditDataOperationReport> DeleteRecords(string moduleKey, string entityKey, string[] recordIds, int? tenantId);

        bool InsertBinaryToRecord(string moduleKey, string entityKey, string recordId, string attributeId, byte[] binary, int? tenantId);

        IDictionary<ObjectKey, DatabaseProviderKey> GetExternalEntitiesDatabaseProviders(ObjectKey eSpaceKey);

        IDictionary<Hash, SQLHighlightingDefinition> GetHighlightingDefinitions(IEnumerable<Hash> hashes);

        /// <summary>
        /// The Hash values returned here, including the two out hashes, are the type
        /// GetHighlightingDefinitions takes, so these results can be passed to that call.
        /// </summary>
        IDictionary<ModuleKeyAndEntityKeyPair, Hash> GetHighlightingHashesForEntities(IEnumerable<ObjectKey> moduleKeysForEntities, out Hash highlightingHashForCurrentDatabase, out Hash highlightingHashForANSIDB);
    }
}
