/*
 * Reads a module reference's stored signature and loads each element it describes under the right
 * parent, collecting each top-level element's hidden flag and hashes in a dictionary for later
 * use. It then places objects that were referred to but never loaded, marking as unavailable those
 * that are stateful, whose parent cannot be resolved, or whose parent is hidden. The hidden lookup
 * in that second pass checks the dictionary filled by the first pass before the element's own
 * flag. A separate signature manager keeps three signature collections over one shared key map and
 * registers new elements as invalid under the model's write lock.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using ServiceStudio.Common.Concurrency;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.ServerCommunications.API;
using BridaNia.MetaModel.CompoundKeys;
using BridaNia.Model.Applications;
using BridaNia.Model.Implementation;
using BridaNia.Model.Implementation.Oml;
using BridaNia.Model.Implementation.Oml.Signatures;
using BridaNia.Model.Implementation.Signatures;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;

namespace ServiceStudio.Model
{
    public sealed partial class ESpace : AbstractObject, IModule, IEspace, IObjectWithEntities
    {
        private partial class SignatureDeserializer : Loader<GlobalCompoundKey>
        {
            #region Private Methods

            /// <summary>
            /// Sets loadSystem to true when any element it loads belongs to the Actions or
            /// ServerActions collection. Elements whose tag name matches no known kind are skipped
            /// without error. Non-anonymous elements are added to the dictionary with Add, so an
            /// element already present makes the call throw.
            /// </summary>
            private void DeserializeSignature(ReferenceInfo referenceInfo, Reference reference, Dictionary<ITopLevelReferenceElement, (bool hidden, Guid compatibilityHash, Guid fullHash)> valuesToSetAfterDeserialization, out bool loadSystem)
            {
                // The using declaration disposes the reader when the method returns, after every
                // element has been read from it.
                using var signatureReader = Oml.GetSignatureReader(referenceInfo.SignatureBinary);
                loadSystem = false;
                var createdByToolAttr = signatureReader.Attribute("CreatedByTool");
                // If the attribute is missing or does not parse as an enum value, the reference
                // keeps its current CreatedByTool.
                if (createdByToolAttr != null && Enum.TryParse(createdByToolAttr.Value, out global::BridaNia.Model.Implementation.Enumerations.CreatedByTool createdByTool))
                {
                    reference.CreatedByTool = createdByTool;
                }
                var elementSignatures = signatureReader.Element("ElementSignatures");
                if (elementSignatures != null)
                {
                    foreach (var elementSignature in elementSignatures.Elements("ElementSignature"))
                    {
                        var originalKey = OmlAttrParser.GetKey(elementSignature.GetAttribute("OriginalKey"));
                        AbstractObject parent = reference;
                        var parentKey = OmlAttrParser.GetKey(elementSignature.GetAttribute("ParentOriginalKey"));
                        // A parent key places the element under a top-level child of the reference
                        // with that key. SingleOrDefault yields null when there is no match, and
                        // that null is only reported below for elements of a known kind.
                        if (parentKey != null)
                        {
                            parent = parent.GetDirectChildrenOfType<ITopLevelReferenceElementParent>().Where(p => p.AsAbstractObject.Key == parentKey).Select(p => p.AsAbstractObject).SingleOrDefault();
                        }

                        var hidden = OmlAttrParser.GetBoolean(elementSignature.GetAttribute("Hidden"));
                        var compatibilityHash = OmlAttrParser.GetGuid(elementSignature.GetAttribute("CompatibilitySignatureHash"));
                        var fullHash = OmlAttrParser.GetGuid(elementSignature.GetAttribute("FullSignatureHash"));

                        var fullElementSignature = BridaNia.Model.Implementation.Oml.Signatures.FullElementSignature.GetFullSignature(elementSignature);
                        var isAnonymousType = AbstractType.IsAnonymousType(fullElementSignature.Name.LocalName);
                        // Anonymous types are always attached to the owner module rather than to
                        // the reference, whatever parent key the signature gives.
                        if (isAnonymousType)
                        {
                            parent = ownerESpace;
                        }

                        if (AbstractObjectKind.TryGetWithTagName(fullElementSignature.Name.LocalName, out var kind))
                        {
                            // A parent key that named no child of the reference ends up here as an
                            // exception naming the kind and the reference.
                            if (parent == null)
                            {
                                throw new InvalidOperationException("Failed to find parent of " + kind.BaseTagName + " in reference to " + reference.Name);
                            }
                            var collectionIndex = parent.GetChildCollectionMetadataForKind(kind).Index;
                            // Action and server action signatures set the flag that tells the
                            // caller to load the system module.
                            if (collectionIndex.IsOneOf(CollectionIndex.Actions, CollectionIndex.ServerActions))
                            {
                                loadSystem = true;
                            }
                            if (isAnonymousType)
                            {
                                var anonymousTypes = parent.GetChildCollection(collectionIndex).AsAbstractObjectEnumerable.Cast<IAnonymousType>();
                                var uniqueId = originalKey.AsGuid;
                                // An anonymous type whose unique id the module already holds is
                                // skipped. This keeps a type that several references share from
                                // being loaded twice, and such types never enter the dictionary.
                                if (anonymousTypes.Any(type => type.UniqueId == uniqueId))
                                {
                                    continue;
                                }
                            }

                            // The owner module is passed as context for the load; the element is
                            // then found in the parent collection, where Single requires exactly
                            // one match for the original key.
                            // The element read is the object itself, loaded under the parent; the
                            // reader belongs to the signature reader, which closes it.
                            var parentOfElement = parent;
                            Execute(collectionIndex, fullElementSignature, () => ownerESpace, () => LoadChildren(parentOfElement, elem => new[] { elem }), false);

                            // Only non-anonymous elements have their hidden flag and hashes
                            // deferred, and Single throws unless exactly one child in the
                            // collection has the original key.
                            if (!isAnonymousType)
                            {
                                var topLevelReferenceableElement = parent.GetChildCollection(collectionIndex).AsAbstractObjectEnumerable.Cast<ITopLevelReferenceElement>().Single(o => o.OriginalKey == originalKey);
                                valuesToSetAfterDeserialization.Add(topLevelReferenceableElement, (hidden, compatibilityHash, fullHash));
                            }
                        }
                    }
                }
            }

            /// <summary>
            /// Each pending object either gets a parent and is recorded as loaded, or is marked
            /// unavailable and skipped. For example, a stateful object is marked with its own key
            /// and no owner and is never added to the loaded sets.
            /// </summary>
            private void LoadReferedButNotLoadedObjects(Dictionary<ITopLevelReferenceElement, (bool hidden, Guid compatibilityHash, Guid fullHash)> valuesToSetAfterDeserialization)
            {
                var loadedObjectCount = 0;
                var totalObjectCountToLoad = referedButNotLoadedObjects.Values.Count;
                foreach (var (obj, compoundKey, referers) in referedButNotLoadedObjects.Values)
                {
                    AbstractObject parent = null;
                    if (obj is IAnonymousType)
                    {
                        parent = ownerESpace;
                        // The unique id comes from the compound key, and the module must not
                        // already hold an anonymous structure with it.
                        var uniqueId = compoundKey.GetObjectKey().AsGuid.AndCheckNotEmpty();
                        ownerESpace.TryGetAnonymousStructure(uniqueId).MustBeEqualTo(null);
                    }
                    else
                    {
                        try
                        {
                            // Only stateless kinds can be resolved through their parent key, so
                            // any other kind goes straight to unavailable.
                            if (!obj.AbstractObjectKind.IsStatelessObject)
                            {
                                MarkAsUnavailable((obj, compoundKey, referers), compoundKey.GetObjectKey(), null);
                                continue;
                            }
                            parent = compoundKey.Parent.GetObject(ownerESpace);
                        }
                        catch
                        {
                            MarkAsUnavailable((obj, compoundKey, referers), compoundKey.GetObjectKey(), null);
                            continue;
                        }

                        if (parent is ITopLevelReferenceElement parentElement)
                        {
                            var parentHidden = false;
                            // The dictionary is checked first because hidden values read from
                            // signatures have not been applied to the elements yet, so the
                            // element's own Hidden flag may be stale.
                            if (valuesToSetAfterDeserialization.ContainsKey(parentElement))
                            {
                                parentHidden = valuesToSetAfterDeserialization[parentElement].hidden;
                            }
                            else
                            {
                                parentHidden = parentElement.Hidden;
                            }
                            if (parentHidden)
                            {
                                // Children of a hidden parent are reported with the root key and
                                // the owning reference. Unlike the other branches, there is no
                                // continue here, so the object is still parented and added to the
                                // loaded sets.
                                MarkAsUnavailable((obj, compoundKey, referers), compoundKey.Root.GetObjectKey(), parent.FindParentOrSelf<Reference>());
                            }
                        }
                    }

                    // The parent is attached only when the object does not already have one.
                    if (parent != null && obj.GetParent() == null)
                    {
                        obj.LoadParent(parent);
                    }
                    loadedObjects.Add(obj).AndCheckResult();
                    recentlyLoadedObject.Add(obj).AndCheckResult();
                    obj.IsZombie.MustBeFalse();
                    // Because of the post-increment, the first report is 0 and the last is total
                    // minus one. With three objects, the reports are 0, 1 and 2.
                    progressReporter?.Invoke(loadedObjectCount++, totalObjectCountToLoad);
                }
            }

            /// <summary>
            /// Unpacks the pending tuple for the overload that takes the object and its referers
            /// separately.
            /// </summary>
            private void MarkAsUnavailable((AbstractObject Obj, GlobalCompoundKey CompoundKey, Queue<IReferer> Referers) item, ObjectKey unavailableReferenceKey, Reference hiddenObjectOwnerESpace)
            {
                MarkAsUnavailable(item.Obj, item.Referers, unavailableReferenceKey, hiddenObjectOwnerESpace);
            }

            #endregion Private Methods

            #region Overriden Methods

            /// <summary>
            /// Cacheable children are never loaded through this loader, so any call here is
            /// rejected.
            /// </summary>
            public override bool LoadCacheableChildren(AbstractObject parent, CollectionIndex collectionIndex)
            {
                throw new InvalidOperationException();
            }

            /// <summary>
            /// Anonymous types use their unique id for both parts of the global key. Other elements
            /// pair the key of the reference being loaded with their original key, so equal
            /// original keys in different references stay distinct.
            /// </summary>
            protected override ObjectKey GetOwnKey(string objectTagName, AbstractObject parent)
            {
                GlobalObjectKey originalOwnerKey;
                if (AbstractType.IsAnonymousType(objectTagName))
                {
                    var uniqueId = GetKey(FrameworkConstants.Properties.UniqueId);
                    originalOwnerKey = new GlobalObjectKey(uniqueId, uniqueId);
                }
                else
                {
                    var originalKey = GetKey(FrameworkConstants.Properties.OriginalKey);
                    originalOwnerKey = new GlobalObjectKey(referenceBeingLoaded.ReferenceKey, originalKey);
                }

                var key = TryGetKey(originalOwnerKey, parent, objectTagName, CurrentCollectionIndex);

                // A key that depends on a parent must come back with that parent already set.
                if (key.NeedsParent)
                {
                    key.Parent.MustBeSet();
                }

                return key;
            }
            #endregion Overriden Methods
        }

        private sealed partial class SignatureManager
        {
            /// <summary>
            /// All three collections are built over a single dictionary rather than each keeping
            /// its own.
            /// </summary>
            public SignatureManager(ESpace owner, IModelLock modelLock)
            {
                this.owner = owner;
                this.modelLock = modelLock;

                var keyMap = new Dictionary<ObjectKey, SignatureWrapper>();
                invalidSignaturesCompoundKeys = new InvalidSignaturesCollection(keyMap);
                notNeededSignaturesCompoundKeys = new NotNeededSignaturesCollection(keyMap);
                validSignatures = new ValidSignaturesCollection(keyMap);
            }

            #region Public Methods

            /// <summary>
            /// The operation is created before the lock is taken. Under the write lock, the element
            /// is added to the invalid collection with its compound key, the add must succeed, and
            /// the element's key must not be in the valid collection.
            /// </summary>
            public void AddSignature(ITopLevelReferenceableElement topLevelReferenceableElement)
            {
                AddSignatureOperation.Create(owner, topLevelReferenceableElement);

                modelLock.DoWriteOperation(() =>
                {
                    var elementName = topLevelReferenceableElement.AsAbstractObject.AbstractObjectKind.DisplayName;
                    invalidSignaturesCompoundKeys.Add(topLevelReferenceableElement.AsAbstractObject.Key, new SignatureWrapper(SignatureState.Invalid, null, topLevelReferenceableElement.AsAbstractObject.Id.CompoundKey))
                        .AndCheckResult($"Could not add top referenceable element '{elementName}' to invalid signatures collection.");
                    validSignatures.Contains(topLevelReferenceableElement.AsAbstractObject.Key)
                        .MustBeFalse($"Top referenceable element '{elementName}' was not properly added to the valida signatures collection.");
                });
            }
            #endregion Public Methods
        }
    }
}
