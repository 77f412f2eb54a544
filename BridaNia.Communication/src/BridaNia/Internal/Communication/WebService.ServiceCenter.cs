/*
 * Wraps Service Center web-service operations for upload, publish, query and action testing,
 * licensing and application management. Each public method makes one asynchronous SOAP client call
 * through MakeCall or MakeCallAction, passing a call-name constant, a lambda that starts the call
 * and a lambda that reads the response. The response lambda copies secondary fields into captured
 * locals and returns one primary value, which the method assigns or returns. After the call, the
 * locals are copied to out parameters, and client proxy types such as HEMessage, licence data and
 * application info are converted into communication-layer types, with message conversions taking
 * the class's HostInfo.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using BridaNia.MetaModel.CompoundKeys;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using BridaNia.Communication.WebServices.ServiceCenter.Client;
using BridaNia.Communication.WebServices;
using BridaNia.Communication.ServiceCenter;
using BridaNia.Communication;
using ApplicationInfo = BridaNia.Communication.ServiceCenter.ApplicationInfo;
using KeyValuePair = BridaNia.Communication.WebServices.ServiceCenter.Client.KeyValuePair;
using HEMessage = BridaNia.Communication.WebServices.ServiceCenter.Client.HEMessage;

namespace BridaNia.Communication.ServiceCenter
{
    internal partial class ServiceCenter : WebServiceBase<ServiceStudioSoapClient, ServiceStudioSoap>, BridaNia.Communication.ServiceCenter.IServiceCenter, IDisposable
    {
        /// <summary>
        /// Uploads and publishes an extension package and reports the ids the server assigned
        /// through the two out parameters, along with the converted server messages as the return
        /// value.
        /// </summary>
        public BridaNia.Communication.IMessage[] UploadAndPublishExtension(string username, string password, byte[] extension, string commitMessage, ObjectKey applicationKey, out int extensionId, out int extensionVersionId)
        {
            // Sentinel values: if the response lambda never runs, for example because the call
            // throws, the caller sees -1 for both ids instead of a server-assigned value.
            int extensionId_local = -1;
            int extensionVersionId_local = -1;
            // The try/finally guarantees both out parameters are written on every path, including
            // when MakeCall or ToMessages throws; because out arguments are passed by reference,
            // the caller's variables then hold -1 rather than stale values.
            try
            {
                // The applicationKey is optional: a null key sends null to the service through the
                // null-conditional call instead of a database value.
                return
                    MakeCall<HEMessage[], UploadAndPublishExtensionResponse>(
                        Constants.SERVICECENTER_WCF_UPLOAD_AND_PUBLISH_EXTENSION_CALL_NAME,
                        client => client
                            .UploadAndPublishExtensionAsync(
                                    username,
                                    password,
                                    extension,
                                    commitMessage,
                                    applicationKey?.DatabaseValue()),
                        response =>
                        {
                            // Runs inside the response lambda, so the ids can only reach the
                            // method through these captured locals, never through MakeCall's
                            // return value, which carries the messages alone.
                            extensionId_local = response.Body.extensionId;
                            extensionVersionId_local = response.Body.extensionVersionId;
                            return response.Body.messages;
                        })
                    .ToMessages(HostInfo);
            }
            finally
            {
                // Copied here rather than inside the lambda, because C# does not allow out
                // parameters to be captured in a lambda.
                extensionId = extensionId_local;
                extensionVersionId = extensionVersionId_local;
            }
        }

        /// <summary>
        /// Sends an operation registration for a user and module name; unlike the other calls it
        /// passes no password, and the empty response lambda discards whatever the server returns.
        /// </summary>
        public void RegisterOperation(string username, string espacename, int operationType)
        {
            MakeCallAction<RegisterOperationResponse>(
                Constants.SERVICECENTER_WCF_REGISTER_OPERATION_CALL_NAME,
                client => client.RegisterOperationAsync(
                    username,
                    espacename,
                    operationType),
                response => { }
            );
        }

        /// <summary>
        /// Asks the server to push a producer to a consumer, both identified by name, and returns
        /// the server's messages converted with HostInfo; the messages are read straight from the
        /// response object, not from a Body member.
        /// </summary>
        public BridaNia.Communication.IMessage[] PushProducerToConsumer(string username, string password, string producerName, string consumerName)
        {
            return
                MakeCall<HEMessage[], PushProducerToConsumerResponse>(
                    Constants.SERVICECENTER_WCF_PUSH_PRODUCER_CONSUMER_CALL_NAME,
                    client => client
                        .PushProducerToConsumerAsync(
                                username,
                                password,
                                producerName,
                                consumerName),
                    response => response.messages)
                .ToMessages(HostInfo);
        }


        /// <summary>
        /// Runs a query on the server against the supplied module model bytes and tenant. The
        /// return value is the query result text, while ResultCode, which holds the server's result
        /// code turned into a string, is what MakeCall returns.
        /// </summary>
        public string TestQuery(string username, string password, string eSpaceKey, int TenantID, byte[] OML, CompoundKey queryCompoundKey, int maxRecords, out string ResultCode, out string ExecutedSQL, out string ErrorText, out string AdvancedSQL)
        {
            string executedSQL_local = default(global::System.String);
            string returnValue = default(global::System.String);
            string errorText_local = default(global::System.String);
            string advancedSql_local = default(global::System.String);
			
			// A null compound key is sent as a null string rather than serialized, so callers may
			// omit the query key.
			string query_serialized = queryCompoundKey == null ? null : queryCompoundKey.SerializeToString();

            // ResultCode is assigned directly from MakeCall, while the other outputs wait in
            // locals until the call has finished.
            ResultCode =
                MakeCall<string, TestQueryResponse>(
                        Constants.SERVICECENTER_WCF_TEST_QUERY_CALL_NAME,
                        client => client
                            .TestQueryAsync(
                                username,
                                password,
                                eSpaceKey,
                                TenantID,
                                OML,
                                query_serialized,
                                maxRecords),
                        response =>
                        {
                            returnValue = response.Body.QueryResult;
                            executedSQL_local = response.Body.ExecutedSQL;
                            errorText_local = response.Body.ErrorText;
                            advancedSql_local = response.Body.AdvancedSQL;
                            // ToString turns the server's result code into the string form the out
                            // parameter expects.
                            return response.Body.ResultCode.ToString();
                        });

            // If the response lambda never ran, these outputs and the return value stay null,
            // their default initial values.
            ExecutedSQL = executedSQL_local;
            ErrorText = errorText_local;
            AdvancedSQL = advancedSql_local;
            return returnValue;
        }

        /// <summary>
        /// Converts a query into generated SQL on the server. It returns that SQL, gives back the
        /// result code and error text, and maps each generated SQL parameter name to its source
        /// through parametersMapping.
        /// </summary>
        public string ConvertToAdvancedQuery(string username, string password, string eSpaceKey, byte[] OML, CompoundKey queryCompoundKey, out string resultCode, out string errorText, out IDictionary<string,string> parametersMapping)
        {
            string returnValue = default(global::System.String);
            string errorText_local = default(global::System.String);
            KeyValuePair[] parametersMapping_local = default(KeyValuePair[]);

            // Same null handling as TestQuery: a missing key goes to the service as a null string.
            string query_serialized = queryCompoundKey == null ? null : queryCompoundKey.SerializeToString();

            resultCode =
                MakeCall<string, ConvertToAdvancedQueryResponse>(
                        Constants.SERVICECENTER_WCF_CONVERT_TO_ADVANCED_QUERY_CALL_NAME,
                        client => client
                            .ConvertToAdvancedQueryAsync(
                                username,
                                password,
                                eSpaceKey,
                                OML,
                                query_serialized),
                        response =>
                        {
                            returnValue = response.Body.GeneratedSQL;
                            errorText_local = response.Body.ErrorText;
                            parametersMapping_local = response.Body.ParametersMapping;
                            // The key/value array is kept in its proxy form here and turned into a
                            // dictionary only after the call returns.
                            return response.Body.ResultCode.ToString();
                        });

            errorText = errorText_local;
            // ToDictionary requires a non-null array with unique keys; two entries with the same
            // Key make LINQ throw ArgumentException. For example, entries {p1,a} and {p2,b} become
            // a dictionary with two entries.
            parametersMapping = parametersMapping_local.ToDictionary(p => p.Key, p => p.Value);
            return returnValue;
        }

        /// <summary>
        /// Runs a named action of a module on the server with string arguments, returns its result
        /// text, and gives the result code and error text through out parameters.
        /// </summary>
        public string TestAction(string username, string password, string eSpaceName, string action, string[] parameters, out string resultCode, out string errorText)
        {
            string returnValue = default(global::System.String);
            string errorText_local = default(global::System.String);

            // parameters must be non-null because its Length is read here. Each string is wrapped
            // in a Text proxy object at the same index, so ["x","y"] becomes two Text items whose
            // TextMember values are "x" and "y", in order.
            Text[] parameters_textarray = new Text[parameters.Length];
            for (int i = 0; i < parameters.Length; i++)
            {
                parameters_textarray[i] = new Text { TextMember = parameters[i] };
            }

            // The result code comes from MakeCall's return value; Result and ErrorText reach the
            // caller only through the captured locals.
            resultCode =
                MakeCall<string, TestActionResponse>(
                        Constants.SERVICECENTER_WCF_TEST_ACTION_CALL_NAME,
                        client => client
                            .TestActionAsync(
                                username,
                                password,
                                eSpaceName,
                                action,
                                parameters_textarray),
                        response =>
                        {
                            returnValue = response.Body.Result;
                            errorText_local = response.Body.ErrorText;
                            return response.Body.ResultCode.ToString();
                        });

            errorText = errorText_local;
            return returnValue;
        }

        /// <summary>
        /// Uploads a module package into a catalog. It returns the server messages, and through out
        /// parameters gives the module id, the new version id and whether a module with a different
        /// key already existed.
        /// </summary>
        public BridaNia.Communication.IMessage[] Upload(string username, string password, byte[] eSpace, int catalogId, string commitMessage, ObjectKey applicationKey, bool replaceIfDifferentKey, out int eSpaceId, out int versionId, out bool existsWithDifferentKey)
        {
            int versionId_local = default(global::System.Int32);
            HEMessage[] msgs_local = default(HEMessage[]);
            bool existsWithDifferentKey_local = default(global::System.Boolean);

            // Here the module id is the primary value returned by MakeCall, so the messages have
            // to be captured in msgs_local instead.
            eSpaceId =
                MakeCall<int, UploadResponse>(
                    Constants.SERVICECENTER_WCF_UPLOAD_CALL_NAME,
                    client => client
                        .UploadAsync(
                                username,
                                password,
                                eSpace,
                                catalogId,
                                commitMessage,
                                applicationKey?.DatabaseValue(),
                                replaceIfDifferentKey),
                    response =>
                    {
                        versionId_local = response.Body.versionId;
                        msgs_local = response.Body.messages;
                        existsWithDifferentKey_local = response.Body.existsWithDifferentKey;
                        return response.Body.eSpaceId;
                    });

            versionId = versionId_local;
            existsWithDifferentKey = existsWithDifferentKey_local;

            // The messages come from the captured array and not from MakeCall's result; if the
            // response lambda did not run, msgs_local is still null when it is converted.
            return msgs_local.ToMessages(HostInfo);
        }

        /// <summary>
        /// Asks whether a module, given by key and content hash, needs to be uploaded. The boolean
        /// answer goes to Needs, and the related ids and the basedOnPrevious flag go to the other
        /// out parameters.
        /// </summary>
        public BridaNia.Communication.IMessage[] UploadNeeded(string username, string password, string eSpaceKey, string eSpaceHash, out bool Needs, out int eSpaceId, out int equalVersionId, out bool basedOnPrevious, out int runningVersionId)
        {
            HEMessage[] msgs_local = default(HEMessage[]);
            int eSpaceId_local = default(global::System.Int32);
            int equalVersionId_local = default(global::System.Int32);
            bool basedOnPrevious_local = default(global::System.Boolean);
            int runningVersionId_local = default(global::System.Int32);

            // Needs is the value returned by MakeCall; the remaining response fields are read as
            // side effects of the same lambda call.
            Needs =
                MakeCall<bool, UploadNeededResponse>(
                        Constants.SERVICECENTER_WCF_UPLOAD_NEEDED_CALL_NAME,
                        client => client
                            .UploadNeededAsync(
                                username,
                                password,
                                eSpaceKey,
                                eSpaceHash),
                        response =>
                        {
                            msgs_local = response.Body.messages;
                            eSpaceId_local = response.Body.eSpaceId;
                            equalVersionId_local = response.Body.equalVersionId;
                            basedOnPrevious_local = response.Body.basedOnPrevious;
                            runningVersionId_local = response.Body.runningVersionId;
                            return response.Body.Needs;
                        });

            eSpaceId = eSpaceId_local;
            equalVersionId = equalVersionId_local;
            basedOnPrevious = basedOnPrevious_local;
            runningVersionId = runningVersionId_local;

            // The messages are converted last, after every out parameter has been assigned.
            return msgs_local.ToMessages(HostInfo);
        }

        /// <summary>
        /// Publishes a solution file given as bytes plus a file name. It returns the server
        /// messages and reports the publish id, the pack identifier and whether configuration is
        /// needed.
        /// </summary>
        public BridaNia.Communication.IMessage[] PublishSolution(string username, string password, byte[] fileBytes, string filename, out int solutionPublishId, out string packUID, out bool needsConfiguration)
        {
            bool needsConfiguration_local = default(global::System.Boolean);
            int solutionPublishId_local = default(global::System.Int32);
            string packUID_local = default(global::System.String);

            // The five trailing service arguments are fixed at three false values and two nulls,
            // so callers of this method cannot vary them.
            var returnValue =
                   MakeCall<HEMessage[], PublishSolutionResponse>(
                        Constants.SERVICECENTER_WCF_PUBLISH_SOLUTION_OPERATION_CALL_NAME,
                        client => client
                            .PublishSolutionAsync(
                                username,
                                password,
                                fileBytes,
                                filename,
                                false,
                                false,
                                false,
                                null,
                                null),
                        response =>
                        {
                            needsConfiguration_local = response.Body.NeedsConfiguration;
                            solutionPublishId_local = response.Body.SolutionPubId;
                            packUID_local = response.Body.PackUID;
                            return response.Body.Messages;
                        });

            // The three outputs keep their type defaults (false, 0, null) if the response lambda
            // did not assign them.
            needsConfiguration = needsConfiguration_local;
            solutionPublishId = solutionPublishId_local;
            packUID = packUID_local;

            return returnValue.ToMessages(HostInfo);
        }

        /// <summary>
        /// Fetches the messages of a solution publish, taking the id of the last message already
        /// seen and giving back the id of the last message returned. A caller reading progress
        /// repeatedly can feed lastMessageId back in as the next lastSeenMessageId.
        /// </summary>
        public IMessage[] CheckSolutionPublish(string username, string password, int solutionPublishId, int lastSeenMessageId, out int lastMessageId)
        {
            int lastMessageId_local = default(global::System.Int32);

            var returnValue =
                MakeCall<HEMessage[], GetMessagesSolutionResponse>(
                    Constants.SERVICECENTER_WCF_GET_MESSAGES_SOLUTION_CALL_NAME,
                    client => client
                        .GetMessagesSolutionAsync(
                                username,
                                password,
                                solutionPublishId,
                                lastSeenMessageId),
                    response =>
                    {
                        // The last-message id reaches the caller only through this captured local,
                        // because MakeCall returns the message array.
                        lastMessageId_local = response.Body.LastMessageId;
                        return response.Body.Messages;
                    });

            lastMessageId = lastMessageId_local;

            return returnValue.ToMessages(HostInfo);
        }

        /// <summary>
        /// Reads licence data from the server and converts each proxy object into its
        /// communication-layer type before handing it to the caller.
        /// </summary>
        public void GetLicenseInformation(string username, string password, out ActivationInfo licenseInfo, out LicensingFeatureInfo softwareUnits, out LicensingFeatureInfo namedUsers, out DateTime serverDate, out bool trialCommunityInstalled)
        {
            SS_LicensingFeatureInfo softwareUnits_local = default(SS_LicensingFeatureInfo);
            SS_LicensingFeatureInfo namedUsers_local = default(SS_LicensingFeatureInfo);
            // Unlike the other defaults, the server date starts as the local DateTime.Today, so if
            // the response lambda never assigns it the caller receives today's date rather than
            // DateTime.MinValue.
            System.DateTime serverDate_local = System.DateTime.Today;
            bool trialCommunityInstalled_local = default(global::System.Boolean);

            ActivationLicenseInformation activationLicenseInformation = null;

            activationLicenseInformation = MakeCall<ActivationLicenseInformation, GetLicenseInformationResponse>(
                            Constants.SERVICECENTER_WCF_GET_LICENSE_INFORMATION_CALL_NAME,
                            client => client
                                .GetLicenseInformationAsync(
                                        username,
                                        password),
                            response =>
                            {
                                softwareUnits_local = response.Body.softwareUnits;
                                namedUsers_local = response.Body.namedUsers;
                                serverDate_local = response.Body.serverDate;
                                trialCommunityInstalled_local = response.Body.trialCommunityInstalled;
                                return response.Body.licenseInfo;
                            });

            // The activation information is the primary value of the call and is converted using
            // HostInfo; the two feature-info values are converted without it.
            licenseInfo = activationLicenseInformation.ToActivationInfo(HostInfo);
            
            // The software-unit and named-user figures share the same proxy type and are converted
            // the same way.
            softwareUnits = softwareUnits_local.ToLicensingFeatureInfo();
            namedUsers = namedUsers_local.ToLicensingFeatureInfo();
            serverDate = serverDate_local;
            trialCommunityInstalled = trialCommunityInstalled_local;
        }

        /// <summary>
        /// Passes the encrypted request string to the server and returns the encrypted response as
        /// it was received; this method neither encrypts nor decrypts anything.
        /// </summary>
        public string CanOpenOml(string username, string password, string encryptedRequest)
        {
            return
                MakeCall<string, CanOpenOmlResponse>(
                    Constants.SERVICECENTER_WCF_CAN_OPEN_OML_CALL_NAME,
                    client => client
                        .CanOpenOmlAsync(
                                username,
                                password,
                                encryptedRequest
                            ),
                    response => response.encryptedResponse);
        }

        /// <summary>
        /// The explicit interface implementation exposes the class's UseHttps as read-only through
        /// IServiceCenter.
        /// </summary>
        bool BridaNia.Communication.ServiceCenter.IServiceCenter.UseHttps
        {
            get { return UseHttps; }
        }

        /// <summary>
        /// Both the getter and the setter forward to the class member, so a change made through the
        /// interface also affects the class.
        /// </summary>
        bool BridaNia.Communication.ServiceCenter.IServiceCenter.AllowUntrustedCertificates
        {
            get { return AllowUntrustedCertificates; }
            set { AllowUntrustedCertificates = value; }
        }

        /// <summary>
        /// Adds a module to an application
        /// </summary>
        public bool AddModuleToApplication(string username, string password, string appKey, string moduleKind, string moduleKey, out IMessage msg)
        {
            // success comes from a captured local while MakeCall returns the single server
            // message; the message is then converted with HostInfo.
            bool success_local = default(global::System.Boolean);
            HEMessage msg_local = default(HEMessage);

            msg_local = MakeCall<HEMessage, Apps_AddModuleToAppResponse>(
                            Constants.SERVICECENTER_WCF_APPS_ADD_MODULE_TO_APPLICATION_CALL_NAME,
                            client => client
                                .Apps_AddModuleToAppAsync(
                                        username,
                                        password,
                                        appKey,
                                        moduleKind,
                                        moduleKey),
                            response =>
                            {
                                success_local = response.Body.success;
                                return response.Body.message;
                            });

            msg = msg_local.ToMessage(HostInfo);

            return success_local;
        }

        /// <summary>
        /// Creates a new application or updates the metadata of an existing one
        /// </summary>
        public bool CreateOrUpdateApplication(string username, string password, ApplicationInfo applicationInfo, out IMessage msg)
        {
            // Same pattern as AddModuleToApplication. The communication-layer ApplicationInfo (the
            // alias) is converted to the client proxy type inside the request lambda, so that
            // conversion runs when the call is issued.
            bool success_local = default(global::System.Boolean);
            HEMessage msg_local = default(HEMessage);

            msg_local = MakeCall<HEMessage, Apps_CreateOrUpdateAppResponse>(
                            Constants.SERVICECENTER_WCF_APPS_CREATE_OR_UPDATE_APPLICATION_CALL_NAME,
                            client => client
                                .Apps_CreateOrUpdateAppAsync(
                                        username,
                                        password,
                                        applicationInfo.ToClientApplicationInfo()),
                            response =>
                            {
                                success_local = response.Body.success;
                                return response.Body.message;
                            });

            msg = msg_local.ToMessage(HostInfo);

            return success_local;
        }

        /// <summary>
        /// Gets the application information and the application modules
        /// </summary>
        public ApplicationInfo GetApplicationDetails(string username, string password, string appKey)
        {
            // This is the client proxy ModuleInfo type, written in full to tell it apart from the
            // communication-layer types imported by the aliases and the namespace.
            global::BridaNia.Communication.WebServices.ServiceCenter.Client.ModuleInfo[] modules_local = default;

            // MakeCall returns the proxy ApplicationInfo, while the module list arrives in the
            // same response and is captured separately.
            var appDetails =
                MakeCall<global::BridaNia.Communication.WebServices.ServiceCenter.Client.ApplicationInfo, Apps_GetAppDetailsResponse>(
                        Constants.SERVICECENTER_WCF_APPS_GET_APPLICATION_DETAILS_CALL_NAME,
                        client => client.Apps_GetAppDetailsAsync(username, password, appKey),
                        response =>
                        {
                            modules_local = response.Body.Modules;
                            return response.Body.ApplicationInfo;
                        });

            // The proxy application info is converted first, and its Modules are set from the
            // captured array in the next step.
            ApplicationInfo appDetailsResult = appDetails.ToApplicationInfo();

            // Whatever Modules held after conversion is replaced by a new list built from the
            // converted module array, so the modules from the response are the ones returned.
            appDetailsResult.Modules = new List<ModuleInfo>(modules_local.ToModuleInfos());

            return appDetailsResult;
        }


        /// <summary>
        /// Gets the application information and the modules information for applications in IDE
        /// isolated mode
        /// </summary>
        public ApplicationInfo GetApplicationDetailsForIsolated(string username, string password, string appKey)
        {
            // The isolated variant uses its own proxy types for both the application and its
            // modules.
            ModuleInfoForIsolated[] modules_local = default;

            var appDetails =
                MakeCall<ApplicationInfoForIsolated, Apps_GetAppDetailsForIsolatedResponse>(
                    Constants.SERVICECENTER_WCF_APPS_GET_APPLICATION_DETAILS_FOR_ISOLATED_CALL_NAME,
                    client => client.Apps_GetAppDetailsForIsolatedAsync(username, password, appKey),
                    response =>
                    {
                        modules_local = response.Body.Modules;
                        return response.Body.ApplicationInfo;
                    });

            ApplicationInfo appDetailsResult = appDetails.ToApplicationInfo();

            // Here each module is converted one at a time through Select, in response order,
            // before being copied into a new list.
            appDetailsResult.Modules = new List<ModuleInfo>(modules_local.Select(module => module.ToModuleInfo()));

            return appDetailsResult;
        }


        /// <summary>
        ///   Gets an applicationAPI using the application key
        /// </summary>
        public ApplicationAPI GetApplicationAPI(string username, string password, string appKey)
        {
            // The response carries a single application dependency object, which MakeCall returns
            // and which is then converted.
            var solutionPack_ApplicationDependency =
                MakeCall<SolutionPack_ApplicationDependency, Apps_GetAPIResponse>(
                    Constants.SERVICECENTER_WCF_APPS_GET_APPLICATION_API_CALL_NAME,
                    client => client.Apps_GetAPIAsync(username, password, appKey),
                    response => response.ApplicationAPI);

            // The proxy dependency is converted to the communication-layer ApplicationAPI after
            // the call returns.
            return solutionPack_ApplicationDependency.ToApplicationAPI();            
        }

        /// <summary>
        ///   Gets a list of applicationAPIs using the application key, with the composed elements that application consumes
        /// </summary>
        public IList<ApplicationAPI> GetApplicationConsumedAPI(string username, string password, string appKey)
        {
            // The response carries one dependency entry for each consumed application API,
            // returned as an array.
            var consumedAPIs =
                MakeCall<SolutionPack_ApplicationDependency[], App_GetConsumedPublicElementsResponse>(
                    Constants.SERVICECENTER_WCF_APPS_GET_APPLICATION_CONSUMED_API_CALL_NAME,
                    client => client.App_GetConsumedPublicElementsAsync(username, password, appKey),
                    response => response.api);

            // Each entry is converted in array order and collected into a List, so the caller gets
            // its own list with one ApplicationAPI for each entry returned.
            return consumedAPIs.Select(element => element.ToApplicationAPI()).ToList();
        }
    }
}
