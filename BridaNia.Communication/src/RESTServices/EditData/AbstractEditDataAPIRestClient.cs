/*
 * Client for bulk record operations on one module entity: insert, read, update, delete and binary
 * upload. Each public method checks its inputs, builds query fragments and the module/entity path,
 * then BuildUri combines scheme, host, the fixed operation/bulkOperations endpoint, the path and
 * the queries. The matching protected virtual Perform method sends the request through the shared
 * IHttpClient with the stored timeout and completes it with Sync(). On a success status it parses
 * the JSON body; otherwise it throws the exception built from the response. Subclasses can
 * override the Perform methods to change how requests are sent or parsed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Web;
using Newtonsoft.Json;
using BridaNia.Communication.Identity.DTOs;
using BridaNia.Communication.Identity.Identity;
using BridaNia.Communication.Identity.Login;
using BridaNia.Communication.Identity.RESTUtils;
using BridaNia.RuntimeCommon;
using BridaNia.Communication.RESTServices.DTO;
namespace BridaNia.Communication.RESTServices.EditData
{
    using IHttpClient = BridaNia.Communication.Identity.Identity.IHttpClient;

    public abstract class AbstractEditDataAPIRestClient : AbstractAPIRestClient
    {
        private static readonly string EditDataAPIRestEndpoint = "operation/bulkOperations";
        /// <summary>
        /// Passed into every request's parameters; set only in the constructor.
        /// </summary>
        private TimeSpan Timeout;
        /// <summary>
        /// Prefixes are joined with values by the Build*Query helpers, e.g. ids= and {"a","b"} give
        /// ids=a,b.
        /// </summary>
        protected static readonly string RecordIdsSeparator = ",";
        protected static readonly string TenantIdQueryPrefix = "tenantId=";
        protected static readonly string RecordIdsQueryPrefix = "ids=";
        protected static readonly string ForLabelAttributeQueryPrefix = "forLabelAttribute=";
        protected static readonly string IncludeBinaryQueryPrefix = "includeBinary=";
        protected static readonly string OffsetQueryPrefix = "offset=";
        private readonly IHttpClient client;

        public AbstractEditDataAPIRestClient(TimeSpan timeout, IHttpClient httpClient)
        {
            Timeout = timeout;
            client = httpClient;
        }

        /// <summary>
        /// Checks that the records are set and non-empty, then POSTs them as the body to
        /// module/entity; the tenant fragment, when present, is the only query.
        /// </summary>
        public IEnumerable<EditDataOperationReport> InsertRecords(ILoginInfoBase loginInfo, bool useHttps, string moduleKey, string entityKey, EntityRecordInfo[] entityRecordsInfo, int? tenantId)
        {
            ValidateGenericParameters(loginInfo, moduleKey, entityKey);
            DebugExtensions.MustBeSet(entityRecordsInfo, "entityRecordsInfo");
            DebugExtensions.MustNotBeEmpty(entityRecordsInfo, "entityRecordsInfo");
            var tenantIdQuery = BuildTenantIdQuery(tenantId);
            var path = BuildEntityRecordsPath(moduleKey, entityKey);
            // Unlike GetRecords and DeleteRecords, the tenant query is passed to BuildUri even
            // when it is null.
            var uri = BuildUri(loginInfo, useHttps, path, tenantIdQuery);
            return PerformRecordInsertionRequest(loginInfo, entityRecordsInfo, uri);
        }

        /// <summary>
        /// forLabelAttribute and includeBinary are always sent, as bool text such as
        /// forLabelAttribute=False. The ids, tenant and offset fragments are added only under their
        /// own conditions.
        /// </summary>
        public IEnumerable<EntityRecordInfo> GetRecords(ILoginInfoBase loginInfo, bool useHttps, string moduleKey, string entityKey, int? tenantId, string[] recordIds = null, bool forLabelAttribute = false, bool includeBinary = false, int offset = 0)
        {
            ValidateGenericParameters(loginInfo, moduleKey, entityKey);
            var queryList = new List<string> {
                ForLabelAttributeQueryPrefix + forLabelAttribute,
                IncludeBinaryQueryPrefix + includeBinary
            };
            var recordIdsQuery = BuildRecordIdsQuery(recordIds);
            if (recordIds != null) queryList.Add(recordIdsQuery);
            var tenantIdQuery = BuildTenantIdQuery(tenantId);
            if (tenantIdQuery != null)
            {
                queryList.Add(tenantIdQuery);
            }
            // offset defaults to 0, so offset=0 is sent by default; a negative offset drops the
            // parameter entirely.
            var offsetQuery = BuildOffsetQuery(offset);
            if (offsetQuery != null) queryList.Add(offsetQuery);
            var path = BuildEntityRecordsPath(moduleKey, entityKey);
            var uri = BuildUri(loginInfo, useHttps, path, queryList.ToArray());
            return PerformGetRecordsRequest(loginInfo, uri);
        }

        /// <summary>
        /// Same checks and URI as InsertRecords; the records are sent with PATCH instead of POST.
        /// </summary>
        public IEnumerable<EditDataOperationReport> UpdateRecords(ILoginInfoBase loginInfo, bool useHttps, string moduleKey, string entityKey, EntityRecordInfo[] entityRecordsInfo, int? tenantId)
        {
            ValidateGenericParameters(loginInfo, moduleKey, entityKey);
            DebugExtensions.MustBeSet(entityRecordsInfo, "entityRecordsInfo");
            DebugExtensions.MustNotBeEmpty(entityRecordsInfo, "entityRecordsInfo");
            var tenantIdQuery = BuildTenantIdQuery(tenantId);
            var path = BuildEntityRecordsPath(moduleKey, entityKey);
            var uri = BuildUri(loginInfo, useHttps, path, tenantIdQuery);
            return PerformRecordsUpdateRequest(loginInfo, entityRecordsInfo, uri);
        }

        /// <summary>
        /// Ids are sent in the query as one comma-joined value, e.g. ids=7,9, with no request body;
        /// tenantId follows when given.
        /// </summary>
        public IEnumerable<EditDataOperationReport> DeleteRecords(ILoginInfoBase loginInfo, bool useHttps, string moduleKey, string entityKey, string[] recordIds, int? tenantId)
        {
            ValidateGenericParameters(loginInfo, moduleKey, entityKey);
            DebugExtensions.MustBeSet(recordIds, "recordIds");
            DebugExtensions.MustNotBeEmpty(recordIds, "recordIds");
            var queryList = new List<string> { BuildRecordIdsQuery(recordIds) };
            var tenantIdQuery = BuildTenantIdQuery(tenantId);
            if (tenantIdQuery != null)
            {
                queryList.Add(tenantIdQuery);
            }
            var path = BuildEntityRecordsPath(moduleKey, entityKey);
            var uri = BuildUri(loginInfo, useHttps, path, queryList.ToArray());
            return PerformDeleteRequest(loginInfo, uri);
        }

        public bool InsertBinaryToRecord(ILoginInfoBase loginInfo, bool useHttps, string moduleKey, string entityKey, string recordId, string attributeId, byte[] binary, int? tenantId)
        {
            ValidateGenericParameters(loginInfo, moduleKey, entityKey);
            DebugExtensions.MustBeSet(recordId, "recordId");
            DebugExtensions.MustBeSet(attributeId, "attributeId");
            DebugExtensions.MustBeSet(binary, "binary");

            var tenantIdQuery = BuildTenantIdQuery(tenantId);
            // The record id is URL-encoded so that characters such as / or space stay inside one
            // path segment; the other parts are inserted as given. Module m, entity e, record "a
            // b" and attribute x give m/e/a+b/x.
            var binaryPath = $"{moduleKey}/{entityKey}/{HttpUtility.UrlEncode(recordId)}/{attributeId}";
            var uri = BuildUri(loginInfo, useHttps, binaryPath, tenantIdQuery);
            return PerformBinaryDataInsertionRequest(loginInfo, binary, uri);
        }

        /// <summary>
        /// Completes the POST through Sync() before checking the status. On success the body is
        /// read synchronously and parsed into reports; any other status throws with the response's
        /// error details.
        /// </summary>
        protected virtual IEnumerable<EditDataOperationReport> PerformRecordInsertionRequest(ILoginInfoBase loginInfo, EntityRecordInfo[] entityRecordsInfo, string uri)
        {
            var response = client.Post(new AuthenticatedHttpRequestParameters(uri, loginInfo, entityRecordsInfo, Timeout)).Sync();
            if (response.IsSuccessStatusCode)
            {
                return JsonConvert.DeserializeObject<IEnumerable<EditDataOperationReport>>(response.Content.ReadAsStringSync(), new NestedJsonPathConverter());
            }
            throw ExceptionUtils.GetResponseExceptionWithErrorDetails(response);
        }

        /// <summary>
        /// GET carries no body, so null is passed as the content.
        /// </summary>
        protected virtual IEnumerable<EntityRecordInfo> PerformGetRecordsRequest(ILoginInfoBase loginInfo, string uri)
        {
            var response = client.Get(new AuthenticatedHttpRequestParameters(uri, loginInfo, null, Timeout)).Sync();
            if (response.IsSuccessStatusCode)
            {
                return JsonConvert.DeserializeObject<IEnumerable<EntityRecordInfo>>(response.Content.ReadAsStringSync(), new NestedJsonPathConverter());
            }
            throw ExceptionUtils.GetResponseExceptionWithErrorDetails(response);
        }

        protected virtual IEnumerable<EditDataOperationReport> PerformRecordsUpdateRequest(ILoginInfoBase loginInfo, EntityRecordInfo[] entityRecordsInfo, string uri)
        {
            var response = client.Patch(new AuthenticatedHttpRequestParameters(uri, loginInfo, entityRecordsInfo, Timeout)).Sync();
            if (response.IsSuccessStatusCode)
            {
                return JsonConvert.DeserializeObject<IEnumerable<EditDataOperationReport>>(response.Content.ReadAsStringSync(), new NestedJsonPathConverter());
            }
            throw ExceptionUtils.GetResponseExceptionWithErrorDetails(response);
        }

        /// <summary>
        /// DELETE has no body, but its response is still parsed into reports as for insert and
        /// update.
        /// </summary>
        protected virtual IEnumerable<EditDataOperationReport> PerformDeleteRequest(ILoginInfoBase loginInfo, string uri)
        {
            var response = client.Delete(new AuthenticatedHttpRequestParameters(uri, loginInfo, null, Timeout)).Sync();
            if (response.IsSuccessStatusCode)
            {
                return JsonConvert.DeserializeObject<IEnumerable<EditDataOperationReport>>(response.Content.ReadAsStringSync(), new NestedJsonPathConverter());
            }
            throw ExceptionUtils.GetResponseExceptionWithErrorDetails(response);
        }

        /// <summary>
        /// The raw byte array is the PATCH body. Success returns true and failure throws, so this
        /// never returns false.
        /// </summary>
        protected virtual bool PerformBinaryDataInsertionRequest(ILoginInfoBase loginInfo, byte[] binary, string uri)
        {
            var response = client.Patch(new AuthenticatedHttpRequestParameters(uri, loginInfo, binary, Timeout)).Sync();
            if (response.IsSuccessStatusCode)
            {
                return true;
            }
            throw ExceptionUtils.GetResponseExceptionWithErrorDetails(response);
        }

        /// <summary>
        /// useHttps picks the https or http scheme. Host, the fixed endpoint and the path go to
        /// Utils.BuildUrl in that order, followed by the query fragments.
        /// </summary>
        private string BuildUri(ILoginInfoBase loginInfo, bool useHttps, string path, params string[] queryParams)
        {
            var PROTOCOL = useHttps ? Uri.UriSchemeHttps : Uri.UriSchemeHttp;
            var url = Utils.BuildUrl(PROTOCOL, loginInfo.HostInfo.HostName, EditDataAPIRestEndpoint, path, queryParams);
            return url;
        }

        /// <summary>
        /// Runs before any URI is built. loginInfo.HostInfo is dereferenced directly, so a null
        /// HostInfo surfaces as a NullReferenceException rather than through MustBeSet.
        /// </summary>
        private void ValidateGenericParameters(ILoginInfoBase loginInfo, string moduleKey, string entityKey)
        {
            DebugExtensions.MustBeSet(loginInfo, "loginInfo");
            DebugExtensions.MustBeSet(moduleKey, "moduleKey");
            DebugExtensions.MustBeSet(entityKey, "entityKey");
            DebugExtensions.MustBeSet(loginInfo.HostInfo.HostName, "loginInfo.HostInfo.HostName");
        }

        /// <summary>
        /// Path shared by insert, get, update and delete; both keys are inserted without encoding.
        /// </summary>
        private string BuildEntityRecordsPath(string moduleKey, string entityKey)
        {
            return $"{moduleKey}/{entityKey}";
        }

        /// <summary>
        /// A null tenant gives no fragment; tenant 42 gives tenantId=42.
        /// </summary>
        private string BuildTenantIdQuery(int? tenantId)
        {
            return tenantId.HasValue ? $"{TenantIdQueryPrefix}{tenantId}" : null;
        }

        /// <summary>
        /// Returns null for a null or empty array; {"a","b"} gives ids=a,b.
        /// </summary>
        private string BuildRecordIdsQuery(string[] recordIds)
        {
            if (recordIds.IsNullOrEmpty()) return null;
            return RecordIdsQueryPrefix + string.Join(RecordIdsSeparator, recordIds);
        }

        /// <summary>
        /// Offsets of 0 and above produce a fragment, e.g. 20 gives offset=20.
        /// </summary>
        private string BuildOffsetQuery(int offset)
        {
            if (offset < 0) return null;
            return OffsetQueryPrefix + offset;
        }
    }
}
