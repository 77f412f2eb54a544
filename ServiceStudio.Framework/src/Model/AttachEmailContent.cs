/*
 * Defines a model node for an email attachment, holding a Name, three expression slots (file name,
 * binary content and MIME type) and an ordered collection of metadata children. Static property
 * descriptors drive name lookup, validation and expression typing. Static collection metadata
 * objects identify each child collection to visitors, merging, loading and change notifications.
 * Metadata edits go through the private Metadata setter, which records an undo entry, and through
 * the IParent methods, which wrap the change in a scope-cache update and then raise collection
 * events. Serialize writes fields in the order the undo-deserializer constructor reads them: name,
 * filename, content, MIME type, metadata.
 */
namespace ServiceStudio.Model {
    using BridaNia.Model;
    using BridaNia.Model.Implementation;
    using BridaNia.Model.Implementation.Keys;
    using BridaNia.Model.Internal;
    using BridaNia.Model.Logic.Nodes;
    using BridaNia.ObjectKeys;
    using BridaNia.RuntimeCommon;
    using ServiceStudio.Commands;
    using ServiceStudio.CopyPaste;
    using ServiceStudio.DragDrop;
    using ServiceStudio.Expressions;
    using ServiceStudio.Import;
    using ServiceStudio.Merge;
    using ServiceStudio.Model.PropertyDescriptors;
    using ServiceStudio.PluginAPI.Commands;
    using ServiceStudio.PluginAPI.DragDrop;
    using ServiceStudio.Serialization;
    using ServiceStudio.Undo;
    using ServiceStudio.Verify;
    using ServiceStudio.WeakReferences;
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Linq;
    using C5;
    using ServiceStudio.Common.FeatureManagement;
    using BridaNia.MetaModel;

    public static partial class Nodes {
        
        /// <summary>Represents an Email Attachment to be sent in the email.</summary>
        /// <remarks>
        /// <para>
        /// Represents an Email Attachment to be sent in the email.
        /// </para>
        /// </remarks>
        public sealed partial class AttachEmailContent : ServiceStudio.Model.AbstractNode, BridaNia.Model.Logic.Nodes.IAttachFileNode, ServiceStudio.Model.Interfaces.IParent<ServiceStudio.Model.AbstractMetadata> {
            /// <summary>
            /// Cache for the Properties getter, built on first read and reused afterwards.
            /// </summary>
            private IEnumerable<PropertyDescriptor> properties;
            /// <summary>
            /// Starts as the shared empty sequence; AddChild and InitializeCollectionDuringLoad
            /// swap in a sequence owned by this node before anything is stored.
            /// </summary>
            private ISSSequence<AbstractMetadata> _metadata = Collections.EmptySequence<AbstractMetadata>();

            /// <summary>
            /// Double dispatch: the visitor's overload for this concrete type is chosen at compile
            /// time by passing this.
            /// </summary>
            [DebuggerNonUserCode]
            public sealed override void Accept(Visitor visitor) {
                visitor.Visit(this);
            }
            
            /// <summary>
            /// Recursive visitors call OnEnter and OnExit around the walk of this node's children,
            /// and the VisitorResult decides how the walk continues.
            /// </summary>
            [DebuggerNonUserCode]
            protected sealed override global::ServiceStudio.Model.VisitorResult CallOnEnterOfVisitor(global::ServiceStudio.Model.RecursiveVisitor visitor) {
                return visitor.OnEnter(this);
            }
            [DebuggerNonUserCode]
            protected sealed override void CallOnExitOfVisitor(global::ServiceStudio.Model.RecursiveVisitor visitor) {
                visitor.OnExit(this);
            }

            /// <summary>
            /// Returns the base descriptors followed by Name, Filename, Content and MimeType, in
            /// that order.
            /// </summary>
            public override System.Collections.Generic.IEnumerable<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor> Properties {
                get {
                    if (properties == null) {
                        // ToArray materialises the concatenation once, so later reads reuse the
                        // array rather than re-running the LINQ chain against base.Properties.
                        properties = (base.Properties.Concat(
                        new ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor[] {
                                NamePropertyDescriptor,
                                FilenamePropertyDescriptor,
                                ContentPropertyDescriptor,
                                MimeTypePropertyDescriptor,
                            })).ToArray();
                    }
                    return properties;
                }
            }
            
            /// <summary>
            /// Checks this node's four descriptors first and only then defers to the base, so a
            /// name here shadows a base property of the same name; for example "MimeType" returns
            /// MimeTypePropertyDescriptor without reaching the base.
            /// </summary>
            public override ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor GetPropertyByName(string name) {
                if (name == NamePropertyDescriptor.Name) { return NamePropertyDescriptor; }
                if (name == FilenamePropertyDescriptor.Name) { return FilenamePropertyDescriptor; }
                if (name == ContentPropertyDescriptor.Name) { return ContentPropertyDescriptor; }
                if (name == MimeTypePropertyDescriptor.Name) { return MimeTypePropertyDescriptor; }
                return base.GetPropertyByName(name);
            }

            /// <summary>
            /// Runs the base checks first, then the three expression descriptors; Name gets no
            /// extra check here, and every message goes through the caller's addMessage callback.
            /// </summary>
            protected override void ValidateProperties(System.Action<ServiceStudio.Verify.VerifyMessage> addMessage) {
                base.ValidateProperties(addMessage);
                FilenamePropertyDescriptor.Validate(this, addMessage);
                ContentPropertyDescriptor.Validate(this, addMessage);
                MimeTypePropertyDescriptor.Validate(this, addMessage);
            }
            
            /// <summary>
            /// Being an iterator, nothing in this body runs until the caller enumerates it. The
            /// answer depends only on the type argument: intermediate objects may sit under
            /// Metadata or Links, and objects with metadata only under Links.
            /// </summary>
            [DebuggerNonUserCode]
            public sealed override System.Collections.Generic.IEnumerable<global::ServiceStudio.Model.CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type>() {
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIntermediateObject)) {
                    yield return MetadataCollectionMetadata;
                    yield return ServiceStudio.Model.AbstractNode.LinksCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithMetadata)) {
                    yield return ServiceStudio.Model.AbstractNode.LinksCollectionMetadata;
                    yield break;
                }
                // Any other type yields nothing, but first passes through the selector type check,
                // which runs only when the sequence is enumerated.
                ServiceStudio.Model.AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
            }
            
            /// <summary>
            /// Same shape as the method above, but for direct children only, so intermediate
            /// objects map to the Metadata collection alone.
            /// </summary>
            [DebuggerNonUserCode]
            public sealed override System.Collections.Generic.IEnumerable<global::ServiceStudio.Model.CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>() {
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIntermediateObject)) {
                    yield return MetadataCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithMetadata)) {
                    yield return ServiceStudio.Model.AbstractNode.LinksCollectionMetadata;
                    yield break;
                }
                ServiceStudio.Model.AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
            }
            
            /// <summary>
            /// Publicly read-only; the private setter is the only path that records undo for
            /// replacing the whole sequence.
            /// </summary>
            public ISSSequence<ServiceStudio.Model.AbstractMetadata> Metadata {
                get => _metadata;
                private set {
                    // The reference check means assigning the same sequence again records no undo
                    // entry; only a swap to a different instance, as in AddChild, is tracked.
                    if (!System.Object.ReferenceEquals(_metadata, value)) {
                        // Captures the old value through the static getter and setter delegates
                        // before the field changes, so undo can restore it later.
                        ServiceStudio.Undo.Operations.CreateChangeField<Nodes.AttachEmailContent, ISSSequence<ServiceStudio.Model.AbstractMetadata>>(this, _metadataGetter, _metadataSetter);
                        _metadata = value;
                    }
                }
            }
            
            /// <summary>
            /// Brings the Metadata order in line with the matched object from the other side of a
            /// merge, after the base has merged its own sequences.
            /// </summary>
            internal override void MergeSequencesOrder() {
                base.MergeSequencesOrder();
                // The foreign object is cast to this same type, so a match against a different
                // node type throws InvalidCastException here.
                Nodes.AttachEmailContent foreignObj = (Nodes.AttachEmailContent)Match.ForeignObject;
                if (!Match.SkipProperty(BridaNia.Model.Implementation.CollectionIndex.Metadata)) {
                    // A ChildMoved update is raised only when MergeOrderWith reports that the
                    // order actually changed, so an unchanged order produces no event.
                    if (Metadata != null && Metadata.MergeOrderWith(foreignObj.Metadata)) {
                        OnCollectionUpdate(MetadataCollectionMetadata, ServiceStudio.Model.UpdateReason.ChildMoved, null, null, false);
                    }
                }
            }
            
            /// <summary>
            /// Lists every child collection in a fixed order: text resources, metadata, links, then
            /// the file name, content and MIME type expression slots.
            /// </summary>
            public sealed override System.Collections.Generic.IEnumerable<global::ServiceStudio.Model.CollectionMetadata> ChildCollections {
                get {
                    yield return ServiceStudio.Model.AbstractObject.TextResourcesCollectionMetadata;
                    yield return MetadataCollectionMetadata;
                    yield return ServiceStudio.Model.AbstractNode.LinksCollectionMetadata;
                    yield return FilenameCollectionMetadata;
                    yield return ContentCollectionMetadata;
                    yield return MimeTypeCollectionMetadata;
                }
            }
            
            /// <summary>
            /// Metadata accepts only metadata kinds, and each expression slot only expression
            /// kinds. In both cases the kind must also allow itself under this node; any other
            /// index is decided by the base.
            /// </summary>
            public override bool AcceptsKindInCollection(BridaNia.Model.Implementation.CollectionIndex collectionIndex, global::ServiceStudio.Model.AbstractObjectKind childKind) {
                if (collectionIndex == CollectionIndex.Metadata) {
                    return (childKind is ServiceStudio.Model.AbstractMetadataKind && childKind.IsAllowedIn(this));
                }
                if (collectionIndex == FilenamePropertyDescriptor.CollectionIndex) { return (childKind is ServiceStudio.Expressions.AbstractExpressionKind && childKind.IsAllowedIn(this)); }
                if (collectionIndex == ContentPropertyDescriptor.CollectionIndex) { return (childKind is ServiceStudio.Expressions.AbstractExpressionKind && childKind.IsAllowedIn(this)); }
                if (collectionIndex == MimeTypePropertyDescriptor.CollectionIndex) { return (childKind is ServiceStudio.Expressions.AbstractExpressionKind && childKind.IsAllowedIn(this)); }
                return base.AcceptsKindInCollection(collectionIndex, childKind);
            }

            /// <summary>
            /// Metadata returns the live sequence; each expression slot is wrapped into a sequence
            /// built from its single value. skipUnloadedObjects is passed on only to the base.
            /// </summary>
            protected override ISSCollection TryGetChildCollection(BridaNia.Model.Implementation.CollectionIndex collectionIndex, bool skipUnloadedObjects) {
                if (collectionIndex == CollectionIndex.Metadata) {
                    return _metadata;
                }
                if (collectionIndex == FilenamePropertyDescriptor.CollectionIndex) { return Collections.ToSSSequence<AbstractExpression>(Filename); }
                if (collectionIndex == ContentPropertyDescriptor.CollectionIndex) { return Collections.ToSSSequence<AbstractExpression>(Content); }
                if (collectionIndex == MimeTypePropertyDescriptor.CollectionIndex) { return Collections.ToSSSequence<AbstractExpression>(MimeType); }
                return base.TryGetChildCollection(collectionIndex, skipUnloadedObjects);
            }
            
            /// <summary>
            /// Prepares the Metadata collection for loading when the loader supplies a capacity;
            /// other indexes go to the base.
            /// </summary>
            internal override void InitializeCollectionDuringLoad(BridaNia.Model.Implementation.CollectionIndex collectionIndex, int capacity) {
                if (collectionIndex == CollectionIndex.Metadata) {
                    // Debug-only checks: with the feature flag off the existing collection must be
                    // read-only; with it on, it may instead belong to an index that can hold
                    // system objects.
                    if (!FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly) {
                        DebugExtensions.MustBeTrue(_metadata.IsReadOnly);
                    } else {
                        DebugExtensions.MustBeTrue(_metadata.IsReadOnly || ModelExtensions.MayContainSystemObjects(collectionIndex));
                    }
                    // An empty collection is replaced by a new owned sequence of exactly the
                    // requested capacity.
                    if (Collections.IsEmpty(_metadata)) {
                        _metadata = Collections.CreateSSSequence<ServiceStudio.Model.AbstractMetadata>(this, MetadataCollectionMetadata, capacity);
                    } else {
                        // Items already present must all come from the system structure; they are
                        // kept rather than dropped when the loaded items are added.
                        DebugExtensions.MustBeTrue(_metadata.All(x=> x.FromSystemStructure));
                        ISSSequence<ServiceStudio.Model.AbstractMetadata> _oldMetadata = _metadata;
                        // Capacity grows by the items already present; for example, with 2 system
                        // items and a capacity of 5 the new sequence is sized 7 and starts with
                        // those 2.
                        _metadata = Collections.CreateSSSequence<ServiceStudio.Model.AbstractMetadata>(this, MetadataCollectionMetadata,
                            capacity + _oldMetadata.Count);
                        _metadata.AddAll(_oldMetadata);
                    }
                    return;
                }
                base.InitializeCollectionDuringLoad(collectionIndex, capacity);
            }
            
            /// <summary>
            /// Metadata is empty when its sequence has no items; an expression slot is empty when
            /// its value is null.
            /// </summary>
            public override bool ChildCollectionIsEmpty(BridaNia.Model.Implementation.CollectionIndex collectionIndex) {
                if (collectionIndex == CollectionIndex.Metadata) {
                    return Collections.IsEmpty(Metadata);
                }
                if (collectionIndex == FilenamePropertyDescriptor.CollectionIndex) { return (Filename == null); }
                if (collectionIndex == ContentPropertyDescriptor.CollectionIndex) { return (Content == null); }
                if (collectionIndex == MimeTypePropertyDescriptor.CollectionIndex) { return (MimeType == null); }
                return base.ChildCollectionIsEmpty(collectionIndex);
            }

            /// <summary>
            /// Adds a metadata child inside the ESpace's scope-cache change wrapper, then fires the
            /// add hook and a ChildCreated update only after the wrapper has returned.
            /// </summary>
            void ServiceStudio.Model.Interfaces.IParent<ServiceStudio.Model.AbstractMetadata>.AddChild(ServiceStudio.Model.AbstractMetadata child, bool isLazyLoading) {
                OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, delegate {
                    // Assigning through the Metadata setter means that, when the sequence is
                    // replaced, the swap is recorded for undo before the child is added.
                    Metadata = Collections.Initialize(Metadata, this, MetadataCollectionMetadata);
                    // AndCheckResult asserts in debug builds that Add reported success.
                    DebugExtensions.AndCheckResult(Metadata.Add(child));
                });
                OnAfterChildAdded(child);
                OnCollectionUpdate(MetadataCollectionMetadata, ServiceStudio.Model.UpdateReason.ChildCreated, null, null, false);
            }
            
            /// <summary>
            /// Removes a metadata child; its index is taken before removal because
            /// OnAfterChildRemoved needs the position it held.
            /// </summary>
            void ServiceStudio.Model.Interfaces.IParent<ServiceStudio.Model.AbstractMetadata>.RemoveChild(ServiceStudio.Model.AbstractMetadata child) {
                // In debug builds AndCheckResult flags a child that is not in the sequence;
                // RemoveAt then uses that index.
                int indexInParent = DebugExtensions.AndCheckResult(Metadata.IndexOf(child));
                OwnerESpace.DoModelChangeAffectingScopeCaches(false, delegate {
                    Metadata.RemoveAt(indexInParent);
                });
                // The order here is the reverse of AddChild: the collection update is raised
                // first, then the removal hook runs.
                OnCollectionUpdate(MetadataCollectionMetadata, ServiceStudio.Model.UpdateReason.ChildDeleted, null, null, false);
                OnAfterChildRemoved(child, indexInParent);
            }
            
            /// <summary>
            /// Passes a child's change up as a ChildUpdated update on the Metadata collection,
            /// keeping the original change metadata, its owner and the change-tracking flag, then
            /// runs the update hook.
            /// </summary>
            void ServiceStudio.Model.Interfaces.IParent<ServiceStudio.Model.AbstractMetadata>.OnChildUpdate(ServiceStudio.Model.AbstractMetadata child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking) {
                OnCollectionUpdate(MetadataCollectionMetadata, ServiceStudio.Model.UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
                OnAfterChildUpdated(child);
            }
            
            /// <summary>
            /// Every metadata child lives in the single Metadata collection, so the child argument
            /// is not consulted.
            /// </summary>
            ServiceStudio.Model.CollectionMetadata ServiceStudio.Model.Interfaces.IParent<ServiceStudio.Model.AbstractMetadata>.GetChildCollectionMetadata(ServiceStudio.Model.AbstractMetadata child) {
                return MetadataCollectionMetadata;
            }
            
            ISSCollection<ServiceStudio.Model.AbstractMetadata> ServiceStudio.Model.Interfaces.IParent<ServiceStudio.Model.AbstractMetadata>.GetChildCollection(ServiceStudio.Model.AbstractMetadata child) {
                return Metadata;
            }
            
            /// <summary>
            /// Routes any metadata kind to the Metadata collection; other kinds, including
            /// expressions, are resolved by the base.
            /// </summary>
            public override global::ServiceStudio.Model.CollectionMetadata GetChildCollectionMetadataForKind(global::ServiceStudio.Model.AbstractObjectKind kind) {
                if (kind is ServiceStudio.Model.AbstractMetadataKind) {
                    return MetadataCollectionMetadata;
                }
                return base.GetChildCollectionMetadataForKind(kind);
            }
            
            public ServiceStudio.Expressions.AbstractExpression Filename {
                get {
                    return _filename;
                }
            }

            /// <summary>
            /// The string is handed to SetExpression with the Filename descriptor; the same pattern
            /// is used by SetContent and SetMimeType below.
            /// </summary>
            public void SetFilename(string value) { ServiceStudio.Expressions.AbstractExpression.SetExpression(this, (ServiceStudio.Model.PropertyDescriptors.IExpressionPropertyDescriptor)FilenamePropertyDescriptor, value); }
            public ServiceStudio.Expressions.AbstractExpression Content {
                get {
                    return _content;
                }
            }

            public void SetContent(string value) { ServiceStudio.Expressions.AbstractExpression.SetExpression(this, (ServiceStudio.Model.PropertyDescriptors.IExpressionPropertyDescriptor)ContentPropertyDescriptor, value); }
            public ServiceStudio.Expressions.AbstractExpression MimeType {
                get {
                    return _mimeType;
                }
            }

            public void SetMimeType(string value) { ServiceStudio.Expressions.AbstractExpression.SetExpression(this, (ServiceStudio.Model.PropertyDescriptors.IExpressionPropertyDescriptor)MimeTypePropertyDescriptor, value); }
            /// <summary>
            /// Lists the three expression slots in the same order as they appear at the end of
            /// ChildCollections.
            /// </summary>
            public sealed override System.Collections.Generic.IEnumerable<global::ServiceStudio.Model.CollectionMetadata> Expressions {
                get {
                    yield return FilenameCollectionMetadata;
                    yield return ContentCollectionMetadata;
                    yield return MimeTypeCollectionMetadata;
                }
            }
            
            /// <summary>
            /// Maps a collection index to the matching expression value, which may be null when the
            /// slot is empty.
            /// </summary>
            public sealed override ServiceStudio.Expressions.AbstractExpression GetExpression(BridaNia.Model.Implementation.CollectionIndex expressionIndex) {
                if (expressionIndex == FilenamePropertyDescriptor.CollectionIndex) { return Filename; }
                if (expressionIndex == ContentPropertyDescriptor.CollectionIndex) { return Content; }
                if (expressionIndex == MimeTypePropertyDescriptor.CollectionIndex) { return MimeType; }
                return base.GetExpression(expressionIndex);
            }
            
            /// <summary>
            /// Chooses the slot from the descriptor the child expression is associated with; a
            /// child whose descriptor is none of the three goes to the base.
            /// </summary>
            protected sealed override void AddExpression(ServiceStudio.Expressions.AbstractExpression child) {
                ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor exprProperty = child.AssociatedProperty.AsPropertyDescriptor;
                if (exprProperty == FilenamePropertyDescriptor) {
                    // Debug check that the slot is empty, so adding never silently replaces an
                    // existing expression.
                    DebugExtensions.MustNotBeSet(Filename);
                    SetFilename(child, SetReason.PropertyChanged);
                    OnAfterChildAdded(child);
                    return;
                }
                if (exprProperty == ContentPropertyDescriptor) {
                    DebugExtensions.MustNotBeSet(Content);
                    SetContent(child, SetReason.PropertyChanged);
                    OnAfterChildAdded(child);
                    return;
                }
                if (exprProperty == MimeTypePropertyDescriptor) {
                    DebugExtensions.MustNotBeSet(MimeType);
                    SetMimeType(child, SetReason.PropertyChanged);
                    OnAfterChildAdded(child);
                    return;
                }
                base.AddExpression(child);
            }
            
            /// <summary>
            /// Clears the slot the child belongs to, after a debug check that it is currently
            /// filled.
            /// </summary>
            protected sealed override void RemoveExpression(ServiceStudio.Expressions.AbstractExpression child) {
                ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor exprProperty = child.AssociatedProperty.AsPropertyDescriptor;
                if (exprProperty == FilenamePropertyDescriptor) {
                    DebugExtensions.MustBeSet(Filename);
                    SetFilename((ServiceStudio.Expressions.AbstractExpression)null, SetReason.PropertyChanged);
                    return;
                }
                if (exprProperty == ContentPropertyDescriptor) {
                    DebugExtensions.MustBeSet(Content);
                    SetContent((ServiceStudio.Expressions.AbstractExpression)null, SetReason.PropertyChanged);
                    return;
                }
                if (exprProperty == MimeTypePropertyDescriptor) {
                    DebugExtensions.MustBeSet(MimeType);
                    SetMimeType((ServiceStudio.Expressions.AbstractExpression)null, SetReason.PropertyChanged);
                    return;
                }
                base.RemoveExpression(child);
            }
            
            /// <summary>
            /// Returns the collection metadata for the slot the child belongs to, using the same
            /// descriptor test as AddExpression.
            /// </summary>
            protected sealed override global::ServiceStudio.Model.CollectionMetadata GetExpressionCollectionId(ServiceStudio.Expressions.AbstractExpression child) {
                ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor exprProperty = child.AssociatedProperty.AsPropertyDescriptor;
                if (exprProperty == FilenamePropertyDescriptor) {
                    return FilenameCollectionMetadata;
                }
                if (exprProperty == ContentPropertyDescriptor) {
                    return ContentCollectionMetadata;
                }
                if (exprProperty == MimeTypePropertyDescriptor) {
                    return MimeTypeCollectionMetadata;
                }
                return base.GetExpressionCollectionId(child);
            }

            /// <summary>
            /// File name and MIME type must be Text and content must be BinaryData, resolved
            /// against the owning ESpace; other descriptors go to the base.
            /// </summary>
            public sealed override ServiceStudio.Expressions.RequiredTypes GetRequiredExpressionTypes(ServiceStudio.Model.PropertyDescriptors.IExpressionPropertyDescriptor exprProperty) {
                ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor prop = exprProperty.AsPropertyDescriptor;
                if (prop == FilenamePropertyDescriptor) {
                    return new ServiceStudio.Expressions.RequiredTypes(OwnerESpace, TypeKind.Text);
                } else if (prop == ContentPropertyDescriptor) {
                    return new ServiceStudio.Expressions.RequiredTypes(OwnerESpace, TypeKind.BinaryData);
                } else if (prop == MimeTypePropertyDescriptor) {
                    return new ServiceStudio.Expressions.RequiredTypes(OwnerESpace, TypeKind.Text);
                } else {
                    return base.GetRequiredExpressionTypes(exprProperty);
                }
            }

            /// <summary>
            /// Content is the only one of the three slots given mandatory messages here; Filename
            /// and MimeType go to the base.
            /// </summary>
            public sealed override void ValidateMandatoryOfExpression(ServiceStudio.Model.PropertyDescriptors.IExpressionPropertyDescriptor exprProperty, System.Action<ServiceStudio.Verify.VerifyMessage> addMessage) {
                if (exprProperty.AsPropertyDescriptor == ContentPropertyDescriptor) {
                    ContentPropertyDescriptor.AddMandatoryVerifyMessages(this, addMessage);
                    return;
                }
                base.ValidateMandatoryOfExpression(exprProperty, addMessage);
            }

            /// <summary>
            /// The three typed-parent overloads differ only in the parent type; each casts it to a
            /// node parent and chains to the general constructor.
            /// </summary>
            public AttachEmailContent(ServiceStudio.Model.AbstractEntity parent, string name) : this((ServiceStudio.Model.Interfaces.IParent<ServiceStudio.Model.AbstractNode>)parent, name) { }

            public AttachEmailContent(ServiceStudio.Model.AbstractFlow parent, string name) : this((ServiceStudio.Model.Interfaces.IParent<ServiceStudio.Model.AbstractNode>)parent, name) { }

            public AttachEmailContent(NRNodes.AbstractWebInteractiveContentNode parent, string name) : this((ServiceStudio.Model.Interfaces.IParent<ServiceStudio.Model.AbstractNode>)parent, name) { }

            /// <summary>Creates a new object and adds it to the given parent.</summary>
            /// <param name="parent">Parent to which the new object should be added.</param>
            /// <param name="name">Indicates the value of the property ‘Name’.</param>
            public AttachEmailContent(ServiceStudio.Model.Interfaces.IParent<ServiceStudio.Model.AbstractNode> parent, string name) : base(parent) {
                // The metadata sequence is set before the lock is taken, so code reached from
                // SetName or OnAfterInit never finds it null.
                _metadata = Collections.EmptySequence<ServiceStudio.Model.AbstractMetadata>();
                // Name setup and OnAfterInit run under the write lock, and the finally block
                // releases the lock even if either throws.
                EnterWriteLock();
                try {
                    this.SetName(name);
                    OnAfterInit();
                } finally {
                    ExitWriteLock();
                }
            }
            
            /// <summary>
            /// Creates the object from its key alone, with no parent, no name and no OnAfterInit.
            /// </summary>
            private AttachEmailContent(BridaNia.ObjectKeys.ObjectKey key) : base(key) {
                _metadata = Collections.EmptySequence<ServiceStudio.Model.AbstractMetadata>();
            }
            
            /// <summary>
            /// Like the public parent constructor, but the caller supplies the object key.
            /// </summary>
            [ModelAPIConstructor]
            internal AttachEmailContent(ServiceStudio.Model.Interfaces.IParent<ServiceStudio.Model.AbstractNode> parent, BridaNia.ObjectKeys.ObjectKey key, string name) : base(parent, key) {
                _metadata = Collections.EmptySequence<ServiceStudio.Model.AbstractMetadata>();
                EnterWriteLock();
                try {
                    this.SetName(name);
                    OnAfterInit();
                } finally {
                    ExitWriteLock();
                }

            }

            /// <summary>
            /// Rebuilds the node from an undo stream, reading fields in the order Serialize writes
            /// them.
            /// </summary>
            public AttachEmailContent(ServiceStudio.Undo.IUndoDeserializer reader) : base(reader) {
                _metadata = Collections.EmptySequence<ServiceStudio.Model.AbstractMetadata>();
                reader.Read(out _name);
                reader.Read(out _filename);
                reader.Read(out _content);
                reader.Read(out _mimeType);
                // The stream may hold no sequence; a null read is replaced by the empty sequence,
                // so later code can count and enumerate it without a null check.
                reader.Read(out _metadata);
                if (_metadata == null) {
                    _metadata = Collections.EmptySequence<ServiceStudio.Model.AbstractMetadata>();
                }
            }

            /// <summary>
            /// Each field is written only when the writer asks for that property or collection, in
            /// a fixed order: name, filename, content, MIME type, metadata.
            /// </summary>
            public override void Serialize(ServiceStudio.Serialization.IBinarySerializer writer) {
                base.Serialize(writer);
                if (writer.ShouldSerialize(NamePropertyMetadata)) {
                    writer.Write(_name);
                }
                if (writer.ShouldSerialize(FilenamePropertyMetadata)) {
                    writer.Write(Filename);
                }
                if (writer.ShouldSerialize(ContentPropertyMetadata)) {
                    writer.Write(Content);
                }
                if (writer.ShouldSerialize(MimeTypePropertyMetadata)) {
                    writer.Write(MimeType);
                }
                if (writer.ShouldSerialize(MetadataCollectionMetadata)) {
                    writer.Write(Metadata);
                }
            }
            
            /// <summary>
            /// Static fields initialize in textual order, and the descriptors at the end pass these
            /// metadata fields directly as constructor arguments, so these declarations must stay
            /// above them or those arguments would be null.
            /// </summary>
            private static readonly PropertyMetadata /*SFBC*/NamePropertyMetadata = new PropertyMetadata("Name", "Name", true, string.Empty, false, false, false, false, false, true, false, false, false, false, false, true, false, false);
            
            private static readonly PropertyMetadata /*SFBC*/FilenamePropertyMetadata = new PropertyMetadata("Filename", "FileName", false, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, false);
            
            private static readonly PropertyMetadata /*SFBC*/ContentPropertyMetadata = new PropertyMetadata("Content", "FileContent", false, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, false);
            
            private static readonly PropertyMetadata /*SFBC*/MimeTypePropertyMetadata = new PropertyMetadata("MimeType", "MimeType", false, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, false);
            /// <summary>
            /// The getter and setter let undo read and restore the field directly; the setter
            /// writes the field without going through the Metadata property, so restoring records
            /// no further undo entry.
            /// </summary>
            private static readonly System.Func<Nodes.AttachEmailContent, ISSSequence<ServiceStudio.Model.AbstractMetadata>> _metadataGetter = (obj)=>obj._metadata;
            private static readonly System.Action<Nodes.AttachEmailContent, ISSSequence<ServiceStudio.Model.AbstractMetadata>> _metadataSetter = (obj, val)=>{obj._metadata = val;};
            
            /// <summary>
            /// Identifies the metadata child collection by CollectionIndex.Metadata and restricts
            /// its members to AbstractMetadataKind.
            /// </summary>
            private static readonly global::ServiceStudio.Model.CollectionMetadata /*SFBC*/MetadataCollectionMetadata = new global::ServiceStudio.Model.CollectionMetadata(CollectionIndex.Metadata, null, false, false, true, false, false, false, false, null, "All", false, typeof(ServiceStudio.Model.AbstractMetadataKind), false, true, false, false, true, false, false, false, false, false);
            
            /// <summary>
            /// Each expression slot has its own collection metadata, keyed by its CollectionIndex
            /// and limited to expression kinds; the same collection indexes are passed to the
            /// descriptors below.
            /// </summary>
            private static readonly global::ServiceStudio.Model.CollectionMetadata /*SFBC*/FilenameCollectionMetadata = new global::ServiceStudio.Model.CollectionMetadata(CollectionIndex.Filename, "FileName", false, false, false, true, false, false, false, null, null, false, typeof(ServiceStudio.Expressions.AbstractExpressionKind));
            
            private static readonly global::ServiceStudio.Model.CollectionMetadata /*SFBC*/ContentCollectionMetadata = new global::ServiceStudio.Model.CollectionMetadata(CollectionIndex.Content, "FileContent", false, false, false, true, false, false, false, null, null, false, typeof(ServiceStudio.Expressions.AbstractExpressionKind));
            
            private static readonly global::ServiceStudio.Model.CollectionMetadata /*SFBC*/MimeTypeCollectionMetadata = new global::ServiceStudio.Model.CollectionMetadata(CollectionIndex.MimeType, "MimeType", false, false, false, true, false, false, false, null, null, false, typeof(ServiceStudio.Expressions.AbstractExpressionKind));

            /// <summary>The meta-information associated with the property ‘Name’.</summary>
            public static readonly ServiceStudio.Model.PropertyDescriptors.NamePropertyDescriptor<Nodes.AttachEmailContent> NamePropertyDescriptor = new ServiceStudio.Model.PropertyDescriptors.NamePropertyDescriptor<Nodes.AttachEmailContent>(new PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.Name, "Name", "Name", null, null, false, false, false, true, true, false, false, (ServiceStudio.Model.Interfaces.IObject obj) => { return null; }, null),(o)=>NamePropertyMetadata, (obj)=>obj.Name, (obj, val)=>obj.SetName(val));
            /// <summary>The meta-information associated with the property ‘Filename’.</summary>
            public static readonly ExpressionPropertyDescriptor<Nodes.AttachEmailContent> FilenamePropertyDescriptor = new ExpressionPropertyDescriptor<Nodes.AttachEmailContent>(new PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.Text, "Filename", "File Name", null, null, false, false, false, true, true, true, false, (ServiceStudio.Model.Interfaces.IObject obj) => { return null; }, null), (o)=>FilenamePropertyMetadata, (obj)=>obj.Filename, null, null, CollectionIndex.Filename, FilenamePropertyMetadata, false);
            /// <summary>The meta-information associated with the property ‘Content’.</summary>
            public static readonly ExpressionPropertyDescriptor<Nodes.AttachEmailContent> ContentPropertyDescriptor = new ExpressionPropertyDescriptor<Nodes.AttachEmailContent>(new PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.Text, "Content", "File Content", null, null, false, false, false, true, true, false, false, (ServiceStudio.Model.Interfaces.IObject obj) => { return null; }, null), (o)=>ContentPropertyMetadata, (obj)=>obj.Content, null, null, CollectionIndex.Content, ContentPropertyMetadata, false);
            /// <summary>The meta-information associated with the property ‘MimeType’.</summary>
            public static readonly ExpressionPropertyDescriptor<Nodes.AttachEmailContent> MimeTypePropertyDescriptor = new ExpressionPropertyDescriptor<Nodes.AttachEmailContent>(new PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.Text, "MimeType", "Mime-Type", null, null, false, false, false, true, true, true, false, (ServiceStudio.Model.Interfaces.IObject obj) => { return null; }, null), (o)=>MimeTypePropertyMetadata, (obj)=>obj.MimeType, null, null, CollectionIndex.MimeType, MimeTypePropertyMetadata, false);
        }
    }
}
