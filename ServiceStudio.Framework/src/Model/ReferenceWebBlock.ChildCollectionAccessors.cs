/*
 * Routes the generic child-collection operations of a reference web block to its concrete child
 * fields, keyed by CollectionIndex. These operations are: which child kinds a collection accepts,
 * which collection backs an index, how collections are sized during load, and whether a collection
 * is empty. Any index not matched here falls through to the base class. The explicit IParent
 * implementations add, remove and update children of each type. Each wraps the actual mutation in
 * OwnerESpace.DoModelChangeAffectingScopeCaches and then raises OnCollectionUpdate together with
 * the matching OnAfter hook. ValidRuntimeProperty, JavaScript, StyleSheet and OnRenderJavascript
 * are single nullable slots, exposed as one-element or empty sequences through ToSSSequence.
 */
using System.Collections.Generic;
using System.Linq;
using C5;
using BridaNia.Model.Implementation;
using ServiceStudio.Commands;
using ServiceStudio.CopyPaste;
using ServiceStudio.Import;
using static ServiceStudio.Model.Variables;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.Properties;
using ServiceStudio.WeakReferences;
using ServiceStudio.DragDrop;
using SkiaSharp;
using ServiceStudio.PluginAPI.DragDrop;
using static ServiceStudio.Model.WebWidgets;
using ServiceStudio.ExpressionParser;
using ServiceStudio.PluginAPI.Commands;
using ServiceStudio.Common;
using System;
using System.Diagnostics.CodeAnalysis;
using BridaNia.RuntimeCommon;

namespace ServiceStudio.Model
{
    [SuppressMessage("Roslynator", "RCS1141:Add 'param' element to documentation comment.")]
    public sealed partial class ReferenceWebBlock
        : AbstractReferenceWebBlock,
        IReferenceWebBlock, IParent<JavaScript>, IParent<ReferenceCustomRuntimeProperty>, IParent<ReferenceReferenceParameter>, IParent<ReferenceSerializableInputParameter>, IParent<ReferenceValidRuntimeProperty>, IParent<ReferenceWebStyleSheet>
    {
        #region Children accessors
        
        /// <summary>
        /// States whether the specified child kind is allowed in a given collection.
        /// </summary>
        /// <param name="collectionIndex">Collection index.</param>
        /// <param name="childKind"/>
        public override bool AcceptsKindInCollection(CollectionIndex collectionIndex, AbstractObjectKind childKind)
        {
            // Both conditions must hold for every case: the kind must match the collection, and
            // the kind's own IsAllowedIn check must pass for this block. A matching kind can
            // therefore still be rejected.
            switch(collectionIndex)
            {
                case CollectionIndex.InputParameters:
                    // Equality against the Kind singleton accepts only exactly this kind, not any
                    // related kind.
                    return childKind == ReferenceSerializableInputParameter.Kind.Instance && childKind.IsAllowedIn(this);

                case CollectionIndex.ReferenceParameters:
                    return childKind == ReferenceReferenceParameter.Kind.Instance && childKind.IsAllowedIn(this);

                case CollectionIndex.CustomRuntimeProperties:
                    return childKind == ReferenceCustomRuntimeProperty.Kind.Instance && childKind.IsAllowedIn(this);

                case CollectionIndex.ValidRuntimeProperty:
                    return childKind == ReferenceValidRuntimeProperty.Kind.Instance && childKind.IsAllowedIn(this);

                case CollectionIndex.JavaScript:
                    return childKind == JavaScript.Kind.Instance && childKind.IsAllowedIn(this);

                case CollectionIndex.StyleSheet:
                    return childKind == ReferenceWebStyleSheet.Kind.Instance && childKind.IsAllowedIn(this);

                case CollectionIndex.ReferenceWidgets:
                    // This is the one case matched by type test rather than singleton equality.
                    // Any kind deriving from AbstractReferenceTopLevelWidgetKind is accepted, so
                    // new top-level widget kinds need no change here.
                    return childKind is AbstractReferenceTopLevelWidgetKind && childKind.IsAllowedIn(this);

                case CollectionIndex.CustomEvents:
                    return childKind == ReferenceWebBlockCustomEvent.Kind.Instance && childKind.IsAllowedIn(this);

                case CollectionIndex.OnRenderJavascript:
                    return childKind == RichJavaScript.Kind.Instance && childKind.IsAllowedIn(this);

                default:
                    // Unknown indexes are delegated, so the base class decides for collections
                    // this partial class does not own.
                    return base.AcceptsKindInCollection(collectionIndex, childKind);
            }
        }

        /// <summary>
        /// Retrieves a child collection by its collection index.
        /// </summary>
        /// <param name="collectionIndex">Collection index.</param>
        /// <param name="skipUnloadedObjects">To avoid revision issues, children that are still loading may be skipped.</param>
        protected override ISSCollection TryGetChildCollection(CollectionIndex collectionIndex, bool skipUnloadedObjects)
        {
            // The list-backed cases return the backing field itself, so callers see live contents.
            // The single-slot cases instead build a sequence view of the current value, which is
            // empty when the slot is null. skipUnloadedObjects is only forwarded to the base
            // class.
            switch(collectionIndex)
            {
                case CollectionIndex.InputParameters:
                    return _inputParameters;

                case CollectionIndex.ReferenceParameters:
                    return _referenceParameters;

                case CollectionIndex.CustomRuntimeProperties:
                    return _customRuntimeProperties;

                case CollectionIndex.ValidRuntimeProperty:
                    // A single-slot child is wrapped so callers can treat it like any other
                    // collection.
                    return _validRuntimeProperty.ToSSSequence();

                case CollectionIndex.JavaScript:
                    return _javaScript.ToSSSequence();

                case CollectionIndex.StyleSheet:
                    return _styleSheet.ToSSSequence();

                case CollectionIndex.ReferenceWidgets:
                    return _referenceWidgets;

                case CollectionIndex.CustomEvents:
                    return _customEvents;

                case CollectionIndex.OnRenderJavascript:
                    return _onRenderJavascript.ToSSSequence();

                default:
                    // Indexes without a local field, or handled by ancestors, are resolved by the
                    // base class.
                    return base.TryGetChildCollection(collectionIndex, skipUnloadedObjects);
            }
        }

        internal override void InitializeCollectionDuringLoad(CollectionIndex collectionIndex, int capacity)
        {
            // Loading prepares each list-backed collection with room for the expected count.
            // Single-slot indexes are not handled here and reach the base class through the
            // default case.
            switch(collectionIndex)
            {
                 case CollectionIndex.InputParameters:
                    // With the feature off, the field must still be the read-only placeholder.
                    // With it on, a writable collection is also tolerated for indexes whose
                    // MayContainSystemObjects is true.
                    if (!Common.FeatureManagement.FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly)
                    {
                        global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(_inputParameters.IsReadOnly);
                    }
                    else
                    {
                        global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(_inputParameters.IsReadOnly || collectionIndex.MayContainSystemObjects());
                    }

                    // The common path: nothing is present yet, so a fresh sequence sized exactly
                    // to capacity replaces the placeholder.
                    if (_inputParameters.IsEmpty())
                    {
                        _inputParameters = Collections.CreateSSSequence<ReferenceSerializableInputParameter>(this, InputParametersCollectionMetadata, capacity);
                        return;
                    }

                    // Anything already present before load must be a system-structure child. Only
                    // those are carried over by the rebuild below.
                    global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(_inputParameters.All(x => x.FromSystemStructure)); // This should only be reached if looking for system properties.

                    // The old collection is kept in a local because the field is reassigned on the
                    // next line, and its items must still be copied.
                    ISSSequence<ReferenceSerializableInputParameter> inputParameters = _inputParameters;

                    // Capacity covers both the incoming loaded items and the existing ones. For
                    // example, capacity 5 with 2 system parameters already present gives a new
                    // sequence of capacity 7.
                    _inputParameters = Collections.CreateSSSequence<ReferenceSerializableInputParameter>(this, InputParametersCollectionMetadata, capacity + inputParameters.Count);
                    // The preserved system children are added first, so they occupy the leading
                    // positions of the new sequence before any loaded child is appended.
                    _inputParameters.AddAll(inputParameters);
                    return;

                // Same rebuild pattern as input parameters: assert the placeholder state, then
                // either create fresh or carry over existing system children.
                case CollectionIndex.ReferenceParameters:
                    if (!Common.FeatureManagement.FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly)
                    {
                        global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(_referenceParameters.IsReadOnly);
                    }
                    else
                    {
                        global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(_referenceParameters.IsReadOnly || collectionIndex.MayContainSystemObjects());
                    }

                    if (_referenceParameters.IsEmpty())
                    {
                        _referenceParameters = Collections.CreateSSSequence<ReferenceReferenceParameter>(this, ReferenceParametersCollectionMetadata, capacity);
                        return;
                    }

                    global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(_referenceParameters.All(x => x.FromSystemStructure)); // This should only be reached if looking for system properties.

                    ISSSequence<ReferenceReferenceParameter> referenceParameters = _referenceParameters;
                    
                    _referenceParameters = Collections.CreateSSSequence<ReferenceReferenceParameter>(this, ReferenceParametersCollectionMetadata, capacity + referenceParameters.Count);
                    _referenceParameters.AddAll(referenceParameters);
                    return;

                // Custom runtime properties use CreateSSCollection instead of CreateSSSequence,
                // matching the ISSCollection field type. Otherwise the steps mirror the sequence
                // cases.
                case CollectionIndex.CustomRuntimeProperties:
                    if (!Common.FeatureManagement.FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly)
                    {
                        global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(_customRuntimeProperties.IsReadOnly);
                    }
                    else
                    {
                        global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(_customRuntimeProperties.IsReadOnly || collectionIndex.MayContainSystemObjects());
                    }

                    if (_customRuntimeProperties.IsEmpty())
                    {
                        _customRuntimeProperties = Collections.CreateSSCollection<ReferenceCustomRuntimeProperty>(this, CustomRuntimePropertiesCollectionMetadata, capacity);
                        return;
                    }

                    global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(_customRuntimeProperties.All(x => x.FromSystemStructure)); // This should only be reached if looking for system properties.

                    ISSCollection<ReferenceCustomRuntimeProperty> customRuntimeProperties = _customRuntimeProperties;
                    
                    _customRuntimeProperties = Collections.CreateSSCollection<ReferenceCustomRuntimeProperty>(this, CustomRuntimePropertiesCollectionMetadata, capacity + customRuntimeProperties.Count);
                    _customRuntimeProperties.AddAll(customRuntimeProperties);
                    return;

                 // The widget sequence is typed on AbstractReferenceTopLevelWidget, so it can hold
                 // every widget kind that AcceptsKindInCollection lets in for ReferenceWidgets.
                 case CollectionIndex.ReferenceWidgets:
                    if (!Common.FeatureManagement.FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly)
                    {
                        global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(_referenceWidgets.IsReadOnly);
                    }
                    else
                    {
                        global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(_referenceWidgets.IsReadOnly || collectionIndex.MayContainSystemObjects());
                    }

                    if (_referenceWidgets.IsEmpty())
                    {
                        _referenceWidgets = Collections.CreateSSSequence<AbstractReferenceTopLevelWidget>(this, ReferenceWidgetsCollectionMetadata, capacity);
                        return;
                    }

                    global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(_referenceWidgets.All(x => x.FromSystemStructure)); // This should only be reached if looking for system properties.

                    ISSSequence<AbstractReferenceTopLevelWidget> referenceWidgets = _referenceWidgets;
                    
                    _referenceWidgets = Collections.CreateSSSequence<AbstractReferenceTopLevelWidget>(this, ReferenceWidgetsCollectionMetadata, capacity + referenceWidgets.Count);
                    _referenceWidgets.AddAll(referenceWidgets);
                    return;

                // Custom events follow the same collection-based rebuild as custom runtime
                // properties.
                case CollectionIndex.CustomEvents:
                    if (!Common.FeatureManagement.FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly)
                    {
                        global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(_customEvents.IsReadOnly);
                    }
                    else
                    {
                        global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(_customEvents.IsReadOnly || collectionIndex.MayContainSystemObjects());
                    }

                    if (_customEvents.IsEmpty())
                    {
                        _customEvents = Collections.CreateSSCollection<ReferenceWebBlockCustomEvent>(this, CustomEventsCollectionMetadata, capacity);
                        return;
                    }

                    global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(_customEvents.All(x => x.FromSystemStructure)); // This should only be reached if looking for system properties.

                    ISSCollection<ReferenceWebBlockCustomEvent> customEvents = _customEvents;
                    
                    _customEvents = Collections.CreateSSCollection<ReferenceWebBlockCustomEvent>(this, CustomEventsCollectionMetadata, capacity + customEvents.Count);
                    _customEvents.AddAll(customEvents);
                    return;

                default:
                    // Indexes not handled above, including the single-slot ones, are initialized
                    // by the base class.
                    base.InitializeCollectionDuringLoad(collectionIndex, capacity);
                    return;
             }
        }

        /// <summary>
        /// Verifies whether a given collection is empty.
        /// </summary>
        /// <param name="collectionIndex">Collection index.</param>
        public override bool ChildCollectionIsEmpty(CollectionIndex collectionIndex)
        {
            // This goes through the public properties rather than the fields. List collections are
            // checked with IsEmpty, while single slots count as empty exactly when they are null.
            switch(collectionIndex)
            {
                case CollectionIndex.InputParameters:
                    return InputParameters.IsEmpty();

                case CollectionIndex.ReferenceParameters:
                    return ReferenceParameters.IsEmpty();

                case CollectionIndex.CustomRuntimeProperties:
                    return CustomRuntimeProperties.IsEmpty();

                case CollectionIndex.ValidRuntimeProperty:
                    // A single-slot collection has at most one child, so null means zero children.
                    return ValidRuntimeProperty == null;

                case CollectionIndex.JavaScript:
                    return JavaScript == null;

                case CollectionIndex.StyleSheet:
                    return StyleSheet == null;

                case CollectionIndex.ReferenceWidgets:
                    return ReferenceWidgets.IsEmpty();

                case CollectionIndex.CustomEvents:
                    return CustomEvents.IsEmpty();

                case CollectionIndex.OnRenderJavascript:
                    return OnRenderJavascript == null;

                default:
                    // Emptiness of inherited collections is answered by the base class.
                    return base.ChildCollectionIsEmpty(collectionIndex);
            }
        }
        #endregion
        
        #region IParent<ReferenceSerializableInputParameter> Members

        /// <summary>
        /// Adding a child runs three steps in order. The collection is mutated inside the
        /// scope-cache wrapper, which receives the lazy-loading flag. Then the OnAfterChildAdded
        /// hook runs. Last comes the ChildCreated notification.
        /// </summary>
        void IParent<ReferenceSerializableInputParameter>.AddChild(ReferenceSerializableInputParameter child, bool isLazyLoading)
        {
            OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () =>
            {
                // Initialize's result is assigned back, so the property holds whatever collection
                // Initialize returns for this owner and metadata, even if it is a different
                // instance from before.
                InputParameters = InputParameters.Initialize(this, InputParametersCollectionMetadata);

                // AndCheckResult asserts the add succeeded, so a rejected add, for example a
                // duplicate, is not silently ignored.
                InputParameters.Add(child).AndCheckResult();
            });

            // The hook runs after the wrapper has finished, so it sees the child already in the
            // collection.
            OnAfterChildAdded(child);
            OnCollectionUpdate(InputParametersCollectionMetadata, UpdateReason.ChildCreated, null, null /* No metadata owner. The child itself was updated */);
        }

        /// <summary>
        /// The position is read before removal because the child can no longer be located
        /// afterwards. OnAfterChildRemoved needs it to know where the child used to be.
        /// </summary>
        void IParent<ReferenceSerializableInputParameter>.RemoveChild(ReferenceSerializableInputParameter child)
        {
            int indexInParent = InputParameters.IndexOf(child).AndCheckResult();

            // The mutation is by index, reusing the position already checked, rather than
            // searching again by reference.
            OwnerESpace.DoModelChangeAffectingScopeCaches(false /* Model change is never lazy when it's about deleting an existing element */, () =>
            {
                InputParameters.RemoveAt(indexInParent);
            });

            // The order is the reverse of AddChild: observers are notified of the deletion first,
            // and the removal hook runs last.
            OnCollectionUpdate(InputParametersCollectionMetadata, UpdateReason.ChildDeleted, null, null /* No metadata owner. The child itself was updated */);
            OnAfterChildRemoved(child, indexInParent);
        }

        /// <summary>
        /// No structural change happens here. The child's own change is re-raised as a ChildUpdated
        /// collection update, passing through the original metadata and owner so listeners can tell
        /// what actually changed inside the child.
        /// </summary>
        void IParent<ReferenceSerializableInputParameter>.OnChildUpdate(ReferenceSerializableInputParameter child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking)
        {
            OnCollectionUpdate(InputParametersCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
            OnAfterChildUpdated(child);
        }

        /// <summary>
        /// The child argument is not used: every input parameter belongs to the same collection.
        /// </summary>
        CollectionMetadata IParent<ReferenceSerializableInputParameter>.GetChildCollectionMetadata(ReferenceSerializableInputParameter child)
        {
            return InputParametersCollectionMetadata;
        }

        /// <summary>
        /// Returns the live property, which is the same collection AddChild and RemoveChild mutate.
        /// </summary>
        ISSCollection<ReferenceSerializableInputParameter> IParent<ReferenceSerializableInputParameter>.GetChildCollection(ReferenceSerializableInputParameter child)
        {
            return InputParameters;
        }
        #endregion

        #region IParent<ReferenceReferenceParameter> Members

        /// <summary>
        /// Reference parameters repeat the input-parameter flow: initialize and add inside the
        /// wrapper, then the hook, then the ChildCreated notification.
        /// </summary>
        void IParent<ReferenceReferenceParameter>.AddChild(ReferenceReferenceParameter child, bool isLazyLoading)
        {
            OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () =>
            {
                ReferenceParameters = ReferenceParameters.Initialize(this, ReferenceParametersCollectionMetadata);

                ReferenceParameters.Add(child).AndCheckResult();
            });

            OnAfterChildAdded(child);
            OnCollectionUpdate(ReferenceParametersCollectionMetadata, UpdateReason.ChildCreated, null, null /* No metadata owner. The child itself was updated */);
        }

        /// <summary>
        /// The index is captured before removal, as it is passed on to OnAfterChildRemoved.
        /// </summary>
        void IParent<ReferenceReferenceParameter>.RemoveChild(ReferenceReferenceParameter child)
        {
            int indexInParent = ReferenceParameters.IndexOf(child).AndCheckResult();

            OwnerESpace.DoModelChangeAffectingScopeCaches(false /* Model change is never lazy when it's about deleting an existing element */, () =>
            {
                ReferenceParameters.RemoveAt(indexInParent);
            });

            OnCollectionUpdate(ReferenceParametersCollectionMetadata, UpdateReason.ChildDeleted, null, null /* No metadata owner. The child itself was updated */);
            OnAfterChildRemoved(child, indexInParent);
        }

        void IParent<ReferenceReferenceParameter>.OnChildUpdate(ReferenceReferenceParameter child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking)
        {
            OnCollectionUpdate(ReferenceParametersCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
            OnAfterChildUpdated(child);
        }

        CollectionMetadata IParent<ReferenceReferenceParameter>.GetChildCollectionMetadata(ReferenceReferenceParameter child)
        {
            return ReferenceParametersCollectionMetadata;
        }

        ISSCollection<ReferenceReferenceParameter> IParent<ReferenceReferenceParameter>.GetChildCollection(ReferenceReferenceParameter child)
        {
            return ReferenceParameters;
        }
        #endregion

        #region IParent<ReferenceCustomRuntimeProperty> Members

        /// <summary>
        /// Same add flow as the sequence-backed parents, applied to the custom runtime properties
        /// collection.
        /// </summary>
        void IParent<ReferenceCustomRuntimeProperty>.AddChild(ReferenceCustomRuntimeProperty child, bool isLazyLoading)
        {
            OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () =>
            {
                CustomRuntimeProperties = CustomRuntimeProperties.Initialize(this, CustomRuntimePropertiesCollectionMetadata);

                CustomRuntimeProperties.Add(child).AndCheckResult();
            });

            OnAfterChildAdded(child);
            OnCollectionUpdate(CustomRuntimePropertiesCollectionMetadata, UpdateReason.ChildCreated, null, null /* No metadata owner. The child itself was updated */);
        }

        void IParent<ReferenceCustomRuntimeProperty>.RemoveChild(ReferenceCustomRuntimeProperty child)
        {
            // This parent does not compute a position. It passes -1 to OnAfterChildRemoved, the
            // same value the single-slot parents use.
            int indexInParent = -1;

            OwnerESpace.DoModelChangeAffectingScopeCaches(false /* Model change is never lazy when it's about deleting an existing element */, () =>
            {
                // Removal is by reference. AndCheckResult asserts the child was actually present.
                CustomRuntimeProperties.Remove(child).AndCheckResult();
            });

            OnCollectionUpdate(CustomRuntimePropertiesCollectionMetadata, UpdateReason.ChildDeleted, null, null /* No metadata owner. The child itself was updated */);
            // Notification first, then the hook, the same order as the other RemoveChild
            // implementations.
            OnAfterChildRemoved(child, indexInParent);
        }

        void IParent<ReferenceCustomRuntimeProperty>.OnChildUpdate(ReferenceCustomRuntimeProperty child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking)
        {
            OnCollectionUpdate(CustomRuntimePropertiesCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
            // The collection update is raised before OnAfterChildUpdated, consistent with the
            // other parents.
            OnAfterChildUpdated(child);
        }

        CollectionMetadata IParent<ReferenceCustomRuntimeProperty>.GetChildCollectionMetadata(ReferenceCustomRuntimeProperty child)
        {
            return CustomRuntimePropertiesCollectionMetadata;
        }

        ISSCollection<ReferenceCustomRuntimeProperty> IParent<ReferenceCustomRuntimeProperty>.GetChildCollection(ReferenceCustomRuntimeProperty child)
        {
            return CustomRuntimeProperties;
        }
        #endregion

        #region IParent<ReferenceValidRuntimeProperty> Members

        /// <summary>
        /// The single slot can hold only one child. Adding while it is occupied breaks the
        /// MustNotBeSet assertion instead of replacing the existing value.
        /// </summary>
        void IParent<ReferenceValidRuntimeProperty>.AddChild(ReferenceValidRuntimeProperty child, bool isLazyLoading)
        {
            OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () =>
            {
                ValidRuntimeProperty.MustNotBeSet();
                // Assigning the slot is the whole mutation. There is no collection to initialize
                // for a single-slot child.
                ValidRuntimeProperty = child;
            });
            
            OnAfterChildAdded(child);
            OnCollectionUpdate(ValidRuntimePropertyCollectionMetadata, UpdateReason.ChildCreated, null, null /* No metadata owner. The child itself was updated */);
        }

        /// <summary>
        /// Clearing the slot requires it to be set. -1 is reported as the index because a single
        /// slot has no position.
        /// </summary>
        void IParent<ReferenceValidRuntimeProperty>.RemoveChild(ReferenceValidRuntimeProperty child)
        {
            int indexInParent = -1;
            
            OwnerESpace.DoModelChangeAffectingScopeCaches(false /* Model change is never lazy when it's about deleting an existing element */, () =>
            {
                // MustBeSet asserts the slot is occupied before it is cleared, so removing from an
                // empty slot is caught.
                ValidRuntimeProperty.MustBeSet();
                ValidRuntimeProperty = null;
            });
            
            // The ValidRuntimeProperty metadata is used, so listeners see this as a change to that
            // collection, even though it is a single slot.
            OnCollectionUpdate(ValidRuntimePropertyCollectionMetadata, UpdateReason.ChildDeleted, null, null /* No metadata owner. The child itself was updated */);
            OnAfterChildRemoved(child, indexInParent);
        }

        void IParent<ReferenceValidRuntimeProperty>.OnChildUpdate(ReferenceValidRuntimeProperty child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking)
        {
            OnCollectionUpdate(ValidRuntimePropertyCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
            OnAfterChildUpdated(child);
        }

        CollectionMetadata IParent<ReferenceValidRuntimeProperty>.GetChildCollectionMetadata(ReferenceValidRuntimeProperty child)
        {
            return ValidRuntimePropertyCollectionMetadata;
        }

        /// <summary>
        /// A fresh sequence view of the slot is returned: one element when set, empty when null.
        /// Changes to the slot after this call are made through the property, not through the
        /// returned sequence.
        /// </summary>
        ISSCollection<ReferenceValidRuntimeProperty> IParent<ReferenceValidRuntimeProperty>.GetChildCollection(ReferenceValidRuntimeProperty child)
        {
            return ValidRuntimeProperty.ToSSSequence();
        }
        #endregion

        #region IParent<JavaScript> Members

        /// <summary>
        /// The JavaScript slot follows the same single-child rules: it must be empty before add,
        /// and the hook runs before the ChildCreated notification.
        /// </summary>
        void IParent<JavaScript>.AddChild(JavaScript child, bool isLazyLoading)
        {
            OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () =>
            {
                // This guards against a second JavaScript child overwriting the first.
                JavaScript.MustNotBeSet();
                JavaScript = child;
            });
            
            OnAfterChildAdded(child);
            OnCollectionUpdate(JavaScriptCollectionMetadata, UpdateReason.ChildCreated, null, null /* No metadata owner. The child itself was updated */);
        }

        /// <summary>
        /// The removal asserts the slot is set, then clears it, and reports -1 as the position to
        /// OnAfterChildRemoved.
        /// </summary>
        void IParent<JavaScript>.RemoveChild(JavaScript child)
        {
            int indexInParent = -1;
            
            OwnerESpace.DoModelChangeAffectingScopeCaches(false /* Model change is never lazy when it's about deleting an existing element */, () =>
            {
                JavaScript.MustBeSet();
                JavaScript = null;
            });
            
            OnCollectionUpdate(JavaScriptCollectionMetadata, UpdateReason.ChildDeleted, null, null /* No metadata owner. The child itself was updated */);
            OnAfterChildRemoved(child, indexInParent);
        }

        /// <summary>
        /// Re-raises a change inside the JavaScript child as a ChildUpdated update on the
        /// JavaScript collection metadata.
        /// </summary>
        void IParent<JavaScript>.OnChildUpdate(JavaScript child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking)
        {
            OnCollectionUpdate(JavaScriptCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
            OnAfterChildUpdated(child);
        }

        CollectionMetadata IParent<JavaScript>.GetChildCollectionMetadata(JavaScript child)
        {
            return JavaScriptCollectionMetadata;
        }

        ISSCollection<JavaScript> IParent<JavaScript>.GetChildCollection(JavaScript child)
        {
            // The sequence view lets generic collection code handle the single JavaScript child
            // like a list.
            return JavaScript.ToSSSequence();
        }
        #endregion

        #region IParent<ReferenceWebStyleSheet> Members

        /// <summary>
        /// Style sheet add uses the same single-slot pattern: MustNotBeSet, assign, hook, then
        /// notification.
        /// </summary>
        void IParent<ReferenceWebStyleSheet>.AddChild(ReferenceWebStyleSheet child, bool isLazyLoading)
        {
            OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () =>
            {
                // A second style sheet cannot be attached while one is already present.
                StyleSheet.MustNotBeSet();
                StyleSheet = child;
            });
            
            OnAfterChildAdded(child);
            OnCollectionUpdate(StyleSheetCollectionMetadata, UpdateReason.ChildCreated, null, null /* No metadata owner. The child itself was updated */);
        }

        /// <summary>
        /// Style sheet removal clears the slot after asserting it holds a value, then notifies and
        /// calls the hook with -1.
        /// </summary>
        void IParent<ReferenceWebStyleSheet>.RemoveChild(ReferenceWebStyleSheet child)
        {
            int indexInParent = -1;
            
            OwnerESpace.DoModelChangeAffectingScopeCaches(false /* Model change is never lazy when it's about deleting an existing element */, () =>
            {
                StyleSheet.MustBeSet();
                StyleSheet = null;
            });
            
            OnCollectionUpdate(StyleSheetCollectionMetadata, UpdateReason.ChildDeleted, null, null /* No metadata owner. The child itself was updated */);
            OnAfterChildRemoved(child, indexInParent);
        }

        /// <summary>
        /// Forwards the original change metadata and owner of the style sheet, so listeners above
        /// this block can trace the change to its source.
        /// </summary>
        void IParent<ReferenceWebStyleSheet>.OnChildUpdate(ReferenceWebStyleSheet child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking)
        {
            OnCollectionUpdate(StyleSheetCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
            OnAfterChildUpdated(child);
        }
        #endregion
    }
}
