/*
 * Clones a module by loading its serialized form under a new key, then cleans the copy with change
 * tracking off. The cleanup runs the caller's extra action, sets or clears the modified flag,
 * drops entity table and view name overrides and web block render JavaScript, empties
 * change-tracking metadata and resets versions. Only after that is the model lock initialized. The
 * public Clone overloads serialize the current module with SaveToMemoryStream(true) and pass the
 * stream to a Clone overload that takes it.
 */
using System;
using System.IO;
using BridaNia.Model.Implementation.Oml.Upgrader;
using BridaNia.RuntimeCommon;
using ServiceStudio.Common;
using ServiceStudio.Model.Interfaces;
using BridaNia.ObjectKeys;
using CollectionIndex = BridaNia.Model.Implementation.CollectionIndex;

namespace ServiceStudio.Model
{
    public sealed partial class ESpace
    {
        /// <summary>
        /// If Load throws, the trace operation is still ended and the exception propagates, so
        /// nothing after the try block runs.
        /// </summary>
        internal static ESpace InnerClone(MemoryStream stream, 
            string initialLastSavePath, 
            IInformationForESpaceUpgrade informationForESpaceUpgrade, 
            string productKey,
            bool forceModifiedFlag, 
            Action<ESpace> extraAction, 
            ObjectKey newKey = null, 
            bool isUnregisteredESpace = false,
            bool isIsolated = false,
            bool needsDeterministicKeys = false)
        {
            loaderTraceSwitch.StartOperation("Clone");
            ESpace eSpaceClone = null;
            try
            {
                // Passing newKey ?? a new module key gives the clone its own identity, so it never
                // shares a key with the module it was copied from.
                eSpaceClone = Load(stream, 
                    initialLastSavePath, 
                    isUnregisteredESpace, 
                    false, 
                    false, 
                    newKey ?? Kind.Instance.NewKey(null, CollectionIndex.None), 
                    productKey, 
                    forceModifiedFlag, 
                    informationForESpaceUpgrade,
                    null,
                    false,
                    isIsolated,
                    needsDeterministicKeys: needsDeterministicKeys);
                
                // extraAction runs first, so anything it adds is then subject to the modified flag
                // and the cleanup steps that follow.
                eSpaceClone.DoWithoutTrackingChanges(() =>
                {
                    extraAction?.Invoke(eSpaceClone);

                    if (forceModifiedFlag)
                    {
                        eSpaceClone.SetModified();
                    }
                    else
                    {
                        // Without forceModifiedFlag, the clone starts out as unmodified.
                        eSpaceClone.WasModifiedSinceLastSave = false;
                    }

                    eSpaceClone.CleanClonedESpace();
                    eSpaceClone.LastChangedBy = string.Empty;
                    // RemoveChangeTracking restores WasModifiedSinceLastSave itself, so the flag
                    // chosen just above survives this step.
                    eSpaceClone.RemoveChangeTracking();
                });
            }
            finally
            {
                loaderTraceSwitch.EndOperation("Clone");
            }

            // The model lock is set up only after all cleanup has finished, outside the traced
            // block.
            eSpaceClone.InitializeModelLock();
            return eSpaceClone;
        }

        private void CleanClonedESpace()
        {
            DoWithoutTrackingChanges(() =>
            {
                RemoveEntitiesTableAndViewOverrides();
                RemoveWebBlocksRenderJavascript();
                IsSUFree = false;
            });
        }

        private void RemoveEntitiesTableAndViewOverrides()
        {
            Entities.Apply(ent =>
            {
                // Only non-empty overrides are reset to null; empty ones stay as they are.
                if (!string.IsNullOrEmpty(ent.TableNameOverride))
                {
                    ent.TableNameOverride = null;
                }

                if (!string.IsNullOrEmpty(ent.ViewNameOverride))
                {
                    ent.ViewNameOverride = null;
                }
            });
        }

        private void RemoveWebBlocksRenderJavascript()
        {
            // Both NR web flows and web flows are covered, with their respective WebBlock types.
            NRWebFlows.Apply(wf => wf.GetAllChildrenOfType<NRNodes.WebBlock>().Apply(wb => wb.CleanRenderJavascriptProperties()));
            WebFlows.Apply(wf => wf.GetAllChildrenOfType<Nodes.WebBlock>().Apply(wb => wb.CleanRenderJavascriptProperties()));
        }

        /// <summary>
        /// Clears creation, modification and merge data on every tracked object, refreshes outdated
        /// cache properties, verifies and resets versions. The saved modified flag is put back in a
        /// finally block, so this step never changes whether the module counts as modified.
        /// </summary>
        public void RemoveChangeTracking()
        {
            bool wasModifiedSinceLastSave = WasModifiedSinceLastSave;
            try
            {
                DoWithoutTrackingChanges(() =>
                {
                    this.GetAllChildrenOfType<IObjectWithChangeTracking>().Apply(obj =>
                    {
                        obj.CreatedBy = null;
                        obj.LastModifiedBy = null;
                        obj.LastModifiedDate = default(DateTime);
                        obj.LastMergedBy = null;
                        obj.LastMergedDate = default(DateTime);
                    });
                    RefreshAllOutdatedCacheProperties();
                    this.Verify();
                });
                versionsManager.ResetVersions();
            }
            finally
            {
                WasModifiedSinceLastSave = wasModifiedSinceLastSave;
            }
        }

        public ESpace Clone(string initialLastSavePath, bool forceModifiedFlag, Action<ESpace> extraAction, bool isUnregisteredESpace = false, ObjectKey newKey = null)
        {
            // Passes no upgrade information, a non-isolated clone and the cached product key.
            return Clone(SaveToMemoryStream(true), initialLastSavePath, null, GetProductKeyCache(), forceModifiedFlag, extraAction, newKey, isUnregisteredESpace, false);
        }

        public ESpace Clone(string initialLastSavePath, IInformationForESpaceUpgrade informationForUpgrader, bool forceModifiedFlag, bool transformSystemESpaceIntoUserESpace, Action<ESpace> extraAction, ObjectKey newKey = null)
        {
            // extraAction must not be null here, because the wrapper calls it directly. The
            // original module's Key is passed on, so TransformSystemESpaceIntoUserESpace can
            // compare it with the known system module keys.
            return Clone(SaveToMemoryStream(true), initialLastSavePath, informationForUpgrader, GetProductKeyCache(), forceModifiedFlag, eSpace =>
            {
                extraAction(eSpace);
                if (transformSystemESpaceIntoUserESpace)
                {
                    eSpace.TransformSystemESpaceIntoUserESpace(Key);
                }
            }, newKey, false, false);
        }
    }
}
