/*
 * Models the connector links that join nodes in a flow, and the data each kind of link carries.
 * Relationship is the only one with its own state: a reference to an entity attribute. That
 * reference is kept in step with the attribute's referer list, the undo operations, binary and XML
 * serialization, merges and imports, and the link deletes itself once the reference becomes null.
 * Sequence and True carry no extra state; they expose IConnector members, visitor hooks, scope
 * entries and child collections. AbstractSwitchLink declares the priority-moving contract for
 * switch links, and Comment adds a Kind that allows it only under a comment node.
 */
using System;
using System.Linq;
using BridaNia.Model.Enumerations;
using BridaNia.RuntimeCommon;

namespace ServiceStudio.Model {
    public static partial class Links {

        public sealed partial class Relationship : AbstractLink
                    , BridaNia.Model.IConnector
                    , BridaNia.Model.Logic.IActionConnector
                    , BridaNia.Model.Processes.IProcessConnector
                    , ServiceStudio.Undo.ITrackableObject
                    , ServiceStudio.Serialization.IXmlSerializable
                    , ServiceStudio.Commands.ICommandTarget
                    , ServiceStudio.Import.IImportTarget
                    , ServiceStudio.CopyPaste.IPasteTarget
                    , ServiceStudio.DragDrop.IDropTarget
                    , ServiceStudio.DragDrop.IDraggableObject
                    , ServiceStudio.PluginAPI.Commands.ICustomCommandTarget {
            /// <summary>
            /// The entity attribute this relationship points to. It is set through SetAttribute on
            /// normal edits, and written directly by deserialization, loading, cleanup and the raw
            /// setter delegate.
            /// </summary>
            private AbstractEntityAttribute _attribute;
            /// <summary>
            /// Swaps the referenced attribute under the write lock. The undo operation is created
            /// while the old value is still in the field. The new attribute then gets this link as
            /// a referer and the old one loses it, so each attribute's referer list only holds
            /// links that point at it. A null value deletes the link. For example,
            /// SetAttribute(null, …) on a link holding attribute A unregisters from A and then
            /// calls Delete.
            /// </summary>
            private void SetAttribute(AbstractEntityAttribute value , SetReason reason) {
                // The cast to object forces a reference comparison, so an overloaded equality
                // operator on the attribute type cannot treat two distinct attributes as the same.
                if ((object)_attribute != value) {
                    // The finally block releases the lock even when the undo call, a referer
                    // update or the notification throws.
                    EnterWriteLock();
                    try {
                        var previousValue = _attribute;
                        // The field still holds the previous value here, because the assignment
                        // comes on the next line.
                        ServiceStudio.Undo.Operations.CreateChangeField(this, _attributeGetter, _attributeSetter, AttributePropertyDescriptor.PropertyCSharpType);
                        _attribute = value;
                        // Registering with the new attribute and unregistering from the old one
                        // cannot touch the same object, because the outer check already excludes
                        // value == previous.
                        if (_attribute != null)
                            _attribute.AddReferer(this);
                        if (previousValue != null)
                            previousValue.RemoveReferer(this);
                        // Listeners are notified while the lock is still held, after the field and
                        // both referer lists already reflect the new value.
                        OnPropertyUpdate(AttributePropertyMetadata);
                    }
                    finally {
                        ExitWriteLock();
                    }
                }
                // This runs outside the lock and outside the change check, so passing null deletes
                // the link even when the field was already null. A relationship is never left
                // alive without an attribute through this path.
                if (value == null)
                    Delete();
            }
            /// <summary>
            /// Reading returns the raw field. The private setter sends every write, including the
            /// constructor's and the property descriptor's, through SetAttribute with reason
            /// PropertyChanged.
            /// </summary>
            public AbstractEntityAttribute Attribute {
                get {
                    return _attribute;
                }
                private set {
                    SetAttribute(value, SetReason.PropertyChanged);
                }
            }
        }
        public sealed partial class Relationship : AbstractLink
                    , BridaNia.Model.IConnector
                    , BridaNia.Model.Logic.IActionConnector
                    , BridaNia.Model.Processes.IProcessConnector
                    , ServiceStudio.Undo.ITrackableObject
                    , ServiceStudio.Serialization.IXmlSerializable
                    , ServiceStudio.Commands.ICommandTarget
                    , ServiceStudio.Import.IImportTarget
                    , ServiceStudio.CopyPaste.IPasteTarget
                    , ServiceStudio.DragDrop.IDropTarget
                    , ServiceStudio.DragDrop.IDraggableObject
                    , ServiceStudio.PluginAPI.Commands.ICustomCommandTarget {
            /// <summary>
            /// Relationship links always report read-only, whatever their attribute or parent.
            /// </summary>
            public override bool IsReadOnly {
                get {
                    return true;
                }
            }
        }
        public sealed partial class Relationship : AbstractLink
                    , BridaNia.Model.IConnector
                    , BridaNia.Model.Logic.IActionConnector
                    , BridaNia.Model.Processes.IProcessConnector
                    , ServiceStudio.Undo.ITrackableObject
                    , ServiceStudio.Serialization.IXmlSerializable
                    , ServiceStudio.Commands.ICommandTarget
                    , ServiceStudio.Import.IImportTarget
                    , ServiceStudio.CopyPaste.IPasteTarget
                    , ServiceStudio.DragDrop.IDropTarget
                    , ServiceStudio.DragDrop.IDraggableObject
                    , ServiceStudio.PluginAPI.Commands.ICustomCommandTarget {
            /// <summary>
            /// Relationship links show no label of their own.
            /// </summary>
            public sealed override string DisplayName {
                get {
                    return string.Empty;
                }
            }
        }
        public sealed partial class Relationship : AbstractLink
                    , BridaNia.Model.IConnector
                    , BridaNia.Model.Logic.IActionConnector
                    , BridaNia.Model.Processes.IProcessConnector
                    , ServiceStudio.Undo.ITrackableObject
                    , ServiceStudio.Serialization.IXmlSerializable
                    , ServiceStudio.Commands.ICommandTarget
                    , ServiceStudio.Import.IImportTarget
                    , ServiceStudio.CopyPaste.IPasteTarget
                    , ServiceStudio.DragDrop.IDropTarget
                    , ServiceStudio.DragDrop.IDraggableObject
                    , ServiceStudio.PluginAPI.Commands.ICustomCommandTarget {
            /// <summary>
            /// Double dispatch: calling Visit with this selects the visitor overload for
            /// Relationship.
            /// </summary>
            [global::System.Diagnostics.DebuggerNonUserCode()]
            public sealed override void Accept(Visitor visitor) { visitor.Visit(this); }
        }
        public sealed partial class Relationship : AbstractLink
                    , BridaNia.Model.IConnector
                    , BridaNia.Model.Logic.IActionConnector
                    , BridaNia.Model.Processes.IProcessConnector
                    , ServiceStudio.Undo.ITrackableObject
                    , ServiceStudio.Serialization.IXmlSerializable
                    , ServiceStudio.Commands.ICommandTarget
                    , ServiceStudio.Import.IImportTarget
                    , ServiceStudio.CopyPaste.IPasteTarget
                    , ServiceStudio.DragDrop.IDropTarget
                    , ServiceStudio.DragDrop.IDraggableObject
                    , ServiceStudio.PluginAPI.Commands.ICustomCommandTarget {
            /// <summary>
            /// Returns the visitor's own result for entering a Relationship, so the visitor
            /// controls how the traversal continues.
            /// </summary>
            [global::System.Diagnostics.DebuggerNonUserCode()]
            protected sealed override VisitorResult CallOnEnterOfVisitor(RecursiveVisitor visitor) { return visitor.OnEnter(this); }
        }
        public sealed partial class Relationship : AbstractLink
                    , BridaNia.Model.IConnector
                    , BridaNia.Model.Logic.IActionConnector
                    , BridaNia.Model.Processes.IProcessConnector
                    , ServiceStudio.Undo.ITrackableObject
                    , ServiceStudio.Serialization.IXmlSerializable
                    , ServiceStudio.Commands.ICommandTarget
                    , ServiceStudio.Import.IImportTarget
                    , ServiceStudio.CopyPaste.IPasteTarget
                    , ServiceStudio.DragDrop.IDropTarget
                    , ServiceStudio.DragDrop.IDraggableObject
                    , ServiceStudio.PluginAPI.Commands.ICustomCommandTarget {
            /// <summary>
            /// Called when a recursive visit leaves this link, pairing with the enter call above.
            /// </summary>
            [global::System.Diagnostics.DebuggerNonUserCode()]
            protected sealed override void CallOnExitOfVisitor(RecursiveVisitor visitor) { visitor.OnExit(this); }
        }
        public sealed partial class Relationship : AbstractLink
                    , BridaNia.Model.IConnector
                    , BridaNia.Model.Logic.IActionConnector
                    , BridaNia.Model.Processes.IProcessConnector
                    , ServiceStudio.Undo.ITrackableObject
                    , ServiceStudio.Serialization.IXmlSerializable
                    , ServiceStudio.Commands.ICommandTarget
                    , ServiceStudio.Import.IImportTarget
                    , ServiceStudio.CopyPaste.IPasteTarget
                    , ServiceStudio.DragDrop.IDropTarget
                    , ServiceStudio.DragDrop.IDraggableObject
                    , ServiceStudio.PluginAPI.Commands.ICustomCommandTarget {
            /// <summary>
            /// Per-instance cache of the full property list, built on first read of Properties.
            /// </summary>
            private System.Collections.Generic.IEnumerable<PropertyDescriptors.PropertyDescriptor> properties;
            /// <summary>
            /// On first read, concatenates the base properties with the attribute descriptor and
            /// copies them into an array. Later reads return that same array instead of re-running
            /// the Concat.
            /// </summary>
            public override System.Collections.Generic.IEnumerable<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor> Properties {
                get {
                    if (properties == null) {
                        properties = base.Properties.Concat(AttributePropertyDescriptor).ToArray();
                    }
                    return properties;
                }
            }
            /// <summary>
            /// String == is an ordinal comparison, so only an exact "Attribute" match returns the
            /// descriptor here. Any other name goes to the base lookup.
            /// </summary>
            public override ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor GetPropertyByName(string name) {
                if (name == AttributePropertyDescriptor.Name)
                    return AttributePropertyDescriptor;
                return base.GetPropertyByName(name);
            }
        }
        public sealed partial class Relationship : AbstractLink
                    , BridaNia.Model.IConnector
                    , BridaNia.Model.Logic.IActionConnector
                    , BridaNia.Model.Processes.IProcessConnector
                    , ServiceStudio.Undo.ITrackableObject
                    , ServiceStudio.Serialization.IXmlSerializable
                    , ServiceStudio.Commands.ICommandTarget
                    , ServiceStudio.Import.IImportTarget
                    , ServiceStudio.CopyPaste.IPasteTarget
                    , ServiceStudio.DragDrop.IDropTarget
                    , ServiceStudio.DragDrop.IDraggableObject
                    , ServiceStudio.PluginAPI.Commands.ICustomCommandTarget {
            /// <summary>
            /// Yields only the metadata collection when Type is exactly IIntermediateObject. For
            /// every other type it runs the selector check and yields nothing. Because this is an
            /// iterator, neither branch runs until the caller starts enumerating.
            /// </summary>
            [global::System.Diagnostics.DebuggerNonUserCode()]
            public sealed override System.Collections.Generic.IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type>() {
                // typeof equality is exact, so a type that merely derives from IIntermediateObject
                // falls through to the check below and gets no collections.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIntermediateObject)) {
                    yield return AbstractLink.MetadataCollectionMetadata;
                    yield break;
                }
                CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
            }
        }
        public sealed partial class Relationship : AbstractLink
                    , BridaNia.Model.IConnector
                    , BridaNia.Model.Logic.IActionConnector
                    , BridaNia.Model.Processes.IProcessConnector
                    , ServiceStudio.Undo.ITrackableObject
                    , ServiceStudio.Serialization.IXmlSerializable
                    , ServiceStudio.Commands.ICommandTarget
                    , ServiceStudio.Import.IImportTarget
                    , ServiceStudio.CopyPaste.IPasteTarget
                    , ServiceStudio.DragDrop.IDropTarget
                    , ServiceStudio.DragDrop.IDraggableObject
                    , ServiceStudio.PluginAPI.Commands.ICustomCommandTarget {
            /// <summary>
            /// Gives the same answer as GetCollectionsThatMayHaveChildrenOfType. A Relationship has
            /// no nesting deeper than its own metadata collection to tell the two apart.
            /// </summary>
            [global::System.Diagnostics.DebuggerNonUserCode()]
            public sealed override System.Collections.Generic.IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>() {
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIntermediateObject)) {
                    yield return AbstractLink.MetadataCollectionMetadata;
                    yield break;
                }
                CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
            }
        }
        public sealed partial class Relationship : AbstractLink
                    , BridaNia.Model.IConnector
                    , BridaNia.Model.Logic.IActionConnector
                    , BridaNia.Model.Processes.IProcessConnector
                    , ServiceStudio.Undo.ITrackableObject
                    , ServiceStudio.Serialization.IXmlSerializable
                    , ServiceStudio.Commands.ICommandTarget
                    , ServiceStudio.Import.IImportTarget
                    , ServiceStudio.CopyPaste.IPasteTarget
                    , ServiceStudio.DragDrop.IDropTarget
                    , ServiceStudio.DragDrop.IDraggableObject
                    , ServiceStudio.PluginAPI.Commands.ICustomCommandTarget {
            /// <summary>
            /// Lists the child collections in a fixed order: text resources first, then metadata.
            /// </summary>
            public sealed override System.Collections.Generic.IEnumerable<CollectionMetadata> ChildCollections { get {
                                                                                                                      yield return AbstractObject.TextResourcesCollectionMetadata;
                                                                                                                      yield return AbstractLink.MetadataCollectionMetadata; } }
        }
        public sealed partial class Relationship : AbstractLink
                    , BridaNia.Model.IConnector
                    , BridaNia.Model.Logic.IActionConnector
                    , BridaNia.Model.Processes.IProcessConnector
                    , ServiceStudio.Undo.ITrackableObject
                    , ServiceStudio.Serialization.IXmlSerializable
                    , ServiceStudio.Commands.ICommandTarget
                    , ServiceStudio.Import.IImportTarget
                    , ServiceStudio.CopyPaste.IPasteTarget
                    , ServiceStudio.DragDrop.IDropTarget
                    , ServiceStudio.DragDrop.IDraggableObject
                    , ServiceStudio.PluginAPI.Commands.ICustomCommandTarget {
            /// <summary>
            /// Static caches shared by every Relationship and built lazily on first use. The two
            /// lists below feed PropertyCollection.
            /// </summary>
            private static System.Collections.Generic.List<PropertyDescriptors.IPropertyDescriptor> specificProperties;
            private static System.Collections.Generic.List<PropertyDescriptors.IPropertyDescriptor> inheritedProperties;
            private static System.Collections.Generic.List<PropertyDescriptors.IPropertyDescriptor> propertyCollection;

            /// <summary>
            /// Reads the raw field for the undo operation created in SetAttribute.
            /// </summary>
            private static readonly System.Func<Relationship, AbstractEntityAttribute> _attributeGetter = (obj) => obj._attribute;
            /// <summary>
            /// Writes the raw field with no referer bookkeeping, notification or deletion. It is
            /// handed to the undo operation alongside the getter.
            /// </summary>
            private static readonly Action<Relationship, AbstractEntityAttribute> _attributeSetter = (obj, val) => obj._attribute = val;
            /// <summary>
            /// Identifies the Attribute property wherever serialization, saving, merge skipping,
            /// merge notifications and property updates ask about it.
            /// </summary>
            public static readonly PropertyMetadata AttributePropertyMetadata = new PropertyMetadata("Attribute", "Attribute", false, string.Empty, false, false, false, false, true, false, false, false, false, false, false, false, false, false, null);
            /// <summary>
            /// Describes Attribute as a link-entity-attribute property. Its getter reads the public
            /// property, and its setter goes through the private setter, so writes made through the
            /// descriptor also get referer updates, undo and delete-on-null. This same instance is
            /// added to Properties, SpecificPropertyCollection and GetPropertyByName, and is
            /// coerced after imports and merges.
            /// </summary>
            public static readonly ServiceStudio.Model.PropertyDescriptors.ModelObjectPropertyDescriptor<Relationship, AbstractEntityAttribute> AttributePropertyDescriptor = new ServiceStudio.Model.PropertyDescriptors.ModelObjectPropertyDescriptor<Relationship, AbstractEntityAttribute>(
                new ServiceStudio.Model.PropertyDescriptors.PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.LinkEntityAttribute, "Attribute", "Attribute", null, null, true, false, false, true, true, false, true, obj => null, null),
                o => AttributePropertyMetadata,
                obj => obj.Attribute,
                (obj, val) => obj.Attribute = val);

            /// <summary>
            /// Takes a plain node as the parent. The explicit interface cast throws
            /// InvalidCastException at run time if that node does not implement
            /// IParent&lt;AbstractLink&gt;.
            /// </summary>
            public Relationship(AbstractNode parent, AbstractEntityAttribute attribute, AbstractNode targetNode) : this((ServiceStudio.Model.Interfaces.IParent<AbstractLink>)parent, attribute, targetNode) {
            }
            /// <summary>
            /// The base constructor attaches the link to its parent and target. Under the write
            /// lock, the attribute is then set through the property, which registers this link as a
            /// referer, before OnAfterInit runs. A null attribute reaching SetAttribute here would
            /// delete the link that was just created.
            /// </summary>
            [ModelAPIConstructor]
            public Relationship(ServiceStudio.Model.Interfaces.IParent<AbstractLink> parent, AbstractEntityAttribute attribute, AbstractNode targetNode) : base(parent, targetNode) {
                EnterWriteLock();
                try {
                    Attribute = DebugExtensions.AndCheckNotNull(attribute);
                    OnAfterInit();
                }
                finally {
                    ExitWriteLock();
                }
            }
            /// <summary>
            /// Leaves the attribute null. Loading or merging fills it in afterwards.
            /// </summary>
            private Relationship(BridaNia.ObjectKeys.ObjectKey key) : base(key) {
            }
            /// <summary>
            /// Reads the attribute straight into the field after the base state, matching the order
            /// Serialize writes in. No referer registration or deletion happens on this path.
            /// </summary>
            public Relationship(ServiceStudio.Undo.IUndoDeserializer reader) : base(reader) {
                ((ServiceStudio.Serialization.IBinaryDeserializer)reader).Read(out _attribute);
            }
            /// <summary>
            /// Writes the base fields first and the attribute last, and the attribute only when the
            /// serializer accepts its metadata. The undo constructor reads in this same order.
            /// </summary>
            public override void Serialize(ServiceStudio.Serialization.IBinarySerializer writer) {
                base.Serialize(writer);
                if (writer.ShouldSerialize(AttributePropertyMetadata))
                    writer.Write((ServiceStudio.Serialization.ISSSerializable)_attribute);
            }
            /// <summary>
            /// Resolves the stored reference into the field directly, without referer calls or
            /// deletion. A null result is dealt with later in InnerRefreshState for imported and
            /// merged objects.
            /// </summary>
            public override void LoadPropertyAttributes(ServiceStudio.Serialization.IObjectAttributeReader loader) {
                base.LoadPropertyAttributes(loader);
                _attribute = loader.LoadReference<AbstractEntityAttribute>(this, AttributePropertyMetadata);
            }
            /// <summary>
            /// Writes the attribute reference only when the saver accepts this property for this
            /// object.
            /// </summary>
            public override void SavePropertyAttributes(ServiceStudio.Serialization.IXmlSerializer saver) {
                base.SavePropertyAttributes(saver);
                if (saver.ShouldSave((AbstractObject)this, (BridaNia.MetaModel.IPropertyMetadata)AttributePropertyMetadata))
                    saver.SaveReference(this, AttributePropertyMetadata, null, _attribute);
            }
            /// <summary>
            /// When the replaced object is the current attribute, SetAttribute moves the referer
            /// registration to the new object. If the new object is not an AbstractEntityAttribute,
            /// the as-cast gives null and the link deletes itself.
            /// </summary>
            public override void ReplaceReferences(AbstractObject previousObject, AbstractObject newObject) {
                base.ReplaceReferences(previousObject, newObject);
                // The null check comes first, so a null previousObject never matches an empty
                // field and triggers a pointless replacement.
                if (_attribute != null && (object)previousObject == _attribute)
                    SetAttribute(newObject as AbstractEntityAttribute, SetReason.ReferenceReplaced);
            }
            /// <summary>
            /// Clears the matching attribute directly, with no referer update, notification or
            /// deletion, unlike ReplaceReferences.
            /// </summary>
            public override void CleanupReferences(AbstractObject previousObject) {
                base.CleanupReferences(previousObject);
                if (_attribute != null && (object)previousObject == _attribute)
                    _attribute = null;
            }
            /// <summary>
            /// Yields the base referenced objects first, then the attribute when one is set.
            /// </summary>
            public override System.Collections.Generic.IEnumerable<AbstractObject> ReferedObjects {
                get {
                    foreach (var referedObject in base.ReferedObjects)
                        yield return referedObject;
                    if (_attribute != null)
                        yield return _attribute;
                }
            }
            /// <summary>
            /// After a merge, raises the Attribute update only when the wasSet callback reports
            /// that the merge wrote it.
            /// </summary>
            protected override void CallEventsForMergedProperties(System.Func<PropertyMetadata, bool> wasSet) {
                base.CallEventsForMergedProperties(wasSet);
                if (wasSet(AttributePropertyMetadata))
                    OnPropertyUpdate(AttributePropertyMetadata);
            }
            /// <summary>
            /// Copies the attribute from the matched foreign relationship. When the merge says to
            /// skip this property, it is recorded in skippedProperties and left untouched.
            /// Otherwise the foreign attribute is mapped to its local counterpart. A missing
            /// mapping or a zombie result becomes null, and SetAttribute then deletes the link. For
            /// example, a foreign attribute whose local match is a zombie ends with this link
            /// deleted.
            /// </summary>
            internal override void MergeRegularProperties(System.Collections.Generic.HashSet<PropertyMetadata> skippedProperties) {
                base.MergeRegularProperties(skippedProperties);
                // The cast runs before the skip check, so Match.ForeignObject has to be a
                // Relationship even when the property ends up skipped.
                var foreignRelationship = (Relationship)Match.ForeignObject;
                if (ServiceStudio.Merge.MergeExtensions.SkipProperty(Match, AttributePropertyMetadata)) {
                    skippedProperties.Add(AttributePropertyMetadata);
                    return;
                }
                var foreignAttribute = foreignRelationship.Attribute;
                // A foreign link with no attribute skips the lookup and maps straight to null.
                var localAttribute = foreignAttribute == null ? null : (AbstractEntityAttribute)MatchTree.ForeignToLocal(foreignAttribute);
                // A zombie local attribute is treated as absent, so the link is not pointed at it.
                if (localAttribute != null && localAttribute.IsZombie)
                    localAttribute = null;
                SetAttribute(localAttribute, SetReason.Merge);
            }
            /// <summary>
            /// Wraps this link in its own scope entry type beneath the given parent scope.
            /// </summary>
            public sealed override ServiceStudio.Scope.ScopeEntry AsScopeEntry(ServiceStudio.Scope.ScopeEntry parent, AbstractObject context) {
                return new RelationshipScopeEntry(parent, context, this);
            }
            /// <summary>
            /// Supplies the Relationship-specific cache for top-level scope entries.
            /// </summary>
            protected override ServiceStudio.Scope.ScopeCache CreateTopLevelScopeEntriesCache() {
                return new RelationshipScopeCache(this);
            }
            /// <summary>
            /// For imported or merged objects only, deletes a link left without an attribute and
            /// returns at once. Otherwise it coerces the attribute descriptor's value. For other
            /// refresh reasons, nothing runs beyond the base refresh.
            /// </summary>
            protected override void InnerRefreshState(RefreshReason reason, System.Func<PropertyMetadata, bool> wasSet, System.Func<string, ServiceStudio.Import.IImportAdditionalData> additionalDataGetter) {
                base.InnerRefreshState(reason, wasSet, additionalDataGetter);
                if (reason == RefreshReason.ImportedObject || reason == RefreshReason.MergedObject) {
                    if (Attribute == null) {
                        Delete();
                        return;
                    }
                }
                // This is reached only when the attribute is non-null, because the null case
                // returned above.
                if (reason == RefreshReason.ImportedObject || reason == RefreshReason.MergedObject)
                    AttributePropertyDescriptor.CoerceValueAndKeepPrevious(this);
            }
            /// <summary>
            /// A single-item list holding the attribute descriptor, built once and shared by every
            /// Relationship.
            /// </summary>
            protected override System.Collections.Generic.List<ServiceStudio.Model.PropertyDescriptors.IPropertyDescriptor> SpecificPropertyCollection {
                get {
                    if (specificProperties == null) {
                        specificProperties = new System.Collections.Generic.List<ServiceStudio.Model.PropertyDescriptors.IPropertyDescriptor> { AttributePropertyDescriptor };
                    }
                    return specificProperties;
                }
            }
            /// <summary>
            /// Builds the shared list once, under a lock on the Relationship type object: the
            /// inherited target-node descriptor first, then the specific descriptors, then
            /// CustomizePropertiesOrder reorders it. Before reordering the list is [TargetNode,
            /// Attribute]. Every instance then gets that same list object.
            /// </summary>
            protected override System.Collections.Generic.List<ServiceStudio.Model.PropertyDescriptors.IPropertyDescriptor> PropertyCollection {
                get {
                    lock (typeof(Relationship)) {
                        if (inheritedProperties == null) {
                            inheritedProperties = new System.Collections.Generic.List<ServiceStudio.Model.PropertyDescriptors.IPropertyDescriptor> { AbstractLink.TargetNodePropertyDescriptor };
                        }
                        if (propertyCollection == null) {
                            propertyCollection = new System.Collections.Generic.List<ServiceStudio.Model.PropertyDescriptors.IPropertyDescriptor>();
                            propertyCollection.AddRange(inheritedProperties);
                            propertyCollection.AddRange(SpecificPropertyCollection);
                            CustomizePropertiesOrder(propertyCollection);
                        }
                        return propertyCollection;
                    }
                }
            }
            /// <summary>
            /// The merge identity comes from the attribute, so relationships are matched across
            /// merges by the attribute they reference. Attribute must be non-null when this is
            /// called.
            /// </summary>
            protected override ServiceStudio.Hashes.MergeId InnerGetMergeId() {
                return Attribute.GetMergeId();
            }
            /// <summary>
            /// A link whose attribute is a ReferenceEntityAttribute, or a subtype of it, cannot be
            /// deleted by the user. With a null attribute the is-test fails and deletion is
            /// allowed.
            /// </summary>
            public override bool CanBeUserDeleted {
                get {
                    return !(Attribute is ReferenceEntityAttribute);
                }
            }
        }
        public sealed partial class Sequence : AbstractLink
                    , BridaNia.Model.IConnector
                    , BridaNia.Model.Logic.IActionConnector
                    , BridaNia.Model.Processes.IProcessConnector {
            /// <summary>
            /// Builds a fresh wrapper on each read. It reads Metadata through the lambda, so it
            /// reflects the current collection, and uses the identity conversion c =&gt; c to
            /// expose each AbstractMetadata as IMetadata.
            /// </summary>
            BridaNia.Model.ISequence<BridaNia.Model.IMetadata> BridaNia.Model.IConnector.Metadata {
                get {
                    return new ServiceStudio.Model.API.SequenceOfModelObjects<BridaNia.Model.IMetadata, AbstractMetadata>
                       (() => Metadata,
                        c => c);
                }
            }
            /// <summary>
            /// Returns an empty sequence when either TextResources or its Resources is null, so
            /// callers never get null.
            /// </summary>
            System.Collections.Generic.IEnumerable<BridaNia.Model.ITextResource> BridaNia.Model.IConnector.TextResources {
                get {
                    System.Collections.Generic.IEnumerable<BridaNia.Model.ITextResource> ret = TextResources?.Resources;
                    return ret ?? Enumerable.Empty<BridaNia.Model.ITextResource>();
                }
            }
            /// <summary>
            /// Creates the metadata object through the model factory with this link as its owner,
            /// passing null for the second argument.
            /// </summary>
            T BridaNia.Model.IConnector.CreateMetadata<T>(string name, string managedBy) {
                return ServiceStudio.Model.API.ModelFactory.Create<T>(this, null, name, managedBy);
            }
            /// <summary>
            /// Converts the API culture enum to a CultureInfo before handing it to the model's
            /// translation method.
            /// </summary>
            void BridaNia.Model.IConnector.CreateOrUpdateTranslation(BridaNia.Model.Enumerations.Culture culture, string id, string value) {
                CreateOrUpdateTranslation(CultureExtensions.ToCultureInfo(culture), id, value);
            }
            /// <summary>
            /// Forwards to the model's behavior setter for the translation with this id.
            /// </summary>
            void BridaNia.Model.IConnector.SetTranslationBehavior(string id, BridaNia.Model.Enumerations.TranslationBehavior behavior) {
                CreateOrUpdateTranslationBehavior(id, behavior);
            }
            /// <summary>
            /// The shared kind singleton for Sequence links.
            /// </summary>
            public sealed override AbstractLinkKind AbstractLinkKind { get { return ServiceStudio.Model.AbstractLinkKind<ServiceStudio.Model.Links.Sequence.Kind>.Instance; } }
            /// <summary>
            /// Sequence links show no label, unlike True links.
            /// </summary>
            public sealed override string DisplayName {
                get {
                    return string.Empty;
                }
            }
            /// <summary>
            /// Double dispatch to the visitor's Sequence overload.
            /// </summary>
            [global::System.Diagnostics.DebuggerNonUserCode()]
            public sealed override void Accept(Visitor visitor) { visitor.Visit(this); }
            /// <summary>
            /// Returns the visitor's own result for entering a Sequence link, as Relationship does.
            /// </summary>
            [global::System.Diagnostics.DebuggerNonUserCode()]
            protected sealed override VisitorResult CallOnEnterOfVisitor(RecursiveVisitor visitor) { return visitor.OnEnter(this); }
            [global::System.Diagnostics.DebuggerNonUserCode()]
            protected sealed override void CallOnExitOfVisitor(RecursiveVisitor visitor) { visitor.OnExit(this); }
            /// <summary>
            /// Same rule as Relationship: the metadata collection only for exactly
            /// IIntermediateObject, otherwise the check runs when enumeration starts and nothing is
            /// yielded.
            /// </summary>
            [global::System.Diagnostics.DebuggerNonUserCode()]
            public sealed override System.Collections.Generic.IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type>() {
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIntermediateObject)) {
                    yield return AbstractLink.MetadataCollectionMetadata;
                    yield break;
                }
                CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
            }
            /// <summary>
            /// Gives the same answer as the non-direct variant.
            /// </summary>
            [global::System.Diagnostics.DebuggerNonUserCode()]
            public sealed override System.Collections.Generic.IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>() {
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIntermediateObject)) {
                    yield return AbstractLink.MetadataCollectionMetadata;
                    yield break;
                }
                CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
            }
            /// <summary>
            /// Text resources first, then metadata.
            /// </summary>
            public sealed override System.Collections.Generic.IEnumerable<CollectionMetadata> ChildCollections { get {
                                                                                                                      yield return AbstractObject.TextResourcesCollectionMetadata;
                                                                                                                      yield return AbstractLink.MetadataCollectionMetadata; } }
            /// <summary>
            /// Takes a plain node as the parent. The interface cast throws at run time if the node
            /// is not an IParent&lt;AbstractLink&gt;.
            /// </summary>
            public Sequence(AbstractNode parent, AbstractNode targetNode) : this((ServiceStudio.Model.Interfaces.IParent<AbstractLink>)parent, targetNode) {
            }
            /// <summary>
            /// A Sequence link has no state of its own, so after the base constructor only
            /// OnAfterInit runs, under the write lock.
            /// </summary>
            [ModelAPIConstructor]
            public Sequence(ServiceStudio.Model.Interfaces.IParent<AbstractLink> parent, AbstractNode targetNode) : base(parent, targetNode) {
                EnterWriteLock();
                try {
                    OnAfterInit();
                }
                finally {
                    ExitWriteLock();
                }
            }
            /// <summary>
            /// Key-only construction, leaving the remaining state to whoever built it from the key.
            /// </summary>
            private Sequence(BridaNia.ObjectKeys.ObjectKey key) : base(key) {
            }
            /// <summary>
            /// Only the base state is read, because Sequence serializes no fields of its own.
            /// </summary>
            public Sequence(ServiceStudio.Undo.IUndoDeserializer reader) : base(reader) {
            }
            /// <summary>
            /// Wraps this link in a Sequence scope entry beneath the given parent scope.
            /// </summary>
            public sealed override ServiceStudio.Scope.ScopeEntry AsScopeEntry(ServiceStudio.Scope.ScopeEntry parent, AbstractObject context) {
                return new SequenceScopeEntry(parent, context, this);
            }
            /// <summary>
            /// Supplies the Sequence-specific cache for top-level scope entries.
            /// </summary>
            protected override ServiceStudio.Scope.ScopeCache CreateTopLevelScopeEntriesCache() {
                return new SequenceScopeCache(this);
            }
            /// <summary>
            /// When IsSingle is true for the source node's Sequence links, the merge id is built
            /// from the parent and the tag name, so that sole sequence matches the sole sequence of
            /// the same node in the other model whatever its own identity. With two or more
            /// sequences on the node, the base id is used instead.
            /// </summary>
            protected override ServiceStudio.Hashes.MergeId InnerGetMergeId() {
                if (SourceNode.Links.OfType<Sequence>().IsSingle())
                    return new ServiceStudio.Hashes.MergeId(GetParent(), TagName);
                return base.InnerGetMergeId();
            }
        }
        public sealed partial class True : AbstractLink
                    , BridaNia.Model.IConnector
                    , BridaNia.Model.Logic.IActionConnector
                    , BridaNia.Model.Processes.IProcessConnector {
            /// <summary>
            /// Fresh wrapper on each read over the live Metadata collection, exposing each item as
            /// IMetadata.
            /// </summary>
            BridaNia.Model.ISequence<BridaNia.Model.IMetadata> BridaNia.Model.IConnector.Metadata {
                get {
                    return new ServiceStudio.Model.API.SequenceOfModelObjects<BridaNia.Model.IMetadata, AbstractMetadata>
                       (() => Metadata,
                        c => c);
                }
            }
            /// <summary>
            /// Returns an empty sequence instead of null when there are no text resources.
            /// </summary>
            System.Collections.Generic.IEnumerable<BridaNia.Model.ITextResource> BridaNia.Model.IConnector.TextResources {
                get {
                    System.Collections.Generic.IEnumerable<BridaNia.Model.ITextResource> ret = TextResources?.Resources;
                    return ret ?? Enumerable.Empty<BridaNia.Model.ITextResource>();
                }
            }
            /// <summary>
            /// Creates the metadata object through the model factory with this link as its owner.
            /// </summary>
            T BridaNia.Model.IConnector.CreateMetadata<T>(string name, string managedBy) {
                return ServiceStudio.Model.API.ModelFactory.Create<T>(this, null, name, managedBy);
            }
            /// <summary>
            /// Converts the culture enum to a CultureInfo before updating the translation.
            /// </summary>
            void BridaNia.Model.IConnector.CreateOrUpdateTranslation(BridaNia.Model.Enumerations.Culture culture, string id, string value) {
                CreateOrUpdateTranslation(CultureExtensions.ToCultureInfo(culture), id, value);
            }
            /// <summary>
            /// Forwards to the model's behavior setter for the translation with this id.
            /// </summary>
            void BridaNia.Model.IConnector.SetTranslationBehavior(string id, BridaNia.Model.Enumerations.TranslationBehavior behavior) {
                CreateOrUpdateTranslationBehavior(id, behavior);
            }
            /// <summary>
            /// The shared kind singleton for True links.
            /// </summary>
            public sealed override AbstractLinkKind AbstractLinkKind { get { return ServiceStudio.Model.AbstractLinkKind<ServiceStudio.Model.Links.True.Kind>.Instance; } }
            public sealed override string DisplayName {
                get {
                    // Unlike Sequence and Relationship, a True link displays its kind's link
                    // label.
                    return this.AbstractLinkKind.LinkLabel;
                }
            }
            /// <summary>
            /// Double dispatch to the visitor's True overload.
            /// </summary>
            [global::System.Diagnostics.DebuggerNonUserCode()]
            public sealed override void Accept(Visitor visitor) { visitor.Visit(this); }
            /// <summary>
            /// Returns the visitor's own result for entering a True link.
            /// </summary>
            [global::System.Diagnostics.DebuggerNonUserCode()]
            protected sealed override VisitorResult CallOnEnterOfVisitor(RecursiveVisitor visitor) { return visitor.OnEnter(this); }
            [global::System.Diagnostics.DebuggerNonUserCode()]
            protected sealed override void CallOnExitOfVisitor(RecursiveVisitor visitor) { visitor.OnExit(this); }
            /// <summary>
            /// Yields the metadata collection only for exactly IIntermediateObject; any other type
            /// is checked and yields nothing.
            /// </summary>
            [global::System.Diagnostics.DebuggerNonUserCode()]
            public sealed override System.Collections.Generic.IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type>() {
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIntermediateObject)) {
                    yield return AbstractLink.MetadataCollectionMetadata;
                    yield break;
                }
                CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
            }
            /// <summary>
            /// Same answer as the non-direct variant.
            /// </summary>
            [global::System.Diagnostics.DebuggerNonUserCode()]
            public sealed override System.Collections.Generic.IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>() {
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIntermediateObject)) {
                    yield return AbstractLink.MetadataCollectionMetadata;
                    yield break;
                }
                CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
            }
            /// <summary>
            /// Text resources first, then metadata.
            /// </summary>
            public sealed override System.Collections.Generic.IEnumerable<CollectionMetadata> ChildCollections { get {
                                                                                                                      yield return AbstractObject.TextResourcesCollectionMetadata;
                                                                                                                      yield return AbstractLink.MetadataCollectionMetadata; } }
            /// <summary>
            /// Takes a plain node as the parent, cast to IParent&lt;AbstractLink&gt;; the cast
            /// throws if the node lacks that interface.
            /// </summary>
            public True(AbstractNode parent, AbstractNode targetNode) : this((ServiceStudio.Model.Interfaces.IParent<AbstractLink>)parent, targetNode) {
            }
            /// <summary>
            /// After the base constructor attaches the link, only OnAfterInit runs, under the write
            /// lock.
            /// </summary>
            [ModelAPIConstructor]
            public True(ServiceStudio.Model.Interfaces.IParent<AbstractLink> parent, AbstractNode targetNode) : base(parent, targetNode) {
                EnterWriteLock();
                try {
                    OnAfterInit();
                }
                finally {
                    ExitWriteLock();
                }
            }
            /// <summary>
            /// Key-only construction, with no fields of its own to fill.
            /// </summary>
            private True(BridaNia.ObjectKeys.ObjectKey key) : base(key) {
            }
            /// <summary>
            /// Only the base state is read back.
            /// </summary>
            public True(ServiceStudio.Undo.IUndoDeserializer reader) : base(reader) {
            }
            /// <summary>
            /// Wraps this link in a True scope entry beneath the given parent scope.
            /// </summary>
            public sealed override ServiceStudio.Scope.ScopeEntry AsScopeEntry(ServiceStudio.Scope.ScopeEntry parent, AbstractObject context) {
                return new TrueScopeEntry(parent, context, this);
            }
            /// <summary>
            /// Supplies the True-specific cache for top-level scope entries.
            /// </summary>
            protected override ServiceStudio.Scope.ScopeCache CreateTopLevelScopeEntriesCache() {
                return new TrueScopeCache(this);
            }
        }

        public abstract partial class AbstractSwitchLink : AbstractLink
                    , BridaNia.Model.IConnector
                    , BridaNia.Model.Logic.IActionConnector
                    , BridaNia.Model.Processes.IProcessConnector {
        /// <summary>
        /// Priority is handled in pairs: a query and a move for each direction. Every concrete
        /// switch link must implement all four, and each move returns an AbstractSwitchLink.
        /// </summary>
        public abstract bool CanMovePriorityDown();
        public abstract bool CanMovePriorityUp();
        public abstract global::ServiceStudio.Model.Links.AbstractSwitchLink MovePriorityDown();
        public abstract global::ServiceStudio.Model.Links.AbstractSwitchLink MovePriorityUp();
            /// <summary>
            /// Adds no entries beyond the base link cache. It exists so switch links have a typed
            /// cache to build on.
            /// </summary>
            protected class AbstractSwitchLinkScopeCache : AbstractLink.AbstractLinkScopeCache {
                 /// <summary>
                 /// Hides the base Owner with a typed cast. The cast cannot fail for caches made
                 /// through this constructor, because it only accepts AbstractSwitchLink.
                 /// </summary>
                 new AbstractSwitchLink Owner { get { return (AbstractSwitchLink)owner; } }
                public AbstractSwitchLinkScopeCache(AbstractSwitchLink owner) : base(owner) { }
                protected override void AddEntries() {
                    base.AddEntries();
                }
            }   // AbstractSwitchLinkScopeCache
            /// <summary>
            /// Scope entry for switch links that adds only a typed Owner over the base link entry.
            /// </summary>
            protected class AbstractSwitchLinkScopeEntry : AbstractLink.AbstractLinkScopeEntry {
                new AbstractSwitchLink Owner { get { return (AbstractSwitchLink)OwnerObject; } }
                public AbstractSwitchLinkScopeEntry(ServiceStudio.Scope.ScopeEntry parent, AbstractObject context, AbstractSwitchLink owner) : base(parent, context, owner) {
                }
            }   // AbstractSwitchLinkScopeEntry
        }   // AbstractSwitchLink
        public sealed partial class Comment : AbstractLink
                    , BridaNia.Model.IConnector
                    , BridaNia.Model.Logic.IActionConnector
                    , BridaNia.Model.Logic.Nodes.ICommentConnector
                    , BridaNia.Model.Processes.IProcessConnector
                    , BridaNia.Model.Processes.Nodes.ICommentConnector
                    , ServiceStudio.Model.Interfaces.IObjectWithWritableLabel
                    , ServiceStudio.Undo.ITrackableObject
                    , ServiceStudio.Serialization.IXmlSerializable
                    , ServiceStudio.Commands.ICommandTarget
                    , ServiceStudio.Import.IImportTarget
                    , ServiceStudio.CopyPaste.IPasteTarget
                    , ServiceStudio.DragDrop.IDropTarget
                    , ServiceStudio.DragDrop.IDraggableObject
                    , ServiceStudio.PluginAPI.Commands.ICustomCommandTarget {
            /// <summary>
            /// Returns an empty sequence instead of null when there are no text resources.
            /// </summary>
            System.Collections.Generic.IEnumerable<BridaNia.Model.ITextResource> BridaNia.Model.IConnector.TextResources {
                get {
                    System.Collections.Generic.IEnumerable<BridaNia.Model.ITextResource> ret = TextResources?.Resources;
                    return ret ?? Enumerable.Empty<BridaNia.Model.ITextResource>();
                }
            }
            /// <summary>
            /// Converts the culture enum to a CultureInfo before updating the translation.
            /// </summary>
            void BridaNia.Model.IConnector.CreateOrUpdateTranslation(BridaNia.Model.Enumerations.Culture culture, string id, string value) {
                CreateOrUpdateTranslation(CultureExtensions.ToCultureInfo(culture), id, value);
            }
            public sealed partial class Kind : AbstractLinkKind<Kind> {
                /// <summary>
                /// The tag that identifies comment connectors, which differs from the user-facing
                /// "Connector" name below.
                /// </summary>
                public override string TagName {
                    get {
                        return "Links.Comment";
                    }
                }
                public override string DisplayName {
                    get {
                        return "Connector";
                    }
                }
                /// <summary>
                /// Comment connectors are left out of the automatic documentation.
                /// </summary>
                public override bool ExcludeFromAutoDoc { get { return true; } }
                /// <summary>
                /// Both the loader path and the merge path build a Comment the same way, from its
                /// object key alone.
                /// </summary>
                protected override AbstractObject CreateInstanceFromLoader(BridaNia.ObjectKeys.ObjectKey key) {
                    return new Comment(key);
                }
                protected override AbstractObject CreateInstanceOnMerge(BridaNia.ObjectKeys.ObjectKey key) {
                    return new Comment(key);
                }
                /// <summary>
                /// Requires the base rule and, in addition, that the parent kind is exactly the
                /// comment node's kind singleton, compared by reference. For example, a comment
                /// connector under any other node kind is rejected even when the base rule allows
                /// it.
                /// </summary>
                public override bool IsAllowedInKind(AbstractObjectKind parentKind) {
                    return BaseIsAllowedInKind(parentKind)
                        && parentKind == AbstractNodeKind<Nodes.Comment.Kind>.Instance;
                }
                /// <summary>
                /// Documentation name for comment connectors, separate from both the tag and the
                /// display name.
                /// </summary>
                public override string DocName { get { return "ConnectorComment"; } }
                /// <summary>
                /// Classed as a logic-flow comment unit.
                /// </summary>
                public override BridaNia.Model.Implementation.SoftwareUnitClass SoftwareUnitClass { get { return BridaNia.Model.Implementation.SoftwareUnitClass.LogicFlowComment; } }
                /// <summary>
                /// Comment connectors declare no runtime properties, so an empty sequence is
                /// returned.
                /// </summary>
                public override System.Collections.Generic.IEnumerable<BridaNia.RuntimeCommon.Triplet<string, bool, string>> RuntimeProperties {
                    get {
                        return Enumerable.Empty<BridaNia.RuntimeCommon.Triplet<string, bool, string>>();
                    }
                }
            }   // Kind
            /// <summary>
            /// Adds no entries beyond the base link cache; Owner is only re-typed to Comment.
            /// </summary>
            private class CommentScopeCache : AbstractLink.AbstractLinkScopeCache {
                 new Comment Owner { get { return (Comment)owner; } }
                public CommentScopeCache(Comment owner) : base(owner) { }
                protected override void AddEntries() {
                    base.AddEntries();
                }
            }   // CommentScopeCache
            /// <summary>
            /// Scope entry for comment connectors that adds only a typed Owner.
            /// </summary>
            private class CommentScopeEntry : AbstractLink.AbstractLinkScopeEntry {
                new Comment Owner { get { return (Comment)OwnerObject; } }
                public CommentScopeEntry(ServiceStudio.Scope.ScopeEntry parent, AbstractObject context, Comment owner) : base(parent, context, owner) {
                }
            }   // CommentScopeEntry
            /// <summary>
            /// Writes the label field directly, with no notification or undo step.
            /// </summary>
            private static readonly Action<Comment, string> _labelSetter = (obj, val) => obj._label = val;
        }
    }
}
