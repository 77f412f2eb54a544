// The names the wrapper (ServiceCenter) gives its ServiceStudio.asmx calls, and the record tags and results of
// ImportTable.
namespace BridaNia.Communication.ServiceCenter
{
    /// <summary>
    /// Holds only string constants. Because they are const, each value is copied at compile time
    /// into the code that reads it, so a changed value reaches a caller only once that caller is
    /// recompiled.
    /// </summary>
    internal static class Constants
    {
        /// <summary>
        /// Values are spelled as the service's operation names. For example, "ListCommits",
        /// "TestQuery", "Handshake" and "ImportTable" equal the Name given to the matching request
        /// bodies in the ServiceStudio.asmx message contracts.
        /// </summary>
        public const string ChangeCommitMessageActionMethodName = "ChangeCommitMessage";
        public const string GetDeveloperOperationsActionMethodName = "GetDeveloperOperations";
        public const string GetPublicElementsMethodName = "GetPublicElements";
        public const string GetReferenceDetailsMethodName = "GetReferenceDetails";
        public const string GetUserProvidersMethodName = "GetUserProviders";
        public const string HandshakeMethodName = "Handshake";
        public const string ImportTableMethodName = "ImportTable";
        /// <summary>
        /// These are the tags of the ImportTable records as the service writes them. The two
        /// Output_ values differ only by the Key suffix, so "Output_Headers" is a prefix of
        /// "Output_HeadersKey".
        /// </summary>
        public const string ImportTableNameRecord = "Record";
        public const string ImportTableNametOutput_Headers = "Output_Headers";
        public const string ImportTableNametOutput_HeadersKey = "Output_HeadersKey";
        /// <summary>ImportTable's result when the table holds no record.</summary>
        public const string ImportTableNoData = "The table has no data to import.";
        /// <summary>ImportTable's result when the headers and the records do not match.</summary>
        public const string ImportTableNoStructure = "The table does not have the structure of the entity.";
        /// <summary>
        /// Unlike its neighbours, this constant has no MethodName suffix; its value is still the
        /// bare operation name.
        /// </summary>
        public const string ListCatalogs = "ListCatalogs";
        public const string ListCommitsActionMethodName = "ListCommits";
        public const string ListEspacesForIsolatedMethodName = "ListEspacesForIsolated";
        public const string ListEspacesMethodName = "ListEspaces";
        public const string ListExtensionsMethodName = "ListExtensions";
        public const string ListReferenceableMethodName = "ListReferenceable";
        public const string ListSolutionComponentsMethodName = "ListSolutionComponents";
        public const string ListVersionsMethodName = "ListVersions";
        /// <summary>
        /// The value keeps the underscore of the operation, as the Metrics_Fetch request body in
        /// the message contracts shows.
        /// </summary>
        public const string MetricsFetchMethodName = "Metrics_Fetch";
        public const string MetricsSynchronizedMethodName = "Metrics_Synchronized";
        public const string PublishPTAMethodName = "PublishPTA";
        /// <summary>
        /// From here on, the constant names take an upper-case form with a SERVICECENTER_WCF_
        /// prefix, while their values stay the plain operation names.
        /// </summary>
        public const string SERVICECENTER_WCF_APPS_ADD_MODULE_TO_APPLICATION_CALL_NAME = "Apps_AddModuleToApp";
        public const string SERVICECENTER_WCF_APPS_CREATE_OR_UPDATE_APPLICATION_CALL_NAME = "Apps_CreateOrUpdateApp";
        public const string SERVICECENTER_WCF_APPS_GET_APPLICATION_API_CALL_NAME = "Apps_GetAPI";
        /// <summary>
        /// The value starts with App_, not Apps_ like its neighbours, and matches the
        /// App_GetConsumedPublicElements wrapper name in the message contracts. The constant name
        /// says API while the operation names consumed public elements.
        /// </summary>
        public const string SERVICECENTER_WCF_APPS_GET_APPLICATION_CONSUMED_API_CALL_NAME = "App_GetConsumedPublicElements";
        public const string SERVICECENTER_WCF_APPS_GET_APPLICATION_DETAILS_CALL_NAME = "Apps_GetAppDetails";
        public const string SERVICECENTER_WCF_APPS_GET_APPLICATION_DETAILS_FOR_ISOLATED_CALL_NAME = "Apps_GetAppDetailsForIsolated";
        public const string SERVICECENTER_WCF_CAN_OPEN_OML_CALL_NAME = "CanOpenOml";
        public const string SERVICECENTER_WCF_CONVERT_TO_ADVANCED_QUERY_CALL_NAME = "ConvertToAdvancedQuery";
        public const string SERVICECENTER_WCF_GET_LICENSE_INFORMATION_CALL_NAME = "GetLicenseInformation";
        public const string SERVICECENTER_WCF_GET_MESSAGES_SOLUTION_CALL_NAME = "GetMessagesSolution";
        public const string SERVICECENTER_WCF_PUBLISH_SOLUTION_OPERATION_CALL_NAME = "PublishSolution";
        public const string SERVICECENTER_WCF_PUSH_PRODUCER_CONSUMER_CALL_NAME = "PushProducerToConsumer";
        public const string SERVICECENTER_WCF_REGISTER_OPERATION_CALL_NAME = "RegisterOperation";
        public const string SERVICECENTER_WCF_TEST_ACTION_CALL_NAME = "TestAction";
        public const string SERVICECENTER_WCF_TEST_QUERY_CALL_NAME = "TestQuery";
        public const string SERVICECENTER_WCF_UPLOAD_AND_PUBLISH_EXTENSION_CALL_NAME = "UploadAndPublishExtension";
        public const string SERVICECENTER_WCF_UPLOAD_CALL_NAME = "Upload";
        public const string SERVICECENTER_WCF_UPLOAD_NEEDED_CALL_NAME = "UploadNeeded";
    }
}
