#region Imports

using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using ServiceStudio.Common;
using ServiceStudio.Common.Concurrency;
using ServiceStudio.Import;
using ServiceStudio.WeakReferences;
using System;
using System.Collections.Generic;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Clone;
using BridaNia.MetaModel.CompoundKeys;
using C5;
using BridaNia.Model.Implementation.Oml;
using BridaNia.Model.Implementation.Oml.Signatures;
using BridaNia.Model.Implementation.Signatures;

#endregion Imports

namespace ServiceStudio.Model
{
    public partial class ESpace
    {
        private sealed partial class SignatureManager
        {
            #region Fields

            /// <summary>
            /// Signatures generated and still current, keyed by the element's key. An element's key
            /// never sits in this map and in either compound key set at the same time.
            /// </summary>
            private Dictionary<ObjectKey, SignatureInfo> validSignatures;
            /// <summary>
            /// Elements whose signature must be regenerated on the next read; adding an element or
            /// invalidating its signature puts it here.
            /// </summary>
            private HashedArrayList<CompoundKey> invalidSignaturesCompoundKeys;
            /// <summary>
            /// Elements known to need no signature. RemoveSignature treats this as the last place a
            /// removed element can be, and the check fails if it is not there.
            /// </summary>
            private HashSet<CompoundKey> notNeededSignaturesCompoundKeys;
            private readonly ESpace owner;
            private readonly IModelLock modelLock;

            #endregion Fields

            #region Constructors

            public SignatureManager(ESpace owner, IModelLock modelLock)
            {
                this.validSignatures = new Dictionary<ObjectKey, SignatureInfo>();
                this.invalidSignaturesCompoundKeys = new HashedArrayList<CompoundKey>();
                this.notNeededSignaturesCompoundKeys = new HashSet<CompoundKey>();
                this.owner = owner;
                this.modelLock = modelLock;
            }

            #endregion Constructors

            #region Private Properties

            /// <summary>
            /// Yields the anonymous structures and list types that the current valid signatures
            /// refer to, each pair once. A referred type no longer present in the owner is skipped,
            /// and any other kind throws.
            /// </summary>
            private IEnumerable<IAnonymousType> AnonymousTypes
            {
                get
                {
                    IEnumerable<Pair<CompoundTypeKind, Guid>> referedAnonymousTypes = validSignatures.Values.SelectMany(sig => sig.ReferedAnonymousTypes).Distinct();

                    foreach (var anonType in referedAnonymousTypes)
                    {
                        Guid uniqueId = anonType.Second;

                        switch (anonType.First)
                        {
                            case CompoundTypeKind.AnonymousType:
                                var anon = owner.AnonymousStructures.SingleOrDefault(s => s.UniqueId == uniqueId);
                                if (anon != null)
                                {
                                    yield return anon;
                                }
                                break;

                            case CompoundTypeKind.ListType:
                                var list = owner.ListTypes.SingleOrDefault(l => l.UniqueId == uniqueId);
                                if (list != null)
                                {
                                    yield return list;
                                }
                                break;

                            default:
                                throw new InvalidOperationException("There's a case missing in this switch");
                        }
                    }
                }
            }

            #endregion Private Properties

            #region Public Methods

            /// <summary>
            /// Marks the owner modified before queuing the signature, so the new element also
            /// counts as a change to the eSpace.
            /// </summary>
            public void OnNewTopLevelReferenceableElement(ITopLevelReferenceableElement topLevelReferenceableElement)
            {
                owner.SetModified();
                AddSignature(topLevelReferenceableElement);
            }

            public void OnTopLevelReferenceableElementRemoved(ITopLevelReferenceableElement topLevelReferenceableElement)
            {
                owner.SetModified();
                RemoveSignature(topLevelReferenceableElement);
            }

            /// <summary>
            /// Adds a new signature to the eSpace which needs to be generated on the next read
            /// </summary>
            public void AddSignature(ITopLevelReferenceableElement topLevelReferenceableElement)
            {
                // The operation is created outside the write lock. Only the bookkeeping on the
                // collections runs inside the lock.
                AddSignatureOperation.Create(owner, topLevelReferenceableElement);

                modelLock.DoWriteOperation(delegate
                {
                    string elementName = topLevelReferenceableElement.AsAbstractObject.AbstractObjectKind.DisplayName;
                    // Adding a key that is already pending fails the check, so an element must not
                    // be added twice without being removed in between.
                    invalidSignaturesCompoundKeys.Add(topLevelReferenceableElement.AsAbstractObject.Id.CompoundKey).AndCheckResult("Could not add top referenceable element '" + elementName + "' to invalid signatures collection.");
                    // A newly added element must not already have a cached signature. Otherwise
                    // the same element would be both valid and pending.
                    validSignatures.ContainsKey(topLevelReferenceableElement.AsAbstractObject.Key).MustBeFalse("Top referenceable element '" + elementName + "' was not properly added to the valida signatures collection.");
                });
            }

            /// <summary>
            /// Removes a signature from the eSpace
            /// </summary>
            public void RemoveSignature(ITopLevelReferenceableElement topLevelReferenceableElement)
            {
                Runtime.Instance.LogBulkOperation("RemoveSignature");
                RemoveSignatureOperation.Create(owner, topLevelReferenceableElement);

                modelLock.DoWriteOperation(delegate
                {
                    // The element is in exactly one of the three collections. It is looked up in
                    // order (valid, then invalid, then not-needed), and each branch checks that it
                    // is absent from the collections not yet looked at.
                    if (validSignatures.Remove(topLevelReferenceableElement.AsAbstractObject.Key))
                    {
                        invalidSignaturesCompoundKeys.Contains(topLevelReferenceableElement.AsAbstractObject.Id.CompoundKey).MustBeFalse();
                        notNeededSignaturesCompoundKeys.Contains(topLevelReferenceableElement.AsAbstractObject.Id.CompoundKey).MustBeFalse();
                    }
                    else if (invalidSignaturesCompoundKeys.Remove(topLevelReferenceableElement.AsAbstractObject.Id.CompoundKey))
                    {
                        notNeededSignaturesCompoundKeys.Contains(topLevelReferenceableElement.AsAbstractObject.Id.CompoundKey).MustBeFalse();
                    }
                    else
                    {
                        // Reaching this branch means the element must be in the not-needed set. If
                        // it is in none of the three, the check fails.
                        notNeededSignaturesCompoundKeys.Remove(topLevelReferenceableElement.AsAbstractObject.Id.CompoundKey).AndCheckResult();
                    }
                });
            }

            /// <summary>
            /// Sets the signature of the top referenceable element as invalid, which makes it necessary to generate it again
            /// </summary>
            /// <param name="topLevelReferenceableElement"></param>
            /// <param name="invalidatedSignatures"></param>
            public void InvalidateSignature(ITopLevelReferenceableElement topLevelReferenceableElement, HashSet<ITopLevelReferenceableElement> invalidatedSignatures)
            {
                Runtime.Instance.LogBulkOperation("InvalidateSignature");
                // A zombie element is logged with its name and keys before the failure is
                // rethrown, so the log shows which element it was.
                try
                {
                    topLevelReferenceableElement.AsAbstractObject.IsZombie.MustBeFalse();
                }
                catch
                {
                    Runtime.Instance.LogOperation(null, "Service Studio Error (unexpected zombie element)", "topLevelReferenceableElement (" + topLevelReferenceableElement.AsAbstractObject.Name + ")" + "\nKey: " + topLevelReferenceableElement.AsAbstractObject.Key + "\nCompoundKey: " + topLevelReferenceableElement.AsAbstractObject.Id.CompoundKey, null);
                    throw;
                }

                InvalidateSignatureOperation.Create(owner, topLevelReferenceableElement);

                // In debug builds, only a currently valid signature may be invalidated. Release
                // builds do no checking and simply move the key from valid to pending.
                modelLock.DoWriteOperation(
                    delegate
                    {
                        Debug.Assert(validSignatures.ContainsKey(topLevelReferenceableElement.AsAbstractObject.Key));
                        validSignatures.Remove(topLevelReferenceableElement.AsAbstractObject.Key);

                        Debug.Assert(!invalidSignaturesCompoundKeys.Contains(topLevelReferenceableElement.AsAbstractObject.Id.CompoundKey));
                        invalidSignaturesCompoundKeys.Add(topLevelReferenceableElement.AsAbstractObject.Id.CompoundKey);

                        Debug.Assert(!notNeededSignaturesCompoundKeys.Contains(topLevelReferenceableElement.AsAbstractObject.Id.CompoundKey));
                    });

                // Runs after the lock is released. The set lets the element spread the
                // invalidation to other elements, and it tracks which ones are already handled.
                topLevelReferenceableElement.OnAfterInvalidateSignature(invalidatedSignatures);
            }

            public bool GeneratingSignature
            {
                get { return generatingSignature; }
            }

            public bool CollectingReferenceElements
            {
                get { return collectingReferenceElements; }
            }

            /// <summary>
            /// The third argument is always true for every signature built here.
            /// </summary>
            private SignatureSerializer GenerateElementSignature(ITopLevelReferenceElement topLevelReferenceElement, bool topLevelReferenceElementIsHidden, bool isForRegeneratingReferenceElementsSignature = false)
            {
                return new SignatureSerializer(topLevelReferenceElement, topLevelReferenceElementIsHidden, true, isForRegeneratingReferenceElementsSignature);
            }

            private ITopLevelReferenceElement CreateTopLevelReferenceElement(ESpace eSpace, ITopLevelReferenceableElement topLevelReferenceableElement)
            {
                // Reuses a reference already present in the scratch eSpace, so an element that is
                // already imported is not created twice.
                var reference = (ITopLevelReferenceElement)GlobalCompoundKey.Create(topLevelReferenceableElement.AsAbstractObject).TryGetObject(eSpace);

                if (reference != null)
                {
                    return reference;
                }

                bool? hidden;

                // Elements hidden when indirectly referenced become hidden references exactly when
                // they are not public. All other elements must be public, and they leave hidden
                // unset (null).
                if (topLevelReferenceableElement.HiddenWhenIndirectlyReferenced)
                {
                    hidden = !topLevelReferenceableElement.Public;
                }
                else
                {
                    topLevelReferenceableElement.Public.MustBeTrue();
                    hidden = null;  // default semantic applies
                }

                return ImportExtensions.CreateTopLevelReferenceElement(topLevelReferenceableElement, eSpace, hidden);
            }

            private void UpdateSignatures(IEnumerable<ReferenceElementInfo> infos)
            {
                // The default action caches each new signature and takes the element out of the
                // pending set. The removal check fails if the element was not pending.
                UpdateSignatures(infos, (info, serializer) =>
                {
                    validSignatures.Add(info.ReferenceableElement.AsAbstractObject.Key, serializer.SignatureInfo);
                    invalidSignaturesCompoundKeys.Remove(info.CompoundKey).AndCheckResult();
                });
            }

            private void UpdateSignatures(IEnumerable<ReferenceElementInfo> infos, Action<ReferenceElementInfo, SignatureSerializer> processSignature)
            {
                try
                {
                    // An empty input returns before the scratch eSpace is created.
                    if (infos.IsEmpty())
                    {
                        return;
                    }

                    // Signatures are computed inside a throwaway eSpace built from the owner, and
                    // it is disposed when done. The flags on that copy tell it that it is only
                    // gathering reference elements for a signature.
                    using (ESpace eSpace = ESpace.CreateForSignatureCalculation(owner))
                    {
                        // Calls must not nest. The finally block resets the flag even when
                        // generation throws.
                        generatingSignature.MustBeFalse();
                        generatingSignature = true;
                        eSpace.signatureManager.generatingSignature = true;
                        eSpace.signatureManager.collectingReferenceElements = true;

                        string traceName;

                        traceName = "Prepare eSpace with reference objects";
                        traceSwitch.StartOperation(traceName);

                        try
                        {
                            // All references are created first, and pending import finalizes run
                            // only once, for the whole batch. If anything fails, the pending
                            // finalizes are discarded so none are left on the scratch eSpace.
                            infos.Apply(i => i.ReferenceElement = CreateTopLevelReferenceElement(eSpace, i.ReferenceableElement));
                            ObjectCloner.RunPendingFinalizesAfterImportForSignatureGeneration(eSpace);
                        }
                        catch
                        {
                            ObjectCloner.RemovePendingFinalizesAfterImportForSignatureGeneration(eSpace);
                            throw;
                        }

                        traceSwitch.EndOperation(traceName);

                        traceName = "Serialize signatures";
                        traceSwitch.StartOperation(traceName);

                        foreach (ReferenceElementInfo elemInfo in infos)
                        {
                            // Hidden here means the element is not public. This matches the rule
                            // used when the references were created.
                            var signatureSerializer = GenerateElementSignature(elemInfo.ReferenceElement, !elemInfo.ReferenceableElement.Public);
                            processSignature(elemInfo, signatureSerializer);
                        }

                        traceSwitch.EndOperation(traceName);
                    }
                }
                finally
                {
                    generatingSignature = false;
                }
            }

            public Pair<FullElementSignature, XElement> GetSignatureForDebugPurposes(ITopLevelReferenceableElement topLevelReferenceableElement)
            {
                topLevelReferenceableElement.NeedsSignature().MustBeTrue();
                topLevelReferenceableElement.CanBeReferenced().MustBeTrue();

                SignatureSerializer serializer = null;

                var referenceElementInfo = new ReferenceElementInfo(topLevelReferenceableElement, null);

                // Builds a fresh signature without touching the cache. The callback only captures
                // the serializer, so the valid and pending collections stay unchanged.
                UpdateSignatures(referenceElementInfo.ToEnumerable(), (info, sigSerializer) =>
                {
                    serializer = sigSerializer;
                });

                return Pair.Create(serializer.FullElementSignature, serializer.SignatureElements.CompatibilitySignature);
            }

            public Pair<FullElementSignature, XElement> GetSignatureForDebugPurposes(ITopLevelReferenceElement topLevelReferenceElement)
            {
                var serializer = GenerateElementSignature(topLevelReferenceElement, topLevelReferenceElement.Hidden, false);

                return Pair.Create(serializer.FullElementSignature, serializer.SignatureElements.CompatibilitySignature);
            }

            public Pair<FullElementSignature, XElement> GetCachedSignatureForDebugPurposes(ITopLevelReferenceableElement topLevelReferenceableElement)
            {
                topLevelReferenceableElement.NeedsSignature().MustBeTrue();
                topLevelReferenceableElement.CanBeReferenced().MustBeTrue();

                // Returns null when no valid signature is cached. The XML part of the pair is
                // always null here.
                SignatureInfo signatureInfo = validSignatures.GetValueOrDefault(topLevelReferenceableElement.AsAbstractObject.Key);
                if (signatureInfo != null)
                {
                    return Pair.Create(signatureInfo.FullElementSignature, (XElement)null);
                }

                return null;
            }

            #endregion Public Methods
        }
    }
}
