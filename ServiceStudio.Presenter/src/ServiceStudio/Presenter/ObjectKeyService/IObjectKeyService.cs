/*
 * Maps reference-type objects to string keys and back, singly or in batches, with per-object key
 * removal and a full reset.
 */
using System.Collections.Generic;

namespace ServiceStudio.Presenter.ObjectKeyService
{
    public interface IObjectKeyService<T> where T : class
    {
        IEnumerable<T> GetObjects(string[] keys);

        T GetObject(string key);

        string GetObjectKey(T obj);

        void RemoveObjectKey(T obj);

        void Reset();
    }
}
