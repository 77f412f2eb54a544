/*
 * Holds the polling limits, fixed message texts and lookup tables used in publishing, plus helpers
 * that read process state from service messages. CheckProcess turns the first message of a status
 * reply into true, false or unknown, and IsFinishMessage marks the closing event that
 * ProcessMessages ignores.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BridaNia.Common;
using BridaNia.Log4net;
using BridaNia.Oml.Enumerations;
using BridaNia.RuntimeCommon;

namespace BridaNia.Pipeline
{
    public static class ServerProcessOrchestrationConstants
    {
        public const string NoCatalogsFoundInListZonesMsg = "NoCatalogAvailable";
        public const string UnknownCompilationState = "Unknown";
        public const string NoTenantsMessage = "No Tenants Found";
        public const string ESpaceNotFoundMessage = "eSpace Not Found";
        public const string FinishMessage = "finish";

        /// <summary>
        /// Together with MaxUnknownProcessStateRetries, this sets how long CheckProcessCycle keeps
        /// polling while the state stays unknown.
        /// </summary>
        public const int MilisecondsBeetweenProcessChecking = 250;
        public const int MaxUnknownProcessStateRetries = 5;

        public readonly static IDictionary<BridaNiaPlatform, string> PingPageNames = new Dictionary<BridaNiaPlatform, string>
        {
            { BridaNiaPlatform.AspNet, "_ping.aspx" },
            { BridaNiaPlatform.JSF2, "_ping.jsf" }            
        };

        public readonly static IDictionary<string, string> DBKindSchemaName = new Dictionary<string, string>
        { 
            {DBMSType.Oracle.ToString(), "schema" },
            {DBMSType.SQLServer.ToString(), "schema"},
            {DBMSType.Sybase.ToString(), "catalog" }
        };

        public readonly static string[] ValidPingResponses = new string[] { "BridaNia HubEdition is running", "BridaNia Platform Server is running" };
    }

    public static class ServerProcessOrchestrationUtils
    {

        /// <summary>
        /// True only for an Event whose text equals "finish", ignoring case.
        /// </summary>
        public static bool IsFinishMessage(this IMessage message)
        {
            return message.Type == MessageType.Event && message.MessageDefinition.Message.EqualsIgnoreCase(ServerProcessOrchestrationConstants.FinishMessage);
        }


        /// <summary>
        /// Only the first message is read. Empty input, or a first message of "Unknown" in any
        /// case, gives null. "False" in any case gives false. Any other text gives true, so
        /// "Compiling" yields true.
        /// </summary>
        public static bool? CheckProcess(IEnumerable<IMessage> msgs)
        {
            if (msgs.IsEmpty())
            {
                return null;
            }

            var message = msgs.First().MessageDefinition.Message;

            var unknownState = message.EqualsIgnoreCase(ServerProcessOrchestrationConstants.UnknownCompilationState);
            if (unknownState)
            {
                return null;
            }

            return !message.EqualsIgnoreCase(bool.FalseString);
        }

    }
}
