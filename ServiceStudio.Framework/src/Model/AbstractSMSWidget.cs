/*
 * Base for a widget type under AbstractNonReferenceWidget that acts as its own breakpoint target.
 * Its constructors forward to the base class. The ones taking a parent briefly take and release
 * the write lock around an empty body. The nested scope cache and scope entry only cast their
 * owner and add nothing to the base behaviour. The concrete kind comes from subclasses through
 * AbstractSMSWidgetKind, and the sealed base-kind override returns that value.
 */
#region

using ServiceStudio.Commands;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.Hashes;
using ServiceStudio.Import;
using ServiceStudio.Merge;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Scope;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.Verify;
using ServiceStudio.WeakReferences;
using ServiceStudio.Merge;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Import;
using PropertyType = BridaNia.MetaModel.Enumerations.PropertyType;
using RuntimeCommon = BridaNia.RuntimeCommon;
using ModelMetadata = BridaNia.MetaModel;
using BridaNia.ObjectKeys;
using ServiceStudio.Undo;
using ServiceStudio.Serialization;
using ServiceStudio.Verify;
using ServiceStudio.Scope;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.WeakReferences;
using ServiceStudio.Commands;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.Hashes;

#endregion

namespace ServiceStudio.Model
{
    public abstract partial class AbstractSMSWidget : AbstractNonReferenceWidget, IBreakpointable
    {

        /// <summary>
        /// Returns the widget itself, so breakpoint handling works on this object and not on a
        /// separate target.
        /// </summary>
        public IBreakpointable BreakpointTarget
        {
            get
            {
                return this;
            }
        }

        protected AbstractSMSWidget(AbstractObject parent) : base(parent)
        {
            // The try/finally pairs the lock with its release, so the lock is freed even if the
            // (currently empty) body throws.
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
        /// The key-only constructor takes no lock, unlike the parent-taking constructors.
        /// </summary>
        protected AbstractSMSWidget(ObjectKey key) : base(key)
        {
        }

        protected internal AbstractSMSWidget(AbstractObject parent, ObjectKey key) : base(parent, key)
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
        /// Reads no fields of its own from the undo stream, because this class declares none; all
        /// state comes from the base constructor.
        /// </summary>
        protected AbstractSMSWidget(IUndoDeserializer reader) : base(reader)
        {
        }

        #region Scope

        protected class AbstractSMSWidgetScopeCache : AbstractNonReferenceWidgetScopeCache
        {
            private AbstractSMSWidget Owner
            {
                get
                {
                    return (AbstractSMSWidget)owner;
                }
            }

            public AbstractSMSWidgetScopeCache(AbstractSMSWidget owner) : base(owner)
            {
            }

            /// <summary>
            /// Adds no scope entries beyond those of the base cache.
            /// </summary>
            protected override void AddEntries()
            {
                base.AddEntries();
            }
        }

        protected class AbstractSMSWidgetScopeEntry : AbstractNonReferenceWidgetScopeEntry
        {
            private AbstractSMSWidget Owner
            {
                get
                {
                    return (AbstractSMSWidget)OwnerObject;
                }
            }

            public AbstractSMSWidgetScopeEntry(ScopeEntry parent, AbstractObject context, AbstractSMSWidget owner) : base(parent, context, owner)
            {
            }
        }

        #endregion

        public abstract AbstractSMSWidgetKind AbstractSMSWidgetKind { get; }

        /// <summary>
        /// Sealed, so subclasses can only supply their kind through AbstractSMSWidgetKind, and the
        /// base hierarchy always sees that value.
        /// </summary>
        public sealed override AbstractNonReferenceWidgetKind AbstractNonReferenceWidgetKind
        {
            get
            {
                return AbstractSMSWidgetKind;
            }
        }
    }
}
