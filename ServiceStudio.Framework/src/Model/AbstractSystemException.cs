/*
 * Models a built-in exception of an eSpace and places system exceptions in a tree for custom
 * views. Its display name is fixed when it is created. The parent and children come from a
 * constant map of exception keys to parent keys, looked up in the owning eSpace's system
 * exceptions. Two fixed keys list role or user exceptions as children instead. Subclasses supply
 * the exception kind, and nested scope cache and entry types carry the owner into scoping.
 */
#pragma warning disable 1591

using System.Collections.Generic;
using System.Linq;
using BridaNia.Model;
using BridaNia.Model.Implementation;
using BridaNia.Model.Implementation.Keys;
using BridaNia.Model.Logic;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using ServiceStudio.Model.API;
using ServiceStudio.ModelFeatures;
using ServiceStudio.Presenter;
using ServiceStudio.Scope;
using ServiceStudio.Undo;

namespace ServiceStudio.Model {
    public abstract class AbstractSystemException : AbstractException, ISystemException, IException {
        private readonly string name;

        ISequence<IMetadata> IException.Metadata => new SequenceOfModelObjects<IMetadata, AbstractMetadata>(() => Metadata, c => c);

        T IException.CreateMetadata<T>(string name, string managedBy) => ModelFactory.Create<T>(this, null, name, managedBy);

        /// <summary>
        /// The name given here is the only source for Name, which is sealed so subclasses cannot
        /// override it.
        /// </summary>
        internal AbstractSystemException(ESpace parent, ObjectKey key, string name) : base(parent, key) {
            this.name = name;
        }

        public sealed override string Name => name;

        public override AbstractObject CustomViewParent {
            get {
                // A null parent key marks a root of the system exception tree, and no view parent
                // is returned.
                var parentKey = ModelFrameworkConstants.SystemExceptionsParents[Key];
                return parentKey == null ? null : OwnerESpace.SystemExceptions[parentKey];
            }
        }

        public override IEnumerable<AbstractObject> CustomViewChildren(bool groupByOwner, string? folderName, MergeContext context = MergeContext.None) {
            // Any non-empty folder name yields no children; only the unfiltered view lists them.
            if (!StringUtils.IsEmpty(folderName)) {
                return [];
            }

            // The not-registered exception shows the eSpace's role exceptions as its children
            // instead of entries from the parent map.
            if (Key == (ObjectKey)FixedKeys.NotRegisteredException) {
                return OwnerESpace.RoleExceptions.AsAbstractObjectEnumerable;
            }

            // The user exception likewise shows the eSpace's user exceptions.
            if (Key == (ObjectKey)FixedKeys.UserException) {
                return OwnerESpace.UserExceptions.AsAbstractObjectEnumerable;
            }

            // While a raise-error node is being edited and the server cannot raise invalid-login
            // exceptions, the invalid-login exception is removed from the children.
            if (OwnerESpace.GetObjectInEdition() is global::ServiceStudio.Model.Nodes.RaiseError && !ModelFeatures.ModelFeatures.CanBeUsedInServer(ModelFeatures.ModelFeatures.RaiseInvalidLoginExceptions, OwnerESpace)) {
                return ModelFrameworkConstants.SystemExceptionsParents.Where(systemExceptionAndParent => systemExceptionAndParent.Value == Key && OwnerESpace.SystemExceptions.Contains(systemExceptionAndParent.Key) && systemExceptionAndParent.Key != (ObjectKey)FixedKeys.InvalidLoginException).Select(elem => OwnerESpace.SystemExceptions[elem.Key]);
            }

            // Children are the map entries whose parent is this key, kept only if the eSpace holds
            // them; for example, an entry X→this key appears only when SystemExceptions contains
            // X.
            return ModelFrameworkConstants.SystemExceptionsParents.Where(systemExceptionAndParent => systemExceptionAndParent.Value == Key && OwnerESpace.SystemExceptions.Contains(systemExceptionAndParent.Key)).Select(elem => OwnerESpace.SystemExceptions[elem.Key]);
        }

        /// <summary>
        /// The kind set by the subclass is also returned as AbstractExceptionKind, so both
        /// properties report the same value.
        /// </summary>
        public abstract AbstractSystemExceptionKind AbstractSystemExceptionKind { get; }

        public sealed override AbstractExceptionKind AbstractExceptionKind => AbstractSystemExceptionKind;
        public override bool IsMergeUnit => false;
        public override bool SupportsFind => true;

        protected AbstractSystemException(AbstractObject parent) : base(parent) {
            EnterWriteLock();
            try {
            } finally {
                ExitWriteLock();
            }
        }

        protected AbstractSystemException(ObjectKey key) : base(key) {
        }

        protected internal AbstractSystemException(AbstractObject parent, ObjectKey key) : base(parent, key) {
            EnterWriteLock();
            try {
            } finally {
                ExitWriteLock();
            }
        }

        protected AbstractSystemException(IUndoDeserializer reader) : base(reader) {
        }

        protected class AbstractSystemExceptionScopeCache : AbstractExceptionScopeCache {
            private new AbstractSystemException Owner => (AbstractSystemException)owner;
            public AbstractSystemExceptionScopeCache(AbstractSystemException owner) : base(owner) {
            }
            protected override void AddEntries() {
                base.AddEntries();
            }
        }

        protected class AbstractSystemExceptionScopeEntry : AbstractExceptionScopeEntry {
            private new AbstractSystemException Owner => (AbstractSystemException)OwnerObject;
            public AbstractSystemExceptionScopeEntry(ScopeEntry parent, AbstractObject context, AbstractSystemException owner) : base(parent, context, owner) {
            }
        }
    }
}
#pragma warning restore 1591
