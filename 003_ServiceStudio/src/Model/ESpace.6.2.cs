using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using BridaNia.MetaModel.CompoundKeys;
using BridaNia.Model.Implementation;
using BridaNia.Model.Implementation.Keys;
using BridaNia.Model.Implementation.Oml.Oml;
using BridaNia.Model.Implementation.Oml.Signatures;
using BridaNia.Model.Implementation.Signatures;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using ServiceStudio.Common;
using ServiceStudio.Common.Concurrency;
using ServiceStudio.Expressions;
using ServiceStudio.Framework;
using ServiceStudio.Import;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.WeakReferences;

namespace ServiceStudio.Model
{
    public sealed partial class ESpace
    {
        #region Signatures

        private sealed partial class SignatureManager
        {
            public void AcknowledgeAllTopLevelReferenceableElements()
            {
                this.owner.GetAllChildrenOfType<ITopLevelReferenceableElement>().Apply(refElem => this.OnNewTopLevelReferenceableElement(refElem));
            }

            internal void RevertLoad()
            {
                this.modelLock.DoWriteOperation(() =>
                {
                    this.validSignatures.Clear();
                    this.invalidSignaturesCompoundKeys.Clear();
                });
            }

            #region Public Methods

            /// <summary>
            /// This method is intended to be used in order to regenerate all the signatures of a module.
            /// </summary>
            public void RegenerateAllSignatures()
            {
                this.owner.LogOperation("RegenerateAllSignatures");

                // Clears both caches so that every acknowledged element becomes invalid and
                // UpdateSignatures regenerates all of them.
                this.modelLock.DoWriteOperation(() =>
                {
                    this.validSignatures.Clear();
                    this.invalidSignaturesCompoundKeys.Clear();

                    this.AcknowledgeAllTopLevelReferenceableElements();

                    // Update signatures of all the top level referenceable elements
                    this.UpdateSignatures(); // will regenerate every signature
                });

                this.owner.SetModified();
            }

            /// <summary>
            /// This method is intended to be used in order to regenerate only the locally cached signature element hash of
            /// all the top level reference elements of the entire module. For each reference element, it computes the full
            /// element signature and assigns its full signature hash and compatibility signature hash to that reference element.
            /// </summary>
            public void RegenerateAllReferenceElementsSignatureHashes()
            {
                foreach (ITopLevelReferenceElement topLevelReferenceElement in this.owner.GetAllChildrenOfType<ITopLevelReferenceElement>())
                {
                    this.RegenerateReferenceElementSignatureHash(topLevelReferenceElement);
                }
            }

            /// <summary>
            /// This method is intended to be used in order to regenerate only the locally cached signature element hash of
            /// the given top level reference element. Nested references are not taken into account, because reference element 
            /// hashes are computed without taking nested references into account.
            /// 
            /// For the given top level reference element, it computes its full element signature and assigns its full signature 
            /// hash and compatibility signature hash to that reference element.
            /// </summary>
            /// <param name="topLevelReferenceElement"></param>
            public void RegenerateReferenceElementSignatureHash(ITopLevelReferenceElement topLevelReferenceElement)
            {
                // forceSignaturization produces a hash even for elements that would normally be
                // skipped.
                FullElementSignature elementSignature = this.GenerateElementSignature(topLevelReferenceElement,
                                                                                      topLevelReferenceElement.Hidden,
                                                                                      forceSignaturization: true).FullElementSignature;

                topLevelReferenceElement.FullSignatureHash = elementSignature.FullSignatureHash;
                topLevelReferenceElement.CompatibilitySignatureHash = elementSignature.CompatibilitySignatureHash;
            }

            /// <summary>
            /// Update all invalidSignatures, by using the keys stored in invalidSignatures
            /// calling GenerateSignatures, which will generate the signatures of the objects pointed by invalidSignatures
            /// </summary>
            public void UpdateSignatures()
            {
                this.UpdateSignatures(this.invalidSignaturesCompoundKeys);
            }

            // Update the signatures cached for the given keys. If the key is already in the cache, the signature is updated. 
            // If the key is not in the cache then it is added.
            private void UpdateSignatures(IEnumerable<CompoundKey> keys)
            {
                // Takes the owner's write lock around the model lock, so the whole regeneration
                // runs under both locks.
                this.owner.EnterWriteLock();
                try
                {
                    this.owner.LogOperation("UpdateSignatures", arguments: new Dictionary<string, object>
                        {
                            { "keys.Count", keys.Count() },
                            { "invalidSignaturesCompoundKeys.Count", this.invalidSignaturesCompoundKeys.Count }
                        });

                    TraceExtensions.StartOperation(SignatureManager.traceSwitch, "UpdateSignatures");

                    this.modelLock.DoWriteOperation(() =>
                    {
                        string analyzingObjMessage = string.Format("Analyzing {0} objects", this.invalidSignaturesCompoundKeys.Count);
                        TraceExtensions.StartOperation(SignatureManager.traceSwitch, analyzingObjMessage);

                        // 1 - Then first filter the ones that don't need signature ( SUs ).
                        // 2 - Filter this result set to get the ones that can even be referenced. No need to waste time calculating signatures for is that can't be referenced anyway
                        //          - ex: the object is part of an ESpace that is only reacheble from 7.6.
                        var referenceElementInfo = new List<ReferenceElementInfo>();
                        // Iterates over a snapshot, because invalidSignaturesCompoundKeys is both
                        // the usual argument and is modified inside the loop.
                        foreach (CompoundKey key in keys.ToArray())
                        {
                            ITopLevelReferenceableElement topLevelReferenceableElement = (ITopLevelReferenceableElement)CompoundKeyResolver.GetObject(key, this.owner);

                            if (!topLevelReferenceableElement.NeedsSignature())
                            {
                                // Elements that need no signature are moved to the not-needed set
                                // and leave the invalid set. Elements that cannot be referenced
                                // are simply skipped and remain invalid.
                                this.notNeededSignaturesCompoundKeys.Add(key);
                                // AndCheckResult asserts that the key was in the invalid set.
                                // Callers passing keys from elsewhere must keep that true.
                                this.invalidSignaturesCompoundKeys.Remove(key).AndCheckResult();
                            }
                            else if (topLevelReferenceableElement.CanBeReferenced())
                            {
                                referenceElementInfo.Add(new ReferenceElementInfo(topLevelReferenceableElement, key));
                            }
                        }

                        referenceElementInfo.Sort();

                        TraceExtensions.EndOperation(SignatureManager.traceSwitch, analyzingObjMessage);

                        string signingObjMessage = string.Format("Updating the signatures of {0} objects", referenceElementInfo.Count());
                        TraceExtensions.StartOperation(SignatureManager.traceSwitch, signingObjMessage);

                        // We must pass a copy to UpdateSignatures to avoid exceptions because UpdateSignatures
                        // can recursively trigger stuff that will call invalidateSignatures that will modify the invalidSignatures
                        // object that we might be iterating over.
                        this.UpdateSignatures(referenceElementInfo);

                        TraceExtensions.EndOperation(SignatureManager.traceSwitch, signingObjMessage);
                    });

                    TraceExtensions.EndOperation(SignatureManager.traceSwitch, "UpdateSignatures");
                }
                finally
                {
                    this.owner.ExitWriteLock();
                }
            }

            public FullElementSignature GetSignature(ITopLevelReferenceableElement topLevelReferenceableElement)
            {
                DebugExtensions.MustBeFalse(this.GeneratingSignature);
                DebugExtensions.MustBeTrue(topLevelReferenceableElement.NeedsSignature());
                DebugExtensions.MustBeTrue(topLevelReferenceableElement.CanBeReferenced());
                CompoundKey key = topLevelReferenceableElement.AsAbstractObject.Id.CompoundKey;
                return this.modelLock.DoWriteOperation(() =>
                {
                    // A stale signature is regenerated on demand before the read. Otherwise the
                    // indexer below would return an outdated entry, or throw if the key was never
                    // cached.
                    if (this.invalidSignaturesCompoundKeys.Contains(key))
                    {
                        this.UpdateSignatures(key.ToEnumerable());
                    }
                    // Looks up by object Key, not by CompoundKey. The entry must exist after the
                    // update, or the indexer throws.
                    SignatureInfo elementSignatureInfo = this.validSignatures[topLevelReferenceableElement.AsAbstractObject.Key];
                    return elementSignatureInfo.FullElementSignature;
                });
            }

            public FullElementSignature GetSignature(IAnonymousType anonType)
            {
                DebugExtensions.MustBeFalse(this.GeneratingSignature);
                var key = anonType.AsAbstractObject.Id.CompoundKey;
                // updating signatures should not be needed here since they were created on demmand and directly added to the valid list. Also, if they were not, they would not be cached.
                var signatureSerializer = new SignatureManager.SignatureSerializer(anonType, false, true, false);
                return signatureSerializer.SignatureInfo.FullElementSignature;
            }

            public void Load(XElementReader reader)
            {
                XElementReader signatureElement = reader.Element("Signature");

                foreach (XElementReader eltSig in signatureElement.Element("ElementSignatures").Elements("ElementSignature"))
                {
                    var sigInfo = new SignatureInfo(eltSig);

                    // Anonymous-type signatures are not loaded into the cache. They are generated
                    // on demand by GetSignature(IAnonymousType).
                    if (!AbstractType.IsAnonymousType(sigInfo.FullElementSignature.FullSignature.Name.LocalName))
                    {
                        this.validSignatures.Add(sigInfo.OriginalKey, sigInfo);
                    }
                }

                XElementReader serviceStudioData = signatureElement.Element("ServiceStudioData");
                // ServiceStudioData is optional. Without it, only valid signatures are loaded, and
                // the invalid and not-needed sets stay as they were.
                if (serviceStudioData != null)
                {
                    foreach (XElementReader eltSig in serviceStudioData.Element("ReferedAnonymousTypesByObject").Elements())
                    {
                        ObjectKey originalKey = ObjectKey.Parse(eltSig.GetAttribute("OriginalKey"));
                        SignatureInfo info;
                        // Anonymous-type references for objects that have no loaded signature are
                        // ignored.
                        if (this.validSignatures.TryGetValue(originalKey, out info))
                        {
                            string typesString = eltSig.GetAttribute("Types");
                            List<Pair<CompoundTypeKind, Guid>> types = new List<Pair<CompoundTypeKind, Guid>>();
                            // Inverse of the Save format: entries separated by single spaces, each
                            // "Kind:base64guid". For example "A:xyz B:uvw" gives two pairs. An
                            // entry without ':' makes IndexOf return -1 and Substring throw.
                            foreach (string typeString in typesString.Split(' '))
                            {
                                int splitter = typeString.IndexOf(":");
                                string typeName = typeString.Substring(0, splitter);
                                string key = typeString.Substring(splitter + 1);
                                types.Add(Pair.Create((CompoundTypeKind)Enum.Parse(typeof(CompoundTypeKind), typeName), BridaNia.RuntimeCommon.Base64.GuidFromBase64(key)));
                            }

                            info.ReferedAnonymousTypes = types;
                        }
                    }

                    foreach (XElementReader eltSig in serviceStudioData.Element("TopLevelReferenceableElementsWithInvalidSignature").Elements())
                    {
                        CompoundKey key = CompoundKey.Parse(eltSig.GetAttribute("CompoundKey"));
                        this.invalidSignaturesCompoundKeys.Add(key);
                    }

                    foreach (XElementReader eltSig in serviceStudioData.Element("TopLevelReferenceableElementsThatDontNeedSignature").Elements())
                    {
                        CompoundKey key = CompoundKey.Parse(eltSig.GetAttribute("CompoundKey"));
                        this.notNeededSignaturesCompoundKeys.Add(key);
                    }
                }
            }

            internal IEnumerable<CompoundKey> NotNeededSignaturesCompoundKeys
            {
                get { return this.notNeededSignaturesCompoundKeys; }
            }

            #endregion

            public void Save(Writer writer)
            {
                this.owner.LogOperation("SaveSignature Start");

                // Pending invalid signatures are brought up to date before writing, so the saved
                // ElementSignatures reflect the current model.
                this.UpdateSignatures();
                this.modelLock.DoReadOperation(() =>
                {
                    var elements = this.validSignatures.Values.ToList();
                    // Sorting keeps the saved output in a stable order across saves.
                    elements.Sort();

                    writer.StartElement("Signature", elements);

                    writer.StartElement("ElementSignatures");
                    foreach (var e in elements)
                    {
                        e.Save(writer);
                    }
                    writer.EndElement();

                    writer.StartElement("ServiceStudioData");

                    writer.StartElement("ReferedAnonymousTypesByObject");
                    foreach (var e in elements)
                    {
                        if (e.ReferedAnonymousTypes != null)
                        {
                            writer.StartElement(SerializationStrings.ObjectReferingToAnonymousTypes);
                            writer.AddAttribute("OriginalKey", e.OriginalKey);
                            StringBuilder typesAsString = new StringBuilder();
                            foreach (var compoundType in e.ReferedAnonymousTypes)
                            {
                                typesAsString.Append(compoundType.Value1.ToString()).Append(":").Append(SerializeBase64.ToBase64(compoundType.Value2)).Append(" ");
                            }

                            // Trims the single trailing space added after the last entry. This
                            // needs ReferedAnonymousTypes to be non-empty; with an empty list the
                            // builder has length 0 and Substring(0, -1) throws.
                            string allTypes = typesAsString.ToString().Substring(0, typesAsString.Length - 1); // remove last white space
                            writer.AddAttribute("Types", allTypes);
                            writer.EndElement();
                        }
                    }

                    writer.EndElement();

                    writer.StartElement("TopLevelReferenceableElementsWithInvalidSignature");
                    foreach (CompoundKey key in this.invalidSignaturesCompoundKeys)
                    {
                        writer.StartElement(KeyStrings.Key);
                        writer.AddAttribute("CompoundKey", key);
                        writer.EndElement();
                    }

                    writer.EndElement();

                    writer.StartElement("TopLevelReferenceableElementsThatDontNeedSignature");
                    foreach (CompoundKey key in this.notNeededSignaturesCompoundKeys)
                    {
                        writer.StartElement(KeyStrings.Key);
                        writer.AddAttribute("CompoundKey", key);
                        writer.EndElement();
                    }

                    writer.EndElement();
                    writer.EndElement();

                    writer.EndElement();
                });

                this.owner.LogOperation("SaveSignature End");
            }

            public static bool IsPresentInSignature(CollectionIndex collectionIndex)
            {
                // Collection indexes in dontSerialize are excluded from signatures.
                return !SignatureManager.dontSerialize.Contains(collectionIndex);
            }

            private static readonly OSTraceSwitch traceSwitch = new OSTraceSwitch("SignatureManager", String.Empty);

            private readonly static HashSet<CollectionIndex> dontSerialize = new HashSet<CollectionIndex>() {
                (CollectionIndex)123,
                (CollectionIndex)52,
                (CollectionIndex)81,
                (CollectionIndex)79,
                (CollectionIndex)125,
                (CollectionIndex)129
            };
        }
        #endregion

        #region Soft Unit Manager
        private sealed partial class SoftwareUnitsManager
        {
            public SoftwareUnitsManager(ESpace ownerEspace)
            {
                this.OwnerEspace = ownerEspace;
            }

            internal void Invalidate()
            {
                this.isValid = false;
                this.softwareUnits = null;
                this.softwareUnitsObjects = null;
            }

            private ESpace OwnerEspace { get; set; }

            private void Add(AbstractObject obj)
            {
                var suClass = obj.SoftwareUnitClass;
                this.Add(suClass);

                // Per-object paths are recorded only under unit tests; in other runs
                // softwareUnitsObjects stays empty and no detail is produced.
                if (Runtime.Instance.RunningUnitTests && suClass != default(SoftwareUnitClass))
                {
                    var objectFullPathList = this.softwareUnitsObjects.GetValueOrDefault(suClass) ?? new List<string>();
                    objectFullPathList.Add(obj.GetPath().StrCat("."));

                    this.softwareUnitsObjects[suClass] = objectFullPathList;
                }
            }

            private void Add(SoftwareUnitClass softwareUnit)
            {
                // The default SoftwareUnitClass means "no unit" and is never counted.
                if (softwareUnit != default(SoftwareUnitClass))
                {
                    int count;
                    // TryGetValue leaves count at 0 for a new key, so the first occurrence is
                    // stored as 1.
                    this.softwareUnits.TryGetValue(softwareUnit, out count);
                    this.softwareUnits[softwareUnit] = count + 1;
                }
            }

            public void Save(Writer writer)
            {

                // A unit-free module still writes an empty SoftwareUnits element, so the saved
                // structure is the same.
                if (this.OwnerEspace.IsSUFree)
                {
                    writer.StartElement("SoftwareUnits");
                    writer.EndElement();
                }
                else
                {
                    this.CollectSoftwareUnits();

                    writer.StartElement("SoftwareUnits");
                    // Zero counts are skipped, and entries are written in enum order so the file
                    // is deterministic.
                    foreach (var su in softwareUnits.Where(e => e.Value != 0).OrderBy(e => e.Key))
                    {
                        writer.StartElement("SoftwareUnit");
                        writer.AddAttribute("SoftwareUnitName", Enum.GetName(typeof(SoftwareUnitClass), su.Key));
                        writer.AddAttribute("SoftwareUnitCount", su.Value.ToString());
                        writer.EndElement();
                    }
                    writer.EndElement();
                }
            }

            private void CollectSoftwareUnits()
            {
                // The cached counts are reused until Invalidate clears isValid.
                if (this.isValid)
                {
                    return; // Already up-to-date
                }

                this.softwareUnits = new Dictionary<SoftwareUnitClass, int>();
                this.softwareUnitsObjects = new Dictionary<SoftwareUnitClass, List<string>>();

                var exprVisitor = new ExpressionSUVisitor(this);

                this.OwnerEspace.DoForSelfAndAllChildren(obj =>
                {
                    if (obj.IsSoftwareUnit)
                    {
                        this.Add(obj);
                    }
                    var expression = obj as ParsedExpression;
                    if (expression == null)
                    {
                        return;
                    }
                    var expressnoElement = expression.RootExpressionElement;
                    if (expressnoElement != null)
                    {
                        expressnoElement.Accept(exprVisitor);
                    }
                });

                this.isValid = true;
            }

            public string GetSummaryAsString(bool detailedVersion, out List<string> details)
            {
                this.CollectSoftwareUnits();
                details = new List<string>();

                IEnumerable<KeyValuePair<SoftwareUnitClass, int>> suSummary = this.GetSUSummary();
                StringBuilder sb = new StringBuilder();
                foreach (KeyValuePair<SoftwareUnitClass, int> suSummaryInfo in suSummary)
                {
                    sb.Append(Enum.GetName(typeof(SoftwareUnitClass), suSummaryInfo.Key)).
                        Append(": ").Append(suSummaryInfo.Value).AppendLine();
                }

                // details gets one entry per summary row, in the same order as suSummary, only
                // when detail was requested and paths were recorded.
                if (detailedVersion && this.softwareUnitsObjects.Any())
                {
                    foreach (var suSummaryInfo in suSummary)
                    {
                        var objectList = this.softwareUnitsObjects.GetValueOrDefault(suSummaryInfo.Key, new List<string>());
                        string detail = "";

                        foreach (string objectFullPath in objectList.OrderBy(s => s))
                        {
                            detail += " - " + objectFullPath + "\n";
                        }

                        details.Add(detail);
                    }
                }
                return sb.ToString();
            }

            public IEnumerable<KeyValuePair<SoftwareUnitClass, int>> GetSUSummary()
            {
                this.CollectSoftwareUnits();

                // Sorted by enum name, not by enum value, unlike Save.
                return this.softwareUnits.OrderBy(kvp => Enum.GetName(typeof(SoftwareUnitClass), kvp.Key), (key1, key2) => string.Compare(key1, key2));
            }

            public int GetCount()
            {
                this.CollectSoftwareUnits();

                return this.softwareUnits.Values.Sum();
            }
        }
        #endregion

        #region Cache to the objects for toolbar

        public partial class ToolbarCache<DesiredType> where DesiredType : class, IObject
        {
            internal ToolbarCache(ESpace ownerESpace)
            {
                this.orderedObjectsForToolbar = new List<AbstractObject>();
                this.ownerESpace = ownerESpace;
            }

            public IEnumerable<AbstractObject> OrderedObjectsForToolbar
            {
                get
                {
                    lock (this.orderedObjectsForToolbar)
                        return this.orderedObjectsForToolbar.ToArray(); //Copy so all client code is just enumerating over an ordered collection
                }
            }

            public int OrderedObjectsForToolbarGeneration
            {
                get
                {
                    lock (this.orderedObjectsForToolbar)
                        return this.orderedObjectsForToolbarGeneration;
                }
            }

            public void RebuildObjectsForToolbar()
            {
                // Toolbar changes are ignored for modules that are not registered.
                if (ESpaceInstances.IsUnregisteredESpace(this.ownerESpace))
                {
                    return;
                }

                lock (this.orderedObjectsForToolbar)
                {
                    //Clear the floating flag for all the objects in the collection and empty the collection
                    this.orderedObjectsForToolbar.Apply(o => o.IsToolbarObject = false);
                    this.orderedObjectsForToolbar.Clear();
                    //Populate again
                    foreach (AbstractObject obj in (ownerESpace.GetAllChildrenOfType<DesiredType>().Select(obj => obj.AsAbstractObject)).Where(obj => obj.IsValidForToolbar()))
                    {
                        AddObjectToToolbar(obj);
                    }
                }
            }

            internal void AddOrUpdateObjectToToolbar(AbstractObject objToAdd)
            {
                if (ESpaceInstances.IsUnregisteredESpace(this.ownerESpace))
                {
                    return;
                }

                // An object already in the toolbar is only refreshed, not re-inserted.
                if (objToAdd.IsToolbarObject)
                {
                    UpdateObjectInToolbar(objToAdd);
                    return;
                }

                AddObjectToToolbar(objToAdd);
            }

            internal void RemoveObjectFromToolbar(AbstractObject objToRemove)
            {
                if (ESpaceInstances.IsUnregisteredESpace(this.ownerESpace))
                {
                    return;
                }

                lock (this.orderedObjectsForToolbar)
                {
                    if (this.orderedObjectsForToolbar.Remove(objToRemove))
                    {
                        objToRemove.IsToolbarObject = false;
                        Operations.RemoveObjectFromToolbar(objToRemove);
                        this.orderedObjectsForToolbarGeneration++;
                        // A removal keeps the remaining order intact, so the sort marker advances
                        // together with the generation and no re-sort is triggered.
                        this.lastSortOrderedObjectsForToolbarGeneration++; //Don't need to re-sort
                    }
                }
            }

            internal void SortObjectsInToolbar()
            {
                if (ESpaceInstances.IsUnregisteredESpace(this.ownerESpace))
                {
                    return;
                }

                lock (this.orderedObjectsForToolbar)
                {
                    // Sorts only when something changed since the last sort. Bumping the
                    // generation again after the sort tells readers that the order changed.
                    if (this.lastSortOrderedObjectsForToolbarGeneration != this.orderedObjectsForToolbarGeneration)
                    {
                        this.orderedObjectsForToolbar.QuickSort(CompareObjectsForToolbar);
                        this.orderedObjectsForToolbarGeneration++;
                        this.lastSortOrderedObjectsForToolbarGeneration = this.orderedObjectsForToolbarGeneration;
                    }
                }
            }

            private void AddObjectToToolbar(AbstractObject objToAdd)
            {
                lock (this.orderedObjectsForToolbar)
                {
                    //Find the correct spot to insert
                    int index = 0;
                    // The generation is bumped before the scan, so an early return on a duplicate
                    // still counts as a change.
                    this.orderedObjectsForToolbarGeneration++;
                    foreach (AbstractObject obj in this.orderedObjectsForToolbar)
                    {
                        int comparison = this.CompareObjectsForToolbar(obj, objToAdd);
                        if (comparison > 0)
                        {
                            break;
                        }
                        // An object that compares equal to one already in the list is treated as
                        // present and is not inserted twice.
                        if (comparison == 0)
                        {
                            return;
                        }

                        index++;
                    }
                    // An ordered insert keeps the list sorted, so the sort marker advances as
                    // well. A duplicate returns before this point, leaving the generation bumped
                    // but the sort marker behind, which causes one extra sort later.
                    this.lastSortOrderedObjectsForToolbarGeneration++;

                    this.orderedObjectsForToolbar.Insert(index, objToAdd);
                    objToAdd.IsToolbarObject = true;

                    Operations.AddObjectToToolbar(objToAdd);
                }
            }

            private void UpdateObjectInToolbar(AbstractObject objToUpdate)
            {
                lock (this.orderedObjectsForToolbar)
                {
                    this.orderedObjectsForToolbarGeneration++;
                    Operations.UpdateObjectInToolbar(objToUpdate);
                }
            }

            /// <summary>
            /// Ordering rule: objects outside any Reference come first, then objects grouped by
            /// their Reference, then by parent, then by the object itself.
            /// </summary>
            private int CompareObjectsForToolbar(AbstractObject objA, AbstractObject objB)
            {
                var refParentA = objA.FindParent<Reference>();
                var refParentB = objB.FindParent<Reference>();

                if (refParentA != null && refParentB != null && refParentA != refParentB)
                {
                    return (AbstractObjectComparer.Default.Compare(refParentA, refParentB));
                }

                // An object under a Reference sorts after any object that is not under one.
                if (refParentA != null && refParentB == null)
                {
                    return 1;
                }

                if (refParentA == null && refParentB != null)
                {
                    return -1;
                }

                var moduleA = objA.GetParent();
                var moduleB = objB.GetParent();

                if (moduleA != null && moduleB != null && moduleA != moduleB)
                {
                    return (AbstractObjectComparer.Default.Compare(moduleA, moduleB));
                }

                return (AbstractObjectComparer.Default.Compare(objA, objB));
            }
        }
        #endregion
    }
}
