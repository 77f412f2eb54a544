/*
 * Caches, per eSpace instance id, whether an (object key, parameter name) pair has more than one
 * similar verify message, covering the unused-argument and unused-event-handler message kinds. The
 * shared instance is built lazily from a factory registered through SetInstance.
 * InvalidateIfNeeded clears an eSpace's entries whenever its current set of relevant messages no
 * longer matches the cached keys. Lookups for an unknown eSpace register an empty cache for it and
 * report a miss.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using ServiceStudio.Verify;

namespace ServiceStudio.Commands.VerifyMessages.SimilarVerifyMessages;

public class SimilarVerifyMessagesCacheService : ISimilarVerifyMessagesCacheService
{
    static readonly object Padlock = new();

    /// <summary>
    /// Outer key is the eSpace instance id; the inner bool records whether more than one similar
    /// message exists for that object and parameter.
    /// </summary>
    readonly ConcurrentDictionary<Guid, ConcurrentDictionary<(ObjectKey objectKey, string parameterName), bool>> similarMessagesCache = new();

    static Func<ISimilarVerifyMessagesCacheService>? constructor;
    static ISimilarVerifyMessagesCacheService? instance;

    /// <summary>
    /// A new array is built on every access; only these four message ids take part in invalidation.
    /// </summary>
    static VerifyMessageId[] RelevantTypes => new VerifyMessageId[] { VerifyMessageId.UnusedArgument,
        VerifyMessageId.UnusedPlaceholderArgument,
        VerifyMessageId.UnusedReferenceParameterArgument,
        VerifyMessageId.UnusedEventHandler };

    public static ISimilarVerifyMessagesCacheService Instance
    {
        get
        {
            // Fast path once the factory has been consumed; if SetInstance was never called, this
            // returns null.
            if (constructor == null) return instance!;

            lock (Padlock)
            {
                // Checked again under the lock because another thread may already have run and
                // cleared the factory.
                if (constructor != null) instance = constructor();
                constructor = null;
            }

            return instance;
        }
    }

    /// <summary>
    /// Registering a new factory after first use replaces the instance on the next Instance read.
    /// </summary>
    public static void SetInstance(Func<ISimilarVerifyMessagesCacheService> ctor)
    {
        lock (Padlock)
        {
            constructor = ctor;
        }
    }

    public void RemoveESpaceFromCache(Guid eSpaceInstanceId)
    {
        _ = similarMessagesCache.Remove(eSpaceInstanceId, out _);
    }

    public void InvalidateIfNeeded(Guid eSpaceInstanceId, IEnumerable<VerifyMessage> messages)
    {
        if (!similarMessagesCache.TryGetValue(eSpaceInstanceId, out ConcurrentDictionary<(ObjectKey objectKey, string parameterName), bool> eSpaceCache))
        {
            TryAddESpace(eSpaceInstanceId);
            return;
        }

        // The key pairs each relevant message's resolved object key, null if it cannot be
        // resolved, with its second parameter, or an empty string when there are fewer than two
        // parameters.
        HashSet<(ObjectKey? objectKey, string parameterName)> currentMessages = messages.Where(m => m != null && m.MessageId != null && RelevantTypes.Contains(m.MessageId)).Select(m => (m.ObjectIdentifier?.TryGetAbstractObject()?.Key!, m.MessageParameters != null && m.MessageParameters.Length > 1 ? m.MessageParameters[1] : string.Empty)).ToHashSet();

        // Only key sets are compared. For example, if one UnusedArgument message disappears, the
        // sets differ and the whole eSpace cache is cleared; the cached bool values alone never
        // cause a clear.
        if (!eSpaceCache.Keys.ToHashSet().SetEquals(currentMessages))
        {
            eSpaceCache.Clear();
        }
    }

    public bool TryCheckIfItHasMoreThanOneSimilarVerifyMessage(Guid eSpaceInstanceId, ObjectKey key, string parameterName, out bool hasMoreThanOne)
    {
        hasMoreThanOne = false;

        if (!similarMessagesCache.TryGetValue(eSpaceInstanceId, out ConcurrentDictionary<(ObjectKey objectKey, string parameterName), bool> eSpaceInstanceCache))
        {
            TryAddESpace(eSpaceInstanceId);

            return false;
        }

        // A null key or an empty parameter name is treated as a miss.
        if (key == null || parameterName.IsEmpty())
        {
            return false;
        }

        return eSpaceInstanceCache.TryGetValue((key, parameterName), out hasMoreThanOne);
    }

    public void SetHasMoreThanOneSimilarVerifyMessage(Guid eSpaceInstanceId, ObjectKey key, string parameterName, bool hasMoreThanOne)
    {
        if (!similarMessagesCache.TryGetValue(eSpaceInstanceId, out ConcurrentDictionary<(ObjectKey objectKey, string parameterName), bool> eSpaceInstanceCache))
        {
            eSpaceInstanceCache = TryAddESpace(eSpaceInstanceId);
        }

        if (eSpaceInstanceCache != null)
        {
            // The indexer overwrites any earlier value for the same key.
            eSpaceInstanceCache[(key, parameterName)] = hasMoreThanOne;
        }
    }

    ConcurrentDictionary<(ObjectKey objectKey, string parameterName), bool>? TryAddESpace(Guid eSpaceInstanceId)
    {
        ConcurrentDictionary<(ObjectKey objectKey, string parameterName), bool> eSpaceInstanceCache = new();

        // TryAdd fails if another thread added the eSpace first. In that case this returns null,
        // and SetHasMoreThanOneSimilarVerifyMessage skips its write.
        return !similarMessagesCache.TryAdd(eSpaceInstanceId, eSpaceInstanceCache) ? null : eSpaceInstanceCache;
    }
}
