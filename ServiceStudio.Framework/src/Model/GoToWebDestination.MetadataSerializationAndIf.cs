/*
 * Models a flow node that jumps to a web destination. It holds a direct reference to the target
 * and a PreviousValue fallback that keeps the target's name while no live target is bound. The
 * setters take the write lock, record an undo field change, keep the owning ESpace's
 * named-reference registration in step and raise property updates. Binary undo serialization, XML
 * load/save, merging, import/merge refresh, reference replacement and rename rebinding each move
 * the reference/name pair between its bound and unbound states. The static constructor wires the
 * raw field accessors, metadata and descriptors that the undo and property systems use. The same
 * file holds part of the If node: its label and condition setters and the bridges from its
 * explicit interfaces to the internal model.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ServiceStudio.Import;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Scope;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.Verify;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using ServiceStudio.Merge;
using ServiceStudio.Model.API;
using ServiceStudio.Model.API.V1;
using BridaNia.MetaModel;
using BridaNia.MetaModel.Enumerations;
using ServiceStudio.Expressions;

namespace ServiceStudio.Model {
    
    
    public static partial class Nodes {
        
        public sealed partial class GoToWebDestination : AbstractGoToDestinationNode, BridaNia.Model.UI.Web.IWebFlowNode, BridaNia.Model.UI.Web.IWebFlowNodeSignature, BridaNia.Model.UI.Web.IGoToDestination, IWebDestination, ServiceStudio.PluginAPI.Commands.ICustomCommandTarget, IObjectWithPropertiesReferedByName, IReferer {
            /// <summary>
            /// Holds the destination's name while no target is bound, for example after a merge
            /// whose foreign target has no live local match. Rebind and InnerRefreshState clear it
            /// once a target is resolved.
            /// </summary>
            private PreviousValue _previousDestinationValue;
            private IWebDestinationWithUrl _destination;
            /// <summary>
            /// The raw field accessors are handed to Undo.Operations.CreateChangeField, so the undo
            /// system reads and writes the fields directly rather than through the public
            /// properties.
            /// </summary>
            private static readonly Func<GoToWebDestination, IWebDestinationWithUrl> _destinationGetter;
            private static readonly Func<GoToWebDestination, PreviousValue> _previousDestinationValueGetter;
            private static readonly Action<GoToWebDestination, IWebDestinationWithUrl> _destinationSetter;
            private static readonly Action<GoToWebDestination, PreviousValue> _previousDestinationValueSetter;
            /// <summary>
            /// These metadata instances serve as keys for ShouldSerialize, ShouldSave, merge
            /// SkipProperty, wasSet checks and OnPropertyUpdate notifications.
            /// </summary>
            public static readonly PropertyMetadata DestinationPropertyMetadata;
            public static readonly PropertyMetadata PreviousDestinationValuePropertyMetadata;
            /// <summary>
            /// Unlike the raw accessors, this descriptor goes through the public properties. Edits
            /// made through it therefore pass through the setters, with their locking, undo and
            /// registration.
            /// </summary>
            public static readonly DestinationPropertyDescriptor<GoToWebDestination, IWebDestinationWithUrl> DestinationPropertyDescriptor;
            public static readonly PreviousValuePropertyDescriptor<GoToWebDestination> PreviousDestinationValuePropertyDescriptor;
            /// <summary>
            /// Per-instance caches that the collection properties below build lazily on first
            /// access.
            /// </summary>
            private List<IPropertyDescriptor> specificProperties;
            private List<IPropertyDescriptor> inheritedProperties;
            private List<IPropertyDescriptor> propertyCollection;
            private IEnumerable<PropertyDescriptor> properties;


            static GoToWebDestination() {
                _destinationGetter = ((Func<GoToWebDestination, IWebDestinationWithUrl>)((obj) => obj._destination));
                _destinationSetter = ((Action<GoToWebDestination, IWebDestinationWithUrl>)((obj, val) => obj._destination = val));
                _previousDestinationValueGetter = ((Func<GoToWebDestination, PreviousValue>)((obj) => obj._previousDestinationValue));
                _previousDestinationValueSetter = ((Action<GoToWebDestination, PreviousValue>)((obj, val) => obj._previousDestinationValue = val));
                DestinationPropertyMetadata = new PropertyMetadata("Destination", "Destination", false, string.Empty, true, false, false, false, false, true, false, false, false, false, false, false, false, false, null);
                PreviousDestinationValuePropertyMetadata = new PropertyMetadata("PreviousDestinationValue", "", false, string.Empty, true, false, false, false, true, false, true, false, false, false, false, false, false, true, null);
                // The getter and setter lambdas use the Destination and PreviousDestinationValue
                // properties, not the fields. The descriptor can therefore coerce or restore a
                // destination from the previous value through the normal setters.
                DestinationPropertyDescriptor = new DestinationPropertyDescriptor<GoToWebDestination, IWebDestinationWithUrl>(new PropertyDescriptorInfo(PropertyType.Browsable, "Destination", "Destination", "ServiceStudio.Framework/Images/WebLink.ico", null, false, false, false, true, true, false, false, ((Func<IObject, object>)((IObject obj) => null)), null), ((Func<GoToWebDestination, PropertyMetadata>)((o) => DestinationPropertyMetadata)), ((Func<GoToWebDestination, IWebDestinationWithUrl>)((obj) => obj.Destination)), ((Action<GoToWebDestination, IWebDestinationWithUrl>)((obj, val) => obj.Destination = val)), ((Func<GoToWebDestination, PreviousValue>)((obj) => obj.PreviousDestinationValue)), ((Action<GoToWebDestination, PreviousValue>)((obj, val) => obj.PreviousDestinationValue = val)));
                // Pairs the previous-value descriptor with the destination descriptor it belongs
                // to.
                PreviousDestinationValuePropertyDescriptor = new PreviousValuePropertyDescriptor<GoToWebDestination>(new PropertyDescriptorInfo(PropertyType.PreviousValue, "PreviousDestinationValue", "PreviousDestinationValue", null, null, true, false, false, false, false, false, false, ((Func<IObject, object>)((IObject obj) => null)), null), ((Func<GoToWebDestination, PropertyMetadata>)((o) => PreviousDestinationValuePropertyMetadata)), ((Func<GoToWebDestination, PreviousValue>)((obj) => obj.PreviousDestinationValue)), DestinationPropertyDescriptor);
            }
            


       

            
            /// <summary>
            /// Each typed parent constructor casts the parent to IParent&lt;AbstractNode&gt; and
            /// forwards to the constructor that runs OnAfterInit.
            /// </summary>
            public GoToWebDestination(AbstractEntity parent) : 
                    this(((IParent<AbstractNode>)(parent))) {
            }
            
            public GoToWebDestination(AbstractFlow parent) : 
                    this(((IParent<AbstractNode>)(parent))) {
            }
            
            public GoToWebDestination(NRNodes.AbstractWebInteractiveContentNode parent) : 
                    this(((IParent<AbstractNode>)(parent))) {
            }
            
            /// <summary>
            /// Runs OnAfterInit under the write lock. The finally block releases the lock even if
            /// initialisation throws.
            /// </summary>
            public GoToWebDestination(IParent<AbstractNode> parent) : 
                    base(parent) {
                EnterWriteLock();
                try {
                    OnAfterInit();
                }
                finally {
                    ExitWriteLock();
                }
            }
            
            /// <summary>
            /// Key-only construction runs no OnAfterInit and takes no lock.
            /// </summary>
            private GoToWebDestination(ObjectKey key) : 
                    base(key) {
            }
            
            /// <summary>
            /// Used by the model API to create the node under a given parent with an explicit key.
            /// It runs the same locked OnAfterInit as the public constructor.
            /// </summary>
            [ModelAPIConstructor()]
            internal GoToWebDestination(IParent<AbstractNode> parent, ObjectKey key) : 
                    base(parent, key) {
                EnterWriteLock();
                try {
                    OnAfterInit();
                }
                finally {
                    ExitWriteLock();
                }
            }

            /// <summary>
            /// After the base state, reads the destination and then the previous value, matching
            /// the order in which Serialize writes them. Both go straight into the fields, so no
            /// undo entry, named-reference registration or property event happens here.
            /// </summary>
            public GoToWebDestination(IUndoDeserializer reader) : 
                     base(reader) {
                reader.Read<IWebDestinationWithUrl>(out _destination);
                reader.Read(out _previousDestinationValue);
            }

            /// <summary>
            /// Writes base state first, then each field only when the writer asks for that
            /// property's metadata.
            /// </summary>
            public override void Serialize(IBinarySerializer writer) {
                base.Serialize(writer);
                if (writer.ShouldSerialize(DestinationPropertyMetadata)) {
                    writer.Write(((ISSSerializable)(this._destination)));
                }
                if (writer.ShouldSerialize(PreviousDestinationValuePropertyMetadata)) {
                    writer.Write(this._previousDestinationValue);
                }
            }

            /// <summary>
            /// Does nothing when the new value equals the current one. Otherwise it unregisters the
            /// old name, records undo, assigns, registers the new name and notifies, all under the
            /// write lock.
            /// </summary>
            private void SetPreviousDestinationValue(PreviousValue value, SetReason reason) {
                if ((this._previousDestinationValue != value)) {
                    EnterWriteLock();
                    try {
                        if ((this._previousDestinationValue != null)) {
                            // The old by-name reference is removed from OwnerESpace before
                            // replacement, so the ESpace never tracks a name this node no longer
                            // holds.
                            OwnerESpace.UnregisterNamedReference(((IObjectWithPropertiesReferedByName)(this)), _previousDestinationValue);
                        }
                        // Called while the field still holds the old value, before the assignment
                        // below.
                        Undo.Operations.CreateChangeField(this, _previousDestinationValueGetter, _previousDestinationValueSetter, PreviousDestinationValuePropertyDescriptor.PropertyCSharpType);
                        this._previousDestinationValue = value;
                        // Only a non-null previous value is registered. Setting null therefore
                        // leaves the node with no tracked unbound name.
                        if ((this._previousDestinationValue != null)) {
                            OwnerESpace.RegisterNamedReference(((IObjectWithPropertiesReferedByName)(this)), _previousDestinationValue);
                        }
                        this.OnPropertyUpdate(PreviousDestinationValuePropertyMetadata);
                    }
                    finally {
                        ExitWriteLock();
                    }
                }
            }
            
            /// <summary>
            /// Loads both fields directly, bypassing the setters. The loaded previous value is not
            /// registered here; InnerRefreshState registers it on import or merge when it still
            /// cannot be resolved.
            /// </summary>
            public override void LoadPropertyAttributes(IObjectAttributeReader loader) {
                base.LoadPropertyAttributes(loader);
                _destination = loader.LoadReference<IWebDestinationWithUrl>(this, DestinationPropertyMetadata);
                _previousDestinationValue = loader.GetPreviousValue(PreviousDestinationValuePropertyMetadata);
            }

            /// <summary>
            /// The reference is saved together with the previous-value metadata. A separate
            /// previous-value attribute is written only while the destination is null. For example,
            /// a null destination with previous name "Home" saves the attribute; once a destination
            /// is set, only the reference is saved.
            /// </summary>
            public override void SavePropertyAttributes(IXmlSerializer saver) {
                base.SavePropertyAttributes(saver);
                if (saver.ShouldSave(((AbstractObject)(this)), DestinationPropertyMetadata)) {
                    saver.SaveReference(this, DestinationPropertyMetadata, PreviousDestinationValuePropertyMetadata, ((_destination == null) 
                                    ? null : _destination.AsAbstractObject));
                }
                if ((saver.ShouldSave(((AbstractObject)(this)), PreviousDestinationValuePropertyMetadata) 
                            && ((_previousDestinationValue != null) 
                            && (_destination == null)))) {
                    saver.AddAttribute(PreviousDestinationValuePropertyMetadata, _previousDestinationValue);
                }
            }

            /// <summary>
            /// Matches by object identity, since the casts to object avoid any overloaded equality.
            /// If newObject is not an IWebDestinationWithUrl, the cast yields null and the
            /// destination is cleared through the normal set path.
            /// </summary>
            public override void ReplaceReferences(AbstractObject previousObject, AbstractObject newObject) {
                base.ReplaceReferences(previousObject, newObject);
                if (((_destination != null) 
                            && (((object)(previousObject)) == ((object)(_destination.AsAbstractObject))))) {
                    IWebDestinationWithUrl val = (newObject as IWebDestinationWithUrl);
                    SetDestination(val, SetReason.ReferenceReplaced);
                }
            }

            /// <summary>
            /// Requires change tracking to be off, then clears the field directly with no undo
            /// entry, registration change or property event.
            /// </summary>
            public override void CleanupReferences(AbstractObject previousObject) {
                base.CleanupReferences(previousObject);
                OwnerESpace.TrackChanges.MustBeFalse();
                if (((_destination != null) 
                            && (((object)(previousObject)) == ((object)(_destination.AsAbstractObject))))) {
                    _destination = null;
                }
            }

            /// <summary>
            /// Yields the base class's referred objects first, then the destination's object when
            /// one is set.
            /// </summary>
            public override IEnumerable<AbstractObject> ReferedObjects {
                get {
                    foreach (AbstractObject b in base.ReferedObjects) {
                        yield return b;
                    }
                    if ((_destination != null)) {
                        yield return _destination.AsAbstractObject;
                    }
                }
            }

            /// <summary>
            /// Returns true when the rename does not concern this node: there is no previous value,
            /// or the new name differs from the stored one. Returns false when the name matches but
            /// the object is not a web destination, was referenced under a different name when the
            /// previous value was stored, or fails validation. Example: previous name "Home", and
            /// an object renamed to "home" that is a valid web destination referenced as before is
            /// bound and the previous value is cleared.
            /// </summary>
            bool IObjectWithPropertiesReferedByName.Rebind(IReferedByName renamedObj) {
                bool rebindApplied = true;
                // The name the renamed object was referenced by from this node, compared below
                // with the name stored when the previous value was taken.
                string nameWhenPreviousValueWasAssigned = renamedObj.AsAbstractObject.GetNameUsedInReference(this);
                string newNameUsedInReference = renamedObj.AsAbstractObject.Name;
                if (((PreviousDestinationValue != null) 
                            && StringUtils.EqualsIgnoreCase(newNameUsedInReference, PreviousDestinationValue.PreviousName))) {
                    IWebDestinationWithUrl newTarget = (renamedObj as IWebDestinationWithUrl);
                    if ((newTarget == null)) {
                        rebindApplied = false;
                    }
                    else if ((StringUtils.EqualsIgnoreCase(nameWhenPreviousValueWasAssigned, PreviousDestinationValue.PreviousNameUsedInReference) 
                                && (DestinationPropertyDescriptor.IsValid(this, renamedObj) 
                                && IsValidValueForPropertyRebind(DestinationPropertyDescriptor, renamedObj)))) {
                        // Destination is set before the previous value is cleared. The clear goes
                        // through the setter, which unregisters the pending named reference.
                        Destination = newTarget;
                        PreviousDestinationValue = null;
                    }
                    else {
                        rebindApplied = false;
                    }
                }
                return rebindApplied;
            }

            /// <summary>
            /// Yields at most one name: the stored name of the unbound destination, if any.
            /// </summary>
            IEnumerable<string> IObjectWithPropertiesReferedByName.UnboundReferencesNames {
                get {
                    if ((PreviousDestinationValue != null)) {
                        yield return PreviousDestinationValue.PreviousName;
                    }
                }
            }

            /// <summary>
            /// Raises a property update only for properties the merge actually set, after the base
            /// class has raised its own.
            /// </summary>
            protected override void CallEventsForMergedProperties(Func<PropertyMetadata, bool> wasSet) {
                base.CallEventsForMergedProperties(wasSet);
                if (wasSet(DestinationPropertyMetadata)) {
                    OnPropertyUpdate(DestinationPropertyMetadata);
                }
                if (wasSet(PreviousDestinationValuePropertyMetadata)) {
                    OnPropertyUpdate(PreviousDestinationValuePropertyMetadata);
                }
            }

            /// <summary>
            /// Merges the previous value before the destination. When the destination cannot be
            /// mapped, the PreviousValue built from the foreign target then overrides the merged
            /// one. Skipping Destination returns early but keeps whatever was done for the previous
            /// value.
            /// </summary>
            internal override void MergeRegularProperties(HashSet<PropertyMetadata> skippedProperties) {
                base.MergeRegularProperties(skippedProperties);
                GoToWebDestination mFd = ((GoToWebDestination)(Match.ForeignObject));
                if (Match.SkipProperty(PreviousDestinationValuePropertyMetadata)) {
                    skippedProperties.Add(PreviousDestinationValuePropertyMetadata);
                }
                else {
                    SetPreviousDestinationValue(mFd.PreviousDestinationValue, SetReason.Merge);
                }
                if (Match.SkipProperty(DestinationPropertyMetadata)) {
                    skippedProperties.Add(DestinationPropertyMetadata);
                    return;
                }
                // The foreign destination is mapped to its local counterpart. A mapped object that
                // is a zombie counts as missing.
                IWebDestinationWithUrl foreignValue = mFd.Destination;
                IWebDestinationWithUrl newValue = ((foreignValue == null) 
                            ? null : ((IWebDestinationWithUrl)(MatchTree.ForeignToLocal(foreignValue.AsAbstractObject))));
                if (((newValue != null) 
                            && newValue.AsAbstractObject.IsZombie)) {
                    newValue = null;
                }
                // Example: the foreign node points at a page whose local counterpart is deleted.
                // newValue becomes null, the page's name is kept as the previous value, and the
                // destination is cleared. A null foreign value simply clears the destination.
                if (((newValue == null) 
                            && (foreignValue != null))) {
                    PreviousDestinationValue = new PreviousValue(this, foreignValue);
                }
                SetDestination(newValue, SetReason.Merge);
            }

            /// <summary>
            /// Scope lookups for this node use a dedicated scope entry that wraps it with its
            /// parent and context.
            /// </summary>
            public sealed override ScopeEntry AsScopeEntry(ScopeEntry parent, AbstractObject context) {
                return new GoToWebDestinationScopeEntry(parent, context, this);
            }
            
            /// <summary>
            /// Top-level scope entries are cached through a node-specific cache.
            /// </summary>
            protected override ScopeCache CreateTopLevelScopeEntriesCache() {
                return new GoToWebDestinationScopeCache(this);
            }

            /// <summary>
            /// Acts only on imported or merged objects. While a previous value is pending on a
            /// non-zombie node, it keeps a valid destination and drops the name. Otherwise it tries
            /// to resolve a target from the stored name, then either clears the name or leaves it
            /// registered for a later rename.
            /// </summary>
            protected override void InnerRefreshState(RefreshReason reason, Func<PropertyMetadata, bool> wasSet, Func<string, IImportAdditionalData> additionalDataGetter) {
                base.InnerRefreshState(reason, wasSet, additionalDataGetter);
                if (((reason == RefreshReason.ImportedObject) 
                                || (reason == RefreshReason.MergedObject))) {
                    if (((PreviousDestinationValue != null) 
                                && !IsZombie)) {
                        if ((Destination != null)) {
                            // A current destination that passes validation wins, so the stored
                            // name is no longer needed.
                            if (DestinationPropertyDescriptor.IsValid(this, Destination)) {
                                PreviousDestinationValue = null;
                            }
                            else {
                                Destination = DestinationPropertyDescriptor.GetValueByPreviousValue(this, PreviousDestinationValue);
                                if ((Destination == null)) {
                                    // Registers directly because the previous value may have been
                                    // loaded straight into the field by LoadPropertyAttributes,
                                    // which skips the setter's registration.
                                    OwnerESpace.RegisterNamedReference(((IObjectWithPropertiesReferedByName)(this)), PreviousDestinationValue);
                                }
                                else {
                                    PreviousDestinationValue = null;
                                }
                            }
                        }
                        else {
                            Destination = DestinationPropertyDescriptor.GetValueByPreviousValue(this, PreviousDestinationValue);
                            if ((Destination == null)) {
                                OwnerESpace.RegisterNamedReference(((IObjectWithPropertiesReferedByName)(this)), PreviousDestinationValue);
                            }
                            else {
                                PreviousDestinationValue = null;
                            }
                        }
                    }
                }
                // The coercion runs on every import or merge refresh, even for zombie nodes and
                // when no previous value is pending.
                if (((reason == RefreshReason.ImportedObject) 
                                || (reason == RefreshReason.MergedObject))) {
                    DestinationPropertyDescriptor.CoerceValueAndKeepPrevious(this);
                }
            }

            /// <summary>
            /// Adds a verification message through addMessage when the mandatory Destination is not
            /// satisfied.
            /// </summary>
            protected override void ValidateProperties(Action<VerifyMessage> addMessage) {
                base.ValidateProperties(addMessage);
                DestinationPropertyDescriptor.ValidateMandatory(this, addMessage);
            }

            /// <summary>
            /// Built once per instance. It contains only the destination descriptor; the
            /// previous-value descriptor is not listed as a specific property.
            /// </summary>
            protected override System.Collections.Generic.List<ServiceStudio.Model.PropertyDescriptors.IPropertyDescriptor> SpecificPropertyCollection {
                get {
                    if ((this.specificProperties == null)) {
                        this.specificProperties = new System.Collections.Generic.List<ServiceStudio.Model.PropertyDescriptors.IPropertyDescriptor>() {
                                DestinationPropertyDescriptor};
                    }
                    return this.specificProperties;
                }
            }

            /// <summary>
            /// Under a lock on the type, builds the list once per instance from inheritedProperties
            /// and then the specific properties, and lets CustomizePropertiesOrder reorder it. The
            /// inheritedProperties list is created empty here.
            /// </summary>
            protected override System.Collections.Generic.List<ServiceStudio.Model.PropertyDescriptors.IPropertyDescriptor> PropertyCollection {
                get {
                    lock (typeof(GoToWebDestination)) {
                        if ((this.inheritedProperties == null)) {
                            this.inheritedProperties = new System.Collections.Generic.List<ServiceStudio.Model.PropertyDescriptors.IPropertyDescriptor>();
                        }
                        if ((this.propertyCollection == null)) {
                            this.propertyCollection = new System.Collections.Generic.List<ServiceStudio.Model.PropertyDescriptors.IPropertyDescriptor>();
                            this.propertyCollection.AddRange(this.inheritedProperties);
                            this.propertyCollection.AddRange(this.SpecificPropertyCollection);
                            this.CustomizePropertiesOrder(this.propertyCollection);
                        }
                        return this.propertyCollection;
                    }
                }
            }
            
            protected override void InvalidateDependentsOnCompilationInterfaceHashInvalidated() {
                base.InvalidateDependentsOnCompilationInterfaceHashInvalidated();
                // CustomEventHandler referrers whose Handler is this node drop their verification
                // caches, so their verification can reflect the changed compilation interface.
                ReferersOfType<CustomEventHandler>().Where(e => e.Handler == this).Apply(o => o.InvalidateSelfVerifyCache());
            }

            /// <summary>
            /// The display name changes only when the destination changes, matching the DisplayName
            /// getter.
            /// </summary>
            public sealed override IEnumerable<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor> PropertiesThatAffectDisplayName {
                get {
                    yield return DestinationPropertyDescriptor;
                }
            }

            /// <summary>
            /// Fallback chain: the bound target's display name, then the stored previous name, then
            /// the literal "(Undefined)". Example: with no destination and previous name "Home", it
            /// returns "Home".
            /// </summary>
            public sealed override string DisplayName {
                get {
                    if ((Destination != null)) {
                        return Destination.AsAbstractObject.DisplayName;
                    }
                    if ((PreviousDestinationValue != null)) {
                        return PreviousDestinationValue.PreviousName;
                    }
                    return "(Undefined)";
                }
            }

            /// <summary>
            /// Uses ordinal, case-sensitive name comparison and defers to the base class for other
            /// names.
            /// </summary>
            public override ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor GetPropertyByName(string name) {
                if ((name == DestinationPropertyDescriptor.Name)) {
                    return DestinationPropertyDescriptor;
                }
                if ((name == PreviousDestinationValuePropertyDescriptor.Name)) {
                    return PreviousDestinationValuePropertyDescriptor;
                }
                return base.GetPropertyByName(name);
            }

            /// <summary>
            /// Cached on first access as an array: base properties followed by the destination and
            /// previous-value descriptors.
            /// </summary>
            public override IEnumerable<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor> Properties {
                get {
                    if ((properties == null)) {
                        properties = BridaNia.RuntimeCommon.CollectionsExtensions.Concat(base.Properties, new ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor[] {
                                DestinationPropertyDescriptor,
                                PreviousDestinationValuePropertyDescriptor}).ToArray();
                    }
                    return properties;
                }
            }

            /// <summary>
            /// Prefers the name by which the target is referenced from this node, then the name
            /// stored at the time the previous value was taken, and only then the base name.
            /// </summary>
            public sealed override string Name {
                get {
                    if ((Destination != null)) {
                        return Destination.AsAbstractObject.GetNameUsedInReference(this);
                    }
                    if ((PreviousDestinationValue != null)) {
                        return PreviousDestinationValue.PreviousNameUsedInReference;
                    }
                    return base.Name;
                }
            }

            [System.Diagnostics.DebuggerNonUserCode()]
            public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type>() {
                // For intermediate objects, both the metadata and the links collections qualify.
                // For IObjectWithMetadata only links qualify. Any other type just goes through the
                // selector type check and yields nothing.
                if ((typeof(Type) == typeof(IIntermediateObject))) {
                    yield return AbstractGoToDestinationNode.MetadataCollectionMetadata;
                    yield return AbstractNode.LinksCollectionMetadata;
                    yield break;
                }
                if ((typeof(Type) == typeof(IObjectWithMetadata))) {
                    yield return AbstractNode.LinksCollectionMetadata;
                    yield break;
                }
                AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
            }

            [System.Diagnostics.DebuggerNonUserCode()]
            public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>() {
                // The direct-children variant yields only the metadata collection for intermediate
                // objects, unlike the version above, which also yields links.
                if ((typeof(Type) == typeof(IIntermediateObject))) {
                    yield return AbstractGoToDestinationNode.MetadataCollectionMetadata;
                    yield break;
                }
                if ((typeof(Type) == typeof(IObjectWithMetadata))) {
                    yield return AbstractNode.LinksCollectionMetadata;
                    yield break;
                }
                AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
            }

            /// <summary>
            /// Child collections, in the order they are enumerated: text resources, metadata, then
            /// links.
            /// </summary>
            public sealed override IEnumerable<CollectionMetadata> ChildCollections {
                get {
                    yield return AbstractObject.TextResourcesCollectionMetadata;
                    yield return AbstractGoToDestinationNode.MetadataCollectionMetadata;
                    yield return AbstractNode.LinksCollectionMetadata;
                }
            }

            public override IDestinationWithUrl GetDestination() {
                return Destination;
            }
            
            /// <summary>
            /// The cast throws InvalidCastException for a non-null destination that is not a web
            /// destination. Null passes through and clears the destination.
            /// </summary>
            public override void SetDestination(IDestinationWithUrl value) {
                Destination = ((IWebDestinationWithUrl)(value));
            }
            
            public override ServiceStudio.Model.PropertyDescriptors.IDestinationPropertyDescriptor DestinationProperty {
                get {
                    return DestinationPropertyDescriptor;
                }
            }
            
            /// <summary>
            /// Double dispatch: the visitor's overload for this concrete type is chosen.
            /// </summary>
            [System.Diagnostics.DebuggerNonUserCode()]
            public sealed override void Accept(Visitor visitor) {
                visitor.Visit(this);
            }
            
            [System.Diagnostics.DebuggerNonUserCode()]
            protected sealed override VisitorResult CallOnEnterOfVisitor(RecursiveVisitor visitor) {
                return visitor.OnEnter(this);
            }
            
            [System.Diagnostics.DebuggerNonUserCode()]
            protected sealed override void CallOnExitOfVisitor(RecursiveVisitor visitor) {
                visitor.OnExit(this);
            }

            /// <summary>
            /// External writes use the PropertyChanged reason. Merge and reference replacement call
            /// SetDestination with their own reasons.
            /// </summary>
            public IWebDestinationWithUrl Destination {
                get {
                    return _destination;
                }
                set {
                    SetDestination(value, SetReason.PropertyChanged);
                }
            }
            
            /// <summary>
            /// The setter is private, so outside code can only read the stored name. Inside the
            /// class it goes through the registering setter.
            /// </summary>
            public PreviousValue PreviousDestinationValue {
                get {
                    return _previousDestinationValue;
                }
                private set {
                    SetPreviousDestinationValue(value, SetReason.PropertyChanged);
                }
            }
        }
        
        public sealed partial class If : AbstractNode, BridaNia.Model.IFlowNode, BridaNia.Model.Logic.Nodes.IActionNode, BridaNia.Model.Logic.Nodes.IIfNode, IBreakpointable, IObjectWithWritableLabel {
            /// <summary>
            /// Backing field for Label. It is written through SetLabel, which normalises the value
            /// first.
            /// </summary>
            private string _label;


            
            public string Label {
                get {
                    return _label;
                }
                set {
                    this.SetLabel(value, SetReason.PropertyChanged);
                }
            }
            
            BridaNia.Model.ISequence<BridaNia.Model.IMetadata> BridaNia.Model.IFlowNode.Metadata {
                get {
                    // Returns a sequence built over a delegate, so each enumeration reads the
                    // node's current Metadata collection. The identity selector only changes the
                    // static element type.
                    return new SequenceOfModelObjects<BridaNia.Model.IMetadata, AbstractMetadata>(() => this.Metadata, c => c);
                }
            }
            
            IEnumerable<BridaNia.Model.ITextResource> BridaNia.Model.IFlowNode.TextResources {
                get {
                    // Gives an empty sequence instead of null when the node has no text resources.
                    IEnumerable<BridaNia.Model.ITextResource> resources = TextResources?.Resources;
                    return resources ?? Enumerable.Empty<BridaNia.Model.ITextResource>();
                }
            }
            
            T BridaNia.Model.IFlowNode.CreateMetadata<T>(string name, string managedBy) {
                // Forwards to the model factory with this node as parent and null for the second
                // argument.
                return ModelFactory.Create<T>(this, null, name, managedBy);
            }
            
            void BridaNia.Model.IFlowNode.CreateOrUpdateTranslation(BridaNia.Model.Enumerations.Culture culture, string id, string value) {
                // Converts the API culture enum to a CultureInfo before delegating to the node's
                // own translation method.
                this.CreateOrUpdateTranslation(BridaNia.Model.Enumerations.CultureExtensions.ToCultureInfo(culture), id, value);
            }
            
            void BridaNia.Model.IFlowNode.SetTranslationBehavior(string id, BridaNia.Model.Enumerations.TranslationBehavior behavior) {
                this.CreateOrUpdateTranslationBehavior(id, behavior);
            }
            
            System.Collections.Generic.IEnumerable<BridaNia.Model.Logic.IActionConnector> BridaNia.Model.Logic.Nodes.IActionNode.Connectors {
                get {
                    // Outgoing links filtered to action connectors. IncomingConnectors does the
                    // same over InLinks.
                    return this.Links.OfV1Type<BridaNia.Model.Logic.IActionConnector>();
                }
            }
            
            System.Collections.Generic.IEnumerable<BridaNia.Model.Logic.IActionConnector> BridaNia.Model.Logic.Nodes.IActionNode.IncomingConnectors {
                get {
                    return InLinks.OfV1Type<BridaNia.Model.Logic.IActionConnector>();
                }
            }
            
            BridaNia.Model.IExpression BridaNia.Model.Logic.Nodes.IIfNode.Condition {
                get {
                    return Condition;
                }
            }
            
            void BridaNia.Model.Logic.Nodes.IIfNode.SetCondition(string value) {
                // Forwards the string to the node's own SetCondition overload that takes a string.
                SetCondition(value);
            }
            
            string BridaNia.Model.Logic.Nodes.IIfNode.Label {
                get {
                    return Label;
                }
                set {
                    Label = value;
                }
            }
            
            BridaNia.Model.Logic.Nodes.IActionNode BridaNia.Model.Logic.Nodes.IIfNode.TrueTarget {
                get {
                    // The True link's target is cast to IActionNode. The setter hands SetTarget a
                    // factory that builds a True link from this node to the given value when a
                    // link is needed.
                    return ((BridaNia.Model.Logic.Nodes.IActionNode)(this.GetTarget<Links.True>()));
                }
                set {
                    this.SetTarget<Links.True>(value, () => new Links.True(this, ((AbstractNode)(value))));
                }
            }
            
            BridaNia.Model.Logic.Nodes.IActionNode BridaNia.Model.Logic.Nodes.IIfNode.FalseTarget {
                get {
                    return ((BridaNia.Model.Logic.Nodes.IActionNode)(this.GetTarget<Links.False>()));
                }
                set {
                    // Same scheme as TrueTarget, using the False link type.
                    this.SetTarget<Links.False>(value, () => new Links.False(this, ((AbstractNode)(value))));
                }
            }
            
            public sealed override AbstractNodeKind AbstractNodeKind {
                get {
                    // Every If instance reports the same shared kind instance.
                    return ServiceStudio.Model.AbstractNodeKind<Kind>.Instance;
                }
            }
            
            /// <summary>
            /// Normalisation runs before the comparison, so input that differs only in content the
            /// helper strips or fixes is a no-op and creates no undo entry.
            /// </summary>
            private void SetLabel(string value, SetReason reason) {
                value = StringUtils.FixEmptyStringAndRemoveNewLines(value);
                if ((_label != value)) {
                    EnterWriteLock();
                    try {
                        // Undo is recorded before the field is overwritten, while the getter still
                        // returns the old label.
                        Undo.Operations.CreateChangeField(this, _labelGetter, _labelSetter, LabelPropertyDescriptor.PropertyCSharpType);
                        this._label = value;
                        this.OnPropertyUpdate(LabelPropertyMetadata);
                    }
                    finally {
                        ExitWriteLock();
                    }
                }
            }
            
            /// <summary>
            /// The undo entry and assignment always happen on a change, but the property update is
            /// raised only when SkipPropertyUpdate(value) returns false.
            /// </summary>
            private void SetCondition(AbstractExpression value, SetReason reason) {
                if ((this._condition != value)) {
                    EnterWriteLock();
                    try {
                        Undo.Operations.CreateChangeField(this, _conditionGetter, _conditionSetter, ConditionPropertyDescriptor.PropertyCSharpType);
                        this._condition = value;
                        if (!SkipPropertyUpdate(value)) {
                            this.OnPropertyUpdate(ConditionPropertyMetadata);
                        }
                    }
                    finally {
                        ExitWriteLock();
                    }
                }
            }
        }
    }
}
