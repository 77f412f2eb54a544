/*
 * Rebuilds model objects from a stored element signature, loading only the collections the
 * signature contains and turning each key read from it into a key local to the owning eSpace.
 * TryGetKey keeps originalKeysToKeysMappings so that every occurrence of the same global key, and
 * the parent of a key that needs one, resolves to a single local key. Referenced objects that were
 * not loaded are tracked in referedButNotLoadedObjects with their compound key and a queue of
 * referers, and are removed from it once fully loaded. Each loaded object is recorded in
 * loadedObjects and recentlyLoadedObject after the base loader has processed it.
 */
#region Imports

using C5;
using BridaNia.MetaModel.CompoundKeys;
using BridaNia.Model.Implementation;
using BridaNia.Model.Implementation.Oml;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using ServiceStudio.Model.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;

#endregion Imports

namespace ServiceStudio.Model
{
    public partial class ESpace
    {
        private partial class SignatureDeserializer : Loader<GlobalCompoundKey>
        {
            #region Private Methods

            /// <summary>
            /// Forwards to the overload below with the object's referers; the reference supplies
            /// both the key and the fourth argument.
            /// </summary>
            private void MarkAsUnavailable(AbstractObject obj, Reference unavailableReference)
            {
                MarkAsUnavailable(obj, obj.Referers.Cast<IReferer>(), unavailableReference.ReferenceKey, unavailableReference);
            }

            private void MarkAsUnavailable(AbstractObject obj, IEnumerable<IReferer> referers, ObjectKey unavailableReferenceKey, Reference hiddenObjectOwnerESpace)
            {
                // Cleanup runs only while this stays true; with no referers it stays true, but the
                // cleanup pass then has nothing to visit.
                bool markUnavailable = true;

                referers.Apply(referer =>
                {
                    // With a non-null fourth argument each referer is skipped, nothing is recorded
                    // and the later cleanup is turned off.
                    if (hiddenObjectOwnerESpace != null)
                    {
                        markUnavailable = false;
                        return;
                    }
                    // A referer that is not an AbstractObject is recorded as a null object
                    // alongside the key.
                    var tuple = ((referer as AbstractObject), unavailableReferenceKey);
                    unavailableObjects.Add(tuple);
                });

                if (markUnavailable)
                {
                    // Detaches every referer from obj, which happens only when the fourth argument
                    // was null.
                    referers.Apply(referer => referer.CleanupReferences(obj));
                }
            }

            /// <summary>
            /// Returns the local key for a key read from the signature. A known original key
            /// returns its earlier mapping, and an unknown one gets a duplicated or newly created
            /// key that is stored so later references agree. A null inner key means the object came
            /// from an update; it gets a fresh key on each call that is not stored.
            /// </summary>
            private ObjectKey TryGetKey(GlobalObjectKey originalKey, AbstractObject parent, string objectTagName, CollectionIndex collectionIndex)
            {
                ObjectKey newKey;
                ObjectKey parentKey = parent == null ? null : parent.Key;

                if (originalKey.Key != null)
                {
                    if (!originalKeysToKeysMappings.TryGetValue(originalKey, out newKey))
                    { // it's a new key
                        if (originalKey.Key.NeedsParent)
                        {
                            newKey = originalKey.Key.Duplicate();

                            var parentGlobalKey = new GlobalObjectKey(originalKey.OwnerKey, originalKey.Key.Parent);
                            if (parentKey == null)
                            {
                                // Without a loaded parent, the parent key is looked up or created
                                // from the global parent key, so the parent itself must be a key
                                // that needs no parent.
                                originalKey.Key.Parent.NeedsParent.MustBeFalse();

                                if (!originalKeysToKeysMappings.TryGetValue(parentGlobalKey, out parentKey))
                                {
                                    // Registering the fresh parent key means that a later object
                                    // with the same global parent, or the parent itself, maps to
                                    // this same key.
                                    parentKey = ObjectKey.NewKey();
                                    originalKeysToKeysMappings.Add(parentGlobalKey, parentKey);
                                }

                                // duplicated key gets its parent immediately
                                newKey.Parent = parentKey;
                            }
                            else
                            {
                                // With a loaded parent, the mapping recorded for the global parent
                                // key must already be that parent's key, which ties the duplicate
                                // to the same parent.
                                originalKeysToKeysMappings[parentGlobalKey].MustBeEqualTo(parentKey);
                                // duplicated key gets its parent immediately
                                newKey.Parent = parentKey;
                            }
                        }
                        else
                        {
                            newKey = AbstractObjectKind.WithTagName(objectTagName).NewKey(parent, collectionIndex);
                            newKey.NeedsParent.MustBeFalse();
                        }
                        originalKeysToKeysMappings.Add(originalKey, newKey);
                    }
                }
                else
                {
                    //This object is new. It was included in a model update.
                    collectionIndex.MustNotBeEqualTo(CollectionIndex.None);
                    // Only a key that needs a parent receives parentKey, which is null when no
                    // parent object was given.
                    newKey = AbstractObjectKind.WithTagName(objectTagName).NewKey(parent, collectionIndex);
                    if (newKey.NeedsParent)
                    {
                        //This object is new. It was included in an element update.
                        newKey.Parent = parentKey;
                    }
                }

                return newKey;
            }

            private ESpace GetOwnerESpace()
            {
                return ownerESpace;
            }

            #endregion Private Methods

            #region Protected Methods

            /// <summary>
            /// Children in a collection index absent from the signature are skipped entirely, so
            /// their objects never reach InnerLoadObject.
            /// </summary>
            public override void LoadChildren(AbstractObject parent, CollectionIndex collectionIndex)
            {
                //Son't load unecessary children
                if (ESpace.SignatureManager.IsPresentInSignature(collectionIndex))
                {
                    base.LoadChildren(parent, collectionIndex);
                }
            }

            #endregion Protected Methods

            #region Loader Abstract Methods

            /// <summary>
            /// Parses the reference string into a global compound key and asserts that the result
            /// is non-null. An empty tag name returns the compound key's own object key
            /// untranslated. Otherwise the key goes through TryGetKey with no parent and
            /// CollectionIndex.None, so its inner key must be non-null or TryGetKey's index check
            /// fails.
            /// </summary>
            protected override ObjectKey GetReferenceKey(IReferer referer, string referenceKeyString, out GlobalCompoundKey compoundKey, out string objectTagName)
            {
                compoundKey = OmlAttrParser.ParseReferenceKey(referenceKeyString,
                                                              (string str) => GlobalCompoundKey.Parse(str),
                                                              (CompoundKey systemCompoundKey) => GlobalCompoundKey.Create((SystemCompoundKey)systemCompoundKey),
                                                              out objectTagName).AndCheckNotNull();
                if (objectTagName.IsEmpty())
                {
                    return compoundKey.GetObjectKey();
                }
                return TryGetKey(compoundKey.GetGlobalObjectKey(), null, objectTagName, CollectionIndex.None);
            }

            protected override bool TryGetReferedButNotLoadedObject(ObjectKey key, out AbstractObject obj)
            {
                // Item1 of the stored tuple is the placeholder object; the compound key and the
                // referer queue are not returned.
                if (referedButNotLoadedObjects.TryGetValue(key, out var result))
                {
                    obj = result.Item1;
                    return true;
                }

                obj = null;
                return false;
            }

            /// <summary>
            /// Resolves the key against the owner eSpace only; the referer is not used.
            /// </summary>
            protected override bool TryGetAlreadyLoadedObject(GlobalCompoundKey compoundKey, IReferer referer, out AbstractObject reference)
            {
                // the compound key contains the basekey in global form which ensures a search in esdep object for this object
                reference = compoundKey.TryGetObject(ownerESpace);
                return (reference != null);
            }

            protected override void AcknowledgeFullLoadOfPartiallyLoadedObject(AbstractObject obj)
            {
                // The removal result is asserted, so the object must have been acknowledged as
                // referred-but-not-loaded earlier.
                referedButNotLoadedObjects.Remove(obj.Key).AndCheckResult();
            }

            protected override void AcknowledgeReferedButNotLoadedObject(AbstractObject reference, GlobalCompoundKey compoundKey, IReferer referer)
            {
                // Starts the entry with the first referer;
                // AcknowledgeNewRefererToReferedButNotLoadedObject appends any further referers.
                Queue<IReferer> referersQueue = new Queue<IReferer>();
                referersQueue.Enqueue(referer);
                referedButNotLoadedObjects.Add(reference.Key, (reference, compoundKey, referersQueue));
            }

            protected override void AcknowledgeNewRefererToReferedButNotLoadedObject(AbstractObject reference, IReferer referer)
            {
                // Requires an existing entry for the key, created by
                // AcknowledgeReferedButNotLoadedObject.
                referedButNotLoadedObjects[reference.Key].Item3.Enqueue(referer);
            }

            /// <summary>
            /// Because this does nothing, referred objects that were never loaded stay partial in
            /// referedButNotLoadedObjects.
            /// </summary>
            protected override void ForceLoadOfReferedButNotLoadedObjects()
            {
                // nothing to do... this signature deserializer ignores this
            }

            protected override string FilterPropertyName(string elementName, string propertyName)
            {
                // Entries are matched on element and property name together, so a property with no
                // entry for this element keeps its name.
                var elemInfo = Pair.Create(elementName, propertyName);
                if (!ModelConstants.OriginalPropertyNames.ContainsKey(elemInfo))
                {
                    return propertyName;
                }
                return ModelConstants.OriginalPropertyNames[elemInfo];
            }

            protected override void InnerLoadObject(AbstractObject obj, AbstractObject parent, bool isLazyLoading = false)
            {
                // keep in this order
                base.InnerLoadObject(obj, parent, isLazyLoading);
                // Both adds are asserted, so loading the same object twice fails the check.
                loadedObjects.Add(obj).AndCheckResult();
                recentlyLoadedObject.Add(obj).AndCheckResult();
            }

            /// <summary>
            /// A collection is loaded only if its index is part of the signature and it is not
            /// flagged as excluded; either condition alone rejects it.
            /// </summary>
            public override bool ShouldLoad(CollectionMetadata collection)
            {
                return (ESpace.SignatureManager.IsPresentInSignature(collection.Index) && !collection.ExcludeFromSignature);
            }

            #endregion Loader Abstract Methods
        }
    }
}
