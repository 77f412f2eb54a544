/*
 * Defines seven built-in basic data types of an ESpace model (Boolean, BinaryData, Currency, Date,
 * DateTime, Decimal and Email) as sealed classes nested in the partial BasicTypes class. Each
 * class follows the same pattern: constructors for key-only, undo-restored and parented creation,
 * plus its own scope entry and scope cache, a fixed display name and runtime TypeKind, visitor
 * double dispatch, and element-selector members that expose only the metadata collection.
 * BinaryData derives from AbstractDatabaseType and reports an AbstractDatabaseTypeKind, while the
 * other six derive from AbstractConstantDBType. Every class throws on parent-dependent actions.
 * Each also implements the IType metadata members explicitly, by wrapping its own Metadata
 * collection and delegating creation to ModelFactory.
 */
using System;
using System.Collections.Generic;
using System.IO;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Scope;
using ServiceStudio.Undo;
using BridaNia.ObjectKeys;
using ServiceStudio.CrashAPI;

namespace ServiceStudio.Model
{
    public static partial class BasicTypes
    {
        public sealed partial class Boolean : AbstractConstantDBType, BridaNia.Model.Types.IBasicType
        {
            #region Private constructor for keys

            /// <summary>
            /// An explicit static constructor, even an empty one, makes the runtime run Boolean's
            /// static initialization exactly at first use of the type rather than at a moment of
            /// its own choosing, so removing it can change when static state is set up.
            /// </summary>
            static Boolean() { }
            /// <summary>
            /// Being private, this key-only constructor can be reached only from inside Boolean. It
            /// passes the key to the base and, unlike the parented constructor below, neither takes
            /// the write lock nor runs OnAfterInit.
            /// </summary>
            private Boolean(ObjectKey key)
                : base(key)
            {
            }

            /// <summary>
            /// Rebuilds a Boolean from an undo stream; all reading is done by the base constructor
            /// and nothing further happens here.
            /// </summary>
            public Boolean(IUndoDeserializer reader) : base(reader) { }

            #endregion

            #region Constructors

            /// <summary>
            /// Creates a Boolean owned by the given ESpace under the given key, then finishes
            /// initialization while holding the object's write lock.
            /// </summary>
            internal Boolean(ESpace parent, ObjectKey key)
                : base(parent, key)
            {
                // The lock is taken before the try, so the finally block only releases a lock that
                // was actually acquired; if EnterWriteLock itself throws, ExitWriteLock is never
                // called.
                EnterWriteLock();
                try
                {
                    // Runs only after base(parent, key) has returned, so any post-initialization
                    // work sees the base part fully constructed and runs while the lock is held.
                    OnAfterInit();
                }
                finally
                {
                    // Released in finally so an exception from OnAfterInit does not leave the new
                    // object's write lock held.
                    ExitWriteLock();
                }
            }

            #endregion

            #region Scope cache

            /// <summary>
            /// Produces a new BooleanScopeEntry on each call, linking this type to the given parent
            /// entry and context; nothing is cached at this level.
            /// </summary>
            public sealed override ScopeEntry AsScopeEntry(ScopeEntry parent, AbstractObject context)
            {
                return new BooleanScopeEntry(parent, context, this);
            }
            /// <summary>
            /// Factory called by inherited code for the top-level scope cache; this override only
            /// chooses the Boolean-specific cache class.
            /// </summary>
            protected override ScopeCache CreateTopLevelScopeEntriesCache()
            {
                return new BooleanScopeCache(this);
            }

            #endregion

            #region Properties

            /// <summary>
            /// Casts the generic parent to ESpace: a null parent yields null, while a parent of any
            /// other type throws InvalidCastException.
            /// </summary>
            public ESpace Parent { get { return (ESpace)GetParent(); } }

            /// <summary>
            /// Returns the Instance member of the nested Kind type as this type's constant-database
            /// kind.
            /// </summary>
            public sealed override AbstractConstantDBTypeKind AbstractConstantDBTypeKind { get { return Kind.Instance; } }
            /// <summary>
            /// Links the model type to the runtime-side TypeKind.Boolean value.
            /// </summary>
            public override global::BridaNia.RuntimeCommon.TypeKind UnderlyingType { get { return global::BridaNia.RuntimeCommon.TypeKind.Boolean; } }
            /// <summary>
            /// Fixed display name; here it equals the class name, unlike BinaryData and DateTime,
            /// whose names contain a space.
            /// </summary>
            public sealed override string Name { get { return "Boolean"; } }

            #endregion

            #region Methods

            /// <summary>
            /// Always throws InvalidOperationException, because a built-in type accepts no
            /// parent-dependent action; callers must not route such actions to basic types.
            /// </summary>
            public sealed override void Execute(ParentDependentAction action) { throw new InvalidOperationException("Parent dependent actions can not be used on system objects"); }

            #endregion

            #region Visitor

            /// <summary>
            /// Double dispatch: calling visitor.Visit(this) with the static type Boolean selects
            /// the Visit overload for Boolean. DebuggerNonUserCode lets the debugger step over this
            /// plumbing.
            /// </summary>
            [global::System.Diagnostics.DebuggerNonUserCode]
            public sealed override void Accept(Visitor visitor) { visitor.Visit(this); }
            /// <summary>
            /// Hands the enter step of a recursive walk to the visitor's Boolean overload and
            /// returns its VisitorResult to the caller unchanged.
            /// </summary>
            [global::System.Diagnostics.DebuggerNonUserCode]
            protected sealed override VisitorResult CallOnEnterOfVisitor(RecursiveVisitor visitor) { return visitor.OnEnter(this); }
            /// <summary>
            /// The matching exit callback of the recursive walk, which uses the same Boolean
            /// overload as the enter step.
            /// </summary>
            [global::System.Diagnostics.DebuggerNonUserCode]
            protected sealed override void CallOnExitOfVisitor(RecursiveVisitor visitor) { visitor.OnExit(this); }

            #endregion

            #region ElementSelector

            /// <summary>
            /// Lists the child collections that could hold objects of type Type. Because this is an
            /// iterator, nothing in the body runs until the result is enumerated.
            /// </summary>
            [global::System.Diagnostics.DebuggerNonUserCode]
            public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type>()
            {
                // The match is exact type equality, not assignability. Asking for
                // IIntermediateObject yields the metadata collection, but asking for object, or
                // for an interface or class derived from IIntermediateObject, takes the other
                // path.
                if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IIntermediateObject))
                {
                    // Metadata is the only collection this type exposes, so it is yielded once and
                    // enumeration stops.
                    yield return MetadataCollectionMetadata;
                    yield break;
                }

                // For every other requested type the sequence is empty. This call runs only during
                // enumeration, for example on the first MoveNext of a foreach, not when the method
                // is invoked.
                CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
                yield break;
            }

            /// <summary>
            /// Same body as the method above; with metadata as the only child collection, direct
            /// and indirect lookups give the same answer for this class.
            /// </summary>
            [global::System.Diagnostics.DebuggerNonUserCode]
            public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>()
            {
                if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IIntermediateObject))
                {
                    yield return MetadataCollectionMetadata;
                    yield break;
                }

                CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
                yield break;
            }

            /// <summary>
            /// The single child collection of this type: each enumeration yields
            /// MetadataCollectionMetadata once, consistent with the element-selector methods above.
            /// </summary>
            public sealed override IEnumerable<CollectionMetadata> ChildCollections
            {
                get
                {
                    yield return MetadataCollectionMetadata;
                }
            }
            #endregion

            #region Generated code

            /// <summary>
            /// Explicit IType implementation that builds a new SequenceOfModelObjects on every
            /// access, so two reads return different wrapper objects. The lambda () =&gt; Metadata
            /// defers reading the collection until the wrapper invokes it, and c =&gt; c hands each
            /// AbstractMetadata on as an IMetadata.
            /// </summary>
            BridaNia.Model.ISequence<BridaNia.Model.IMetadata> BridaNia.Model.Types.IType.Metadata
            {
                get { return new global::ServiceStudio.Model.API.SequenceOfModelObjects<BridaNia.Model.IMetadata, AbstractMetadata>(() => Metadata, c => c); }
            }
            /// <summary>
            /// Creates metadata of type T owned by this type through ModelFactory, forwarding name
            /// and managedBy as given and passing null as the second argument.
            /// </summary>
            T BridaNia.Model.Types.IType.CreateMetadata<T>(string name, string managedBy)
            {
                return ServiceStudio.Model.API.ModelFactory.Create<T>(this, null, name, managedBy);
            }

            #endregion
        }

        public sealed partial class BinaryData : AbstractDatabaseType, BridaNia.Model.Types.IBasicType
        {
            #region Private constructor for keys

            /// <summary>
            /// As in Boolean, the empty static constructor ties static initialization to the first
            /// use of BinaryData.
            /// </summary>
            static BinaryData() { }
            /// <summary>
            /// Key-only private constructor; it skips the lock and the OnAfterInit call that the
            /// parented constructor performs.
            /// </summary>
            private BinaryData(ObjectKey key)
                : base(key)
            {
            }

            /// <summary>
            /// Restores a BinaryData from undo data, with all reading done by the
            /// AbstractDatabaseType base.
            /// </summary>
            public BinaryData(IUndoDeserializer reader) : base(reader) { }

            #endregion

            #region Constructors

            /// <summary>
            /// Parented constructor: builds the object under the ESpace and key, then runs
            /// OnAfterInit inside the write lock.
            /// </summary>
            internal BinaryData(ESpace parent, ObjectKey key)
                : base(parent, key)
            {
                EnterWriteLock();
                try
                {
                    // If OnAfterInit throws, the finally block still releases the lock and the
                    // exception leaves the constructor, so no reference to the object reaches the
                    // caller.
                    OnAfterInit();
                }
                finally
                {
                    ExitWriteLock();
                }
            }

            #endregion

            #region Scope cache

            /// <summary>
            /// Builds a new BinaryDataScopeEntry on each call for this type within the given parent
            /// and context.
            /// </summary>
            public sealed override ScopeEntry AsScopeEntry(ScopeEntry parent, AbstractObject context)
            {
                return new BinaryDataScopeEntry(parent, context, this);
            }
            /// <summary>
            /// Supplies the BinaryData-specific top-level scope cache.
            /// </summary>
            protected override ScopeCache CreateTopLevelScopeEntriesCache()
            {
                return new BinaryDataScopeCache(this);
            }

            #endregion

            #region Properties

            /// <summary>
            /// A null parent gives null; a parent that is not an ESpace throws
            /// InvalidCastException.
            /// </summary>
            public ESpace Parent { get { return (ESpace)GetParent(); } }

            /// <summary>
            /// Unlike the other six types here, BinaryData reports an AbstractDatabaseTypeKind
            /// rather than an AbstractConstantDBTypeKind, which matches its AbstractDatabaseType
            /// base.
            /// </summary>
            public sealed override AbstractDatabaseTypeKind AbstractDatabaseTypeKind { get { return Kind.Instance; } }
            public override global::BridaNia.RuntimeCommon.TypeKind UnderlyingType { get { return global::BridaNia.RuntimeCommon.TypeKind.BinaryData; } }
            /// <summary>
            /// The display name contains a space, so "Binary Data" never equals the class name
            /// BinaryData; code that compares Name against type names will not match.
            /// </summary>
            public sealed override string Name { get { return "Binary Data"; } }

            #endregion

            #region Methods

            /// <summary>
            /// Throws for every action, like the other basic types in this class.
            /// </summary>
            public sealed override void Execute(ParentDependentAction action) { throw new InvalidOperationException("Parent dependent actions can not be used on system objects"); }

            #endregion

            #region Visitor

            /// <summary>
            /// Visitor double dispatch to the BinaryData overload.
            /// </summary>
            [global::System.Diagnostics.DebuggerNonUserCode]
            public sealed override void Accept(Visitor visitor) { visitor.Visit(this); }
            [global::System.Diagnostics.DebuggerNonUserCode]
            protected sealed override VisitorResult CallOnEnterOfVisitor(RecursiveVisitor visitor) { return visitor.OnEnter(this); }
            [global::System.Diagnostics.DebuggerNonUserCode]
            protected sealed override void CallOnExitOfVisitor(RecursiveVisitor visitor) { visitor.OnExit(this); }

            #endregion

            #region ElementSelector

            /// <summary>
            /// Also an iterator, so the check below runs lazily on enumeration; only the exact type
            /// IIntermediateObject yields the metadata collection.
            /// </summary>
            [global::System.Diagnostics.DebuggerNonUserCode]
            public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type>()
            {
                if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IIntermediateObject))
                {
                    yield return MetadataCollectionMetadata;
                    yield break;
                }

                // Reached for any other Type, in which case the resulting sequence has no
                // elements.
                CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
                yield break;
            }

            /// <summary>
            /// Identical to the non-direct variant for this class.
            /// </summary>
            [global::System.Diagnostics.DebuggerNonUserCode]
            public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>()
            {
                if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IIntermediateObject))
                {
                    yield return MetadataCollectionMetadata;
                    yield break;
                }

                CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
                yield break;
            }

            /// <summary>
            /// Yields the metadata collection once per enumeration.
            /// </summary>
            public sealed override IEnumerable<CollectionMetadata> ChildCollections
            {
                get
                {
                    yield return MetadataCollectionMetadata;
                }
            }
            #endregion

            #region Generated code

            /// <summary>
            /// Builds a new wrapper on each access, which reads Metadata through the deferred
            /// lambda.
            /// </summary>
            BridaNia.Model.ISequence<BridaNia.Model.IMetadata> BridaNia.Model.Types.IType.Metadata
            {
                get { return new global::ServiceStudio.Model.API.SequenceOfModelObjects<BridaNia.Model.IMetadata, AbstractMetadata>(() => Metadata, c => c); }
            }
            /// <summary>
            /// Delegates to ModelFactory with this BinaryData as the owner.
            /// </summary>
            T BridaNia.Model.Types.IType.CreateMetadata<T>(string name, string managedBy)
            {
                return ServiceStudio.Model.API.ModelFactory.Create<T>(this, null, name, managedBy);
            }

            #endregion
        }

        public sealed partial class Currency : AbstractConstantDBType, BridaNia.Model.Types.IBasicType
        {
            #region Private constructor for keys

            static Currency() { }
            private Currency(ObjectKey key)
                : base(key)
            {
            }

            public Currency(IUndoDeserializer reader) : base(reader) { }

            #endregion

            #region Constructors

            /// <summary>
            /// Same construction pattern: base(parent, key) first, then OnAfterInit under the write
            /// lock.
            /// </summary>
            internal Currency(ESpace parent, ObjectKey key)
                : base(parent, key)
            {
                // The lock is acquired outside the try, so a failed acquire never reaches
                // ExitWriteLock.
                EnterWriteLock();
                try
                {
                    OnAfterInit();
                }
                finally
                {
                    ExitWriteLock();
                }
            }

            #endregion

            #region Scope cache

            public sealed override ScopeEntry AsScopeEntry(ScopeEntry parent, AbstractObject context)
            {
                // Creates a fresh CurrencyScopeEntry per call; no entry is reused.
                return new CurrencyScopeEntry(parent, context, this);
            }
            protected override ScopeCache CreateTopLevelScopeEntriesCache()
            {
                return new CurrencyScopeCache(this);
            }

            #endregion

            #region Properties

            public ESpace Parent { get { return (ESpace)GetParent(); } }

            /// <summary>
            /// A constant-database kind, shared by Boolean, Date, DateTime, Decimal and Email in
            /// this class.
            /// </summary>
            public sealed override AbstractConstantDBTypeKind AbstractConstantDBTypeKind { get { return Kind.Instance; } }
            /// <summary>
            /// Maps Currency to the runtime TypeKind.Currency value.
            /// </summary>
            public override global::BridaNia.RuntimeCommon.TypeKind UnderlyingType { get { return global::BridaNia.RuntimeCommon.TypeKind.Currency; } }
            public sealed override string Name { get { return "Currency"; } }

            #endregion

            #region Methods

            /// <summary>
            /// Always throws; no parent-dependent action applies to Currency.
            /// </summary>
            public sealed override void Execute(ParentDependentAction action) { throw new InvalidOperationException("Parent dependent actions can not be used on system objects"); }

            #endregion

            #region Visitor

            [global::System.Diagnostics.DebuggerNonUserCode]
            public sealed override void Accept(Visitor visitor) { visitor.Visit(this); }
            [global::System.Diagnostics.DebuggerNonUserCode]
            protected sealed override VisitorResult CallOnEnterOfVisitor(RecursiveVisitor visitor) { return visitor.OnEnter(this); }
            [global::System.Diagnostics.DebuggerNonUserCode]
            protected sealed override void CallOnExitOfVisitor(RecursiveVisitor visitor) { visitor.OnExit(this); }

            #endregion

            #region ElementSelector

            [global::System.Diagnostics.DebuggerNonUserCode]
            public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type>()
            {
                // With Type = IIntermediateObject the sequence is [MetadataCollectionMetadata].
                // With any other Type, including one that implements IIntermediateObject, it is
                // empty.
                if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IIntermediateObject))
                {
                    yield return MetadataCollectionMetadata;
                    yield break;
                }

                CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
                yield break;
            }

            [global::System.Diagnostics.DebuggerNonUserCode]
            public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>()
            {
                if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IIntermediateObject))
                {
                    yield return MetadataCollectionMetadata;
                    yield break;
                }

                CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
                yield break;
            }

            public sealed override IEnumerable<CollectionMetadata> ChildCollections
            {
                get
                {
                    yield return MetadataCollectionMetadata;
                }
            }
            #endregion

            #region Generated code

            BridaNia.Model.ISequence<BridaNia.Model.IMetadata> BridaNia.Model.Types.IType.Metadata
            {
                // Each read returns a new wrapper over the live Metadata collection.
                get { return new global::ServiceStudio.Model.API.SequenceOfModelObjects<BridaNia.Model.IMetadata, AbstractMetadata>(() => Metadata, c => c); }
            }
            T BridaNia.Model.Types.IType.CreateMetadata<T>(string name, string managedBy)
            {
                return ServiceStudio.Model.API.ModelFactory.Create<T>(this, null, name, managedBy);
            }

            #endregion
        }

        public sealed partial class Date : AbstractConstantDBType, BridaNia.Model.Types.IBasicType
        {
            #region Private constructor for keys

            static Date() { }
            private Date(ObjectKey key)
                : base(key)
            {
            }

            public Date(IUndoDeserializer reader) : base(reader) { }

            #endregion

            #region Constructors

            /// <summary>
            /// Date follows the same locked initialization as the other basic types.
            /// </summary>
            internal Date(ESpace parent, ObjectKey key)
                : base(parent, key)
            {
                EnterWriteLock();
                try
                {
                    // Runs while the write lock taken just above is held, and only after the base
                    // constructor has completed.
                    OnAfterInit();
                }
                finally
                {
                    ExitWriteLock();
                }
            }

            #endregion

            #region Scope cache

            public sealed override ScopeEntry AsScopeEntry(ScopeEntry parent, AbstractObject context)
            {
                return new DateScopeEntry(parent, context, this);
            }
            protected override ScopeCache CreateTopLevelScopeEntriesCache()
            {
                return new DateScopeCache(this);
            }

            #endregion

            #region Properties

            public ESpace Parent { get { return (ESpace)GetParent(); } }

            public sealed override AbstractConstantDBTypeKind AbstractConstantDBTypeKind { get { return Kind.Instance; } }
            /// <summary>
            /// Maps Date to the runtime TypeKind.Date value.
            /// </summary>
            public override global::BridaNia.RuntimeCommon.TypeKind UnderlyingType { get { return global::BridaNia.RuntimeCommon.TypeKind.Date; } }
            /// <summary>
            /// The display name matches the class name exactly.
            /// </summary>
            public sealed override string Name { get { return "Date"; } }

            #endregion

            #region Methods

            /// <summary>
            /// Always throws, so parent-dependent actions cannot be applied to Date.
            /// </summary>
            public sealed override void Execute(ParentDependentAction action) { throw new InvalidOperationException("Parent dependent actions can not be used on system objects"); }

            #endregion

            #region Visitor

            [global::System.Diagnostics.DebuggerNonUserCode]
            public sealed override void Accept(Visitor visitor) { visitor.Visit(this); }
            [global::System.Diagnostics.DebuggerNonUserCode]
            protected sealed override VisitorResult CallOnEnterOfVisitor(RecursiveVisitor visitor) { return visitor.OnEnter(this); }
            [global::System.Diagnostics.DebuggerNonUserCode]
            protected sealed override void CallOnExitOfVisitor(RecursiveVisitor visitor) { visitor.OnExit(this); }

            #endregion

            #region ElementSelector

            [global::System.Diagnostics.DebuggerNonUserCode]
            public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type>()
            {
                // Uses the same exact-type test as the other types: only IIntermediateObject
                // yields the metadata collection.
                if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IIntermediateObject))
                {
                    yield return MetadataCollectionMetadata;
                    yield break;
                }

                CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
                yield break;
            }

            [global::System.Diagnostics.DebuggerNonUserCode]
            public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>()
            {
                if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IIntermediateObject))
                {
                    yield return MetadataCollectionMetadata;
                    yield break;
                }

                CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
                yield break;
            }

            /// <summary>
            /// The only child collection, yielded once per enumeration.
            /// </summary>
            public sealed override IEnumerable<CollectionMetadata> ChildCollections
            {
                get
                {
                    yield return MetadataCollectionMetadata;
                }
            }
            #endregion

            #region Generated code

            BridaNia.Model.ISequence<BridaNia.Model.IMetadata> BridaNia.Model.Types.IType.Metadata
            {
                get { return new global::ServiceStudio.Model.API.SequenceOfModelObjects<BridaNia.Model.IMetadata, AbstractMetadata>(() => Metadata, c => c); }
            }
            /// <summary>
            /// Creates typed metadata under this Date through ModelFactory.
            /// </summary>
            T BridaNia.Model.Types.IType.CreateMetadata<T>(string name, string managedBy)
            {
                return ServiceStudio.Model.API.ModelFactory.Create<T>(this, null, name, managedBy);
            }

            #endregion
        }

        public sealed partial class DateTime : AbstractConstantDBType, BridaNia.Model.Types.IBasicType
        {
            #region Private constructor for keys

            /// <summary>
            /// Inside BasicTypes, the unqualified name DateTime refers to this nested class and
            /// hides System.DateTime, so code in this scope must qualify the system type.
            /// </summary>
            static DateTime() { }
            private DateTime(ObjectKey key)
                : base(key)
            {
            }

            public DateTime(IUndoDeserializer reader) : base(reader) { }

            #endregion

            #region Constructors

            internal DateTime(ESpace parent, ObjectKey key)
                : base(parent, key)
            {
                EnterWriteLock();
                try
                {
                    OnAfterInit();
                }
                finally
                {
                    ExitWriteLock();
                }
            }

            #endregion

            #region Scope cache

            public sealed override ScopeEntry AsScopeEntry(ScopeEntry parent, AbstractObject context)
            {
                return new DateTimeScopeEntry(parent, context, this);
            }
            protected override ScopeCache CreateTopLevelScopeEntriesCache()
            {
                return new DateTimeScopeCache(this);
            }

            #endregion

            #region Properties

            public ESpace Parent { get { return (ESpace)GetParent(); } }

            public sealed override AbstractConstantDBTypeKind AbstractConstantDBTypeKind { get { return Kind.Instance; } }
            /// <summary>
            /// Maps to the runtime TypeKind.DateTime value.
            /// </summary>
            public override global::BridaNia.RuntimeCommon.TypeKind UnderlyingType { get { return global::BridaNia.RuntimeCommon.TypeKind.DateTime; } }
            /// <summary>
            /// "Date Time" contains a space and so differs from the class name DateTime.
            /// </summary>
            public sealed override string Name { get { return "Date Time"; } }

            #endregion

            #region Methods

            /// <summary>
            /// Always throws, like the other basic types.
            /// </summary>
            public sealed override void Execute(ParentDependentAction action) { throw new InvalidOperationException("Parent dependent actions can not be used on system objects"); }

            #endregion

            #region Visitor

            [global::System.Diagnostics.DebuggerNonUserCode]
            public sealed override void Accept(Visitor visitor) { visitor.Visit(this); }
            [global::System.Diagnostics.DebuggerNonUserCode]
            protected sealed override VisitorResult CallOnEnterOfVisitor(RecursiveVisitor visitor) { return visitor.OnEnter(this); }
            [global::System.Diagnostics.DebuggerNonUserCode]
            protected sealed override void CallOnExitOfVisitor(RecursiveVisitor visitor) { visitor.OnExit(this); }

            #endregion

            #region ElementSelector

            [global::System.Diagnostics.DebuggerNonUserCode]
            public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type>()
            {
                if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IIntermediateObject))
                {
                    yield return MetadataCollectionMetadata;
                    yield break;
                }

                CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
                yield break;
            }

            [global::System.Diagnostics.DebuggerNonUserCode]
            public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>()
            {
                // The direct lookup mirrors the indirect one: metadata is returned for
                // IIntermediateObject, and the sequence is empty otherwise.
                if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IIntermediateObject))
                {
                    yield return MetadataCollectionMetadata;
                    yield break;
                }

                CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
                yield break;
            }

            public sealed override IEnumerable<CollectionMetadata> ChildCollections
            {
                get
                {
                    yield return MetadataCollectionMetadata;
                }
            }
            #endregion

            #region Generated code

            BridaNia.Model.ISequence<BridaNia.Model.IMetadata> BridaNia.Model.Types.IType.Metadata
            {
                // Each read builds a new wrapper whose lambda reads Metadata when invoked.
                get { return new global::ServiceStudio.Model.API.SequenceOfModelObjects<BridaNia.Model.IMetadata, AbstractMetadata>(() => Metadata, c => c); }
            }
            T BridaNia.Model.Types.IType.CreateMetadata<T>(string name, string managedBy)
            {
                return ServiceStudio.Model.API.ModelFactory.Create<T>(this, null, name, managedBy);
            }

            #endregion
        }

        public sealed partial class Decimal : AbstractConstantDBType, BridaNia.Model.Types.IBasicType
        {
            #region Private constructor for keys

            /// <summary>
            /// The nested name Decimal hides System.Decimal within BasicTypes; the decimal keyword
            /// still refers to the system type.
            /// </summary>
            static Decimal() { }
            private Decimal(ObjectKey key)
                : base(key)
            {
            }

            public Decimal(IUndoDeserializer reader) : base(reader) { }

            #endregion

            #region Constructors

            /// <summary>
            /// Parented constructor: the base is set up first, then OnAfterInit runs under the
            /// write lock, which the finally block releases.
            /// </summary>
            internal Decimal(ESpace parent, ObjectKey key)
                : base(parent, key)
            {
                EnterWriteLock();
                try
                {
                    OnAfterInit();
                }
                finally
                {
                    ExitWriteLock();
                }
            }

            #endregion

            #region Scope cache

            public sealed override ScopeEntry AsScopeEntry(ScopeEntry parent, AbstractObject context)
            {
                return new DecimalScopeEntry(parent, context, this);
            }
            protected override ScopeCache CreateTopLevelScopeEntriesCache()
            {
                return new DecimalScopeCache(this);
            }

            #endregion

            #region Properties

            public ESpace Parent { get { return (ESpace)GetParent(); } }

            public sealed override AbstractConstantDBTypeKind AbstractConstantDBTypeKind { get { return Kind.Instance; } }
            /// <summary>
            /// Maps to the runtime TypeKind.Decimal value.
            /// </summary>
            public override global::BridaNia.RuntimeCommon.TypeKind UnderlyingType { get { return global::BridaNia.RuntimeCommon.TypeKind.Decimal; } }
            public sealed override string Name { get { return "Decimal"; } }

            #endregion

            #region Methods

            /// <summary>
            /// Throws InvalidOperationException for every action.
            /// </summary>
            public sealed override void Execute(ParentDependentAction action) { throw new InvalidOperationException("Parent dependent actions can not be used on system objects"); }

            #endregion

            #region Visitor

            [global::System.Diagnostics.DebuggerNonUserCode]
            public sealed override void Accept(Visitor visitor) { visitor.Visit(this); }
            [global::System.Diagnostics.DebuggerNonUserCode]
            protected sealed override VisitorResult CallOnEnterOfVisitor(RecursiveVisitor visitor) { return visitor.OnEnter(this); }
            [global::System.Diagnostics.DebuggerNonUserCode]
            protected sealed override void CallOnExitOfVisitor(RecursiveVisitor visitor) { visitor.OnExit(this); }

            #endregion

            #region ElementSelector

            [global::System.Diagnostics.DebuggerNonUserCode]
            public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type>()
            {
                // Exact type match only: a type derived from IIntermediateObject takes the empty
                // path.
                if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IIntermediateObject))
                {
                    yield return MetadataCollectionMetadata;
                    yield break;
                }

                CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
                yield break;
            }

            [global::System.Diagnostics.DebuggerNonUserCode]
            public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>()
            {
                if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IIntermediateObject))
                {
                    yield return MetadataCollectionMetadata;
                    yield break;
                }

                CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
                yield break;
            }

            /// <summary>
            /// Yields MetadataCollectionMetadata once per enumeration.
            /// </summary>
            public sealed override IEnumerable<CollectionMetadata> ChildCollections
            {
                get
                {
                    yield return MetadataCollectionMetadata;
                }
            }
            #endregion

            #region Generated code

            BridaNia.Model.ISequence<BridaNia.Model.IMetadata> BridaNia.Model.Types.IType.Metadata
            {
                get { return new global::ServiceStudio.Model.API.SequenceOfModelObjects<BridaNia.Model.IMetadata, AbstractMetadata>(() => Metadata, c => c); }
            }
            /// <summary>
            /// Forwards name and managedBy unchanged, with this Decimal as the owner.
            /// </summary>
            T BridaNia.Model.Types.IType.CreateMetadata<T>(string name, string managedBy)
            {
                return ServiceStudio.Model.API.ModelFactory.Create<T>(this, null, name, managedBy);
            }

            #endregion
        }

        public sealed partial class Email : AbstractConstantDBType, BridaNia.Model.Types.IBasicType
        {
            #region Private constructor for keys

            static Email() { }
            private Email(ObjectKey key)
                : base(key)
            {
            }

            public Email(IUndoDeserializer reader) : base(reader) { }

            #endregion

            #region Constructors

            /// <summary>
            /// Creates an Email owned by the ESpace, then finishes initialization under the write
            /// lock.
            /// </summary>
            internal Email(ESpace parent, ObjectKey key)
                : base(parent, key)
            {
                EnterWriteLock();
                try
                {
                    // Runs only after the base constructor has returned, with the lock held.
                    OnAfterInit();
                }
                finally
                {
                    // Releases the lock on both success and failure of OnAfterInit.
                    ExitWriteLock();
                }
            }

            #endregion

            #region Scope cache

            public sealed override ScopeEntry AsScopeEntry(ScopeEntry parent, AbstractObject context)
            {
                return new EmailScopeEntry(parent, context, this);
            }
            protected override ScopeCache CreateTopLevelScopeEntriesCache()
            {
                return new EmailScopeCache(this);
            }

            #endregion

            #region Properties

            public ESpace Parent { get { return (ESpace)GetParent(); } }

            public sealed override AbstractConstantDBTypeKind AbstractConstantDBTypeKind { get { return Kind.Instance; } }
            /// <summary>
            /// Maps to the runtime TypeKind.Email value.
            /// </summary>
            public override global::BridaNia.RuntimeCommon.TypeKind UnderlyingType { get { return global::BridaNia.RuntimeCommon.TypeKind.Email; } }
            /// <summary>
            /// The display name equals the class name.
            /// </summary>
            public sealed override string Name { get { return "Email"; } }

            #endregion

            #region Methods

            /// <summary>
            /// Throws for any action; Email, like the other built-in types, has no parent-dependent
            /// behaviour.
            /// </summary>
            public sealed override void Execute(ParentDependentAction action) { throw new InvalidOperationException("Parent dependent actions can not be used on system objects"); }

            #endregion

            #region Visitor

            [global::System.Diagnostics.DebuggerNonUserCode]
            public sealed override void Accept(Visitor visitor) { visitor.Visit(this); }
            [global::System.Diagnostics.DebuggerNonUserCode]
            protected sealed override VisitorResult CallOnEnterOfVisitor(RecursiveVisitor visitor) { return visitor.OnEnter(this); }
            [global::System.Diagnostics.DebuggerNonUserCode]
            protected sealed override void CallOnExitOfVisitor(RecursiveVisitor visitor) { visitor.OnExit(this); }

            #endregion

            #region ElementSelector

            [global::System.Diagnostics.DebuggerNonUserCode]
            public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type>()
            {
                // Yields the metadata collection only when Type is exactly IIntermediateObject.
                if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IIntermediateObject))
                {
                    yield return MetadataCollectionMetadata;
                    yield break;
                }

                CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
                yield break;
            }

            [global::System.Diagnostics.DebuggerNonUserCode]
            public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>()
            {
                if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IIntermediateObject))
                {
                    yield return MetadataCollectionMetadata;
                    yield break;
                }

                // Runs on enumeration, not on the call, and the sequence then ends with no
                // elements.
                CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
                yield break;
            }

            public sealed override IEnumerable<CollectionMetadata> ChildCollections
            {
                get
                {
                    // The single child collection of Email.
                    yield return MetadataCollectionMetadata;
                }
            }
            #endregion

            #region Generated code

            BridaNia.Model.ISequence<BridaNia.Model.IMetadata> BridaNia.Model.Types.IType.Metadata
            {
                // Builds a new wrapper on every access, so reference comparisons between two reads
                // are false.
                get { return new global::ServiceStudio.Model.API.SequenceOfModelObjects<BridaNia.Model.IMetadata, AbstractMetadata>(() => Metadata, c => c); }
            }
            T BridaNia.Model.Types.IType.CreateMetadata<T>(string name, string managedBy)
            {
                // Delegates creation to ModelFactory with this Email as the owner and null as the
                // second argument.
                return ServiceStudio.Model.API.ModelFactory.Create<T>(this, null, name, managedBy);
            }

            #endregion
        }
    }
}
