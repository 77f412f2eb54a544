/*
 * Tracks the signatures of the owning eSpace's top-level elements and builds signatures on demand
 * for inspection. Adding or removing a referenceable element marks the owner modified before
 * updating the signature set. Two flags report whether signature generation or reference-element
 * collection is running. The debug methods return a full signature together with its compatibility
 * XML, either by running the regular update path for a referenceable element or by serializing a
 * reference element directly.
 */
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
            /// Signatures are split across three collections (valid, invalid and not needed), and
            /// the last two hold compound keys.
            /// </summary>
            private ValidSignaturesCollection validSignatures;
            private InvalidSignaturesCollection invalidSignaturesCompoundKeys;
            private NotNeededSignaturesCollection notNeededSignaturesCompoundKeys;
            /// <summary>
            /// The eSpace whose elements are tracked; it is marked modified on every add or remove.
            /// </summary>
            private readonly ESpace owner;
            private readonly IModelLock modelLock;

            #endregion Fields

            #region Constructors

            #endregion Constructors

            #region Private Properties

            #endregion Private Properties

            #region Public Methods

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

            public bool GeneratingSignature
            {
                get { return generatingSignature; }
            }

            public bool CollectingReferenceElements
            {
                get { return collectingReferenceElements; }
            }

            /// <summary>
            /// Builds a serializer for one reference element; the third constructor argument is
            /// always true here, and the regeneration flag defaults to false.
            /// </summary>
            private SignatureSerializer GenerateElementSignature(ITopLevelReferenceElement topLevelReferenceElement, bool topLevelReferenceElementIsHidden, bool isForRegeneratingReferenceElementsSignature = false)
            {
                return new SignatureSerializer(topLevelReferenceElement, topLevelReferenceElementIsHidden, true, isForRegeneratingReferenceElementsSignature);
            }

            /// <summary>
            /// The element must need a signature and be referenceable. The method runs
            /// UpdateSignatures on a one-item sequence and keeps the serializer passed to the
            /// callback, so the result depends on that callback being invoked; otherwise serializer
            /// stays null and the return throws.
            /// </summary>
            public Pair<FullElementSignature, XElement> GetSignatureForDebugPurposes(ITopLevelReferenceableElement topLevelReferenceableElement)
            {
                topLevelReferenceableElement.NeedsSignature().MustBeTrue();
                topLevelReferenceableElement.CanBeReferenced().MustBeTrue();

                SignatureSerializer serializer = null;

                // The second constructor argument is null for this one-off request.
                var referenceElementInfo = new ReferenceElementInfo(topLevelReferenceableElement, null);

                UpdateSignatures(referenceElementInfo.ToEnumerable(), (info, sigSerializer) =>
                {
                    serializer = sigSerializer;
                });

                return Pair.Create(serializer.FullElementSignature, serializer.SignatureElements.CompatibilitySignature);
            }

            /// <summary>
            /// Bypasses UpdateSignatures and serializes the element directly, using its own Hidden
            /// flag and no regeneration.
            /// </summary>
            public Pair<FullElementSignature, XElement> GetSignatureForDebugPurposes(ITopLevelReferenceElement topLevelReferenceElement)
            {
                var serializer = GenerateElementSignature(topLevelReferenceElement, topLevelReferenceElement.Hidden, false);

                return Pair.Create(serializer.FullElementSignature, serializer.SignatureElements.CompatibilitySignature);
            }

            #endregion Public Methods
        }
    }
}
