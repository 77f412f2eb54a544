/*
 * Implements the publish operations against Service Center's SOAP API, each wrapped in
 * SafeDoAuthenticatedOperation with the login user name and secret. CheckAgainstServerVersion
 * sends the module key and its version history with the current hash appended. It returns the
 * catalog id, fragments, publish id and a copied version comparison. Start1CP converts API types
 * to Service Center types for a one-click publish and converts the server's answer back.
 * CheckPublish reports completion and messages for one publish version.
 */
using BridaNia.Communication;
using BridaNia.Communication.Identity.Login;
using BridaNia.Communication.ServiceCenter;
using BridaNia.ObjectKeys;
using BridaNia.Model;
using System;
using System.Collections.Generic;
using BridaNia.Model.Implementation.Oml;
using ServiceStudio.Hashes;
using ServiceStudio.Model;
using ServiceStudio.ServerCommunications.API;
using BridaNia.RuntimeCommon;

namespace ServiceStudio.ServerCommunications.ServiceCenter
{
    /// <summary>
    /// Only the version check, publish polling and one-click publish work. Every other operation
    /// throws NotImplementedException.
    /// </summary>
    public class PublishService : ServiceCenterService, IPublishService
    {
        public PublishService(ServiceCenterCommunications serverCommunicationsBridge) : base(serverCommunicationsBridge) { }

        /// <summary>
        /// catalogIdNeeded, conflictCheckNeeded and lastSolvedConflictVersion are passed to the
        /// server unchanged. This method only shapes the request and copies the reply.
        /// </summary>
        public PublishedVersionResult CheckAgainstServerVersion(IESpace eSpace, bool catalogIdNeeded, bool conflictCheckNeeded, int lastSolvedConflictVersion)
        {
            // Requires the concrete ESpace type. Any other IESpace makes concreteEspace null, and
            // the calls below then throw.
            var concreteEspace = eSpace as ESpace;

            // The current SHA1 hash is appended to the local version history, so the server
            // compares against history that includes the unsaved state.
            byte[] historyBinary = VersionHistoryHelper.AddVersion(concreteEspace.GetVersionsBinary(), concreteEspace.GetHash(HashType.General));
            
            // -1 stays as the catalog id when the server does not fill it.
            int catalogIdResult = -1;
            // These stay null if the call does not assign them. Fragments and PublishId then come
            // back as null.
            IPublishVersionComparison versionComparisonResult = null;
            string fragmentsResult = null;
            string publishIdResult = null;

            // The call's out parameters are written into the locals above, so they hold the
            // server's values only after this returns.
            ServerCommunications.SafeDoAuthenticatedOperation(LoginInfo, () =>
            {
                ServerCommunications.ServiceCenterApi.CheckPublishedVersion(
                    LoginInfo.UserName, LoginInfo.GetSecretForWebServiceRequest(),
                    catalogIdNeeded,
                    conflictCheckNeeded,
                    concreteEspace.Key.DatabaseValue(),
                    lastSolvedConflictVersion,
                    historyBinary,
                    out catalogIdResult, out versionComparisonResult, out fragmentsResult, out publishIdResult);
            });

            // Throws if the server returned no comparison result.
            PublishedVersionComparison psv = new PublishedVersionComparison
            {
                LastServerVersion = versionComparisonResult.LastServerVersion,
                LastUploadDateTime = versionComparisonResult.LastUploadDateTime,
                LastUploadUser = versionComparisonResult.LastUploadUser,
                Result = versionComparisonResult.Result
            };

            // Example: if the server leaves the catalog id at -1, CatalogId is -1. Fragments and
            // PublishId are passed through as the server's strings.
            return new PublishedVersionResult
            {
                CatalogId = catalogIdResult,
                Fragments = fragmentsResult,
                PublishId = publishIdResult,
                VersionComparison = psv
            };
        }

        /// <summary>
        /// This and the other methods below that throw NotImplementedException cannot be reached
        /// from IPublishService callers without an exception.
        /// </summary>
        public IEnumerable<IMessage> PushProducerToConsumer(IESpace producer, string consumerESpaceName)
        {
            throw new NotImplementedException();
        }

        public IEnumerable<IMessage> UploadAndPublishExtension(byte[] extension, string commitMessage, ObjectKey applicationKey, out int extensionId, out int extensionVersionId)
        {
            throw new NotImplementedException();
        }

        public Pair<IEnumerable<API.ModuleInfo>, IEnumerable<API.ModuleInfo>> ListCommits(int eSpacesStartVersion, int extensionsStartVersion, DateTime startDate)
        {
            throw new NotImplementedException();
        }

        public void ChangeCommitMessage(int eSpaceVersionId, string newCommitMessage)
        {
            throw new NotImplementedException();
        }

        public IEnumerable<DeveloperOperationInfo> GetDeveloperOperations(DateTime startDate)
        {
            throw new NotImplementedException();
        }

        public IEnumerable<DatabaseCatalogInfo> GetCatalogs()
        {
            throw new NotImplementedException();
        }

        public void RegisterOperation(IESpace eSpace, object operationType)
        {
            throw new NotImplementedException();
        }

        public IEnumerable<IMessage> PublishSolution(byte[] fileBytes, string filename, out int solutionPublishId, out string packUID, out bool needsConfiguration)
        {
            throw new NotImplementedException();
        }

        public void CheckSolutionPublish(int solutionPublishId, int lastSeenMessageId, out IEnumerable<IMessage> msgs, out int lastMessageId)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Polls one publish by its VersionId. The caller repeats this until Completed is true.
        /// </summary>
        public CheckPublishResult CheckPublish(IPublishRequestResult publishRequestResult)
        {
            // Starts as false and becomes the server's completion flag once the call below assigns
            // its out parameter.
            bool tempCompleted = default;

            // The server returns the message array directly and reports completion through the out
            // parameter. Both belong to the version named by publishRequestResult.VersionId.
            IMessage[] msgs = ServerCommunications.SafeDoAuthenticatedOperation(
                LoginInfo,
                () => ServerCommunications.ServiceCenterApi.CheckPublishAsync(LoginInfo.UserName,
                LoginInfo.GetSecretForWebServiceRequest(),
                publishRequestResult.VersionId,
                out tempCompleted));

            // Messages holds the array exactly as returned. Completed tells the caller whether to
            // poll again.
            return new CheckPublishResult
            {
                Completed = tempCompleted,
                Messages = msgs
            };
        }

        /// <summary>
        /// Converts to and from the Service Center types around a single authenticated call. A null
        /// moduleVersion or options will fail during conversion.
        /// </summary>
        public API.PublishResult Start1CP(API.ModuleVersion moduleVersion, API.PublishOptions options)
        {
            // ToModuleVersion and ToPublishOptions run inside the lambda, so a conversion failure
            // happens within the authenticated operation. ToPublishResult runs afterwards on
            // whatever SafeDoAuthenticatedOperation returns.
            return ServerCommunications.SafeDoAuthenticatedOperation(
                LoginInfo,
                () => ServerCommunications.ServiceCenterApi.Start1CP(
                LoginInfo.UserName,
                LoginInfo.GetSecretForWebServiceRequest(),
                moduleVersion.ToModuleVersion(),
                options.ToPublishOptions())).ToPublishResult();
        }

        /// <summary>
        /// Like the other methods here that are not implemented, this sets no out values and throws
        /// on every call.
        /// </summary>
        public IEnumerable<IMessage> Upload(byte[] eSpaceBytes, int catalogId, string commitMessage, ObjectKey applicationKey, bool replaceIfDifferentKey, out int eSpaceId, out int versionId, out bool existsWithDifferentKey)
        {
            throw new NotImplementedException();
        }

        public IEnumerable<IMessage> UploadNeeded(IESpace eSpace, out bool needs, out int eSpaceId, out int equalVersionId, out int runningVersionId)
        {
            throw new NotImplementedException();
        }

        public bool IsApplicationPublished(IESpace eSpace)
        {
            throw new NotImplementedException();
        }
    }
}
