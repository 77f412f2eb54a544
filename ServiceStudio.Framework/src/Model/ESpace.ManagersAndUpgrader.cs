using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Diagnostics;
using System.Xml.Serialization;
using System.Xml.Linq;
using System.Collections.Concurrent;

using ServiceStudio;
using ServiceStudio.Common;
using ServiceStudio.PluginAPI;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Undo;
using BridaNia.Model.Applications;
using BridaNia.MetaModel;
using BridaNia.RuntimeCommon;
using ServiceStudio.Expressions;
using ServiceStudio.Serialization;
using ServiceStudio.WeakReferences;
using ServiceStudio.Commands;
using SoftwareUnitClass = BridaNia.Model.Implementation.SoftwareUnitClass;
using LuvlyFeatures = BridaNia.Model.Implementation.Oml.Upgrader.LuvlyFeatures;
using UpgraderFeatures = BridaNia.Model.Implementation.Oml.Upgrader.UpgraderFeatures;
using FlexibleUpgraders = BridaNia.ServiceStudio.FeatureManagement.FlexibleUpgraders;

namespace ServiceStudio.Model
{
    public sealed partial class ESpace : AbstractObject, IModule, IDisposable, BridaNia.Model.IObject, BridaNia.Model.IObjectSignature,
        ServiceStudio.PluginAPI.Model.IEspace, ServiceStudio.PluginAPI.Commands.ICustomCommandTarget, IObjectWithDestinationProperty,
        IObjectWithPropertiesReferedByName, IReferer, IObject, ITrackableObject, ISSSerializable, IObjectWithIdentifier,
        ServiceStudio.Serialization.IXmlSerializable, ICommandTarget, ServiceStudio.Import.IImportTarget, ServiceStudio.CopyPaste.IPasteTarget,
        ServiceStudio.DragDrop.IDropTarget, ServiceStudio.DragDrop.IDraggableObject, ServiceStudio.PluginAPI.DragDrop.IDraggableType,
        ICompoundDataTypeProvider, ITopLevelReferenceableElementParent, IObjectWithDescription, IObjectWithInvisibleWebStyleSheet,
        IObjectWithCustomizableIcon, IObjectWithTopLevelJsController, IObjectWithJsController, IObjectWithJsModule,
        IObjectWithTopLevelJsModel, IObjectWithJsModel, IObjectWithServerSideController, IObjectWithScriptDependencies,
        IObjectWithClientEntities, IObjectWithClientVariables, IObjectWithWritableName, IObjectWithEntities
    {
        #region internal open classes used in specialized lists

        private sealed partial class SignatureManager
        {
            static SignatureManager()
            {
                //NOTE: this has to be on a static constructor because of SignatureManager.SignatureSerializer.traceSwitch
                // that is necessary to solve a bug in the debugger for Framework and Compiler.
                traceSwitch = new OSTraceSwitch("SignatureManager", String.Empty);

            }

            private void AddInner(ReferenceElementInfo info, SignatureSerializer serializer)
            {
                //When a signature changes, we add or replace that signature in the valid signatures dictionary,
                //and remove it from the invalid signatures compound keys dictionary (but we don't need to add it
                //back in the compound keys valid signatures dictionary, if it wasn't there before).

                var key = ((IObject)info.ReferenceableElement).AsAbstractObject.Key;
                // Add replaces any earlier entry for the same key, so a signature that changed
                // overwrites its old valid value.
                validSignatures.Add(key, new SignatureWrapper(SignatureState.Valid, serializer.SignatureInfo, null));
                // Only the invalid entry for this compound key is removed; the compound keys valid
                // dictionary is left as it was.
                invalidSignaturesCompoundKeys.Remove(key, new SignatureWrapper(SignatureState.Invalid, null, info.CompoundKey), false);
            }

            /// <summary>
            /// New top-level elements are handed to the shared handler, which assumes they have no
            /// valid signatures yet.
            /// </summary>
            private void AddInner(ITopLevelReferenceableElement refElem)
            {
                OnNewTopLevelReferenceableElement(refElem);
            }

            private void InvalidateInner()
            {
                validSignatures.Clear();
                invalidSignaturesCompoundKeys.Clear();
            }

            /// <summary>
            /// Unlike InvalidateInner, this one also acknowledges the existing top-level elements
            /// and then regenerates the signatures, after the dictionaries are cleared.
            /// </summary>
            private void InvalidateAllInner()
            {
                validSignatures.Clear();
                invalidSignaturesCompoundKeys.Clear();

                // Acknowledge all previously created top level elements, since this method might be called before
                // GetSignatures of a component, which would have the side effect of the component subscribing
                // to destroy/created top-level reference element events, which wouldn't be raised before this method clears the list.
                // The 'OnNewTopLevelReferenceableElement' assumes the elements don't have any valid signatures.
                AcknowledgeAllTopLevelReferenceableElements();
                // Runs last, so signatures are rebuilt only from emptied dictionaries and
                // acknowledged elements.
                UpdateSignatures();
            }
        }


        private sealed partial class SoftwareUnitsManager
        {
            private Dictionary<SoftwareUnitClass, int> softwareUnits;
            private Dictionary<SoftwareUnitClass, List<string>> softwareUnitsObjects;
            public SoftwareUnitsManager(ESpace ownerEspace)
            {
                OwnerEspace = ownerEspace;
            }

            #region public methods

            /// <summary>
            /// Drops the cached counts. The next CollectSoftwareUnits call walks the whole eSpace
            /// again.
            /// </summary>
            internal void Invalidate()
            {
                isValid = false;
                softwareUnits = null;
                softwareUnitsObjects = null;
            }

            private void Add(SoftwareUnitClass softwareUnit)
            {
                // None is never counted. Each other class counts one per occurrence, for example
                // three objects of one class give a count of 3.
                if (softwareUnit != SoftwareUnitClass.None)
                {
                    int currentCount;
                    // TryGetValue leaves currentCount at 0 when the key is new, so the first
                    // occurrence is stored as 1.
                    softwareUnits.TryGetValue(softwareUnit, out currentCount);
                    softwareUnits[softwareUnit] = currentCount + 1; // Increment counter
                }
            }

            public void Save(BridaNia.Model.Implementation.Oml.Oml.Writer writer)
            {
                // If the eSpace is a Service Studio plugin, don't collect software units info.
                if (OwnerEspace.IsSUFree)
                {
                    writer.StartElement("SoftwareUnits");
                    writer.EndElement();
                }
                else
                {
                    CollectSoftwareUnits();
                    writer.StartElement("SoftwareUnits");
                    // Sort by key, in increasing order
                    foreach (KeyValuePair<SoftwareUnitClass, int> kvp in
                        softwareUnits.Where(e => e.Value != 0).OrderBy(e => e.Key))
                    {
                        writer.StartElement("SoftwareUnit");
                        writer.AddAttribute("SoftwareUnitName", Enum.GetName(typeof(SoftwareUnitClass), kvp.Key));
                        writer.AddAttribute("SoftwareUnitCount", kvp.Value.ToString());
                        writer.EndElement();
                    }
                    writer.EndElement();
                }
            }

            public IEnumerable<KeyValuePair<SoftwareUnitClass, int>> GetSUSummary()
            {
                CollectSoftwareUnits();
                // Ordered by the enum name with string.Compare, which follows the current culture.
                return softwareUnits.OrderBy(kvp => Enum.GetName(typeof(SoftwareUnitClass), kvp.Key), Comparer<string>.Create((key1, key2) => string.Compare(key1, key2)));
            }

            public int GetCount()
            {
                CollectSoftwareUnits();
                // Sums the counts of all classes; gives 0 when nothing counts.
                return softwareUnits.Values.Sum();
            }


            #endregion
        }
        #endregion

        #region internal open class to order an eSpace toolbar collection in a list

        /// <summary>
        /// Stores the toolbar of AbstractObjects of a specific type of an eSpace, which are references and their children.
        /// </summary>
        /// <typeparam name="DesiredType">The type of the AbstractObjects that we want to get in the toolbar</typeparam>
        public partial class ToolbarCache<DesiredType>
            where DesiredType : class, IObject
        {
            private int orderedObjectsForToolbarGeneration;
            private int lastSortOrderedObjectsForToolbarGeneration;
            private List<AbstractObject> orderedObjectsForToolbar;
            #region internal methods

            internal ToolbarCache(ESpace ownerESpace)
            {
                orderedObjectsForToolbar = new List<AbstractObject>();
                this.ownerESpace = ownerESpace;
            }

            #endregion

            #region public properties

            /// <summary>
            /// Returns the current objects in the toolbar. It's a snapshot (copy) of the list
            /// </summary>
            public IEnumerable<AbstractObject> OrderedObjectsForToolbar
            {
                get
                {
                    // The list itself is the lock object for every reader and writer in this
                    // class, so the copy below is never taken during a partial insert, remove or
                    // sort.
                    lock (orderedObjectsForToolbar)
                    {
                        // Callers get an array copy, so they can enumerate it outside the lock
                        // while the list keeps changing.
                        return orderedObjectsForToolbar.ToArray(); // (That is the reason it's a ToArray)
                    }
                }
            }

            /// <summary>
            /// Current generation of the ordered list. We keep track of the generation, so that asynchronous code can determine if
            /// the state of the list has changed in the meanwhile
            /// </summary>
            public int OrderedObjectsForToolbarGeneration
            {
                get
                {
                    lock (orderedObjectsForToolbar)
                    {
                        return orderedObjectsForToolbarGeneration;
                    }
                }
            }

            #endregion

            #region public methods

            #endregion

            #region private methods

            /// <summary>
            /// Sorts the list based on the alphabetic order of the name of the references
            /// </summary>
            internal void SortObjectsInToolbar()
            {
                if (ESpaceInstances.IsUnregisteredESpace(ownerESpace)) return;

                lock (orderedObjectsForToolbar)
                {
                    // Checks to see if the list needs to be sorted (doesn't sort it more than once)
                    if (lastSortOrderedObjectsForToolbarGeneration != orderedObjectsForToolbarGeneration)
                    {
                        // Orders the list
                        orderedObjectsForToolbar.Sort(this.CompareObjectsForToolbar);
                        // Sorting reorders the list, so the public generation moves too, letting
                        // asynchronous readers notice the new order; the sort marker is then set
                        // equal to it.
                        orderedObjectsForToolbarGeneration++;
                        lastSortOrderedObjectsForToolbarGeneration = orderedObjectsForToolbarGeneration;
                    }
                }

            }

            private void AddObjectToToolbar(AbstractObject objToAdd)
            {
                lock (orderedObjectsForToolbar)
                {
                    int i = 0;

                    // Marks the generation as changed
                    orderedObjectsForToolbarGeneration++;

                    // Iterates over all the elements in the list to see if is the right position to add the obj
                    foreach (AbstractObject toolbarObject in orderedObjectsForToolbar)
                    {
                        int compareValue = CompareObjectsForToolbar(toolbarObject, objToAdd);
                        if (compareValue > 0)
                        {
                            //if the toolbarObject is bigger then the obj to add, is the right position to add
                            break;
                        }
                        else if (compareValue == 0)
                        {
                            // That object is already in the objectsForToolbar list
                            return;
                        }
                        i++;
                    }
                    // marks that the list was changed (doesn't need a sort)
                    lastSortOrderedObjectsForToolbarGeneration++;

                    // inserts the object in the right position
                    orderedObjectsForToolbar.Insert(i, objToAdd);
                    // Updates the IsToolbarObject flag
                    objToAdd.IsToolbarObject = true;

                    Operations.AddObjectToToolbar(objToAdd);
                }
            }

            private void UpdateObjectInToolbar(AbstractObject objToUpdate)
            {
                lock (orderedObjectsForToolbar)
                {
                    orderedObjectsForToolbarGeneration++;
                    Operations.UpdateObjectInToolbar(objToUpdate);
                }
            }

            #endregion
        }
        #endregion

        #region internal open class UnusedDependenciesManager

        public sealed partial class UnusedDependenciesManager
        {
            // The names the UnusedDependencies fragment is written with (the fragment's name, one
            // element per reference, its key).
            private const string RootElement = "UnusedDependencies"; // chosen: the tree holds no value for this
            private const string ReferenceElement = "Reference"; // chosen: the tree holds no value for this
            private const string KeyAttribute = "Key"; // chosen: the tree holds no value for this

            internal ESpace ownerEspace;
            public UnusedDependenciesManager(ESpace ownerEspace)
            {
                this.ownerEspace = ownerEspace;
            }

            #region public methods

            public void Save(BridaNia.Model.Implementation.Oml.Oml.Writer writer)
            {
                // Writes one element per unused reference, identified only by its key; an eSpace
                // with no unused references still writes an empty root element.
                writer.StartElement(RootElement);
                foreach (Reference deptElem in ownerEspace.CalculateUnusedDependencies())
                {
                    writer.StartElement(ReferenceElement);
                    writer.AddAttribute(KeyAttribute, $"{deptElem.Key}");
                    writer.EndElement();
                }
                writer.EndElement();
            }

            #endregion
        }

        #endregion

        #region Upgrader

        private static partial class Upgrader
        {
            public static bool NeedsVersionUpgrade(ESpace eSpace, Version targetReleaseVersion)
            {
                // True only when the saved header version is strictly below the target, so a
                // module saved at exactly the target version isn't upgraded.
                return eSpace.Oml.Header.Version < targetReleaseVersion;
            }

            public static bool NeedsFeatureUpgrade(ESpace eSpace, LuvlyFeatures feature, Version targetReleaseVersion)
            {
                return eSpace.Oml.Header.NeedsFeatureSupport(feature, targetReleaseVersion);
            }

            public static bool NeedsFeatureUpgrade(ESpace eSpace, UpgraderFeatures feature, Version targetReleaseVersion)
            {
                bool result = eSpace.Oml.Header.NeedsFeatureSupport(feature, targetReleaseVersion);
                // A feature upgrade that is due is still skipped when FlexibleUpgraders disables
                // it by its enum name.
                return result && !FlexibleUpgraders.IsDisabled(feature.ToString());
            }

            public static bool NeedsFeatureUpgrade(ESpace eSpace, BridaNia.MetaModel.ModelFeatures.ModelFeature modelFeature)
            {
                var canBeLoaded = ModelFeatures.ModelFeatures.CanBeLoaded(modelFeature);
                return eSpace.Oml.Header.NeedsFeatureSupport(modelFeature, canBeLoaded);
            }

            private static void RequirePreviousUpgrade(ESpace eSpace, LuvlyFeatures feature, Version targetReleaseVersion)
            {
                (eSpace.Oml.Header.HasFeatureSupport(feature, targetReleaseVersion)).MustBeTrue("A required upgrade hasn't been applied.");
            }

            private static void RequirePreviousUpgrade(ESpace eSpace, UpgraderFeatures feature, Version targetReleaseVersion)
            {
                (eSpace.Oml.Header.HasFeatureSupport(feature, targetReleaseVersion)).MustBeTrue("A required upgrade hasn't been applied.");
            }

#pragma warning disable IDE0060 // Remove unused parameter
            /// <summary>
            /// recoverMode is accepted for the same call shape as Upgrade but is not used here.
            /// </summary>
            public static void HighPriorityUpgrade(ESpace eSpace, bool recoverMode)
#pragma warning restore IDE0060
            {
                if (NeedsFeatureUpgrade(eSpace, LuvlyFeatures.TrailingDigitsOnCalculatedNames, new Version(8, 99)))
                {
                    loaderTraceSwitch.StartOperation("Data: calculated names");
                    // Renaming calculated names is flagged to invalidate type unique ids, as is
                    // the widget id change below.
                    eSpace.Oml.SetNeedsTypeUniqueIdsInvalidation();
                    UpgradeCalculatedNamesWithTrailingDigits(eSpace);
                    loaderTraceSwitch.EndOperation("Data: calculated names");
                }

                if (NeedsFeatureUpgrade(eSpace, UpgraderFeatures.NameValueWidgetRegeneratesWidgetIds, new Version(9, 99)))
                {
                    eSpace.Oml.SetNeedsTypeUniqueIdsInvalidation();
                }

                // Functions whose names match a top-level scope function are forced into a name
                // clash, so the clash can be resolved before expressions are parsed again.
                if (eSpace.Oml.NeedsGlobalNameClashing && eSpace.Oml.NeedsExpressionsReparse)
                {
                    HashSet<string> funcNames = eSpace.GetTopLevelScopeEntriesCache(null, null).GetChildren(null, eSpace, null).Where(scopeObj => !StringUtils.IsEmpty((scopeObj.Name)) && scopeObj.IsFunction).Select(scopeObj => scopeObj.Name).LegacyToHashSet();
                    foreach (IAction action in eSpace.GetAllChildrenOfType<IAction>().Where(a => a.IsFunction))
                    {
                        if (funcNames.Contains(action.AsAbstractObject.Name))
                        {
                            action.AsAbstractObject.ForceNameClash(RefreshReason.ChangedProperty, false);
                        }
                    }
                }
            }

            public static void Upgrade(ESpace eSpace, bool recoverMode,
                BridaNia.Model.Implementation.Oml.Upgrader.IInformationForESpaceUpgrade informationForUpgrader)
            {
                InnerUpgrade(eSpace, recoverMode, informationForUpgrader);

                // The applicable upgraders come from the header version, and each upgrader visits
                // every custom object in turn, so one upgrader finishes before the next starts.
                AbstractUpgrader[] listOfUpgraders = AbstractUpgrader.GetApplicableUpgraders(eSpace.Oml.Header.Version).ToArray();
                if (listOfUpgraders.Any())
                {
                    ICustomObject[] children = eSpace.GetAllChildrenOfType<ICustomObject>().ToArray();
                    foreach (AbstractUpgrader upgrader in listOfUpgraders)
                    {
                        foreach (ICustomObject child in children)
                        {
                            if (upgrader.AppliesTo(child))
                                upgrader.Upgrade(child);
                        }
                    }
                }

                // Actions delayed by the upgrades above run here, before the system reference and
                // anonymous types are handled.
                eSpace.ExecuteDelayedActions();

                if (eSpace.Oml.Header.SystemReferenceDefinitionHash != ServiceStudio.Model.Signatures.References.SystemReferenceDefinitionHash)
                {
                    ServiceStudio.Model.Signatures.References.UpdateSystemReference(eSpace);
                    //Note: this intentionally sets the signature generation only in this special case. eSpaces are
                    //generally made dirty in whatever upgrade that adds the new constant reference.
                    eSpace.oml.SetNeedsSignatureRegeneration();
                }

                //Note: this potentially changes references (by converting into local ones).
                //Some upgrades are sensitive to this though so it must be done after all of them
                eSpace.RemoveInvalidAnonymousTypes(false);
            }

            private static void InnerUpgrade(ESpace eSpace, bool recoverMode,
                BridaNia.Model.Implementation.Oml.Upgrader.IInformationForESpaceUpgrade informationForUpgrader)
            {
                // Resets the invisible stylesheet to the basic stylesheet when the eSpace
                // comes from an older version (or always, while debugging).
                if ((NeedsVersionUpgrade(eSpace, Versioning.Version)) || (Debugger.IsAttached))
                {
                    // On web espace only
                    if ((eSpace.IsWebEspace) || (eSpace.IsNewRuntime))
                    {
                        string basicStyleSheet = HtmlModel.HtmlModelConstants.GetBasicStyleSheet(eSpace.IsNewRuntime);

                        if ((eSpace.InvisibleStyleSheet) != null && eSpace.InvisibleStyleSheet.Value != basicStyleSheet)
                        {
                            eSpace.InvisibleStyleSheet.Value = basicStyleSheet;
                        }
                    }
                }

                // The version steps run oldest first; a very old module passes through every later
                // step in turn.
                if (NeedsVersionUpgrade(eSpace, new Version(5, 1, 999, 0)))
                {
                    ESpaceUpgrader5x.UpgradesFor_5x(eSpace, recoverMode);
                }

                if (NeedsVersionUpgrade(eSpace, new Version(6, 9, 0, 0)))
                {
                    ESpaceUpgrader6x.UpgradesFor_6x(eSpace, recoverMode);
                }

                if (NeedsVersionUpgrade(eSpace, new Version(7, 9, 0, 0)))
                {
                    ESpaceUpgrader7x.UpgradesFor_7x(eSpace);
                }

                if (NeedsVersionUpgrade(eSpace, new Version(8, 9, 0, 0)))
                {
                    ESpaceUpgrader8x.UpgradesFor_8x(eSpace);
                }

                if (NeedsVersionUpgrade(eSpace, new Version(9, 9, 0, 0)))
                {
                    ESpaceUpgrader9x.UpgradesFor_9x(eSpace);
                }

                if (NeedsVersionUpgrade(eSpace, new Version(10, 9, 0, 0)))
                {
                    ESpaceUpgrader10x.UpgradesFor_10x(eSpace);
                }

                if (NeedsVersionUpgrade(eSpace, new Version(11, 99, 0, 0)))
                {
                    ESpaceUpgrader11x.UpgradesFor_11x(eSpace, informationForUpgrader);
                }

                // This invalidation follows the version steps, so it sees the combo boxes as they
                // are after those upgrades.
                if (NeedsFeatureUpgrade(eSpace, UpgraderFeatures.DAGUpgrades, new Version(9, 99)))
                {
                    eSpace.GetAllChildrenOfType<WebWidgets.ComboBox>().Apply(combo => combo.InvalidateSelfVerifyCache());
                }
            }

            private static void UpgradeDataSetsIsDynamic(ESpace eSpace)
            {
                foreach (AttributeSort dataSetSortElements in
                    eSpace.GetAllChildrenOfType<Nodes.AbstractDataSet>().Where(ds => ds.Table != null).SelectMany(ds => ds.Table.TableOperations)
                                .OfType<DataSetOperations.CombineSources>()
                                .SelectMany(cs => cs.Sorts))
                {
                    // Copies the value from the legacy property into the current one for each sort
                    // in combined sources.
                    dataSetSortElements.IsDynamic = dataSetSortElements.Old_IsDynamic;
                }
            }
        }
        #endregion
    }

}
