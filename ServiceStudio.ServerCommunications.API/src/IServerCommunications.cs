/*
 * Contract for running server operations through wrapper methods and for showing server messages,
 * logging and expiring sessions. SafeDo wraps any operation, and the SafeDoAuthenticatedOperation
 * overloads also take login information, in forms for actions, results and tasks. Clone builds an
 * instance from an IServerCommunicationsProviderProxy, which has a same-signature member for each
 * one here except Clone; there, ShowIdentityError is named ShowIdentityServiceError.
 */
using BridaNia.Communication.Identity;
using BridaNia.Communication.Identity.Exceptions;
using BridaNia.Communication.Identity.Login;
using BridaNia.RuntimeCommon;
using ServiceStudio.Common;
using ServiceStudio.Common.Observability;
using System;
using System.Threading.Tasks;

namespace ServiceStudio.ServerCommunications.API
{
    public interface IServerCommunications
    {
        IExtendedLoginInfo LoginInfo { get; }

        // Safe operations

        ResultType SafeDo<ResultType>(Func<ResultType> operation);

        void SafeDoAuthenticatedOperation(ILoginInfoBase loginInfo, Action operation);

        ResultType SafeDoAuthenticatedOperation<ResultType>(ILoginInfoBase loginInfo, Func<ResultType> operation);

        Task<ResultType> SafeDoAuthenticatedOperationAsync<ResultType>(ILoginInfoBase loginInfo, Func<Task<ResultType>> operation);

        // Utility operations

        bool ShowPlatformServerMessage(MessageDefinition messageDefinition);

        /// <summary>
        /// Unlike the MessageDefinition overload, which returns a bool, this overload and the next
        /// one return no value.
        /// </summary>
        void ShowPlatformServerMessage(MessageId messageId, String[] msgParams);

        void ShowPlatformServerMessage(MessageId messageId, string hostname, string message);

        void LogException(Exception exception);

        void ExpireSession(IdentityServiceException identityServiceException);

        ILogger CreateLoggerForFeature(string feature);
        IServerCommunications Clone(IServerCommunicationsProviderProxy serverCommunicationsProviderProxy);

        void ShowIdentityError(IdentityServiceException ex);
    }
}
