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
            #region Public Methods
            public RebindManager(ESpace ownerESpace)
            {
                // Names are compared case-insensitively, so listeners registered for "Foo" are
                // also found for "foo".
                objectsByReferenceName = new Dictionary<string, List<CompoundKey>>(StringComparer.OrdinalIgnoreCase);
                OwnerESpace = ownerESpace;
            }

            public void Load(OmlLoader loader)
            {
                // Rebind data lives in its own fragment and fills the map directly while loading.
                loader.LoadChildrenInSeparateFragment("RebindData", () => new RebindData(loader, objectsByReferenceName));
            }

            public void Save(Saver saver)
            {
                saver.SaveChildrenInSeparateFragment("RebindData", objectsByReferenceName.Select(pair => new RebindData(pair.Key, pair.Value)));
            }

            /// <summary>
            /// The same object may be registered more than once for one name; the list keeps
            /// duplicates.
            /// </summary>
            public void Register(IObjectWithPropertiesReferedByName obj, string referenceName)
            {
                AddListener(obj.AsAbstractObject.Id.CompoundKey, referenceName);
            }

            public void UnregisterAll(IObjectWithPropertiesReferedByName obj)
            {
                foreach (string referenceName in obj.UnboundReferencesNames)
                {
                    RemoveListener(obj.AsAbstractObject.Id.CompoundKey, referenceName);
                }
            }

            public void Unregister(IObjectWithPropertiesReferedByName obj, string referenceName)
            {
                // Only names the object still reports as unbound may be unregistered.
                obj.UnboundReferencesNames.Contains(referenceName).MustBeTrue();
                RemoveListener(obj.AsAbstractObject.Id.CompoundKey, referenceName);
            }

            /// <summary>
            /// Responds to an event of a name change of an object
            /// </summary>
            /// <param name="renamedObj">The object that changed its name</param>
            /// <return>The number of references that were healed</return>
            public int OnNameChange(IReferedByName renamedObj)
            {
                // A deleted object cannot heal references.
                renamedObj.AsAbstractObject.IsZombie.MustBeFalse();

                int referencesHealed = 0;

                string currName = renamedObj.AsAbstractObject.Name;
                // An empty name is never looked up, so nothing is healed.
                if (StringUtils.IsEmpty(currName)) {
                    return referencesHealed;
                }
                List<CompoundKey> removedListeners = null;
                // The listener list is copied because Rebind may register or remove listeners
                // while it runs.
                foreach (CompoundKey listener in GetListeners(currName).ToArray())
                {
                    IObjectWithPropertiesReferedByName refererObj = CompoundKeyResolver.TryGetObject(listener, OwnerESpace) as IObjectWithPropertiesReferedByName;
                    // Listeners whose object can no longer be resolved are dropped as well, and
                    // they count toward the healed total.
                    if (refererObj is null || refererObj.Rebind(renamedObj)) {
                        if (removedListeners == null) {
                            removedListeners = new List<CompoundKey>();
                        }
                        if (refererObj is not null) {
                            UndoManager.RegisterHealedObject(refererObj.AsAbstractObject);
                        }
                        removedListeners.Add(listener);
                    }
                }
                // Null is accepted here and means nothing was removed.
                RemoveListeners(removedListeners, currName);

                if (removedListeners != null) {
                    referencesHealed += removedListeners.Count;
                }

                // A scoped object is also looked up by its scope name, so referers written against
                // either name are healed.
                string blockName = renamedObj is IReferedInScope ? ((IReferedInScope)renamedObj).AsAbstractObject.NameForScope : null;
                if (blockName != null && blockName != currName) {
                    if (removedListeners != null) {
                        // The list is reused so the count below covers only the scope-name pass.
                        removedListeners.Clear();
                    }
                    foreach (CompoundKey listener in GetListeners(blockName).ToArray()) {
                        IObjectWithPropertiesReferedByName refererObj = CompoundKeyResolver.TryGetObject(listener, OwnerESpace) as IObjectWithPropertiesReferedByName;
                        if (refererObj is null || refererObj.Rebind(renamedObj)) {
                            if (removedListeners == null) {
                                removedListeners = new List<CompoundKey>();
                            }
                            if (refererObj is not null) {
                                UndoManager.RegisterHealedObject(refererObj.AsAbstractObject);
                            }
                            removedListeners.Add(listener);
                        }
                    }
                    RemoveListeners(removedListeners, blockName);

                    if (removedListeners != null) {
                        referencesHealed += removedListeners.Count;
                    }
                }

                return referencesHealed;
            }

            /// <summary>
            /// Lists are exposed through AsEnumerable, which is only a read-only view over the live
            /// lists, not a copy.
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

            public void Clear()
            {
                objectsByReferenceName.Clear();
            }

            #endregion Public Methods

            #region Private Methods
            private IEnumerable<CompoundKey> GetListeners(string referenceName)
            {
                List<CompoundKey> objKeys;
                if (!objectsByReferenceName.TryGetValue(referenceName, out objKeys))
                {
                    return Enumerable.Empty<CompoundKey>();
                }
                return objKeys;
            }

            private void AddListener(CompoundKey objKey, string referenceName)
            {
                // The undo operation is recorded before the map changes so the change can be
                // reversed.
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
                RemoveListenerOperation.Create(OwnerESpace, this, objKey, referenceName);
                List<CompoundKey> objKeysForName;
                if (objectsByReferenceName.TryGetValue(referenceName, out objKeysForName)) {
                    objKeysForName.Remove(objKey);
                    // An empty list is removed so the map holds only names that have listeners.
                    if (objKeysForName.Count == 0) {
                        objectsByReferenceName.Remove(referenceName);
                    }
                }
            }

            private void RemoveListeners(List<CompoundKey> objsKeys, string referenceName)
            {
                List<CompoundKey> objKeysForName;
                // The undo operation is recorded only when there is something to remove.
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
