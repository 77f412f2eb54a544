/*
 * Tracks which progress services are running for each top-level presenter and starts operations on
 * them. A provider built lazily from a factory registered with SetInstance creates the services.
 * ShowProgressDialog reuses a cached service for the presenter if one exists, caches it when the
 * operation can bundle nested operations, then records it as running before running the worker.
 * Each service's RunnerTerminated handlers remove it from both dictionaries. Count and Cancel read
 * the running lists under the same lock.
 */
using System;
using ServiceStudio.Common;
using System.Collections.Concurrent;
using System.Collections.Generic;
using BridaNia.RuntimeCommon;

namespace ServiceStudio.Presenter.Progress;

public abstract class AbstractProgressProvider
{
    /// <summary>
    /// Guards the per-presenter lists; the dictionary is concurrent but the List values it holds
    /// are not.
    /// </summary>
    private static readonly object CountLock = new object();
    /// <summary>
    /// At most one service per presenter, shared by operations that can bundle nested operations
    /// until its runner terminates.
    /// </summary>
    private static readonly ConcurrentDictionary<ITopLevelPresenter, IProgressService> CachedProgressServices = new ();
    private static readonly ConcurrentDictionary<ITopLevelPresenter, List<IProgressService>> RunningProgressServices = new ();
    private static AbstractProgressProvider _instance;

    protected abstract IProgressService CreateProgressService(ITopLevelPresenter topLevelPresenter,
        VerySlowOperation operation, ExecutionBehavior behavior = null);

    private static Func<AbstractProgressProvider> constructor;

    public static AbstractProgressProvider Instance
    {
        get
        {
            lock (typeof(AbstractProgressProvider))
            {
                if (constructor != null)
                {
                    // Clearing the factory after it runs means later reads return the same
                    // instance until SetInstance registers a new factory.
                    _instance = constructor();
                    constructor = null;
                }
            }
            return _instance;
        }
    }

    public static void SetInstance(Func<AbstractProgressProvider> constructor)
    {
        lock (typeof(AbstractProgressProvider))
        {
            AbstractProgressProvider.constructor = constructor; 
        }
    }
    
    public int Count(ITopLevelPresenter topLevelPresenter)
    {
        lock (CountLock)
        {
            var count = 0;
            if (RunningProgressServices.TryGetValue(topLevelPresenter, out var progressServices))
            {
                count = progressServices.Count;
            }

            return count;
        }
    }
    
    public void Cancel(ITopLevelPresenter topLevelPresenter)
    {
        lock (CountLock)
        {
            if (!RunningProgressServices.TryGetValue(topLevelPresenter, out var progressServices))
            {
                return;
            }

            // Runs while holding the lock, so no service can be added or removed mid-iteration.
            progressServices.Apply(x => x.Cancel());
        }
    }

    public bool ShowProgressDialog(ITopLevelPresenter topLevelPresenter, VerySlowOperation operation,
        ExecutionBehavior behavior = null)
    {
        if (!CachedProgressServices.TryGetValue(topLevelPresenter, out var progressService))
        {
            // Uses Instance rather than this, so the registered provider's override decides the
            // concrete service type.
            progressService = Instance.CreateProgressService(topLevelPresenter, operation, behavior);
        }

        if (operation.CanBundleNestedOperations)
        {
            // TryAdd leaves an existing entry in place when a cached service was reused.
            CachedProgressServices.TryAdd(topLevelPresenter, progressService);
            progressService.RunnerTerminated += () => CachedProgressServices.TryRemove(topLevelPresenter, out _);
        }

        AddRunningProgressServices(topLevelPresenter, progressService);

        return progressService.RunWorkerThread(topLevelPresenter, operation);
    }

    private static void AddRunningProgressServices(ITopLevelPresenter topLevelPresenter,
        IProgressService progressService)
    {
        lock (CountLock)
        {
            if (!RunningProgressServices.TryGetValue(topLevelPresenter, out var stack))
            {
                // A reused service is appended once per call; each RunnerTerminated subscription
                // removes one occurrence.
                RunningProgressServices.TryAdd(topLevelPresenter, new List<IProgressService> { progressService });
            }
            else
            {
                stack.Add(progressService);
            }

            progressService.RunnerTerminated += () => RemoveRunningProgressServices(topLevelPresenter, progressService);
        }
    }

    private static void RemoveRunningProgressServices(ITopLevelPresenter topLevelPresenter,
        IProgressService progressService)
    {
        lock (CountLock)
        {
            if (RunningProgressServices.TryGetValue(topLevelPresenter, out var progressServices))
            {
                progressServices.Remove(progressService);
                // Dropping the empty list lets Count fall back to 0 through the missing key.
                if (progressServices.IsEmpty())
                {
                    RunningProgressServices.TryRemove(topLevelPresenter, out _);
                }
            }
        }
    }
}
