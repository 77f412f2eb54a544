/*
 * Tracks whether each top-level referenceable element's signature is valid, invalid or not needed,
 * and moves elements between these three collections as they are added, removed or invalidated.
 * The manager owns the dictionary that holds valid signatures and gives it to
 * ValidSignaturesCollection at construction, so both see the same entries. Debug assertions after
 * each move check that an element sits in only one collection. FullSignature reads a signature on
 * demand and, when the element is marked invalid, first recomputes it through UpdateSignatures.
 */
using System;
using System.Linq;
using System.Diagnostics;
using System.Collections;
using System.Collections.Generic;

using ServiceStudio.Commands;
using ServiceStudio.Common;
using ServiceStudio.CopyPaste;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Serialization;
using ServiceStudio.UserSettings;
using ServiceStudio.WeakReferences;
using ServiceStudio.Import;

using BridaNia.Internal.Db;
using BridaNia.Model.Implementation.Oml.Signatures;
using BridaNia.Model.Implementation.Signatures;

using BridaNia.Model.Applications;
using BridaNia.Model.Logic;

using BridaNia.MetaModel;
using BridaNia.MetaModel.CompoundKeys;
using BridaNia.RuntimeCommon;
using BridaNia.ObjectKeys;

namespace ServiceStudio.Model
{
    public sealed partial class ESpace
    {
        private sealed partial class SignatureManager
        {
            /// <summary>
            /// Backing store for the valid signatures, shared with validSignatures, which only
            /// counts entries whose State is Valid.
            /// </summary>
            private readonly Dictionary<ObjectKey, SignatureWrapper> signaturesCache = new Dictionary<ObjectKey, SignatureWrapper>();
            internal ESpace eSpace;
            #region Constants

            /// <summary>
            /// Set to Off at creation, so nothing is traced through this switch until its level is
            /// raised.
            /// </summary>
            public static TraceSwitch traceSwitch = new TraceSwitch("Signature Manager", "Information about the status of signature recalculation.", nameof(TraceLevel.Off));

            #endregion

            #region Constructor
            /// <summary>
            /// Field initializers run before this body, so signaturesCache already exists when
            /// validSignatures is built over it.
            /// </summary>
            public SignatureManager(ESpace eSpace)
            {
                this.eSpace = eSpace;
                owner = eSpace;

                validSignatures = new ValidSignaturesCollection(signaturesCache);
            }
            #endregion

            #region CompoundKey events
            public void Add(CompoundKey compoundKey, ITopLevelReferenceableElement topLevelReferenceableElement)
            {
                // A new element starts as invalid, keyed by its object key and carrying its
                // compound key. The result of the add goes to AndCheckResult together with a
                // message for the failure case.
                this.invalidSignaturesCompoundKeys.Add(topLevelReferenceableElement.AsAbstractObject.Key, new SignatureWrapper(SignatureState.Invalid, null, topLevelReferenceableElement.AsAbstractObject.Id.CompoundKey)).AndCheckResult(
                   $"Could not add top referenceable element '{topLevelReferenceableElement.AsAbstractObject.AbstractObjectKind.DisplayName}' to invalid signatures collection.");

                // This check runs only in debug builds: the new element must not already count as
                // valid.
                Debug.Assert(validSignatures.Contains(topLevelReferenceableElement.AsAbstractObject.Key) == false, $"Top referenceable element '{topLevelReferenceableElement.AsAbstractObject.AbstractObjectKind.DisplayName}' was not properly added to the valida signatures collection.");
            }

            /// <summary>
            /// Tries the valid collection first, then invalid, then not needed, and stops at the
            /// first one that removes the element. The assertions check that the element was not
            /// also in a later collection.
            /// </summary>
            public void Remove(CompoundKey compoundKey, ITopLevelReferenceableElement topLevelReferenceableElement)
            {
                if (validSignatures.Remove(topLevelReferenceableElement.AsAbstractObject.Key))
                {
                    Debug.Assert(!invalidSignaturesCompoundKeys.Contains(topLevelReferenceableElement.AsAbstractObject.Key, new SignatureWrapper(SignatureState.Invalid, null, topLevelReferenceableElement.AsAbstractObject.Id.CompoundKey)), $"'{topLevelReferenceableElement.AsAbstractObject.AbstractObjectKind.DisplayName}' was present in both valid and invalid signatures");
                    Debug.Assert(!notNeededSignaturesCompoundKeys.Contains(topLevelReferenceableElement.AsAbstractObject.Key, new SignatureWrapper(SignatureState.NotNeeded, null, topLevelReferenceableElement.AsAbstractObject.Id.CompoundKey)), $"'{topLevelReferenceableElement.AsAbstractObject.AbstractObjectKind.DisplayName}' was present in both valid and not needed signatures");
                }
                else
                {
                    // The signature is either invalid or a not needed signature
                    bool signatureInvalidated = invalidSignaturesCompoundKeys.Remove(topLevelReferenceableElement.AsAbstractObject.Key, new SignatureWrapper(SignatureState.Invalid, null, topLevelReferenceableElement.AsAbstractObject.Id.CompoundKey), true);
                    // If the invalid removal returns false, the not-needed collection is the last
                    // one tried.
                    if (signatureInvalidated)
                    {
                        Debug.Assert(! notNeededSignaturesCompoundKeys.Contains(topLevelReferenceableElement.AsAbstractObject.Key, new SignatureWrapper(SignatureState.NotNeeded, null, topLevelReferenceableElement.AsAbstractObject.Id.CompoundKey)), $"'{topLevelReferenceableElement.AsAbstractObject.AbstractObjectKind.DisplayName}' was present in both invalid and not needed signatures");
                    }
                    else
                    {
                        // The result is ignored, so an element found in none of the three
                        // collections causes no change and no error.
                        notNeededSignaturesCompoundKeys.Remove(topLevelReferenceableElement.AsAbstractObject.Key, new SignatureWrapper(SignatureState.NotNeeded, null, topLevelReferenceableElement.AsAbstractObject.Id.CompoundKey), false);
                    }
                }
            }

            /// <summary>
            /// Moves the element to invalid from whatever state it is in. A valid element is
            /// removed from validSignatures and added to invalid, and a failed add is reported with
            /// the message below. A not-needed element is added to invalid and then removed from
            /// not needed.
            /// </summary>
            public void Invalidate(CompoundKey compoundKey, ITopLevelReferenceableElement topLevelReferenceableElement)
            {
                if (validSignatures.Remove(topLevelReferenceableElement.AsAbstractObject.Key, null, true))
                {
                    this.invalidSignaturesCompoundKeys.Add(topLevelReferenceableElement.AsAbstractObject.Key, new SignatureWrapper(SignatureState.Invalid, null, topLevelReferenceableElement.AsAbstractObject.Id.CompoundKey)).AndCheckResult(
                        $"'{topLevelReferenceableElement.AsAbstractObject.AbstractObjectKind.DisplayName}' was present in both valid and invalid signatures");
                }
                else
                {
                    // Add to invalid or move a not needed signature to an invalid signature
                    if (this.invalidSignaturesCompoundKeys.Add(topLevelReferenceableElement.AsAbstractObject.Key, new SignatureWrapper(SignatureState.Invalid, null, topLevelReferenceableElement.AsAbstractObject.Id.CompoundKey)))
                    {
                        // The removal comes after the add, so during the move the element is
                        // always in at least one of the two collections.
                        this.notNeededSignaturesCompoundKeys.Remove(topLevelReferenceableElement.AsAbstractObject.Key, new SignatureWrapper(SignatureState.NotNeeded, null, topLevelReferenceableElement.AsAbstractObject.Id.CompoundKey), true);
                    }
                    else
                    {
                        // Runs when adding to invalid returned false. Nothing moves, and the code
                        // only asserts that the element is not also marked not needed.
                        Debug.Assert(! this.notNeededSignaturesCompoundKeys.Contains(topLevelReferenceableElement.AsAbstractObject.Key, new SignatureWrapper(SignatureState.NotNeeded, null, topLevelReferenceableElement.AsAbstractObject.Id.CompoundKey)), $"'{topLevelReferenceableElement.AsAbstractObject.AbstractObjectKind.DisplayName}' was present in both invalid and not needed signatures");
                    }
                }
            }
            #endregion

            #region Update Signatures

            /// <summary>
            /// Returns the element's full signature, and through the out parameter the
            /// SignatureInfo it belongs to. An invalid element is recomputed first by passing its
            /// single compound key to UpdateSignatures. The lookup below relies on that call
            /// leaving the element among the valid signatures.
            /// </summary>
            public FullElementSignature FullSignature(ITopLevelReferenceableElement topLevelReferenceableElement, out SignatureInfo elementSignatureInfo)
            {
                var compoundKey = topLevelReferenceableElement.AsAbstractObject.Id.CompoundKey;

                if (invalidSignaturesCompoundKeys.Contains(topLevelReferenceableElement.AsAbstractObject.Key, new SignatureWrapper(SignatureState.Invalid, null, compoundKey)))
                    this.UpdateSignatures(compoundKey.ToEnumerable());

                // Gets the map of valid signatures from GetAllWithSignatureInfos and indexes it by
                // the element's object key.
                elementSignatureInfo = validSignatures.GetAllWithSignatureInfos()[topLevelReferenceableElement.AsAbstractObject.Key];
                
                return elementSignatureInfo.FullElementSignature;
            }
            #endregion
        }
    }
}
