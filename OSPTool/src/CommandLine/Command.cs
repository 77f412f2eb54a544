/*
 * Drives a command-line publish as a lazily evaluated stream of message batches. The handshake is
 * checked first, and a failure yields one error batch and ends. On success it starts the publish,
 * yields the collected batch, then keeps polling for newer messages every three seconds.
 */
using System.Collections.Generic;
using System.Threading;
using BridaNia.Communication;
using BridaNia.HubEdition.OSPTool.WebServices.Abstraction;
using BridaNia.RuntimeCommon;

namespace BridaNia.HubEdition.OSPTool.CommandLine
{
    internal static class Command
    {
        internal static IEnumerable<Utils.PublishMessages> PublishRunning(LoginInfo login, bool clean) {
            // Because the methods are iterators, the handshake and every web call run only as the
            // caller enumerates, not when the method is called.
            var handshake = Utils.Handshake(login);

            if (handshake.Type != HEMessageType.OK) {
                yield return Utils.PublishMessages.FromErrorMessage(handshake);
            } else {
                int solutionPubId;
                var messages = Utils.PublishRunning(login,  clean, out solutionPubId);
                yield return messages;

                // This loop has no exit of its own, so the enumeration is endless and the caller
                // decides when to stop pulling batches.
                while (true) { 
                    // Each poll starts after the previous batch's LastMessageId, so only newer
                    // messages come back, and waitForCompletion false makes it a single fetch.
                    messages = Utils.GetPublishMessages(login, false, solutionPubId, messages.LastMessageId);
                    yield return messages;
                    Thread.Sleep(3000);
                }
            }
        }

        internal static IEnumerable<Utils.PublishMessages> Publish(LoginInfo login, string ospPath, bool clean, DBCatalogMapping[] catalogMappings, string reuseTablesOnMove)
        {
            var handshake = Utils.Handshake(login);

            if (handshake.Type != HEMessageType.OK)
            {
                yield return Utils.PublishMessages.FromErrorMessage(handshake);
            }
            else
            {
                int solutionPubId;
                string packUid;
                int packSchemaVersion;
                bool needsConfiguration;

                // justUpload and isInteractive are passed as false, and of the out values only
                // solutionPubId is used afterwards.
                var messages = Utils.Publish(login,
                    ospPath,  
                    false, 
                    clean, 
                    false, 
                    catalogMappings,
                    reuseTablesOnMove,
                    out solutionPubId, out packUid, out packSchemaVersion,out needsConfiguration);
                
                yield return messages;
                
                while (true)
                {
                    messages = Utils.GetPublishMessages(login, false, solutionPubId, messages.LastMessageId);
                    yield return messages;
                    Thread.Sleep(3000);
                }
            }
        }
    }

}
