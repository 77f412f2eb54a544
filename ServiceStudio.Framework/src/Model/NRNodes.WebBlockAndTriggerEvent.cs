/*
 * Adapts two model node classes to the BridaNia model interfaces, and for one of them keeps a node
 * that references a block's custom event consistent through renames, merges and imports. The
 * WebBlock members forward each interface property to the class's own members and wrap its child
 * collections in sequence adapters built on every call. TriggerEvent stores its referenced event
 * in _event and builds its Name from a prefix taken from that event plus CustomName, with
 * CustomNameIsSuffix saying whether the prefix applies. When the event cannot be resolved,
 * PreviousEventValue holds its old name so the reference can be bound again by name later.
 * Re-entry flags stop the two-way sync between Name and CustomName/CustomNameIsSuffix from
 * looping.
 */
using BridaNia.RuntimeCommon;
using BridaNia.Model.Concurrency;
using System;
using System.Collections.Generic;
using System.Linq;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Merge;
using ServiceStudio.Common.FeatureManagement;

namespace ServiceStudio.Model {
    public static partial class NRNodes {
        public sealed partial class WebBlock : AbstractWebInteractiveContentNode, BridaNia.Model.IFlowNode, BridaNia.Model.IFlowNodeSignature, BridaNia.Model.IObjectSignature, BridaNia.Model.IObject, BridaNia.Model.UI.IUIFlowNode, BridaNia.Model.UI.IUIFlowNodeSignature, BridaNia.Model.UI.IBlock, BridaNia.Model.UI.IBlockSignature, BridaNia.Model.IShareable<BridaNia.Model.UI.IBlock, BridaNia.Model.UI.IBlockSignature>, BridaNia.Model.IShareable, BridaNia.Model.UI.Mobile.IMobileFlowNode, BridaNia.Model.UI.Mobile.IMobileFlowNodeSignature, BridaNia.Model.UI.Mobile.IMobileBlock, BridaNia.Model.UI.Mobile.IMobileBlockSignature, BridaNia.Model.IShareable<BridaNia.Model.UI.Mobile.IMobileBlock, BridaNia.Model.UI.Mobile.IMobileBlockSignature>, ServiceStudio.Model.Interfaces.IClientWebBlock, ServiceStudio.Model.Interfaces.IWebBlock, ServiceStudio.Model.Interfaces.IInputParametersProvider, ServiceStudio.Model.Interfaces.IReferedByName, ServiceStudio.Model.Interfaces.IObject, ServiceStudio.Undo.ITrackableObject, ServiceStudio.Serialization.ISSSerializable, ServiceStudio.WeakReferences.IObjectWithIdentifier, ServiceStudio.Serialization.IXmlSerializable, ServiceStudio.Commands.ICommandTarget, ServiceStudio.Import.IImportTarget, ServiceStudio.CopyPaste.IPasteTarget, ServiceStudio.DragDrop.IDropTarget, ServiceStudio.DragDrop.IDraggableObject, ServiceStudio.PluginAPI.DragDrop.IDraggableType, ServiceStudio.PluginAPI.Commands.ICustomCommandTarget, ServiceStudio.Model.Interfaces.IPlaceholdersProvider, ServiceStudio.Model.Interfaces.IWebWidgetOwner, ServiceStudio.Model.Interfaces.IWidgetOwner, ServiceStudio.Model.Interfaces.ITopLevelWidgetParent, ServiceStudio.Model.Interfaces.IContentObject, ServiceStudio.Model.Interfaces.IObjectWithWebStyleSheet, ServiceStudio.Model.Interfaces.ITopLevelWebWidgetParent, ServiceStudio.Model.Interfaces.IScreenFlowNode, ServiceStudio.Model.Interfaces.INodeWithFlowInNameUsedInReference, ServiceStudio.Model.Interfaces.IClientPlaceholdersProvider, ServiceStudio.Model.Interfaces.ICustomEventsProvider, ServiceStudio.Model.Interfaces.IObjectWithJsController, ServiceStudio.Model.Interfaces.IObjectWithJsModule, ServiceStudio.Model.Interfaces.IObjectWithJsModel, ServiceStudio.Model.Interfaces.IObjectWithCustomizableIcon, ServiceStudio.Model.Interfaces.ITopLevelReferenceableElement, ServiceStudio.Model.Interfaces.IUserVisibleReferenceableElement, ServiceStudio.Model.Interfaces.IReferenceableElement, ServiceStudio.Model.Interfaces.IObjectWithWritableName, ServiceStudio.Model.Interfaces.IObjectWithDescription, ServiceStudio.Model.Interfaces.IDownloadAndOpenTarget, ServiceStudio.Model.Interfaces.IObjectWithChangeTracking, ServiceStudio.Model.Interfaces.IObjectWithJsMvc, ServiceStudio.PluginAPI.Model.UI.IWebBlock, ServiceStudio.PluginAPI.Model.UI.IContentNode, ServiceStudio.PluginAPI.Model.IModelObjectWithName, ServiceStudio.PluginAPI.Model.UI.IObjectWithWidgets, ServiceStudio.PluginAPI.Model.IObjectWithInputParameters, ServiceStudio.PluginAPI.DragDrop.IDraggableModelObject<ServiceStudio.PluginAPI.Model.UI.IContentNode>, ServiceStudio.Model.Interfaces.IObjectWithUnusedParametersWarning {

            // Builds a new adapter on every read and hands it a lambda rather than the collection,
            // so the class's Metadata is read through the lambda; the identity conversion works
            // because each AbstractMetadata is used directly as an IMetadata.
            BridaNia.Model.ISequence<BridaNia.Model.IMetadata> BridaNia.Model.IFlowNode.Metadata {
                get {
                    return new ServiceStudio.Model.API.SequenceOfModelObjects<BridaNia.Model.IMetadata, ServiceStudio.Model.AbstractMetadata>(() => Metadata, c => c);
                }
            }

            // TextResources may be null, so callers get an empty sequence instead of null and can
            // enumerate without checking.
            IEnumerable<BridaNia.Model.ITextResource> BridaNia.Model.IFlowNode.TextResources {
                get {
                    var ret = TextResources?.Resources;
                    return ret ?? System.Linq.Enumerable.Empty<BridaNia.Model.ITextResource>();
                }
            }

            // Delegates to the model factory with this block as the owner, passing the requested
            // metadata name and the managedBy value through unchanged.
            T BridaNia.Model.IFlowNode.CreateMetadata<T>(string name, string managedBy) {
                return ServiceStudio.Model.API.ModelFactory.Create<T>(this, null, name, managedBy);
            }

            // Converts the API culture enumeration to a CultureInfo first, because the class's own
            // CreateOrUpdateTranslation takes a CultureInfo.
            void BridaNia.Model.IFlowNode.CreateOrUpdateTranslation(BridaNia.Model.Enumerations.Culture culture, string id, string value) {
                CreateOrUpdateTranslation(BridaNia.Model.Enumerations.CultureExtensions.ToCultureInfo(culture), id, value);
            }

            // The API's SetTranslationBehavior is served by the class's
            // CreateOrUpdateTranslationBehavior, with the id and behavior passed unchanged.
            void BridaNia.Model.IFlowNode.SetTranslationBehavior(string id, BridaNia.Model.Enumerations.TranslationBehavior behavior) {
                CreateOrUpdateTranslationBehavior(id, behavior);
            }

            // Inside an explicit interface implementation, this.CreatedBy resolves to the class's
            // own member, not to this interface property, so these forwarding accessors do not
            // recurse; the same holds for every pass-through below.
            string BridaNia.Model.UI.IBlock.CreatedBy {
                get {
                    return this.CreatedBy;
                }
                set {
                    this.CreatedBy = value;
                }
            }

            string BridaNia.Model.UI.IBlock.Description {
                get {
                    return this.Description;
                }
                set {
                    this.Description = value;
                }
            }

            // The API calls the block's picture Icon while the class stores it in Image; both
            // accessors map one to the other.
            byte[] BridaNia.Model.UI.IBlock.Icon {
                get {
                    return this.Image;
                }
                set {
                    this.Image = value;
                }
            }

            string BridaNia.Model.UI.IBlock.LastMergedBy {
                get {
                    return this.LastMergedBy;
                }
                set {
                    this.LastMergedBy = value;
                }
            }

            DateTime BridaNia.Model.UI.IBlock.LastMergedDate {
                get {
                    return this.LastMergedDate;
                }
                set {
                    this.LastMergedDate = value;
                }
            }

            string BridaNia.Model.UI.IBlock.LastModifiedBy {
                get {
                    return this.LastModifiedBy;
                }
                set {
                    this.LastModifiedBy = value;
                }
            }

            DateTime BridaNia.Model.UI.IBlock.LastModifiedDate {
                get {
                    return this.LastModifiedDate;
                }
                set {
                    this.LastModifiedDate = value;
                }
            }

            bool BridaNia.Model.UI.IBlock.Public {
                get {
                    return this.Public;
                }
                set {
                    this.Public = value;
                }
            }

            // Only custom events that implement IBlockEvent are exposed; any other entries in
            // CustomEvents are skipped, and the filter runs lazily each time the result is
            // enumerated.
            IEnumerable<BridaNia.Model.UI.IBlockEvent> BridaNia.Model.UI.IBlock.Events {
                get {
                    return this.CustomEvents.OfType<BridaNia.Model.UI.IBlockEvent>();
                }
            }

            // Exposes the input parameters as API objects through a fresh adapter whose lambda
            // reads this.InputParameters.
            BridaNia.Model.ISequence<BridaNia.Model.IInputParameter> BridaNia.Model.UI.IBlock.InputParameters {
                get {
                    return new ServiceStudio.Model.API.SequenceOfModelObjects<BridaNia.Model.IInputParameter, ServiceStudio.Model.Variables.SerializableInputParameter>(() => this.InputParameters, c => c);
                }
            }

            // Same adapter pattern for local variables, with LocalVariable used directly as
            // ILocalVariable.
            BridaNia.Model.ISequence<BridaNia.Model.ILocalVariable> BridaNia.Model.UI.IBlock.LocalVariables {
                get {
                    return new ServiceStudio.Model.API.SequenceOfModelObjects<BridaNia.Model.ILocalVariable, ServiceStudio.Model.Variables.LocalVariable>(() => this.LocalVariables, c => c);
                }
            }

            // Top-level widgets are exposed through the same adapter, each AbstractTopLevelWidget
            // used directly as an IWidget.
            BridaNia.Model.ISequence<BridaNia.Model.UI.IWidget> BridaNia.Model.UI.IBlock.Widgets {
                get {
                    return new ServiceStudio.Model.API.SequenceOfModelObjects<BridaNia.Model.UI.IWidget, NRWebWidgets.AbstractTopLevelWidget>(() => this.Widgets, c => c);
                }
            }
            

            // Converts the API key with ToObjectKey and constructs the event with this block as
            // its owner and the given name.
            BridaNia.Model.UI.IBlockEvent BridaNia.Model.UI.IBlock.CreateEvent(string name, BridaNia.Model.IKey key) {
                return new WebBlockCustomEvent(this, ToObjectKey(key), name);
            }

        }
        
        
        public sealed partial class TriggerEvent : AbstractNode, BridaNia.Model.IFlowNode, BridaNia.Model.IFlowNodeSignature, BridaNia.Model.IObjectSignature, BridaNia.Model.IObject, BridaNia.Model.Logic.Nodes.IActionNode, BridaNia.Model.Logic.Nodes.ITriggerNode, ServiceStudio.Model.Interfaces.IObjectThatTriggersEvent, ServiceStudio.Model.Interfaces.IObject, ServiceStudio.Undo.ITrackableObject, ServiceStudio.Serialization.ISSSerializable, ServiceStudio.WeakReferences.IObjectWithIdentifier, ServiceStudio.Serialization.IXmlSerializable, ServiceStudio.Commands.ICommandTarget, ServiceStudio.Import.IImportTarget, ServiceStudio.CopyPaste.IPasteTarget, ServiceStudio.DragDrop.IDropTarget, ServiceStudio.DragDrop.IDraggableObject, ServiceStudio.PluginAPI.DragDrop.IDraggableType, ServiceStudio.PluginAPI.Commands.ICustomCommandTarget, ServiceStudio.Model.Interfaces.IBreakpointable, ServiceStudio.Model.Interfaces.IObjectWithDescription, ServiceStudio.Model.Interfaces.IObjectWithWritableName, ServiceStudio.Model.Interfaces.IObjectWithCalculatedName, ServiceStudio.Model.Interfaces.IObjectWithPropertiesReferedByName, ServiceStudio.Model.Interfaces.IReferer, ServiceStudio.Model.Interfaces.IInputParametersConsumer {
            /// <summary>
            /// Re-entry guard set while Name is being split into CustomName/CustomNameIsSuffix or
            /// those are being written; RefreshName and RefreshNameCacheProperties both return
            /// early while it is set.
            /// </summary>
            private bool settingName;
            private bool refreshingName; // set while the name is being refreshed
            private bool settingNameCacheProperties; // set while the name-dependent cached properties are refreshed
            /// <summary>
            /// The three static lists are shared by every TriggerEvent and are built lazily on
            /// first access.
            /// </summary>
            private static List<PropertyDescriptors.IPropertyDescriptor> specificProperties;
            private static List<PropertyDescriptors.IPropertyDescriptor> inheritedProperties;
            private static List<PropertyDescriptors.IPropertyDescriptor> propertyCollection;
            /// <summary>
            /// When the object being replaced is the referenced event, the reference moves to the
            /// new object; the as cast yields null if the new object is not a WebBlockCustomEvent,
            /// which clears the reference.
            /// </summary>
            public override void ReplaceReferences(AbstractObject previousObject, AbstractObject newObject) {
                base.ReplaceReferences(previousObject, newObject);
                if (_event != null && previousObject == _event) {
                    SetEvent(newObject as WebBlockCustomEvent, SetReason.ReferenceReplaced);
                }
            }

            /// <summary>
            /// Writes the backing field directly instead of going through SetEvent; the assertion
            /// requires change tracking on the owning eSpace to be off when this runs.
            /// </summary>
            public override void CleanupReferences(AbstractObject previousObject) {
                base.CleanupReferences(previousObject);
                DebugExtensions.MustBeFalse(OwnerESpace.TrackChanges);
                if (_event != null && previousObject == _event) {
                    _event = null;
                }
            }

            /// <summary>
            /// Yields the base class's references first, then the referenced event if one is set;
            /// nothing extra is yielded when _event is null.
            /// </summary>
            public override IEnumerable<AbstractObject> ReferedObjects {
                get {
                    foreach (var referedObject in base.ReferedObjects) {
                        yield return referedObject;
                    }
                    if (_event != null) yield return _event;
                }
            }

            /// <summary>
            /// No state is captured before argument synchronization, so null is returned and the
            /// matching after-hook has nothing to restore.
            /// </summary>
            object ServiceStudio.Model.Interfaces.IArgumentParametersConsumer<ServiceStudio.Model.Interfaces.IInputParameter>.OnBeforeSynchronizeArguments() {
                return null;
            }

            void ServiceStudio.Model.Interfaces.IArgumentParametersConsumer<ServiceStudio.Model.Interfaces.IInputParameter>.OnAfterSynchronizeArguments(object stateBeforeSynchronization) {
            }

            /// <summary>
            /// Exposes the Arguments collection as the generic argument interface by casting each
            /// element lazily.
            /// </summary>
            IEnumerable<ServiceStudio.Model.Interfaces.IArgument<ServiceStudio.Model.Interfaces.IInputParameter>> ServiceStudio.Model.Interfaces.IArgumentParametersConsumer<ServiceStudio.Model.Interfaces.IInputParameter>.Arguments {
                get {
                    return System.Linq.Enumerable.Cast<ServiceStudio.Model.Interfaces.IArgument<ServiceStudio.Model.Interfaces.IInputParameter>>(Arguments);
                }
            }

            /// <summary>
            /// The referenced event supplies the parameters that arguments are synchronized
            /// against; it is null when no event is set.
            /// </summary>
            ServiceStudio.Model.Interfaces.IArgumentParametersProvider<ServiceStudio.Model.Interfaces.IInputParameter> ServiceStudio.Model.Interfaces.IArgumentParametersConsumer<ServiceStudio.Model.Interfaces.IInputParameter>.ParametersProvider {
                get {
                    return Event;
                }
            }

            ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor ServiceStudio.Model.Interfaces.IArgumentParametersConsumer<ServiceStudio.Model.Interfaces.IInputParameter>.ParametersProviderPropertyDescriptor {
                get {
                    return EventPropertyDescriptor;
                }
            }

            PreviousValue ServiceStudio.Model.Interfaces.IArgumentParametersConsumer<ServiceStudio.Model.Interfaces.IInputParameter>.PreviousParametersProviderValue {
                get {
                    return PreviousEventValue;
                }
            }

            /// <summary>
            /// New arguments are created with this node as their owner.
            /// </summary>
            ServiceStudio.Model.Interfaces.IArgument<ServiceStudio.Model.Interfaces.IInputParameter> ServiceStudio.Model.Interfaces.IArgumentParametersConsumer<ServiceStudio.Model.Interfaces.IInputParameter>.CreateNewArgument() {
                return new Argument(this);
            }

            ServiceStudio.Model.Interfaces.IInputParametersProvider ServiceStudio.Model.Interfaces.IInputParametersConsumer.ParametersProvider {
                get {
                    return Event;
                }
            }

            /// <summary>
            /// Returns true unless a renamed object matches the pending previous event name but
            /// cannot be bound. With no PreviousEventValue, or a different name, nothing changes
            /// and true is returned. Example: PreviousName "OnSave" and an event renamed to
            /// "onsave" match because the comparison ignores case; binding then also needs the name
            /// used in reference from this node to match the stored one and the descriptor to
            /// accept the object, after which Event is set and the pending value cleared.
            /// </summary>
            bool ServiceStudio.Model.Interfaces.IObjectWithPropertiesReferedByName.Rebind(ServiceStudio.Model.Interfaces.IReferedByName renamedObj) {
                bool bind = true;
                string nameUsedInReference = renamedObj.AsAbstractObject.GetNameUsedInReference(this);
                string renamedObjName = renamedObj.AsAbstractObject.Name;
                if (PreviousEventValue != null && StringUtils.EqualsIgnoreCase(renamedObjName, PreviousEventValue.PreviousName)) {
                    WebBlockCustomEvent toBind = renamedObj as WebBlockCustomEvent;
                    // A matching name on an object that is not a WebBlockCustomEvent cannot be
                    // bound to the event property.
                    if (toBind == null) {
                        bind = false;
                    } else {
                        if (StringUtils.EqualsIgnoreCase(nameUsedInReference, PreviousEventValue.PreviousNameUsedInReference)
                            && EventPropertyDescriptor.IsValid(this, renamedObj)
                            && IsValidValueForPropertyRebind(EventPropertyDescriptor, renamedObj)) {
                            Event = toBind;
                            PreviousEventValue = null;
                        } else {
                            bind = false;
                        }
                    }
                }
                return bind;
            }

            /// <summary>
            /// Yields at most one name, the name of the event this node still waits to bind to.
            /// </summary>
            IEnumerable<string> ServiceStudio.Model.Interfaces.IObjectWithPropertiesReferedByName.UnboundReferencesNames {
                get {
                    if (PreviousEventValue != null) {
                        yield return PreviousEventValue.PreviousName;
                    }
                }
            }

            /// <summary>
            /// After the base handling, raises a property update for each of this class's merged
            /// properties that the merge actually set.
            /// </summary>
            protected override void CallEventsForMergedProperties(Func<PropertyMetadata, bool> wasSet) {
                base.CallEventsForMergedProperties(wasSet);
                if (wasSet(NamePropertyMetadata)) OnPropertyUpdate(NamePropertyMetadata);
                if (wasSet(DescriptionPropertyMetadata)) OnPropertyUpdate(DescriptionPropertyMetadata);
                if (wasSet(EventPropertyMetadata)) OnPropertyUpdate(EventPropertyMetadata);
                if (wasSet(PreviousEventValuePropertyMetadata)) OnPropertyUpdate(PreviousEventValuePropertyMetadata);
                if (wasSet(CustomNamePropertyMetadata)) OnPropertyUpdate(CustomNamePropertyMetadata);
                if (wasSet(CustomNameIsSuffixPropertyMetadata)) OnPropertyUpdate(CustomNameIsSuffixPropertyMetadata);
            }

            /// <summary>
            /// For each property, either keeps the local value and records it as skipped, or copies
            /// the foreign object's value with SetReason.Merge. PreviousEventValue is copied before
            /// Event on purpose: the Event branch may replace PreviousEventValue, and doing it in
            /// the other order would let the foreign previous value overwrite that.
            /// </summary>
            internal override void MergeRegularProperties(HashSet<PropertyMetadata> skippedProperties) {
                base.MergeRegularProperties(skippedProperties);
                var other = (TriggerEvent)Match.ForeignObject;
                if (Match.SkipProperty(PreviousEventValuePropertyMetadata)) {
                    //We did not change the value. Let's keep it as it was.
                    skippedProperties.Add(PreviousEventValuePropertyMetadata);
                } else {
                    SetPreviousEventValue(other.PreviousEventValue, SetReason.Merge);
                }
                if (Match.SkipProperty(NamePropertyMetadata)) {
                    //We did not change the value. Let's keep it as it was.
                    skippedProperties.Add(NamePropertyMetadata);
                } else {
                    SetName(other.Name, SetReason.Merge);
                }
                if (Match.SkipProperty(DescriptionPropertyMetadata)) {
                    //We did not change the value. Let's keep it as it was.
                    skippedProperties.Add(DescriptionPropertyMetadata);
                } else {
                    SetDescription(other.Description, SetReason.Merge);
                }
                if (Match.SkipProperty(EventPropertyMetadata)) {
                    //We did not change the value. Let's keep it as it was.
                    skippedProperties.Add(EventPropertyMetadata);
                } else {
                    // The foreign event is mapped to its local counterpart through the match tree;
                    // a null foreign event stays null.
                    var referedObj = other.Event;
                    var mergedObj = referedObj == null ? null : (WebBlockCustomEvent)MatchTree.ForeignToLocal(referedObj);
                    //If it's a zombie, is the same as can't find
                    if (mergedObj is {IsZombie: true}) {
                        mergedObj = null;
                    }

                    // If the event is not found, we need to register it
                    if (mergedObj == null && referedObj != null) {
                        // The foreign object had an event but no live local counterpart exists, so
                        // its name is recorded so that InnerRefreshState or Rebind can bind it
                        // later by name.
                        PreviousEventValue = new PreviousValue(this, referedObj);
                    }
                    SetEvent(mergedObj, SetReason.Merge);
                }
                if (Match.SkipProperty(CustomNamePropertyMetadata)) {
                    //We did not change the value. Let's keep it as it was.
                    skippedProperties.Add(CustomNamePropertyMetadata);
                } else {
                    SetCustomName(other.CustomName, SetReason.Merge);
                }
                if (Match.SkipProperty(CustomNameIsSuffixPropertyMetadata)) {
                    //We did not change the value. Let's keep it as it was.
                    skippedProperties.Add(CustomNameIsSuffixPropertyMetadata);
                } else {
                    SetCustomNameIsSuffix(other.CustomNameIsSuffix, SetReason.Merge);
                }
            }

            /// <summary>
            /// Scope lookups for this node go through a TriggerEvent-specific scope entry built
            /// around this node and the given context.
            /// </summary>
            public override sealed ServiceStudio.Scope.ScopeEntry AsScopeEntry(ServiceStudio.Scope.ScopeEntry parent, AbstractObject context) {
                return new TriggerEventScopeEntry(parent, context, this);
            }

            protected override ServiceStudio.Scope.ScopeCache CreateTopLevelScopeEntriesCache() {
                return new TriggerEventScopeCache(this);
            }

            /// <summary>
            /// Recomputes the name straight into the backing field after loading, so no setter
            /// logic or change notification runs.
            /// </summary>
            internal override void OnAfterLoad() {
                base.OnAfterLoad();
                _name = CalculateName();
            }

            internal void RefreshName() {
                RefreshName(CustomName, CustomNameIsSuffix);
            }

            /// <summary>
            /// Rebuilds Name from the given custom name, prefixing it when customNameIsSuffix is
            /// set. Example: prefix "Trigger" and custom name "Save" with the flag set give
            /// "TriggerSave"; without the flag the name is just "Save". Returns at once while a set
            /// or refresh is under way, so the chain of SetName and the name-cache refresh cannot
            /// loop.
            /// </summary>
            private void RefreshName(string customName, bool customNameIsSuffix) {
                if (settingName || refreshingName)
                    return;

                refreshingName = true;

                try {
                    //if the prefix is not in the customName, The customNameIsSuffix should be false
                    if (customNameIsSuffix) {
                        SetName(GetNamePrefix() + customName);
                    } else {
                        SetName(customName);
                    }
                } finally {
                    refreshingName = false;
                }
            }

            /// <summary>
            /// Same rule as RefreshName but only returns the result; with CustomNameIsSuffix false
            /// and CustomName null the result is null.
            /// </summary>
            private string CalculateName() {
                return CustomNameIsSuffix
                    ? GetNamePrefix() + CustomName
                    : CustomName;
            }

            /// <summary>
            /// Only while the owning eSpace is loading and the feature flag is on does it compute
            /// the name into the backing field; it reports success only when the result is not
            /// null, and returns false during a name set or refresh.
            /// </summary>
            private bool TryCalculateNameWhileLoading() {
                if (settingName || refreshingName) {
                    return false;
                }
                if (OwnerESpace.IsLoading && 
                    FeaturesProvider.Values.FixNestedRecordsMarkingModuleAsModifiedOnLoad) {
                    _name = CalculateName();
                    return _name != null;
                } else {
                    return false;
                }
            }

            /// <summary>
            /// Splits the current Name back into CustomName and CustomNameIsSuffix, the reverse of
            /// RefreshName. Example: prefix "Trigger" and name "TriggerSave" give suffix true and
            /// CustomName "Save"; name "Go" gives suffix false and CustomName "Go". StartsWith here
            /// is case-sensitive, so "triggerSave" would not count as prefixed.
            /// </summary>
            private void RefreshNameCacheProperties() {
                if (settingName || settingNameCacheProperties) {
                    return;
                }

                // Set so that the writes to CustomName and CustomNameIsSuffix below do not trigger
                // another rebuild of Name through RefreshName.
                settingName = true;

                try {
                    var prefix = GetNamePrefix();

                    if (!StringUtils.IsEmpty(prefix) && !StringUtils.IsEmpty(_name) && _name.StartsWith(prefix)) {
                        CustomNameIsSuffix = true;
                        CustomName = _name.Substring(prefix.Length);
                    } else {
                        CustomNameIsSuffix = false;
                        CustomName = _name;

                        // An unprefixed name that is still a default name is replaced by the
                        // event's base name while an event is set.
                        if (Event != null && !StringUtils.IsEmpty(CustomName) && IsDefaultName(CustomName)) {
                            SetName(((ServiceStudio.Model.Interfaces.IObject)Event).GetBaseNameForCalculatedName(this));
                        }
                    }
                } finally {
                    settingName = false;
                }
            }

            string ServiceStudio.Model.Interfaces.IObjectWithCalculatedName.NamePrefix {
                get { return GetNamePrefix(); }
            }

            /// <summary>
            /// The prefix comes from the event when one is set; otherwise from the previous value's
            /// name used in reference, so an unresolved reference keeps the same prefix. A
            /// non-empty prefix is normalized with FixName using the kind's extended-name flag and
            /// name limit, then trimmed; an empty or null prefix is returned unchanged, so both
            /// being absent yields null.
            /// </summary>
            private string GetNamePrefix() {
                return GetNamePrefix(Event, PreviousEventValue, AbstractObjectKind);
            }

            private static string GetNamePrefix(ServiceStudio.Model.Interfaces.IObject nameProvider, PreviousValue previousValue, AbstractObjectKind kind) {
                string prefix;
                if (nameProvider != null) {
                    prefix = nameProvider.GetBaseNameForCalculatedName(kind);
                } else {
                    prefix = previousValue?.PreviousNameUsedInReference;
                }

                if (!StringUtils.IsEmpty(prefix)) {
                    prefix = StringUtils.FixName(prefix, kind.HasExtendedName, kind.NameLimit).Trim();
                }
                return prefix;
            }

            /// <summary>
            /// A rename of the referenced event after load must change this node's prefix, so the
            /// name is rebuilt.
            /// </summary>
            internal override void OnReferedObjectNameChangeWhenLoaded(AbstractObject referedObject) {
                base.OnReferedObjectNameChangeWhenLoaded(referedObject);
                if (referedObject == Event) {
                    RefreshName();
                }
            }

            protected override void InnerRefreshState(RefreshReason reason, Func<PropertyMetadata, bool> wasSet, Func<string, ServiceStudio.Import.IImportAdditionalData> additionalDataGetter) {
                //We need to do this first in order to have a proper state of the node.
                if (reason == RefreshReason.ImportedObject) {
                    RefreshName();
                }

                // Rebuilds Name from the newly set custom parts with settingNameCacheProperties
                // raised, so RefreshNameCacheProperties will not split the new name back; the flag
                // is restored to its earlier value rather than cleared.
                if (wasSet(CustomNamePropertyMetadata) || wasSet(CustomNameIsSuffixPropertyMetadata)) {
                    var originalState = this.settingNameCacheProperties;
                    settingNameCacheProperties = true;
                    RefreshName();
                    settingNameCacheProperties = originalState;
                }

                // With an event set, a name that is not prefix-based and is empty or a default
                // name takes the event's base name; otherwise the name is rebuilt with the new
                // prefix.
                if (wasSet(EventPropertyMetadata)) {
                    if (Event != null) {
                        if (!this.CustomNameIsSuffix && (StringUtils.IsEmpty(CustomName) || IsDefaultName(CustomName))) {
                            SetName(((ServiceStudio.Model.Interfaces.IObject)Event).GetBaseNameForCalculatedName(this));
                        } else {
                            RefreshName();
                        }
                    } else {
                        // With the event cleared, the full current name becomes CustomName with no
                        // prefix, so CalculateName still returns the same text and the name no
                        // longer depends on the event. The guard keeps these writes from
                        // re-entering.
                        if (!settingName) {
                            settingName = true;
                            try {
                                CustomNameIsSuffix = false;
                                CustomName = Name;
                            } finally {
                                settingName = false;
                            }
                        }
                    }
                }
                // A directly set name has to be split again into its prefix-dependent cache
                // properties.
                if (wasSet(NamePropertyMetadata)) {
                    RefreshNameCacheProperties();
                }

                // The base refresh runs after the name work above, so it sees the settled name.
                base.InnerRefreshState(reason, wasSet, additionalDataGetter);

                // Arguments are synchronized against the new event's parameters whenever the event
                // changed.
                if (wasSet(EventPropertyMetadata)) {
                    ArgumentUtils.SynchronizeArguments(this);
                }

                if (reason == RefreshReason.ImportedObject || reason == RefreshReason.MergedObject) {
                    /* We came here and PreviousEventValue is not null if after the import/merge, we still did not link to an event.   */
                    if (PreviousEventValue != null && !this.IsZombie) {
                        if (Event != null) {
                            if (!EventPropertyDescriptor.IsValid(this, Event)) {
                                //If there is already a valid event, the previous value won't be used.
                                Event = (WebBlockCustomEvent)EventPropertyDescriptor.GetValueByPreviousValue(this, PreviousEventValue);
                                if (Event == null) {
                                    OwnerESpace.RegisterNamedReference(this, PreviousEventValue);
                                } else {
                                    PreviousEventValue = null;
                                }
                            } else {
                                PreviousEventValue = null;
                            }
                        } else {
                            Event = (WebBlockCustomEvent)EventPropertyDescriptor.GetValueByPreviousValue(this, PreviousEventValue);
                            if (Event == null) {
                                OwnerESpace.RegisterNamedReference(this, PreviousEventValue);
                            } else {
                                PreviousEventValue = null;
                            }
                        }
                    }
                }

                // Runs after the rebinding above, so the descriptor works on the final Event
                // value.
                if (reason == RefreshReason.ImportedObject || reason == RefreshReason.MergedObject) {
                    EventPropertyDescriptor.CoerceValueAndKeepPrevious(this);
                }
            }

            /// <summary>
            /// A trigger-event node always requires a name.
            /// </summary>
            bool ServiceStudio.Model.Interfaces.IObjectWithWritableName.NameIsOptional {
                get { return false; }
            }

            ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor ServiceStudio.Model.Interfaces.IObjectWithWritableName.NamePropertyDescriptor {
                get { return NamePropertyDescriptor; }
            }

            PropertyMetadata ServiceStudio.Model.Interfaces.IObjectWithDescription.DescriptionPropertyMetadata {
                get { return DescriptionPropertyMetadata; }
            }

            /// <summary>
            /// The complete description is the Description text alone.
            /// </summary>
            string ServiceStudio.Model.Interfaces.IObjectWithDescription.CompleteDescription {
                get { return Description; }
            }

            //------------------------------------------------------------------------------
            // Properties
            //------------------------------------------------------------------------------

            protected override List<ServiceStudio.Model.PropertyDescriptors.IPropertyDescriptor> SpecificPropertyCollection {
                // Lists this class's own descriptors, including wrapper descriptors for the
                // Arguments and Metadata child collections; built once and shared by all
                // instances.
                get {
                    if (specificProperties == null) {
                        specificProperties = new List<ServiceStudio.Model.PropertyDescriptors.IPropertyDescriptor>() {
                                NamePropertyDescriptor,
                                DescriptionPropertyDescriptor,
                                EventPropertyDescriptor,
                                new ServiceStudio.Model.PropertyDescriptors.ChildrenWrapperPropertyDescriptor(BridaNia.Model.Implementation.CollectionIndex.Arguments, "Arguments"),
                                CustomNamePropertyDescriptor,
                                CustomNameIsSuffixPropertyDescriptor,
                                new ServiceStudio.Model.PropertyDescriptors.ChildrenWrapperPropertyDescriptor(BridaNia.Model.Implementation.CollectionIndex.Metadata, "Metadata")
                        };
                    }
                    return specificProperties;
                }
            }

            protected override List<ServiceStudio.Model.PropertyDescriptors.IPropertyDescriptor> PropertyCollection {
                // Locks on the type so the shared list is built once: the inherited list is empty
                // here, so the result is the specific descriptors, reordered by
                // CustomizePropertiesOrder; later calls return the same list.
                get {
                    lock (typeof(TriggerEvent)) {
                        if (inheritedProperties == null) {
                            inheritedProperties = new List<ServiceStudio.Model.PropertyDescriptors.IPropertyDescriptor>();
                        }
                        if (propertyCollection == null) {
                            propertyCollection = new List<ServiceStudio.Model.PropertyDescriptors.IPropertyDescriptor>();
                            propertyCollection.AddRange(inheritedProperties);
                            propertyCollection.AddRange(SpecificPropertyCollection);
                            CustomizePropertiesOrder(propertyCollection);
                        }
                        return propertyCollection;
                    }
                }
            }

            protected override void InnerAddModelFeaturesUsages(Action<BridaNia.MetaModel.ModelFeatures.ModelFeature, ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor> addUsage) {
                base.InnerAddModelFeaturesUsages(addUsage);
                // Any metadata entry whose kind is not tagged with the ElementsMetadata feature
                // counts as a usage of that feature; addUsage is called at most once, with no
                // property descriptor.
                if (this.Metadata.Any(c => c.AbstractObjectKind.ModelFeature == null || c.AbstractObjectKind.ModelFeature != ModelFeatures.ModelFeatures.ElementsMetadata)) {
                    addUsage(ModelFeatures.ModelFeatures.ElementsMetadata, null);
                }
            }

            /// <summary>
            /// After the base refresh, the parent's async cache is invalidated; when the event
            /// changed to a non-null value, name-change handling runs and every argument's
            /// verification cache is cleared so it is checked again against the new event.
            /// </summary>
            internal override void RefreshState(RefreshReason reason, Func<PropertyMetadata, bool> wasSet, Func<string, ServiceStudio.Import.IImportAdditionalData> additionalDataGetter) {
                base.RefreshState(reason, wasSet, additionalDataGetter);
                InvalidateDependentCaches();
                if (wasSet(EventPropertyMetadata) && Event != null) {
                    OnAfterNameChange();
                    Arguments.Apply(a => a.RecursiveInvalidateVerifyCache());
                }
            }

            /// <summary>
            /// Only a parent that implements IAsyncAction is told to recompute whether it is
            /// asynchronous.
            /// </summary>
            private void InvalidateDependentCaches() {
                if (this.Parent is ServiceStudio.Model.Interfaces.IAsyncAction) {
                    ((ServiceStudio.Model.Interfaces.IAsyncAction)Parent).RecursivelyInvalidateIsAsync();
                }
            }

            /// <summary>
            /// Deleting this node can also change whether its parent is asynchronous, so the same
            /// invalidation runs.
            /// </summary>
            protected override void OnStartingToDelete() {
                base.OnStartingToDelete();
                InvalidateDependentCaches();
            }

            /// <summary>
            /// For the Event property, a value is valid only if the enclosing block can trigger it;
            /// a value that is not an ICustomEvent reaches CanTriggerEvent as null.
            /// </summary>
            public override bool IsValidPredefinedValueForProperty(ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor descriptor, AbstractObject value) {
                if (descriptor == EventPropertyDescriptor) {
                    return this.FindParent<ServiceStudio.Model.Interfaces.IWebBlock>().CanTriggerEvent((value as ICustomEvent));
                } else {
                    return base.IsValidPredefinedValueForProperty(descriptor, value);
                }
            }

        }
    }
}
