/*
 * Attaches children of three kinds (processes, web flows and NewRuntime web flows) to a Reference
 * and passes their changes up as updates of the matching collection. Each AddChild follows the
 * same steps. It runs a delegate through the owner eSpace's DoModelChangeAffectingScopeCaches,
 * passing isLazyLoading along. That delegate creates the collection if needed and adds the child.
 * Afterwards it fires the after-added hook, then a ChildCreated collection update. Each
 * OnChildUpdate re-raises the child's change as a ChildUpdated update on that child's collection,
 * then fires the after-updated hook.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using ServiceStudio.CrashAPI;
using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.WeakReferences;
using ServiceStudio.Commands;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.Model.NewRuntime;
using ServiceStudio.Import;
using BridaNia.RuntimeCommon;
using DebugExtensions = BridaNia.RuntimeCommon.DebugExtensions;

namespace ServiceStudio.Model
{
    public sealed partial class Reference : AbstractObject, ITopLevelReferenceElementParent, IObjectWithChangeTracking, IObjectWithIdentifier, IObjectWithCustomizableIcon, IObjectWithEntities, IObjectWithModelFolder, IReferedByName, IParent<NewRuntime.ReferenceWebFlow>, IParent<ReferenceProcess>, IParent<ReferenceWebFlow>
    {

        /// <summary>
        /// Adds a ReferenceProcess to ReferenceProcesses.
        /// </summary>
        void IParent<ReferenceProcess>.AddChild(ReferenceProcess child, Boolean isLazyLoading)
        {
            this.OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading,
                () =>
                {
                    // The result of Collections.Initialize is assigned back before Add, so a
                    // Reference that has no processes yet gets a collection tied to this owner and
                    // its metadata.
                    ReferenceProcesses = Collections.Initialize(ReferenceProcesses, this, ReferenceProcessesCollectionMetadata, null);
                    // The Boolean returned by Add goes to DebugExtensions.AndCheckResult rather
                    // than being dropped.
                    DebugExtensions.AndCheckResult(ReferenceProcesses.Add(child));
                });

            // These notifications run after the delegate returns. The after-added hook comes
            // first, then the ChildCreated update. That update passes no original metadata or
            // owner, and false for ignoreChangeTracking.
            this.OnAfterChildAdded(child);
            this.OnCollectionUpdate(ReferenceProcessesCollectionMetadata, UpdateReason.ChildCreated, null, null, false);
        }

        /// <summary>
        /// Forwards the child's original change metadata, its owner and the ignoreChangeTracking
        /// flag unchanged. The collection update fires before OnAfterChildUpdated, which is the
        /// reverse of the order AddChild uses.
        /// </summary>
        void IParent<ReferenceProcess>.OnChildUpdate(ReferenceProcess child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, Boolean ignoreChangeTracking)
        {
            this.OnCollectionUpdate(ReferenceProcessesCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
            this.OnAfterChildUpdated(child);
        }

        /// <summary>
        /// Same steps as the process version, but on ReferenceWebFlows and its metadata.
        /// </summary>
        void IParent<ReferenceWebFlow>.AddChild(ReferenceWebFlow child, Boolean isLazyLoading)
        {
            this.OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading,
                () =>
                {
                    ReferenceWebFlows = Collections.Initialize(ReferenceWebFlows, this, ReferenceWebFlowsCollectionMetadata, null);
                    DebugExtensions.AndCheckResult(ReferenceWebFlows.Add(child));
                });

            this.OnAfterChildAdded(child);
            this.OnCollectionUpdate(ReferenceWebFlowsCollectionMetadata, UpdateReason.ChildCreated, null, null, false);
        }

        void IParent<ReferenceWebFlow>.OnChildUpdate(ReferenceWebFlow child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, Boolean ignoreChangeTracking)
        {
            this.OnCollectionUpdate(ReferenceWebFlowsCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
            this.OnAfterChildUpdated(child);
        }

        /// <summary>
        /// Same steps for NewRuntime web flows, which are kept in the separate ReferenceNRWebFlows
        /// collection.
        /// </summary>
        void IParent<NewRuntime.ReferenceWebFlow>.AddChild(NewRuntime.ReferenceWebFlow child, Boolean isLazyLoading)
        {
            this.OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading,
                () =>
                {
                    ReferenceNRWebFlows = Collections.Initialize(ReferenceNRWebFlows, this, ReferenceNRWebFlowsCollectionMetadata, null);
                    DebugExtensions.AndCheckResult(ReferenceNRWebFlows.Add(child));
                });

            this.OnAfterChildAdded(child);
            this.OnCollectionUpdate(ReferenceNRWebFlowsCollectionMetadata, UpdateReason.ChildCreated, null, null, false);
        }

        /// <summary>
        /// Reports NewRuntime web flow changes against ReferenceNRWebFlowsCollectionMetadata, not
        /// the classic web flow metadata.
        /// </summary>
        void IParent<NewRuntime.ReferenceWebFlow>.OnChildUpdate(NewRuntime.ReferenceWebFlow child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, Boolean ignoreChangeTracking)
        {
            this.OnCollectionUpdate(ReferenceNRWebFlowsCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
            this.OnAfterChildUpdated(child);
        }
    }
}
