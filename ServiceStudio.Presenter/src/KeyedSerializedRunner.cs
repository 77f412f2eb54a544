/*
 * Runs actions one at a time per string key: each id maps to one lock object, created on first
 * use, and actions with different ids can run at the same time.
 */
using System;
using System.Collections.Concurrent;
using ServiceStudio.Presenter.SerializedRunner;

internal class KeyedSerializedRunner : ISerializedRunner
{
    private readonly ConcurrentDictionary<string, object> locks = new();

    public void Do(string id, Action action)
    {
        // GetOrAdd stores a single object per id even if two callers race, so every caller for
        // that id locks the same handle.
        object lockHandle = this.locks.GetOrAdd(id, _ => new object());
        lock (lockHandle)
        {
            action();
        }
    }
}
