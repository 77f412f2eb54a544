/*
 * Implements the IParent<T> contract through which ESpace owns six kinds of children: a single
 * JavaScript, a single InvisibleWebStyleSheet, and lists of processes, web flows, NR web flows and
 * SMS flows. Each AddChild and RemoveChild changes the backing member inside
 * OwnerESpace.DoModelChangeAffectingScopeCaches. Only after that does it raise notifications:
 * OnCollectionUpdate with the matching CollectionMetadata, plus an OnAfterChild hook. Adds call
 * the hook before the collection update, while removes call it after. OnChildUpdate passes a
 * child's change upward as a ChildUpdated event, and the two query methods ignore their child
 * argument.
 */
using System;
using System.Collections.Generic;

using C5;
using BridaNia.Internal.Db;
using BridaNia.Model;
using BridaNia.Model.Implementation;
using BridaNia.RuntimeCommon;
using ServiceStudio.Common.FeatureManagement;
using ServiceStudio.Commands;
using ServiceStudio.DragDrop;
using static ServiceStudio.Model.Flows;
using ServiceStudio.Model.NewRuntime;
using ServiceStudio.Properties;
using ServiceStudio.ProcessWatcher;
using ServiceStudio.Serialization;

using NRFlows = ServiceStudio.Model.NRFlows;
using TestFlows = global::ServiceStudio.Model.TestFlows;
using ScriptFlows = global::ServiceStudio.Model.ScriptFlows;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.WeakReferences;
using Environment = System.Environment;

namespace ServiceStudio.Model
{
    public sealed partial class ESpace : Interfaces.IParent<Flows.Process>, Interfaces.IParent<Flows.SMSFlow>, Interfaces.IParent<Flows.WebFlow>, Interfaces.IParent<InvisibleWebStyleSheet>, Interfaces.IParent<JavaScript>, Interfaces.IParent<NRFlows.WebFlow>
    {
        /// <summary>
        /// Marks the NR web-flow list as loaded. It is set to true by the NRFlows.WebFlow AddChild
        /// below, and only when the SetModelFieldIsLoadedOnAdd feature value is on.
        /// </summary>
        private bool _nrWebFlowsIsLoaded;
        /// <summary>
        /// Marks the SMS-flow list as loaded. It is set to true by the Flows.SMSFlow AddChild
        /// below, and only when the same feature value is on.
        /// </summary>
        private bool _smsFlowsIsLoaded;
        #region JavaScript

        /// <summary>
        /// Fills the single JavaScript slot. The assignment runs inside
        /// DoModelChangeAffectingScopeCaches with the caller's isLazyLoading flag. MustNotBeSet is
        /// called on the current value first, because a slot has no list to take a second child and
        /// assigning would replace the first. OnAfterChildAdded runs before the ChildCreated
        /// update. The null metadata, null owner and false tracking flag take the place of the
        /// values that OnChildUpdate forwards.
        /// </summary>
        void Interfaces.IParent<JavaScript>.AddChild(JavaScript child, bool isLazyLoading)
        {
	        OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () => {
                                               JavaScript.MustNotBeSet();
                                               JavaScript = child;
                                           });

            OnAfterChildAdded(child);
            OnCollectionUpdate(JavaScriptCollectionMetadata, UpdateReason.ChildCreated, null, null, false);
        }

        /// <summary>
        /// Clears the slot after calling MustBeSet on it, so a remove is expected only after a
        /// matching add. Removal always passes false for isLazyLoading. No position is computed for
        /// a single slot, so -1 goes to OnAfterChildRemoved. Unlike AddChild, this method raises
        /// the ChildDeleted update before running the hook.
        /// </summary>
        void Interfaces.IParent<JavaScript>.RemoveChild(JavaScript child)
        {
            const int oldChildPosition = -1;
            OwnerESpace.DoModelChangeAffectingScopeCaches(false, () => {
                                               JavaScript.MustBeSet();
                                               JavaScript = null;
                                           });
            OnCollectionUpdate(JavaScriptCollectionMetadata, UpdateReason.ChildDeleted, null, null, false);
            OnAfterChildRemoved(child, oldChildPosition);
        }

        /// <summary>
        /// Relays a change inside the JavaScript child as a ChildUpdated update on this ESpace's
        /// JavaScript collection. The original change metadata, its owner and the tracking flag are
        /// passed through unchanged, and OnAfterChildUpdated follows.
        /// </summary>
        void Interfaces.IParent<JavaScript>.OnChildUpdate(JavaScript child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking)
        {
            OnCollectionUpdate(JavaScriptCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
            OnAfterChildUpdated(child);
        }

        /// <summary>
        /// The child argument is not consulted, because there is one metadata object for this child
        /// type.
        /// </summary>
        CollectionMetadata Interfaces.IParent<JavaScript>.GetChildCollectionMetadata(JavaScript child)
        {
            return JavaScriptCollectionMetadata;
        }

        /// <summary>
        /// Wraps the slot with ToSSSequence so IParent callers can treat the single member as a
        /// collection. What this yields for a null slot is decided by ToSSSequence.
        /// </summary>
        ISSCollection<JavaScript> Interfaces.IParent<JavaScript>.GetChildCollection(JavaScript child)
        {
            return JavaScript.ToSSSequence();
        }

        #endregion JavaScript

        #region InvisibleStyleSheet

        /// <summary>
        /// Follows the same single-slot pattern as JavaScript, applied to InvisibleStyleSheet with
        /// its own CollectionMetadata. The two blocks should be kept in step when either one
        /// changes.
        /// </summary>
        void Interfaces.IParent<InvisibleWebStyleSheet>.AddChild(InvisibleWebStyleSheet child, bool isLazyLoading)
        {
	        OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () => {
                                               InvisibleStyleSheet.MustNotBeSet();
                                               InvisibleStyleSheet = child;
                                           });

            OnAfterChildAdded(child);
            OnCollectionUpdate(InvisibleStyleSheetCollectionMetadata, UpdateReason.ChildCreated, null, null, false);
        }

        /// <summary>
        /// Mirrors the JavaScript removal: MustBeSet, clear to null, raise ChildDeleted, then call
        /// OnAfterChildRemoved with -1.
        /// </summary>
        void Interfaces.IParent<InvisibleWebStyleSheet>.RemoveChild(InvisibleWebStyleSheet child)
        {
            const int oldChildPosition = -1;
            OwnerESpace.DoModelChangeAffectingScopeCaches(false, () => {
                                               InvisibleStyleSheet.MustBeSet();
                                               InvisibleStyleSheet = null;
                                           });
            OnCollectionUpdate(InvisibleStyleSheetCollectionMetadata, UpdateReason.ChildDeleted, null, null, false);
            OnAfterChildRemoved(child, oldChildPosition);
        }

        void Interfaces.IParent<InvisibleWebStyleSheet>.OnChildUpdate(InvisibleWebStyleSheet child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking)
        {
            OnCollectionUpdate(InvisibleStyleSheetCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
            OnAfterChildUpdated(child);
        }

        CollectionMetadata Interfaces.IParent<InvisibleWebStyleSheet>.GetChildCollectionMetadata(InvisibleWebStyleSheet child)
        {
            return InvisibleStyleSheetCollectionMetadata;
        }

        /// <summary>
        /// Returns the stylesheet slot wrapped as a one-member sequence, as for JavaScript.
        /// </summary>
        ISSCollection<InvisibleWebStyleSheet> Interfaces.IParent<InvisibleWebStyleSheet>.GetChildCollection(InvisibleWebStyleSheet child)
        {
            return InvisibleStyleSheet.ToSSSequence();
        }
        #endregion InvisibleStyleSheet

        #region Processes

        /// <summary>
        /// Adds to the Processes list. Processes is reassigned from Initialize(this,
        /// ProcessesCollectionMetadata) before Add, so Add works on whatever instance Initialize
        /// returns, and that call receives this ESpace and the processes metadata. When
        /// SetModelFieldIsLoadedOnAdd is on, _processesIsLoaded is set inside the same model
        /// change, so adding a child marks the list as loaded. With the flag off, that field is
        /// left as it was.
        /// </summary>
        void Interfaces.IParent<Flows.Process>.AddChild(Flows.Process child, bool isLazyLoading)
        {
	        OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () => {
                                               Processes = Processes.Initialize(this, ProcessesCollectionMetadata);
                                               if (FeaturesProvider.Values.SetModelFieldIsLoadedOnAdd)
                                               {
                                                   _processesIsLoaded = true;
                                               }
                                               Processes.Add(child).AndCheckResult();
                                           });
			OnAfterChildAdded(child);
            OnCollectionUpdate(ProcessesCollectionMetadata, UpdateReason.ChildCreated, null, null, false);
        }

        /// <summary>
        /// Removes from Processes outside lazy loading. Processes is not passed through Initialize
        /// here, so it is used as it stands. No lookup of the child's position is done, so -1 is
        /// passed as the removed index.
        /// </summary>
        void Interfaces.IParent<Flows.Process>.RemoveChild(Flows.Process child)
        {
            const int removedItemIndex = -1;
            OwnerESpace.DoModelChangeAffectingScopeCaches(false, () => Processes.Remove(child).AndCheckResult());
            OnCollectionUpdate(ProcessesCollectionMetadata, UpdateReason.ChildDeleted, null, null, false);
            OnAfterChildRemoved(child, removedItemIndex);
        }

        /// <summary>
        /// Forwards a process's own change upward, the same way as for JavaScript, under
        /// ProcessesCollectionMetadata.
        /// </summary>
        void Interfaces.IParent<Flows.Process>.OnChildUpdate(Flows.Process child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking)
        {
            OnCollectionUpdate(ProcessesCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
            OnAfterChildUpdated(child);
        }

        CollectionMetadata Interfaces.IParent<Flows.Process>.GetChildCollectionMetadata(Flows.Process child)
        {
            return ProcessesCollectionMetadata;
        }

        /// <summary>
        /// Returns the list field itself, not a wrapper as for the single slots, so callers get the
        /// same Processes collection instance this class mutates.
        /// </summary>
        ISSCollection<Flows.Process> Interfaces.IParent<Flows.Process>.GetChildCollection(Flows.Process child)
        {
            return Processes;
        }
        #endregion Processes

        #region WebFlows

        /// <summary>
        /// Uses the same add sequence as Processes: initialize, optionally set _webFlowsIsLoaded,
        /// then Add. The ChildCreated notification still comes after OnAfterChildAdded.
        /// </summary>
        void Interfaces.IParent<Flows.WebFlow>.AddChild(Flows.WebFlow child, bool isLazyLoading)
        {
	        OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () => {
                                               WebFlows = WebFlows.Initialize(this, WebFlowsCollectionMetadata);
                                               if (FeaturesProvider.Values.SetModelFieldIsLoadedOnAdd)
                                               {
                                                   _webFlowsIsLoaded = true;
                                               }
                                               WebFlows.Add(child).AndCheckResult();
                                           });
            OnAfterChildAdded(child);
            OnCollectionUpdate(WebFlowsCollectionMetadata, UpdateReason.ChildCreated, null, null, false);
        }

        void Interfaces.IParent<Flows.WebFlow>.RemoveChild(Flows.WebFlow child)
        {
            const int removedItemIndex = -1;
            // Removal of a web flow also bypasses Initialize and passes false for lazy loading.
            OwnerESpace.DoModelChangeAffectingScopeCaches(false, () => WebFlows.Remove(child).AndCheckResult());
            OnCollectionUpdate(WebFlowsCollectionMetadata, UpdateReason.ChildDeleted, null, null, false);
            OnAfterChildRemoved(child, removedItemIndex);
        }

        void Interfaces.IParent<Flows.WebFlow>.OnChildUpdate(Flows.WebFlow child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking)
        {
            OnCollectionUpdate(WebFlowsCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
            OnAfterChildUpdated(child);
        }

        CollectionMetadata Interfaces.IParent<Flows.WebFlow>.GetChildCollectionMetadata(Flows.WebFlow child)
        {
            return WebFlowsCollectionMetadata;
        }

        ISSCollection<Flows.WebFlow> Interfaces.IParent<Flows.WebFlow>.GetChildCollection(Flows.WebFlow child)
        {
            return WebFlows;
        }
        #endregion WebFlows

        #region NRWebFlows

        /// <summary>
        /// NR web flows are kept in a list separate from the Flows.WebFlow ones, with their own
        /// metadata and their own loaded flag. ESpace implements IParent for both types, so which
        /// AddChild runs depends on the IParent&lt;T&gt; through which the caller reaches this
        /// ESpace.
        /// </summary>
        void Interfaces.IParent<NRFlows.WebFlow>.AddChild(NRFlows.WebFlow child, bool isLazyLoading)
        {
	        OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () => {
                                               NRWebFlows = NRWebFlows.Initialize(this, NRWebFlowsCollectionMetadata);
                                               if (FeaturesProvider.Values.SetModelFieldIsLoadedOnAdd)
                                               {
                                                   _nrWebFlowsIsLoaded = true;
                                               }
                                               NRWebFlows.Add(child).AndCheckResult();
                                           });
	        OnAfterChildAdded(child);
            OnCollectionUpdate(NRWebFlowsCollectionMetadata, UpdateReason.ChildCreated, null, null, false);
        }

        /// <summary>
        /// The removal order matches the other lists: change the list, raise ChildDeleted, then
        /// call OnAfterChildRemoved with -1.
        /// </summary>
        void Interfaces.IParent<NRFlows.WebFlow>.RemoveChild(NRFlows.WebFlow child)
        {
	        const int removedItemIndex = -1;
			OwnerESpace.DoModelChangeAffectingScopeCaches(false, () => NRWebFlows.Remove(child).AndCheckResult());
            OnCollectionUpdate(NRWebFlowsCollectionMetadata, UpdateReason.ChildDeleted, null, null, false);
            OnAfterChildRemoved(child, removedItemIndex);
        }

        void Interfaces.IParent<NRFlows.WebFlow>.OnChildUpdate(NRFlows.WebFlow child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking)
        {
            // Forwards an NR web flow's change upward under NRWebFlowsCollectionMetadata, not the
            // older web-flow metadata.
            OnCollectionUpdate(NRWebFlowsCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
            OnAfterChildUpdated(child);
        }

        CollectionMetadata Interfaces.IParent<NRFlows.WebFlow>.GetChildCollectionMetadata(NRFlows.WebFlow child)
        {
            return NRWebFlowsCollectionMetadata;
        }

        ISSCollection<NRFlows.WebFlow> Interfaces.IParent<NRFlows.WebFlow>.GetChildCollection(NRFlows.WebFlow child)
        {
            return NRWebFlows;
        }
        #endregion NRWebFlows

        #region SMSFlows

        /// <summary>
        /// Applies the same list pattern to SMS flows. This is the only place in the class where
        /// _smsFlowsIsLoaded is assigned, and only when the feature value is on.
        /// </summary>
        void Interfaces.IParent<Flows.SMSFlow>.AddChild(Flows.SMSFlow child, bool isLazyLoading)
        {
	        OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () => {
                                               SMSFlows = SMSFlows.Initialize(this, SMSFlowsCollectionMetadata);
                                               if (FeaturesProvider.Values.SetModelFieldIsLoadedOnAdd)
                                               {
                                                   _smsFlowsIsLoaded = true;
                                               }
                                               SMSFlows.Add(child).AndCheckResult();
                                           });
            OnAfterChildAdded(child);
            OnCollectionUpdate(SMSFlowsCollectionMetadata, UpdateReason.ChildCreated, null, null, false);
        }

        void Interfaces.IParent<Flows.SMSFlow>.RemoveChild(Flows.SMSFlow child)
        {
            const int removedItemIndex = -1;
            // The SMSFlows list is used as it stands here; only AddChild runs Initialize on it.
            OwnerESpace.DoModelChangeAffectingScopeCaches(false, () => SMSFlows.Remove(child).AndCheckResult());
            OnCollectionUpdate(SMSFlowsCollectionMetadata, UpdateReason.ChildDeleted, null, null, false);
            OnAfterChildRemoved(child, removedItemIndex);
        }

        void Interfaces.IParent<Flows.SMSFlow>.OnChildUpdate(Flows.SMSFlow child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking)
        {
            OnCollectionUpdate(SMSFlowsCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
            OnAfterChildUpdated(child);
        }

        CollectionMetadata Interfaces.IParent<Flows.SMSFlow>.GetChildCollectionMetadata(Flows.SMSFlow child)
        {
            return SMSFlowsCollectionMetadata;
        }

        /// <summary>
        /// Returns the SMSFlows list itself as the collection for any SMS flow child.
        /// </summary>
        ISSCollection<Flows.SMSFlow> Interfaces.IParent<Flows.SMSFlow>.GetChildCollection(Flows.SMSFlow child)
        {
            return SMSFlows;
        }
        #endregion SMSFlows
    }
}
