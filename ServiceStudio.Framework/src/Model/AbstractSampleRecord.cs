/*
 * Defines an abstract predefined-record type that adds its own kind on top of
 * AbstractPredefinedRecord. Concrete subclasses supply AbstractSampleRecordKind, and the sealed
 * override hands that same value to code that asks for the base kind. The constructors only
 * forward to the base for the four ways of creating an object: under a parent, from a key, under a
 * parent with a key, or from an undo stream. The nested scope cache and scope entry add nothing of
 * their own and only give a typed view of their owner.
 */
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Model;
using ServiceStudio.Scope;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.Verify;
using System;

namespace ServiceStudio.Model 
{
    public abstract partial class AbstractSampleRecord : AbstractPredefinedRecord
    {
        #region Abstract Type

        public abstract AbstractSampleRecordKind AbstractSampleRecordKind { get; }

        /// <summary>
        /// Sealed so that no deeper subclass can report a base kind that differs from its
        /// AbstractSampleRecordKind.
        /// </summary>
        public sealed override AbstractPredefinedRecordKind AbstractPredefinedRecordKind
        {
            get { return AbstractSampleRecordKind; }
        }

        #endregion
        #region Constructors

        static AbstractSampleRecord()
        {
        }

        protected AbstractSampleRecord(AbstractObject parent) : base(parent)
        {
            // The write lock is taken and then released in the finally block, so it is freed even
            // if an exception is thrown.
            EnterWriteLock();
            try
            {
            }
            finally
            {
                ExitWriteLock();
            }
        }

        protected AbstractSampleRecord(ObjectKey key):base(key)
        {
        }

        protected internal AbstractSampleRecord(AbstractObject parent, ObjectKey key) : base(parent, key)
        {
            EnterWriteLock();
            try
            {
            }
            finally
            {
                ExitWriteLock();
            }
        }

        /// <summary>
        /// Reads no fields of its own, because this level declares no state and everything comes
        /// from the base reader constructor.
        /// </summary>
        protected AbstractSampleRecord(IUndoDeserializer reader) : base(reader)
        {
        }

        #endregion //Constructors
        #region Scope
        protected class AbstractSampleRecordScopeCache : AbstractPredefinedRecordScopeCache
        {
            /// <summary>
            /// Hides the base Owner with a cast to this type, so the cast throws if the cache was
            /// built for an object of another type.
            /// </summary>
            private new AbstractSampleRecord Owner { get { return (AbstractSampleRecord)this.owner; } }

            public AbstractSampleRecordScopeCache(AbstractSampleRecord owner) : base(owner)
            {

            }

            protected override void AddEntries()
            {
                // Adds no entries beyond those of the base cache.
                base.AddEntries();
            }
        }

        protected class AbstractSampleRecordScopeEntry : AbstractPredefinedRecordScopeEntry
        {
            private new AbstractSampleRecord Owner { get { return (AbstractSampleRecord)this.OwnerObject; } }

            public AbstractSampleRecordScopeEntry(ScopeEntry parent, AbstractObject context, AbstractSampleRecord owner) : base(parent, context, owner)
            {

            }

        }
        #endregion //Scope
    }
}
