using System.Runtime.CompilerServices;

/// <summary>
/// Cache whose entries live only as long as their keys.
/// </summary>
internal class WeakCache<T> where T : class {
    private readonly ConditionalWeakTable<object, T> m_cache = new ConditionalWeakTable<object, T>();

    /// <summary>
    /// Add throws if the key is already present, so the old entry is removed first; the lock keeps
    /// the remove and add together against other Replace calls.
    /// </summary>
    public void Replace(object key, T value) {
        lock (m_cache) {
            m_cache.Remove(key);
            m_cache.Add(key, value);
        }
    }

    /// <summary>
    /// Returns null when the key has no entry or has been collected.
    /// </summary>
    public T Lookup(object key) {
        T value;
        m_cache.TryGetValue(key, out value);
        return value;
    }
}
