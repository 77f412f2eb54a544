/*
 * Defines the six child slots of a reference web block and the code that keeps them consistent.
 * The slots are input parameters, one style sheet, top-level reference widgets, JavaScript,
 * on-render JavaScript and custom events, and each is addressed by a CollectionIndex and described
 * by a CollectionMetadata. Property setters call Operations.CreateChangeField before overwriting a
 * slot, so edits go through the shared change-tracking operations. The IParent implementations run
 * add and remove for three child types inside OwnerESpace.DoModelChangeAffectingScopeCaches and
 * then raise OnCollectionUpdate and the OnAfterChild hooks. Loading resizes the multi-item
 * collections through InitializeCollectionDuringLoad, and merging reorders the two sequences to
 * match the foreign block.
 */
using static global::ServiceStudio.Model.Variables;
using ServiceStudio.Commands;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.Import;
using ServiceStudio.Merge;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.PluginAPI.Commands;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.Serialization;
using ServiceStudio.Telemetry;
using ServiceStudio.Undo;
using ServiceStudio.WeakReferences;
using ServiceStudio.Common.FeatureManagement;
using static ServiceStudio.Model.NRWebWidgets;
using BridaNia.Model.UI;
using BridaNia.Model.UI.Mobile;
using BridaNia.Model;
using BridaNia.Model.Implementation;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using BridaNia.RuntimeCommon;

namespace ServiceStudio.Model.NewRuntime
{
    public sealed partial class ReferenceWebBlock: AbstractReferenceWebBlock, ISSSerializable, IObjectWithIdentifier, IXmlSerializable, IReferenceWebBlock, IParent<AbstractReferenceTopLevelWidget>, IParent<ReferenceSerializableInputParameter>, IParent<ReferenceWebStyleSheet>
    {
        #region change tracking
        /// <summary>
        /// Maps a requested model type to the child collections of this block that can hold such
        /// objects as direct children. Inside this method, Type is the generic parameter and not
        /// System.Type. Each check is exact type equality, not assignability, so a subtype that is
        /// not listed falls through to the end. Being an iterator, nothing runs until the result is
        /// enumerated. For example, IReferenceElement yields four metadata objects: input
        /// parameters, style sheet, reference widgets and custom events, in that order.
        /// </summary>
        [DebuggerNonUserCode]
        public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>()
        {
            // Each branch yields its collections and then stops with yield break, so at most one
            // branch contributes to the result.
            if(typeof(Type) == typeof(AbstractActionSignature))
            {
                yield return CustomEventsCollectionMetadata;
                yield break;
            }
            if(typeof(Type) == typeof(AbstractStyleSheet))
            {
                yield return StyleSheetCollectionMetadata;
                yield break;
            }
            if(typeof(Type) == typeof(AbstractVariable))
            {
                yield return InputParametersCollectionMetadata;
                yield break;
            }
            if(typeof(Type) == typeof(AbstractWidget))
            {
                yield return ReferenceWidgetsCollectionMetadata;
                yield break;
            }
            if(typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IAction))
            {
                yield return CustomEventsCollectionMetadata;
                yield break;
            }
            if(typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IClientPlaceholderWidget))
            {
                yield return ReferenceWidgetsCollectionMetadata;
                yield break;
            }
            if(typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ICustomEvent))
            {
                yield return CustomEventsCollectionMetadata;
                yield break;
            }
            if(typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ICustomObject))
            {
                yield return ReferenceWidgetsCollectionMetadata;
                yield break;
            }
            if(typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IHtmlElementWidget))
            {
                yield return ReferenceWidgetsCollectionMetadata;
                yield break;
            }
            if(typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIfWidget))
            {
                yield return ReferenceWidgetsCollectionMetadata;
                yield break;
            }
            if(typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputOrOutputParameter))
            {
                yield return InputParametersCollectionMetadata;
                yield break;
            }
            if(typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputParameter))
            {
                yield return InputParametersCollectionMetadata;
                yield break;
            }
            if(typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputParametersProvider))
            {
                yield return CustomEventsCollectionMetadata;
                yield break;
            }
            // This is the only type that yields three collections, and it is the only branch that
            // yields the OnRenderJavascript slot together with the style sheet.
            if(typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIntermediateObject))
            {
                yield return StyleSheetCollectionMetadata;
                yield return JavaScriptCollectionMetadata;
                yield return OnRenderJavascriptCollectionMetadata;
                yield break;
            }
            if(typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectThatMayContainJavaScript))
            {
                yield return JavaScriptCollectionMetadata;
                yield break;
            }
            if(typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithChangeTracking))
            {
                yield return JavaScriptCollectionMetadata;
                yield break;
            }
            if(typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithDefaultValue))
            {
                yield return InputParametersCollectionMetadata;
                yield break;
            }
            // The JavaScript slot and the OnRenderJavascript slot are both yielded here, while the
            // IObjectThatMayContainJavaScript and IObjectWithChangeTracking branches above yield
            // only the plain JavaScript slot.
            if(typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithMetadata))
            {
                yield return JavaScriptCollectionMetadata;
                yield return OnRenderJavascriptCollectionMetadata;
                yield break;
            }
            if(typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithPropertiesReferedByName))
            {
                yield return InputParametersCollectionMetadata;
                yield return ReferenceWidgetsCollectionMetadata;
                yield break;
            }
            if(typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithTypeProperty))
            {
                yield return InputParametersCollectionMetadata;
                yield break;
            }
            // The name-related interfaces yield input parameters, reference widgets and custom
            // events. The two single-object script slots and the style sheet are left out.
            if(typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithWritableName))
            {
                yield return InputParametersCollectionMetadata;
                yield return ReferenceWidgetsCollectionMetadata;
                yield return CustomEventsCollectionMetadata;
                yield break;
            }
            if(typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IParameter))
            {
                yield return InputParametersCollectionMetadata;
                yield break;
            }
            if(typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IPlaceholderWidget))
            {
                yield return ReferenceWidgetsCollectionMetadata;
                yield break;
            }
            if(typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferedByName))
            {
                yield return InputParametersCollectionMetadata;
                yield return ReferenceWidgetsCollectionMetadata;
                yield return CustomEventsCollectionMetadata;
                yield break;
            }
            if(typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferenceElement))
            {
                yield return InputParametersCollectionMetadata;
                yield return StyleSheetCollectionMetadata;
                yield return ReferenceWidgetsCollectionMetadata;
                yield return CustomEventsCollectionMetadata;
                yield break;
            }
            if(typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ISignatureVisibleReferenceElement))
            {
                yield return InputParametersCollectionMetadata;
                yield return ReferenceWidgetsCollectionMetadata;
                yield return CustomEventsCollectionMetadata;
                yield break;
            }
            if(typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ITreeElementWithTypeHierarchyRoot))
            {
                yield return InputParametersCollectionMetadata;
                yield break;
            }
            if(typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IUserVisibleReferenceElement))
            {
                yield return InputParametersCollectionMetadata;
                yield return ReferenceWidgetsCollectionMetadata;
                yield return CustomEventsCollectionMetadata;
                yield break;
            }
            if(typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWatchable))
            {
                yield return InputParametersCollectionMetadata;
                yield return ReferenceWidgetsCollectionMetadata;
                yield break;
            }
            if(typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWebBlockInstanceWidget))
            {
                yield return ReferenceWidgetsCollectionMetadata;
                yield break;
            }
            if(typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWidget))
            {
                yield return ReferenceWidgetsCollectionMetadata;
                yield break;
            }
            if(typeof(Type) == typeof(NRWebWidgets.ReferenceCustomWidget))
            {
                yield return ReferenceWidgetsCollectionMetadata;
                yield break;
            }
            if(typeof(Type) == typeof(Variables.AbstractInputParameter))
            {
                yield return InputParametersCollectionMetadata;
                yield break;
            }
            if(typeof(Type) == typeof(Variables.ReferenceSerializableInputParameter))
            {
                yield return InputParametersCollectionMetadata;
                yield break;
            }
            // This line is reached only when no branch matched, and the sequence ends empty. The
            // check is run lazily, at the end of enumeration, rather than when the method is
            // called.
            CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
        }
        #endregion

        #region Children

        /// <summary>
        /// Each private setter below follows the same pattern. Assigning the same instance does
        /// nothing. A different value first calls CreateChangeField with the slot's getter and
        /// setter delegates, and only then stores the new value, so the getter still returns the
        /// previous value during that call.
        /// </summary>
        public ISSSequence<ReferenceSerializableInputParameter> InputParameters
        {
            get { return _inputParameters; }
            private set { if(_inputParameters != value) { Operations.CreateChangeField(this, _inputParametersGetter, _inputParametersSetter); _inputParameters = value; } }
        }
        /// <summary>
        /// A single-object slot: null means the block has no style sheet, and
        /// ChildCollectionIsEmpty tests it this way.
        /// </summary>
        public ReferenceWebStyleSheet StyleSheet
        {
            get { return _styleSheet; }
            private set { if(_styleSheet != value) { Operations.CreateChangeField(this, _styleSheetGetter, _styleSheetSetter); _styleSheet = value; } }
        }
        /// <summary>
        /// A sequence of top-level widgets. Its order matters, because MergeSequencesOrder can
        /// reorder it.
        /// </summary>
        public ISSSequence<AbstractReferenceTopLevelWidget> ReferenceWidgets
        {
            get { return _referenceWidgets; }
            private set { if(_referenceWidgets != value) { Operations.CreateChangeField(this, _referenceWidgetsGetter, _referenceWidgetsSetter); _referenceWidgets = value; } }
        }
        /// <summary>
        /// A single-object slot. It is exposed as a one-item sequence only through ToSSSequence in
        /// TryGetChildCollection.
        /// </summary>
        public JavaScript JavaScript
        {
            get { return _javaScript; }
            private set { if(_javaScript != value) { Operations.CreateChangeField(this, _javaScriptGetter, _javaScriptSetter); _javaScript = value; } }
        }
        /// <summary>
        /// A second single-object script slot, of type RichJavaScript, which is kept apart from the
        /// plain JavaScript slot.
        /// </summary>
        public RichJavaScript OnRenderJavascript
        {
            get { return _onRenderJavascript; }
            private set { if(_onRenderJavascript != value) { Operations.CreateChangeField(this, _onRenderJavascriptGetter, _onRenderJavascriptSetter); _onRenderJavascript = value; } }
        }
        /// <summary>
        /// Held as an unordered ISSCollection rather than a sequence, so merging never reorders it.
        /// </summary>
        public ISSCollection<ReferenceWebBlockCustomEvent> CustomEvents
        {
            get { return _customEvents; }
            private set { if(_customEvents != value) { Operations.CreateChangeField(this, _customEventsGetter, _customEventsSetter); _customEvents = value; } }
        }
        #endregion

        #region Merge
        /// <summary>
        /// Reorders the ordered child sequences to follow the matched foreign block, after the base
        /// class has handled its own sequences. Only InputParameters and ReferenceWidgets are
        /// processed here, because the single-object slots and the CustomEvents collection have no
        /// order to merge.
        /// </summary>
        internal override void MergeSequencesOrder()
        {
            base.MergeSequencesOrder();
            // The cast assumes that Match always pairs this block with another ReferenceWebBlock;
            // any other foreign type makes the cast throw.
            ReferenceWebBlock foreignObject = (ReferenceWebBlock)Match.ForeignObject;
            // A collection is skipped when the match says to skip that property or when the local
            // sequence is null. A ChildMoved notification is raised only when MergeOrderWith
            // returns true, which means the order changed.
            if(!Match.SkipProperty(CollectionIndex.InputParameters) && InputParameters != null &&
                InputParameters.MergeOrderWith(foreignObject.InputParameters))
            {
                OnCollectionUpdate(InputParametersCollectionMetadata, UpdateReason.ChildMoved);
            }
            if(!Match.SkipProperty(CollectionIndex.ReferenceWidgets) && ReferenceWidgets != null &&
                ReferenceWidgets.MergeOrderWith(foreignObject.ReferenceWidgets))
            {
                OnCollectionUpdate(ReferenceWidgetsCollectionMetadata, UpdateReason.ChildMoved);
            }
        }
        #endregion

        /// <summary>
        /// Lists every child slot in a fixed order: input parameters, style sheet, widgets,
        /// JavaScript, on-render JavaScript, custom events. Callers that walk the children get this
        /// order.
        /// </summary>
        public sealed override IEnumerable<CollectionMetadata> ChildCollections
        {
            get
            {
                yield return InputParametersCollectionMetadata;
                yield return StyleSheetCollectionMetadata;
                yield return ReferenceWidgetsCollectionMetadata;
                yield return JavaScriptCollectionMetadata;
                yield return OnRenderJavascriptCollectionMetadata;
                yield return CustomEventsCollectionMetadata;
            }
        }

        /// <summary>
        /// Decides whether a child kind may be placed in a given slot. Most slots accept only the
        /// single kind instance of their element type, compared by reference. ReferenceWidgets
        /// instead accepts any AbstractReferenceTopLevelWidgetKind. In every case the kind must
        /// also pass IsAllowedIn for this block. Indexes this class does not own are passed to the
        /// base class.
        /// </summary>
        public override bool AcceptsKindInCollection(CollectionIndex collectionIndex, AbstractObjectKind childKind)
        {
            switch(collectionIndex)
            {
                case CollectionIndex.InputParameters:
                    return childKind == AbstractSerializableInputParameterKind<ReferenceSerializableInputParameter.Kind>.Instance && childKind.IsAllowedIn(this);
                case CollectionIndex.StyleSheet:
                    return childKind == AbstractStyleSheetKind<ReferenceWebStyleSheet.Kind>.Instance && childKind.IsAllowedIn(this);
                case CollectionIndex.ReferenceWidgets:
                    // This is a type test, not an equality check, so every subclass of the
                    // top-level widget kind is accepted here.
                    return childKind is AbstractReferenceTopLevelWidgetKind && childKind.IsAllowedIn(this);
                case CollectionIndex.JavaScript:
                    return childKind == AbstractObjectKind<JavaScript.Kind>.Instance && childKind.IsAllowedIn(this);
                case CollectionIndex.OnRenderJavascript:
                    return childKind == AbstractObjectKind<RichJavaScript.Kind>.Instance && childKind.IsAllowedIn(this);
                case CollectionIndex.CustomEvents:
                    return childKind == AbstractCustomEventKind<ReferenceWebBlockCustomEvent.Kind>.Instance && childKind.IsAllowedIn(this);
                default:
                    return base.AcceptsKindInCollection(collectionIndex, childKind);
            }
        }

        /// <summary>
        /// Returns the backing storage for a slot. Fields are read directly, so no getter logic
        /// runs. The single-object slots are wrapped by ToSSSequence so that callers always receive
        /// an ISSCollection. skipUnloadedObjects is used only by the base class.
        /// </summary>
        protected override ISSCollection TryGetChildCollection(CollectionIndex collectionIndex, bool skipUnloadedObjects)
        {
            switch(collectionIndex)
            {
                case CollectionIndex.InputParameters:
                    return _inputParameters;
                case CollectionIndex.StyleSheet:
                    return _styleSheet.ToSSSequence();
                case CollectionIndex.ReferenceWidgets:
                    return _referenceWidgets;
                case CollectionIndex.JavaScript:
                    return _javaScript.ToSSSequence();
                case CollectionIndex.OnRenderJavascript:
                    return _onRenderJavascript.ToSSSequence();
                case CollectionIndex.CustomEvents:
                    return _customEvents;
                default:
                    return base.TryGetChildCollection(collectionIndex, skipUnloadedObjects);
            }
        }

        /// <summary>
        /// Called during load to prepare a multi-item collection for capacity incoming items. Only
        /// InputParameters, ReferenceWidgets and CustomEvents are handled here; the single-object
        /// slots go to the base class.
        /// </summary>
        internal override void InitializeCollectionDuringLoad(CollectionIndex collectionIndex, int capacity)
        {
            switch(collectionIndex)
            {
                case CollectionIndex.InputParameters:
                    {
                        // The slot must currently be read-only. When the
                        // CollectionsContainingSystemObjectAreNotReadOnly feature is on, a slot
                        // whose index may contain system objects is also accepted.
                        if (!FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly)
                            _inputParameters.IsReadOnly.MustBeTrue();
                        else
                            (_inputParameters.IsReadOnly || collectionIndex.MayContainSystemObjects()).MustBeTrue();
                        // An empty slot is simply replaced by a fresh sequence sized for the
                        // incoming items.
                        if(_inputParameters.IsEmpty())
                        {
                            _inputParameters = Collections.CreateSSSequence<ReferenceSerializableInputParameter>(this, InputParametersCollectionMetadata, capacity);
                        }
                        else
                        {
                            // A non-empty slot may hold only items from the system structure. They
                            // are kept at the front of a larger sequence. For example, two system
                            // parameters with capacity 5 give a new sequence of capacity 7 that
                            // starts with those two, and loaded items are appended after them.
                            _inputParameters.All(x => x.FromSystemStructure).MustBeTrue();
                            ISSSequence<ReferenceSerializableInputParameter> originalCollection = _inputParameters;
                            // The field is written directly rather than through the setter, so
                            // this replacement records no change operation.
                            _inputParameters = Collections.CreateSSSequence<ReferenceSerializableInputParameter>(this, InputParametersCollectionMetadata, capacity + originalCollection.Count);
                            _inputParameters.AddAll(originalCollection);
                        }
                        return;
                    }
                case CollectionIndex.ReferenceWidgets:
                    {
                        // Same read-only precondition as for input parameters, applied to the
                        // widget sequence.
                        if (!FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly)
                            _referenceWidgets.IsReadOnly.MustBeTrue();
                        else
                            (_referenceWidgets.IsReadOnly || collectionIndex.MayContainSystemObjects()).MustBeTrue();
                        if(_referenceWidgets.IsEmpty())
                        {
                            _referenceWidgets = Collections.CreateSSSequence<AbstractReferenceTopLevelWidget>(this, ReferenceWidgetsCollectionMetadata, capacity);
                        }
                        else
                        {
                            // Existing widgets must all come from the system structure. They are
                            // copied first, so they keep their position ahead of loaded widgets.
                            _referenceWidgets.All(x => x.FromSystemStructure).MustBeTrue();
                            ISSSequence<AbstractReferenceTopLevelWidget> originalCollection = _referenceWidgets;
                            _referenceWidgets = Collections.CreateSSSequence<AbstractReferenceTopLevelWidget>(this, ReferenceWidgetsCollectionMetadata, capacity + originalCollection.Count);
                            _referenceWidgets.AddAll(originalCollection);
                        }
                        return;
                    }
                case CollectionIndex.CustomEvents:
                    {
                        // Same precondition for custom events.
                        if (!FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly)
                            _customEvents.IsReadOnly.MustBeTrue();
                        else
                            (_customEvents.IsReadOnly || collectionIndex.MayContainSystemObjects()).MustBeTrue();
                        if(_customEvents.IsEmpty())
                        {
                            // Custom events get an unordered ISSCollection, built by
                            // CreateSSCollection instead of CreateSSSequence.
                            _customEvents = Collections.CreateSSCollection<ReferenceWebBlockCustomEvent>(this, CustomEventsCollectionMetadata, capacity);
                        }
                        else
                        {
                            // Existing system custom events are carried over. Their relative
                            // position is not significant, because this is not a sequence.
                            _customEvents.All(x => x.FromSystemStructure).MustBeTrue();
                            ISSCollection<ReferenceWebBlockCustomEvent> originalCollection = _customEvents;
                            _customEvents = Collections.CreateSSCollection<ReferenceWebBlockCustomEvent>(this, CustomEventsCollectionMetadata, capacity + originalCollection.Count);
                            _customEvents.AddAll(originalCollection);
                        }
                        return;
                    }
                default:
                    {
                        base.InitializeCollectionDuringLoad(collectionIndex, capacity);
                        return;
                    }
            }
        }

        /// <summary>
        /// Multi-item slots report emptiness through IsEmpty, while single-object slots report it
        /// by being null. Other indexes are answered by the base class.
        /// </summary>
        public override bool ChildCollectionIsEmpty(CollectionIndex collectionIndex)
        {
            switch(collectionIndex)
            {
                case CollectionIndex.InputParameters:
                    return InputParameters.IsEmpty();
                case CollectionIndex.StyleSheet:
                    return StyleSheet == null;
                case CollectionIndex.ReferenceWidgets:
                    return ReferenceWidgets.IsEmpty();
                case CollectionIndex.JavaScript:
                    return JavaScript == null;
                case CollectionIndex.OnRenderJavascript:
                    return OnRenderJavascript == null;
                case CollectionIndex.CustomEvents:
                    return CustomEvents.IsEmpty();
                default:
                    return base.ChildCollectionIsEmpty(collectionIndex);
            }
        }

        /// <summary>
        /// Adds an input parameter at the end of the sequence. The mutation runs inside
        /// DoModelChangeAffectingScopeCaches, and isLazyLoading is passed through unchanged. The
        /// notifications are raised after the mutation, first OnAfterChildAdded and then
        /// OnCollectionUpdate with ChildCreated.
        /// </summary>
        void IParent<ReferenceSerializableInputParameter>.AddChild(ReferenceSerializableInputParameter child, bool isLazyLoading)
        {
            OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () =>
            {
                // Initialize's result is stored back through the setter, so if it returns a
                // different instance, for example when the slot had no real collection yet, that
                // replacement is recorded as a field change before the child is added.
                InputParameters = InputParameters.Initialize(this, InputParametersCollectionMetadata);
                // AndCheckResult asserts on the result of Add, so a rejected add fails instead of
                // being silently ignored.
                InputParameters.Add(child).AndCheckResult();
            });
            OnAfterChildAdded(child);
            OnCollectionUpdate(InputParametersCollectionMetadata, UpdateReason.ChildCreated);
        }

        /// <summary>
        /// The index is read before removal, so OnAfterChildRemoved receives the child's original
        /// position. AndCheckResult asserts on the IndexOf result, so the child is expected to be
        /// present. Notifications here run in the opposite order to AddChild: the collection update
        /// is raised first, then the per-child hook.
        /// </summary>
        void IParent<ReferenceSerializableInputParameter>.RemoveChild(ReferenceSerializableInputParameter child)
        {
            int indexInParent = InputParameters.IndexOf(child).AndCheckResult();
            // Removal always passes false for lazy loading, because a delete never happens as part
            // of lazy loading.
            OwnerESpace.DoModelChangeAffectingScopeCaches(false, () => InputParameters.RemoveAt(indexInParent));
            OnCollectionUpdate(InputParametersCollectionMetadata, UpdateReason.ChildDeleted);
            OnAfterChildRemoved(child, indexInParent);
        }

        /// <summary>
        /// Forwards the original change metadata and its owner, so that listeners of this block's
        /// collection see which change started the update. ignoreChangeTracking is passed on as
        /// given.
        /// </summary>
        void IParent<ReferenceSerializableInputParameter>.OnChildUpdate(ReferenceSerializableInputParameter child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking)
        {
            OnCollectionUpdate(InputParametersCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
            OnAfterChildUpdated(child);
        }

        /// <summary>
        /// The child argument is not examined. Every input parameter belongs to the same slot.
        /// </summary>
        CollectionMetadata IParent<ReferenceSerializableInputParameter>.GetChildCollectionMetadata(ReferenceSerializableInputParameter child)
        {
            return InputParametersCollectionMetadata;
        }

        /// <summary>
        /// Returns the live sequence, not a copy, so the caller sees later changes to it.
        /// </summary>
        ISSCollection<ReferenceSerializableInputParameter> IParent<ReferenceSerializableInputParameter>.GetChildCollection(ReferenceSerializableInputParameter child)
        {
            return InputParameters;
        }

        /// <summary>
        /// Sets the single style sheet. MustNotBeSet asserts that the slot is empty, so adding a
        /// second sheet without removing the first fails. Assignment goes through the setter, so
        /// the change is recorded.
        /// </summary>
        void IParent<ReferenceWebStyleSheet>.AddChild(ReferenceWebStyleSheet child, bool isLazyLoading)
        {
            OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () =>
            {
                StyleSheet.MustNotBeSet();
                StyleSheet = child;
            });
            OnAfterChildAdded(child);
            OnCollectionUpdate(StyleSheetCollectionMetadata, UpdateReason.ChildCreated);
        }

        /// <summary>
        /// Clears the slot, after MustBeSet has asserted that a style sheet is present. The child
        /// argument is not compared with the stored sheet.
        /// </summary>
        void IParent<ReferenceWebStyleSheet>.RemoveChild(ReferenceWebStyleSheet child)
        {
            // A single-object slot has no position, so -1 is reported to OnAfterChildRemoved as
            // the child's index.
            int indexInParent = -1;
            OwnerESpace.DoModelChangeAffectingScopeCaches(false, () =>
            {
                StyleSheet.MustBeSet();
                StyleSheet = null;
            });
            OnCollectionUpdate(StyleSheetCollectionMetadata, UpdateReason.ChildDeleted);
            OnAfterChildRemoved(child, indexInParent);
        }

        /// <summary>
        /// Same forwarding as for input parameters, but it reports the update against the style
        /// sheet slot.
        /// </summary>
        void IParent<ReferenceWebStyleSheet>.OnChildUpdate(ReferenceWebStyleSheet child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking)
        {
            OnCollectionUpdate(StyleSheetCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
            OnAfterChildUpdated(child);
        }

        CollectionMetadata IParent<ReferenceWebStyleSheet>.GetChildCollectionMetadata(ReferenceWebStyleSheet child)
        {
            return StyleSheetCollectionMetadata;
        }

        /// <summary>
        /// The stored sheet is wrapped by ToSSSequence, so callers get a collection view of the
        /// single-object slot.
        /// </summary>
        ISSCollection<ReferenceWebStyleSheet> IParent<ReferenceWebStyleSheet>.GetChildCollection(ReferenceWebStyleSheet child)
        {
            return StyleSheet.ToSSSequence();
        }

        /// <summary>
        /// Appends a top-level widget in the same way as AddChild for input parameters. Any widget
        /// kind that AcceptsKindInCollection allows can end up here, because the parameter type is
        /// the abstract base.
        /// </summary>
        void IParent<AbstractReferenceTopLevelWidget>.AddChild(AbstractReferenceTopLevelWidget child, bool isLazyLoading)
        {
            OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () =>
            {
                // Ensures that a real sequence exists before adding. If Initialize returns a new
                // instance, the setter records the swap.
                ReferenceWidgets = ReferenceWidgets.Initialize(this, ReferenceWidgetsCollectionMetadata);
                ReferenceWidgets.Add(child).AndCheckResult();
            });
            OnAfterChildAdded(child);
            OnCollectionUpdate(ReferenceWidgetsCollectionMetadata, UpdateReason.ChildCreated);
        }

        void IParent<AbstractReferenceTopLevelWidget>.RemoveChild(AbstractReferenceTopLevelWidget child)
        {
            // Captures the position before removal for OnAfterChildRemoved. AndCheckResult asserts
            // that IndexOf found the widget.
            int indexInParent = ReferenceWidgets.IndexOf(child).AndCheckResult();
            OwnerESpace.DoModelChangeAffectingScopeCaches(false, () => ReferenceWidgets.RemoveAt(indexInParent));
            OnCollectionUpdate(ReferenceWidgetsCollectionMetadata, UpdateReason.ChildDeleted);
            OnAfterChildRemoved(child, indexInParent);
        }

        /// <summary>
        /// Propagates a widget's change to this block's ReferenceWidgets slot, keeping the original
        /// change metadata and owner.
        /// </summary>
        void IParent<AbstractReferenceTopLevelWidget>.OnChildUpdate(AbstractReferenceTopLevelWidget child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking)
        {
            OnCollectionUpdate(ReferenceWidgetsCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
            OnAfterChildUpdated(child);
        }

        /// <summary>
        /// Every top-level widget maps to the ReferenceWidgets slot, whatever the widget's concrete
        /// kind.
        /// </summary>
        CollectionMetadata IParent<AbstractReferenceTopLevelWidget>.GetChildCollectionMetadata(AbstractReferenceTopLevelWidget child)
        {
            return ReferenceWidgetsCollectionMetadata;
        }

        /// <summary>
        /// Returns the live widget sequence that this block owns.
        /// </summary>
        ISSCollection<AbstractReferenceTopLevelWidget> IParent<AbstractReferenceTopLevelWidget>.GetChildCollection(AbstractReferenceTopLevelWidget child)
        {
            return ReferenceWidgets;
        }
    }
}
