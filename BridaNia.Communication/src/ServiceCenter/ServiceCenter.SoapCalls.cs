/*
 * Wraps the Service Center SOAP operations used by the client: metrics, references between
 * applications, identity checks, table import, fragment hashsets, listings, publishing, upload,
 * and query or action testing. Each public method sends its arguments through UseConnection and
 * either copies response body fields to its return value and out parameters, or returns the body
 * whole when the caller needs all of it. SynchronizeTable is the one method with real logic: it
 * turns the server's per-row import results into code and detail pairs plus a summary code.
 * Synchronized makes no server call at all.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Xml.Serialization;

using OMTSDK = BridaNia.MetaModel.Framework;

using BridaNia.RuntimeCommon;
using BridaNia.ObjectKeys;

using BridaNia.clToInt;

using BridaNia.Communication.ServiceCenter.Model;
using BridaNia.Communication.WebServices;
using BridaNia.Communication.WebServices.ServiceCenter.Client;
using BridaNia.Communication.Identity;

namespace BridaNia.Communication.ServiceCenter
{
    internal partial class ServiceCenter : WebServiceBase<ServiceStudioSoapClient, ServiceStudioSoap>, IServiceCenter
    {
        #region Metrics
        /// <summary>
        /// Month and week ids are converted with ToIntegerArray before sending, and the server's
        /// ListResults array becomes a Vector.
        /// </summary>
        public Vector<Integer> MetricsSynchronized(int[] months, int[] weeks)
        {
            Integer[] existentHashes = this.UseConnection(hu => hu.Metrics_SynchronizedAsync(ToIntegerArray(months), ToIntegerArray(weeks))).Body.ListResults;
            return new Vector<Integer>(existentHashes);
        }

        /// <summary>
        /// Returns the metrics text and passes back the month and week id lists from the same
        /// response.
        /// </summary>
        public string Metrics_Fetch(out Integer[] months, out Integer[] weeks)
        {
            Metrics_FetchResponseBody response = this.UseConnection(hu => hu.Metrics_FetchAsync()).Body;
            months = response.ListMonthIDs;
            weeks = response.ListWeekIDs;
            return response.Metrics;
        }
        #endregion

        #region Reference
        /// <summary>
        /// Cancellation is checked only after the server call has returned, so the call itself
        /// always runs to the end. A cancelled token then discards the result, returning null with
        /// status still null.
        /// </summary>
        public ReferenceType? GetReferenceDetails(string appName, string loginKeyToken, string name, string espaceName, CancellationToken cancellationToken, out string status)
        {
            // Assigned before the call so the out parameter has a value on the cancelled path.
            status = null;
            GetReferenceDetailsResponse result = this.UseConnection(hu => hu.GetReferenceDetailsAsync(appName, loginKeyToken, name, espaceName));
            if (cancellationToken.IsCancellationRequested)
            {
                return null;
            }
            GetReferenceDetailsResponseBody response = result.Body;
            status = response.Status;
            return response.Details;
        }

        /// <summary>
        /// Follows the same pattern as GetReferenceDetails, but a cancelled token yields an empty
        /// array instead of null, with status left null.
        /// </summary>
        public ReferenceType[] ListReferenceable(string app, string loginKeyToken, CancellationToken cancellationToken, out string status)
        {
            status = null;
            ListReferenceableResponse result = this.UseConnection(hu => hu.ListReferenceableAsync(app, loginKeyToken));
            if (cancellationToken.IsCancellationRequested)
            {
                return Array.Empty<ReferenceType>();
            }
            ListReferenceableResponseBody response = result.Body;
            status = response.Status;
            return response.RefList;
        }

        /// <summary>
        /// Returns the whole response body for the given producer and consumer, leaving its fields
        /// for the caller to read.
        /// </summary>
        public GetConsumersResponseBody GetConsumers(string appName, string loginKeyToken, string producerName, string consumerName)
        {
            return this.UseConnection(hu => hu.GetConsumersAsync(appName, loginKeyToken, producerName, consumerName)).Body;
        }

        /// <summary>
        /// Returns the server's response body as is; this method does not inspect it.
        /// </summary>
        public PushProducerToConsumerResponseBody PushProducerToConsumer(string appName, string loginKeyToken, string producerName, string consumerName)
        {
            return this.UseConnection(hu => hu.PushProducerToConsumerAsync(appName, loginKeyToken, producerName, consumerName)).Body;
        }
        #endregion

        #region Identity

        public List<AuthProvider> GetUserProviders(string version, string keyHash, string providerID)
        {
            // The whole response, not only its Body, goes to AuthProviderExtensions.FromXmlArray,
            // which builds the provider list.
            GetUserProvidersResponse response = this.UseConnection(hu => hu.GetUserProvidersAsync(version, keyHash, providerID));
            return AuthProviderExtensions.FromXmlArray(response);
        }

        /// <summary>
        /// Returns the server's ok flag, and error carries the text the server sent with it.
        /// </summary>
        public bool Handshake(string clientVersion, string ideName, string user, string loginKeyToken, out string error)
        {
            HandshakeResponse result = this.UseConnection(hu => hu.HandshakeAsync(clientVersion, ideName, user, loginKeyToken));

            HandshakeResponseBody response = result.Body;
            error = response.error;
            return response.ok;
        }

        #endregion // Identity

        #region Time Travel/Axis
        /// <summary>
        /// Sends the table data to the ImportTable operation and builds rec, one code and detail
        /// pair per record returned by the server, in order. The return value summarises the
        /// import: RECOverflow, FillBadNumberOfFields or RECOK.
        /// </summary>
        public ImportTableErrorCode SynchronizeTable(string appName, string tableName, string loginKeyToken, string tableData, Entity_Record[] existingRecords, out List<Pair<int, string>> rec, out string errorText)
        {
            // The server returns one Entity_Record per processed row with its error code, together
            // with the rows it parsed from tableData.
            ImportTableResponseBody response = this.UseConnection(hu => hu.ImportTableAsync(appName, tableName, loginKeyToken, tableData)).Body;
            Entity_Record[] records = response.existingRecords;
            AbstractRecord[] tableRows = response.tableData;
            errorText = response.errorText;

            rec = new List<Pair<int, string>>();

            // A fresh pair is made on each pass, so every entry added to rec is a separate object.
            for (int pos = 0; pos < records.Length; pos++)
            {
                //Current error for this pos... to be added to rec
                var currPair = new Pair<int, string>(0, "");
                Entity_Record associatedrecord = records[pos];

                // errorCodeIndex maps the server's SError text to an ImportTableErrorCode. A value
                // it does not know gives null and aborts the whole import with an exception,
                // discarding the pairs built so far.
                ImportTableErrorCode? errCode = errorCodeIndex.GetEnumForValue(associatedrecord.SError);

                if (errCode == null)
                    throw new Exception("There is no error code on the enunciate NomeErro but the respose from the Service Center is " + associatedrecord.SError);

                // An overflow is final only when the record count differs from the row count. In
                // that case one overflow pair is added and the method returns at once, so later
                // records get no pair. With equal counts, an overflow record falls through to the
                // last branch.
                if ((records.Length != tableRows.Length) && errCode == ImportTableErrorCode.RECOverflow)
                {
                    currPair.First = (int)errCode;
                    rec.Add(currPair);
                    return ImportTableErrorCode.RECOverflow;
                }

                if (errCode == ImportTableErrorCode.RECUnknowColumn)
                {
                    // For an unknown column, readUnknowSQLColumnError fills the pair from the
                    // record; it receives the pair by ref.
                    readUnknowSQLColumnError(associatedrecord, ref currPair);
                    rec.Add(currPair);
                }
                else if( errCode == ImportTableErrorCode.RECOK )
                {
                    currPair.First = (int)errCode;
                    rec.Add(currPair);
                }
                else if(errCode == ImportTableErrorCode.RECDuplicate)
                {
                    currPair.First = (int)errCode;
                    // Identifier indexes tableRows, and the value in the first column of that row
                    // becomes the detail. An Identifier outside tableRows throws
                    // IndexOutOfRangeException.
                    currPair.Second = tableRows[associatedrecord.Identifier][0].Value.ToString();
                    rec.Add(currPair);
                }
                else
                {
                    // Any other code is stored with an empty detail.
                    currPair.First = (int)errCode;
                    rec.Add(currPair);
                }
            }
            // A count mismatch without an overflow record is reported as FillBadNumberOfFields,
            // after all pairs are built. Otherwise RECOK is returned even when rows carry errors,
            // so callers must inspect rec. For example, records RECOK, RECDuplicate (Identifier 1)
            // and RECOK against three rows give three pairs, the middle one holding the first
            // value of row 1, and the method returns RECOK. No records and no rows give an empty
            // rec and RECOK.
            if (records.Length != tableRows.Length)
            {
                return ImportTableErrorCode.FillBadNumberOfFields;
            }
            return ImportTableErrorCode.RECOK;
        }

        public bool Synchronized(string appName, string loginKeyToken, string hub, DateTime begin, DateTime end, int cycles, DateTime nextTime, out List<Pair<int, string>> exisHashes, out string error)
        {
            // Makes no server call: it only logs that the operation is unsupported and reports
            // success with an empty hash list and an empty error.
            Log.WriteInfo("Call Service Center: Not supported anymore");

            error = "";
            exisHashes = new List<Pair<int, string>>();
            return true;
        }
        #endregion

        #region Fragment HashSet

        //HashSet of Fragments
        public int GetHashset_Fragments(string hashset, string signature, string hub, int idDataHub, out string strHashset, out string statusCode, out string fragments, string selectedEspaces)
        {
            GetHashset_FragmentsResponseBody response = this.UseConnection(hu => hu.GetHashset_FragmentsAsync(hashset, signature, hub, idDataHub)).Body;
            strHashset = response.hashset;
            statusCode = response.statusCode;
            fragments = response.fragments;
            // The server's versionId is returned as an int through Convert.ToInt32; the hashset,
            // status code and fragments go to the out parameters.
            return Convert.ToInt32(response.versionId);
        }

        // Similar to the above, but will fetch the "static" variant of the hashstrings
        public int GetHashset_FragmentsPTA(string hashset, string signature, string hub, int idDataHub, out string strHashset, out string statusCode, out string fragments, bool fetchStaticData, string selectedEspaces)
        {
            // Sends selectedEspaces with the other arguments to the PTA operation and unpacks the
            // response the same way as the method above.
            GetHashset_FragmentsPTAResponseBody response = this.UseConnection(hu => hu.GetHashset_FragmentsPTAAsync(hashset, signature, hub, idDataHub, selectedEspaces)).Body;
            strHashset = response.hashset;
            statusCode = response.statusCode;
            fragments = response.fragments;
            return Convert.ToInt32(response.versionId);
        }
        #endregion // Fragment HashSet

        #region Listing

        /// <summary>
        /// The listing methods return each response body whole, so callers read its fields
        /// directly.
        /// </summary>
        public GetEntryPointsResponseBody GetEntryPoints(string appName, string loginKeyToken, string espaceName, bool includeAll)
        {
            return this.UseConnection(hu => hu.GetEntryPointsAsync(appName, loginKeyToken, espaceName, includeAll)).Body;
        }

        /// <summary>
        /// Same as GetEntryPoints, with selectedEspaces passed through to the PTA variant of the
        /// operation.
        /// </summary>
        public GetEntryPointsPTAResponseBody GetEntryPointsPTA(string appName, string loginKeyToken, string espaceName, bool includeAll, string selectedEspaces)
        {
            return this.UseConnection(hu => hu.GetEntryPointsPTAAsync(appName, loginKeyToken, espaceName, includeAll, selectedEspaces)).Body;
        }

        public ListEspacesResponseBody ListEspaces(string appName, string loginKeyToken)
        {
            return this.UseConnection(hu => hu.ListEspacesAsync(appName, loginKeyToken)).Body;
        }

        public ListEspacesForIsolatedResponseBody ListEspacesForIsolated(string appName, string loginKeyToken)
        {
            return this.UseConnection(hu => hu.ListEspacesForIsolatedAsync(appName, loginKeyToken)).Body;
        }

        public ListExtensionsResponseBody ListExtensions(string appName, string loginKeyToken)
        {
            return this.UseConnection(hu => hu.ListExtensionsAsync(appName, loginKeyToken)).Body;
        }

        /// <summary>
        /// espaceName comes before the token here, matching the order of the service call.
        /// </summary>
        public ListVersionsResponseBody ListVersions(string appName, string espaceName, string loginKeyToken)
        {
            return this.UseConnection(hu => hu.ListVersionsAsync(appName, espaceName, loginKeyToken)).Body;
        }

        #endregion // Listing

        #region Publishing

        /// <summary>
        /// Returns the installation kind. The out parameters take the database kind, the
        /// application server type as environmentKind, and whether profiler metrics exist.
        /// </summary>
        public string GetInstallationKind(out string databaseKind, out string environmentKind, out bool hasProfilerMetrics)
        {
            GetInstallationKindResponseBody response = this.UseConnection(hu => hu.GetInstallationKindAsync()).Body;
            databaseKind = response.DatabaseKind;
            environmentKind = response.ApplicationServerType;
            hasProfilerMetrics = response.HasProfilerMetrics;
            return response.InstallationKind;
        }

        public ExtendedProperty[] GetProperties(string versionId, string loginKeyToken)
        {
            GetPropertiesResponseBody response = this.UseConnection(hu => hu.GetPropertiesAsync(versionId, loginKeyToken)).Body;
            return response.ep;
        }

        public PublicElement[] GetPublicElements(string appName, string loginKeyToken, out string status)
        {
            GetPublicElementsResponseBody response = this.UseConnection(hu => hu.GetPublicElementsAsync(appName, loginKeyToken)).Body;
            status = response.Status;
            return response.PublicElements;
        }

        /// <summary>
        /// eSpace commits are the return value, and extension commits come back through
        /// extensionCommits; both arrays come from one response.
        /// </summary>
        public WORCCommitExtraInfoModuleInfoRecord[] ListCommits(string espace, string espaceKey, int version, int lastCommitIDProcessed, DateTime timestamp, out WORCCommitExtraInfoModuleInfoRecord[] extensionCommits)
        {
            ListCommitsResponseBody response = this.UseConnection(hu => hu.ListCommitsAsync(espace, espaceKey, version, lastCommitIDProcessed, timestamp)).Body;
            extensionCommits = response.extensionCommits;
            return response.eSpaceCommits;
        }

        public HEMessage[] ChangeCommitMessage(string espace, string espaceKey, int commitId, string newMessage)
        {
            ChangeCommitMessageResponseBody response = this.UseConnection(hu => hu.ChangeCommitMessageAsync(espace, espaceKey, commitId, newMessage)).Body;
            return response.messages;
        }

        /// <summary>
        /// The solution components come back as raw bytes, and this method does not interpret them.
        /// </summary>
        public byte[] ListSolutionComponents(string appName, string versionToken, string loginKeyToken)
        {
            ListSolutionComponentsResponseBody response = this.UseConnection(hu => hu.ListSolutionComponentsAsync(appName, versionToken, loginKeyToken)).Body;
            return response.solutionComponents;
        }

        /// <summary>
        /// Returns the operations the server lists for the given version, token and timestamp.
        /// </summary>
        public DeveloperOperation[] GetDeveloperOperations(string version, string loginKeyToken, DateTime timestamp)
        {
            GetDeveloperOperationsResponseBody response = this.UseConnection(hu => hu.GetDeveloperOperationsAsync(version, loginKeyToken, timestamp)).Body;
            return response.Operations;
        }

        public RegisterOperationResponseBody RegisterOperation(string version, string loginKeyToken, int operation)
        {
            return this.UseConnection(hu => hu.RegisterOperationAsync(version, loginKeyToken, operation)).Body;
        }

        /// <summary>
        /// Returns the server's catalogs, with its status text as an out value.
        /// </summary>
        public DBCatalogInfo[] ListCatalogs(string applicationName, string loginKeyToken, out string status)
        {
            ListCatalogsResponseBody response = this.UseConnection(hu => hu.ListCatalogsAsync(applicationName, loginKeyToken)).Body;
            status = response.Status;
            return response.Catalogs;
        }

        public HEMessage[] PublishPTA(string applicationName, string version, OMTSDK.Serialization.PhyDescriptor_FullApplicationUpdate applicationPhysicalDescriptor, byte[] applicationPackage, string loginKeyToken, bool abortPublish, out string errorMessage, out string errorCode)
        {
            // Only the descriptor's XmlDef string is sent. The server's messages are returned, and
            // its error text and code go out separately.
            PublishPTAResponseBody response = this.UseConnection(hu => hu.PublishPTAAsync(applicationName, version, applicationPhysicalDescriptor.XmlDef, applicationPackage, loginKeyToken, abortPublish)).Body;
            errorMessage = response.errorMessage;
            errorCode = response.errorCode;
            return response.messages;
        }

        public HEMessage[] PublishPTA_TEMP(string applicationName, string version, OMTSDK.Serialization.PhyDescriptor_FullApplicationUpdate applicationPhysicalDescriptor, byte[] applicationPackage, string loginKeyToken, bool abortPublish, string hubEndpointVersion, out string errorMessage, out string errorCode)
        {
            // Same as PublishPTA, but hubEndpointVersion is also passed to the PublishPTA_TEMP
            // operation.
            PublishPTA_TEMPResponseBody response = this.UseConnection(hu => hu.PublishPTA_TEMPAsync(applicationName, version, applicationPhysicalDescriptor.XmlDef, applicationPackage, loginKeyToken, abortPublish, hubEndpointVersion)).Body;
            errorMessage = response.errorMessage;
            errorCode = response.errorCode;
            return response.messages;
        }
        #endregion // Publishing

        #region Uploading

        /// <summary>
        /// The key is sent in its DatabaseValue form. The server's extension id and extension
        /// version id go to the out parameters, and its messages are returned.
        /// </summary>
        public HEMessage[] UploadAndPublishExtension(String extensionName, String extensionDescription, byte[] extensionPackage, String loginKeyToken, ObjectKey newAppKey, out int extensionId, out int extensionVersionId)
        {
            UploadAndPublishExtensionResponseBody response = this.UseConnection(hu => hu.UploadAndPublishExtensionAsync(extensionName, extensionDescription, extensionPackage, loginKeyToken, newAppKey.DatabaseValue())).Body;
            extensionId = response.extensionId;
            extensionVersionId = response.extensionVersionId;
            return response.messages;
        }

        public int Upload(string eSpaceName, string applicationNameRequester, byte[] espacePackage, int uploadedVersionID, string loginKeyToken, ObjectKey newAppKey, bool deprecateVersions, out int versionId, out HEMessage[] messages, out bool keyMismatch)
        {
            // The -1 here and the false below are placeholders, overwritten from the response once
            // the call returns; if the call throws, the method ends without a result.
            int eSpaceId = -1;

            keyMismatch = false;

            //Default invoke
            UploadResponseBody response = this.UseConnection(hu => hu.UploadAsync(eSpaceName, applicationNameRequester, espacePackage, uploadedVersionID, loginKeyToken, newAppKey.DatabaseValue(), deprecateVersions)).Body;
            eSpaceId = response.eSpaceId;
            versionId = response.versionId;
            messages = response.messages;
            keyMismatch = response.existsWithDifferentKey;


            // Returns the server's module id, with the version id, messages and key mismatch flag
            // already set as out values.
            return eSpaceId;
        }


        /// <summary>
        /// Returns the server's Needs flag. The defaults set first are all replaced from the
        /// response once the call succeeds. equalVersionId, basedOnPrevious and runningVersionId
        /// are passed through exactly as the server sent them.
        /// </summary>
        public bool UploadNeeded(string applicationName, string versionToken, string loginKeyToken, string applicationNameRequester, out int eSpaceId, out int equalVersionId, out bool basedOnPrevious, out int runningVersionId, out HEMessage[] messages)
        {
            eSpaceId = -1;
            equalVersionId = 0;
            runningVersionId = 0;
            basedOnPrevious = false;

            UploadNeededResponseBody response = this.UseConnection(hu => hu.UploadNeededAsync(applicationName, versionToken, loginKeyToken, applicationNameRequester)).Body;
            bool uploadNeeded = response.Needs;
            eSpaceId = response.eSpaceId;
            messages = response.messages;
            equalVersionId = response.equalVersionId;
            basedOnPrevious = response.basedOnPrevious;
            runningVersionId = response.runningVersionId;

            return uploadNeeded;
        }
        #endregion //Uploading


        #region Publish Solution
        /// <summary>
        /// The service takes its arguments in a different order from this method: name, token,
        /// package, then version key. These are followed by three false flags, an empty catalog
        /// mapping array and an empty string, which this method always sends.
        /// </summary>
        public HEMessage[] PublishSolution(string espaceName, string versionKey, byte[] espacePackage, string loginKeyToken, out string errorMessage, out string errorCode)
        {
            PublishSolutionResponseBody response = this.UseConnection(hu => hu.PublishSolutionAsync(
                espaceName,
                loginKeyToken,
                espacePackage,
                versionKey,
                false,
                false,
                false,
                Array.Empty<DBCatalogMapping>(),
                string.Empty)).Body;
            errorMessage = response.errorMessage;
            errorCode = response.ErrorCode;
            return response.messages;
        }
        #endregion

        #region Testing

        /// <summary>
        /// Sends the credentials, the result count, the serialized query definition and the result
        /// format. The server's result code is returned, and the executed SQL, query result, error
        /// text and advanced SQL come back as out values.
        /// </summary>
        public string TestQuery(
            string systemName,
            string username,
            string password,
            int numResults,
            byte[] queryDefinition,
            string loginToken,
            int resultFormat,
            out string executedSQL,
            out string queryResult,
            out string errorText,
            out string advancedSQL)
        {
            TestQueryResponseBody response = this.UseConnection(hu => hu.TestQueryAsync(systemName, username, password, numResults, queryDefinition, loginToken, resultFormat)).Body;
            executedSQL = response.ExecutedSQL;
            queryResult = response.QueryResult;
            errorText = response.ErrorText;
            advancedSQL = response.AdvancedSQL;
            return response.ResultCode;
        }

        /// <summary>
        /// The service expects username, password, then systemName here, unlike TestQuery, which
        /// starts with systemName.
        /// </summary>
        public string ConvertToAdvancedQuery(
            string username,
            string password,
            string systemName,
            byte[] queryDefinition,
            string loginToken,
            out string generatedSQL,
            out string errorText,
            out KeyValuePair[] parametersMapping)
        {
            // The generated SQL, error text and parameter mapping come from one response, and the
            // result code is returned.
            ConvertToAdvancedQueryResponseBody response = this.UseConnection(hu => hu.ConvertToAdvancedQueryAsync(username, password, systemName, queryDefinition, loginToken)).Body;
            generatedSQL = response.GeneratedSQL;
            errorText = response.ErrorText;
            parametersMapping = response.ParametersMapping;
            return response.ResultCode;
        }

        /// <summary>
        /// Sends the serialized action and its Text input parameters, then returns the result code
        /// with the result and error text as out values.
        /// </summary>
        public string TestAction(
            string username,
            string password,
            string systemName,
            string serializedAction,
            Text[] inputParameters,
            out string result,
            out string errorText)
        {
            TestActionResponseBody response = this.UseConnection(hu => hu.TestActionAsync(username, password, systemName, serializedAction, inputParameters)).Body;
            result = response.Result;
            errorText = response.ErrorText;
            return response.ResultCode;
        }

        #endregion // Testing
    }
}
