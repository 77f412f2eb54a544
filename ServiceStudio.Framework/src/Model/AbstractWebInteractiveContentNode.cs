/*
 * Defines a model node that owns child objects of several kinds: four lifecycle events
 * (OnInitialize, OnReady, OnRender, OnDestroy), each held in a single nullable slot, and five
 * collections (input parameters, data sets, data actions, client actions, script dependencies).
 * Each child kind has a private field, static getter and setter delegates over that field, and a
 * static CollectionMetadata. Most kinds also have explicit IParent<T> members that change the
 * field inside OwnerESpace.DoModelChangeAffectingScopeCaches and then raise the after-child hooks
 * and OnCollectionUpdate. GetChildCollectionMetadataForKind maps a child kind to its metadata, and
 * OnAfterInit constructs the four lifecycle events once base initialization has run.
 */
using ServiceStudio.Commands;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.PluginAPI.Commands;
using ServiceStudio.Undo;
using BridaNia.Model;
using BridaNia.Model.Implementation;
using BridaNia.ObjectKeys;
using System;
using System.Collections.Generic;
using ServiceStudio.Serialization;
using ServiceStudio.WeakReferences;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using BridaNia.RuntimeCommon;

namespace ServiceStudio.Model
{
    public static partial class NRNodes
    {
        /// <summary>
        ///   An abstract base class for all web interactive content nodes, which encapsulates everything shared by all of them (e.g., input parameters, screen actions, etc.).  Only offers read-only access to all its features.
        /// </summary>
        public abstract partial class AbstractWebInteractiveContentNode : AbstractWebContentNode, IScreenFlowNode, IViewWithModel, IParent<AbstractNode>, IParent<NREvents.OnDestroy>, IParent<NREvents.OnReady>, IParent<NREvents.OnRender>, IParent<NRFlows.ClientScreenActionFlow>, IParent<NRFlows.DataScreenActionFlow>, IParent<ScriptDependency>, IParent<Variables.SerializableInputParameter>
        {

            #region OnInitialize

            /// <summary>
            /// Single slot for the OnInitialize event. It is null until an event is stored.
            /// OnAfterInit constructs an OnInitialize with this node as its parent.
            /// </summary>
            private NREvents.OnInitialize _onInitialize;

            /// <summary>
            /// Static, so one delegate serves every instance; it takes the node as an argument and
            /// reads its private slot.
            /// </summary>
            private static Func<NRNodes.AbstractWebInteractiveContentNode, NREvents.OnInitialize> _onInitializeGetter = obj => obj._onInitialize;

            /// <summary>
            /// Static counterpart of the getter; it writes the slot directly, with no MustNotBeSet
            /// check and no change notification.
            /// </summary>
            private static Action<NRNodes.AbstractWebInteractiveContentNode, NREvents.OnInitialize> _onInitializeSetter = (obj, val) => obj._onInitialize = val;

            #endregion


            #region OnInitialize collection metadata


            /// <summary>
            /// Takes CollectionIndex.OnInitialize, the name "OnInitialize" and the event's Kind
            /// type. The boolean flags are positional and their meaning belongs to
            /// CollectionMetadata; the four lifecycle metadatas share one flag pattern.
            /// </summary>
            public static CollectionMetadata OnInitializeCollectionMetadata = new CollectionMetadata(BridaNia.Model.Implementation.CollectionIndex.OnInitialize, "OnInitialize", false, false, true, true, false, false, false, null, "All", false, typeof(NREvents.OnInitialize.Kind), false, false, false, false, true, false, false, false, false, false);
            #endregion


            #region OnReady

            /// <summary>
            /// Single slot for the OnReady event, null until set; OnAfterInit constructs an OnReady
            /// with this node as parent.
            /// </summary>
            private NREvents.OnReady _onReady;

            /// <summary>
            /// Shared static delegate that reads a node's OnReady slot from outside the instance.
            /// </summary>
            private static Func<NRNodes.AbstractWebInteractiveContentNode, NREvents.OnReady> _onReadyGetter = obj => obj._onReady;

            private static Action<NRNodes.AbstractWebInteractiveContentNode, NREvents.OnReady> _onReadySetter = (obj, val) => obj._onReady = val;

            #endregion


            #region OnReady collection metadata


            /// <summary>
            /// Same flag pattern as the other lifecycle metadatas; only the index, name and Kind
            /// type differ.
            /// </summary>
            public static CollectionMetadata OnReadyCollectionMetadata = new CollectionMetadata(BridaNia.Model.Implementation.CollectionIndex.OnReady, "OnReady", false, false, true, true, false, false, false, null, "All", false, typeof(NREvents.OnReady.Kind), false, false, false, false, true, false, false, false, false, false);

            /// <summary>
            /// The child argument is not inspected; the same static metadata is returned for any
            /// OnReady.
            /// </summary>
            CollectionMetadata IParent<NREvents.OnReady>.GetChildCollectionMetadata(NREvents.OnReady child)
            {
                return OnReadyCollectionMetadata;
            }

            /// <summary>
            /// Reads through the OnReady property rather than the private field, and wraps the
            /// single value in a sequence so callers can treat the slot like any other child
            /// collection.
            /// </summary>
            ISSCollection<NREvents.OnReady> IParent<NREvents.OnReady>.GetChildCollection(NREvents.OnReady child)
            {
                return Collections.ToSSSequence(OnReady);
            }
            #endregion


            #region OnRender

            /// <summary>
            /// Single slot for the OnRender event; AddChild and RemoveChild below enforce that it
            /// holds at most one value.
            /// </summary>
            private NREvents.OnRender _onRender;

            /// <summary>
            /// Shared static delegate returning a node's OnRender slot.
            /// </summary>
            private static Func<NRNodes.AbstractWebInteractiveContentNode, NREvents.OnRender> _onRenderGetter = obj => obj._onRender;

            /// <summary>
            /// Writes the slot directly, bypassing the MustNotBeSet guard and the notifications
            /// that AddChild performs.
            /// </summary>
            private static Action<NRNodes.AbstractWebInteractiveContentNode, NREvents.OnRender> _onRenderSetter = (obj, val) => obj._onRender = val;

            #endregion


            #region OnRender collection metadata


            /// <summary>
            /// Metadata for the OnRender slot, with the same flag pattern as the other lifecycle
            /// events.
            /// </summary>
            public static CollectionMetadata OnRenderCollectionMetadata = new CollectionMetadata(BridaNia.Model.Implementation.CollectionIndex.OnRender, "OnRender", false, false, true, true, false, false, false, null, "All", false, typeof(NREvents.OnRender.Kind), false, false, false, false, true, false, false, false, false, false);

            /// <summary>
            /// Stores the event inside DoModelChangeAffectingScopeCaches and passes isLazyLoading
            /// through. Only after the delegate returns does it call OnAfterChildAdded and then
            /// OnCollectionUpdate with ChildCreated, so listeners see the slot already filled.
            /// </summary>
            void IParent<NREvents.OnRender>.AddChild(NREvents.OnRender child, bool isLazyLoading)
            {
                OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, delegate
                {
                    // Checks that the slot is still empty before assigning. A second OnRender
                    // added while one exists meets this check and does not silently replace the
                    // first.
                    _onRender.MustNotBeSet();
                    _onRender = child;
                });
                OnAfterChildAdded(child);
                OnCollectionUpdate(OnRenderCollectionMetadata, UpdateReason.ChildCreated, null, null, false);
            }

            /// <summary>
            /// A single slot has no position, so indexInParent stays -1 for OnAfterChildRemoved.
            /// Removal always passes false for the lazy-loading argument. The collection update is
            /// raised before the removed hook, the reverse of the order used by AddChild.
            /// </summary>
            void IParent<NREvents.OnRender>.RemoveChild(NREvents.OnRender child)
            {
                int indexInParent = -1;
                OwnerESpace.DoModelChangeAffectingScopeCaches(false, delegate
                {
                    // Checks that the slot is occupied before clearing it. The child argument is
                    // not compared with the stored event, so whatever event is stored gets
                    // cleared.
                    _onRender.MustBeSet();
                    _onRender = null;
                });
                OnCollectionUpdate(OnRenderCollectionMetadata, UpdateReason.ChildDeleted, null, null, false);
                OnAfterChildRemoved(child, indexInParent);
            }

            /// <summary>
            /// Forwards the original change metadata, its owner and the change-tracking flag
            /// unchanged, tagged ChildUpdated, and then runs the per-child update hook.
            /// </summary>
            void IParent<NREvents.OnRender>.OnChildUpdate(NREvents.OnRender child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking)
            {
                OnCollectionUpdate(OnRenderCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
                OnAfterChildUpdated(child);
            }

            /// <summary>
            /// Returns the OnRender metadata whatever child is passed.
            /// </summary>
            CollectionMetadata IParent<NREvents.OnRender>.GetChildCollectionMetadata(NREvents.OnRender child)
            {
                return OnRenderCollectionMetadata;
            }

            /// <summary>
            /// Exposes the single OnRender value as a sequence by reading the OnRender property.
            /// </summary>
            ISSCollection<NREvents.OnRender> IParent<NREvents.OnRender>.GetChildCollection(NREvents.OnRender child)
            {
                return Collections.ToSSSequence(OnRender);
            }
            #endregion


            #region OnDestroy

            /// <summary>
            /// Single slot for the OnDestroy event, managed by the same guarded add/remove pattern
            /// as OnRender.
            /// </summary>
            private NREvents.OnDestroy _onDestroy;

            /// <summary>
            /// Shared static delegate returning a node's OnDestroy slot.
            /// </summary>
            private static Func<NRNodes.AbstractWebInteractiveContentNode, NREvents.OnDestroy> _onDestroyGetter = obj => obj._onDestroy;

            /// <summary>
            /// Direct writer for the slot, without the guard or notifications.
            /// </summary>
            private static Action<NRNodes.AbstractWebInteractiveContentNode, NREvents.OnDestroy> _onDestroySetter = (obj, val) => obj._onDestroy = val;

            #endregion


            #region OnDestroy collection metadata


            /// <summary>
            /// Metadata for the OnDestroy slot, with the same flags as the other lifecycle events.
            /// </summary>
            public static CollectionMetadata OnDestroyCollectionMetadata = new CollectionMetadata(BridaNia.Model.Implementation.CollectionIndex.OnDestroy, "OnDestroy", false, false, true, true, false, false, false, null, "All", false, typeof(NREvents.OnDestroy.Kind), false, false, false, false, true, false, false, false, false, false);

            /// <summary>
            /// Same sequence as OnRender: a guarded assignment inside the scope-cache change, then
            /// OnAfterChildAdded, then a ChildCreated collection update.
            /// </summary>
            void IParent<NREvents.OnDestroy>.AddChild(NREvents.OnDestroy child, bool isLazyLoading)
            {
                OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, delegate
                {
                    // A second OnDestroy while one is stored fails this check instead of
                    // overwriting the first.
                    _onDestroy.MustNotBeSet();
                    _onDestroy = child;
                });
                OnAfterChildAdded(child);
                OnCollectionUpdate(OnDestroyCollectionMetadata, UpdateReason.ChildCreated, null, null, false);
            }

            /// <summary>
            /// indexInParent is -1 because a single slot has no position; the slot is cleared
            /// whatever child is passed.
            /// </summary>
            void IParent<NREvents.OnDestroy>.RemoveChild(NREvents.OnDestroy child)
            {
                int indexInParent = -1;
                OwnerESpace.DoModelChangeAffectingScopeCaches(false, delegate
                {
                    // Requires the slot to hold an event before it is set to null.
                    _onDestroy.MustBeSet();
                    _onDestroy = null;
                });
                OnCollectionUpdate(OnDestroyCollectionMetadata, UpdateReason.ChildDeleted, null, null, false);
                OnAfterChildRemoved(child, indexInParent);
            }

            /// <summary>
            /// Passes the child's change through as a ChildUpdated collection update, then calls
            /// the update hook.
            /// </summary>
            void IParent<NREvents.OnDestroy>.OnChildUpdate(NREvents.OnDestroy child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking)
            {
                OnCollectionUpdate(OnDestroyCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
                OnAfterChildUpdated(child);
            }

            CollectionMetadata IParent<NREvents.OnDestroy>.GetChildCollectionMetadata(NREvents.OnDestroy child)
            {
                return OnDestroyCollectionMetadata;
            }

            /// <summary>
            /// Wraps the OnDestroy property value in a sequence for callers that expect a
            /// collection.
            /// </summary>
            ISSCollection<NREvents.OnDestroy> IParent<NREvents.OnDestroy>.GetChildCollection(NREvents.OnDestroy child)
            {
                return Collections.ToSSSequence(OnDestroy);
            }
            #endregion


            #region InputParameters


            /// <summary>
            /// Explicit IInputParametersProvider member that returns the same sequence the
            /// InputParameters property exposes.
            /// </summary>
            ISSSequence<Variables.SerializableInputParameter> IInputParametersProvider.InputParameters => InputParameters;

            /// <summary>
            /// Begins as an empty sequence that is not yet bound to this node. AddChild passes it
            /// through Collections.Initialize before the first insertion. A sequence keeps order,
            /// which lets RemoveChild report the child's position.
            /// </summary>
            private ISSSequence<Variables.SerializableInputParameter> _inputParameters = Collections.EmptySequence<Variables.SerializableInputParameter>();

            /// <summary>
            /// Shared static delegate reading a node's input-parameter sequence.
            /// </summary>
            private static Func<NRNodes.AbstractWebInteractiveContentNode, ISSSequence<Variables.SerializableInputParameter>> _inputParametersGetter = obj => obj._inputParameters;

            /// <summary>
            /// Replaces the whole sequence reference, with no notification.
            /// </summary>
            private static Action<NRNodes.AbstractWebInteractiveContentNode, ISSSequence<Variables.SerializableInputParameter>> _inputParametersSetter = (obj, val) => obj._inputParameters = val;

            #endregion


            #region InputParameters collection metadata


            /// <summary>
            /// Unlike the lifecycle metadatas, this one takes the input-parameter Kind and a
            /// different flag pattern, matching a multi-valued, ordered child list.
            /// </summary>
            public static CollectionMetadata InputParametersCollectionMetadata = new CollectionMetadata(BridaNia.Model.Implementation.CollectionIndex.InputParameters, "InputParameters", false, false, true, false, true, true, false, null, "All", false, typeof(Variables.SerializableInputParameter.Kind), false, false, false, true, false, true, false, false, false, false);

            /// <summary>
            /// Adds an input parameter inside the scope-cache change, then raises OnAfterChildAdded
            /// followed by a ChildCreated collection update.
            /// </summary>
            void IParent<Variables.SerializableInputParameter>.AddChild(Variables.SerializableInputParameter child, bool isLazyLoading)
            {
                OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, delegate
                {
                    // Runs on every add and stores the result back, so the field holds what
                    // Collections.Initialize returns for the current value, this owner and this
                    // metadata, starting from the empty placeholder.
                    _inputParameters = Collections.Initialize(_inputParameters, this, InputParametersCollectionMetadata);
                    // The result of Add goes through AndCheckResult instead of being discarded.
                    _inputParameters.Add(child).AndCheckResult();
                });
                OnAfterChildAdded(child);
                OnCollectionUpdate(InputParametersCollectionMetadata, UpdateReason.ChildCreated, null, null, false);
            }

            /// <summary>
            /// Removes an input parameter by position and reports that position to the removal
            /// hook.
            /// </summary>
            void IParent<Variables.SerializableInputParameter>.RemoveChild(Variables.SerializableInputParameter child)
            {
                // The index is taken before anything changes, outside the delegate, so the
                // position the child held survives for OnAfterChildRemoved. For example, removing
                // the second of three parameters passes 1. Checking the IndexOf result catches a
                // child that is not in the list before any change is made.
                int indexInParent = _inputParameters.IndexOf(child).AndCheckResult();
                OwnerESpace.DoModelChangeAffectingScopeCaches(false, delegate
                {
                    // Removes by the index found above, so the element removed is the one whose
                    // position is reported.
                    _inputParameters.RemoveAt(indexInParent);
                });
                // The collection update comes before the removed hook, in the same order as the
                // lifecycle slots.
                OnCollectionUpdate(InputParametersCollectionMetadata, UpdateReason.ChildDeleted, null, null, false);
                OnAfterChildRemoved(child, indexInParent);
            }

            /// <summary>
            /// Reports a child's change as ChildUpdated on the input-parameter collection, then
            /// calls the update hook.
            /// </summary>
            void IParent<Variables.SerializableInputParameter>.OnChildUpdate(Variables.SerializableInputParameter child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking)
            {
                OnCollectionUpdate(InputParametersCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
                OnAfterChildUpdated(child);
            }

            CollectionMetadata IParent<Variables.SerializableInputParameter>.GetChildCollectionMetadata(Variables.SerializableInputParameter child)
            {
                return InputParametersCollectionMetadata;
            }

            /// <summary>
            /// Returns the InputParameters property itself, with no wrapping, because it is already
            /// a collection.
            /// </summary>
            ISSCollection<Variables.SerializableInputParameter> IParent<Variables.SerializableInputParameter>.GetChildCollection(Variables.SerializableInputParameter child)
            {
                return InputParameters;
            }
            #endregion


            #region ScreenDataSets

            /// <summary>
            /// Unordered collection of data-set nodes. It starts empty and becomes bound to this
            /// node through Collections.Initialize on the first add.
            /// </summary>
            private ISSCollection<AbstractNode> _screenDataSets = Collections.EmptyCollection<AbstractNode>();

            /// <summary>
            /// Shared static delegate returning a node's data-set collection.
            /// </summary>
            private static Func<NRNodes.AbstractWebInteractiveContentNode, ISSCollection<AbstractNode>> _screenDataSetsGetter = obj => obj._screenDataSets;

            /// <summary>
            /// Replaces the data-set collection reference directly.
            /// </summary>
            private static Action<NRNodes.AbstractWebInteractiveContentNode, ISSCollection<AbstractNode>> _screenDataSetsSetter = (obj, val) => obj._screenDataSets = val;

            #endregion


            #region ScreenDataSets collection metadata


            /// <summary>
            /// The serialized name here is "DataSets", not the member name. The kind type is the
            /// general AbstractNodeKind, which GetChildCollectionMetadataForKind matches with a
            /// type test instead of a singleton comparison.
            /// </summary>
            public static CollectionMetadata ScreenDataSetsCollectionMetadata = new CollectionMetadata(BridaNia.Model.Implementation.CollectionIndex.ScreenDataSets, "DataSets", true, false, false, false, true, true, false, null, "All", false, typeof(AbstractNodeKind), true, false, false, false, false, false, false, false, false, false);

            /// <summary>
            /// This class implements IParent&lt;AbstractNode&gt; only through this set, so any
            /// AbstractNode child added through that interface lands in ScreenDataSets. That
            /// includes nodes whose constructors are given this node as their parent through the
            /// IParent&lt;AbstractNode&gt; cast.
            /// </summary>
            void IParent<AbstractNode>.AddChild(AbstractNode child, bool isLazyLoading)
            {
                OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, delegate
                {
                    // Binds the collection to this owner and its metadata before inserting, as for
                    // input parameters.
                    _screenDataSets = Collections.Initialize(_screenDataSets, this, ScreenDataSetsCollectionMetadata);
                    _screenDataSets.Add(child).AndCheckResult();
                });
                OnAfterChildAdded(child);
                OnCollectionUpdate(ScreenDataSetsCollectionMetadata, UpdateReason.ChildCreated, null, null, false);
            }

            /// <summary>
            /// Removes a data-set node from the unordered collection.
            /// </summary>
            void IParent<AbstractNode>.RemoveChild(AbstractNode child)
            {
                // Removal is by value from an unordered collection, so no position exists and -1
                // is reported to OnAfterChildRemoved.
                int indexInParent = -1;
                OwnerESpace.DoModelChangeAffectingScopeCaches(false, delegate
                {
                    // The Remove result is checked, so a child that is not in the collection is
                    // caught here.
                    _screenDataSets.Remove(child).AndCheckResult();
                });
                OnCollectionUpdate(ScreenDataSetsCollectionMetadata, UpdateReason.ChildDeleted, null, null, false);
                OnAfterChildRemoved(child, indexInParent);
            }

            /// <summary>
            /// Reports a data-set child's change as ChildUpdated, then calls the update hook.
            /// </summary>
            void IParent<AbstractNode>.OnChildUpdate(AbstractNode child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking)
            {
                OnCollectionUpdate(ScreenDataSetsCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
                OnAfterChildUpdated(child);
            }

            CollectionMetadata IParent<AbstractNode>.GetChildCollectionMetadata(AbstractNode child)
            {
                return ScreenDataSetsCollectionMetadata;
            }

            ISSCollection<AbstractNode> IParent<AbstractNode>.GetChildCollection(AbstractNode child)
            {
                // Returns the ScreenDataSets property as the child's collection.
                return ScreenDataSets;
            }
            #endregion


            #region DataActions

            /// <summary>
            /// Unordered collection of data action flows. It starts empty and is bound on the first
            /// add.
            /// </summary>
            private ISSCollection<NRFlows.DataScreenActionFlow> _dataActions = Collections.EmptyCollection<NRFlows.DataScreenActionFlow>();

            /// <summary>
            /// Shared static delegate returning a node's data action collection.
            /// </summary>
            private static Func<NRNodes.AbstractWebInteractiveContentNode, ISSCollection<NRFlows.DataScreenActionFlow>> _dataActionsGetter = obj => obj._dataActions;

            /// <summary>
            /// Direct writer for the data action collection, with no notification.
            /// </summary>
            private static Action<NRNodes.AbstractWebInteractiveContentNode, ISSCollection<NRFlows.DataScreenActionFlow>> _dataActionsSetter = (obj, val) => obj._dataActions = val;

            #endregion


            #region DataActions collection metadata


            /// <summary>
            /// Differs from the ClientActions metadata only in the flag right after the Kind type,
            /// which is true here, as it is for ScreenDataSets.
            /// </summary>
            public static CollectionMetadata DataActionsCollectionMetadata = new CollectionMetadata(BridaNia.Model.Implementation.CollectionIndex.DataActions, "DataActions", true, false, false, false, true, true, false, null, "All", false, typeof(NRFlows.DataScreenActionFlow.Kind), true, false, false, false, false, false, false, false, false, false);

            /// <summary>
            /// Adds a data action inside the scope-cache change, then raises OnAfterChildAdded
            /// followed by a ChildCreated collection update.
            /// </summary>
            void IParent<NRFlows.DataScreenActionFlow>.AddChild(NRFlows.DataScreenActionFlow child, bool isLazyLoading)
            {
                OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, delegate
                {
                    // Stores the initialized collection back into the field before adding, so the
                    // first add replaces the unbound empty placeholder.
                    _dataActions = Collections.Initialize(_dataActions, this, DataActionsCollectionMetadata);
                    _dataActions.Add(child).AndCheckResult();
                });
                OnAfterChildAdded(child);
                OnCollectionUpdate(DataActionsCollectionMetadata, UpdateReason.ChildCreated, null, null, false);
            }

            /// <summary>
            /// Same removal pattern as the data sets: by value, with position -1.
            /// </summary>
            void IParent<NRFlows.DataScreenActionFlow>.RemoveChild(NRFlows.DataScreenActionFlow child)
            {
                int indexInParent = -1;
                OwnerESpace.DoModelChangeAffectingScopeCaches(false, delegate
                {
                    // A failed Remove is surfaced through AndCheckResult instead of being ignored.
                    _dataActions.Remove(child).AndCheckResult();
                });
                OnCollectionUpdate(DataActionsCollectionMetadata, UpdateReason.ChildDeleted, null, null, false);
                OnAfterChildRemoved(child, indexInParent);
            }

            /// <summary>
            /// Reports a data action's change as ChildUpdated, then calls the update hook.
            /// </summary>
            void IParent<NRFlows.DataScreenActionFlow>.OnChildUpdate(NRFlows.DataScreenActionFlow child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking)
            {
                OnCollectionUpdate(DataActionsCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
                OnAfterChildUpdated(child);
            }

            CollectionMetadata IParent<NRFlows.DataScreenActionFlow>.GetChildCollectionMetadata(NRFlows.DataScreenActionFlow child)
            {
                return DataActionsCollectionMetadata;
            }

            ISSCollection<NRFlows.DataScreenActionFlow> IParent<NRFlows.DataScreenActionFlow>.GetChildCollection(NRFlows.DataScreenActionFlow child)
            {
                // Returns the DataActions property as the collection that holds this child.
                return DataActions;
            }
            #endregion


            #region ClientActions

            /// <summary>
            /// Unordered collection of client action flows, bound to this node on the first add.
            /// </summary>
            private ISSCollection<NRFlows.ClientScreenActionFlow> _clientActions = Collections.EmptyCollection<NRFlows.ClientScreenActionFlow>();

            /// <summary>
            /// Shared static delegate returning a node's client action collection.
            /// </summary>
            private static Func<NRNodes.AbstractWebInteractiveContentNode, ISSCollection<NRFlows.ClientScreenActionFlow>> _clientActionsGetter = obj => obj._clientActions;

            /// <summary>
            /// Direct writer for the client action collection, with no notification.
            /// </summary>
            private static Action<NRNodes.AbstractWebInteractiveContentNode, ISSCollection<NRFlows.ClientScreenActionFlow>> _clientActionsSetter = (obj, val) => obj._clientActions = val;

            #endregion


            #region ClientActions collection metadata


            /// <summary>
            /// Same flags as DataActions except the one after the Kind type, which is false here.
            /// </summary>
            public static CollectionMetadata ClientActionsCollectionMetadata = new CollectionMetadata(BridaNia.Model.Implementation.CollectionIndex.ClientActions, "ClientActions", true, false, false, false, true, true, false, null, "All", false, typeof(NRFlows.ClientScreenActionFlow.Kind), false, false, false, false, false, false, false, false, false, false);

            /// <summary>
            /// Adds a client action inside the scope-cache change, then raises the added hook and
            /// the ChildCreated update.
            /// </summary>
            void IParent<NRFlows.ClientScreenActionFlow>.AddChild(NRFlows.ClientScreenActionFlow child, bool isLazyLoading)
            {
                OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, delegate
                {
                    // Replaces the empty placeholder with a collection bound to this owner and
                    // metadata before inserting.
                    _clientActions = Collections.Initialize(_clientActions, this, ClientActionsCollectionMetadata);
                    _clientActions.Add(child).AndCheckResult();
                });
                OnAfterChildAdded(child);
                OnCollectionUpdate(ClientActionsCollectionMetadata, UpdateReason.ChildCreated, null, null, false);
            }

            /// <summary>
            /// Removes a client action by value and reports position -1.
            /// </summary>
            void IParent<NRFlows.ClientScreenActionFlow>.RemoveChild(NRFlows.ClientScreenActionFlow child)
            {
                int indexInParent = -1;
                OwnerESpace.DoModelChangeAffectingScopeCaches(false, delegate
                {
                    // A failed Remove is surfaced through AndCheckResult instead of being ignored.
                    _clientActions.Remove(child).AndCheckResult();
                });
                OnCollectionUpdate(ClientActionsCollectionMetadata, UpdateReason.ChildDeleted, null, null, false);
                OnAfterChildRemoved(child, indexInParent);
            }

            /// <summary>
            /// Reports a client action's change as ChildUpdated, then calls the update hook.
            /// </summary>
            void IParent<NRFlows.ClientScreenActionFlow>.OnChildUpdate(NRFlows.ClientScreenActionFlow child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking)
            {
                OnCollectionUpdate(ClientActionsCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
                OnAfterChildUpdated(child);
            }

            CollectionMetadata IParent<NRFlows.ClientScreenActionFlow>.GetChildCollectionMetadata(NRFlows.ClientScreenActionFlow child)
            {
                return ClientActionsCollectionMetadata;
            }

            ISSCollection<NRFlows.ClientScreenActionFlow> IParent<NRFlows.ClientScreenActionFlow>.GetChildCollection(NRFlows.ClientScreenActionFlow child)
            {
                // Returns the ClientActions property as this child's collection.
                return ClientActions;
            }
            #endregion


            #region ScriptDependencies

            /// <summary>
            /// Ordered sequence of script dependencies, handled like input parameters so that
            /// removal can report a position.
            /// </summary>
            private ISSSequence<ScriptDependency> _scriptDependencies = Collections.EmptySequence<ScriptDependency>();

            /// <summary>
            /// Shared static delegate returning a node's script-dependency sequence.
            /// </summary>
            private static Func<NRNodes.AbstractWebInteractiveContentNode, ISSSequence<ScriptDependency>> _scriptDependenciesGetter = obj => obj._scriptDependencies;

            /// <summary>
            /// Replaces the script-dependency sequence reference without notification.
            /// </summary>
            private static Action<NRNodes.AbstractWebInteractiveContentNode, ISSSequence<ScriptDependency>> _scriptDependenciesSetter = (obj, val) => obj._scriptDependencies = val;

            #endregion


            #region ScriptDependencies collection metadata


            /// <summary>
            /// Metadata for the script dependencies, with its own flag pattern and the
            /// ScriptDependency Kind type.
            /// </summary>
            public static CollectionMetadata ScriptDependenciesCollectionMetadata = new CollectionMetadata(BridaNia.Model.Implementation.CollectionIndex.ScriptDependencies, "ScriptDependencies", false, false, true, false, false, false, false, null, "All", false, typeof(ScriptDependency.Kind), false, false, false, false, false, true, false, false, false, false);

            /// <summary>
            /// Adds a script dependency inside the scope-cache change, then raises the added hook
            /// and the ChildCreated update.
            /// </summary>
            void IParent<ScriptDependency>.AddChild(ScriptDependency child, bool isLazyLoading)
            {
                OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, delegate
                {
                    // Initialization is repeated on every add, and its result is always stored
                    // back.
                    _scriptDependencies = Collections.Initialize(_scriptDependencies, this, ScriptDependenciesCollectionMetadata);
                    _scriptDependencies.Add(child).AndCheckResult();
                });
                OnAfterChildAdded(child);
                OnCollectionUpdate(ScriptDependenciesCollectionMetadata, UpdateReason.ChildCreated, null, null, false);
            }

            /// <summary>
            /// Removes a script dependency by position and reports that position.
            /// </summary>
            void IParent<ScriptDependency>.RemoveChild(ScriptDependency child)
            {
                // The position is captured and checked before removal so it can be reported
                // afterwards. For example, removing the first dependency reports 0.
                int indexInParent = _scriptDependencies.IndexOf(child).AndCheckResult();
                OwnerESpace.DoModelChangeAffectingScopeCaches(false, delegate
                {
                    _scriptDependencies.RemoveAt(indexInParent);
                });
                // The collection update is raised before the removed hook, the same order as every
                // other RemoveChild here.
                OnCollectionUpdate(ScriptDependenciesCollectionMetadata, UpdateReason.ChildDeleted, null, null, false);
                OnAfterChildRemoved(child, indexInParent);
            }

            /// <summary>
            /// Reports a script dependency's change as ChildUpdated, then calls the update hook.
            /// </summary>
            void IParent<ScriptDependency>.OnChildUpdate(ScriptDependency child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking)
            {
                OnCollectionUpdate(ScriptDependenciesCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
                OnAfterChildUpdated(child);
            }

            CollectionMetadata IParent<ScriptDependency>.GetChildCollectionMetadata(ScriptDependency child)
            {
                return ScriptDependenciesCollectionMetadata;
            }

            ISSCollection<ScriptDependency> IParent<ScriptDependency>.GetChildCollection(ScriptDependency child)
            {
                // Returns the ScriptDependencies property as the child's collection.
                return ScriptDependencies;
            }
            #endregion


            /// <summary>
            /// The checks run in a fixed order and the first match wins. Most compare against a
            /// kind's singleton Instance by reference, but data sets use a type test on
            /// AbstractNodeKind, so moving that test ahead of or behind the action checks would
            /// change the result for any kind that matches both. Kinds that match nothing go to the
            /// base class.
            /// </summary>
            public override CollectionMetadata GetChildCollectionMetadataForKind(AbstractObjectKind kind)
            {
                if (ReferenceEquals(kind, NREvents.AbstractLifecycleEventKind<NREvents.OnInitialize.Kind>.Instance)) { return OnInitializeCollectionMetadata; }
                if (ReferenceEquals(kind, NREvents.AbstractLifecycleEventKind<NREvents.OnReady.Kind>.Instance)) { return OnReadyCollectionMetadata; }
                if (ReferenceEquals(kind, NREvents.AbstractLifecycleEventKind<NREvents.OnRender.Kind>.Instance)) { return OnRenderCollectionMetadata; }
                if (ReferenceEquals(kind, NREvents.AbstractLifecycleEventKind<NREvents.OnDestroy.Kind>.Instance)) { return OnDestroyCollectionMetadata; }
                if (ReferenceEquals(kind, Variables.AbstractSerializableInputParameterKind<Variables.SerializableInputParameter.Kind>.Instance)) { return InputParametersCollectionMetadata; }
                if (kind is AbstractNodeKind) { return ScreenDataSetsCollectionMetadata; }
                if (ReferenceEquals(kind, NRFlows.AbstractServerScreenActionFlowKind<NRFlows.DataScreenActionFlow.Kind>.Instance)) { return DataActionsCollectionMetadata; }
                if (ReferenceEquals(kind, NRFlows.AbstractClientScreenActionFlowKind<NRFlows.ClientScreenActionFlow.Kind>.Instance)) { return ClientActionsCollectionMetadata; }
                if (ReferenceEquals(kind, AbstractScriptDependencyKind<ScriptDependency.Kind>.Instance)) { return ScriptDependenciesCollectionMetadata; }
                return base.GetChildCollectionMetadataForKind(kind);
            }

            /// <summary>
            /// Each typed parent goes through an explicit cast to IParent&lt;AbstractNode&gt;. A
            /// non-null parent that does not implement that interface throws InvalidCastException
            /// at runtime.
            /// </summary>
            protected AbstractWebInteractiveContentNode(AbstractEntity parent, string name) : this((IParent<AbstractNode>)(parent), name) {}

            protected AbstractWebInteractiveContentNode(AbstractFlow parent, string name) : this((IParent<AbstractNode>)(parent), name) {}

            protected AbstractWebInteractiveContentNode(AbstractWebInteractiveContentNode parent, string name) : this((IParent<AbstractNode>)(parent), name) {}

            /// <summary>
            /// Resets the five collections to empty placeholders, which the field initializers also
            /// do, and leaves the lifecycle slots null until OnAfterInit runs.
            /// </summary>
            protected AbstractWebInteractiveContentNode(IParent<AbstractNode> parent, string name) : base(parent, name)
            {
                _inputParameters = Collections.EmptySequence<Variables.SerializableInputParameter>();
                _screenDataSets = Collections.EmptyCollection<AbstractNode>();
                _dataActions = Collections.EmptyCollection<NRFlows.DataScreenActionFlow>();
                _clientActions = Collections.EmptyCollection<NRFlows.ClientScreenActionFlow>();
                _scriptDependencies = Collections.EmptySequence<ScriptDependency>();
                // Enter and exit are paired through try/finally, so the write lock is released
                // even if the block throws.
                EnterWriteLock();
                try
                {
                }
                finally
                {
                    ExitWriteLock();
                }
            }

			/// <summary>
			/// Runs base initialization first, then constructs the four lifecycle events with this
			/// node as their parent.
			/// </summary>
			public override void OnAfterInit()
			{
				base.OnAfterInit();
				//Create lifecycle events in a default state, so that events exist in all cases.
				new NREvents.OnInitialize(this);
				new NREvents.OnReady(this);
				new NREvents.OnRender(this);
				new NREvents.OnDestroy(this);
			}

            /// <summary>
            /// Builds the node from a key alone. There is no parent, no name and no write lock;
            /// only the collections are reset to empty.
            /// </summary>
            protected AbstractWebInteractiveContentNode(ObjectKey key) : base(key)
            {
                _inputParameters = Collections.EmptySequence<Variables.SerializableInputParameter>();
                _screenDataSets = Collections.EmptyCollection<AbstractNode>();
                _dataActions = Collections.EmptyCollection<NRFlows.DataScreenActionFlow>();
                _clientActions = Collections.EmptyCollection<NRFlows.ClientScreenActionFlow>();
                _scriptDependencies = Collections.EmptySequence<ScriptDependency>();
            }

            /// <summary>
            /// Same as the parent-and-name constructor, with an explicit key passed to the base;
            /// the collections are reset and the write lock is taken and released through
            /// try/finally.
            /// </summary>
            protected internal AbstractWebInteractiveContentNode(IParent<AbstractNode> parent, ObjectKey key, string name) : base(parent, key, name)
            {
                _inputParameters = Collections.EmptySequence<Variables.SerializableInputParameter>();
                _screenDataSets = Collections.EmptyCollection<AbstractNode>();
                _dataActions = Collections.EmptyCollection<NRFlows.DataScreenActionFlow>();
                _clientActions = Collections.EmptyCollection<NRFlows.ClientScreenActionFlow>();
                _scriptDependencies = Collections.EmptySequence<ScriptDependency>();
                // The lock is entered only after the fields are reset, and the finally block
                // ensures ExitWriteLock always runs.
                EnterWriteLock();
                try
                {
                }
                finally
                {
                    ExitWriteLock();
                }
            }

        }
    }
}
