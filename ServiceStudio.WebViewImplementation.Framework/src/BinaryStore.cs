using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using ReactViewControl;
using BridaNia.RuntimeCommon;
using ServiceStudio.View;

namespace ServiceStudio.WebViewImplementation.Framework
{
    /// <summary>
    /// Serves binary content to views by content hash while letting owners be collected. A timer
    /// drops hashes whose owners are all gone.
    /// </summary>
    internal class BinaryStore : BaseStore, IDisposable
    {
        private readonly Timer cleanUpTimer;
        protected override string ResourceType { get { return "binary"; } }

        /// <summary>
        /// Reverse lookup from content hash to the owners holding that content. Several owners may
        /// share one hash.
        /// </summary>
        private readonly ConcurrentDictionary<string, HashSet<WeakReference>> binaryKeyToObjectReferences = new ConcurrentDictionary<string, HashSet<WeakReference>>();
        /// <summary>
        /// Keyed weakly by owner, so an entry vanishes once its owner is collected. Live
        /// weak-reference targets are resolved against this table.
        /// </summary>
        private readonly ConditionalWeakTable<object, ViewResource> store = new ConditionalWeakTable<object, ViewResource>();

        static readonly TimeSpan CleanUpPeriod = TimeSpan.FromMinutes(5);

        public BinaryStore()
        {
            // First cleanup runs five minutes after construction, then every five minutes.
            cleanUpTimer = new Timer(OnCleanUpRequested, null, CleanUpPeriod, CleanUpPeriod);
        }

        public void RegisterView(ExtendedReactView view)
        {
            view.CustomResourceRequested += GetContentStreamFor;
        }

        public string GetBinaryPath(byte[] content)
        {
            // The path only names the content. A request resolves only while some live owner has
            // stored the same bytes through StoreContent.
            return Preamble + content.GetHashKey();
        }

        public void StoreContent<TOwner>(TOwner objectReference, byte[] binaryContent, string extension) where TOwner : class
        {
            string binaryKey = binaryContent.GetHashKey();
            WeakReference wekRef = new WeakReference(objectReference);

            // The per-hash HashSet is not thread-safe, and the cleanup timer touches it from
            // another thread under this same lock.
            lock (binaryKeyToObjectReferences)
            {
                if (store.TryGetValue(objectReference, out ViewResource viewResource)) // we already have an instance with this identity
                {
                    // The old hash is recomputed from the stored bytes rather than kept.
                    string oldBinaryKey = viewResource.Binary.GetHashKey();

                    // Reference was already given the same exact content
                    // We don't need to do a thing
                    if (oldBinaryKey == binaryKey)
                        return;

                    // Reference is changing it's content, we need to update reverse-ordered lookup table

                    store.Remove(objectReference);

                    // Deletes reference from the binaryKey list of references
                    CleanObjectReference(oldBinaryKey, objectReference);
                }

                // We need to associate binaryKeys to lookup lists of references
                // If first time we have this binaryKey, create new lookup list
                if (!binaryKeyToObjectReferences.TryGetValue(binaryKey, out HashSet<WeakReference> binaryKeyReferences))
                {
                    // The set compares by target, so storing the same owner twice under one hash
                    // keeps a single entry.
                    binaryKeyReferences = new HashSet<WeakReference>(WeakReferenceComparer);

                    binaryKeyToObjectReferences.TryAdd(binaryKey, binaryKeyReferences);
                }

                // We add reference to lookup list
                binaryKeyReferences.Add(wekRef);

                // We store this combination of context & content
                store.Add(objectReference, new ViewResource(binaryContent, extension));
            }
        }

        /// <summary>
        /// Returns the content of the first live owner found under the hash. All owners under a
        /// hash stored the same bytes.
        /// </summary>
        protected override ViewResource GetContentStreamFor(string binaryKey, IEnumerable<KeyValuePair<string, string>> options)
        {
            if (!binaryKeyToObjectReferences.TryGetValue(binaryKey, out HashSet<WeakReference> references))
                return null;

            object objectReferenceInvolved = null;
            List<WeakReference> referencesSnapshot;
            lock (binaryKeyToObjectReferences)
            {
                referencesSnapshot = references.ToList();
            }
            foreach (WeakReference wekRef in referencesSnapshot)
            {
                objectReferenceInvolved = wekRef.Target;

                // First reference that's alive wins
                if (objectReferenceInvolved != null)
                    break;
            }

            // We don't have any reference for the requested key or just the window got closed?
            if (objectReferenceInvolved == null || !store.TryGetValue(objectReferenceInvolved, out ViewResource viewResource))
            {
                // Change with a zero due time runs a cleanup now and restarts the period. Once the
                // store is disposed, Change throws ObjectDisposedException.
                try
                {
                    // Trigger a clean up
                    cleanUpTimer.Change(TimeSpan.Zero, CleanUpPeriod);
                }
                catch (ObjectDisposedException)
                {
                    // Nothing to do.
                }

                return null;
            }

            return viewResource;
        }

        /// <summary>
        /// Runs on a timer thread.
        /// </summary>
        private void OnCleanUpRequested(object state)
        {
            List<string> binaryKeysToClean = new List<string>();

            lock (binaryKeyToObjectReferences)
            {
                foreach (string binaryKey in binaryKeyToObjectReferences.Keys)
                {
                    if (!binaryKeyToObjectReferences.TryGetValue(binaryKey, out HashSet<WeakReference> references))
                        continue;

                    // remove all references that are no longer alive
                    _ = references.RemoveWhere((e) => !e.IsAlive);

                    // Dropping an empty hash lets the next StoreContent for it create a fresh set.
                    if (references.IsNullOrEmpty())
                        binaryKeysToClean.Add(binaryKey);
                }

                foreach (string binaryKeyToClean in binaryKeysToClean)
                {
                    _ = binaryKeyToObjectReferences.TryRemove(binaryKeyToClean, out _);
                }
            }
        }

        private void CleanObjectReference(string binaryKey, object objectReference)
        {
            if (!binaryKeyToObjectReferences.TryGetValue(binaryKey, out HashSet<WeakReference> binaryKeyReferences))
                return;

            // Matches by target identity. Dead references have a null target and are left for the
            // timer cleanup.
            _ = binaryKeyReferences.RemoveWhere((e) => e.Target == objectReference);
        }

        public void Dispose()
        {
            cleanUpTimer?.Dispose();
        }

        private static readonly WeakReferenceEqualityComparer WeakReferenceComparer = new WeakReferenceEqualityComparer();

        // Compares the weak references by comparing the targets that the weakref represents
        private class WeakReferenceEqualityComparer : IEqualityComparer<WeakReference>
        {
            /// <summary>
            /// Two dead references compare equal, since both targets are null.
            /// </summary>
            public bool Equals(WeakReference x, WeakReference y)
            {
                return x.Target == y.Target;
            }

            public int GetHashCode(WeakReference obj)
            {
                // Dead references all hash to 0.
                return obj.Target?.GetHashCode() ?? 0;
            }
        }
    }
}
