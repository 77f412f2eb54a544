/*
 * Routes this web block's six child slots through the model's generic child-collection protocol,
 * and hands every other collection index or kind to the base class. The six slots are reference
 * parameters, custom runtime properties, custom events, and the single-valued valid runtime
 * property, on-submit action and on-render JavaScript. The three multi-item slots are held in
 * collections. The three single-item slots are held in plain properties that are wrapped into
 * sequences with ToSSSequence whenever a collection view is asked for. Each typed IParent
 * implementation changes its slot inside OwnerESpace.DoModelChangeAffectingScopeCaches and then
 * raises the after-child and collection-update notifications. While loading,
 * InitializeCollectionDuringLoad replaces the storage of the multi-item slots with newly sized
 * collections and carries over any items already present.
 */
#pragma warning disable 639     // silence "Documentation-comment warnings" as we are using pre-documented loc() and loc-id() tags to control the XML comment generation

using ServiceStudio.WeakReferences;
using ServiceStudio.Serialization;
using ServiceStudio.Model;
using ServiceStudio.Common;
using ServiceStudio.Undo;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.CopyPaste;
using ServiceStudio.Common.FeatureManagement;
using BridaNia.Model;
using BridaNia.Model.Implementation;
using System;
using System.Collections.Generic;
using System.Linq;
using BridaNia.RuntimeCommon;

namespace ServiceStudio.Model
{
    public static partial class Nodes
    {
        /// <summary>
        ///     A web block is a UI fragment as defined in the user interface modeling. The properties of this class encompass to general
        ///     and core properties of web blocks. Like every other node in the behaviour model it has all properties of the abstract node.
        /// </summary>
        public sealed partial class WebBlock : AbstractWebInteractiveContentNode
                                             , ServiceStudio.Model.Interfaces.IServerWebBlock
                                             , ServiceStudio.PluginAPI.Model.UI.IWebBlock
                                             , ServiceStudio.Model.Interfaces.INodeWithFlowInNameUsedInReference
                                             , ServiceStudio.Model.Interfaces.IObjectWithUnusedParametersWarning, ServiceStudio.Model.Interfaces.IParent<Flows.OnSubmitAction>, ServiceStudio.Model.Interfaces.IParent<RichJavaScript>, ServiceStudio.Model.Interfaces.IParent<Variables.CustomRuntimeProperty>, ServiceStudio.Model.Interfaces.IParent<Variables.ReferenceParameter>, ServiceStudio.Model.Interfaces.IParent<Variables.ValidRuntimeProperty>, ServiceStudio.Model.Interfaces.IParent<WebBlockCustomEvent>
        {
            //
            // Collection accessors
            //

            #region Collection accessors

            public override bool AcceptsKindInCollection(CollectionIndex collectionIndex, AbstractObjectKind childKind)
            {
                // Both tests must pass. The kind must be the exact singleton instance for that
                // slot, compared by reference identity rather than by type compatibility, and the
                // kind itself must report that it is allowed in this block. For example, offering
                // the custom-runtime-property kind for the ReferenceParameters index returns false
                // without calling IsAllowedIn. Indexes not listed here are answered by the base
                // class.
                switch (collectionIndex)
                {
                    case CollectionIndex.ReferenceParameters:
                        return ReferenceEquals(childKind, Variables.AbstractReferenceParameterKind<Variables.ReferenceParameter.Kind>.Instance) && childKind.IsAllowedIn(this);
                    case CollectionIndex.CustomRuntimeProperties:
                        return ReferenceEquals(childKind, Variables.AbstractCustomRuntimePropertyKind<Variables.CustomRuntimeProperty.Kind>.Instance) && childKind.IsAllowedIn(this);
                    case CollectionIndex.ValidRuntimeProperty:
                        return ReferenceEquals(childKind, Variables.AbstractValidRuntimePropertyKind<Variables.ValidRuntimeProperty.Kind>.Instance) && childKind.IsAllowedIn(this);
                    case CollectionIndex.OnSubmitAction:
                        return ReferenceEquals(childKind, Flows.AbstractContentNodeActionFlowKind<Flows.OnSubmitAction.Kind>.Instance) && childKind.IsAllowedIn(this);
                    case CollectionIndex.OnRenderJavascript:
                        return ReferenceEquals(childKind, AbstractObjectKind<RichJavaScript.Kind>.Instance) && childKind.IsAllowedIn(this);
                    case CollectionIndex.CustomEvents:
                        return ReferenceEquals(childKind, AbstractCustomEventKind<WebBlockCustomEvent.Kind>.Instance) && childKind.IsAllowedIn(this);
                    default:
                        return base.AcceptsKindInCollection(collectionIndex, childKind);
                }
            }

            [ReferencesNullability(NullabilityReferencesUsage.CanProduceNull)]
            protected override ISSCollection TryGetChildCollection(CollectionIndex collectionIndex, bool skipUnloadedObjects)
            {
                // Returns the stored collection for the three multi-item slots and, for the three
                // single-item slots, a sequence built from the property value, so callers can
                // treat both shapes alike. The skipUnloadedObjects flag only reaches the
                // base-class lookup. As the attribute declares, the result can be null.
                switch (collectionIndex)
                {
                    case CollectionIndex.ReferenceParameters:
                        return _referenceParameters;
                    case CollectionIndex.CustomRuntimeProperties:
                        return _customRuntimeProperties;
                    case CollectionIndex.ValidRuntimeProperty:
                        // A single-item slot is exposed through ToSSSequence;
                        // ChildCollectionIsEmpty treats a null property as the empty case for the
                        // same slot.
                        return _validRuntimeProperty.ToSSSequence();
                    case CollectionIndex.OnSubmitAction:
                        return _onSubmitAction.ToSSSequence();
                    case CollectionIndex.OnRenderJavascript:
                        return _onRenderJavascript.ToSSSequence();
                    case CollectionIndex.CustomEvents:
                        return _customEvents;
                    default:
                        return base.TryGetChildCollection(collectionIndex, skipUnloadedObjects);
                }
            }

            /// <summary>
            /// Gives a multi-item slot storage with room for capacity items. The three branches are
            /// identical apart from their field, item type and metadata. The single-item slots and
            /// any other index go to the base class.
            /// </summary>
            internal override void InitializeCollectionDuringLoad(CollectionIndex collectionIndex, int capacity)
            {
                switch (collectionIndex)
                {
                    case CollectionIndex.ReferenceParameters:
                        // The feature flag sets how strict the debug check is. With the flag off,
                        // the current collection must be read-only. With it on, a writable
                        // collection is also accepted if this index may contain system objects.
                        if (!FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly)
                        {
                            global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(_referenceParameters.IsReadOnly);
                        }
                        else
                        {
                            global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(_referenceParameters.IsReadOnly || collectionIndex.MayContainSystemObjects());
                        }
                        // An empty current collection is simply replaced by a new sequence sized
                        // to capacity.
                        if (_referenceParameters.IsEmpty())
                        {
                            _referenceParameters = Collections.CreateSSSequence<Variables.ReferenceParameter>(this, ReferenceParametersCollectionMetadata, capacity);
                        }
                        else
                        {
                            // A non-empty collection at this point is expected to hold only items
                            // from the system structure, and the debug check asserts this before
                            // those items are carried over.
                            global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(_referenceParameters.All(x => x.FromSystemStructure));
                            var previousCollection = _referenceParameters;
                            // Room is reserved for the kept items plus the requested capacity.
                            // With capacity 3 and two existing system items, the new sequence is
                            // created with capacity 5. AddAll then places the two kept items into
                            // it before anything else is added.
                            _referenceParameters = Collections.CreateSSSequence<Variables.ReferenceParameter>(this, ReferenceParametersCollectionMetadata, capacity + previousCollection.Count);
                            _referenceParameters.AddAll(previousCollection);
                        }
                        break;
                    case CollectionIndex.CustomRuntimeProperties:
                        if (!FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly)
                        {
                            global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(_customRuntimeProperties.IsReadOnly);
                        }
                        else
                        {
                            global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(_customRuntimeProperties.IsReadOnly || collectionIndex.MayContainSystemObjects());
                        }
                        // Same replace-or-carry-over steps as for reference parameters, except
                        // that custom runtime properties are held in a collection created by
                        // CreateSSCollection rather than a sequence.
                        if (_customRuntimeProperties.IsEmpty())
                        {
                            _customRuntimeProperties = Collections.CreateSSCollection<Variables.CustomRuntimeProperty>(this, CustomRuntimePropertiesCollectionMetadata, capacity);
                        }
                        else
                        {
                            global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(_customRuntimeProperties.All(x => x.FromSystemStructure));
                            var previousCollection = _customRuntimeProperties;
                            // Capacity again covers the kept system items plus the requested
                            // amount, so two kept items and capacity 4 give a collection sized 6.
                            _customRuntimeProperties = Collections.CreateSSCollection<Variables.CustomRuntimeProperty>(this, CustomRuntimePropertiesCollectionMetadata, capacity + previousCollection.Count);
                            _customRuntimeProperties.AddAll(previousCollection);
                        }
                        break;
                    case CollectionIndex.CustomEvents:
                        if (!FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly)
                        {
                            global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(_customEvents.IsReadOnly);
                        }
                        else
                        {
                            global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(_customEvents.IsReadOnly || collectionIndex.MayContainSystemObjects());
                        }
                        // Custom events follow the same steps, also using CreateSSCollection.
                        if (_customEvents.IsEmpty())
                        {
                            _customEvents = Collections.CreateSSCollection<WebBlockCustomEvent>(this, CustomEventsCollectionMetadata, capacity);
                        }
                        else
                        {
                            global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(_customEvents.All(x => x.FromSystemStructure));
                            var previousCollection = _customEvents;
                            _customEvents = Collections.CreateSSCollection<WebBlockCustomEvent>(this, CustomEventsCollectionMetadata, capacity + previousCollection.Count);
                            _customEvents.AddAll(previousCollection);
                        }
                        break;
                    default:
                        base.InitializeCollectionDuringLoad(collectionIndex, capacity);
                        break;
                }
            }

            /// <summary>
            /// A multi-item slot is empty when its collection reports IsEmpty. A single-item slot
            /// is empty exactly when its property is null.
            /// </summary>
            public override bool ChildCollectionIsEmpty(CollectionIndex collectionIndex)
            {
                switch (collectionIndex)
                {
                    case CollectionIndex.ReferenceParameters:
                        return ReferenceParameters.IsEmpty();
                    case CollectionIndex.CustomRuntimeProperties:
                        return CustomRuntimeProperties.IsEmpty();
                    case CollectionIndex.ValidRuntimeProperty:
                        return ValidRuntimeProperty == null;
                    case CollectionIndex.OnSubmitAction:
                        return OnSubmitAction == null;
                    case CollectionIndex.OnRenderJavascript:
                        return OnRenderJavascript == null;
                    case CollectionIndex.CustomEvents:
                        return CustomEvents.IsEmpty();
                    default:
                        return base.ChildCollectionIsEmpty(collectionIndex);
                }
            }
            #endregion

            #region ReferenceParameter

            [NullabilityMethods(NullabilityInvocationsUsage.MustContainOnlyObjectsFromNonNullableCollections)]
            void ServiceStudio.Model.Interfaces.IParent<Variables.ReferenceParameter>.AddChild(Variables.ReferenceParameter child, bool isLazyLoading)
            {
                // The collection is prepared and the child appended inside the
                // DoModelChangeAffectingScopeCaches callback, with isLazyLoading forwarded. The
                // notifications below run only after that call returns.
                OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () =>
                {
                    // Add is always called on the collection returned by Collections.Initialize.
                    // That call receives the current value, this block and the slot metadata, and
                    // its result is stored back into the property first.
                    ReferenceParameters = Collections.Initialize<Variables.ReferenceParameter>(ReferenceParameters, this, ReferenceParametersCollectionMetadata);
                    // The result of Add goes to AndCheckResult instead of being discarded.
                    ReferenceParameters.Add(child).AndCheckResult();
                });
                // When a child is added, OnAfterChildAdded runs before the ChildCreated collection
                // update. The remove methods use the reverse order, with the collection update
                // first.
                OnAfterChildAdded(child);
                OnCollectionUpdate(ReferenceParametersCollectionMetadata, UpdateReason.ChildCreated, null, null, false);
            }

            void ServiceStudio.Model.Interfaces.IParent<Variables.ReferenceParameter>.RemoveChild(Variables.ReferenceParameter child)
            {
                // The position is looked up and checked before removal, because it cannot be found
                // afterwards, and it is then passed to OnAfterChildRemoved. This is the only
                // remove method here that reports a real index; every other slot passes -1.
                int indexInParent = ReferenceParameters.IndexOf(child).AndCheckResult();
                OwnerESpace.DoModelChangeAffectingScopeCaches(false, () =>
                {
                    // RemoveAt uses the index found above, so the collection is not searched for
                    // the child a second time.
                    ReferenceParameters.RemoveAt(indexInParent);
                });
                // Deletion and creation notifications carry no change metadata or owner and never
                // ignore change tracking; only OnChildUpdate forwards such values.
                OnCollectionUpdate(ReferenceParametersCollectionMetadata, UpdateReason.ChildDeleted, null, null, false);
                OnAfterChildRemoved(child, indexInParent);
            }

            void ServiceStudio.Model.Interfaces.IParent<Variables.ReferenceParameter>.OnChildUpdate(Variables.ReferenceParameter child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking)
            {
                // A child's change is passed up as a ChildUpdated change of its slot. It keeps the
                // child's original metadata, that metadata's owner and the ignoreChangeTracking
                // flag, and only then does OnAfterChildUpdated run.
                OnCollectionUpdate(ReferenceParametersCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
                OnAfterChildUpdated(child);
            }

            CollectionMetadata ServiceStudio.Model.Interfaces.IParent<Variables.ReferenceParameter>.GetChildCollectionMetadata(Variables.ReferenceParameter child)
            {
                // Every child of this type belongs to the same slot, so the argument is not
                // inspected; GetChildCollection below does the same.
                return ReferenceParametersCollectionMetadata;
            }

            [ReferencesNullability(NullabilityReferencesUsage.CanProduceNull)]
            ISSCollection<Variables.ReferenceParameter> ServiceStudio.Model.Interfaces.IParent<Variables.ReferenceParameter>.GetChildCollection(Variables.ReferenceParameter child)
            {
                return ReferenceParameters;
            }
            #endregion

            #region CustomRuntimeProperty

            [NullabilityMethods(NullabilityInvocationsUsage.MustContainOnlyObjectsFromNonNullableCollections)]
            void ServiceStudio.Model.Interfaces.IParent<Variables.CustomRuntimeProperty>.AddChild(Variables.CustomRuntimeProperty child, bool isLazyLoading)
            {
                // Same add steps as for reference parameters, applied to the custom runtime
                // property collection.
                OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () =>
                {
                    CustomRuntimeProperties = Collections.Initialize<Variables.CustomRuntimeProperty>(CustomRuntimeProperties, this, CustomRuntimePropertiesCollectionMetadata);
                    CustomRuntimeProperties.Add(child).AndCheckResult();
                });
                OnAfterChildAdded(child);
                OnCollectionUpdate(CustomRuntimePropertiesCollectionMetadata, UpdateReason.ChildCreated, null, null, false);
            }

            void ServiceStudio.Model.Interfaces.IParent<Variables.CustomRuntimeProperty>.RemoveChild(Variables.CustomRuntimeProperty child)
            {
                // Removal here is by identity through Remove, so no position is known and -1 is
                // reported to OnAfterChildRemoved.
                int indexInParent = -1;
                OwnerESpace.DoModelChangeAffectingScopeCaches(false, () =>
                {
                    // The result of Remove, rather than a located index, goes to AndCheckResult.
                    CustomRuntimeProperties.Remove(child).AndCheckResult();
                });
                OnCollectionUpdate(CustomRuntimePropertiesCollectionMetadata, UpdateReason.ChildDeleted, null, null, false);
                OnAfterChildRemoved(child, indexInParent);
            }

            void ServiceStudio.Model.Interfaces.IParent<Variables.CustomRuntimeProperty>.OnChildUpdate(Variables.CustomRuntimeProperty child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking)
            {
                OnCollectionUpdate(CustomRuntimePropertiesCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
                OnAfterChildUpdated(child);
            }

            CollectionMetadata ServiceStudio.Model.Interfaces.IParent<Variables.CustomRuntimeProperty>.GetChildCollectionMetadata(Variables.CustomRuntimeProperty child)
            {
                return CustomRuntimePropertiesCollectionMetadata;
            }

            [ReferencesNullability(NullabilityReferencesUsage.CanProduceNull)]
            ISSCollection<Variables.CustomRuntimeProperty> ServiceStudio.Model.Interfaces.IParent<Variables.CustomRuntimeProperty>.GetChildCollection(Variables.CustomRuntimeProperty child)
            {
                return CustomRuntimeProperties;
            }
            #endregion

            #region ValidRuntimeProperty

            void ServiceStudio.Model.Interfaces.IParent<Variables.ValidRuntimeProperty>.AddChild(Variables.ValidRuntimeProperty child, bool isLazyLoading)
            {
                OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () =>
                {
                    // This slot holds at most one item. MustNotBeSet checks that the slot is still
                    // empty before the child is stored, so adding a second item while one is
                    // present fails that check instead of quietly replacing the first.
                    ValidRuntimeProperty.MustNotBeSet();
                    ValidRuntimeProperty = child;
                });
                OnAfterChildAdded(child);
                OnCollectionUpdate(ValidRuntimePropertyCollectionMetadata, UpdateReason.ChildCreated, null, null, false);
            }

            void ServiceStudio.Model.Interfaces.IParent<Variables.ValidRuntimeProperty>.RemoveChild(Variables.ValidRuntimeProperty child)
            {
                // There is no collection behind a single-item slot, so no position exists and -1
                // is reported.
                int indexInParent = -1;
                OwnerESpace.DoModelChangeAffectingScopeCaches(false, () =>
                {
                    // The slot must currently hold a value. The child argument is not compared
                    // with that value; the property is simply cleared.
                    ValidRuntimeProperty.MustBeSet();
                    ValidRuntimeProperty = null;
                });
                OnCollectionUpdate(ValidRuntimePropertyCollectionMetadata, UpdateReason.ChildDeleted, null, null, false);
                OnAfterChildRemoved(child, indexInParent);
            }

            void ServiceStudio.Model.Interfaces.IParent<Variables.ValidRuntimeProperty>.OnChildUpdate(Variables.ValidRuntimeProperty child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking)
            {
                OnCollectionUpdate(ValidRuntimePropertyCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
                OnAfterChildUpdated(child);
            }

            CollectionMetadata ServiceStudio.Model.Interfaces.IParent<Variables.ValidRuntimeProperty>.GetChildCollectionMetadata(Variables.ValidRuntimeProperty child)
            {
                return ValidRuntimePropertyCollectionMetadata;
            }

            [ReferencesNullability(NullabilityReferencesUsage.CanProduceNull | NullabilityReferencesUsage.ReadOnly)]
            ISSCollection<Variables.ValidRuntimeProperty> ServiceStudio.Model.Interfaces.IParent<Variables.ValidRuntimeProperty>.GetChildCollection(Variables.ValidRuntimeProperty child)
            {
                // A null property yields an empty view through ToSSSequence. The attribute marks
                // the result as read-only and possibly null, so changes to the slot go through
                // AddChild and RemoveChild.
                return ValidRuntimeProperty.ToSSSequence();
            }

            #endregion

            #region OnSubmitAction

            void ServiceStudio.Model.Interfaces.IParent<Flows.OnSubmitAction>.AddChild(Flows.OnSubmitAction child, bool isLazyLoading)
            {
                OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () =>
                {
                    // Same set-once rule as the valid runtime property: an on-submit action can
                    // only be stored in an empty slot.
                    OnSubmitAction.MustNotBeSet();
                    OnSubmitAction = child;
                });
                OnAfterChildAdded(child);
                OnCollectionUpdate(OnSubmitActionCollectionMetadata, UpdateReason.ChildCreated, null, null, false);
            }

            void ServiceStudio.Model.Interfaces.IParent<Flows.OnSubmitAction>.RemoveChild(Flows.OnSubmitAction child)
            {
                int indexInParent = -1;
                OwnerESpace.DoModelChangeAffectingScopeCaches(false, () =>
                {
                    // The slot is cleared after checking that it is set, and the notifications
                    // then report -1 as the index.
                    OnSubmitAction.MustBeSet();
                    OnSubmitAction = null;
                });
                OnCollectionUpdate(OnSubmitActionCollectionMetadata, UpdateReason.ChildDeleted, null, null, false);
                OnAfterChildRemoved(child, indexInParent);
            }

            void ServiceStudio.Model.Interfaces.IParent<Flows.OnSubmitAction>.OnChildUpdate(Flows.OnSubmitAction child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking)
            {
                OnCollectionUpdate(OnSubmitActionCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
                OnAfterChildUpdated(child);
            }

            CollectionMetadata ServiceStudio.Model.Interfaces.IParent<Flows.OnSubmitAction>.GetChildCollectionMetadata(Flows.OnSubmitAction child)
            {
                return OnSubmitActionCollectionMetadata;
            }

            [ReferencesNullability(NullabilityReferencesUsage.CanProduceNull | NullabilityReferencesUsage.ReadOnly)]
            ISSCollection<Flows.OnSubmitAction> ServiceStudio.Model.Interfaces.IParent<Flows.OnSubmitAction>.GetChildCollection(Flows.OnSubmitAction child)
            {
                // Wraps the single on-submit action, or its absence, as a sequence for callers
                // that work on collections.
                return OnSubmitAction.ToSSSequence();
            }

            #endregion

            #region RichJavaScript

            void ServiceStudio.Model.Interfaces.IParent<RichJavaScript>.AddChild(RichJavaScript child, bool isLazyLoading)
            {
                OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () =>
                {
                    // The on-render JavaScript slot follows the same pattern: it must be empty
                    // before it is set and filled before it is cleared.
                    OnRenderJavascript.MustNotBeSet();
                    OnRenderJavascript = child;
                });
                OnAfterChildAdded(child);
                OnCollectionUpdate(OnRenderJavascriptCollectionMetadata, UpdateReason.ChildCreated, null, null, false);
            }

            void ServiceStudio.Model.Interfaces.IParent<RichJavaScript>.RemoveChild(RichJavaScript child)
            {
                int indexInParent = -1;
                OwnerESpace.DoModelChangeAffectingScopeCaches(false, () =>
                {
                    // Clearing does not check that the given child is the stored script; whatever
                    // is stored is dropped.
                    OnRenderJavascript.MustBeSet();
                    OnRenderJavascript = null;
                });
                OnCollectionUpdate(OnRenderJavascriptCollectionMetadata, UpdateReason.ChildDeleted, null, null, false);
                OnAfterChildRemoved(child, indexInParent);
            }

            void ServiceStudio.Model.Interfaces.IParent<RichJavaScript>.OnChildUpdate(RichJavaScript child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking)
            {
                OnCollectionUpdate(OnRenderJavascriptCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
                OnAfterChildUpdated(child);
            }

            CollectionMetadata ServiceStudio.Model.Interfaces.IParent<RichJavaScript>.GetChildCollectionMetadata(RichJavaScript child)
            {
                return OnRenderJavascriptCollectionMetadata;
            }

            [ReferencesNullability(NullabilityReferencesUsage.CanProduceNull | NullabilityReferencesUsage.ReadOnly)]
            ISSCollection<RichJavaScript> ServiceStudio.Model.Interfaces.IParent<RichJavaScript>.GetChildCollection(RichJavaScript child)
            {
                // Wraps the single script, or its absence, as a sequence.
                return OnRenderJavascript.ToSSSequence();
            }

            #endregion

            #region WebBlockCustomEvent

            [NullabilityMethods(NullabilityInvocationsUsage.MustContainOnlyObjectsFromNonNullableCollections)]
            void ServiceStudio.Model.Interfaces.IParent<WebBlockCustomEvent>.AddChild(WebBlockCustomEvent child, bool isLazyLoading)
            {
                // Custom events are added with the same steps as the other multi-item slots:
                // prepare the collection, add and check, then notify.
                OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () =>
                {
                    CustomEvents = Collections.Initialize<WebBlockCustomEvent>(CustomEvents, this, CustomEventsCollectionMetadata);
                    CustomEvents.Add(child).AndCheckResult();
                });
                OnAfterChildAdded(child);
                OnCollectionUpdate(CustomEventsCollectionMetadata, UpdateReason.ChildCreated, null, null, false);
            }

            void ServiceStudio.Model.Interfaces.IParent<WebBlockCustomEvent>.RemoveChild(WebBlockCustomEvent child)
            {
                // As with custom runtime properties, removal by identity leaves the reported index
                // at -1.
                int indexInParent = -1;
                OwnerESpace.DoModelChangeAffectingScopeCaches(false, () =>
                {
                    CustomEvents.Remove(child).AndCheckResult();
                });
                OnCollectionUpdate(CustomEventsCollectionMetadata, UpdateReason.ChildDeleted, null, null, false);
                OnAfterChildRemoved(child, indexInParent);
            }

            void ServiceStudio.Model.Interfaces.IParent<WebBlockCustomEvent>.OnChildUpdate(WebBlockCustomEvent child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking)
            {
                OnCollectionUpdate(CustomEventsCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
                OnAfterChildUpdated(child);
            }

            CollectionMetadata ServiceStudio.Model.Interfaces.IParent<WebBlockCustomEvent>.GetChildCollectionMetadata(WebBlockCustomEvent child)
            {
                return CustomEventsCollectionMetadata;
            }

            [ReferencesNullability(NullabilityReferencesUsage.CanProduceNull)]
            ISSCollection<WebBlockCustomEvent> ServiceStudio.Model.Interfaces.IParent<WebBlockCustomEvent>.GetChildCollection(WebBlockCustomEvent child)
            {
                return CustomEvents;
            }
            #endregion

            [ReferencesNullability(NullabilityReferencesUsage.CanProduceNull)]
            public override CollectionMetadata GetChildCollectionMetadataForKind(AbstractObjectKind kind)
            {
                // Maps a kind singleton to its slot metadata, using the same identity tests as
                // AcceptsKindInCollection. The six kinds are tested in turn, and everything else
                // falls back to the base class, whose answer may be null as the attribute
                // declares.
                if (ReferenceEquals(kind, Variables.AbstractReferenceParameterKind<Variables.ReferenceParameter.Kind>.Instance))
                {
                    return ReferenceParametersCollectionMetadata;
                }
                else if (ReferenceEquals(kind, Variables.AbstractCustomRuntimePropertyKind<Variables.CustomRuntimeProperty.Kind>.Instance))
                {
                    return CustomRuntimePropertiesCollectionMetadata;
                }
                else if (ReferenceEquals(kind, Variables.AbstractValidRuntimePropertyKind<Variables.ValidRuntimeProperty.Kind>.Instance))
                {
                    return ValidRuntimePropertyCollectionMetadata;
                }
                else if (ReferenceEquals(kind, Flows.AbstractContentNodeActionFlowKind<Flows.OnSubmitAction.Kind>.Instance))
                {
                    return OnSubmitActionCollectionMetadata;
                }
                else if (ReferenceEquals(kind, AbstractObjectKind<RichJavaScript.Kind>.Instance))
                {
                    return OnRenderJavascriptCollectionMetadata;
                }
                else if (ReferenceEquals(kind, AbstractCustomEventKind<WebBlockCustomEvent.Kind>.Instance))
                {
                    return CustomEventsCollectionMetadata;
                }
                // Any kind object other than the six singletons, even one describing a similar
                // child, is resolved by the base class.
                return base.GetChildCollectionMetadataForKind(kind);
            }

            public bool IsNotAjaxSelfRefreshableDefaultValue
            {
                // A fixed value: every web block reports false here, whatever its own settings
                // are.
                get { return false; }
            }

            public bool IncludeRuntimeJavascriptDefaultValue
            {
                // Also fixed at false for every web block and independent of instance state.
                get { return false; }
            }
        }
    }
}
