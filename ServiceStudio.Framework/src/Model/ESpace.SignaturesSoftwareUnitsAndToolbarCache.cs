/*
 * Three helpers nested in ESpace share the owning module. The signature manager recomputes the
 * cached signature hashes of top-level reference elements and re-runs signature generation for
 * keys recorded as invalid. The software units manager walks the module once, caching the software
 * unit classes found on objects and inside parsed expressions, and reports them as text. The
 * toolbar cache keeps a locked list of toolbar objects and their flags, which it can rebuild in
 * full or change one object at a time.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using BridaNia.MetaModel.CompoundKeys;
using BridaNia.Model.Implementation;
using BridaNia.Model.Implementation.Keys;
using static BridaNia.Model.Implementation.Oml.Oml;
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

            #region Public Methods

            /// <summary>
            /// This method is intended to be used in order to regenerate only the locally cached signature element hash of
            /// all the top level reference elements of the entire module. For each reference element, it computes the full
            /// element signature and assigns its full signature hash and compatibility signature hash to that reference element.
            /// </summary>
            public void RegenerateAllReferenceElementsSignatureHashes()
            {
                // Each top-level reference element under the owner module is handled
                // independently, so one element's hash does not depend on another's.
                foreach (ITopLevelReferenceElement topLevelReferenceElement in this.owner.GetAllChildrenOfType<ITopLevelReferenceElement>())
                {
                    this.RegenerateReferenceElementSignatureHash(topLevelReferenceElement);
                }
            }

            /// <summary>
            /// Update all invalidSignatures, by using the keys stored in invalidSignatures
            /// calling GenerateSignatures, which will generate the signatures of the objects pointed by invalidSignatures
            /// </summary>
            public void UpdateSignatures()
            {
                // Hands every compound key currently recorded as invalid to the overload that
                // takes a key list.
                this.UpdateSignatures(this.invalidSignaturesCompoundKeys.GetAllCompoundKeys());
            }

            /// <summary>
            /// Read-only view over the stored not-needed signature keys.
            /// </summary>
            internal IEnumerable<CompoundKey> NotNeededSignaturesCompoundKeys
            {
                get { return this.notNeededSignaturesCompoundKeys.GetAllCompoundKeys(); }
            }

            #endregion

            /// <summary>
            /// Built once for the type and shared by every SignatureManager; a HashSet gives
            /// constant-time membership checks on a CollectionIndex.
            /// </summary>
            private readonly static HashSet<CollectionIndex> dontSerialize = new HashSet<CollectionIndex>() {
                CollectionIndex.TextResources,
                CollectionIndex.EntityActions,
                CollectionIndex.RoleActions,
                CollectionIndex.TimerActions,
                CollectionIndex.ProcessActions,
                CollectionIndex.ActivityActions
            };
        }
        #endregion

        #region Soft Unit Manager
        private sealed partial class SoftwareUnitsManager
        {
            /// <summary>
            /// While true, CollectSoftwareUnits returns at once with the cached results; it is
            /// internal so other code can clear it to force a fresh walk.
            /// </summary>
            internal bool isValid;

            private ESpace OwnerEspace { get; set; }

            /// <summary>
            /// The class always goes to the class-taking overload; only under unit tests, and only
            /// for a non-default class, is the object's dotted path also kept for detailed
            /// summaries.
            /// </summary>
            private void Add(AbstractObject obj)
            {
                var suClass = obj.SoftwareUnitClass;
                this.Add(suClass);

                if (Runtime.Instance.RunningUnitTests && suClass != default(SoftwareUnitClass))
                {
                    // A class seen for the first time has no list yet, so a new one is created and
                    // stored back below.
                    var objectFullPathList = this.softwareUnitsObjects.GetValueOrDefault(suClass) ?? new List<string>();
                    objectFullPathList.Add(obj.GetPath().StrCat("."));

                    this.softwareUnitsObjects[suClass] = objectFullPathList;
                }
            }

            private void CollectSoftwareUnits()
            {
                if (this.isValid)
                {
                    return; // Already up-to-date
                }

                // New dictionaries replace the old ones so a repeated walk does not add onto
                // earlier results.
                this.softwareUnits = new Dictionary<SoftwareUnitClass, int>();
                this.softwareUnitsObjects = new Dictionary<SoftwareUnitClass, List<string>>();

                // One visitor bound to this manager is reused for every expression in the walk.
                var exprVisitor = new ExpressionSUVisitor(this);

                // Each object is checked twice: as a software unit itself, and, when it is a
                // parsed expression, through its expression tree.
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
                    // An expression without a root element contributes nothing.
                    if (expressnoElement != null)
                    {
                        expressnoElement.Accept(exprVisitor);
                    }
                });

                // Set only after the walk completes; if the walk throws, the flag stays false and
                // the next call walks again.
                this.isValid = true;
            }

            /// <summary>
            /// Returns one "Name: count" line per summary entry. Details is filled only when
            /// detailedVersion is set and paths were recorded, which happens only under unit tests,
            /// with one string per summary entry in the same order, so details[i] matches the i-th
            /// line.
            /// </summary>
            public string GetSummaryAsString(bool detailedVersion, out List<string> details)
            {
                this.CollectSoftwareUnits();
                details = new List<string>();

                IEnumerable<KeyValuePair<SoftwareUnitClass, int>> suSummary = this.GetSUSummary();
                StringBuilder sb = new StringBuilder();
                foreach (KeyValuePair<SoftwareUnitClass, int> suSummaryInfo in suSummary)
                {
                    // Enum.GetName returns null for a value with no named member, and Append
                    // writes nothing for null.
                    sb.Append(Enum.GetName(typeof(SoftwareUnitClass), suSummaryInfo.Key)).
                        Append(": ").Append(suSummaryInfo.Value).AppendLine();
                }

                if (detailedVersion && this.softwareUnitsObjects.Any())
                {
                    foreach (var suSummaryInfo in suSummary)
                    {
                        // A class with no recorded paths still adds an empty string, keeping
                        // details aligned with the summary lines.
                        var objectList = this.softwareUnitsObjects.GetValueOrDefault(suSummaryInfo.Key, new List<string>());
                        string detail = "";

                        // Paths are sorted with the default string comparer, and each becomes a "
                        // - path" line ending in a newline.
                        foreach (string objectFullPath in objectList.OrderBy(s => s))
                        {
                            detail += " - " + objectFullPath + "\n";
                        }

                        details.Add(detail);
                    }
                }
                return sb.ToString();
            }
        }
        #endregion

        #region Cache to the objects for toolbar

        public partial class ToolbarCache<DesiredType> where DesiredType : class, IObject
        {
            /// <summary>
            /// Every entry point returns early when this module is unregistered, leaving the list
            /// untouched.
            /// </summary>
            private ESpace ownerESpace;

            public void RebuildObjectsForToolbar()
            {
                if (ESpaceInstances.IsUnregisteredESpace(this.ownerESpace))
                {
                    return;
                }

                // Locking the list itself serializes a rebuild with removals, so other lockers
                // never see it half cleared.
                lock (this.orderedObjectsForToolbar)
                {
                    //Clear the floating flag for all the objects in the collection and empty the collection
                    this.orderedObjectsForToolbar.Apply(o => o.IsToolbarObject = false);
                    // Flags were reset first so that objects no longer qualifying do not keep a
                    // stale IsToolbarObject.
                    this.orderedObjectsForToolbar.Clear();
                    //Populate again
                    foreach (AbstractObject obj in (ownerESpace.GetAllChildrenOfType<DesiredType>().Select(obj => obj.AsAbstractObject)).Where(obj => obj.IsValidForToolbar()))
                    {
                        // Only objects passing IsValidForToolbar are added back, while the lock is
                        // still held.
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

                // An object already flagged is updated in place rather than added a second time.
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
                    // Remove returns false for an object not in the list, so a repeated or unknown
                    // removal changes nothing.
                    if (this.orderedObjectsForToolbar.Remove(objToRemove))
                    {
                        objToRemove.IsToolbarObject = false;
                        Operations.RemoveObjectFromToolbar(objToRemove);
                        // The list generation records that the contents changed.
                        this.orderedObjectsForToolbarGeneration++;
                        this.lastSortOrderedObjectsForToolbarGeneration++; //Don't need to re-sort
                    }
                }
            }

            /// <summary>
            /// Orders objects of this module before those under a Reference. Two objects under
            /// different References compare by their References, and otherwise by their parents
            /// when those differ. Example: A has no Reference parent and B has one, so the result
            /// is -1 and A sorts first.
            /// </summary>
            private int CompareObjectsForToolbar(AbstractObject objA, AbstractObject objB)
            {
                var refParentA = objA.FindParent<Reference>();
                var refParentB = objB.FindParent<Reference>();

                if (refParentA != null && refParentB != null && refParentA != refParentB)
                {
                    return (AbstractObjectComparer.Default.Compare(refParentA, refParentB));
                }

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

                // Equal or missing parents fall through to comparing the objects themselves.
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
