/*
 * Keeps a map from a reference name to the compound keys of the objects that listen for objects
 * with that name. Each add or remove first creates an operation object for the owning eSpace and
 * then changes the map. Lists that become empty are dropped, so every name still in the map has at
 * least one listener.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BridaNia.MetaModel.CompoundKeys;
using BridaNia.RuntimeCommon;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Undo;
using ServiceStudio.WeakReferences;

namespace ServiceStudio.Model
{
    partial class ESpace
    {
        /// <summary>
        /// Alows objects to listen to events to objects with a certain name
        /// </summary>
        private sealed partial class RebindManager
        {
            /// <summary>
            /// A list may hold the same key more than once; List.Remove deletes only the first
            /// occurrence.
            /// </summary>
            private readonly Dictionary<string, List<CompoundKey>> objectsByReferenceName;
            #region Public Methods

            /// <summary>
            /// Removes the object's key from the list of every name it reports as unbound, one
            /// RemoveListener call per name.
            /// </summary>
            public void UnregisterAll(IObjectWithPropertiesReferedByName obj)
            {
                foreach (string referenceName in obj.UnboundReferencesNames)
                {
                    RemoveListener(obj.AsAbstractObject.Id.CompoundKey, referenceName);
                }
            }

            /// <summary>
            /// Yields the live lists rather than copies, so changing the map while enumerating
            /// makes the dictionary enumerator throw InvalidOperationException.
            /// </summary>
            public IEnumerable<Pair<string, IEnumerable<CompoundKey>>> ObjectsByReferenceName {
                get
                {
                    foreach (var pair in objectsByReferenceName)
                    {
                        yield return new Pair<string, IEnumerable<CompoundKey>>(pair.Key, pair.Value.AsEnumerable());
                    }
                }
            }

            #endregion Public Methods

            #region Private Methods
            private IEnumerable<CompoundKey> GetListeners(string referenceName)
            {
                List<CompoundKey> objKeys;
                if (!objectsByReferenceName.TryGetValue(referenceName, out objKeys))
                {
                    // An unknown name gives an empty sequence instead of null.
                    return Enumerable.Empty<CompoundKey>();
                }
                return objKeys;
            }

            /// <summary>
            /// For example, AddListener(k1, "Foo") on an empty map creates "Foo"→[k1]; a later
            /// RemoveListener(k1, "Foo") empties that list and drops "Foo".
            /// </summary>
            private void AddListener(CompoundKey objKey, string referenceName)
            {
                AddListenerOperation.Create(OwnerESpace, this, objKey, referenceName);
                List<CompoundKey> objKeysForName;
                if (!objectsByReferenceName.TryGetValue(referenceName, out objKeysForName)) {
                    objKeysForName = new List<CompoundKey>();
                    objectsByReferenceName.Add(referenceName, objKeysForName);
                }
                objKeysForName.Add(objKey);
            }

            private void RemoveListener(CompoundKey objKey, string referenceName)
            {
                // The operation is created even when the name is not registered and nothing
                // changes.
                RemoveListenerOperation.Create(OwnerESpace, this, objKey, referenceName);
                List<CompoundKey> objKeysForName;
                if (objectsByReferenceName.TryGetValue(referenceName, out objKeysForName)) {
                    objKeysForName.Remove(objKey);
                    if (objKeysForName.Count == 0) {
                        objectsByReferenceName.Remove(referenceName);
                    }
                }
            }

            private void RemoveListeners(List<CompoundKey> objsKeys, string referenceName)
            {
                List<CompoundKey> objKeysForName;
                // Unlike RemoveListener, no operation is created when the list is null or the name
                // is unknown.
                if (objsKeys != null && objectsByReferenceName.TryGetValue(referenceName, out objKeysForName))
                {
                    RemoveListenersOperation.Create(OwnerESpace, this, objsKeys, referenceName);
                    foreach (CompoundKey objKey in objsKeys) {
                        objKeysForName.Remove(objKey);
                    }
                    if (objKeysForName.Count == 0)
                    {
                        objectsByReferenceName.Remove(referenceName);
                    }
                }
            }
            #endregion Private Methods
        }
    }
}
