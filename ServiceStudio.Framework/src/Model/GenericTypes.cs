/*
 * Defines six sealed placeholder type classes: integer, long integer and text identifiers, an
 * object-valued generic type, a record and a record list. Each is paired with a nested Kind that
 * supplies tag and display names, the ESpace-only placement rule, the property list, and loader
 * and merge factories. Instances are built in one of three ways: from a key alone, from an ESpace
 * plus a generic index under a write lock, or from an undo reader. Each type builds its own scope
 * cache and scope entry, and only the record list entry adds children beyond the base ones. Names
 * follow the generic index.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

using BridaNia.RuntimeCommon;

using ServiceStudio.PluginAPI.Commands;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.Import;
using ServiceStudio.Scope;
using ServiceStudio.Undo;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Serialization;
using ServiceStudio.Model.PropertyDescriptors;


namespace ServiceStudio.Model {
    /// <summary>
    /// Holds the built-in placeholder types. Each one is a system object that can only sit directly
    /// under an ESpace, and each exposes only its unique id, disabled flag and generic index as
    /// properties.
    /// </summary>
    public static class GenericTypes {
        
        /// <summary>
        /// Integer identifier placeholder. It is also an IEntityReferenceType, so code that handles
        /// entity references can ask it for an identifier type even though no entity stands behind
        /// it.
        /// </summary>
        public sealed class EntityIdentifierGenericType : AbstractGenericType, global::BridaNia.Model.Types.IType, Interfaces.IEntityReferenceType {
            
            /// <summary>
            /// Per-kind metadata for the integer identifier placeholder. The generic base is
            /// parameterised with this class itself, and Kind.Instance is the object that
            /// AbstractGenericTypeKind returns further down.
            /// </summary>
            public sealed class Kind : AbstractGenericTypeKind<Kind> {
            
                /// <summary>
                /// Each of the six kinds in this file returns a different tag, made from the
                /// GenericTypes prefix and the class name.
                /// </summary>
                public override string TagName {
                    get { return "GenericTypes.EntityIdentifierGenericType"; }
                }
            
                /// <summary>
                /// Kind-level display name. Unlike the instance Name, it never carries a generic
                /// index suffix.
                /// </summary>
                public override string DisplayName {
                    get { return "Integer Identifier"; }
                }
            
                /// <summary>
                /// The kind is left out of the generated documentation, as are the other
                /// placeholder kinds in this file.
                /// </summary>
                public override bool ExcludeFromAutoDoc {
                    get { return true; }
                }

                /// <summary>
                /// The loader and merge both build the instance from its key alone, through the
                /// private constructor.
                /// </summary>
                protected override AbstractObject CreateInstanceFromLoader(BridaNia.ObjectKeys.ObjectKey key) {
                    return new EntityIdentifierGenericType(key);
                }

                /// <summary>
                /// Builds the same key-only instance as the loader path, through the same private
                /// constructor.
                /// </summary>
                protected override AbstractObject CreateInstanceOnMerge(BridaNia.ObjectKeys.ObjectKey key) {
                    return new EntityIdentifierGenericType(key);
                }

                /// <summary>
                /// The kind may only be placed directly in an ESpace, and the base rules must also
                /// allow it.
                /// </summary>
                public override bool IsAllowedInKind(AbstractObjectKind parentKind) {
                    // BaseIsAllowedInKind is evaluated first, and the short-circuit && skips the
                    // ESpace comparison when it fails. Any parent kind other than
                    // ESpace.Kind.Instance yields false.
                    return BaseIsAllowedInKind(parentKind) && 
                        (parentKind == ESpace.Kind.Instance);
                }

                /// <summary>
                /// Marks the placeholder as built in. This is why parent dependent actions are
                /// rejected below.
                /// </summary>
                public override bool IsSystemObject {
                    get { return true; }
                }

                public override BridaNia.Model.Implementation.SoftwareUnitClass SoftwareUnitClass {
                    // Software unit class tag for this placeholder. Each of the six types returns
                    // its own enum member.
                    get { return BridaNia.Model.Implementation.SoftwareUnitClass.EntityIdentifierGenericType; }
                }

                /// <summary>
                /// The order of the yielded properties is fixed: unique id, disabled flag, generic
                /// index.
                /// </summary>
                public override IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> Properties {
                    get {
                        // The cast to PropertyDescriptor makes Pair.Create infer
                        // Pair<PropertyDescriptor, PropertyMetadata>, so every yielded pair has
                        // the element type the property declares, whatever the static type of the
                        // descriptor field.
                        yield return Pair.Create((PropertyDescriptor)UniqueIdPropertyDescriptor, UniqueIdPropertyMetadata);
                        yield return Pair.Create((PropertyDescriptor)IsDisabledPropertyDescriptor, IsDisabledPropertyMetadata);
                        // The generic index is yielded last. It is the value that Name reads to
                        // tell placeholders of the same kind apart.
                        yield return Pair.Create((PropertyDescriptor)GenericIndexPropertyDescriptor, GenericIndexPropertyMetadata);
                    }
                }

                /// <summary>
                /// Placeholders have no runtime properties. For the record list, its list
                /// properties come from the scope entry instead.
                /// </summary>
                public override IEnumerable<Triplet<string, bool, string>> RuntimeProperties {
                    get {
                        // Enumerable.Empty returns an empty sequence, not null, so callers can
                        // enumerate the result without a null check.
                        return Enumerable.Empty<Triplet<string, bool, string>>();
                    }
                }

                /// <summary>
                /// The kind-level child collections hold only the metadata collection, matching the
                /// instance-level ChildCollections below.
                /// </summary>
                public override IEnumerable<CollectionMetadata> Children {
                    get {
                        yield return MetadataCollectionMetadata;
                    }
                }
            }
            /// <summary>
            /// Scope cache that CreateTopLevelScopeEntriesCache creates for the integer identifier
            /// placeholder.
            /// </summary>
            private class EntityIdentifierGenericTypeScopeCache : AbstractGenericTypeScopeCache {

                /// <summary>
                /// Typed view of the base owner field. The cast holds because the only constructor
                /// accepts an EntityIdentifierGenericType.
                /// </summary>
                private EntityIdentifierGenericType Owner {
                    get { return (EntityIdentifierGenericType)owner; }
                }

                /// <summary>
                /// The owner is handed to the base cache, and the Owner property casts the base
                /// owner field back to this type.
                /// </summary>
                public EntityIdentifierGenericTypeScopeCache(EntityIdentifierGenericType owner) : base(owner) {
                }

                /// <summary>
                /// Adds only the base entries. A placeholder contributes no members of its own to
                /// scope.
                /// </summary>
                protected override void AddEntries() {
                    base.AddEntries();
                }
            }

            /// <summary>
            /// Scope entry returned by AsScopeEntry. Apart from a typed Owner, it adds nothing to
            /// the generic base entry.
            /// </summary>
            private class EntityIdentifierGenericTypeScopeEntry : AbstractGenericTypeScopeEntry {
            
                private EntityIdentifierGenericType Owner {
                    // OwnerObject is cast back to the concrete type. The constructor only accepts
                    // this type, so the cast matches.
                    get { return (EntityIdentifierGenericType)OwnerObject; }
                }
            
                /// <summary>
                /// Parent, context and owner are passed unchanged to the base entry.
                /// </summary>
                public EntityIdentifierGenericTypeScopeEntry(ScopeEntry parent, AbstractObject context, EntityIdentifierGenericType owner)
                    : base (parent, context, owner) {
                }
            }

            public sealed override AbstractGenericTypeKind AbstractGenericTypeKind {
                // Returns the shared Kind.Instance, so every integer identifier placeholder
                // reports the same kind object.
                get { return Kind.Instance; }
            }

            /// <summary>
            /// The identifier placeholder behaves as an Integer value.
            /// </summary>
            public override TypeKind UnderlyingType {
                get { return TypeKind.Integer; }
            }

            /// <summary>
            /// The generic index tells placeholders of the same kind apart. Index 0 gives the plain
            /// name, while index 2 gives "Integer Identifier (2)".
            /// </summary>
            public sealed override string Name {
                get {
                    // Zero is the unindexed placeholder. Any other value, including a negative
                    // one, is appended in brackets.
                    if (GenericIndex != 0) {
                        // Concatenation converts the index with ToString, so index 12 yields
                        // "Integer Identifier (12)".
                        return "Integer Identifier (" + GenericIndex + ")";
                    }
                    return "Integer Identifier";
                }
            }

            public ESpace Parent {
                // The cast succeeds while the parent is an ESpace, which IsAllowedInKind requires.
                // A null parent comes back as null, because casting null does not throw.
                get { return (ESpace)GetParent(); }
            }

            /// <summary>
            /// Used by the loader and by merge. Only the key is set here, and the rest of the state
            /// comes from the loaded data, so OnAfterInit is not called on this path.
            /// </summary>
            private EntityIdentifierGenericType(BridaNia.ObjectKeys.ObjectKey key) : base(key) {
            }

            /// <summary>
            /// Creates a placeholder under its ESpace. OnAfterInit runs while this object holds its
            /// own write lock, and the finally block releases the lock even if initialisation
            /// throws.
            /// </summary>
            internal EntityIdentifierGenericType(ESpace parent, BridaNia.ObjectKeys.ObjectKey key, int genericIndex) : base(parent, key, genericIndex) {
                // The lock must be taken before OnAfterInit so that initialisation cannot be
                // observed or interleaved half-done.
                EnterWriteLock();
                try {
                    OnAfterInit();
                } finally {
                    // Runs whether OnAfterInit returns or throws. Without it, a failed
                    // initialisation would keep the write lock held on this object.
                    ExitWriteLock();
                }
            }

            /// <summary>
            /// Undo rebuild path. The state comes from the deserializer, and no lock is taken and
            /// no OnAfterInit is called here.
            /// </summary>
            public EntityIdentifierGenericType(IUndoDeserializer reader)
                : base(reader) {
            }

            /// <summary>
            /// System objects do not accept parent dependent actions, so every call throws
            /// regardless of the action.
            /// </summary>
            public sealed override void Execute(ParentDependentAction action) {
                // The message text is the same for all six placeholder types in this file.
                throw new InvalidOperationException("Parent dependent actions can not be used on system objects");
            }

            /// <summary>
            /// Double dispatch: passing this to Visit selects the Visit overload that best matches
            /// the static type EntityIdentifierGenericType. DebuggerNonUserCode lets the debugger
            /// step over this method by default.
            /// </summary>
            [DebuggerNonUserCode()]
            public sealed override void Accept(Visitor visitor) {
                visitor.Visit(this);
            }

            /// <summary>
            /// Entry hook of a recursive walk. The VisitorResult from OnEnter is returned
            /// unchanged, so the walk can act on what the visitor decided.
            /// </summary>
            [DebuggerNonUserCode()]
            protected sealed override VisitorResult CallOnEnterOfVisitor(RecursiveVisitor visitor) {
                return visitor.OnEnter(this);
            }

            /// <summary>
            /// Exit hook, paired with CallOnEnterOfVisitor above. It returns nothing to the walk.
            /// </summary>
            [DebuggerNonUserCode()]
            protected sealed override void CallOnExitOfVisitor(RecursiveVisitor visitor) {
                visitor.OnExit(this);
            }

            /// <summary>
            /// Type here is the method's generic parameter, which hides System.Type inside the
            /// method, so typeof(Type) is the requested type argument.
            /// </summary>
            [DebuggerNonUserCode()]
            public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type>() {
                // The metadata collection is the only child collection. It is reported when an
                // intermediate-object type is requested. For any other type the element-type check
                // runs and nothing is yielded.
                if (typeof(Type) == typeof(IIntermediateObject)) {
                    yield return MetadataCollectionMetadata;
                    yield break;
                }
                // This check runs only when the enumeration is iterated, because the method is an
                // iterator. Calling the method without enumerating the result checks nothing.
                CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
            }

            /// <summary>
            /// The type parameter named Type also hides System.Type in this method.
            /// </summary>
            [DebuggerNonUserCode()]
            public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>() {
                // This is the direct-children variant. It gives the same answer as the transitive
                // one because the metadata collection is the only child collection.
                if (typeof(Type) == typeof(IIntermediateObject)) {
                    yield return MetadataCollectionMetadata;
                    yield break;
                }
                // As in the transitive variant, the check runs only once the result is enumerated,
                // on the first MoveNext, and the sequence then ends empty.
                CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
            }

            /// <summary>
            /// Instance-level child collections. The iterator yields the metadata collection once
            /// on each enumeration.
            /// </summary>
            public sealed override IEnumerable<CollectionMetadata> ChildCollections {
                get {
                    yield return MetadataCollectionMetadata;
                }
            }
            
            /// <summary>
            /// A new scope entry object is created on every call.
            /// </summary>
            public sealed override ScopeEntry AsScopeEntry(ScopeEntry parent, AbstractObject context) {
                return new EntityIdentifierGenericTypeScopeEntry(parent, context, this);
            }

            /// <summary>
            /// Factory for the top-level scope cache. It returns the type-specific cache subclass
            /// defined above.
            /// </summary>
            protected override ScopeCache CreateTopLevelScopeEntriesCache() {
                return new EntityIdentifierGenericTypeScopeCache(this);
            }

            /// <summary>
            /// Returns the model metadata, typed as AbstractMetadata.
            /// </summary>
            IEnumerable<AbstractMetadata> EnumerateMetadata() {
                return this.Metadata;
            }

            /// <summary>
            /// Presents the model metadata as the public API sequence. The sequence is built on
            /// each access and reads this.Metadata through the lambda, so it reflects the current
            /// contents.
            /// </summary>
            BridaNia.Model.ISequence<BridaNia.Model.IMetadata> global::BridaNia.Model.Types.IType.Metadata {
                get {
                    // The selector c => c compiles only because AbstractMetadata converts
                    // implicitly to IMetadata, so each element is passed through unchanged.
                    return new ServiceStudio.Model.API.SequenceOfModelObjects<BridaNia.Model.IMetadata, AbstractMetadata>(
                        () => this.Metadata, c => c);
                }
            }

            /// <summary>
            /// New metadata is created with this type as owner and a null second argument, together
            /// with the given name and the managedBy value.
            /// </summary>
            T global::BridaNia.Model.Types.IType.CreateMetadata<T>(string name, string managedBy) {
                return API.ModelFactory.Create<T>(this, null, name, managedBy);
            }

            /// <summary>
            /// The identifier placeholder stands for a key stored as the basic Integer type of the
            /// owning ESpace.
            /// </summary>
            AbstractType Interfaces.IEntityReferenceType.IdentifierType {
                get { return BasicTypes.GetIntegerType(OwnerESpace); }
            }

            /// <summary>
            /// No concrete entity backs a placeholder, so Parent, EntityKey and EntityOwnerKey are
            /// always null. Callers must handle null for all three.
            /// </summary>
            AbstractEntity Interfaces.IEntityReferenceType.Parent {
                get { return null; }
            }

            BridaNia.ObjectKeys.ObjectKey Interfaces.IEntityReferenceType.EntityKey {
                get {
                    return null;
                }
            }

            BridaNia.ObjectKeys.ObjectKey Interfaces.IEntityReferenceType.EntityOwnerKey {
                get {
                    return null;
                }
            }
        }
        
        /// <summary>
        /// Object-valued placeholder. Unlike the other five, it changes its display name depending
        /// on whether the owning ESpace is ServiceCenter.
        /// </summary>
        public sealed class GenericType : AbstractGenericType, global::BridaNia.Model.Types.IType {
            
            /// <summary>
            /// Kind for the generic type, built on the same self-parameterised base as the other
            /// kinds here.
            /// </summary>
            public sealed class Kind : AbstractGenericTypeKind<Kind> {
            
                public override string TagName {
                    // Tag for this kind, distinct from the tags of the other five.
                    get { return "GenericTypes.GenericType"; }
                }
            
                public override string DisplayName {
                    // Kind display name. Instance names add an index suffix only when GenericIndex
                    // is nonzero.
                    get { return "Generic Type"; }
                }
            
                public override bool ExcludeFromAutoDoc {
                    // Excluded from generated documentation, like every kind in this file.
                    get { return true; }
                }

                /// <summary>
                /// Loader factory: the instance is built from its key alone through the private
                /// constructor.
                /// </summary>
                protected override AbstractObject CreateInstanceFromLoader(BridaNia.ObjectKeys.ObjectKey key) {
                    return new GenericType(key);
                }

                /// <summary>
                /// Merge factory, identical to the loader one.
                /// </summary>
                protected override AbstractObject CreateInstanceOnMerge(BridaNia.ObjectKeys.ObjectKey key) {
                    return new GenericType(key);
                }

                public override bool IsAllowedInKind(AbstractObjectKind parentKind) {
                    // Only an ESpace parent is accepted, and BaseIsAllowedInKind must also agree.
                    return BaseIsAllowedInKind(parentKind) && 
                        (parentKind == ESpace.Kind.Instance);
                }

                /// <summary>
                /// True here as for all six kinds. Execute below rejects every parent dependent
                /// action.
                /// </summary>
                public override bool IsSystemObject {
                    get { return true; }
                }

                public override BridaNia.Model.Implementation.SoftwareUnitClass SoftwareUnitClass {
                    // Its software unit class is GenericType.
                    get { return BridaNia.Model.Implementation.SoftwareUnitClass.GenericType; }
                }

                public override IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> Properties {
                    get {
                        // The same three properties, in the same order, as every other placeholder
                        // kind in this file.
                        yield return Pair.Create((PropertyDescriptor)UniqueIdPropertyDescriptor, UniqueIdPropertyMetadata);
                        yield return Pair.Create((PropertyDescriptor)IsDisabledPropertyDescriptor, IsDisabledPropertyMetadata);
                        yield return Pair.Create((PropertyDescriptor)GenericIndexPropertyDescriptor, GenericIndexPropertyMetadata);
                    }
                }

                public override IEnumerable<Triplet<string, bool, string>> RuntimeProperties {
                    get {
                        // The generic type exposes no runtime properties.
                        return Enumerable.Empty<Triplet<string, bool, string>>();
                    }
                }

                public override IEnumerable<CollectionMetadata> Children {
                    get {
                        // The metadata collection is the only kind-level child collection.
                        yield return MetadataCollectionMetadata;
                    }
                }
            }
            /// <summary>
            /// Scope cache for GenericType. It adds only what the base cache adds.
            /// </summary>
            private class GenericTypeScopeCache : AbstractGenericTypeScopeCache {

                /// <summary>
                /// Casts the base owner field to GenericType.
                /// </summary>
                private GenericType Owner {
                    get { return (GenericType)owner; }
                }

                public GenericTypeScopeCache(GenericType owner) : base(owner) {
                }

                /// <summary>
                /// Delegates to the base, so no GenericType-specific scope entries are added.
                /// </summary>
                protected override void AddEntries() {
                    base.AddEntries();
                }
            }

            /// <summary>
            /// Scope entry for GenericType, with no children of its own beyond those of the base
            /// entry.
            /// </summary>
            private class GenericTypeScopeEntry : AbstractGenericTypeScopeEntry {
            
                private GenericType Owner {
                    get { return (GenericType)OwnerObject; }
                }
            
                public GenericTypeScopeEntry(ScopeEntry parent, AbstractObject context, GenericType owner)
                    : base (parent, context, owner) {
                }
            }

            /// <summary>
            /// All GenericType instances share Kind.Instance.
            /// </summary>
            public sealed override AbstractGenericTypeKind AbstractGenericTypeKind {
                get { return Kind.Instance; }
            }

            public override TypeKind UnderlyingType {
                // The generic type behaves as an Object value.
                get { return TypeKind.Object; }
            }

            public sealed override string Name {
                get {
                    // Index 0 gives "Generic Type", and index 3 gives "Generic Type (3)".
                    if (GenericIndex != 0) {
                        return "Generic Type (" + GenericIndex + ")";
                    }
                    return "Generic Type";
                }
            }

            public ESpace Parent {
                // ESpace is the only allowed parent kind, so the cast matches any placed instance.
                // A null parent stays null.
                get { return (ESpace)GetParent(); }
            }

            /// <summary>
            /// Loader and merge constructor. Only the key is set, and OnAfterInit is not run.
            /// </summary>
            private GenericType(BridaNia.ObjectKeys.ObjectKey key) : base(key) {
            }

            /// <summary>
            /// Creates the placeholder under parent with the given index, then runs OnAfterInit
            /// while this object's write lock is held.
            /// </summary>
            internal GenericType(ESpace parent, BridaNia.ObjectKeys.ObjectKey key, int genericIndex) : base(parent, key, genericIndex) {
                EnterWriteLock();
                try {
                    OnAfterInit();
                } finally {
                    // Released in finally, so an exception from OnAfterInit does not leave the
                    // lock held.
                    ExitWriteLock();
                }
            }

            /// <summary>
            /// Rebuilds the object from undo data without taking a lock or running OnAfterInit.
            /// </summary>
            public GenericType(IUndoDeserializer reader)
                : base(reader) {
            }

            public sealed override void Execute(ParentDependentAction action) {
                // Every parent dependent action is rejected with the same message the other
                // placeholders use.
                throw new InvalidOperationException("Parent dependent actions can not be used on system objects");
            }

            /// <summary>
            /// Dispatches to the Visit overload chosen for the static type GenericType.
            /// </summary>
            [DebuggerNonUserCode()]
            public sealed override void Accept(Visitor visitor) {
                visitor.Visit(this);
            }

            /// <summary>
            /// Returns the visitor's enter result unchanged to the recursive walk.
            /// </summary>
            [DebuggerNonUserCode()]
            protected sealed override VisitorResult CallOnEnterOfVisitor(RecursiveVisitor visitor) {
                return visitor.OnEnter(this);
            }

            [DebuggerNonUserCode()]
            protected sealed override void CallOnExitOfVisitor(RecursiveVisitor visitor) {
                visitor.OnExit(this);
            }

            /// <summary>
            /// Type is the generic parameter, so typeof(Type) is the requested type argument. Only
            /// IIntermediateObject yields the metadata collection.
            /// </summary>
            [DebuggerNonUserCode()]
            public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type>() {
                if (typeof(Type) == typeof(IIntermediateObject)) {
                    yield return MetadataCollectionMetadata;
                    yield break;
                }
                // For any other type this check runs lazily, on the first MoveNext, and the
                // sequence ends with nothing yielded.
                CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
            }

            /// <summary>
            /// Direct-children variant. It gives the same result as the transitive one, because
            /// metadata is the only child collection.
            /// </summary>
            [DebuggerNonUserCode()]
            public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>() {
                if (typeof(Type) == typeof(IIntermediateObject)) {
                    yield return MetadataCollectionMetadata;
                    yield break;
                }
                CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
            }

            /// <summary>
            /// Yields the metadata collection on each enumeration.
            /// </summary>
            public sealed override IEnumerable<CollectionMetadata> ChildCollections {
                get {
                    yield return MetadataCollectionMetadata;
                }
            }
            
            /// <summary>
            /// A new GenericTypeScopeEntry is created on every call.
            /// </summary>
            public sealed override ScopeEntry AsScopeEntry(ScopeEntry parent, AbstractObject context) {
                return new GenericTypeScopeEntry(parent, context, this);
            }

            /// <summary>
            /// Returns the GenericType-specific scope cache.
            /// </summary>
            protected override ScopeCache CreateTopLevelScopeEntriesCache() {
                return new GenericTypeScopeCache(this);
            }

            /// <summary>
            /// Outside a ServiceCenter ESpace, every reference shows the fixed text "Generic Type"
            /// whatever the generic index is. Only a ServiceCenter ESpace uses the base naming.
            /// </summary>
            public override string GetDisplayNameUsedInReference(AbstractObject referer) {
                // IsServiceCenter is read from OwnerESpace on every call, so the result follows
                // the current state of the owning ESpace.
                if (OwnerESpace.IsServiceCenter) {
                    return base.GetDisplayNameUsedInReference(referer);
                }
                return "Generic Type";
            }

            /// <summary>
            /// Same rule as for references: the indexed base display name is only used when the
            /// owning ESpace is ServiceCenter.
            /// </summary>
            public override string DisplayName {
                get {
                    // For example, a GenericType with index 2 shows "Generic Type" outside
                    // ServiceCenter, while Name still returns "Generic Type (2)".
                    if (OwnerESpace.IsServiceCenter) {
                        return base.DisplayName;
                    }
                    return "Generic Type";
                }
            }

            /// <summary>
            /// Metadata of this type, typed as AbstractMetadata.
            /// </summary>
            IEnumerable<AbstractMetadata> EnumerateMetadata() {
                return this.Metadata;
            }

            BridaNia.Model.ISequence<BridaNia.Model.IMetadata> global::BridaNia.Model.Types.IType.Metadata {
                get {
                    // Wraps the model metadata for the public API. The lambda reads Metadata when
                    // the sequence is used, not when the wrapper is created.
                    return new ServiceStudio.Model.API.SequenceOfModelObjects<BridaNia.Model.IMetadata, AbstractMetadata>(
                        () => this.Metadata, c => c);
                }
            }

            T global::BridaNia.Model.Types.IType.CreateMetadata<T>(string name, string managedBy) {
                // Creates metadata owned by this type, with null as the second factory argument.
                return API.ModelFactory.Create<T>(this, null, name, managedBy);
            }
        }
        
        /// <summary>
        /// Long integer identifier placeholder. It is an entity reference type whose identifier
        /// type is the Long Integer basic type of its ESpace.
        /// </summary>
        public sealed class LongIntegerEntityIdentifierGenericType : AbstractGenericType, global::BridaNia.Model.Types.IType, Interfaces.IEntityReferenceType {
            
            /// <summary>
            /// Kind for the long integer identifier placeholder.
            /// </summary>
            public sealed class Kind : AbstractGenericTypeKind<Kind> {
            
                public override string TagName {
                    // Tag distinct from the other five kinds.
                    get { return "GenericTypes.LongIntegerEntityIdentifierGenericType"; }
                }
            
                public override string DisplayName {
                    // Kind display name. It has no index suffix, unlike the instance Name.
                    get { return "Long Integer Identifier"; }
                }
            
                public override bool ExcludeFromAutoDoc {
                    // Excluded from generated documentation.
                    get { return true; }
                }

                protected override AbstractObject CreateInstanceFromLoader(BridaNia.ObjectKeys.ObjectKey key) {
                    // Loader factory that builds a key-only instance.
                    return new LongIntegerEntityIdentifierGenericType(key);
                }

                protected override AbstractObject CreateInstanceOnMerge(BridaNia.ObjectKeys.ObjectKey key) {
                    // Merge factory with the same key-only construction.
                    return new LongIntegerEntityIdentifierGenericType(key);
                }

                public override bool IsAllowedInKind(AbstractObjectKind parentKind) {
                    // True only when the base check passes and the parent kind is ESpace.
                    return BaseIsAllowedInKind(parentKind) && 
                        (parentKind == ESpace.Kind.Instance);
                }

                /// <summary>
                /// Marks the kind as a system object.
                /// </summary>
                public override bool IsSystemObject {
                    get { return true; }
                }

                public override BridaNia.Model.Implementation.SoftwareUnitClass SoftwareUnitClass {
                    // Returns the LongIntegerIdentifierGenericType unit class.
                    get { return BridaNia.Model.Implementation.SoftwareUnitClass.LongIntegerIdentifierGenericType; }
                }

                public override IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> Properties {
                    get {
                        // Unique id, disabled flag and generic index, in that order.
                        yield return Pair.Create((PropertyDescriptor)UniqueIdPropertyDescriptor, UniqueIdPropertyMetadata);
                        yield return Pair.Create((PropertyDescriptor)IsDisabledPropertyDescriptor, IsDisabledPropertyMetadata);
                        yield return Pair.Create((PropertyDescriptor)GenericIndexPropertyDescriptor, GenericIndexPropertyMetadata);
                    }
                }

                public override IEnumerable<Triplet<string, bool, string>> RuntimeProperties {
                    get {
                        // No runtime properties at kind level.
                        return Enumerable.Empty<Triplet<string, bool, string>>();
                    }
                }

                public override IEnumerable<CollectionMetadata> Children {
                    get {
                        // Only the metadata collection.
                        yield return MetadataCollectionMetadata;
                    }
                }
            }
            /// <summary>
            /// Scope cache for the long integer identifier. It adds no entries beyond those of the
            /// base.
            /// </summary>
            private class LongIntegerEntityIdentifierGenericTypeScopeCache : AbstractGenericTypeScopeCache {

                private LongIntegerEntityIdentifierGenericType Owner {
                    // Typed view of the base owner field.
                    get { return (LongIntegerEntityIdentifierGenericType)owner; }
                }

                public LongIntegerEntityIdentifierGenericTypeScopeCache(LongIntegerEntityIdentifierGenericType owner) : base(owner) {
                }

                protected override void AddEntries() {
                    // Delegates to the base cache entries only.
                    base.AddEntries();
                }
            }

            /// <summary>
            /// Scope entry with no extra children.
            /// </summary>
            private class LongIntegerEntityIdentifierGenericTypeScopeEntry : AbstractGenericTypeScopeEntry {
            
                private LongIntegerEntityIdentifierGenericType Owner {
                    get { return (LongIntegerEntityIdentifierGenericType)OwnerObject; }
                }
            
                /// <summary>
                /// Forwards parent, context and owner to the base entry.
                /// </summary>
                public LongIntegerEntityIdentifierGenericTypeScopeEntry(ScopeEntry parent, AbstractObject context, LongIntegerEntityIdentifierGenericType owner)
                    : base (parent, context, owner) {
                }
            }

            public sealed override AbstractGenericTypeKind AbstractGenericTypeKind {
                // Shared kind instance for every long integer identifier placeholder.
                get { return Kind.Instance; }
            }

            public override TypeKind UnderlyingType {
                // The LongInteger value kind matches IdentifierType below, which is the basic Long
                // Integer type.
                get { return TypeKind.LongInteger; }
            }

            public sealed override string Name {
                get {
                    // Index 0 gives "Long Integer Identifier", and index 1 gives "Long Integer
                    // Identifier (1)".
                    if (GenericIndex != 0) {
                        return "Long Integer Identifier (" + GenericIndex + ")";
                    }
                    return "Long Integer Identifier";
                }
            }

            public ESpace Parent {
                // Cast of the parent to ESpace. A null parent stays null.
                get { return (ESpace)GetParent(); }
            }

            /// <summary>
            /// Key-only constructor for loader and merge. It does not run OnAfterInit.
            /// </summary>
            private LongIntegerEntityIdentifierGenericType(BridaNia.ObjectKeys.ObjectKey key) : base(key) {
            }

            /// <summary>
            /// Creates a placeholder under parent with the given generic index and runs OnAfterInit
            /// under the write lock.
            /// </summary>
            internal LongIntegerEntityIdentifierGenericType(ESpace parent, BridaNia.ObjectKeys.ObjectKey key, int genericIndex) : base(parent, key, genericIndex) {
                EnterWriteLock();
                try {
                    OnAfterInit();
                } finally {
                    // Always runs, so the lock is released even when OnAfterInit throws.
                    ExitWriteLock();
                }
            }

            /// <summary>
            /// Undo rebuild. The state comes from the reader, and nothing is initialised here.
            /// </summary>
            public LongIntegerEntityIdentifierGenericType(IUndoDeserializer reader)
                : base(reader) {
            }

            public sealed override void Execute(ParentDependentAction action) {
                // All parent dependent actions throw here.
                throw new InvalidOperationException("Parent dependent actions can not be used on system objects");
            }

            /// <summary>
            /// Visitor double dispatch for the long integer identifier placeholder.
            /// </summary>
            [DebuggerNonUserCode()]
            public sealed override void Accept(Visitor visitor) {
                visitor.Visit(this);
            }

            /// <summary>
            /// Passes the OnEnter result back to the recursive walk.
            /// </summary>
            [DebuggerNonUserCode()]
            protected sealed override VisitorResult CallOnEnterOfVisitor(RecursiveVisitor visitor) {
                return visitor.OnEnter(this);
            }

            [DebuggerNonUserCode()]
            protected sealed override void CallOnExitOfVisitor(RecursiveVisitor visitor) {
                visitor.OnExit(this);
            }

            /// <summary>
            /// Yields the metadata collection only for IIntermediateObject. Otherwise it runs the
            /// element-type check when enumerated and yields nothing.
            /// </summary>
            [DebuggerNonUserCode()]
            public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type>() {
                if (typeof(Type) == typeof(IIntermediateObject)) {
                    yield return MetadataCollectionMetadata;
                    yield break;
                }
                CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
            }

            /// <summary>
            /// Direct variant, giving the same answer as the transitive one.
            /// </summary>
            [DebuggerNonUserCode()]
            public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>() {
                if (typeof(Type) == typeof(IIntermediateObject)) {
                    yield return MetadataCollectionMetadata;
                    yield break;
                }
                CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
            }

            /// <summary>
            /// One child collection: metadata.
            /// </summary>
            public sealed override IEnumerable<CollectionMetadata> ChildCollections {
                get {
                    yield return MetadataCollectionMetadata;
                }
            }
            
            /// <summary>
            /// A new scope entry is created on each call.
            /// </summary>
            public sealed override ScopeEntry AsScopeEntry(ScopeEntry parent, AbstractObject context) {
                return new LongIntegerEntityIdentifierGenericTypeScopeEntry(parent, context, this);
            }

            /// <summary>
            /// Type-specific top-level scope cache.
            /// </summary>
            protected override ScopeCache CreateTopLevelScopeEntriesCache() {
                return new LongIntegerEntityIdentifierGenericTypeScopeCache(this);
            }

            /// <summary>
            /// Metadata typed as AbstractMetadata.
            /// </summary>
            IEnumerable<AbstractMetadata> EnumerateMetadata() {
                return this.Metadata;
            }

            BridaNia.Model.ISequence<BridaNia.Model.IMetadata> global::BridaNia.Model.Types.IType.Metadata {
                get {
                    // A new wrapper is built on each access over the live Metadata property. The
                    // selector c => c relies on the implicit conversion to IMetadata.
                    return new ServiceStudio.Model.API.SequenceOfModelObjects<BridaNia.Model.IMetadata, AbstractMetadata>(
                        () => this.Metadata, c => c);
                }
            }

            T global::BridaNia.Model.Types.IType.CreateMetadata<T>(string name, string managedBy) {
                // Creates metadata through the model factory, with this type as owner.
                return API.ModelFactory.Create<T>(this, null, name, managedBy);
            }

            /// <summary>
            /// The identifier is stored as the basic Long Integer type of the owning ESpace.
            /// </summary>
            AbstractType Interfaces.IEntityReferenceType.IdentifierType {
                get { return BasicTypes.GetLongIntegerType(OwnerESpace); }
            }

            /// <summary>
            /// There is no backing entity, so the entity parent and both entity keys are always
            /// null.
            /// </summary>
            AbstractEntity Interfaces.IEntityReferenceType.Parent {
                get { return null; }
            }

            BridaNia.ObjectKeys.ObjectKey Interfaces.IEntityReferenceType.EntityKey {
                get {
                    return null;
                }
            }

            BridaNia.ObjectKeys.ObjectKey Interfaces.IEntityReferenceType.EntityOwnerKey {
                get {
                    return null;
                }
            }
        }
        
        /// <summary>
        /// Generic record placeholder. As an IRecordType it reports no named records and no
        /// attributes, and its short display name equals its display name.
        /// </summary>
        public sealed class RecordGenericType : AbstractGenericType, global::BridaNia.Model.Types.IType, Interfaces.IRecordType {
            
            /// <summary>
            /// Kind for the generic record.
            /// </summary>
            public sealed class Kind : AbstractGenericTypeKind<Kind> {
            
                public override string TagName {
                    // Tag distinct from the other five kinds.
                    get { return "GenericTypes.RecordGenericType"; }
                }
            
                public override string DisplayName {
                    // Kind display name, with no index suffix.
                    get { return "Generic Record"; }
                }
            
                public override bool ExcludeFromAutoDoc {
                    get { return true; }
                }

                /// <summary>
                /// Loader factory for a key-only instance.
                /// </summary>
                protected override AbstractObject CreateInstanceFromLoader(BridaNia.ObjectKeys.ObjectKey key) {
                    return new RecordGenericType(key);
                }

                /// <summary>
                /// Merge factory, same as the loader one.
                /// </summary>
                protected override AbstractObject CreateInstanceOnMerge(BridaNia.ObjectKeys.ObjectKey key) {
                    return new RecordGenericType(key);
                }

                public override bool IsAllowedInKind(AbstractObjectKind parentKind) {
                    // Accepted only under an ESpace, and only if the base check also passes.
                    return BaseIsAllowedInKind(parentKind) && 
                        (parentKind == ESpace.Kind.Instance);
                }

                /// <summary>
                /// System object flag.
                /// </summary>
                public override bool IsSystemObject {
                    get { return true; }
                }

                public override BridaNia.Model.Implementation.SoftwareUnitClass SoftwareUnitClass {
                    // Returns the RecordGenericType unit class.
                    get { return BridaNia.Model.Implementation.SoftwareUnitClass.RecordGenericType; }
                }

                public override IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> Properties {
                    get {
                        // Same three properties in the same order as the other kinds.
                        yield return Pair.Create((PropertyDescriptor)UniqueIdPropertyDescriptor, UniqueIdPropertyMetadata);
                        yield return Pair.Create((PropertyDescriptor)IsDisabledPropertyDescriptor, IsDisabledPropertyMetadata);
                        yield return Pair.Create((PropertyDescriptor)GenericIndexPropertyDescriptor, GenericIndexPropertyMetadata);
                    }
                }

                public override IEnumerable<Triplet<string, bool, string>> RuntimeProperties {
                    get {
                        // No runtime properties at kind level.
                        return Enumerable.Empty<Triplet<string, bool, string>>();
                    }
                }

                public override IEnumerable<CollectionMetadata> Children {
                    get {
                        // Only the metadata collection.
                        yield return MetadataCollectionMetadata;
                    }
                }
            }
            /// <summary>
            /// Scope cache for the generic record.
            /// </summary>
            private class RecordGenericTypeScopeCache : AbstractGenericTypeScopeCache {

                private RecordGenericType Owner {
                    get { return (RecordGenericType)owner; }
                }

                public RecordGenericTypeScopeCache(RecordGenericType owner) : base(owner) {
                }

                /// <summary>
                /// Delegates to the base cache only.
                /// </summary>
                protected override void AddEntries() {
                    base.AddEntries();
                }
            }

            /// <summary>
            /// Scope entry for the generic record. Unlike the record list entry, it adds no runtime
            /// properties.
            /// </summary>
            private class RecordGenericTypeScopeEntry : AbstractGenericTypeScopeEntry {
            
                private RecordGenericType Owner {
                    get { return (RecordGenericType)OwnerObject; }
                }
            
                public RecordGenericTypeScopeEntry(ScopeEntry parent, AbstractObject context, RecordGenericType owner)
                    : base (parent, context, owner) {
                }
            }

            public sealed override AbstractGenericTypeKind AbstractGenericTypeKind {
                // Shared kind instance.
                get { return Kind.Instance; }
            }

            /// <summary>
            /// The generic record behaves as a Record value.
            /// </summary>
            public override TypeKind UnderlyingType {
                get { return TypeKind.Record; }
            }

            public sealed override string Name {
                get {
                    // Index 0 gives "Generic Record", and index 2 gives "Generic Record (2)".
                    if (GenericIndex != 0) {
                        return "Generic Record (" + GenericIndex + ")";
                    }
                    return "Generic Record";
                }
            }

            public ESpace Parent {
                // Cast of the parent to ESpace. A null parent stays null.
                get { return (ESpace)GetParent(); }
            }

            /// <summary>
            /// Key-only constructor for loader and merge, without OnAfterInit.
            /// </summary>
            private RecordGenericType(BridaNia.ObjectKeys.ObjectKey key) : base(key) {
            }

            /// <summary>
            /// Creates the placeholder under parent with the given index, then initialises it under
            /// the write lock.
            /// </summary>
            internal RecordGenericType(ESpace parent, BridaNia.ObjectKeys.ObjectKey key, int genericIndex) : base(parent, key, genericIndex) {
                EnterWriteLock();
                try {
                    OnAfterInit();
                } finally {
                    // Releases the lock whether or not OnAfterInit throws.
                    ExitWriteLock();
                }
            }

            /// <summary>
            /// Undo rebuild path, with no lock and no initialisation.
            /// </summary>
            public RecordGenericType(IUndoDeserializer reader)
                : base(reader) {
            }

            public sealed override void Execute(ParentDependentAction action) {
                // Every parent dependent action throws.
                throw new InvalidOperationException("Parent dependent actions can not be used on system objects");
            }

            /// <summary>
            /// Dispatches to the Visit overload chosen for RecordGenericType.
            /// </summary>
            [DebuggerNonUserCode()]
            public sealed override void Accept(Visitor visitor) {
                visitor.Visit(this);
            }

            /// <summary>
            /// Returns the OnEnter result unchanged.
            /// </summary>
            [DebuggerNonUserCode()]
            protected sealed override VisitorResult CallOnEnterOfVisitor(RecursiveVisitor visitor) {
                return visitor.OnEnter(this);
            }

            [DebuggerNonUserCode()]
            protected sealed override void CallOnExitOfVisitor(RecursiveVisitor visitor) {
                visitor.OnExit(this);
            }

            /// <summary>
            /// Only IIntermediateObject yields metadata. Other types reach the lazy element-type
            /// check and yield nothing.
            /// </summary>
            [DebuggerNonUserCode()]
            public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type>() {
                if (typeof(Type) == typeof(IIntermediateObject)) {
                    yield return MetadataCollectionMetadata;
                    yield break;
                }
                CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
            }

            /// <summary>
            /// Direct variant, giving the same result.
            /// </summary>
            [DebuggerNonUserCode()]
            public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>() {
                if (typeof(Type) == typeof(IIntermediateObject)) {
                    yield return MetadataCollectionMetadata;
                    yield break;
                }
                CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
            }

            /// <summary>
            /// Metadata is the only child collection.
            /// </summary>
            public sealed override IEnumerable<CollectionMetadata> ChildCollections {
                get {
                    yield return MetadataCollectionMetadata;
                }
            }
            
            /// <summary>
            /// A new scope entry is created per call.
            /// </summary>
            public sealed override ScopeEntry AsScopeEntry(ScopeEntry parent, AbstractObject context) {
                return new RecordGenericTypeScopeEntry(parent, context, this);
            }

            /// <summary>
            /// Type-specific top-level scope cache.
            /// </summary>
            protected override ScopeCache CreateTopLevelScopeEntriesCache() {
                return new RecordGenericTypeScopeCache(this);
            }
            /// <summary>
            /// A generic record names no concrete records, so this is always empty.
            /// </summary>
            public IEnumerable<AbstractNamedRecord> NamedRecordsInUse { 
                // Enumerable.Empty returns a shared empty instance, so no sequence is allocated
                // per call.
                get { return Enumerable.Empty<AbstractNamedRecord>(); }
            }
            /// <summary>
            /// A generic record has no attributes of its own, so this returns an empty sequence
            /// rather than null.
            /// </summary>
            public IEnumerable<AbstractAttribute> GetAttributes() {
                return Enumerable.Empty<AbstractAttribute>();
            }

            /// <summary>
            /// The short display name is the same as the full display name.
            /// </summary>
            string Interfaces.IRecordType.ShortDisplayName { get { return DisplayName; } }

            /// <summary>
            /// Metadata typed as AbstractMetadata.
            /// </summary>
            IEnumerable<AbstractMetadata> EnumerateMetadata() {
                return this.Metadata;
            }

            BridaNia.Model.ISequence<BridaNia.Model.IMetadata> global::BridaNia.Model.Types.IType.Metadata {
                get {
                    // A new wrapper is built on each access, reading Metadata lazily through the
                    // lambda.
                    return new ServiceStudio.Model.API.SequenceOfModelObjects<BridaNia.Model.IMetadata, AbstractMetadata>(
                        () => this.Metadata, c => c);
                }
            }

            T global::BridaNia.Model.Types.IType.CreateMetadata<T>(string name, string managedBy) {
                // Creates metadata owned by this type, with null as the second argument.
                return API.ModelFactory.Create<T>(this, null, name, managedBy);
            }
        }
        
        /// <summary>
        /// Generic record list placeholder. It is an IRecordListType with no element type, and an
        /// IAnonymousType whose key cannot be remapped and which cannot be replaced. Each instance
        /// also carries a serial number from a counter shared by all instances.
        /// </summary>
        public sealed class RecordListGenericType : AbstractGenericType, global::BridaNia.Model.Types.IType, Interfaces.IRecordListType, Interfaces.IAnonymousType {
            
            /// <summary>
            /// Shared by every RecordListGenericType. A static int starts at 0, so the first
            /// instance constructed gets serial number 0 and the next gets 1.
            /// </summary>
            private static int NextSerialNumber;
            /// <summary>
            /// Set once in each constructor. The private setter keeps it read-only outside this
            /// class, and internal limits reading to this assembly.
            /// </summary>
            internal int SerialNumber { get; private set; }
            /// <summary>
            /// Kind for the generic record list.
            /// </summary>
            public sealed class Kind : AbstractGenericTypeKind<Kind> {
            
                public override string TagName {
                    // Tag distinct from the other five kinds.
                    get { return "GenericTypes.RecordListGenericType"; }
                }
            
                public override string DisplayName {
                    // Kind display name, with no index suffix.
                    get { return "Generic Record List"; }
                }
            
                public override bool ExcludeFromAutoDoc {
                    // Excluded from generated documentation.
                    get { return true; }
                }

                protected override AbstractObject CreateInstanceFromLoader(BridaNia.ObjectKeys.ObjectKey key) {
                    // Loader factory. The key-only constructor still draws a serial number.
                    return new RecordListGenericType(key);
                }

                protected override AbstractObject CreateInstanceOnMerge(BridaNia.ObjectKeys.ObjectKey key) {
                    // Merge factory. Like the loader, each call consumes a serial number.
                    return new RecordListGenericType(key);
                }

                public override bool IsAllowedInKind(AbstractObjectKind parentKind) {
                    // Accepted only under an ESpace, and only if the base check also passes.
                    return BaseIsAllowedInKind(parentKind) && 
                        (parentKind == ESpace.Kind.Instance);
                }

                public override bool IsSystemObject {
                    // System object flag.
                    get { return true; }
                }

                public override BridaNia.Model.Implementation.SoftwareUnitClass SoftwareUnitClass {
                    // Returns the RecordListGenericType unit class.
                    get { return BridaNia.Model.Implementation.SoftwareUnitClass.RecordListGenericType; }
                }

                public override IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> Properties {
                    get {
                        // Same three properties in the same order as the other kinds.
                        yield return Pair.Create((PropertyDescriptor)UniqueIdPropertyDescriptor, UniqueIdPropertyMetadata);
                        yield return Pair.Create((PropertyDescriptor)IsDisabledPropertyDescriptor, IsDisabledPropertyMetadata);
                        yield return Pair.Create((PropertyDescriptor)GenericIndexPropertyDescriptor, GenericIndexPropertyMetadata);
                    }
                }

                public override IEnumerable<Triplet<string, bool, string>> RuntimeProperties {
                    get {
                        // Empty at kind level, as for the other placeholders.
                        return Enumerable.Empty<Triplet<string, bool, string>>();
                    }
                }

                public override IEnumerable<CollectionMetadata> Children {
                    get {
                        // Only the metadata collection.
                        yield return MetadataCollectionMetadata;
                    }
                }
            }
            /// <summary>
            /// Scope cache for the record list. It adds no entries beyond those of the base.
            /// </summary>
            private class RecordListGenericTypeScopeCache : AbstractGenericTypeScopeCache {

                private RecordListGenericType Owner {
                    // Typed view of the base owner field.
                    get { return (RecordListGenericType)owner; }
                }

                public RecordListGenericTypeScopeCache(RecordListGenericType owner) : base(owner) {
                }

                /// <summary>
                /// Delegates to the base cache only.
                /// </summary>
                protected override void AddEntries() {
                    base.AddEntries();
                }
            }

            /// <summary>
            /// Implements IListTypeScopeEntry so that scope code can treat this entry like the
            /// entry of any other list type.
            /// </summary>
            private class RecordListGenericTypeScopeEntry : AbstractGenericTypeScopeEntry, IListTypeScopeEntry {

                private RecordListGenericType Owner {
                    // OwnerObject is cast back to the concrete type accepted by the constructor.
                    get { return (RecordListGenericType)OwnerObject; }
                }

                /// <summary>
                /// Forwards parent, context and owner. The context used in GetRuntimeProperties is
                /// inherited state, not a parameter.
                /// </summary>
                public RecordListGenericTypeScopeEntry(ScopeEntry parent, AbstractObject context, RecordListGenericType owner)
                    : base (parent, context, owner) {
                }
                /// <summary>
                /// A list scope entry offers the usual generic entries followed by the list runtime
                /// properties. The base entries always come first in the enumeration.
                /// </summary>
                protected override IEnumerable<ScopeEntry> GetChildren() {
                    // Both sequences are obtained when GetChildren is called, but Concat
                    // enumerates them only when its result is enumerated.
                    return base.GetChildren().Concat(GetRuntimeProperties());
                }

                IEnumerable<ScopeEntry> GetRuntimeProperties() {
                    // The owner is passed as IRecordListType. ElementType is null for this type,
                    // so the runtime properties are built without a concrete element type.
                    return ScopeUtils.GetListRuntimeProperties((IRecordListType)Owner, this, context);
                }

                /// <summary>
                /// Exposes this entry as a plain ScopeEntry to code that holds it through
                /// IListTypeScopeEntry.
                /// </summary>
                ScopeEntry IListTypeScopeEntry.AsScopeEntry { get { return this; } }
            }

            public sealed override AbstractGenericTypeKind AbstractGenericTypeKind {
                // Shared kind instance.
                get { return Kind.Instance; }
            }

            /// <summary>
            /// The generic record list behaves as a RecordList value.
            /// </summary>
            public override TypeKind UnderlyingType {
                get { return TypeKind.RecordList; }
            }

            public sealed override string Name {
                get {
                    // Index 0 gives "Generic Record List", and index 2 gives "Generic Record List
                    // (2)".
                    if (GenericIndex != 0) {
                        return "Generic Record List (" + GenericIndex + ")";
                    }
                    return "Generic Record List";
                }
            }

            public ESpace Parent {
                // Cast of the parent to ESpace. A null parent stays null.
                get { return (ESpace)GetParent(); }
            }

            /// <summary>
            /// Key-only constructor for loader and merge. It does not run OnAfterInit.
            /// </summary>
            private RecordListGenericType(BridaNia.ObjectKeys.ObjectKey key) : base(key) {
                // The serial number is taken from a shared counter on every construction path: the
                // loader, the parent constructor and the undo reader. Each instance therefore gets
                // a fresh, increasing value, including instances rebuilt by undo.
                SerialNumber = NextSerialNumber++; 
            }

            /// <summary>
            /// Creates a placeholder under parent with the given generic index.
            /// </summary>
            internal RecordListGenericType(ESpace parent, BridaNia.ObjectKeys.ObjectKey key, int genericIndex) : base(parent, key, genericIndex) {
                // The serial number is assigned before the write lock and before OnAfterInit, so
                // anything that runs during initialisation already sees it.
                SerialNumber = NextSerialNumber++;

                EnterWriteLock();
                try {
                    OnAfterInit();
                } finally {
                    // Releases the lock even if OnAfterInit throws.
                    ExitWriteLock();
                }
            }

            /// <summary>
            /// Undo rebuild. The rest of the state comes from the reader.
            /// </summary>
            public RecordListGenericType(IUndoDeserializer reader)
                : base(reader) {
                // The undo path draws a new serial number instead of restoring the old one. A
                // rebuilt object therefore never shares a number with an earlier instance.
                SerialNumber = NextSerialNumber++;
            }

            public sealed override void Execute(ParentDependentAction action) {
                // Every parent dependent action throws.
                throw new InvalidOperationException("Parent dependent actions can not be used on system objects");
            }

            /// <summary>
            /// Dispatches to the Visit overload chosen for RecordListGenericType.
            /// </summary>
            [DebuggerNonUserCode()]
            public sealed override void Accept(Visitor visitor) {
                visitor.Visit(this);
            }

            /// <summary>
            /// Returns the OnEnter result unchanged.
            /// </summary>
            [DebuggerNonUserCode()]
            protected sealed override VisitorResult CallOnEnterOfVisitor(RecursiveVisitor visitor) {
                return visitor.OnEnter(this);
            }

            [DebuggerNonUserCode()]
            protected sealed override void CallOnExitOfVisitor(RecursiveVisitor visitor) {
                visitor.OnExit(this);
            }

            /// <summary>
            /// Only IIntermediateObject yields metadata. Other types reach the lazy element-type
            /// check and yield nothing.
            /// </summary>
            [DebuggerNonUserCode()]
            public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type>() {
                if (typeof(Type) == typeof(IIntermediateObject)) {
                    yield return MetadataCollectionMetadata;
                    yield break;
                }
                CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
            }

            /// <summary>
            /// Direct variant, giving the same result.
            /// </summary>
            [DebuggerNonUserCode()]
            public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>() {
                if (typeof(Type) == typeof(IIntermediateObject)) {
                    yield return MetadataCollectionMetadata;
                    yield break;
                }
                CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
            }

            /// <summary>
            /// Metadata is the only child collection.
            /// </summary>
            public sealed override IEnumerable<CollectionMetadata> ChildCollections {
                get {
                    yield return MetadataCollectionMetadata;
                }
            }  

            /// <summary>
            /// Each call creates a list scope entry, and that entry is what adds the list runtime
            /// properties to this type's children in scope.
            /// </summary>
            public sealed override ScopeEntry AsScopeEntry(ScopeEntry parent, AbstractObject context) {
                return new RecordListGenericTypeScopeEntry(parent, context, this);
            }

            /// <summary>
            /// Type-specific top-level scope cache.
            /// </summary>
            protected override ScopeCache CreateTopLevelScopeEntriesCache() {
                return new RecordListGenericTypeScopeCache(this);
            }
            /// <summary>
            /// A generic record list uses no named records, so this is always empty.
            /// </summary>
            public IEnumerable<AbstractNamedRecord> NamedRecordsInUse { 
                // Enumerable.Empty returns a shared empty instance.
                get { return Enumerable.Empty<AbstractNamedRecord>(); }
            }

            /// <summary>
            /// A generic record list has no fixed element type, so callers of ElementType must
            /// handle null.
            /// </summary>
            AbstractType Interfaces.IRecordListType.ElementType {
                get { return null; }
            }

            /// <summary>
            /// Reports itself to signature code as a record list compound type, matching
            /// UnderlyingType RecordList.
            /// </summary>
            BridaNia.Model.Implementation.Signatures.CompoundTypeKind Interfaces.IAnonymousType.Kind {
                get { return BridaNia.Model.Implementation.Signatures.CompoundTypeKind.RecordList; }
            }

            /// <summary>
            /// A system placeholder is never being replaced, so this is always false.
            /// </summary>
            bool Interfaces.IAnonymousType.IsBeingReplaced {
                get { return false; }
            }

            /// <summary>
            /// The original key is always this object's own key. Setting it throws, because the key
            /// of a system object cannot be remapped.
            /// </summary>
            BridaNia.ObjectKeys.ObjectKey Interfaces.ISignatureVisibleReferenceElement.OriginalKey {
                get { return Key; }
                // Any assignment throws, including one that would set the same key.
                set { throw new InvalidOperationException(); }
            }

            /// <summary>
            /// Replacement is not supported for a built-in placeholder. Any attempt throws, whether
            /// during clone, import or otherwise.
            /// </summary>
            void Interfaces.IAnonymousType.ReplaceBySimilarType(IAnonymousType similarType, bool duringCloneOrImport) {
                throw new InvalidOperationException();
            }

            /// <summary>
            /// Metadata typed as AbstractMetadata.
            /// </summary>
            IEnumerable<AbstractMetadata> EnumerateMetadata() {
                return this.Metadata;
            }

            BridaNia.Model.ISequence<BridaNia.Model.IMetadata> global::BridaNia.Model.Types.IType.Metadata {
                get {
                    // A new wrapper is built per access, reading Metadata through the lambda when
                    // enumerated.
                    return new ServiceStudio.Model.API.SequenceOfModelObjects<BridaNia.Model.IMetadata, AbstractMetadata>(
                        () => this.Metadata, c => c);
                }
            }

            T global::BridaNia.Model.Types.IType.CreateMetadata<T>(string name, string managedBy) {
                // Creates metadata owned by this type, with null as the second argument.
                return API.ModelFactory.Create<T>(this, null, name, managedBy);
            }
        }
        
        /// <summary>
        /// Text identifier placeholder. It is an entity reference type whose identifier is the
        /// basic Text type of its ESpace, with no entity or keys behind it.
        /// </summary>
        public sealed class TextEntityIdentifierGenericType : AbstractGenericType, global::BridaNia.Model.Types.IType, Interfaces.IEntityReferenceType {
            
            /// <summary>
            /// Kind for the text identifier placeholder.
            /// </summary>
            public sealed class Kind : AbstractGenericTypeKind<Kind> {
            
                public override string TagName {
                    // Tag distinct from the other five kinds.
                    get { return "GenericTypes.TextEntityIdentifierGenericType"; }
                }
            
                public override string DisplayName {
                    // Kind display name, with no index suffix.
                    get { return "Text Identifier"; }
                }
            
                public override bool ExcludeFromAutoDoc {
                    // Excluded from generated documentation.
                    get { return true; }
                }

                protected override AbstractObject CreateInstanceFromLoader(BridaNia.ObjectKeys.ObjectKey key) {
                    // Loader factory for a key-only instance.
                    return new TextEntityIdentifierGenericType(key);
                }

                protected override AbstractObject CreateInstanceOnMerge(BridaNia.ObjectKeys.ObjectKey key) {
                    // Merge factory, same as the loader one.
                    return new TextEntityIdentifierGenericType(key);
                }

                public override bool IsAllowedInKind(AbstractObjectKind parentKind) {
                    // Accepted only under an ESpace, and only if the base check also passes.
                    return BaseIsAllowedInKind(parentKind) && 
                        (parentKind == ESpace.Kind.Instance);
                }

                /// <summary>
                /// System object flag.
                /// </summary>
                public override bool IsSystemObject {
                    get { return true; }
                }

                public override BridaNia.Model.Implementation.SoftwareUnitClass SoftwareUnitClass {
                    // Returns the TextIdentifierGenericType unit class.
                    get { return BridaNia.Model.Implementation.SoftwareUnitClass.TextIdentifierGenericType; }
                }

                public override IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> Properties {
                    get {
                        // Same three properties in the same order as the other kinds.
                        yield return Pair.Create((PropertyDescriptor)UniqueIdPropertyDescriptor, UniqueIdPropertyMetadata);
                        yield return Pair.Create((PropertyDescriptor)IsDisabledPropertyDescriptor, IsDisabledPropertyMetadata);
                        yield return Pair.Create((PropertyDescriptor)GenericIndexPropertyDescriptor, GenericIndexPropertyMetadata);
                    }
                }

                public override IEnumerable<Triplet<string, bool, string>> RuntimeProperties {
                    get {
                        // No runtime properties at kind level.
                        return Enumerable.Empty<Triplet<string, bool, string>>();
                    }
                }

                public override IEnumerable<CollectionMetadata> Children {
                    get {
                        // Only the metadata collection.
                        yield return MetadataCollectionMetadata;
                    }
                }
            }
            /// <summary>
            /// Scope cache for the text identifier.
            /// </summary>
            private class TextEntityIdentifierGenericTypeScopeCache : AbstractGenericTypeScopeCache {

                private TextEntityIdentifierGenericType Owner {
                    // Typed view of the base owner field.
                    get { return (TextEntityIdentifierGenericType)owner; }
                }

                public TextEntityIdentifierGenericTypeScopeCache(TextEntityIdentifierGenericType owner) : base(owner) {
                }

                protected override void AddEntries() {
                    // Delegates to the base cache only.
                    base.AddEntries();
                }
            }

            /// <summary>
            /// Scope entry with no children beyond those of the base.
            /// </summary>
            private class TextEntityIdentifierGenericTypeScopeEntry : AbstractGenericTypeScopeEntry {
            
                private TextEntityIdentifierGenericType Owner {
                    // OwnerObject is cast back to the concrete type accepted by the constructor.
                    get { return (TextEntityIdentifierGenericType)OwnerObject; }
                }
            
                /// <summary>
                /// Forwards parent, context and owner unchanged.
                /// </summary>
                public TextEntityIdentifierGenericTypeScopeEntry(ScopeEntry parent, AbstractObject context, TextEntityIdentifierGenericType owner)
                    : base (parent, context, owner) {
                }
            }

            public sealed override AbstractGenericTypeKind AbstractGenericTypeKind {
                // Shared kind instance.
                get { return Kind.Instance; }
            }

            /// <summary>
            /// The text identifier placeholder behaves as a Text value.
            /// </summary>
            public override TypeKind UnderlyingType {
                get { return TypeKind.Text; }
            }

            public sealed override string Name {
                get {
                    // Index 0 gives "Text Identifier", and index 2 gives "Text Identifier (2)".
                    if (GenericIndex != 0) {
                        return "Text Identifier (" + GenericIndex + ")";
                    }
                    return "Text Identifier";
                }
            }

            public ESpace Parent {
                // Cast of the parent to ESpace. A null parent stays null.
                get { return (ESpace)GetParent(); }
            }

            /// <summary>
            /// Key-only constructor for loader and merge, without OnAfterInit.
            /// </summary>
            private TextEntityIdentifierGenericType(BridaNia.ObjectKeys.ObjectKey key) : base(key) {
            }

            /// <summary>
            /// Creates the placeholder under parent with the given index and initialises it under
            /// the write lock.
            /// </summary>
            internal TextEntityIdentifierGenericType(ESpace parent, BridaNia.ObjectKeys.ObjectKey key, int genericIndex) : base(parent, key, genericIndex) {
                EnterWriteLock();
                try {
                    OnAfterInit();
                } finally {
                    // Releases the lock whether or not OnAfterInit throws.
                    ExitWriteLock();
                }
            }

            /// <summary>
            /// Undo rebuild path, with no lock and no initialisation.
            /// </summary>
            public TextEntityIdentifierGenericType(IUndoDeserializer reader)
                : base(reader) {
            }

            public sealed override void Execute(ParentDependentAction action) {
                // Every parent dependent action throws.
                throw new InvalidOperationException("Parent dependent actions can not be used on system objects");
            }

            /// <summary>
            /// Dispatches to the Visit overload chosen for TextEntityIdentifierGenericType.
            /// </summary>
            [DebuggerNonUserCode()]
            public sealed override void Accept(Visitor visitor) {
                visitor.Visit(this);
            }

            /// <summary>
            /// Returns the OnEnter result unchanged.
            /// </summary>
            [DebuggerNonUserCode()]
            protected sealed override VisitorResult CallOnEnterOfVisitor(RecursiveVisitor visitor) {
                return visitor.OnEnter(this);
            }

            /// <summary>
            /// Exit hook, paired with the enter hook above.
            /// </summary>
            [DebuggerNonUserCode()]
            protected sealed override void CallOnExitOfVisitor(RecursiveVisitor visitor) {
                visitor.OnExit(this);
            }

            /// <summary>
            /// Only IIntermediateObject yields metadata. Other types reach the lazy element-type
            /// check and yield nothing.
            /// </summary>
            [DebuggerNonUserCode()]
            public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type>() {
                if (typeof(Type) == typeof(IIntermediateObject)) {
                    yield return MetadataCollectionMetadata;
                    yield break;
                }
                CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
            }

            /// <summary>
            /// Direct variant, giving the same result.
            /// </summary>
            [DebuggerNonUserCode()]
            public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>() {
                if (typeof(Type) == typeof(IIntermediateObject)) {
                    yield return MetadataCollectionMetadata;
                    yield break;
                }
                CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
            }

            /// <summary>
            /// Metadata is the only child collection.
            /// </summary>
            public sealed override IEnumerable<CollectionMetadata> ChildCollections {
                get {
                    yield return MetadataCollectionMetadata;
                }
            }
            
            /// <summary>
            /// A new scope entry is created per call.
            /// </summary>
            public sealed override ScopeEntry AsScopeEntry(ScopeEntry parent, AbstractObject context) {
                return new TextEntityIdentifierGenericTypeScopeEntry(parent, context, this);
            }

            /// <summary>
            /// Type-specific top-level scope cache.
            /// </summary>
            protected override ScopeCache CreateTopLevelScopeEntriesCache() {
                return new TextEntityIdentifierGenericTypeScopeCache(this);
            }

            /// <summary>
            /// Metadata typed as AbstractMetadata.
            /// </summary>
            IEnumerable<AbstractMetadata> EnumerateMetadata() {
                return this.Metadata;
            }

            BridaNia.Model.ISequence<BridaNia.Model.IMetadata> global::BridaNia.Model.Types.IType.Metadata {
                get {
                    // A new wrapper is built on each access, reading Metadata lazily through the
                    // lambda.
                    return new ServiceStudio.Model.API.SequenceOfModelObjects<BridaNia.Model.IMetadata, AbstractMetadata>(
                        () => this.Metadata, c => c);
                }
            }

            T global::BridaNia.Model.Types.IType.CreateMetadata<T>(string name, string managedBy) {
                // Creates metadata owned by this type, with null as the second argument.
                return API.ModelFactory.Create<T>(this, null, name, managedBy);
            }

            /// <summary>
            /// The identifier is stored as the basic Text type of the owning ESpace.
            /// </summary>
            AbstractType Interfaces.IEntityReferenceType.IdentifierType {
                get { return BasicTypes.GetTextType(OwnerESpace); }
            }

            /// <summary>
            /// There is no backing entity, so the entity parent and both entity keys are always
            /// null.
            /// </summary>
            AbstractEntity Interfaces.IEntityReferenceType.Parent {
                get { return null; }
            }

            BridaNia.ObjectKeys.ObjectKey Interfaces.IEntityReferenceType.EntityKey {
                get {
                    // Always null, because no entity backs the placeholder.
                    return null;
                }
            }

            BridaNia.ObjectKeys.ObjectKey Interfaces.IEntityReferenceType.EntityOwnerKey {
                get {
                    // Always null as well, so callers must handle a missing owner key.
                    return null;
                }
            }
        }
    }
}
