/*
 * Gives the user-raisable system exception its construction paths, visitor dispatch and scope
 * plumbing. Instances come from a key alone, from an ESpace parent and key (optionally with a
 * name), or from an undo reader. Visitors are dispatched to overloads for this exact type, and the
 * only child collection reported is the metadata collection. Scope lookups go through a nested
 * entry and cache that add nothing to their abstract system-exception bases.
 */
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Scope;
using ServiceStudio.Undo;
using System;
using System.Collections.Generic;

namespace ServiceStudio.Model
{
    public sealed partial class UserRaisableSystemException : AbstractSystemException, IUserRaisableException
    {

        private UserRaisableSystemException(ObjectKey key) : base(key) { }

        /// <summary>
        /// OnAfterInit runs while the write lock is held, and the finally releases the lock even if
        /// initialization throws.
        /// </summary>
        internal UserRaisableSystemException(ESpace parent, ObjectKey key) : base(parent, key) {
            EnterWriteLock();
            try {
                OnAfterInit();
            } finally {
                ExitWriteLock();
            }
        }

        public UserRaisableSystemException(IUndoDeserializer reader) : base(reader) { }

        /// <summary>
        /// Returns the shared Kind instance, so code on the abstract base can reach this type's
        /// tag, names and allowed parents.
        /// </summary>
        public sealed override AbstractSystemExceptionKind AbstractSystemExceptionKind {get {
							return AbstractSystemExceptionKind<Kind>.Instance;
						}}
        /// <summary>
        /// The cast to ESpace matches Kind.IsAllowedInKind, which accepts only an ESpace parent.
        /// </summary>
        public ESpace Parent {
            get { return (ESpace) GetParent(); }
        }

        /// <summary>
        /// Always throws; parent-dependent actions are refused for this system object.
        /// </summary>
        public sealed override void Execute(ParentDependentAction action) {
            throw new InvalidOperationException("Parent dependent actions can not be used on system objects");
        }

        /// <summary>
        /// Double dispatch: the call resolves to the visitor overload for this concrete type.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCode]
        public sealed override void Accept(Visitor visitor) { visitor.Visit(this); }

        [global::System.Diagnostics.DebuggerNonUserCode]
        protected sealed override VisitorResult CallOnEnterOfVisitor(RecursiveVisitor visitor) {
            return visitor.OnEnter(this);
        }

        [global::System.Diagnostics.DebuggerNonUserCode]
        protected sealed override void CallOnExitOfVisitor(RecursiveVisitor visitor) {
            visitor.OnExit(this);
        }
        
        [global::System.Diagnostics.DebuggerNonUserCode]
        public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type>() {
            if(typeof(Type) == typeof(IIntermediateObject)) {
                yield return MetadataCollectionMetadata;
            }
            else {
                CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
            }        
        }
        
        [global::System.Diagnostics.DebuggerNonUserCode]
        public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>() {
            if(typeof(Type) == typeof(IIntermediateObject)) {
                yield return MetadataCollectionMetadata;
            }
            else {
                CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
            }        
        }

        /// <summary>
        /// The metadata collection is the only child collection, consistent with Kind.Children.
        /// </summary>
        public sealed override IEnumerable<CollectionMetadata> ChildCollections {
            get {
                yield return MetadataCollectionMetadata;
            }
        }

    }

    public partial class UserRaisableSystemException
    {
        private class UserRaisableSystemExceptionScopeEntry : AbstractSystemExceptionScopeEntry
        {
            /// <summary>
            /// Casts the base OwnerObject back to this exception type for typed access.
            /// </summary>
            private UserRaisableSystemException Owner
            {
                get { return (UserRaisableSystemException) OwnerObject; }
            }

            public UserRaisableSystemExceptionScopeEntry(ScopeEntry parent, AbstractObject context, UserRaisableSystemException owner) : base(parent,context,owner)
            {
            }
        }
    }

    public partial class UserRaisableSystemException
    {
        /// <summary>
        /// Each call builds a new entry bound to the given parent scope and context.
        /// </summary>
        public sealed override ScopeEntry AsScopeEntry(ScopeEntry parent, AbstractObject context)
        {
            return new UserRaisableSystemExceptionScopeEntry(parent, context, this);
        }
    }

    public partial class UserRaisableSystemException
    {
        private class UserRaisableSystemExceptionScopeCache : AbstractSystemExceptionScopeCache
        {
            /// <summary>
            /// Hides the base Owner with a typed cast of the stored owner field.
            /// </summary>
            private new UserRaisableSystemException Owner
            {
                get { return (UserRaisableSystemException) owner; }
            }

            public UserRaisableSystemExceptionScopeCache(UserRaisableSystemException owner) : base(owner) { }

            /// <summary>
            /// Adds no entries of its own; the scope holds only what the abstract system-exception
            /// cache adds.
            /// </summary>
            protected override void AddEntries()
            {
                base.AddEntries();
            }
        }
    }

    public partial class UserRaisableSystemException
    {
        /// <summary>
        /// Supplies the cache that backs this object's top-level scope entries.
        /// </summary>
        protected override ScopeCache CreateTopLevelScopeEntriesCache()
        {
            return new UserRaisableSystemExceptionScopeCache(this);
        }
    }

    public partial class UserRaisableSystemException
    {
        #region Inner constructors
        /// <summary>
        /// Passes the name to the base and, unlike the two-argument ESpace constructor, does not
        /// call OnAfterInit itself.
        /// </summary>
        internal UserRaisableSystemException(ESpace parent, ObjectKey key, string name) : base(parent, key, name) {
        }
        #endregion
    }
}
