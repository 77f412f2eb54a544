/*
 * Converts ServerOperationState values to and from their enum-name strings, with Enum.Parse
 * throwing for a null, empty or unknown id. It also classifies which states count as completed.
 */
using BridaNia.RuntimeCommon;
using System;

namespace ServiceStudio.Presenter
{
    public static class ServerOperationStateExtensions
    {
        public static string GetServerOperationStateMetaEntityStaticRecordId(this ServerOperationState serverOperationState)
        {
            return serverOperationState.ToString();
        }

        public static ServerOperationState WithServerOperationStateMetaEntityStaticRecordId(string id)
        {
            return (ServerOperationState)Enum.Parse(typeof(ServerOperationState), id);
        }

        public static bool IsServerOperationCompleted(this ServerOperationState serverOperationState)
        {
            // Completed covers both successful end states and the failure state; every other state
            // counts as not completed.
            return serverOperationState.IsOneOf(ServerOperationState.CompletedWithSuccessNotOpenedInBrowser,
                                                ServerOperationState.CompletedWithSuccessOpenedInBrowserOrClosed,
                                                ServerOperationState.CompletedWithFailure);
        }
    }
}
