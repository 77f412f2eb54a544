/*
 * Gives each object a stable string key and resolves keys back to objects, keeping two
 * dictionaries in step under one lock. Keys are created on first request from a counter, so they
 * read "0", "1", "2" in request order. Removing an object drops its key, but the counter never
 * goes back. Reset clears both maps and starts again at "0".
 */
using System.Collections.Generic;
using System.Linq;

namespace ServiceStudio.Presenter.ObjectKeyService
{
    public class ObjectKeyService<T> : IObjectKeyService<T> where T : class
    {
        private readonly object _lock = new();
        private readonly Dictionary<T, string> _objectToKey = new();
        private readonly Dictionary<string, T> _keyToObject = new();
        private long _keySequence = 0;

        public string GetObjectKey(T obj)
        {
            string key;
            lock (_lock)
            {
                // Lookup uses the dictionary's default equality for T, so two objects that compare
                // equal share one key.
                if (!_objectToKey.TryGetValue(obj, out key!))
                {
                    key = GetNextKey();
                    _objectToKey.Add(obj, key);
                    _keyToObject.Add(key, obj);
                }
            }
            return key;
        }

        public void RemoveObjectKey(T obj)
        {
            lock(_lock)
            {
                if (_objectToKey.TryGetValue(obj, out string? key))
                {
                    _objectToKey.Remove(obj);
                    _keyToObject.Remove(key);
                }
            }
        }

        public T? GetObject(string key)
        {
            lock (_lock)
            {
                if(_keyToObject.TryGetValue(key, out T? obj))
                {
                    return obj;
                }
            }
            return null;
        }

        public IEnumerable<T> GetObjects(string[] keys)
        {
            lock (_lock)
            {
                if (keys == null || keys.Length == 0)
                {
                    return Enumerable.Empty<T>();
                }

                var resultObjects = new List<T>(keys.Length);
                for (int i = 0; i < keys.Length; i++)
                {
                    string currentKey = keys[i];
                    // Unknown keys are skipped without error, so the result keeps the order of
                    // keys but may be shorter than the array.
                    if (_keyToObject.TryGetValue(currentKey, out T? obj))
                    {
                        resultObjects.Add(obj);
                    }
                }
                return resultObjects;
            }
        }

        public void Reset()
        {
            lock (_lock)
            {
                _objectToKey.Clear();
                _keyToObject.Clear();
                // After a reset, keys issued earlier can map to different objects once new keys
                // are handed out.
                _keySequence = 0;
            }
        }

        private string GetNextKey()
        {
            return _keySequence++.ToString();
        }
    }
}
