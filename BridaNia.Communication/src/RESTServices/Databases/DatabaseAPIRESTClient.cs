using Newtonsoft.Json;
using BridaNia.Communication.Identity;
using BridaNia.Communication.Identity.DTOs;
using BridaNia.Communication.Identity.Login;
using BridaNia.Communication.Identity.RESTUtils;
using BridaNia.Communication.RESTServices.DTO;
using BridaNia.RuntimeCommon;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Net.Http;
using System.Threading;
using BridaNia.Communication.Identity.Identity;

namespace BridaNia.Communication.RESTServices.Databases
{
    using IHttpClient = BridaNia.Communication.Identity.Identity.IHttpClient;

    /// <summary>
    /// API Client for Database Service Studio API calls
    /// </summary>
    public class DatabaseAPIRESTClient : IDatabaseAPI
    {
        /***********************************************************************************************
         * INTERNAL FIELDS
         ***********************************************************************************************/

        /// <summary>
        /// Public REST API path
        /// </summary>
        private string _publicRestAPIPath = "/api/servicestudio/services/database";

        /// <summary>
        /// Timeout value for the requests
        /// </summary>
        private TimeSpan _timeout;

        /// <summary>
        /// Http client for performing HTTP requests.
        /// </summary>
        private readonly IHttpClient _httpClient;

        private static readonly TraceSource _communicationTraceSource = new TraceSource("BridaNia.Communication");

        /// <summary>
        /// Constructs an API client for communication with the database services.
        /// </summary>
        /// <param name="requestTimeout">Request timeout.</param>
        /// <param name="httpClient">Http client for performing the requests.</param>
        public DatabaseAPIRESTClient(TimeSpan requestTimeout, IHttpClient httpClient)
        {
            this._timeout = requestTimeout;
            _httpClient = httpClient;
        }

        /// <summary>
        /// Get all databases.
        /// </summary>
        /// <param name="loginInfo">Information of the login.</param>
        /// <param name="withAppsInfo">If true, the databases have information of the applications linked to that database (ODC Mode this param must be false)</param>
        public IEnumerable<DatabaseInfo> GetDatabases(ILoginInfoBase loginInfo, bool withAppsInfo)
        {
            try
            {
                _communicationTraceSource.TraceEvent(TraceEventType.Start, 0, "GetDatabases" + (withAppsInfo ? "WithAppsInfo" : ""));
                // An empty string is passed as the query part when apps info is not wanted, so the
                // query content depends on how BuildUrl handles empty entries.
                var url = Utils.BuildUrl(Uri.UriSchemeHttps, GetHostNameFromLoginInfo(loginInfo), _publicRestAPIPath, "apps", new string[] { withAppsInfo ? "appinfo=true" : "" });
                HttpResponseMessage response = null;

                response = _httpClient.Get(new AuthenticatedHttpRequestParameters(url, loginInfo, timeout: this._timeout, acceptRedirects: true)).Sync();
                // The body is read before the status check so it is available for the success
                // path; error bodies are handled by GetResponseException.
                string responseJson = response.Content.ReadAsStringSync();

                OSTrace.Debug($"Response: {response.StatusCode}");

                if (!response.IsSuccessStatusCode)
                {
                    throw Utils.GetResponseException(response);
                }

                // NestedJsonPathConverter is needed so dotted "_embedded" property paths map onto
                // DatabaseInfo.
                return JsonConvert.DeserializeObject<IEnumerable<DatabaseInfo>>(responseJson, new NestedJsonPathConverter());
            }
            catch (Exception e)
            {
                // Every failure is traced and rethrown unchanged, keeping the original stack.
                _communicationTraceSource.TraceData(TraceEventType.Error, 0, e);
                throw;
            }
            finally
            {
                // Start and Stop use the same text so the pair can be matched in the trace.
                _communicationTraceSource.TraceEvent(TraceEventType.Stop, 0, "GetDatabases" + (withAppsInfo ? "WithAppsInfo" : ""));
            }
        }

        /// <summary>
        /// Sets a database for an application.
        /// </summary>
        /// <param name="applicationKey">Application's key</param>
        /// <param name="databaseId">Database's Id</param>
        /// <returns>Returns true if the request was successful, otherwise it throws an exception </returns>
        public bool SetApplicationDatabase(ILoginInfoBase loginInfo, string applicationKey, string databaseId)
        {
            // Stays empty if the request throws before a response arrives, so the Stop event then
            // has no detail.
            string methodCallResult = "";

            try
            {
                _communicationTraceSource.TraceEvent(TraceEventType.Start, 0, $"SetApplicationDatabase\n -PublisherKey={applicationKey}\n -DatabaseId={databaseId}");
                AssociateDatabaseInfo associateDatabase = new AssociateDatabaseInfo
                {
                    DatabaseId = databaseId
                };
                // The application key is concatenated into the path as given, without escaping.
                string url = Utils.BuildUrl(Uri.UriSchemeHttps, GetHostNameFromLoginInfo(loginInfo), _publicRestAPIPath, "apps/" + applicationKey + "/database");

                var response = _httpClient.Patch(new AuthenticatedHttpRequestParameters(url, loginInfo, requestBody: associateDatabase, timeout: this._timeout, acceptRedirects: true)).Sync();

                methodCallResult = $"Associating a database with an application from Publisher {applicationKey} and Database {databaseId}. StatusCode: {response.StatusCode}";
                if (response.IsSuccessStatusCode)
                {
                    // Never returns false; any non-success status ends in an exception.
                    return true;
                }
                throw Utils.GetResponseException(response);
            }
            catch (Exception e)
            {
                _communicationTraceSource.TraceData(TraceEventType.Error, 0, e);
                throw;
            }
            finally
            {
                _communicationTraceSource.TraceEvent(TraceEventType.Stop, 0, methodCallResult);
            }
        }

        /// <summary>
        /// Gets the database associated to the specific application key.
        /// </summary>
        /// <param name="applicationKey">Application's key</param>
        public DatabaseInfo GetDatabaseByApplicationKey(ILoginInfoBase loginInfo, string applicationKey)
        {
            string methodCallResult = "";

            try
            {
                _communicationTraceSource.TraceEvent(TraceEventType.Start, 0, "GetDatabaseByApplicationKey for application " + applicationKey);

                // "embed=app" asks the server to return the app with its database embedded, which
                // is where the result is read from.
                string url = Utils.BuildUrl(Uri.UriSchemeHttps, GetHostNameFromLoginInfo(loginInfo), _publicRestAPIPath, "apps/" + applicationKey + "/database", new[] { "embed=app" });

                var response = _httpClient.Get(new AuthenticatedHttpRequestParameters(url, loginInfo, timeout: this._timeout, acceptRedirects: true)).Sync();

                string responseJson = response.Content.ReadAsStringSync();

                methodCallResult = $"Get the database linked with the specific application : {applicationKey}. Status code: {response.StatusCode}";

                if (response.IsSuccessStatusCode)
                {
                    var testApp = JsonConvert.DeserializeObject<AppInfo>(responseJson);
                    var databaseInfo = testApp?.Embedded?.Database; //You get the database from the embedded node
                    // A success status with no embedded database is treated as a bad request
                    // rather than returning null.
                    if (databaseInfo == null)
                    {
                        throw new BadRequestException("Embedded Database was returned as null");
                    }

                    return databaseInfo;
                }
                throw Utils.GetResponseException(response);
            }
            catch (Exception e)
            {
                _communicationTraceSource.TraceData(TraceEventType.Error, 0, e);
                throw;
            }
            finally
            {
                _communicationTraceSource.TraceEvent(TraceEventType.Stop, 0, methodCallResult);
            }
        }

        /// <summary>
        /// Get the host name from the loginInfo
        /// </summary>
        private string GetHostNameFromLoginInfo(ILoginInfoBase loginInfo)
        {
            // Throws if loginInfo or its HostInfo is null.
            return loginInfo.HostInfo.HostName;
        }

    }

    /// <summary>
    /// Class that has all the responses body objects
    /// </summary>
    public class DatabaseResponses
    {
        /// <summary>
        /// Body of the of the response for AssociateDatabase
        /// </summary>
        public class AssociateDatabase
        {
            [JsonProperty("DatabaseId")]
            public string DatabaseId { get; set; }
        }
    }
}
