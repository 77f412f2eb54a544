/*
 * Wraps the Service Center SOAP client so callers get plain results and messages instead of raw
 * service types. Almost every public method follows one pattern: it sends its arguments through a
 * Begin delegate and reads the reply through an End delegate, both handed to MakeCall from
 * WebServiceBase. It then converts the reply with ToIMessages, ToModuleInfos and similar helpers.
 * Out values from the End call land in local temporaries and are copied to the method's own out
 * parameters afterwards. The platform chosen at construction picks the endpoint path, and the name
 * string given to MakeCall is the same kind of string that GetTimeoutForMethod checks when
 * granting the long timeout.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BridaNia.Common;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using BridaNia.Communication.ServiceCenter;
using BridaNia.Oml.CompoundKeys;
using BridaNia.Communication.WebServices.ServiceCenter.Client;
using ModuleInfo = BridaNia.Communication.ServiceCenter.ModuleInfo;
using ApplicationInfo = BridaNia.Communication.ServiceCenter.ApplicationInfo;
using ApplicationTemplateInfo = BridaNia.Communication.ServiceCenter.ApplicationTemplateInfo;

namespace BridaNia.Communication.WebServices.ServiceCenter {
    /* Service Center Web Services
	 *       
	 *  Provides services used by Service Studio to access its remote repository, ServiceCenter.
     */
    [STA(Import = "java.lang.Integer, bridania.communication.webservices.servicecenter.client.Properties")]
    internal class ServiceCenterWebService : WebServiceBase<ServiceStudioSoapClient, ServiceStudioSoap>, IServiceCenter {

        /// <summary>
        /// Chosen at construction and never reassigned; through the Platform override it decides
        /// which address template GetAddressTemplate returns, and Clone passes it on.
        /// </summary>
        private readonly BridaNiaPlatform platform;

        /// <summary>
        /// Connection defaults, host and the HTTPS flag go to the base class; only the platform is
        /// kept here.
        /// </summary>
        public ServiceCenterWebService(ServerCommunicationsDefaultBehaviours defaults, BridaNiaPlatform platform, HostInfo hostInfo, bool useHttps)
            : base(defaults, hostInfo, useHttps) {
            this.platform = platform;
        }

        /// <summary>
        /// Returns a separate instance built from the same defaults, platform, host and HTTPS flag,
        /// so the copy talks to the same server with its own client.
        /// </summary>
        public IServiceCenter Clone() {
            // Platform is read through the property, which returns the stored field.
            return new ServiceCenterWebService(Defaults, Platform, HostInfo, UseHttps);
        }

        #region Common

        /// <summary>
        /// Overrides the base platform so the base class and GetAddressTemplate both see the value
        /// given to the constructor.
        /// </summary>
        public override BridaNiaPlatform Platform {
            get { return platform; }
        }

        /// <summary>
        /// Returns a format string with two placeholders; the base class fills them in, as seen
        /// through GetDefaultEndpointAddress in CreateClient.
        /// </summary>
        protected override string GetAddressTemplate() {
            // Only DotNet and JVM map to an address; the .NET path ends in ".asmx" and the JVM
            // path has no extension.
            switch (Platform) {
                case BridaNiaPlatform.DotNet:
                    return "{0}://{1}/ServiceCenter/ServiceStudio.asmx";

                case BridaNiaPlatform.JVM:
                    return "{0}://{1}/ServiceCenter/ServiceStudio";

                default:
                    // Any other enum value throws at once, so a client is never built without a
                    // known address.
                    throw new InvalidOperationException(StringUtils.F("Unknown platform \"{0}\"", Platform));
            }
        }

        /// <summary>
        /// Builds the generated SOAP client for the address the base class derives from
        /// GetAddressTemplate.
        /// </summary>
        protected override ServiceStudioSoapClient CreateClient() {
            // The first argument names an endpoint configuration, "ServiceCenter" over HTTP or
            // "ServiceCenterSSL" when UseHttps is true, so both named configurations must exist
            // for both modes to work.
            return new ServiceStudioSoapClient("ServiceCenter" + (UseHttps ? "SSL" : string.Empty), GetDefaultEndpointAddress());
        }

        /// <summary>
        /// Sealed, so subclasses cannot change which operations get the long timeout.
        /// </summary>
        protected sealed override int GetTimeoutForMethod(string methodName) {
            // Matching is on exact strings, and the entries are the same strings this class passes
            // as the first MakeCall argument. For example, Upload passes "Upload" and gets the
            // long timeout, while ListEspaces passes "ListEspaces" and falls through to the base
            // timeout.
            if (methodName.IsOneOf("DownloadByName", "Download", "DownloadExtension", "GetHashset", "GetReferenceDetails", "ImportTable", "ListReferenceable",
                "Publish", "PublishPTA", "PushProducerToConsumer", "TestQuery", "TestAction", "Upload", "UploadAndPublishExtension", "PublishSolution",
                "SetupAdminUser")) {
                // Large transfers and server-side builds (downloads, uploads, publishes, test
                // queries) use the configured long timeout in seconds.
                return Defaults.ServerCommunicationLongTimeoutInSeconds;
            }

            // Every name not listed above keeps whatever timeout the base class assigns.
            return base.GetTimeoutForMethod(methodName);
        }

        #endregion

        #region IServiceCenter

        /// <summary>
        /// Sends the version id and turns the returned service messages into IMessage objects tied
        /// to this host.
        /// </summary>
        public IMessage[] AssociateDependencies(string username, string password, int versionId) {
            // Every call in this class passes null as the async callback and a fresh object as
            // state; the result is read through the End delegate that MakeCall runs.
            return MakeCall("AssociateDependencies", ws => ws.BeginAssociateDependencies(username, password, versionId, null, new object()),
                (ws, result) => ws.EndAssociateDependencies(result)).ToIMessages(HostInfo);
        }

        /// <summary>
        /// Same shape as AssociateDependencies: one version id in, converted messages out.
        /// </summary>
        public IMessage[] CheckCompilation(string username, string password, int versionId) {
            return MakeCall("CheckCompilation", ws => ws.BeginCheckCompilation(username, password, versionId, null, new object()),
                (ws, result) => ws.EndCheckCompilation(result)).ToIMessages(HostInfo);
        }

        /// <summary>
        /// Returns the catalog id as the MakeCall result and fills the remaining comparison data
        /// from the End call's out values.
        /// </summary>
        public void CheckAgainstServerVersion(string username, string password, bool catalogIdNeeded, bool conflictCheckNeeded,
            string eSpaceKey, int lastSolvedConflictVersion, byte[] versionHistory, out int catalogId, out int serverVersionComparedTo, out int conflictResult, out string uploadUser, out DateTime uploadDate) {

            // C# lambdas cannot touch the method's own out parameters, so the End delegate writes
            // into these locals and they are copied across afterwards; the same pattern recurs
            // throughout the class.
            var tempUploadDate = default(DateTime);
            // -1 stays in place only if the End call never assigns it.
            var tempNewSolvedConflictVersion = -1;
            var tempConflictResult = -1;
            string tempUploadUser = null;

            // Only the catalog id comes back as the direct result; the conflict data arrives
            // through the End call's out parameters.
            catalogId = MakeCall("CheckAgainstServerVersion", ws => ws.BeginCheckAgainstServerVersion(username, password, catalogIdNeeded, conflictCheckNeeded, eSpaceKey,
                lastSolvedConflictVersion, versionHistory, null, new object()),
                (ws, result) => ws.EndCheckAgainstServerVersion(result, out tempNewSolvedConflictVersion, out tempConflictResult, out tempUploadUser, out tempUploadDate));

            // The service's solved-conflict version out value is what the caller receives as
            // serverVersionComparedTo.
            serverVersionComparedTo = tempNewSolvedConflictVersion;
            conflictResult = tempConflictResult;
            uploadUser = tempUploadUser;
            uploadDate = tempUploadDate;
        }

        /// <summary>
        /// Returns the server's numeric id for a module key.
        /// </summary>
        public int GetESpaceId(string username, string password, string eSpaceKey) {
            // "BeginGetEspaceId" is not in the long-timeout list, so this call gets the base
            // timeout.
            return MakeCall("BeginGetEspaceId", ws => ws.BeginGetEspaceId(username, password, eSpaceKey, null, new object()),
                (ws, result) => ws.EndGetEspaceId(result));
        }

        /// <summary>
        /// Same shape as Compile: version id in, converted messages out.
        /// </summary>
        public IMessage[] CheckPublish(string username, string password, int versionId) {
            return MakeCall("CheckPublish", ws => ws.BeginCheckPublish(username, password, versionId, null, new object()),
                (ws, result) => ws.EndCheckPublish(result)).ToIMessages(HostInfo);
        }

        /// <summary>
        /// Plain compile of one version, with no settings and no previous version.
        /// </summary>
        public IMessage[] Compile(string username, string password, int versionId) {
            // All three Compile overloads pass the same fixed "forbid" argument.
            return MakeCall("Compile", ws => ws.BeginCompile(username, password, versionId, "forbid", null, new object()),
                (ws, result) => ws.EndCompile(result)).ToIMessages(HostInfo);
        }

        /// <summary>
        /// Compile overload that sends an empty settings array together with a previous version id.
        /// </summary>
        public IMessage[] Compile(string username, string password, int versionId, int previousVersionId) {
            // An empty array rather than null is sent, so the request always carries a settings
            // list.
            var settings = new KeyValuePair[0];
            return MakeCall("Compile", ws => ws.BeginCompileWithSettingsAndPreviousVersion(username, password, versionId, "forbid", settings, previousVersionId, null, new object()),
                (ws, result) => ws.EndCompileWithSettingsAndPreviousVersion(result)).ToIMessages(HostInfo);
        }

        /// <summary>
        /// Compile overload that carries caller-supplied settings but no previous version.
        /// </summary>
        public IMessage[] Compile(string username, string password, int versionId, Dictionary<string,string> settingsOverride) {
            KeyValuePair[] settings;

            // A null dictionary is allowed and becomes an empty settings array, as in the overload
            // above.
            if (settingsOverride != null) {
                // Sized to the dictionary's count and filled in enumeration order. For example,
                // {"a":"1","b":"2"} becomes two entries, Key "a"/Value "1" and Key "b"/Value "2".
                settings = new KeyValuePair[settingsOverride.Count];
                var idx = 0;

                foreach (var entry in settingsOverride)
                    settings[idx++] = new KeyValuePair { Key = entry.Key, Value = entry.Value };
            }
            else
                settings = new KeyValuePair[0];

            // "Compile" is not in the long-timeout list, so every Compile overload runs with the
            // base timeout.
            return MakeCall("Compile", ws => ws.BeginCompileWithSettings(username, password, versionId, "forbid", settings, null, new object()),
                (ws, result) => ws.EndCompileWithSettings(result)).ToIMessages(HostInfo);
        }

        /// <summary>
        /// Fetches a module version by name and returns its bytes; upload metadata, the published
        /// flag, a message and a success flag come back as out values.
        /// </summary>
        public byte[] DownloadByName(string username, string password, int versionId, string eSpaceName, out DateTime uploadDate, out string uploadUser, out bool isPublishedVersion, out IMessage message, out bool success) {
            var date = default(DateTime);
            string user = null;
            var isPubVersion = false;
            var isSuccess = false;
            HEMessage msg = null;

            // The byte array is the End call's return value; everything else arrives through its
            // out parameters.
            byte[] result = MakeCall("DownloadByName", ws => ws.BeginDownloadByName(username, password, versionId, eSpaceName, null, new object()),
                (ws, asyncResult) => ws.EndDownloadByName(asyncResult, out date, out user, out isPubVersion, out msg, out isSuccess));

            uploadDate = date;
            uploadUser = user;
            isPublishedVersion = isPubVersion;
            success = isSuccess;
            // The single service message is converted against this host just like the message
            // arrays elsewhere.
            message = msg.ToIMessage(HostInfo);

            return result;
        }

        /// <summary>
        /// Returns the raw bytes of one extension version.
        /// </summary>
        public byte[] DownloadExtension(string username, string password, int versionId, string extensionKey) {
            // The Begin call takes the extension key before the version id, which is the opposite
            // of this method's parameter order.
            return MakeCall("DownloadExtension", ws => ws.BeginDownloadExtension(username, password, extensionKey, versionId, null, new object()), (ws, result) =>
                ws.EndDownloadExtension(result));
        }

        /// <summary>
        /// Same as DownloadByName except that the module is identified by its GUID.
        /// </summary>
        public byte[] Download(string username, string password, int versionId, string eSpaceGUID, out DateTime uploadDate, out string uploadUser, out bool isPublishedVersion, out IMessage message, out bool success) {
            var date = default(DateTime);
            string user = null;
            var isPubVersion = false;
            var isSuccess = false;
            HEMessage msg = null;

            // "Download" is in the long-timeout list.
            var result = MakeCall("Download", ws => ws.BeginDownload(username, password, versionId, eSpaceGUID, null, new object()),
                (ws, asyncResult) => ws.EndDownload(asyncResult, out date, out user, out isPubVersion, out msg, out isSuccess));

            uploadDate = date;
            uploadUser = user;
            isPublishedVersion = isPubVersion;
            success = isSuccess;
            message = msg.ToIMessage(HostInfo);

            return result;
        }

        /// <summary>
        /// Downloads a module chosen by GUID and a general hash instead of a version id.
        /// </summary>
        public byte[] DownloadESpaceBasedOnVersion(string username, string password, string eSpaceGUID, string generalHash, out DateTime uploadDate, out string uploadUser, out bool isPublishedVersion, out IMessage message, out bool success) {
            DateTime date = default(DateTime);
            string user = null;
            bool isPubVersion = false;
            bool isSuccess = false;
            HEMessage msg = null;
            // Unlike Download, the out parameters are assigned in a finally block, so they are
            // written on every exit path.
            try {
                var result = MakeCall("DownloadESpaceBasedOnVersion", ws => ws.BeginDownloadESpaceBasedOnVersion(username, password, eSpaceGUID, generalHash, null, new object()),
                    (ws, asyncResult) => ws.EndDownloadESpaceBasedOnVersion(asyncResult, out date, out user, out isPubVersion, out msg, out isSuccess));

                // The finally block below runs before this value reaches the caller.
                return result;
            }
            finally {
                // If MakeCall throws, the caller's variables still receive the initial values: a
                // default date, null user, false flags and whatever message conversion produces
                // for a null message.
                uploadDate = date;
                uploadUser = user;
                isPublishedVersion = isPubVersion;
                success = isSuccess;
                message = msg.ToIMessage(HostInfo);
            }
        }

        /// <summary>
        /// Lists the tenants of a module, converting each service record with ToTenantInfo.
        /// </summary>
        public TenantInfo[] EspaceTenants(string username, string password, string eSpaceGUID) {
            return MakeCall("EspaceTenants", ws => ws.BeginEspaceTenants(username, password, eSpaceGUID, null, new object()),
                (ws, result) => ws.EndEspaceTenants(result)).Select(t => t.ToTenantInfo()).ToArray();
        }

        /// <summary>
        /// Looks up assembly details for a module, optionally for a consumer and in PTA mode.
        /// </summary>
        public AssemblyInfo GetAssemblyInfo(string username, string password, string eSpaceGUID, string consumerName, bool inPTA) {
            var assemb = MakeCall("GetAssemblyInfo", ws => ws.BeginGetAssemblyInfo(username, password, eSpaceGUID, consumerName, inPTA, null, new object()),
                (ws, result) => ws.EndGetAssemblyInfo(result));

            try {
                // An Id of 0 in the reply means no assembly, and null is returned.
                return assemb.Id == 0 ? null : assemb.ToAssemblyInfo();
            }
            catch {
                // Any exception thrown by the conversion becomes the AssemblyInfo.Invalid value
                // rather than propagating; exceptions from MakeCall itself are outside this try
                // and still reach the caller.
                return AssemblyInfo.Invalid;
            }
        }

        /// <summary>
        /// Converts the reply with ToBasicESpaceInfos.
        /// </summary>
        public BasicESpaceInfo[] GetPossibleEntryESpaces(string username, string password, string eSpaceGUID) {
            return MakeCall("GetPossibleEntryESpaces", ws => ws.BeginGetPossibleEntryESpaces(username, password, eSpaceGUID, null, new object()),
                            (ws, result) => ws.EndGetPossibleEntryESpaces(result)).ToBasicESpaceInfos();
        }

        /// <summary>
        /// The producer key plus one referenceable element key select which consumers are returned.
        /// </summary>
        public BasicESpaceInfo[] GetConsumers(string username, string password, string producerESpaceKey, string referenceableElementKey) {
            return MakeCall("GetConsumers", ws => ws.BeginGetConsumers(username, password, producerESpaceKey, referenceableElementKey, null, new object()),
                            (ws, result) => ws.EndGetConsumers(result)).ToBasicESpaceInfos();
        }

        /// <summary>
        /// Each service entry is mapped one-to-one to an EntryPointInfo.
        /// </summary>
        public EntryPointInfo[] GetEntryPoints(string username, string password, string eSpaceGUID, bool inPTA) {
            return MakeCall("GetEntryPoints", ws => ws.BeginGetEntryPoints(username, password, eSpaceGUID, inPTA, null, new object()),
                            (ws, result) => ws.EndGetEntryPoints(result)).Select(entry => entry.ToEntryPointInfo()).ToArray();
        }

        /// <summary>
        /// Gets Hashset Based in fragments
        /// </summary>
        /// <param name="username">username  to logon</param>
        /// <param name="password">password  to logon</param>
        /// <param name="espaceGUID">identificator of module</param>
        /// <param name="lastVersionId">Version on server</param>
        /// <param name="versionId">Returned Last Version Id Report </param>
        /// <param name="statusCode">StatusCode</param>
        /// <param name="fragments">Return the hashesJSON</param>
        /// <returns>Response Hashset</returns>
        public string GetHashsetFragments(string username, string password, string espaceGUID, int lastVersionId, out string versionId, out string statusCode, out string fragments) {
            // Three temporaries receive the End call's out values, because the lambda cannot write
            // this method's out parameters directly.
            string tempHashset = null;
            string tempStatusCode = null;

            string tempFragments = null;
            // The MakeCall result, not the hashset, becomes versionId. The name "GetHashset" is in
            // the long-timeout list, so this call gets the long timeout.
            versionId = MakeCall("GetHashset", ws => ws.BeginGetHashset_Fragments(username, password, espaceGUID, lastVersionId, null, new object()),
                                (ws, result) => ws.EndGetHashset_Fragments(result, out tempHashset, out tempStatusCode, out tempFragments));
            // The hashset text is the End call's first out value and is what this method returns.
            statusCode = tempStatusCode;
            fragments = tempFragments;
            return tempHashset;
        }

        /// <summary>
        /// Takes no credentials; the installation kind is the direct result, and database kind,
        /// server type and the profiler-metrics flag arrive through out values.
        /// </summary>
        public string GetInstallationKind(out string databaseKind, out string applicationServerType, out bool hasProfilerMetrics) {
            string dbKind = null, serverType = null;
            bool hasMetrics = false;

            var result = MakeCall("GetInstallationKind", ws => ws.BeginGetInstallationKind(null, new object()),
                (ws, asyncResult) => ws.EndGetInstallationKind(asyncResult, out dbKind, out serverType, out hasMetrics));

            databaseKind = dbKind;
            applicationServerType = serverType;
            hasProfilerMetrics = hasMetrics;
            return result;
        }

        /// <summary>
        /// ToDictionary throws if two returned properties share a name, so names are expected to be
        /// unique.
        /// </summary>
        public IDictionary<string, string> GetProperties() {
            return MakeCall("GetProperties", ws => ws.BeginGetProperties(null, new object()), (ws, result) => ws.EndGetProperties(result))
                .ToDictionary(prop => prop.Name, prop => prop.Value);
        }

        /// <summary>
        /// Wraps each int in the service's Integer type; the array order is preserved.
        /// </summary>
        private static Integer[] FromCommonIntArray(int[] intArray) {
            return intArray.Select(i => new Integer { IntegerMember = i }).ToArray();
        }

        /// <summary>
        /// Reverse of FromCommonIntArray: unwraps IntegerMember values in order.
        /// </summary>
        private static int[] ToCommonIntArray(Integer[] integerArray) {
            return integerArray.Select(i => i.IntegerMember).ToArray();
        }

        /// <summary>
        /// Sends the month and week ids as Integer arrays; nothing is returned.
        /// </summary>
        public void Metrics_Synchronized(int[] listMonthIDs, int[] listWeekIDs) {
            // MakeCallAction is the variant for operations with no result value.
            MakeCallAction("Metrics_Synchronized", ws => ws.BeginMetrics_Synchronized(FromCommonIntArray(listMonthIDs), FromCommonIntArray(listWeekIDs), null, new object()),
                (ws, result) => ws.EndMetrics_Synchronized(result));
        }

        /// <summary>
        /// Get Profiler Metrics
        /// </summary>
        public MetricsFetchResponse Metrics_Fetch() {
            // All three values come from the End call, so they are assigned inside the lambda.
            Integer[] MonthIDs = null;
            Integer[] WeekIDs = null;
            string metrics = null;

            // The MakeCall result is ignored; the metrics string is captured by assignment inside
            // the End lambda instead.
            MakeCall("Metrics_Fetch", ws => ws.BeginMetrics_Fetch(null, new object()),
                (ws, asyncResult) => metrics = ws.EndMetrics_Fetch(asyncResult, out MonthIDs, out WeekIDs));

            // The Integer arrays are unwrapped back to plain ints before being handed to
            // MetricsFetchResponse.
            return new MetricsFetchResponse(metrics, ToCommonIntArray(MonthIDs), ToCommonIntArray(WeekIDs));
        }

        /// <summary>
        /// This operation takes the key and kind before the credentials, in that order, in both the
        /// method and the Begin call.
        /// </summary>
        public ReferenceInfo GetReferenceDetails(string Key, string Kind, string username, string password, out string Status) {
            string tempStatus = null;
            var refType = MakeCall("GetReferenceDetails", ws => ws.BeginGetReferenceDetails(Key, Kind, username, password, null, new object()),
                (ws, result) => ws.EndGetReferenceDetails(result, out tempStatus));
            // The status text arrives separately from the reference record and is copied out
            // before the record is converted.
            Status = tempStatus;
            return refType.ToReferenceInfo();
        }

        /// <summary>
        /// Converts the reply with ToBasicESpaceInfos.
        /// </summary>
        public BasicESpaceInfo[] GetUserProviders(string username, string password, string SelfEspaceKey) {
            return MakeCall("GetUserProviders", ws => ws.BeginGetUserProviders(username, password, SelfEspaceKey, null, new object()),
                            (ws, result) => ws.EndGetUserProviders(result)).ToBasicESpaceInfos();
        }

        /// <summary>
        /// DebuggerNonUserCode marks this method as non-user code, so the debugger steps over it
        /// and treats exceptions raised inside it accordingly.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        public bool Handshake(string username, string password, string version, string lastUpVersion, out string error) {
            // Receives the server's error text when the handshake fails.
            string tempError = null;
            // Sends the client version and the last upgrade version; the boolean reply is returned
            // directly.
            var result = MakeCall("Handshake", ws => ws.BeginHandshake(username, password, version, lastUpVersion, null, new object()),
                (ws, asyncResult) => ws.EndHandshake(asyncResult, out tempError));

            error = tempError;
            return result;
        }

        /// <summary>
        /// Reads a table for an entity and reshapes it into header maps, per-row field lists and
        /// existing-record triplets. It returns null on success and an error text otherwise.
        /// </summary>
        public string ImportTable(string username, string password, string entityGUID, string espaceGUID, out Dictionary<int, string> headers, out Dictionary<int, string> headerKeys, out List<List<Pair<int, string>>> records, out List<Triplet<string, string, bool>> existingRecords) {
            AbstractRecord[] tempTableData = null;
            Entity_Record[] tempExistingRecords = null;

            // The string reply is a server-side error text; table data and existing records arrive
            // through out values.
            string response = MakeCall("ImportTable", ws => ws.BeginImportTable(username, password, entityGUID, espaceGUID, null, new object()),
                (ws, result) => ws.EndImportTable(result, out tempTableData, out tempExistingRecords));

            // All four out collections are created before any checks, so even the early-return
            // error paths hand the caller empty, non-null collections.
            headers = new Dictionary<int, string>();
            headerKeys = new Dictionary<int, string>();
            records = new List<List<Pair<int, string>>>();
            existingRecords = new List<Triplet<string, string, bool>>();

            // A non-empty server response is returned as is, and the table data is not read.
            if (!StringUtils.IsEmpty(response))
                return response;

            // Both lookups throw InvalidOperationException if the reply has no record with that
            // tag.
            FindAbstractRecordWithTagAndAddToDictionary(tempTableData, "Headers", headers);
            FindAbstractRecordWithTagAndAddToDictionary(tempTableData, "HeadersKey", headerKeys);

            // Every record tagged "Fields" becomes one row, with each field paired to its
            // zero-based column index. For example, fields ("x","y") become (0,"x") and (1,"y").
            foreach (var tempRecord in tempTableData.Where(r => r.Tag == "Fields")) {
                List<Pair<int, string>> newRecord = new List<Pair<int, string>>();
                var fields = tempRecord.Fields;
                for (int i = 0; i < fields.Length; i++)
                    newRecord.Add(new Pair<int, string>(i, fields[i].Text));

                records.Add(newRecord);
            }

            // Each existing record is reduced to its data id, key and active flag, in reply order.
            foreach (var tempRecordData in tempExistingRecords) {
                existingRecords.Add(
                    new Triplet<string, string, bool>(
                        tempRecordData.Data_Id, tempRecordData.SS_Key, tempRecordData.Is_Active));
            }

            // The header count sets the expected width. With 3 headers, 3 header keys and rows of
            // 3 fields the data passes; a single row of 2 fields returns "Inconsistent table
            // data".
            int size = headers.Count;
            if (headerKeys.Count != size || records.Any(r => r.Count != size))
                return "Inconsistent table data";

            // Consistent data with no rows is still reported as an error text rather than null.
            if (records.IsEmpty())
                return "No records were found";

            // Null is the only success result.
            return null;
        }

        /// <summary>
        /// Converts the module list with ToModuleInfos, as ListExtensions and ListVersions also do.
        /// </summary>
        public ModuleInfo[] ListEspaces(string username, string password) {
            return MakeCall("ListEspaces", ws => ws.BeginListEspaces(username, password, null, new object()),
                (ws, result) => ws.EndListEspaces(result)).ToModuleInfos();
        }

        public ModuleInfo[] ListExtensions(string username, string password) {
            return MakeCall("ListExtensions", ws => ws.BeginListExtensions(username, password, null, new object()),
                (ws, result) => ws.EndListExtensions(result)).ToModuleInfos();
        }

        /// <summary>
        /// Lists the stored versions of one module, identified by GUID.
        /// </summary>
        public ModuleInfo[] ListVersions(string username, string password, string eSpaceGUID) {
            return MakeCall("ListVersions", ws => ws.BeginListVersions(username, password, eSpaceGUID, null, new object()),
                (ws, result) => ws.EndListVersions(result)).ToModuleInfos();
        }

        /// <summary>
        /// Select is lazy, so each item is unwrapped to its bytes only when the caller enumerates
        /// the result.
        /// </summary>
        public IEnumerable<byte[]> GetProfilerMetrics(string username, string password, string eSpaceKey) {
            return MakeCall("GetProfilerMetrics", ws => ws.BeginGetProfilerMetrics(username, password, eSpaceKey, null, new object()),
                (ws, result) => ws.EndGetProfilerMetrics(result)).Select(b => b.BinaryMember);
        }

        /// <summary>
        /// The referenceable list is converted before the status is copied out; both come from the
        /// same End call.
        /// </summary>
        public ReferenceInfo[] ListReferenceable(string username, string password, out string Status) {
            string tempStatus = null;
            var refs = MakeCall("ListReferenceable", ws => ws.BeginListReferenceable(username, password, null, new object()),
                (ws, result) => ws.EndListReferenceable(result, out tempStatus)).ToReferenceInfos();
            
            Status = tempStatus;
            return refs;
        }

        /// <summary>
        /// Returns committed modules and extensions as a pair, each list starting from its own
        /// version number and filtered by the start date.
        /// </summary>
        public Pair<ModuleInfo[], ModuleInfo[]> ListCommits(string username, string password, int eSpacesStartVersion, int extensionsStartVersion, DateTime startDate) {
            // Filled by the End call's out parameter; module commits are the direct result.
            WORCCommitExtraInfoModuleInfoRecord[] extensions = null;
            var espaces = MakeCall("ListCommits", ws => ws.BeginListCommits(username, password, eSpacesStartVersion, extensionsStartVersion, startDate, null, new object()),
                (ws, result) => ws.EndListCommits(result, out extensions)).ToModuleInfos();
            // The pair's first item holds modules and its second holds extensions.
            return BridaNia.RuntimeCommon.Pair.Create(espaces, extensions.ToModuleInfos());
        }

        /// <summary>
        /// Replaces the commit message of one module version; the call has no result.
        /// </summary>
        public void ChangeCommitMessage(string username, string password, int eSpaceVersionId, string newCommitMessage) {
            MakeCallAction("ChangeCommitMessage", ws => ws.BeginChangeCommitMessage(username, password, eSpaceVersionId, newCommitMessage, null, new object()),
                (ws, result) => ws.EndChangeCommitMessage(result));
        }

        /// <summary>
        /// Lists the components of a named solution.
        /// </summary>
        public SolutionComponentInfo[] ListSolutionComponents(string username, string password, string solutionName) {
            return MakeCall("ListSolutionComponents", ws => ws.BeginListSolutionComponents(username, password, solutionName, null, new object()),
                (ws, result) => ws.EndListSolutionComponents(result)).ToSolutionComponentInfos();
        }

        /// <summary>
        /// Returns developer operations from the start date onward, converting each one.
        /// </summary>
        public DeveloperOperationInfo[] GetDeveloperOperations(string username, string password, DateTime startDate) {
            return MakeCall("GetDeveloperOperations", ws => ws.BeginGetDeveloperOperations(username, password, startDate, null, new object()),
                (ws, result) => ws.EndGetDeveloperOperations(result)).Select(op => op.ToDeveloperOperationInfo()).ToArray();
        }

        /// <summary>
        /// The status starts as an empty string and takes the End call's value once the call
        /// completes.
        /// </summary>
        public DatabaseCatalogInfo[] ListCatalogs(string username, string password, out string status) {
            var tmpStatus = string.Empty;
            var catalogs = MakeCall("ListCatalogs", ws => ws.BeginListCatalogs(username, password, null, new object()),
                (ws, result) => ws.EndListCatalogs(result, out tmpStatus)).Select(ci => ci.ToDatabaseCatalogInfo()).ToArray();
            status = tmpStatus;
            return catalogs;
        }

        /// <summary>
        /// "Publish" is in the long-timeout list.
        /// </summary>
        public IMessage[] Publish(string username, string password, int versionId) {
            return MakeCall("Publish", ws => ws.BeginPublish(username, password, versionId, null, new object()),
                (ws, result) => ws.EndPublish(result)).ToIMessages(HostInfo);
        }

        /// <summary>
        /// Publishes partial OML for a module and returns converted messages; the error message and
        /// code are out values.
        /// </summary>
        public IMessage[] PublishPTA(string username, string password, string espacename, byte[] partialoml, string uid, bool skipDeploy, out string errorMessage, out string errorCode) {
            var tempErrorMessage = null as string;
            var tempErrorCode = null as string;
            // The finally block copies the error out values even when MakeCall throws, so the
            // caller sees whatever was captured, or null.
            try {
                return MakeCall("PublishPTA", ws => ws.BeginPublishPTA(username, password, espacename, partialoml, uid, skipDeploy, null, new object()),
                                (ws, result) => ws.EndPublishPTA(result, out tempErrorMessage, out tempErrorCode)).ToIMessages(HostInfo);
            }
            finally {
                errorMessage = tempErrorMessage;
                errorCode = tempErrorCode;
            }
        }

        /// <summary>
        /// Uploads and publishes an extension. The new extension id and version id come back as out
        /// values, and -1 marks values that were never received.
        /// </summary>
        public IMessage[] UploadAndPublishExtension(string username, string password, byte[] extension, string commitMessage, ObjectKey applicationKey, out int extensionId, out int extensionVersionId) {
            var extensionId_ = -1;
            var extensionVersionId_ = -1;
            try {
                // The application key is sent as its DatabaseValue() form.
                return MakeCall("UploadAndPublishExtension", ws => ws.BeginUploadAndPublishExtension(username, password, extension, commitMessage, applicationKey.DatabaseValue(), null, new object()),
                    (ws, result) => ws.EndUploadAndPublishExtension(result, out extensionId_, out extensionVersionId_)).ToIMessages(HostInfo);
            }
            finally {
                // Assigned in finally, so a failed call leaves -1 in both of the caller's
                // variables.
                extensionId = extensionId_;
                extensionVersionId = extensionVersionId_;
            }
        }

        /// <summary>
        /// Unlike most operations here, this one sends only a username, with no password.
        /// </summary>
        public void RegisterOperation(string username, string espacename, int operationType) {
            MakeCallAction("RegisterOperation", ws => ws.BeginRegisterOperation(username, espacename, operationType, null, new object()),
                (ws, result) => ws.EndRegisterOperation(result));
        }

        /// <summary>
        /// Sends producer and consumer names and converts the returned messages;
        /// "PushProducerToConsumer" is in the long-timeout list.
        /// </summary>
        public IMessage[] PushProducerToConsumer(string username, string password, string producerName, string consumerName) {
            return MakeCall("PushProducerToConsumer", ws => ws.BeginPushProducerToConsumer(username, password, producerName, consumerName, null, new object()),
                (ws, result) => ws.EndPushProducerToConsumer(result)).ToIMessages(HostInfo);
        }

        /// <summary>
        /// Runs a query on the server and returns its result text; the result code, executed SQL,
        /// error text and advanced SQL are out values.
        /// </summary>
        public string TestQuery(string username, string password, string eSpaceKey, int TenantID, byte[] OML, CompoundKey queryCompoundKey,
            int maxRecords, out string ResultCode, out string ExecutedSQL, out string ErrorText, out string AdvancedSQL) {

            string tempExecutedSQL = null;
            string tempQueryResult = null;
            string tempErrorText = null;
            string tempAdvancedSQL = null;

            // A null compound key is sent as a null string; any other key is serialized to its
            // string form.
            var queryCompoundKeyStr = queryCompoundKey == null ? null : queryCompoundKey.SerializeToString();

            // The MakeCall result is the result code; the query result text arrives as an End out
            // value and becomes the return value.
            ResultCode = MakeCall("TestQuery", ws => ws.BeginTestQuery(username, password, eSpaceKey, TenantID, OML, queryCompoundKeyStr, maxRecords, null, new object()),
                (ws, result) => ws.EndTestQuery(result, out tempExecutedSQL, out tempQueryResult, out tempErrorText, out tempAdvancedSQL));

            ExecutedSQL = tempExecutedSQL;
            ErrorText = tempErrorText;
            AdvancedSQL = tempAdvancedSQL;
            return tempQueryResult;
        }

        /// <summary>
        /// Runs an action by name with string parameters; the result code is the MakeCall result
        /// and the action's output is returned.
        /// </summary>
        public string TestAction(string username, string password, string eSpaceName, string action, string[] parameters, out string resultCode, out string errorText) {
            string tempResult = null;
            string tempErrorText = null;
            // Each parameter string is wrapped in a Text element in the same order; a null
            // parameters array throws a NullReferenceException here before any call is made.
            var tempParameters = new Text[parameters.Length];
            for (int i = 0; i < parameters.Length; ++i) {
                tempParameters[i] = new Text { TextMember = parameters[i] };
            }
            resultCode = MakeCall("TestAction", ws => ws.BeginTestAction(username, password, eSpaceName, action, tempParameters, null, new object()),
                (ws, result) => ws.EndTestAction(result, out tempResult, out tempErrorText));

            errorText = tempErrorText;
            return tempResult;
        }

        /// <summary>
        /// Uploads a module's bytes and returns the converted messages; the module id, version id
        /// and key-conflict flag are out values.
        /// </summary>
        public IMessage[] Upload(string username, string password, byte[] eSpace, int catalogId, string commitMessage, ObjectKey applicationKey, bool replaceIfDifferentKey, out int eSpaceId, out int versionId, out bool existsWithDifferentKey) {
            var tempVersionId = default(int);
            HEMessage[] tempMessages = null;
            var tempExistsWithDifferentKey = default(bool);
            // The module id is the MakeCall result, while the version id, messages and
            // key-conflict flag come from End out values.
            eSpaceId = MakeCall("Upload", ws => ws.BeginUpload(username, password, eSpace, catalogId, commitMessage, applicationKey.DatabaseValue(), replaceIfDifferentKey, null, new object()),
                                (ws, result) => ws.EndUpload(result, out tempVersionId, out tempMessages, out tempExistsWithDifferentKey));

            versionId = tempVersionId;
            existsWithDifferentKey = tempExistsWithDifferentKey;
            return tempMessages.ToIMessages(HostInfo);
        }

        /// <summary>
        /// Asks whether a module with the given hash needs uploading, returning the answer in Needs
        /// and the related version ids as out values.
        /// </summary>
        public IMessage[] UploadNeeded(string username, string password, string eSpaceGUID, string eSpaceHash, out bool Needs, out int eSpaceId, out int equalVersionId, out bool basedOnPrevious, out int runningVersionId) {
            HEMessage[] tempMessages = null;
            // Zero and false remain only if the End call does not assign them.
            int tempESpaceId = 0, tempEqualVersionId = 0, tempRunningVersionId = 0;
            bool tempBasedOnPrevious = false;

            // The boolean MakeCall result is the needs-upload answer; the messages array is an out
            // value of the End call.
            Needs = MakeCall("UploadNeeded", ws => ws.BeginUploadNeeded(username, password, eSpaceGUID, eSpaceHash, null, new object()),
                             (ws, result) => ws.EndUploadNeeded(result, out tempESpaceId, out tempEqualVersionId, out tempBasedOnPrevious, out tempRunningVersionId, out tempMessages));
            eSpaceId = tempESpaceId;
            equalVersionId = tempEqualVersionId;
            basedOnPrevious = tempBasedOnPrevious;
            runningVersionId = tempRunningVersionId;
            return tempMessages.ToIMessages(HostInfo);
        }

        /// <summary>
        /// Publishes a solution file and returns the converted messages; the publish id and a
        /// needs-configuration flag are out values.
        /// </summary>
        public IMessage[] PublishSolution(string username, string password, byte[] fileBytes, string filename, out int solutionPublishId, out bool needsConfiguration) {
            bool needsConfig = false;
            string packUid = null;
            HEMessage[] messages = null;
            var outSolutionPublishId = 0;
            var packSchemaVersion = 0;

            // The three boolean flags are always false, with an empty DBCatalogMapping array and
            // an empty string, so callers cannot change those options through this method. The
            // messages are captured inside the lambda.
            MakeCall("PublishSolution", ws => ws.BeginPublishSolution(username, password, fileBytes, filename, false, false, false, new DBCatalogMapping[0], string.Empty, null, new object()),
                     (ws, result) => messages = ws.EndPublishSolution(result, out outSolutionPublishId, out packUid, out packSchemaVersion, out needsConfig));
            needsConfiguration = needsConfig;
            solutionPublishId = outSolutionPublishId;
            return messages.ToIMessages(HostInfo);
        }

        /// <summary>
        /// Fetches messages for a solution publish that are newer than lastSeenMessageId, and
        /// returns the newest id in lastMessageId so the caller can pass it back on a later call.
        /// </summary>
        public IMessage[] CheckSolutionPublish(string username, string password, int solutionPublishId, int lastSeenMessageId, out int lastMessageId) {
            HEMessage[] outMsgs = null;
            var lastMsgId = 0;
            // The service operation behind this method is GetMessagesSolution, while the name
            // given to MakeCall is "CheckSolutionPublish".
            MakeCall("CheckSolutionPublish", ws => ws.BeginGetMessagesSolution(username, password, solutionPublishId, lastSeenMessageId, null, new object()),
                     (ws, r) => outMsgs = ws.EndGetMessagesSolution(r, out lastMsgId));
            lastMessageId = lastMsgId;
            return outMsgs.ToIMessages(HostInfo);
        }

        /// <summary>
        /// Retrieves license activation data, two licensing feature counts, the server date and the
        /// trial flag in one call.
        /// </summary>
        public void GetLicenseInformation(string username, string password, out ActivationInfo licenseInfo, out LicensingFeatureInfo softwareUnits, out LicensingFeatureInfo namedUsers, out DateTime serverDate, out bool trialCommunityInstalled) {
            SS_LicensingFeatureInfo outSoftwareUnits = null, outNamedUsers = null;
            ActivationLicenseInformation outLicenseInfo = null;
            // Today's local date is only the initial value; the End call overwrites it with the
            // server's date.
            var outServerDate = DateTime.Today;
            var outTrialCommunityInstalled = false;
            MakeCall("GetLicenseInformation", ws => ws.BeginGetLicenseInformation(username, password, null, new object()),
                     (ws, r) => outLicenseInfo = ws.EndGetLicenseInformation(r, out outSoftwareUnits, out outNamedUsers, out outServerDate, out outTrialCommunityInstalled));
            // Each service record goes through its own conversion helper; the activation info is
            // converted against this host.
            licenseInfo = outLicenseInfo.ToActivationInfo(HostInfo);
            softwareUnits = outSoftwareUnits.ToLicensingInfo();
            namedUsers = outNamedUsers.ToLicensingInfo();
            serverDate = outServerDate;
            trialCommunityInstalled = outTrialCommunityInstalled;
        }

        /// <summary>
        /// Passes the encrypted request through unchanged and returns the server's string reply.
        /// </summary>
        public string CanOpenOml(string username, string password, string encryptedRequest) {
            return MakeCall("CanOpenOml", ws => ws.BeginCanOpenOml(username, password, encryptedRequest, null, new object()),
                     (ws, result) => ws.EndCanOpenOml(result));
        }

        /// <summary>
        /// Needs no credentials.
        /// </summary>
        public bool UsesExternalAuthentication() {
            return MakeCall("UsesExternalAuthentication", ws => ws.BeginUsesExternalAuthentication(null, new object()),
                (ws, result) => ws.EndUsesExternalAuthentication(result));
        }

        /// <summary>
        /// Reports the HTTPS flag chosen at construction.
        /// </summary>
        public bool UsingSecureConnection {
            get { return UseHttps; }
        }

        /**
         * Adds a module to a given application.
         *
         * Returns a message in case of error.
         */
        public bool AddModuleToApplication(string username, string password, string appKey, string moduleKind, string moduleKey, out IMessage msg) {
            // The message is the End call's direct result and the success flag is its out value,
            // so both are captured in the lambda.
            HEMessage outMsg = null;
            var outSuccess = default(bool);
            MakeCall("Apps_AddModuleToApp", ws => ws.BeginApps_AddModuleToApp(username, password, appKey, moduleKind, moduleKey, null, new object()),
                     (ws, result) => outMsg = ws.EndApps_AddModuleToApp(result, out outSuccess));
            msg = outMsg.ToIMessage(HostInfo);
            return outSuccess;
        }

        /**
         * Creates or updates an application.
         *
         * Returns a message in case of error.
         */
        public bool CreateOrUpdateApplication(string username, string password, ApplicationInfo applicationInfo, out IMessage msg) {
            // The caller's ApplicationInfo is converted to the service type before sending.
            HEMessage outMsg = null;
            var outSuccess = default(bool);
            MakeCall("Apps_CreateOrUpdateApp", ws => ws.BeginApps_CreateOrUpdateApp(username, password, applicationInfo.ToApplicationInfo(), null, new object()),
                     (ws, result) => outMsg = ws.EndApps_CreateOrUpdateApp(result, out outSuccess));
            msg = outMsg.ToIMessage(HostInfo);
            return outSuccess;
        }

        /**
         * Retrieves the details of a given application
         */
        public ApplicationInfo GetApplicationDetails(string username, string password, string appKey) {
            // Both arrays receive End out values; only modules is copied into the result.
            Client.ModuleInfo[] modules = null, dependencies = null;
            var outInfo =
                MakeCall("Apps_GetAppDetails", ws => ws.BeginApps_GetAppDetails(username, password, appKey, null, new object()),
                         (ws, r) => ws.EndApps_GetAppDetails(r, out modules, out dependencies))
                    .ToApplicationInfo();
            var appInfo = outInfo;
            // The module list from the out value replaces the Modules of the converted application
            // info.
            appInfo.Modules = (modules).ToModuleInfos().ToList();
            return appInfo;
        }

        /**
         * Retrieves the published API details of a given application
         */
        public ApplicationAPI GetApplicationAPI(string username, string password, string appKey) {
            // Converts the single reply with ToApplicationAPI.
            var outInfo =
                MakeCall("Apps_GetAppAPI", ws => ws.BeginApps_GetAPI(username, password, appKey, null, new object()),
                         (ws, r) => ws.EndApps_GetAPI(r));
            var appInfo = outInfo.ToApplicationAPI();
            return appInfo;
        }

        /**
         * Retrieves the APIs consumed by a given application
         */
        public IList<ApplicationAPI> GetApplicationConsumedAPI(string username, string password, string appKey) {
            // Each consumed element is converted to an ApplicationAPI, and the results are
            // collected into a list.
            var outInfo =
                MakeCall("App_GetConsumedPublicElements", ws => ws.BeginApp_GetConsumedPublicElements(username, password, appKey, null, new object()),
                         (ws, r) => ws.EndApp_GetConsumedPublicElements(r));
            var appInfo = outInfo.Select(item => item.ToApplicationAPI()).ToList();
            return appInfo;
        }

        /**
         * Instructs the server to synchronize the specified application
         */
        public bool SynchronizeApps(string username, string password, string appKey, decimal newForgeBaseVersion, decimal currentForgeBaseVersion, string contentHash, out string errorMessage) {
            // Both the local and the out parameter start as empty strings, so errorMessage is
            // empty unless the server sends text.
            var err = errorMessage = string.Empty;
            // The boolean MakeCall result is the success flag; the error text comes through the
            // End call's out value.
            var success = MakeCall("Apps_SynchronizeApps",
                                   ws => ws.BeginApps_SynchronizeApps(username, password, appKey, newForgeBaseVersion, currentForgeBaseVersion, contentHash, null, new object()), (ws, r) => ws.EndApps_SynchronizeApps(r, out err));
            errorMessage = err;
            return success;
        }

        /**
         * Retrieves the dependency ApplicationInfos of a given application
         */
        public ApplicationInfo[] GetApplicationDependenciesDetails(string username, string password, string appKey) {
            // Filled inside the End lambda and converted element by element after the call.
            Client.ApplicationInfo[] appsList = null;
            MakeCall("Apps_GetAppDependencies", ws => ws.BeginApps_GetAppDependencies(username, password, appKey, null, new object()),
                     (ws, r) => appsList = ws.EndApps_GetAppDependencies(r));
            return appsList.Select(info => info.ToApplicationInfo()).ToArray();
        }

        /**
         * List the applications that were created through Service Studio in a given environment.
         */
        public ApplicationInfo[] ListApplications(string username, string password, bool withIcons) {
            // The withIcons flag is sent through unchanged.
            Client.ApplicationInfo[] appList = null;
            MakeCall("Apps_ListApplications", ws => ws.BeginApps_ListApplications(username, password, withIcons, null, new object()),
                                                    (ws, r) => appList = ws.EndApps_ListApplications(r));
            return appList.Select(info => info.ToApplicationInfo()).ToArray();
        }

        /**
         * Deletes an application, or simulates the deletion if simulate is true.
         *
         * Returns all messages in W.O.R.C. related to the error.
         */
        public bool DeleteApplication(string username, string password, string appKey, bool simulate, out IEnumerable<IMessage> msgs, out IEnumerable<string> affectedAppNames, out IEnumerable<string> deletedEspaceNames) {
            // Apps and espaces start as empty arrays and are replaced by the End call's out
            // values.
            HEMessage[] outMsgs = null;
            var outSuccess = default(bool);
            var apps = new Text[0];
            var espaces = new Text[0];

            // When simulate is true the same call returns the affected apps and modules without
            // the deletion being made.
            MakeCall("Apps_DeleteApp", ws => ws.BeginApps_DeleteApp(username, password, appKey, simulate, null, new object()),
                     (ws, r) => outMsgs = ws.EndApps_DeleteApp(r, out outSuccess, out apps, out espaces));

            // Names are unwrapped from Text elements into string arrays, in reply order.
            msgs = outMsgs.ToIMessages(HostInfo);
            affectedAppNames = apps.Select(a => a.TextMember).ToArray();
            deletedEspaceNames = espaces.Select(e => e.TextMember).ToArray();
            return outSuccess;
        }

        /**
         * Removes a given module from a given application.
         *
         * Returns a message in case of error.
         */
        public bool RemoveModuleFromApp(string username, string password, string appKey, string moduleKind, string moduleKey, out IMessage msg) {
            // Same shape as AddModuleToApplication: message result, success flag as an out value.
            HEMessage outMsg = null;
            var outSuccess = default(bool);
            MakeCall("Apps_RemoveModuleFromApp", ws => ws.BeginApps_RemoveModuleFromApp(username, password, appKey, moduleKind, moduleKey, null, new object()),
                     (ws, result) => outMsg = ws.EndApps_RemoveModuleFromApp(result, out outSuccess));
            msg = outMsg.ToIMessage(HostInfo);
            return outSuccess;
        }

        /**
         * Deletes a given module.
         *
         * Returns a message in case of error.
         */
        public bool DeleteModule(string username, string password, string moduleKey, string moduleKind, out IMessage msg) {
            // The module key comes before the kind here, which is the reverse of
            // AddModuleToApplication and RemoveModuleFromApp.
            HEMessage outMsg = null;
            var outSuccess = default(bool);
            MakeCall("DeleteModuleByKey", ws => ws.BeginDeleteModuleByKey(username, password, moduleKey, moduleKind, null, new object()),
                     (ws, result) => outMsg = ws.EndDeleteModuleByKey(result, out outSuccess));
            msg = outMsg.ToIMessage(HostInfo);
            return outSuccess;
        }

        /**
         * Lists the available application templates.
         */
        public IEnumerable<ApplicationTemplateInfo> ListTemplates(string username, string password) {
            // Filled inside the End lambda.
            Client.ApplicationTemplateInfo[] templateInfos = null;
            MakeCall("Apps_ListTemplates", ws => ws.BeginApps_ListTemplates(username, password, null, new object()),
                                                    (ws, result) => templateInfos = ws.EndApps_ListTemplates(result));
            // The Select is lazy, so each template is converted only when the caller enumerates
            // the result.
            return templateInfos.Select(info => info.ToApplicationTemplateInfo());
        }

        /// <summary>
        /// Returns the template's module bytes; a fresh module name for it arrives as an out value.
        /// </summary>
        public byte[] GetESpaceForTemplate(string username, string password, string templateKey, out string freshESpaceName) {
            string outFreshName = null;
            byte[] templateESpaceFile = null;
            MakeCall("Apps_GetTemplateESpace", ws => ws.BeginApps_GetTemplateESpace(username, password, templateKey, null, new object()),
                (ws, result) => templateESpaceFile = ws.EndApps_GetTemplateESpace(result, out outFreshName));
            freshESpaceName = outFreshName;
            return templateESpaceFile;
        }

        /// <summary>
        /// Creates an application from a template and returns the success flag; the new
        /// application's key, name and a message are out values.
        /// </summary>
        public bool CreateApplicationFromTemplate(string username, string password, string templateKey, byte[] freshESpaceFile, out string applicationKey, out string applicationName, out IMessage msg) {
            string appKey = null;
            string appName = null;
            bool success = false;
            HEMessage outMsg = null;
            // The application key is the End call's direct result, and the name, message and
            // success flag are its out values.
            MakeCall("Apps_CreateAppFromTemplate", ws => ws.BeginApps_CreateAppFromTemplate(username, password, templateKey, freshESpaceFile, null, new object()),
                (ws, result) => appKey = ws.EndApps_CreateAppFromTemplate(result, out appName, out outMsg, out success));
            applicationKey = appKey;
            applicationName = appName;
            msg = outMsg.ToIMessage(HostInfo);
            return success;
        }

        /// <summary>
        /// Creates an admin user and returns whether it succeeded; "SetupAdminUser" is in the
        /// long-timeout list.
        /// </summary>
        public bool SetupAdminUser(string username, string password, string newUsername, string newPassword, string email, out string errorText) {
            bool success = false;
            // Starts empty, so the caller gets an empty string unless the End call supplies error
            // text.
            string outErrorText = string.Empty;
            MakeCall("SetupAdminUser", ws => ws.BeginSetupAdminUser(username, password, newUsername, newPassword, email, null, new object()),
                (ws, result) => success = ws.EndSetupAdminUser(result, out outErrorText));
            errorText = outErrorText;
            return success;
        }

        /// <summary>
        /// Maps each entity key to its database provider key; a null reply yields an empty map.
        /// </summary>
        public IDictionary<string, string> GetEspaceEntitiesDBProviderKeys(string username, string password, string eSpaceKey) {
            var wsOutput = MakeCall("GetEspaceEntitiesDBProviderKeys", ws => ws.BeginGetEspaceEntitiesDBProviderKeys(username, password, eSpaceKey, null, new object()),
                (ws, result) => ws.EndGetEspaceEntitiesDBProviderKeys(result));

            var entityMap = new Dictionary<string, string>();
            if (wsOutput != null) {
                foreach (var x in wsOutput) {
                    // Dictionary.Add throws ArgumentException if the reply repeats an entity key.
                    entityMap.Add(x.EntityKey, x.DBProviderKey);
                }
            }
            return entityMap;
        }

        /// <summary>
        /// Fetches SQL highlighting definitions for the given hashes and maps each hash to its
        /// keywords, functions, operators and data types.
        /// </summary>
        public IDictionary<string, SQLHighlightingDefinition> GetHighlightingDefinitions(string username, string password, IEnumerable<string> hashes) {
            // The MakeCall name "GetSQLSyntaxResources" is not in the long-timeout list, so this
            // call uses the base timeout.
            var wsOutput = MakeCall("GetSQLSyntaxResources", ws => ws.BeginGetHighlightingDefinitions(username, password, ConvertToStringsToTexts(hashes), null, new object()),
                (ws, callBackResult) => ws.EndGetHighlightingDefinitions(callBackResult));

            var definitionMap = new Dictionary<string, SQLHighlightingDefinition>();
            if (wsOutput != null) {
                foreach (var x in wsOutput) {
                    // When the reply repeats a hash, only the first definition for it is kept, so
                    // duplicates never throw here.
                    if (!definitionMap.ContainsKey(x.Hash)) {
                        var definition = new SQLHighlightingDefinition {
                            Keywords = ConvertTextsToStrings(x.Keywords),
                            Functions = ConvertTextsToStrings(x.Functions),
                            Operators = ConvertTextsToStrings(x.Operators),
                            DataTypes = ConvertTextsToStrings(x.DataTypes)
                        };
                        definitionMap.Add(x.Hash, definition);
                    }
                }
            }
            return definitionMap;
        }

        /// <summary>
        /// Maps each module-and-entity key pair to its highlighting hash and also returns hashes
        /// for the current database and for ANSI SQL.
        /// </summary>
        public IDictionary<ModuleKeyAndEntityKeyPair, string> GetHighlightingHashesForEntities(string username, string password, IEnumerable<string> moduleKeysForEntities, out string highlightingHashForCurrentDatabase, out string highlightingHashForANSIDB) {
            var hashForCurrentDB = string.Empty;
            var hashForANSIDB = string.Empty;

            var wsOutput = MakeCall("GetHighlightingHashesForEntities", ws => ws.BeginGetHighlightingHashesForEntities(username, password, ConvertToStringsToTexts(moduleKeysForEntities), null, new object()),
                (ws, callBackResult) => ws.EndGetHighlightingHashesForEntities(callBackResult, out hashForCurrentDB, out hashForANSIDB));
            // Both database hashes are copied out before the null check, so they are set even when
            // the map comes back empty.
            highlightingHashForCurrentDatabase = hashForCurrentDB;
            highlightingHashForANSIDB = hashForANSIDB;

            // A null reply becomes an empty dictionary rather than null.
            if (wsOutput == null)
                return new Dictionary<ModuleKeyAndEntityKeyPair, string>();

            // Both keys are parsed with ObjectKey.Parse; ToDictionary throws if two entries yield
            // the same pair.
            return wsOutput.ToDictionary(o => new ModuleKeyAndEntityKeyPair(ObjectKey.Parse(o.ModuleKey), ObjectKey.Parse(o.EntityKey)), o => o.HighlightingHash);
        }

        /// <summary>
        /// The attribute carries Java-syntax source for an overload taking ArrayOfText, which
        /// unwraps it to an array and delegates to the array version.
        /// </summary>
        [STA(Include = @"private static String[] convertTextsToStrings(ArrayOfText texts) {
    return convertTextsToStrings(texts.getText().toArray(new Text[0]));
}")]
        private static string[] ConvertTextsToStrings(Text[] texts) {
            // Unwraps each Text into its string, in order.
            return texts.Select(t => t.TextMember).ToArray();
        }

        /// <summary>
        /// Wraps each string in a Text element, keeping input order.
        /// </summary>
        private static Text[] ConvertToStringsToTexts(IEnumerable<string> texts) {
            var result = texts.Select(t => new Text { TextMember = t }).ToList();
            return result.ToArray();
        }

        /// <summary>
        /// Copies the fields of the record with the given tag into the dictionary, keyed by
        /// zero-based field index.
        /// </summary>
        private void FindAbstractRecordWithTagAndAddToDictionary(AbstractRecord[] array, string tag, Dictionary<int, string> dictionary) {
            AbstractRecord searched = null;
            // The loop does not stop at the first match, so when several records share a tag the
            // last one wins.
            for (int i = 0; i < array.Length; i++) {
                if (array[i].Tag == tag) {
                    searched = array[i];
                }
            }

            // A missing tag throws InvalidOperationException, which ImportTable does not catch.
            if (searched == null)
                throw new InvalidOperationException();

            var fields = searched.Fields;
            // Dictionary.Add throws if the dictionary already has an index key, so each dictionary
            // is expected to be filled only once.
            for (int i = 0; i < fields.Length; i++)
                dictionary.Add(i, fields[i].Text);
        }
        #endregion
    }
}
