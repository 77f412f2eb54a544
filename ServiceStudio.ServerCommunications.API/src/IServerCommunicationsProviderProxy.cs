/*
 * Contract for the provider that IServerCommunications.Clone takes: it exposes a REST service,
 * login information and a message-id lookup alongside the same wrapper, message, logging, session
 * and logger members.
 */
using BridaNia.Communication.Identity;
using BridaNia.Communication.Identity.Login;
using BridaNia.Communication.Rest;
using BridaNia.RuntimeCommon;
using ServiceStudio.Common;
using ServiceStudio.Common.Observability;
using System;
using System.Threading.Tasks;
using BridaNia.Communication.Identity.Exceptions;

namespace ServiceStudio.ServerCommunications.API
{
    public interface IServerCommunicationsProviderProxy
    {
        IRestService RestService { get; }
        IExtendedLoginInfo LoginInfo { get; }
        /// <summary>
        /// Turns a CommunicationsMessage such as ServerApiModuleNotFound into a MessageId, the type
        /// taken by the second and third ShowPlatformServerMessage overloads.
        /// </summary>
        MessageId GetMessageId(CommunicationsMessage communicationsMessage);

        /// <summary>
        /// The three authenticated overloads differ only in the delegate: Action returns nothing,
        /// Func returns a result, and a Func of Task gives an awaitable result.
        /// </summary>
        void SafeDoAuthenticatedOperation(ILoginInfoBase loginInfo, Action operation);
        ResultType SafeDoAuthenticatedOperation<ResultType>(ILoginInfoBase loginInfo, Func<ResultType> operation);
        Task<ResultType> SafeDoAuthenticatedOperationAsync<ResultType>(ILoginInfoBase loginInfo, Func<Task<ResultType>> operation);
        ResultType SafeDo<ResultType>(Func<ResultType> operation);

        bool ShowPlatformServerMessage(MessageDefinition messageDefinition);

        void ShowPlatformServerMessage(MessageId messageId, string[] msgParams);
        void ShowPlatformServerMessage(MessageId messageId, string hostname, string message);
        void LogException(Exception exception);
        void ExpireSession(IdentityServiceException identityServiceException);
        void ShowIdentityServiceError(IdentityServiceException ex);

        ILogger CreateLoggerForFeature(string feature);
    }
}
