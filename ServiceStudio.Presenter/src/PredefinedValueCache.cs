/*
 * Caches arrays of predefined values per owner object and property display name, in a concurrent
 * dictionary that is kept to about 30 entries. Setting a null or empty array removes the entry
 * instead of storing it, so a lookup that succeeds always yields a non-empty array.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using BridaNia.RuntimeCommon;
using ServiceStudio.Model;
using static ServiceStudio.Model.Nodes;
using ServiceStudio.Model.PropertyDescriptors;

class PredefinedValueCache
{
    private const string EMPTY_ASSIGNMENT_LHS_CACHE_KEY = "EmptyAssignmentLHSCacheKey";

    private readonly ConcurrentDictionary<Tuple<string, string>, PropertyDescriptor.PredefinedValue[]> cache = new ConcurrentDictionary<Tuple<string, string>, PropertyDescriptor.PredefinedValue[]>();

    private const int CACHE_MAX_SIZE = 30;

    /// <summary>
    /// Every Assign owner maps to the same fixed first component, so all Assign nodes share one
    /// entry per property display name, whatever their Id; other owners are keyed by Id.
    /// </summary>
    private static Tuple<string, string> CacheKey(AbstractObject owner, PropertyDescriptor predefinedValueProperty)
    {
        return Tuple.Create(
        owner is Assign ? EMPTY_ASSIGNMENT_LHS_CACHE_KEY : owner.Id.ToString(),
        predefinedValueProperty.DisplayName);
    }

    public bool HasPredefinedValues(AbstractObject owner, PropertyDescriptor predefinedValueProperty)
    {
        return cache.TryGetValue(CacheKey(owner, predefinedValueProperty), out _);
    }

    public IEnumerable<PropertyDescriptor.PredefinedValue> GetPredefinedValues(AbstractObject owner, PropertyDescriptor predefinedValueProperty)
    {
        // A miss returns null rather than an empty sequence, which lets callers tell "not cached"
        // apart from values.
        if (!cache.TryGetValue(CacheKey(owner, predefinedValueProperty), out var values))
        {
            return null;
        }
        return values;
    }

    public void SetPredefinedValues(AbstractObject owner, PropertyDescriptor predefinedValueProperty, PropertyDescriptor.PredefinedValue[] predefinedValues)
    {
        var cacheKey = CacheKey(owner, predefinedValueProperty);
        if (!predefinedValues.IsNullOrEmpty())
        {
            // The update delegate ignores the old array and replaces it with the new one.
            cache.AddOrUpdate(cacheKey, predefinedValues, (tuple, oldValues) => predefinedValues);
            // Trimming runs only after an insert or replace, never after a removal.
            ReduceCacheSize();
        }
        else
        {
            cache.TryRemove(cacheKey, out _);
        }
    }

    public void RemovePredefinedValues(AbstractObject owner, PropertyDescriptor predefinedValueProperty)
    {
        cache.TryRemove(CacheKey(owner, predefinedValueProperty), out _);
    }

    private void ReduceCacheSize()
    {
        var n = cache.Count;
        // At most one entry is dropped per call, so the count only comes back to 30 when the size
        // was exactly 31.
        if (n > CACHE_MAX_SIZE)
        {
            var keys = cache.Keys.ToArray();
            // The entry dropped is picked by using a fresh object's hash code as an index into a
            // snapshot of the keys, so which key goes is not tied to age or use.
            cache.TryRemove(keys[new object().GetHashCode() % keys.Length], out _);
        }
    }
}
