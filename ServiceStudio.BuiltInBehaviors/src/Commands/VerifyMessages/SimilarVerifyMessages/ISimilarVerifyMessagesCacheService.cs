/*
 * Contract for a cache, keyed by eSpace instance id, object key and parameter name, that records
 * whether more than one similar verify message exists. It has methods to read and store that flag,
 * to invalidate against a list of messages, and to drop one eSpace.
 */
using System;
using System.Collections.Generic;
using BridaNia.ObjectKeys;
using ServiceStudio.Verify;

namespace ServiceStudio.Commands.VerifyMessages.SimilarVerifyMessages
{
    public interface ISimilarVerifyMessagesCacheService
    {
        void RemoveESpaceFromCache(Guid eSpaceInstanceId);

        void InvalidateIfNeeded(Guid eSpaceInstanceId, IEnumerable<VerifyMessage> messages);

        bool TryCheckIfItHasMoreThanOneSimilarVerifyMessage(Guid eSpaceInstanceId, ObjectKey key, string parameterName, out bool hasMoreThanOne);

        void SetHasMoreThanOneSimilarVerifyMessage(Guid eSpaceInstanceId, ObjectKey key, string parameterName, bool hasMoreThanOne);
    }
}
