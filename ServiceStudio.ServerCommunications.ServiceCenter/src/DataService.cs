/*
 * Implements the data service contract for Service Center, serving only syntax highlighting data;
 * every other operation throws NotSupportedException. Both highlighting methods run a Service
 * Center API call through SafeDoAuthenticatedOperation with the current LoginInfo, sending its
 * user name and request secret. They then decode the returned base64 hash strings into Hash values
 * with StringToHash.
 */
namespace ServiceStudio.ServerCommunications.ServiceCenter
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using BridaNia.Communication.Identity.Login;
    using BridaNia.Communication.RESTServices;
    using BridaNia.Communication.RESTServices.DTO;
    using BridaNia.Communication.ServiceCenter;
    using BridaNia.FrameworkExtensions;
    using BridaNia.MetaModel.CompoundKeys;
    using BridaNia.ObjectKeys;
    using BridaNia.RuntimeCommon;
    using API;

    public class DataService : ServiceCenterService, IDataService
    {
        public DataService(ServiceCenterCommunications serverCommunicationsBridge) : base(serverCommunicationsBridge)
        {
        }

        public DatabaseProviderKey DatabaseProviderKey { get; set; }

        /// <summary>
        /// This is get-only and never assigned, so it is always false, consistent with the record
        /// methods below throwing.
        /// </summary>
        public bool EditData { get; }


        /// <summary>
        /// This is get-only and never assigned, so it is always null.
        /// </summary>
        public bool? SupportsConvertToAdvancedQuery { get; }

        public string ImportTable(string entityGUID, string espaceGUID, out Dictionary<int, string> headers, out Dictionary<int, string> headerKeys, out List<List<Pair<int, string>>> records, out List<Triplet<string, string, bool>> existingRecords)
        {
            // As with every method up to GetExternalEntitiesDatabaseProviders, this throws before
            // any out parameter is set.
            throw new NotSupportedException();
        }

        public IEnumerable<TenantInfo> EspaceTenants(ObjectKey espaceKey, out bool eSpaceNotFound)
        {
            throw new NotSupportedException();
        }

        public string TestQuery(ObjectKey eSpaceKey, int TenantID, byte[] OML, CompoundKey queryCompoundKey, int maxRecords, out string ResultCode, out string ExecutedSQL, out string ErrorText, out string AdvancedSQL)
        {
            throw new NotSupportedException();
        }

        public string ConvertToAdvancedQuery(ObjectKey eSpaceKey, byte[] oml, CompoundKey queryCompoundKey, out string resultCode, out string errorText, out IDictionary<string, string> parametersMapping)
        {
            throw new NotSupportedException();
        }

        public string TestAction(string eSpaceName, string action, string[] parameters, out string resultCode, out string errorText)
        {
            throw new NotSupportedException();
        }

        public IEnumerable<EditDataOperationReport> InsertRecords(string moduleKey, string entityKey, EntityRecordInfo[] entityRecordsInfo, int? tenantId)
        {
            throw new NotSupportedException();
        }

        public IEnumerable<EntityRecordInfo> GetRecords(string moduleKey, string entityKey, int? tenantId, string[] recordIds = null, bool forLabelAttribute = false, bool includeBinary = false, int offset = 0)
        {
            throw new NotSupportedException();
        }

        public IEnumerable<EditDataOperationReport> UpdateRecords(string moduleKey, string entityKey, EntityRecordInfo[] records, int? tenantId)
        {
            throw new NotSupportedException();
        }

        public IEnumerable<EditDataOperationReport> DeleteRecords(string moduleKey, string entityKey, string[] recordIds, int? tenantId)
        {
            throw new NotSupportedException();
        }

        public bool InsertBinaryToRecord(string moduleKey, string entityKey, string recordId, string attributeId,
            byte[] binary, int? tenantId)
        {
            throw new NotSupportedException();
        }

        public IDictionary<ObjectKey, DatabaseProviderKey> GetExternalEntitiesDatabaseProviders(ObjectKey eSpaceKey)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Hashes are sent as serialized strings in one call. The returned keys are decoded back
        /// with StringToHash; two keys decoding to the same Hash make ToDictionary throw
        /// ArgumentException.
        /// </summary>
        public IDictionary<Hash, SQLHighlightingDefinition> GetHighlightingDefinitions(IEnumerable<Hash> hashes)
        {
            return ServerCommunications.SafeDoAuthenticatedOperation(
                    LoginInfo,
                    () => ServerCommunications.ServiceCenterApi.GetHighlightingDefinitions(LoginInfo.UserName, LoginInfo.GetSecretForWebServiceRequest(), hashes.Select(h => h.SerializeToString())))
                .ToDictionary(kvp => StringToHash(kvp.Key), kvp => kvp.Value);
        }

        public IDictionary<ModuleKeyAndEntityKeyPair, Hash> GetHighlightingHashesForEntities(IEnumerable<ObjectKey> moduleKeysForEntities, out Hash highlightingHashForCurrentDatabase, out Hash highlightingHashForANSIDB)
        {
            // The API's out values land in these locals because C# forbids using the method's own
            // out parameters inside a lambda. Initializing them satisfies definite assignment, so
            // they can be read after the call.
            var highlightingHashForCurrentDatabaseTemp = string.Empty;
            var highlightingHashForANSIDBTemp = string.Empty;

            // Module keys are sent as their database values; returned pair keys are kept as they
            // are and each hash string is decoded.
            var results =
                ServerCommunications.SafeDoAuthenticatedOperation(
                    LoginInfo,
                    () => ServerCommunications.ServiceCenterApi.GetHighlightingHashesForEntities(LoginInfo.UserName,
                        LoginInfo.GetSecretForWebServiceRequest(), moduleKeysForEntities.Select(k => k.DatabaseValue()), out highlightingHashForCurrentDatabaseTemp, out highlightingHashForANSIDBTemp))

                    .ToDictionary(kvp => kvp.Key, kvp => StringToHash(kvp.Value));

            highlightingHashForCurrentDatabase = StringToHash(highlightingHashForCurrentDatabaseTemp);
            highlightingHashForANSIDB = StringToHash(highlightingHashForANSIDBTemp);

            return results;
        }

        /// <summary>
        /// Base64.GuidFromBase64 decodes the text to a Guid, which is wrapped in a new Hash.
        /// </summary>
        private static Hash StringToHash(string str)
        {
            return new Hash(Base64.GuidFromBase64(str));
        }
    }
}
