using BridaNia.MetaModel.Enumerations;
using System.Collections.Generic;

namespace ServiceStudio.ServerCommunications.ServiceCenter {
    public static class ServerProcessOrchestrationConstants
    {
        // Webservice response messages
        public const string NoCatalogsFoundInListZonesMsg = "NoCatalogAvailable";
        /// <summary>
        /// Compared against server replies, so these strings must match the server's text exactly;
        /// changing one silently breaks the match.
        /// </summary>
        public const string UnknownCompilationState = "Unknown";
        public const string CompileFinishedMessageId = "CompileFinished";
        public const string DeployFinishedMessageId = "DeployFinished";
        public const string AbortedWithNewBrokenReferencesMessageId = "BrokenOrMissingReferences";
        public const string IncompatibleReferenceElementMessageId = "IncompatibleReferenceElement";
        public const string IncompatibleConsumerMessageId = "ConsumerBroken";
        public const string OldConsumerFoundMessageId = "OldConsumerFound";
        /// <summary>
        /// Both consumer messages describe references that still resolve but may fail at runtime.
        /// </summary>
        public const string ConsumerMayBeBrokenMessageId = "ConsumerMayBeBroken"; // When a module has a subscription to a broken integration
        public const string ConsumerOutdatedMessageId = "ConsumerOutdated"; // When the consumer references an older version of the provider's integration
        public const string InvalidCatalogMessage = "Invalid Catalog";
        public const string NameConflictMessage = "Name Conflict";
        public const string NoTenantsMessage = "No Tenants Found";
        public const string ESpaceNotFoundMessage = "eSpace Not Found";
        public const string UploadSkippedMessage = "Upload Skipped";

        /// <summary>
        /// Page requested to check that the server is up; its reply is tested against
        /// ValidPingResponses.
        /// </summary>
        public const string PingPageName = "_ping.aspx";

        public const string FinishMessage = "finish";

        
        // How many milliseconds to wait between checking the status of an operation
        public const int MilisecondsBeetweenProcessChecking = 250;

        // How many times we can retry getting the process state if it is unknown
        public const int MaxUnknownProcessStateRetries = 5;

        /// <summary>
        /// Keyed by the enum's name, so a lookup needs DBMSType.ToString(), not the enum value.
        /// Other database kinds have no entry and the lookup fails.
        /// </summary>
        public static readonly IDictionary<string, string> DBKindSchemaName = new Dictionary<string, string>
        {
            { DBMSType.Oracle.ToString(), "catalog" },
            { DBMSType.SqlServer.ToString(), "schema" }
        };

        // Keywords to check if the result of the ping is correct
        public static readonly string[] ValidPingResponses = {"BridaNia HubEdition is running",
                                                              "BridaNia Platform Server is running"}; //Service Center version 
    }
}
