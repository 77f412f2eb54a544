/*
 * Part of the ESpace class that handles cleanup after model changes, rebind pausing and the
 * listing of collections. CleanupTree makes repeated passes that refresh cached properties, drop
 * invalid anonymous types, run pending rebinds and, when the feature flag allows, remove empty
 * references. After each pass it re-checks name clashes on any objects the rebinds flagged,
 * stopping when nothing is left to do or the pass limit is reached. WithoutRebinding sets
 * PauseRebinds only while a callback runs and then restores the earlier value. The two iterators
 * map folder names to collection metadata and list the non-empty cacheable collections of the
 * object tree.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using ServiceStudio.Common.FeatureManagement;
using BridaNia.ObjectKeys;
using BridaNia.Model.Implementation;
using BridaNia.RuntimeCommon;

namespace ServiceStudio.Model {
    public sealed partial class ESpace : AbstractObject, BridaNia.Model.Applications.IModule, System.IDisposable, BridaNia.Model.IObject, BridaNia.Model.IObjectSignature, ServiceStudio.PluginAPI.Model.IEspace, ServiceStudio.PluginAPI.Commands.ICustomCommandTarget, ServiceStudio.Model.Interfaces.IObjectWithDestinationProperty, ServiceStudio.Model.Interfaces.IObjectWithPropertiesReferedByName, ServiceStudio.Model.Interfaces.IReferer, ServiceStudio.Model.Interfaces.IObject, ServiceStudio.Undo.ITrackableObject, ServiceStudio.Serialization.ISSSerializable, ServiceStudio.WeakReferences.IObjectWithIdentifier, ServiceStudio.Serialization.IXmlSerializable, ServiceStudio.Commands.ICommandTarget, ServiceStudio.Import.IImportTarget, ServiceStudio.CopyPaste.IPasteTarget, ServiceStudio.DragDrop.IDropTarget, ServiceStudio.DragDrop.IDraggableObject, ServiceStudio.PluginAPI.DragDrop.IDraggableType, global::ServiceStudio.Model.Interfaces.ICompoundDataTypeProvider, ServiceStudio.Model.Interfaces.ITopLevelReferenceableElementParent, ServiceStudio.Model.Interfaces.IObjectWithDescription, ServiceStudio.Model.Interfaces.IObjectWithInvisibleWebStyleSheet, ServiceStudio.Model.Interfaces.IObjectWithCustomizableIcon, ServiceStudio.Model.Interfaces.IObjectWithTopLevelJsController, ServiceStudio.Model.Interfaces.IObjectWithJsController, ServiceStudio.Model.Interfaces.IObjectWithJsModule, ServiceStudio.Model.Interfaces.IObjectWithTopLevelJsModel, ServiceStudio.Model.Interfaces.IObjectWithJsModel, ServiceStudio.Model.Interfaces.IObjectWithServerSideController, ServiceStudio.Model.Interfaces.IObjectWithScriptDependencies, ServiceStudio.Model.Interfaces.IObjectWithClientEntities, ServiceStudio.Model.Interfaces.IObjectWithClientVariables, ServiceStudio.Model.Interfaces.IObjectWithWritableName, ServiceStudio.Model.Interfaces.IObjectWithEntities
    {

        // The pass count is checked only at the end of the loop, so at least one pass always runs,
        // even when maxIterations is 0; with maxIterations 3 and clashes found on every pass,
        // exactly three passes run.
        private void CleanupTree(int maxIterations) {
            List<CleanupInfo> cleanupInfo = new List<CleanupInfo>();
            var currIteration = 0;
            var done = false;

            // Holds one entry for the starting state plus one for each pass that ends with work
            // still left.
            cleanupInfo.Add(new CleanupInfo(this, null));

            //
            // In some corner cases, rebinding can enter in an infinite loop, therefore we need to limit it.
            // This limit should never be reached in normal circumstances.
            do {
                currIteration++;
                // A fresh set is made on each pass, so only objects affected during that pass get
                // their name clashes re-checked.
                var possibleClashes = new HashSet<AbstractObject>();

                // Caches are refreshed and invalid anonymous types removed before rebinding, so
                // the rebinds work against current state.
                RefreshAllOutdatedCacheProperties();
                RemoveInvalidAnonymousTypes(false);

                RunPendingRebinds(possibleClashes);

                if (FeaturesProvider.Values.AutomaticRemoveEmptyReferences) {
                    RemoveEmptyReferences();
                }

                // Resolving clashes can rename objects and create new pending work, so any
                // non-empty clash set forces another pass.
                if (possibleClashes.Any()) {
                    // Fix the name-clashes of all the objects that might have been affected by
                    // the changes done during RunPendingRebinds and RemoveInvalidAnonymousTypes.
                    possibleClashes.Apply(obj => obj.ForceNameClash(RefreshReason.ChangedProperty, true));

                    done = false;
                } else {
                    // With no clashes, the loop ends only when no cached property is outdated and
                    // no non-user-state expression still waits for a rebind.
                    done = !HasOutdatedCacheProperties && !HasNonUserStateExpressionsWithPendingRebind;
                }

                // Reference elements with a dummy key end the loop even when outdated caches or
                // pending rebinds remain.
                if (!done && HasReferenceElementsWithDummyKey) {
                    done = true;
                }
                if(!done) {
                    cleanupInfo.Add(new CleanupInfo(this, possibleClashes));
                }

            } while (!done && currIteration < maxIterations);
        }

        // In this class the setter is used only by WithoutRebinding, which always restores the
        // previous value.
        public bool PauseRebinds { get; private set; }

        /// <summary>
        /// Runs the action with rebinds disabled, guaranteeing the rebind halting is never left enabled
        /// </summary>
        /// <param name="action">action</param>
        /// <param name="runRebindAfterAction">Flag to set if in need to force a rebind after the action</param>
        public void WithoutRebinding(Action action, bool runRebindAfterAction = false) {
            // Wraps the action in a function that returns 0, so the generic overload does the
            // work.
            WithoutRebinding(() => { action(); return 0; }, runRebindAfterAction);
        }

        /// <summary>
        /// Runs the function with rebinds disabled, guaranteeing the rebind halting is never left enabled
        /// </summary>
        /// <param name="func">Func</param>
        /// <param name="runRebindAfterAction">Flag to set if in need to force a rebind after the action</param>
        /// <typeparam name="T">Type of the function return value</typeparam>
        /// <returns>Value returned by the function</returns>
        public T WithoutRebinding<T>(Func<T> func, bool runRebindAfterAction = false) {
            // Saving the previous value makes nested calls restore the outer call's pause instead
            // of clearing it.
            var oldPauseRebinds = PauseRebinds;
            try {
                PauseRebinds = true;
                return func();
            } finally {
                PauseRebinds = oldPauseRebinds;
                if (runRebindAfterAction) {
                    RunPendingRebinds(null);
                }
            }
        }        

        // Lazily yields nothing when groupByOwner is false or the folder name matches no case.
        // Some folders map to several collections: "Structures" yields four metadata entries and
        // "UI Flows" yields two.
        private static IEnumerable<CollectionMetadata> GetReferenceCollectionsMetadata(bool groupByOwner, string folderName) {
            if (!groupByOwner) {
                yield break;
            }

            switch (folderName) {
                case "Server Actions":
                    yield return Reference.ReferenceActionsCollectionMetadata;
                    break;
                case "Client Actions":
                    yield return Reference.ReferenceClientActionsCollectionMetadata;
                    break;
                case "UI Flows":
                    yield return Reference.ReferenceWebFlowsCollectionMetadata;
                    yield return Reference.ReferenceNRWebFlowsCollectionMetadata;
                    break;
                case "Entities":
                    yield return CustomClient.CustomEntitiesCollectionMetadata;
                    break;
                case "Structures":
                    yield return Reference.ReferenceStructuresCollectionMetadata;
                    yield return WebReference.WebReferenceStructuresCollectionMetadata;
                    yield return CustomClient.CustomStructuresCollectionMetadata;
                    yield return Flows.AbstractSystemAction.StructuresCollectionMetadata;
                    break;
                case "Processes":
                    yield return Reference.ReferenceProcessesCollectionMetadata;
                    break;
                case "Roles":
                    yield return Reference.ReferenceRolesCollectionMetadata;
                    break;
                case "Images":
                    yield return Reference.ReferenceImagesCollectionMetadata;
                    break;
                case "Themes":
                    yield return Reference.ReferenceThemesCollectionMetadata;
                    break;
                case "Scripts":
                    yield return Reference.ReferenceScriptsCollectionMetadata;
                    break;
                case "Resources":
                    yield return Reference.ReferenceResourcesCollectionMetadata;
                    break;
            }
        }

        // Walks the tree depth-first with an explicit stack instead of recursion, yielding lazily.
        // Each result pairs an object's key with the index of one of its cacheable collections
        // that is not empty.
        private IEnumerable<Pair<ObjectKey, CollectionIndex>> GetCacheableCollections() {
            var objStack = new Stack<AbstractObject>();
            objStack.Push(this);

            while (objStack.Any()) {
                var obj = objStack.Pop();
                foreach (var collection in obj.ChildCollections) {
                    // Collections that are not cacheable, or that are empty for this object, are
                    // skipped.
                    if (collection.IsCacheable && !Collections.IsEmpty(collection.GetCollection(obj))) {
                        yield return Pair.Create(obj.Key, collection.Index);
                    }
                }
                // Children are pushed only after the parent's collections are yielded, so a
                // parent's entries come before its descendants'. The last child pushed is visited
                // first.
                obj.DirectChildren.Apply(child => objStack.Push(child));
            }
        }
    }
}
