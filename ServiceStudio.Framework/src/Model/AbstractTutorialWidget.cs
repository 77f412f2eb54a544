/*
 * Defines an abstract widget type that sits below AbstractNonReferenceWidget and marks every
 * instance as a meta object. Concrete subclasses supply AbstractTutorialWidgetKind, and the sealed
 * override gives that value back as the non-reference widget kind. The constructors only forward
 * to the base for the four ways of creating a widget: under a parent, from a key, under a parent
 * with a key, or from an undo stream. The nested scope cache and scope entry add nothing beyond
 * typed owner access.
 */
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Model;
using ServiceStudio.Scope;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using System;

namespace ServiceStudio.Model 
{
    public abstract partial class AbstractTutorialWidget : AbstractNonReferenceWidget
    {
        #region Abstract Type

        public abstract AbstractTutorialWidgetKind AbstractTutorialWidgetKind { get; }

        /// <summary>
        /// Sealed so that a subclass cannot make the base kind differ from its own kind.
        /// </summary>
        public sealed override AbstractNonReferenceWidgetKind AbstractNonReferenceWidgetKind
        {
            get { return AbstractTutorialWidgetKind; }
        }
        #endregion

        #region IsMetaObject

        /// <summary>
        /// Returns true for every subclass unless one overrides it again.
        /// </summary>
        public override bool IsMetaObject { get { return true; } }
        #endregion //IsMetaObject
        #region Constructors

        static AbstractTutorialWidget()
        {
        }

        protected AbstractTutorialWidget(AbstractObject parent) : base(parent)
        {
            // The lock taken here is released in the finally block, even on an exception.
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
        /// Unlike the parent-based constructors, this key-only constructor takes no write lock.
        /// </summary>
        protected AbstractTutorialWidget(ObjectKey key):base(key)
        {
        }

        protected internal AbstractTutorialWidget(AbstractObject parent, ObjectKey key) : base(parent, key)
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
        /// No fields are declared at this level, so nothing is read beyond what the base
        /// constructor reads.
        /// </summary>
        protected AbstractTutorialWidget(IUndoDeserializer reader) : base(reader)
        {
        }

        #endregion //Constructors
        #region Scope
        protected class AbstractTutorialWidgetScopeCache : AbstractNonReferenceWidgetScopeCache
        {
            /// <summary>
            /// Hides the base Owner with a cast to this type, so it throws if the owner is of
            /// another type.
            /// </summary>
            private new AbstractTutorialWidget Owner { get { return (AbstractTutorialWidget)this.owner; } }

            public AbstractTutorialWidgetScopeCache(AbstractTutorialWidget owner) : base(owner)
            {

            }

            protected override void AddEntries()
            {
                // Adds no scope entries beyond those of the base cache.
                base.AddEntries();
            }
        }

        protected class AbstractTutorialWidgetScopeEntry : AbstractNonReferenceWidgetScopeEntry
        {
            private new AbstractTutorialWidget Owner { get { return (AbstractTutorialWidget)this.OwnerObject; } }

            public AbstractTutorialWidgetScopeEntry(ScopeEntry parent, AbstractObject context, AbstractTutorialWidget owner) : base(parent, context, owner)
            {

            }

        }
        #endregion //Scope
    }
}
