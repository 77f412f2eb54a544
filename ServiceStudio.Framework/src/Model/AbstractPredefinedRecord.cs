/*
 * Base for predefined record model objects. The concrete subclass supplies the record kind, which
 * also serves as the object kind, and its own collection of attribute values. Constructors pass
 * the parent and key through to the base object. During import, additional data naming the owning
 * entity is attached for every record except expected records.
 */
using System;
using BridaNia.ObjectKeys;
using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Presenter;
using ServiceStudio.Undo;

namespace ServiceStudio.Model {
    public abstract partial class AbstractPredefinedRecord : AbstractObject {
        public abstract global::ServiceStudio.Model.AbstractPredefinedRecordKind AbstractPredefinedRecordKind { get; }

        /// <summary>
        /// The record's attribute values; each record kind holds them in its own collection.
        /// </summary>
        public abstract System.Collections.Generic.IEnumerable<AbstractAttributeValue> GetAttributeValues();
        /// <summary>
        /// Casts the parent to AbstractEntity, so any record other than an expected record must sit
        /// directly under an entity when this runs.
        /// </summary>
        internal void SetAdditionalData(Action<ServiceStudio.Import.IImportAdditionalData> additionalDataSetter) {
            // We don't want to set it for an expected record.
            if (this is not ExpectedRecord) {
                additionalDataSetter(new ServiceStudio.Import.OwnerEntityAdditionalData((AbstractEntity)GetParent()));
            }
        }

        /// <summary>
        /// Sealed so the object kind always equals the record kind the subclass reports.
        /// </summary>
        public sealed override AbstractObjectKind AbstractObjectKind {
            get { return this.AbstractPredefinedRecordKind; }
        }

        static AbstractPredefinedRecord(){
        }

        protected AbstractPredefinedRecord(AbstractObject parent): base(parent) {
            this.EnterWriteLock();
            try {
            }
            finally {
                this.ExitWriteLock();
                
            }
        }

        /// <summary>
        /// Builds a record from a key alone, with no parent and no write lock taken.
        /// </summary>
        protected AbstractPredefinedRecord(ObjectKey key) : base(key) {}

        protected internal AbstractPredefinedRecord(AbstractObject parent, ObjectKey key): base(parent, key) {
            this.EnterWriteLock();
            try {
            }
            finally {
                this.ExitWriteLock();
                
            }
        }

        /// <summary>
        /// Restores a record from undo data through the base constructor.
        /// </summary>
        protected AbstractPredefinedRecord(IUndoDeserializer reader): base(reader) {}

        /// <summary>
        /// Scope cache for a record that contributes only the base object's entries.
        /// </summary>
        protected class AbstractPredefinedRecordScopeCache : ServiceStudio.Scope.AbstractObjectScopeCache {
            private AbstractPredefinedRecord Owner { get { return (AbstractPredefinedRecord)this.owner; } }

            public AbstractPredefinedRecordScopeCache(AbstractPredefinedRecord owner): base(owner) {
            }

            protected override void AddEntries() {
                base.AddEntries();
            }
        }

        /// <summary>
        /// Scope entry whose owner object is read back as a predefined record.
        /// </summary>
        protected class AbstractPredefinedRecordScopeEntry : ServiceStudio.Scope.AbstractObjectScopeEntry {
            private AbstractPredefinedRecord Owner { get { return (AbstractPredefinedRecord)this.OwnerObject; } }

            public AbstractPredefinedRecordScopeEntry(ServiceStudio.Scope.ScopeEntry parent, AbstractObject context, AbstractPredefinedRecord owner): base(parent, context, owner) {
            }
        }
    }
}
