/*
 * Exposes remote service operations as synchronous methods on the partial ServiceCenter class.
 * Every method passes an operation name and a client request to the base helpers MakeCall or
 * MakeCallAction. For MakeCall, a selector lambda picks one value out of the response. Any other
 * response fields are captured into local variables inside the lambdas and copied to out
 * parameters once the call returns, because C# lambdas cannot capture out parameters. Client types
 * are then turned into the program's own info types by conversion extensions, and ImportTable
 * additionally reshapes and validates its response.
 */
using System.Collections.Generic;
using System;
using System.Linq;
using BridaNia.Communication.WebServices;
using BridaNia.Communication.WebServices.ServiceCenter.Client;
using System.Threading;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using BridaNia.RuntimeCommon;

namespace BridaNia.Communication.ServiceCenter {
    internal partial class ServiceCenter
        : WebServiceBase<ServiceStudioSoapClient, ServiceStudioSoap>, IServiceCenter {

        public void Metrics_Synchronized(int[] listMonthIDs, int[] listWeekIDs) {
            // Both ID lists are converted to the client's array type before sending. Nothing comes
            // back, so the action variant of the call helper is used.
            MakeCallAction(Constants.MetricsSynchronizedMethodName, x => x.Metrics_SynchronizedAsync(ConvertToClientVersions(listMonthIDs), ConvertToClientVersions(listWeekIDs)));
        }

        public MetricsFetchResponse Metrics_Fetch() {
            Integer[] listWeekIDs = null;
            Integer[] listMonthIDs = null;
            // MakeCall is the first constructor argument, so its selector has already filled
            // listWeekIDs and listMonthIDs before the later arguments read them. Note that the
            // month list is passed before the week list.
            return new MetricsFetchResponse(MakeCall(Constants.MetricsFetchMethodName, x => x.Metrics_FetchAsync(), x => {
                    listWeekIDs = x.Body.ListWeekIDs;
                    listMonthIDs = x.Body.ListMonthIDs;
                    return x.Body.Metrics;
                }, cancellationToken: default),
                ConvertToServerArray(listMonthIDs), ConvertToServerArray(listWeekIDs));
        }

        public ReferenceInfo GetReferenceDetails(string Key, string Kind, string username, string password, out string Status, CancellationToken cancellationToken = default(CancellationToken)) {
            string StatusTemp = null;
            // Status is taken inside the request lambda because the selector only returns Details.
            // StatusTemp carries it out so it can be assigned to the out parameter afterwards.
            BridaNia.Communication.WebServices.ServiceCenter.Client.ReferenceType result = MakeCall(Constants.GetReferenceDetailsMethodName, async x => {
                var r = await x.GetReferenceDetailsAsync(Key, Kind, username, password);
                StatusTemp = r.Body.Status;
                return r;
            }, x => x.Body.Details, cancellationToken);
            Status = StatusTemp;
            // A null Details value yields null instead of being converted.
            return result == null ? null : result.ToReferenceInfo();
        }

        public BasicESpaceInfo[] GetUserProviders(string username, string password, string SelfEspaceKey) {
            var modules = MakeCall(Constants.GetUserProvidersMethodName, x => x.GetUserProvidersAsync(username, password, SelfEspaceKey), x => x.ProviderEspaceList);

            return modules.ToBasicESpaceInfos();
        }

        [DebuggerNonUserCode]
        [SuppressMessage("ReSharper", "RedundantAssignment")]
        public bool Handshake(string username, string password, string version, string lastUpVersion, out string error) {
            string errorTemp = null;
            // One response body carries both the boolean result and the error text. The selector
            // returns the first and stashes the second in errorTemp.
            var result = MakeCall(Constants.HandshakeMethodName, x => x.HandshakeAsync(username, password, version, lastUpVersion), a => {
                errorTemp = a.Body.error;
                return a.Body.HandshakeResult;
            });
            error = errorTemp;
            return result;
        }

        public string ImportTable(string username, string password, string entityGUID, string eSpaceKey, out Dictionary<int, string> headers, out Dictionary<int, string> headerKeys, out List<List<Pair<int, string>>> records, out List<Triplet<string, string, bool>> existingRecords) {
            AbstractRecord[] DTRecords = null;
            Entity_Record[] Entities = null;
            // The returned error text is the method's result. DTRecords and Entities are captured
            // from the same response for the table building below.
            var errorMessage = MakeCall(Constants.ImportTableMethodName, x => x.ImportTableAsync(username, password, entityGUID, eSpaceKey),
                x => {
                    DTRecords = x.Body.DTRecords;
                    Entities = x.Body.Entities;
                    return x.Body.errorMessage;
                });

            // The out collections are created before the error check. Callers therefore get
            // non-null, possibly empty collections even when an error message is returned.
            headers = new Dictionary<int, string>();
            headerKeys = new Dictionary<int, string>();
            records = new List<List<Pair<int, string>>>();
            existingRecords = new List<Triplet<string, string, bool>>();
            if (!StringUtils.IsEmpty(errorMessage)) {
                return errorMessage;
            }

            // Headers and header keys are both filled from DTRecords, told apart only by the tag
            // constant passed in.
            fillMessagesDictionary(DTRecords, Constants.ImportTableNametOutput_Headers, headers);
            fillMessagesDictionary(DTRecords, Constants.ImportTableNametOutput_HeadersKey, headerKeys);
            // Each row tagged as a record becomes a list of (column index, text) pairs numbered
            // from 0 in field order. For example, fields "a" and "b" give (0,"a") and (1,"b").
            foreach (var row in DTRecords.Where(row => row.Tag == Constants.ImportTableNameRecord)) {
                var rec = new List<Pair<int, string>>();
                int c = 0;
                foreach (var cell in row.Fields) {
                    rec.Add(new Pair<int, string>(c++, cell.Text));
                }

                records.Add(rec);
            }

            // Each existing entity becomes a triple of its data id, key and active flag, in that
            // order.
            foreach (var record in Entities) {
                existingRecords.Add(new Triplet<string, string, bool>(record.Data_Id, record.SS_Key, record.Is_Active));
            }

            var headerMaxIndex = headers.Count;
            // The structure is valid only if the key count equals the header count and no cell
            // index reaches the header count. For example, with 3 headers, a row of 4 fields has
            // index 3, 3 >= 3, so ImportTableNoStructure is returned.
            if (headerKeys.Count != headerMaxIndex || records.Any(r => r.Any(c => c.First >= headerMaxIndex))) {
                return Constants.ImportTableNoStructure;
            }

            // The structure check runs first, so a malformed table reports NoStructure even when
            // it has no records. Null means the import data is usable.
            if (records.IsEmpty()) {
                return Constants.ImportTableNoData;
            }

            return null;
        }

        public ModuleInfo[] ListEspaces(string username, string password) {
            var modules = MakeCall(Constants.ListEspacesMethodName, x => x.ListEspacesAsync(username, password), x => x.Result);
            return modules.ToModuleInfos();
        }

        public ModuleInfo[] ListEspacesForIsolated(string username, string password) {
            var modules = MakeCall(Constants.ListEspacesForIsolatedMethodName, x => x.ListEspacesForIsolatedAsync(username, password), x => x.eSpaces);
            // Elements are converted one at a time with ToModuleInfo rather than through an
            // array-level conversion.
            return modules.Select(module => module.ToModuleInfo()).ToArray();
        }

        public ModuleInfo[] ListExtensions(string username, string password) {
            var modules = MakeCall(Constants.ListExtensionsMethodName, x => x.ListExtensionsAsync(username, password), x => x.extensions);

            return modules.ToModuleInfos();
        }

        public ModuleInfo[] ListVersions(string username, string password, string eSpaceKey) {
            var modules = MakeCall(Constants.ListVersionsMethodName, x => x.ListVersionsAsync(username, password, eSpaceKey), x => x.eSpaceVersions);

            return modules.ToModuleInfos();
        }

        public PublicElement[] GetPublicElements(string username, string password, out string Status) {
            string StatusTemp = null;
            // As with GetReferenceDetails, Status is read from the awaited response before the
            // selector takes PublicElements.
            WebServices.ServiceCenter.Client.PublicElement[] publicElements = MakeCall(Constants.GetPublicElementsMethodName, async x => {
                var res = await x.GetPublicElementsAsync(username, password);
                StatusTemp = res.Body.Status;
                return res;
            }, x => x.Body.PublicElements);

            Status = StatusTemp;
            return publicElements.ToPublicElements();
        }

        public ReferenceInfo[] ListReferenceable(string username, string password, CancellationToken cancellationToken, out string status) {
            string StatusTemp = null;
            // An already-cancelled token returns an empty array with a null status, without
            // contacting the service.
            if (cancellationToken.IsCancellationRequested) {
                status = StatusTemp;
                return System.Array.Empty<ReferenceInfo>();
            }

            // A null RefList is replaced by an empty array, so the conversion below always
            // receives an array.
            var result = MakeCall(Constants.ListReferenceableMethodName, async x => {
                var r = await x.ListReferenceableAsync(username, password);
                StatusTemp = r.Body.Status;
                return r;
            }, x => x.Body.RefList, cancellationToken) ?? System.Array.Empty<ReferenceType>();

            var refs = result.ToReferenceInfos();
            status = StatusTemp;
            return refs;
        }

        public Pair<ModuleInfo[], ModuleInfo[]> ListCommits(string username, string password, int eSpacesStartVersion, int extensionsStartVersion, DateTime startDate) {
            WORCCommitExtraInfoModuleInfoRecord[] records = null;
            // One response holds both commit lists. The selector returns the module commits, while
            // the extension commits are captured into records. The pair's first item is the module
            // list and the second is the extension list.
            var result = MakeCall(Constants.ListCommitsActionMethodName, x => x.ListCommitsAsync(username, password, eSpacesStartVersion, extensionsStartVersion, startDate),
                x => {
                    records = x.Body.extensionCommits;
                    return x.Body.eSpaceCommits;
                });

            return Pair.Create(result.ToModuleInfos(), records.ToModuleInfos());
        }

        public void ChangeCommitMessage(string username, string password, int eSpaceVersionId, string newCommitMessage) {
            MakeCallAction(Constants.ChangeCommitMessageActionMethodName, x => x.ChangeCommitMessageAsync(username, password, eSpaceVersionId, newCommitMessage));
        }

        public SolutionComponentInfo[] ListSolutionComponents(string username, string password, string solutionName) {
            // The block-bodied lambda only forwards to the client request; it behaves the same as
            // the expression lambdas elsewhere.
            WebServices.ServiceCenter.Client.SolutionComponent[] resultTyped = MakeCall(Constants.ListSolutionComponentsMethodName, x =>
            {
                return x.ListSolutionComponentsAsync(username, password, solutionName);
            }, x => x.solutionComponents);

            return resultTyped.ToSolutionComponentInfos();
        }
        
        public DeveloperOperationInfo[] GetDeveloperOperations(string username, string password, DateTime startDate) {
            DeveloperOperation[] result = MakeCall(Constants.GetDeveloperOperationsActionMethodName, x => x.GetDeveloperOperationsAsync(username, password, startDate), x => x.Operations);

            return result.Select(da => da.ToDeveloperOperationInfo()).ToArray();
        }

        public DatabaseCatalogInfo[] ListCatalogs(string username, string password, out string status) {
            // Unlike the other status values, which start as null, this status starts as an empty
            // string. It keeps that value if the selector never runs.
            string StatusTemp = string.Empty;
            DBCatalogInfo[] catalogsResult = MakeCall(Constants.ListCatalogs, x => x.ListCatalogsAsync(username, password), a => {
                StatusTemp = a.Body.Status;
                return a.Body.Catalogs;
            });

            var catalogs = catalogsResult.Select(s => s.ToDatabaseCatalogInfo()).ToArray();
            status = StatusTemp;
            return catalogs;
        }

       /// Deploys a partial OML and generates the Temporary PTA, if needed
        public IMessage[] PublishPTA(
            string username,
            string password,
            string espacename,
            byte[] partialoml,
            string uid,
            bool skipDeploy,
            string targetPTA,
            out string errorMessage,
            out string errorCode) {
            string errorMessageTemp = null;
            string errorCodeTemp = null;
            try {
                // A null targetPTA uses the plain publish request. Otherwise the temporary-target
                // request is sent with targetPTA. Both are logged under the same method name
                // constant.
                if(targetPTA == null) {
                    return (
                        MakeCall(Constants.PublishPTAMethodName,
                            x => x.PublishPTAAsync(username, password, espacename, partialoml, uid, skipDeploy),
                            x => {
                                errorMessageTemp = x.Body.errorMessage;
                                // The error code is turned into text before being handed out.
                                errorCodeTemp = x.Body.errorCode.ToString();
                                return x.Body.messages;
                            })).ToMessages(HostInfo);
                }
                return (
                           MakeCall(Constants.PublishPTAMethodName,
                               x => x.PublishPTA_TEMPAsync(username, password, espacename, partialoml, uid, skipDeploy, targetPTA),
                               x => {
                                   errorMessageTemp = x.Body.errorMessage;
                                   errorCodeTemp = x.Body.errorCode.ToString();
                                   return x.Body.messages;
                               })).ToMessages(HostInfo);
            } finally {
                // Assigning the out parameters in finally covers every exit path, including an
                // exception from MakeCall. In that case they hold whatever the selector captured,
                // or null.
                errorMessage = errorMessageTemp;
                errorCode = errorCodeTemp;
            }
        }
    }
}
