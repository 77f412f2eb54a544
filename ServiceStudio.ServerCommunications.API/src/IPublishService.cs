/*
 * Contract for the publish flow: comparing a module with the server version, uploading modules,
 * extensions and solutions, starting and checking publishes, and reading commit and operation
 * history.
 */
using BridaNia.Communication;
using BridaNia.Communication.ServiceCenter;
using BridaNia.Model;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using System;
using System.Collections.Generic;

namespace ServiceStudio.ServerCommunications.API
{
    public interface IPublishService
    {
        PublishedVersionResult CheckAgainstServerVersion(IESpace eSpace, bool catalogIdNeeded, bool conflictCheckNeeded, int lastSolvedConflictVersion);

        IEnumerable<IMessage> PushProducerToConsumer(IESpace producer, string consumerESpaceName);

        IEnumerable<IMessage> UploadAndPublishExtension(byte[] @extension, string commitMessage, ObjectKey applicationKey, out int extensionId, out int extensionVersionId);

        Pair<IEnumerable<ModuleInfo>, IEnumerable<ModuleInfo>> ListCommits(int eSpacesStartVersion, int extensionsStartVersion, DateTime startDate);

        void ChangeCommitMessage(int eSpaceVersionId, string newCommitMessage);

        IEnumerable<DeveloperOperationInfo> GetDeveloperOperations(DateTime startDate);

        IEnumerable<DatabaseCatalogInfo> GetCatalogs();

        void RegisterOperation(IESpace eSpace, object operationType);

        /// <summary>
        /// The solutionPublishId returned here is the id that CheckSolutionPublish takes.
        /// </summary>
        IEnumerable<IMessage> PublishSolution(byte[] fileBytes, string filename, out int solutionPublishId, out string packUID, out bool needsConfiguration);

        /// <summary>
        /// The int lastMessageId out value can be passed back as lastSeenMessageId on the next
        /// call.
        /// </summary>
        void CheckSolutionPublish(int solutionPublishId, int lastSeenMessageId, out IEnumerable<IMessage> msgs, out int lastMessageId);

        CheckPublishResult CheckPublish(IPublishRequestResult publishRequestResult);

        PublishResult Start1CP(ModuleVersion moduleVersion, PublishOptions options);

        /// <summary>
        /// Besides the messages, this hands back eSpaceId, versionId and existsWithDifferentKey
        /// through out parameters, which every implementation must assign before it returns.
        /// </summary>
        IEnumerable<IMessage> Upload(byte[] eSpaceBytes, int catalogId, string commitMessage, ObjectKey applicationKey, bool replaceIfDifferentKey, out int eSpaceId, out int versionId, out bool existsWithDifferentKey);

        IEnumerable<IMessage> UploadNeeded(IESpace eSpace, out bool needs, out int eSpaceId, out int equalVersionId, out int runningVersionId);
    }
}
