/*
 * Defines the hidden system type for integer-backed entity identifiers, which a module (ESpace)
 * holds among its basic types. The internal constructor builds an instance for a parent module and
 * runs OnAfterInit under the object's write lock; the deserializing constructor rebuilds one from
 * an undo stream. Once built, it answers type queries with fixed values and sends visitors to
 * their EntityIdentifier overloads. It exposes only its metadata collection as children and
 * creates its own scope entry and scope cache. As an IEntityReferenceType, it resolves its
 * identifier type to the module's Integer type and reports no entity, entity key or owner key.
 */
#pragma warning disable 108 // Escondendo ReferenceEquals, IsInsideScope, etc...  Obviamente, queremos esconder esses métodos.

using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using ServiceStudio.Merge;
using ServiceStudio.Model.API;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Scope;
using ServiceStudio.Undo;
using ServiceStudio.WeakReferences;
using BridaNia.Communication;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using BridaNia.Model.Types;
using BridaNia.Model.Implementation;

namespace ServiceStudio.Model
{
    public static partial class BasicTypes
    {

        /// <summary>
        /// Type Integer Identifier. Name in Code: EntityIdentifier
        /// </summary>
        public sealed partial class EntityIdentifier : AbstractConstantDBType, BridaNia.Model.Types.IType, Interfaces.IEntityReferenceType
        {
            /// <summary>
            /// Private, so only code inside this partial class can call it. It gives the base just
            /// the key, with no parent, and skips the locked OnAfterInit step that the next
            /// constructor performs.
            /// </summary>
            private EntityIdentifier(ObjectKey key) : base (key) { }

            internal EntityIdentifier (ESpace parent, ObjectKey key) : base (parent, key)
            {
                // OnAfterInit runs while the write lock is held, so other code that takes the lock
                // cannot see the object before its post-initialization work is done.
                EnterWriteLock();
                try
                {
                    OnAfterInit();
                }
                finally
                {
                    // Released in finally so that an exception from OnAfterInit does not leave the
                    // lock held.
                    ExitWriteLock();
                }
            }

            /// <summary>
            /// Used by the persistence factory to deserialize objects
            /// </summary>
            public EntityIdentifier(IUndoDeserializer reader) : base(reader)
            {
            }

            #region Overrides

            /// <summary>
            /// The name of the Type. Do not use this name for logic.
            /// </summary>
            public sealed override String Name { get { return "Integer Identifier"; } }

            #endregion

            #region Implementation of ISSSerializable

            #region Overrides

            /// <summary>
            /// Reads the static Instance of the kind for Kind, so every EntityIdentifier reports
            /// the same kind object.
            /// </summary>
            public sealed override AbstractConstantDBTypeKind AbstractConstantDBTypeKind { get { return AbstractConstantDBTypeKind<Kind>.Instance; } }

            #endregion

            #endregion

            #region Implementation of ITypeSignature

            #region Properties

            #region Properties of IType

            #region Properties of IObject

            #region Properties of IObjectSignature

            #region Properties of ITypeSignature


            /// <summary>
            /// Fixed value for every instance; LongIntegerEntityIdentifier returns its own TypeKind
            /// instead.
            /// </summary>
            public override TypeKind UnderlyingType { get { return TypeKind.EntityIdentifier; } }

            /// <summary>
            /// Overridden to false, so this type reports itself as not user visible, unlike
            /// Integer, which keeps the base value.
            /// </summary>
            public override bool IsUserVisible { get { return false; } }

            #endregion

            #endregion

            #endregion

            #endregion

            /// <summary>
            /// The module that owns this type. Never is <c>null</c>.
            /// </summary>
            public ESpace Parent { get { return (ESpace)GetParent(); } }
            #endregion

            #endregion

            #region Execution of commands

            /// <summary>
            /// Execs a Parent dependent action.
            /// </summary>
            /// <param name="action">A parent dependent deferred action (see <see cref="ParentDependentAction"/>).</param>
            /// <exception cref="System.InvalidOperationException">Always, since system objects do not support parent dependent actions.</exception>
            public sealed override void Execute (ParentDependentAction action)
            {
                // Throws before the action is even looked at, so no deferred parent action ever
                // runs against this type.
                throw new System.InvalidOperationException("Parent dependent actions can not be used on system objects");
            }

            #endregion

            #region Implementation of IVisitable

            /// <summary>
            /// Accepts a visitor (used in the Visitor Pattern, see Wikipedia)
            /// </summary>
            /// <param name="visitor"></param>
            [DebuggerNonUserCode]
            public sealed override void Accept(Visitor visitor)
            {
                // Passing this selects the visitor's Visit overload for EntityIdentifier at
                // compile time, which is why each sealed type repeats this one-line body.
                visitor.Visit(this);
            }

            [DebuggerNonUserCode]
            protected sealed override VisitorResult CallOnEnterOfVisitor(RecursiveVisitor visitor)
            {
                // The VisitorResult from OnEnter is handed back unchanged for the base class's
                // recursive walk to act on.
                return visitor.OnEnter(this);
            }

            [DebuggerNonUserCode]
            protected sealed override void CallOnExitOfVisitor(RecursiveVisitor visitor)
            {
                // Exit counterpart of OnEnter, again resolved to the EntityIdentifier overload.
                visitor.OnExit(this);
            }

            #endregion

            #region Implementation of IParent

            /// <summary>
            /// Returns the collections for the specified type
            /// </summary>
            /// <typeparam name="Type"></typeparam>
            /// <returns></returns>
            [DebuggerNonUserCode]
            public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type>()
            {
                // Only a request for IIntermediateObject yields anything, and then only the
                // metadata collection.
                if (typeof(Type) == typeof(IIntermediateObject))
                {
                    yield return MetadataCollectionMetadata;
                }
                else
                {
                    // Other types get an empty sequence after this check. Because the method is an
                    // iterator, the check runs only when the result is enumerated, not when the
                    // method is called.
                    CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
                }
            }

            /// <summary>
            /// Returns the collections for the specified type
            /// </summary>
            /// <typeparam name="Type"></typeparam>
            /// <returns></returns>
            [DebuggerNonUserCode]
            public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>()
            {
                // Same answer as the method above, since metadata is the only collection this type
                // has.
                if (typeof(Type) == typeof(IIntermediateObject))
                {
                    yield return MetadataCollectionMetadata;
                }
                else
                {
                    CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
                }
            }

            /// <summary>
            /// All (or none) partial child collections that belong to the current ModelObject
            /// </summary>
            public sealed override IEnumerable<CollectionMetadata> ChildCollections
            {
                get
                {
                    // Always exactly one entry: the metadata collection.
                    yield return MetadataCollectionMetadata;
                }
            }

            #endregion

            #region ScopeEntry

            public sealed override ScopeEntry AsScopeEntry(ScopeEntry parent, AbstractObject context)
            {
                // Creates a new entry on each call, linking this type under the given parent entry
                // and context.
                return new EntityIdentifierScopeEntry(parent, context, this);
            }

            protected override ScopeCache CreateTopLevelScopeEntriesCache()
            {
                // Each call creates a new EntityIdentifierScopeCache bound to this type.
                return new EntityIdentifierScopeCache(this);
            }

            #endregion

            #region Implementation of ITypeSignature

            #region Properties

            #region Properties of IType

            #region Properties of IObject

            #region Properties of IObjectSignature

            #region Properties of ITypeSignature
            BridaNia.Model.ISequence<BridaNia.Model.IMetadata> BridaNia.Model.Types.IType.Metadata
            {
                // Creates a new wrapper on each get. The lambda leaves the reading of
                // this.Metadata to the wrapper, and c => c passes each AbstractMetadata through as
                // IMetadata.
                get { return new SequenceOfModelObjects<BridaNia.Model.IMetadata, AbstractMetadata>(() => this.Metadata, c => c); }
            }


            /// <summary>
            /// see ITypeSignature.CreateMetadata
            /// Not available in API
            /// </summary>
            T BridaNia.Model.Types.IType.CreateMetadata<T>(string name, string managedBy)
            {
                // Passes this, a null second argument, and the given name and managedBy to
                // ModelFactory.Create. Being an explicit implementation, it can only be reached
                // through the IType interface.
                return ModelFactory.Create<T>(this, null, name, managedBy);
            }

            #endregion

            #endregion

            #endregion

            #endregion

            #endregion

            #endregion

            #region Implementation of IEntityReferenceType

            /// <summary>
            /// Looks up the Integer basic type of OwnerESpace on every read instead of storing it.
            /// </summary>
            AbstractType IEntityReferenceType.IdentifierType { get { return BasicTypes.GetIntegerType(OwnerESpace); } }

            /// <summary>
            /// Null because this type is tied to no entity; EntityKey and EntityOwnerKey below are
            /// null as well.
            /// </summary>
            AbstractEntity IEntityReferenceType.Parent { get { return null; } }

            ObjectKey IEntityReferenceType.EntityKey { get { return null; } }

            ObjectKey IEntityReferenceType.EntityOwnerKey { get { return null; } }

            #endregion

            /// <summary>
            /// Both identifier types return the same name here; LongIntegerEntityIdentifier also
            /// returns "Identifier".
            /// </summary>
            internal override string TypeNameForConversionBuiltInFunction { get { return "Identifier"; } }
        }
    }
}
