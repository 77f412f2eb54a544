#nullable disable
using C5;
using BridaNia.RuntimeCommon;
using ServiceStudio.CrashAPI;
using ServiceStudio.Presenter;
using ServiceStudio.Common;
using BridaNia.RuntimeCommon.ObfuscationProperties;
using TraceLevel = System.Diagnostics.TraceLevel;                                                                  
using System;
using System.Collections.Concurrent;
using System.Threading;
using ServiceStudio.Framework.Model;
using System.Collections.Generic;
using BridaNia.Model.Concurrency;
using System.Linq;

namespace ServiceStudio.Model
{
    /// <summary>
    /// A class to manage all the open ESpaceInstances in ServiceStudio
    /// </summary>
    public static partial class ESpaceInstances
    {
        private static Action<ESpace> eSpaceUpload;
        private static Action<ESpace> eSpaceLoad;
        private static Action<ESpace> eSpaceUnload;
        /// <summary>
        /// The set of instances of ESpaces that are unregistered (virtual eSpaces)
        /// </summary>
        private static readonly BridaNia.Model.Concurrency.ConcurrentSet<Guid> unregisteredESpaces = new ConcurrentSet<Guid>();

        /// <summary>
        /// The set of threads that force the complete loading of each ESpace instance
        /// </summary>
        private static readonly ConcurrentDictionary<Guid, (Thread, CancellationTokenSource)> forceCompleteLoadThreads = new ConcurrentDictionary<Guid, (Thread, CancellationTokenSource)>();

        /// <summary>
        /// The collection of all the open ESpace instances
        /// Note: This collection is not mutable to the outside. Add remove operations should be done in the ESpace Load/Unload methods in ESpace.cs
        /// </summary>
        private static readonly ConcurrentDictionary<Guid, ESpace> loadedESpaces = new ConcurrentDictionary<Guid, ESpace>();

        /// <summary>
        /// Most recently closed modules, oldest first; capped at MaxClosedESpaces and guarded by
        /// locking the list itself.
        /// </summary>
        private static readonly List<ESpaceInstanceInformation> closedESpacesInfo = new List<ESpaceInstanceInformation>();
        public const int MaxClosedESpaces = 8;

        /// <summary>
        /// Gets a copy of the hash set currently holding ESpaces.
        /// </summary>
        public static IEnumerable<ESpace> LoadedESpaces
        {
            // Snapshot taken with ToArray so callers can enumerate while other threads load or
            // unload modules.
            get { return loadedESpaces.Values.ToArray(); }
        }

        /// <summary>
        /// Action to handle actions to apply after an ESpace is closed
        /// </summary>
        public static event Action<ESpace> ESpaceUnload
        {
            add
            {
                // Subscriptions are serialized on the type lock; raising reads the delegate field
                // without it.
                lock (typeof(ESpaceInstances))
                {
                    eSpaceUnload += value;
                }
            }
            remove
            {
                lock (typeof(ESpaceInstances))
                {
                    eSpaceUnload -= value;
                }
            }
        }

        /// <summary>
        /// Action when an ESpace is loaded
        /// </summary>
        public static event Action<ESpace> ESpaceLoad
        {
            add
            {
                lock (typeof(ESpaceInstances))
                {
                    eSpaceLoad += value;
                }
            }
            remove
            {
                lock (typeof(ESpaceInstances))
                {
                    eSpaceLoad -= value;
                }
            }
        }
        /// <summary>
        /// Action when an ESpace is uploaded
        /// </summary>
        public static event Action<ESpace> ESpaceUpload
        {
            add
            {
                lock (typeof(ESpaceInstances))
                {
                    eSpaceUpload += value;
                }
            }
            remove
            {
                lock (typeof(ESpaceInstances))
                {
                    eSpaceUpload -= value;
                }
            }
        }

        #region Functions

        /// <summary>
        /// Raised synchronously on the caller's thread; does nothing when no handler is subscribed.
        /// </summary>
        public static void OnESpaceUpload(ESpace eSpace)
        {
            if (eSpaceUpload != null)
            {
                eSpaceUpload(eSpace);
            }
        }

        /// <summary>
        /// Returns null when the id is not currently loaded.
        /// </summary>
        public static ESpace GetESpaceByInstanceId(Guid eSpaceInstanceId)
        {
            return loadedESpaces.GetValueOrDefault(eSpaceInstanceId);
        }

        /// <summary>
        /// Adding an id that is already present leaves the existing entry in place, yet the load
        /// event still fires again.
        /// </summary>
        internal static void AddEspace(ESpace eSpace, bool isUnregisteredESpace)
        {
            loadedESpaces.TryAdd(eSpace.InstanceId, eSpace);

            // Marked unregistered before the load event so handlers already see the virtual
            // status.
            if (isUnregisteredESpace)
                unregisteredESpaces.Add(eSpace.InstanceId);

            if (eSpaceLoad != null)
                eSpaceLoad(eSpace);
        }

        /// <summary>
        /// Order matters: the background load is cancelled first, then the module leaves the loaded
        /// set, then it enters the closed history while still marked unregistered so virtual
        /// modules stay out of it, and the unregistered mark is dropped only after unload handlers
        /// ran.
        /// </summary>
        internal static void RemoveEspace(ESpace eSpace)
        {
            if (forceCompleteLoadThreads.TryRemove(eSpace.InstanceId, out var tuple))
            {
                // Only signals cancellation; the thread stops at its next token check and disposes
                // the source itself.
                try
                {
                    tuple.Item2.Cancel();
                }
                catch (ObjectDisposedException)
                {
                    // The thread already finished and disposed the source; nothing left to cancel.
                }
            }

            // if another thread has already removed the current ESpace, then this method call does nothing, instead of failing
            loadedESpaces.TryRemove(eSpace.InstanceId, out _).AndCheckResult();

            AddClosedEspace(eSpace);

            if (eSpaceUnload != null)
                eSpaceUnload(eSpace);

            unregisteredESpaces.Remove(eSpace.InstanceId);
        }

        /// <summary>
        /// Records name, key and last save path so the module can be reopened later; virtual
        /// modules are skipped.
        /// </summary>
        internal static void AddClosedEspace(ESpace eSpace)
        {
            // if eSpace is an unregistered eSpace then don't add it
            if (IsInUnregisteredESpaces(eSpace.InstanceId))
                return;

            var closedESpaceInfo = new ESpaceInstanceInformation(eSpace.Name, eSpace.Key, eSpace.LastSavePath);
            lock (closedESpacesInfo)
            {
                // Keeps at most 8 entries by dropping the oldest before appending, so the list
                // never grows past the cap.
                if (closedESpacesInfo.Count == MaxClosedESpaces)
                    closedESpacesInfo.RemoveFirst();
                closedESpacesInfo.Add(closedESpaceInfo);
            }
        }

        /// <summary>
        /// Returns whether the eSpace with Guid eSpaceInstanceId is registered in ServiceStudio
        /// An unregistered ESpace is an ESpace whose association to ServiceStudio is ficticious.
        /// When multiple cores are instantiated within the same service studio instance, only one core is associated with the application
        /// (it is a registered ESpace) and the other are virtually associated with the application (they are unregizterd ESpaces) and will only behave
        /// as real ESpaces when they are associated with the actual application (the other ESpaces are released, especially when saving any of the given ESpaces)
        /// </summary>
        /// <param name="eSpaceInstanceId">The Guid of the eSpace we want to know whether it is registered in ServiceStudio</param>
        /// <returns>true if it exists as an unregistered ESpace, false otherwise</returns>
        public static bool IsUnregisteredESpace(Guid eSpaceInstanceId)
        {
            return IsInUnregisteredESpaces(eSpaceInstanceId) || !loadedESpaces.ContainsKey(eSpaceInstanceId);
        }

        /// <summary>
        /// Returns whether the eSpace is registered in ServiceStudio
        /// An unregistered ESpace is an ESpace whose association to ServiceStudio is ficticious.
        /// When multiple cores are instantiated within the same service studio instance, only one core is associated with the application
        /// (it is a registered ESpace) and the other are virtually associated with the application (they are unregizterd ESpaces) and will only behave
        /// as real ESpaces when they are associated with the actual application (the other ESpaces are released, especially when saving any of the given ESpaces)
        /// </summary>
        /// <param name="eSpace">The ESpace we want to know whether it is registered in ServiceStudio</param>
        /// <returns>true if it exists as an unregistered ESpace, false otherwise</returns>
        public static bool IsUnregisteredESpace(this ESpace eSpace)
        {
            return IsUnregisteredESpace(eSpace.InstanceId);
        }

        /// <summary>
        /// True for a module that is neither virtual nor in the loaded set, such as one already
        /// unloaded.
        /// </summary>
        public static bool IsRegisteredButUnloadedESpace(ESpace eSpace)
        {
            return !unregisteredESpaces.Contains(eSpace.InstanceId) && !loadedESpaces.ContainsKey(eSpace.InstanceId);
        }

        /// <summary>
        /// Skipped when more than three real modules are open, computed as loaded minus virtual;
        /// with 5 loaded and 1 virtual, 4 count and nothing starts. In profile mode the load runs
        /// inline on the caller's thread, otherwise on a lowest-priority background thread.
        /// </summary>
        public static void ForceFullLoad(IBaseAggregatorPresenter aggregator, ESpace eSpace)
        {
            if ((loadedESpaces.Count - unregisteredESpaces.Count) > 3)
            {
                // Don't load other eSpaces if we already have 4 eSpaces open
                return;
            }

            if (ProfileMode.IsActive)
            {
                SynchronousForceFullLoad(eSpace, aggregator);
            }
            else
            {
                var tokenSource = new System.Threading.CancellationTokenSource();
                var cancellationToken = tokenSource.Token;
                // The finally block always removes the registry entry and disposes the token
                // source, whether the load finishes, is cancelled or throws.
                var thread = new Thread(() => {
                    try
                    {
                        Runtime.SetupCurrentThreadCulture();
                        SynchronousForceFullLoad(eSpace, aggregator, cancellationToken, runningInBackgroundThread: true);
                    }
                    finally
                    {
                        forceCompleteLoadThreads.TryRemove(eSpace.InstanceId, out _);
                        tokenSource.Dispose();
                    }
                }) { Name = "Load Thread" };
                // Registered before Start so RemoveEspace can cancel it; if an entry for the id
                // already exists, this thread is not tracked.
                forceCompleteLoadThreads.TryAdd(eSpace.InstanceId, (thread, tokenSource));
                // Background so it never keeps the process alive on exit.
                thread.IsBackground = true;
                thread.Priority = ThreadPriority.Lowest;
                thread.Start();
            }
        }

        /// <summary>
        /// Pops the most recently closed module, or null when the history is empty.
        /// </summary>
        public static ESpaceInstanceInformation RemoveLastClosedEspace()
        {
            lock (closedESpacesInfo)
            {
                if (closedESpacesInfo.IsEmpty())
                    return null;
                return closedESpacesInfo.RemoveLast();
            } 
        }


        [DoNotObfuscate]
        internal static void SynchronousForceFullLoad(ESpace eSpace, IBaseAggregatorPresenter aggregator = null)
        {
            SynchronousForceFullLoad(eSpace, aggregator, CancellationToken.None, runningInBackgroundThread: false);
        }

        [DoNotObfuscate]
        internal static void SynchronousForceFullLoad(ESpace eSpace, IBaseAggregatorPresenter aggregator, CancellationToken cancellationToken, bool runningInBackgroundThread)
        {
            if (aggregator != null)
            {
                Runtime.AbortableSafeExecute(ExceptionType.BackgroundThreadException, () =>
                    {
                        InnerSynchronousForceFullLoad(eSpace, cancellationToken);
                    },
                    aggregator.GetPresenterContext(),
                    // exceptions in the background thread refer to a eSpace that is no longer open
                    e => runningInBackgroundThread && e is ESpace.LazyLoadException && !eSpace.IsLoaded);
            }
            else
            {
                InnerSynchronousForceFullLoad(eSpace, cancellationToken);
            }
        }

        /// <summary>
        /// Breadth-first walk from the module root that forces every child collection to load.
        /// Objects not yet loaded or lacking critical property descriptors are dequeued without
        /// expanding their children. Cancellation is checked before each object and each retry.
        /// </summary>
        private static void InnerSynchronousForceFullLoad(ESpace eSpace, CancellationToken token)
        {
            // completely load all the eSpace using a breadth first search
            var objectsToVisit = new Queue<AbstractObject>();
            objectsToVisit.Enqueue(eSpace);
            while (!token.IsCancellationRequested && !objectsToVisit.IsEmpty())
            {
                var obj = objectsToVisit.Dequeue();
                if (obj.IsLoaded && obj.HasCriticalPropertyDescriptorsLoaded)
                {
                    foreach (var c in obj.ChildCollections)
                    {
                        IEnumerable<AbstractObject> childrenCollection = BridaNia.RuntimeCommon.EmptyArray<AbstractObject>.Instance;

                        while (!token.IsCancellationRequested)
                        {
                            try
                            {
                                // ToArray materializes the collection, which is what triggers
                                // loading; a concurrent change makes it throw and the loop
                                // retries.
                                childrenCollection = c.GetCollection(obj).AsAbstractObjectEnumerable.ToArray(); // forced full load of the children
                                break;
                            }
                            catch (Exception ex)    //GetCollection get indexed parameters thus returning all childer and triggering loading -> thus with a lazy thread not only exception of TryAccess hapen from time to time, when children are added/removed to a thread, and ToArray method is ran at the same time.
                                                    //where this happens we have to catch the exception and try again until it is access safely. If the child that we obtain from ToArray is not synced in the late load we get the load exception and have to return. 
                            {
                                if (token.IsCancellationRequested)
                                {
                                    return;
                                }
                                // Only a CollectionModifiedException, either at top level or as an
                                // inner exception, is retried; anything else is rethrown.
                                if (!(ex.ToEnumerable().Concat(ex.GetInnerExceptions())).Any(ex => ex is CollectionModifiedException))  //This exception means that the colectcion where this was trying to iterate was modified and the late access was done in another thread
                                {
                                    throw;
                                }
                            }
                        }
                        
                        childrenCollection.Apply((child)=> 
                        {
                            objectsToVisit.Enqueue(child);
                        });
                    }
                }
            }
        }

        /// <summary>
        /// Returns whether the eSpace with Guid eSpaceInstanceId is registered in ServiceStudio
        /// An unregistered ESpace is an ESpace whose association to ServiceStudio is ficticious.
        /// When multiple cores are instantiated within the same service studio instance, only one core is associated with the application
        /// (it is a registered ESpace) and the other are virtually associated with the application (they are unregizterd ESpaces) and will only behave
        /// as real ESpaces when they are associated with the actual application (the other ESpaces are released, especially when saving any of the given ESpaces)
        /// </summary>
        /// <param name="eSpaceInstanceId">The Guid of the eSpace we want to know whether it is registered in ServiceStudio</param>
        /// <returns>true if it exists as an unregistered ESpace, false otherwise</returns>
        private static bool IsInUnregisteredESpaces(Guid eSpaceInstanceId)
        {
            return unregisteredESpaces.Contains(eSpaceInstanceId);
        }
        /// <summary>
        /// Empties the reopen history; loaded modules are unaffected.
        /// </summary>
        internal static void CleanESpacesList()
        {
            lock (closedESpacesInfo)
            {
                closedESpacesInfo.Clear();
            }
        }
        #endregion
    }
}
