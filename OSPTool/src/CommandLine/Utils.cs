/*
 * Connects the command-line flow to the Solutions web-service wrapper: handshake, start a publish,
 * then gather its messages. A batch is a PublishMessages list whose element 0 is a header carrying
 * "lastId|state" in ExtraInfo, with the body after it. Every helper builds its own wrapper from
 * the login host, so no connection state is shared between calls. Publish, PublishRunning and
 * PublishWithoutConfiguration all finish by collecting messages from id 0 with waiting on.
 */
using System;
using System.Collections.Generic;
using BridaNia.Communication;
using BridaNia.HubEdition.OSPTool.WebServices.Abstraction;
using BridaNia.RuntimeCommon;
using BridaNia.RuntimeCommon.ObfuscationProperties;
using BridaNia.ThirdParty;
using DBCatalogMapping = BridaNia.HubEdition.OSPTool.WebServices.Abstraction.DBCatalogMapping;

namespace BridaNia.HubEdition.OSPTool.CommandLine
{
    [DoNotObfuscateType]
    static partial class Utils
    {

        public static string MakeUrl(HostInfo hostInfo)
        {
            return String.Format(Solutions.ADDRESS_TEMPLATE, hostInfo.Scheme, hostInfo.Host);
        }

        public static HEMessage Handshake(LoginInfo login)
        {
            var webServices = WebServicesFactory.New(Solutions.ADDRESS_TEMPLATE, login.Host);
            string error;
            var handshakeOk = webServices.Handshake(login.Username, login.Password, Assembly.Version,
                PACKAGE_VERSION,
                out error);
            // A refused handshake becomes an Error-typed message with the server's error text as
            // its detail; success returns the shared CreateSuccess message.
            if (!handshakeOk)
                return new HEMessage("HandshakeFailed", "Handshake failed", HEMessageType.Error).AddDetail(error);
            return HEMessage.CreateSuccess;

        }

        /// <summary>
        /// Element 0 is always treated as the header and the remaining elements as the body.
        /// </summary>
        public class PublishMessages : List<HEMessage>
        {

            public HEMessage ExtractHeader()
            {
                // On an empty list the indexer throws, so every property that reads the header
                // needs at least one element.
                return this[0];
            }

            public IEnumerable<HEMessage> Messages
            {
                get
                {
                    // Copies elements 1 to Count-1 into a new list, so a batch holding only its
                    // header yields an empty sequence.
                    var messages = new List<HEMessage>();
                    for (int i = 1; i < Count; i++)
                    {
                        messages.Add(this[i]);
                    }
                    return messages;
                }
            }

            public int LastMessageId
            {
                get
                {
                    // Takes the part of ExtraInfo before the first '|', e.g. "42|running" gives
                    // 42, while State below gives "running".
                    return ExtractHeader().ExtraInfo.SplitOneOnFirst('|').First.toInteger();
                }
            }

            public string State
            {
                get
                {
                    return ExtractHeader().ExtraInfo.SplitOneOnFirst('|').Second;
                }
            }

            public int ErrorCount {
                get {
                    // Counts only body messages; the header never adds to the error total.
                    return Messages.FilterAndCount(HEMessageType.Error);
                }
            }

            public int LicenseErrorCount {
                get
                {
                    return Messages.FilterAndCount(HEMessageType.Error, "licensing");
                }
            }
            public int BrokenReferenceCount
            {
                get
                {
                    return Messages.FilterAndCount(HEMessageType.Warning, "brokenreference");
                }
            }

        /// <summary>
        /// The given message becomes the header, so the resulting batch has an empty Messages and
        /// an ErrorCount of zero.
        /// </summary>
        public static PublishMessages FromErrorMessage(HEMessage handshake)
            {
                return new PublishMessages { handshake };
            }
        }



        public static PublishMessages PublishRunning(LoginInfo login, bool cleanPublish, out int solutionPubId)
        {
            var webServices = WebServicesFactory.New(Solutions.ADDRESS_TEMPLATE, login.Host);
            // Starts the publish under the fixed name "Running", then waits for its messages from
            // the beginning.
            webServices.PublishRunning(login.Username, login.Password, "Running", cleanPublish, out solutionPubId);
            return GetAllMessages(login, webServices, solutionPubId);
        }

        public static PublishMessages Publish(LoginInfo login, string ospPath, bool justUpload, bool cleanPublish, bool isInteractive, 
            DBCatalogMapping[] catalogMap, string reuseTablesOnMove,
            out int solutionPubId, out string uid, out int packSchemaVersion, out bool needsConfiguration)
        {
            var webServices = WebServicesFactory.New(Solutions.ADDRESS_TEMPLATE, login.Host);
            // The whole file is read into memory and sent along with its file name only, without
            // the directory part.
            webServices.Publish(login.Username, login.Password,
                IOExtensions.ReadAllBytes(ospPath),
                System.IO.Path.GetFileName(ospPath),
                justUpload,
                cleanPublish, isInteractive, 
                catalogMap,
                reuseTablesOnMove,
                out solutionPubId,
                out uid,
                out packSchemaVersion,
                out needsConfiguration);
            return GetAllMessages(login, webServices, solutionPubId);
        }

        public static PublishMessages PublishWithoutConfiguration(LoginInfo login, bool justUpload, bool cleanPublish, bool isInteractive, int SolutionPubId, string PackUID, int PackSchemaVersion, string reuseTablesOnMove)
        {
            var webServices = WebServicesFactory.New(Solutions.ADDRESS_TEMPLATE, login.Host);
            // Takes the publication id, pack UID and schema version that Publish returns through
            // its out parameters.
            webServices.PublishWithoutConfiguration(login.Username, login.Password, justUpload, cleanPublish, isInteractive, SolutionPubId, PackUID, PackSchemaVersion, reuseTablesOnMove);
            return GetAllMessages(login, webServices, SolutionPubId);
        }

        private static PublishMessages GetAllMessages(LoginInfo login, Solutions webServices, int solutionPubId)
        {
            // Starting from id 0 with waiting on gathers every message of the publication until it
            // finishes or times out.
            return GetPublishMessages(login, webServices, true, solutionPubId, 0);
        }

        public static PublishMessages GetPublishMessages(LoginInfo login, bool waitForCompletion, int solutionPublicationId, int lastSeenMessageId)
        {
            // Public overload used by the polling loop in Command; it creates its own wrapper for
            // this single call.
            var service = WebServicesFactory.New(Solutions.ADDRESS_TEMPLATE, login.Host);
            return GetPublishMessages(login, service, waitForCompletion, solutionPublicationId, lastSeenMessageId);
        }

        private static PublishMessages GetPublishMessages(LoginInfo login, Solutions webServices, bool waitForCompletion, 
            int solutionPublicationId, int lastSeenMessageId)
        {

            // With waiting on, it keeps fetching from the last id seen until the state is done or
            // error or ASYNC_TIMEOUT_SEC elapses, so batches accumulate in one list under the
            // latest header; without waiting, it makes a single fetch.
            var messages = new PublishMessages();
            // The timeout is checked only after a fetch, so at least one fetch always happens and
            // a slow fetch can run past the limit.
            var startTime = DateTime.Now;
            do
            {
                var txt = webServices.GetMessages(login.Username,
                    login.Password,
                    solutionPublicationId,
                    lastSeenMessageId);
                var lastMessagesList = new PublishMessages();
                lastMessagesList.AddRange(txt.ToHEMessageArrayList());
                // The first batch is kept whole; later ones replace the header and append only
                // their body. Example: "5|running" with five messages, then "8|done" with three,
                // leaves header "8|done" and eight body messages.
                if (messages.Count == 0)
                {
                    messages.AddRange(lastMessagesList);
                }
                else
                {
                    // A later fetch that returns no elements would make ExtractHeader throw here.
                    messages[0] = lastMessagesList.ExtractHeader();
                    messages.AddRange(lastMessagesList.Messages);
                }
                OSTrace.Debug("LastSeenMessageId: " + lastSeenMessageId);
                if (!waitForCompletion)
                    break;
                // The id advances only in waiting mode, so the trace above logs the id used for
                // the fetch just made.
                lastSeenMessageId = lastMessagesList.LastMessageId;
                var state = lastMessagesList.State;
                // Only the exact, case-sensitive strings "done" and "error" end the wait.
                if (state == "done" || state == "error")
                    break;
            } while (TimeSpan.FromSeconds(ASYNC_TIMEOUT_SEC) > DateTime.Now - startTime);
            // The header keeps the "lastId|state" ExtraInfo of the latest batch.
            return messages;
        }
    }
}
