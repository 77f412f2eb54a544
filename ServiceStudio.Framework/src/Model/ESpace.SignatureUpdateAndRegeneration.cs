/*
 * Keeps an ESpace's signature bookkeeping in three sets: valid signatures with their serialized
 * info, invalid keys, and keys whose elements need no signature. The debug checks expect these
 * sets to be disjoint. Removal and invalidation create an operation object and then move the
 * element's key between the sets under the model write lock. Signatures are rebuilt lazily: when
 * GetSignature meets an invalid key, when Save runs without skipping updates, or when everything
 * is regenerated. A rebuild resolves compound keys, sets aside elements that need no signature,
 * builds reference copies of the rest in a temporary ESpace, serializes them, and moves them to
 * the valid set. Load and Save read and write the same XML layout.
 */
using BridaNia.MetaModel.CompoundKeys;
using BridaNia.Model.DependenciesProviders;
using BridaNia.Model.Implementation;
using static BridaNia.Model.Implementation.Oml.Oml;
using BridaNia.Model.Implementation.Oml.Signatures;
using BridaNia.Model.Implementation.Signatures;
using BridaNia.Model.Presenter;
using BridaNia.FrameworkExtensions;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using ServiceStudio.Clone;
using ServiceStudio.Common;
using ServiceStudio.Common.Concurrency;
using ServiceStudio.Import;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.WeakReferences;
using ServiceStudio.Framework;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using IObject = ServiceStudio.Model.Interfaces.IObject;

namespace ServiceStudio.Model
{
    public sealed partial class ESpace : AbstractObject,
                                         BridaNia.Model.Applications.IModule,
                                         IDisposable,
                                         BridaNia.Model.IObject,
                                         BridaNia.Model.IObjectSignature,
                                         ServiceStudio.PluginAPI.Model.IEspace,
                                         ServiceStudio.PluginAPI.Commands.ICustomCommandTarget,
                                         IObjectWithDestinationProperty,
                                         IObjectWithPropertiesReferedByName,
                                         IReferer,
                                         ServiceStudio.Model.Interfaces.IObject,
                                         ServiceStudio.Undo.ITrackableObject,
                                         ServiceStudio.Serialization.ISSSerializable,
                                         ServiceStudio.WeakReferences.IObjectWithIdentifier,
                                         ServiceStudio.Serialization.IXmlSerializable,
                                         ServiceStudio.Commands.ICommandTarget,
                                         ServiceStudio.Import.IImportTarget,
                                         ServiceStudio.CopyPaste.IPasteTarget,
                                         ServiceStudio.DragDrop.IDropTarget,
                                         ServiceStudio.DragDrop.IDraggableObject,
                                         ServiceStudio.PluginAPI.DragDrop.IDraggableType,
                                         ICompoundDataTypeProvider,
                                         ITopLevelReferenceableElementParent,
                                         IObjectWithDescription,
                                         IObjectWithInvisibleWebStyleSheet,
                                         IObjectWithCustomizableIcon,
                                         IObjectWithTopLevelJsController,
                                         IObjectWithJsController,
                                         IObjectWithJsModule,
                                         IObjectWithTopLevelJsModel,
                                         IObjectWithJsModel,
                                         IObjectWithServerSideController,
                                         IObjectWithScriptDependencies,
                                         IObjectWithClientEntities,
                                         IObjectWithClientVariables,
                                         IObjectWithWritableName,
                                         IObjectWithEntities
    {
        private sealed partial class SignatureManager
        {
            /// <summary>
            /// Set while UpdateSignatures(infos, ...) runs, on this manager and on the temporary
            /// ESpace's manager; the debug check there rejects nested generation, and a finally
            /// block clears this manager's copy.
            /// </summary>
            internal bool generatingSignature;
            /// <summary>
            /// Set only on the manager of the temporary ESpace built for signature calculation;
            /// nothing here clears it, and that ESpace is disposed when the batch ends.
            /// </summary>
            internal bool collectingReferenceElements;           
            /// <summary>
            /// Drops the element from whichever set holds it, trying valid, then invalid, then not
            /// needed; the checks in the first two branches expect the element to be in no other
            /// set.
            /// </summary>
            public void RemoveSignature(ITopLevelReferenceableElement topLevelReferenceableElement)
            {
                ((IModelObject)topLevelReferenceableElement).AsAbstractObject().GetGeneralLogger().LogBulkOperation(nameof(RemoveSignature));

                // Create is called before the write lock is taken and before any set changes.
                RemoveSignatureOperation.Create(owner, topLevelReferenceableElement);

                modelLock.DoWriteOperation(() =>
                    {
                        // The display name is only used to build the messages of the debug checks
                        // below.
                        string topLevelElementName = ((IObject)topLevelReferenceableElement).AsAbstractObject.AbstractObjectKind.DisplayName;

                        if (validSignatures.Remove(((IObject)topLevelReferenceableElement).AsAbstractObject.Key, null, true))
                        {
                            // Reaching here means the element was valid, so it must not also be
                            // listed as invalid or not needed.
                            DebugExtensions.MustBeFalse(invalidSignaturesCompoundKeys.Contains(((IObject)topLevelReferenceableElement).AsAbstractObject.Key, new SignatureWrapper(SignatureState.Invalid, null, ((IObject)topLevelReferenceableElement).AsAbstractObject.Id.CompoundKey)), "'" + topLevelElementName + "' was present in both valid and invalid signatures");
                            DebugExtensions.MustBeFalse(notNeededSignaturesCompoundKeys.Contains(((IObject)topLevelReferenceableElement).AsAbstractObject.Key, new SignatureWrapper(SignatureState.NotNeeded, null, ((IObject)topLevelReferenceableElement).AsAbstractObject.Id.CompoundKey)), "'" + topLevelElementName + "' was present in both valid and not needed signatures");
                        }
                        else if (invalidSignaturesCompoundKeys.Remove(((IObject)topLevelReferenceableElement).AsAbstractObject.Key, new SignatureWrapper(SignatureState.Invalid, null, ((IObject)topLevelReferenceableElement).AsAbstractObject.Id.CompoundKey), true))
                        {
                            // The element was invalid, so it must not also be listed as not
                            // needed.
                            DebugExtensions.MustBeFalse(notNeededSignaturesCompoundKeys.Contains(((IObject)topLevelReferenceableElement).AsAbstractObject.Key, new SignatureWrapper(SignatureState.NotNeeded, null, ((IObject)topLevelReferenceableElement).AsAbstractObject.Id.CompoundKey)), "'" + topLevelElementName + "' was present in both invalid and not needed signatures");
                        }
                        else
                        {
                            // The element may be in no set at all, so this removal is not used as
                            // a condition and its result is ignored.
                            notNeededSignaturesCompoundKeys.Remove(((IObject)topLevelReferenceableElement).AsAbstractObject.Key, new SignatureWrapper(SignatureState.NotNeeded, null, ((IObject)topLevelReferenceableElement).AsAbstractObject.Id.CompoundKey), false);
                        }
                    }
                );
            }

            /// <summary>
            /// Moves the element into the invalid set and handles three cases: a valid element
            /// moves from valid to invalid; a not-needed or untracked element is added to invalid
            /// and removed from not needed; an element that is already invalid stays put. The set
            /// passed in is handed unchanged to the element's OnAfterInvalidateSignature, which
            /// runs after the lock is released.
            /// </summary>
            public void InvalidateSignature(ITopLevelReferenceableElement topLevelReferenceableElement, HashSet<ITopLevelReferenceableElement> invalidatedSignatures)
            {
                var topLevelElementLogger = ((IModelObject)topLevelReferenceableElement).AsAbstractObject().GetGeneralLogger();
                topLevelElementLogger.LogBulkOperation(nameof(InvalidateSignature));

                // The zombie check is wrapped so that, when it fails, the element's name, key and
                // compound key are logged before the same exception is rethrown.
                try
                {
                    DebugExtensions.MustBeFalse(((IObject)topLevelReferenceableElement).AsAbstractObject.IsZombie);
                }
                catch
                {
                    topLevelElementLogger.LogOperation("Service Studio Error (unexpected zombie element)", "topLevelReferenceableElement (" + ((IObject)topLevelReferenceableElement).AsAbstractObject.Name + ")\nKey: " + ((IObject)topLevelReferenceableElement).AsAbstractObject.Key + "\nCompoundKey: " + ((IObject)topLevelReferenceableElement).AsAbstractObject.Id.CompoundKey);
                    throw;
                }

                InvalidateSignatureOperation.Create(owner, topLevelReferenceableElement);

                modelLock.DoWriteOperation(() =>
                    {
                        string topLevelElementName = ((IObject)topLevelReferenceableElement).AsAbstractObject.AbstractObjectKind.DisplayName;

                        // The element was valid
                        if (validSignatures.Remove(((IObject)topLevelReferenceableElement).AsAbstractObject.Key, null, true))
                        {
                            // AndCheckResult expects Add to return true, because a valid element
                            // must not already be in the invalid set.
                            DebugExtensions.AndCheckResult(invalidSignaturesCompoundKeys.Add(((IObject)topLevelReferenceableElement).AsAbstractObject.Key, new SignatureWrapper(SignatureState.Invalid, null, ((IObject)topLevelReferenceableElement).AsAbstractObject.Id.CompoundKey)), "'" + topLevelElementName + "' was present in both valid and invalid signatures");
                        }
                        else if (invalidSignaturesCompoundKeys.Add(((IObject)topLevelReferenceableElement).AsAbstractObject.Key, new SignatureWrapper(SignatureState.Invalid, null, ((IObject)topLevelReferenceableElement).AsAbstractObject.Id.CompoundKey)))
                        {
                            // The element was previously marked as not needing a signature and now needs one
                            notNeededSignaturesCompoundKeys.Remove(((IObject)topLevelReferenceableElement).AsAbstractObject.Key, new SignatureWrapper(SignatureState.NotNeeded, null, ((IObject)topLevelReferenceableElement).AsAbstractObject.Id.CompoundKey), true);
                        }
                        else
                        {
                            // Add returned false, so the element was already invalid; nothing
                            // changes, and it must not also be in the not-needed set.
                            DebugExtensions.MustBeFalse(notNeededSignaturesCompoundKeys.Contains(((IObject)topLevelReferenceableElement).AsAbstractObject.Key, new SignatureWrapper(SignatureState.NotNeeded, null, ((IObject)topLevelReferenceableElement).AsAbstractObject.Id.CompoundKey)), "'" + topLevelElementName + "' was present in both invalid and not needed signatures");
                        }
                    }
                );

                // This runs after the write operation has returned, outside the model lock.
                topLevelReferenceableElement.OnAfterInvalidateSignature(invalidatedSignatures);
            }

            /// <summary>
            /// Reuses the reference element when the element's global compound key already resolves
            /// inside eSpace. Otherwise the hidden value is chosen: an element hidden when
            /// indirectly referenced gets hidden = !Public, so a non-public one is true and a
            /// public one is false. Any other element must be public and passes null.
            /// </summary>
            ITopLevelReferenceElement CreateTopLevelReferenceElement(ESpace eSpace, ITopLevelReferenceableElement topLevelReferenceableElement)
            {
                var cloneTopLevelReferenceElement = (ITopLevelReferenceElement)GlobalCompoundKey.Create(((IObject)topLevelReferenceableElement).AsAbstractObject).TryGetObject(eSpace);
                if (cloneTopLevelReferenceElement != null)
                    return cloneTopLevelReferenceElement;

                bool? hidden;
                if (topLevelReferenceableElement.HiddenWhenIndirectlyReferenced)
                    hidden = !topLevelReferenceableElement.Public;
                else
                {
                    DebugExtensions.MustBeTrue(topLevelReferenceableElement.Public);
                    hidden = null;
                }

                return topLevelReferenceableElement.CreateTopLevelReferenceElement(eSpace, hidden);
            }

            /// <summary>
            /// Each signature produced moves its element from the invalid set to the valid set,
            /// with the new signature info stored under the element's key; the not-needed set is
            /// not touched.
            /// </summary>
            void UpdateSignatures(IEnumerable<ReferenceElementInfo> infos)
            {
                UpdateSignatures(infos, (info, serializer) =>
                    {
                        validSignatures.Add(((IObject)info.ReferenceableElement).AsAbstractObject.Key, new SignatureWrapper(SignatureState.Valid, serializer.SignatureInfo, null));
                        invalidSignaturesCompoundKeys.Remove(((IObject)info.ReferenceableElement).AsAbstractObject.Key, new SignatureWrapper(SignatureState.Invalid, null, info.CompoundKey), false);
                    }
                );
            }

            /// <summary>
            /// Builds a batch of signatures in two passes over a throwaway ESpace. The first pass
            /// creates a reference element for every info and runs the pending post-import
            /// finalizers. The second pass serializes each reference element and hands it to
            /// processSignature. The second pass reads the ReferenceElement set by the first, so
            /// the order matters. infos is enumerated several times, so it must yield the same
            /// items each time.
            /// </summary>
            void UpdateSignatures(IEnumerable<ReferenceElementInfo> infos, Action<ReferenceElementInfo, SignatureSerializer> processSignature)
            {
                try
                {
                    // An empty batch returns before any temporary ESpace is created; the finally
                    // block still clears the flag.
                    if (infos.IsEmpty())
                        return;

                    // The using block disposes the temporary ESpace when the batch ends, including
                    // when an exception is thrown.
                    using (var eSpace = ESpace.CreateForSignatureCalculation(this.owner))
                    {
                        // Checks that no generation is already running on this manager, then sets
                        // the flag on both managers in one assignment.
                        DebugExtensions.MustBeFalse(generatingSignature);
                        generatingSignature =
                            eSpace.signatureManager.generatingSignature = true;

                        eSpace.signatureManager.collectingReferenceElements = true;

                        string prepareTraceOperation = "Prepare eSpace with reference objects";
                        TraceExtensions.StartOperation(traceSwitch, prepareTraceOperation);
                        try
                        {
                            // Stores each reference element on its info so that the serializing
                            // loop below can use it.
                            infos.Apply(i => i.ReferenceElement = CreateTopLevelReferenceElement(eSpace, i.ReferenceableElement));

                            ObjectCloner.RunPendingFinalizesAfterImportForSignatureGeneration(eSpace);
                        }
                        catch
                        {
                            // When creating or finalizing fails, the pending finalizers queued for
                            // this eSpace are removed before the exception is rethrown.
                            ObjectCloner.RemovePendingFinalizesAfterImportForSignatureGeneration(eSpace);
                            throw;
                        }
                        TraceExtensions.EndOperation(traceSwitch, prepareTraceOperation);

                        string serializeTraceOperation = "Serialize signatures";
                        TraceExtensions.StartOperation(traceSwitch, serializeTraceOperation);
                        foreach (var i in infos)
                        {
                            // Non-public elements are serialized as hidden.
                            var serializer = GenerateElementSignature(i.ReferenceElement, !i.ReferenceableElement.Public);
                            processSignature(i, serializer);
                        }
                        TraceExtensions.EndOperation(traceSwitch, serializeTraceOperation);
                    }
                }
                finally
                {
                    // Only this manager's flag is cleared here; the temporary ESpace, when one was
                    // created, has already been disposed.
                    generatingSignature = false;
                }
            }


            /// <summary>
            /// Returns the stored signature paired with a null XElement, or null when the element
            /// has no valid entry; unlike GetSignature, it never recomputes an invalid signature.
            /// </summary>
            public Pair<FullElementSignature, XElement> GetCachedSignatureForDebugPurposes(ITopLevelReferenceableElement topLevelReferenceableElement)
            {
                DebugExtensions.MustBeTrue(topLevelReferenceableElement.NeedsSignature());
                DebugExtensions.MustBeTrue(topLevelReferenceableElement.CanBeReferenced());
                
                var allSignatures = validSignatures.GetAllWithSignatureInfos();

                var signature = allSignatures.GetValueOrDefault(((IObject)topLevelReferenceableElement).AsAbstractObject.Key);
                
                if (signature != null)
                {
                    return Pair.Create(signature.FullElementSignature, (XElement)null);
                }

                return null;
            }
            
            
            public void AcknowledgeAllTopLevelReferenceableElements()
            {
                // Each ITopLevelReferenceableElement found among the owner's children is passed,
                // one at a time, to OnNewTopLevelReferenceableElement.
                owner.GetAllChildrenOfType<ITopLevelReferenceableElement>().Apply(refElem => OnNewTopLevelReferenceableElement(refElem));
            }

            /// <summary>
            /// Clears the valid and invalid sets under the write lock and leaves the not-needed set
            /// as it is.
            /// </summary>
            internal void RevertLoad()
            {
                modelLock.DoWriteOperation(() =>
                    {
                        validSignatures.Clear();
                        invalidSignaturesCompoundKeys.Clear();
                    }
                );
            }
            
            /// <summary>
            /// Clears both sets, acknowledges every element and recomputes, all inside one write
            /// operation; the owner is marked modified only after that operation returns.
            /// </summary>
            public void RegenerateAllSignatures()
            {
                owner.LogOperation(nameof(RegenerateAllSignatures));
                
                modelLock.DoWriteOperation(() =>
                {
                    validSignatures.Clear();
                    invalidSignaturesCompoundKeys.Clear();

                    AcknowledgeAllTopLevelReferenceableElements();

                    UpdateSignatures();
                });
                
                owner.SetModified();
            }

            /// <summary>
            /// Recomputes the signature of an existing reference element, using its own Hidden
            /// flag, and writes both hashes onto it; none of this manager's sets change.
            /// </summary>
            public void RegenerateReferenceElementSignatureHash(ITopLevelReferenceElement topLevelReferenceElement)
            {
                var signature = GenerateElementSignature(topLevelReferenceElement, topLevelReferenceElement.Hidden, isForRegeneratingReferenceElementsSignature: true).FullElementSignature;

                topLevelReferenceElement.FullSignatureHash = signature.FullSignatureHash;
                // The compatibility hash is read through a cast of the full signature to
                // ElementSignature.
                topLevelReferenceElement.CompatibilitySignatureHash = ((ElementSignature)signature).CompatibilitySignatureHash;
            }

            /// <summary>
            /// Holds the owner's write lock for the whole call and releases it in finally, even
            /// when resolving or generating throws. Each key is sorted into one of three cases.
            /// Keys whose elements need no signature move to not needed and leave invalid. Keys
            /// that need a signature and can be referenced are recomputed. Keys that need one but
            /// cannot be referenced are left unchanged. Example: keys A (no signature needed), B
            /// (needed, referenceable) and C (needed, not referenceable) leave A in not needed, B
            /// in valid, and C wherever it was.
            /// </summary>
            void UpdateSignatures(IEnumerable<CompoundKey> keys)
            {
                owner.EnterWriteLock();
                
                try
                {
                    // keys is counted here for the log and enumerated again by ToArray below.
                    owner.LogOperation(nameof(UpdateSignatures), null, new Dictionary<string, object>() { { "keys.Count", keys.Count() }, { "invalidSignaturesCompoundKeys.Count", InvalidSignatureCompoundKeys.Count() } });

                    TraceExtensions.StartOperation(traceSwitch, nameof(UpdateSignatures));
                    modelLock.DoWriteOperation(() =>
                        {
                            {
                                string topLevelOp = $"Analyzing {InvalidSignatureCompoundKeys.Count()} objects";
                                TraceExtensions.StartOperation(traceSwitch, topLevelOp);

                                var infos = new List<ReferenceElementInfo>();

                                // Takes a snapshot of keys once, before the loop adds to and
                                // removes from the signature sets.
                                var compoundKeys = keys.ToArray();
                                foreach (var compountKey in compoundKeys)
                                {
                                    // The cast requires each key to resolve to an
                                    // ITopLevelReferenceableElement, and the result is used
                                    // without a null check.
                                    var topLevelReferenceableElement = (ITopLevelReferenceableElement)CompoundKeyResolver.GetObject(compountKey, owner);

                                    if (!topLevelReferenceableElement.NeedsSignature())
                                    {
                                        notNeededSignaturesCompoundKeys.Add(((IObject)topLevelReferenceableElement).AsAbstractObject.Key, new SignatureWrapper(SignatureState.NotNeeded, null, compountKey));
                                        invalidSignaturesCompoundKeys.Remove(((IObject)topLevelReferenceableElement).AsAbstractObject.Key, new SignatureWrapper(SignatureState.Invalid, null, compountKey), false);
                                    }
                                    else if (topLevelReferenceableElement.CanBeReferenced())
                                    {
                                        infos.Add(new ReferenceElementInfo(topLevelReferenceableElement, compountKey));
                                    }
                                }
                                // Uses ReferenceElementInfo's own ordering, so reference elements
                                // are created and serialized in that order.
                                infos.Sort();

                                TraceExtensions.EndOperation(traceSwitch, topLevelOp);
                                topLevelOp = $"Updating the signatures of {infos.Count()} objects";
                                TraceExtensions.StartOperation(traceSwitch, topLevelOp);

                                UpdateSignatures(infos);

                                TraceExtensions.EndOperation(traceSwitch, topLevelOp);
                            }
                        }
                    );
                    TraceExtensions.EndOperation(traceSwitch, nameof(UpdateSignatures));
                }
                finally
                {
                    owner.ExitWriteLock();
                }
            }

            /// <summary>
            /// Refreshes the signature on demand. When the element's key is in the invalid set,
            /// UpdateSignatures runs for that one compound key. Because NeedsSignature and
            /// CanBeReferenced are asserted true, the element becomes an info, is serialized and
            /// moves to valid, so the indexer lookup below finds it. A write operation is used
            /// because the lookup may first change the sets.
            /// </summary>
            public FullElementSignature GetSignature(ITopLevelReferenceableElement topLevelReferenceableElement)
            {
                DebugExtensions.MustBeFalse(GeneratingSignature);
                DebugExtensions.MustBeTrue(topLevelReferenceableElement.NeedsSignature());
                DebugExtensions.MustBeTrue(topLevelReferenceableElement.CanBeReferenced());

                var compoundKey = ((IObject)topLevelReferenceableElement).AsAbstractObject.Id.CompoundKey;

                return modelLock.DoWriteOperation(() =>
                    {
                        if (invalidSignaturesCompoundKeys.Contains(((IObject)topLevelReferenceableElement).AsAbstractObject.Key, new SignatureWrapper(SignatureState.Invalid, null, compoundKey)))
                        {
                            UpdateSignatures(compoundKey.ToEnumerable());
                        }

                        {
                            // The indexer expects a valid entry for the key at this point.
                            SignatureInfo elementSignatureInfo = validSignatures.GetAllWithSignatureInfos()[((IObject)topLevelReferenceableElement).AsAbstractObject.Key];
                            return elementSignatureInfo.FullElementSignature;
                        }
                    }
                );
            }

            /// <summary>
            /// This method is for get the signature of an anonymous type
            /// do not use this for other than an anonymous type!
            /// </summary>
            public FullElementSignature GetSignature(IAnonymousType anonType)
            {
                DebugExtensions.MustBeFalse(GeneratingSignature);
                var compoundKey = ((IObject)anonType).AsAbstractObject.Id.CompoundKey;

                // A new serializer builds the anonymous type's signature on every call; the result
                // is not stored in any set.
                var signatureSerializer = new SignatureSerializer(anonType, false, true, false);
                return signatureSerializer.SignatureInfo.FullElementSignature;
            }


            /// <summary>
            /// Reverses Save. The Signature element and its ElementSignatures child are required.
            /// ServiceStudioData is optional, but when it is present, all three of its child lists
            /// are read.
            /// </summary>
            public void Load(XElementReader reader)
            {
                var signature = reader.Element("Signature");

                var signatureInfos = signature.Element("ElementSignatures").Elements("ElementSignature");
                foreach (var signatureInfoReader in signatureInfos)
                {
                    var signatureInfo = new SignatureInfo(signatureInfoReader);
                    // Anonymous types are saved for a specific use case
                    //   and we don't want to load them, they will be created
                    //   when needed for update our ui
                    if (!AbstractType.IsAnonymousType(signatureInfo.FullElementSignature.FullSignature.Name.LocalName))
                    {
                        // Keyed by the OriginalKey saved inside the signature info.
                        validSignatures.Add(signatureInfo.OriginalKey, new SignatureWrapper(SignatureState.Valid, signatureInfo, null));
                    }
                }

                var serviceStudioDataReader = signature.Element("ServiceStudioData");
                if (serviceStudioDataReader != null)
                {
                    // load the refered anonymous types
                    foreach (var referedAnonymousTypeByObjectReader in serviceStudioDataReader.Element("ReferedAnonymousTypesByObject").Elements())
                    {
                        // Entries whose OriginalKey has no valid signature, including anonymous
                        // types skipped above, are ignored.
                        var originalKey = ObjectKey.Parse(referedAnonymousTypeByObjectReader.GetAttribute("OriginalKey"));
                        SignatureInfo signatureInfo;
                        if (validSignatures.GetAllWithSignatureInfos().TryGetValue(originalKey, out signatureInfo))
                        {
                            var compoundTypeKeyList = referedAnonymousTypeByObjectReader.GetAttribute("Types");
                            var referedAnonymousTypesKeys = new List<Pair<CompoundTypeKind, Guid>>();
                            foreach (var compoundTypeKey in compoundTypeKeyList.Split(' ' ))
                            {
                                // Each space-separated token is "Kind:Id" and is split at its
                                // first colon, so "K:XYZ" gives kind "K" and id "XYZ", which
                                // Enum.Parse and GuidFromBase64 must then accept. A token without
                                // a colon makes IndexOf return -1, and Substring throws.
                                var colonIndex = compoundTypeKey.IndexOf(":");

                                var compoundKind = compoundTypeKey.Substring(0, colonIndex);
                                var id = compoundTypeKey.Substring(colonIndex + 1);
                                referedAnonymousTypesKeys.Add(Pair.Create((CompoundTypeKind)Enum.Parse(typeof(CompoundTypeKind), compoundKind), Base64.GuidFromBase64(id)));
                            }
                            // Replaces the info's list rather than adding to it.
                            signatureInfo.ReferedAnonymousTypes = referedAnonymousTypesKeys;
                        }
                    }
                    // load the invalid signatures
                    foreach (var invalidSignatureReader in serviceStudioDataReader.Element("TopLevelReferenceableElementsWithInvalidSignature").Elements())
                    {
                        var compoundKey = CompoundKey.Parse(invalidSignatureReader.GetAttribute("CompoundKey"));
                        // get the object key...
                        var objectKey = compoundKey.GetObjectKey(owner);
                        // Saved compound keys are resolved against the owner, so the owner's
                        // objects must already be present when this part is read.
                        invalidSignaturesCompoundKeys.Add(objectKey, new SignatureWrapper(SignatureState.Invalid, null, compoundKey));
                    }
                    // load the not needed signatures
                    foreach (var notNeededSignatureReader in serviceStudioDataReader.Element("TopLevelReferenceableElementsThatDontNeedSignature").Elements())
                    {
                        var compoundKey = CompoundKey.Parse(notNeededSignatureReader.GetAttribute("CompoundKey"));
                        // get the object key...
                        var objectKey = compoundKey.GetObjectKey(owner);
                        // Same resolution as the invalid list, stored with NotNeeded state.
                        notNeededSignaturesCompoundKeys.Add(objectKey, new SignatureWrapper(SignatureState.NotNeeded, null, compoundKey));
                    }
                }
            }

            /// <summary>
            /// Unless skipUpdateSignatures is set, UpdateSignatures() runs first, outside the read
            /// lock, so invalid signatures are normally recomputed before anything is written. The
            /// element layout written here is the one Load reads back.
            /// </summary>
            public void Save(Writer writer, bool skipUpdateSignatures = false)
            {
                owner.LogOperation("SaveSignature Start");

                if (!skipUpdateSignatures)
                    UpdateSignatures();

                modelLock.DoReadOperation(() =>
                {                    
                    // The stack trace is captured with file information and attached to the log
                    // entry.
                    var sigStackTrace = new StackTrace(true);
                    owner.LogOperation($"Signature debug_category='save_current_signature' is_computing='false'", extraLogInfo: new Dictionary<string, object> { { "stackInfo", sigStackTrace } });

                    writer.StartElement("Signature");

                    // The local shadows the field and holds the property's sequence, which is
                    // enumerated twice below.
                    var validSignatures = ValidSignatureValues;
                    writer.StartElement("ElementSignatures");
                    foreach (var signatureInfo in validSignatures)
                    {
                        writer.StartElement("ElementSignature");
                        signatureInfo.Save(writer);
                        writer.EndElement();
                    }
                    writer.EndElement();


                    writer.StartElement("ServiceStudioData");

                    writer.StartElement("ReferedAnonymousTypesByObject");
                    foreach (var signatureInfo in validSignatures)
                    {
                        // Skipping empty lists ensures the builder is never empty at the trim
                        // below, which drops the trailing space: two types give "K1:G1 K2:G2 ",
                        // written as "K1:G1 K2:G2".
                        if (signatureInfo.ReferedAnonymousTypes.IsEmpty())
                            continue;

                        writer.StartElement("i");
                        writer.AddAttribute("OriginalKey", signatureInfo.OriginalKey.ToString());
                        StringBuilder compoundKeyString = new StringBuilder();
                        foreach (var compoundKey in signatureInfo.ReferedAnonymousTypes)
                        {
                            compoundKeyString.Append(compoundKey.First); // -> compound type kind
                            compoundKeyString.Append(":");
                            compoundKeyString.Append(Base64.StringFromGuid(compoundKey.Second)); // guid Base64
                            compoundKeyString.Append(" ");
                        }
                        writer.AddAttribute("Types", compoundKeyString.ToString(0, compoundKeyString.Length - 1));
                        writer.EndElement();
                    }
                    writer.EndElement();

                    writer.StartElement("TopLevelReferenceableElementsWithInvalidSignature");
                    // Written as compound keys because Load resolves them back to object keys
                    // against the owner.
                    foreach (var key in InvalidSignatureCompoundKeys)
                    {
                        writer.StartElement("i");
                        writer.AddAttribute("CompoundKey", key.SerializeToString());
                        writer.EndElement();
                    }
                    writer.EndElement();

                    writer.StartElement("TopLevelReferenceableElementsThatDontNeedSignature");
                    foreach (var key in NotNeededSignaturesCompoundKeys)
                    {
                        writer.StartElement("i");
                        writer.AddAttribute("CompoundKey", key.SerializeToString());
                        writer.EndElement();
                    }
                    writer.EndElement();                        

                    writer.EndElement(); // ServiceStudioData

                    writer.EndElement(); // Signature
                });

                owner.LogOperation("SaveSignature End");
            }

            /// <summary>
            /// True unless the collection index is listed in dontSerialize.
            /// </summary>
            public static bool IsPresentInSignature(CollectionIndex collectionIndex)
            {
                return !dontSerialize.Contains(collectionIndex);
            }

            IEnumerable<SignatureInfo> ValidSignatureValues
            {
                get
                {
                    return validSignatures.GetAllWithSignatureInfos().Values;
                }
            }

            IEnumerable<CompoundKey> InvalidSignatureCompoundKeys
            {
                get
                {
                    return invalidSignaturesCompoundKeys.GetAllCompoundKeys();
                }
            }

            public bool NeedsSignatureUpdate
            {
                get
                {
                    // True while at least one key is invalid; GetSignature for that element, Save
                    // without skipping, or RegenerateAllSignatures clears it.
                    return InvalidSignatureCompoundKeys.Any();
                }
            }
        }
    }
}
