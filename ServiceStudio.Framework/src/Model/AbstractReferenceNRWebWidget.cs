/*
 * Forms the NR web-widget level of the reference widget hierarchy by routing the widget-signature
 * interface to the object's own translation members and mapping its own abstract kind onto the
 * inherited web-widget kind. Concrete subclasses implement only AbstractReferenceNRWebWidgetKind,
 * and the sealed AbstractReferenceWebWidgetKind returns that value, so the two kinds cannot
 * disagree. Construction with a parent runs the base constructor and then takes and releases the
 * write lock. Construction from a key only or from an undo reader goes straight to the base. The
 * nested scope cache and scope entry give typed access to the owner and add nothing beyond their
 * bases.
 */
using System.Collections.Generic;
using System.Linq;
using ServiceStudio.Model.Interfaces;
using BridaNia.RuntimeCommon;
using BridaNia.Model.Enumerations;


namespace ServiceStudio.Model
{
    /* AbstractReferenceNRWebWidget ------------------------------------------------- */
    public abstract partial class AbstractReferenceNRWebWidget : AbstractReferenceWebWidget, BridaNia.Model.UI.IWidgetSignature, BridaNia.Model.IObjectSignature, BridaNia.Model.UI.Mobile.Widgets.IMobileWidgetSignature, ServiceStudio.Model.Interfaces.IAbstractNRWebWidget, ServiceStudio.Model.Interfaces.IAbstractWebWidget, ServiceStudio.Model.Interfaces.IWidget, ServiceStudio.Model.Interfaces.IContentObject, ServiceStudio.Model.Interfaces.IObject, ServiceStudio.Undo.ITrackableObject, ServiceStudio.Serialization.ISSSerializable, ServiceStudio.WeakReferences.IObjectWithIdentifier, ServiceStudio.Serialization.IXmlSerializable, ServiceStudio.Commands.ICommandTarget, ServiceStudio.Import.IImportTarget, ServiceStudio.CopyPaste.IPasteTarget, ServiceStudio.DragDrop.IDropTarget, ServiceStudio.DragDrop.IDraggableObject, ServiceStudio.PluginAPI.DragDrop.IDraggableType, ServiceStudio.PluginAPI.Commands.ICustomCommandTarget
    {
        public abstract global::ServiceStudio.Model.AbstractReferenceNRWebWidgetKind AbstractReferenceNRWebWidgetKind { get; }
        /* IWidgetSignature ----------------------------------------------------------------- */

        // Proxied explicitly due to covariance issue
        IEnumerable<BridaNia.Model.ITextResource> BridaNia.Model.UI.IWidgetSignature.TextResources
        {
            // Yields an empty sequence when TextResources or its Resources is null, so callers
            // going through the interface never receive null.
            get { return this.TextResources?.Resources ?? Enumerable.Empty<BridaNia.Model.ITextResource>(); }
        }

        void BridaNia.Model.UI.IWidgetSignature.CreateOrUpdateTranslation(Culture culture, string id, string value)
        {
            // Converts the model Culture with ToCultureInfo and passes the id and value unchanged
            // to the widget's own CreateOrUpdateTranslation.
            CreateOrUpdateTranslation(culture.ToCultureInfo(), id, value);
        }

        void BridaNia.Model.UI.IWidgetSignature.SetTranslationBehavior(string id, TranslationBehavior behavior)
        {
            // The interface's SetTranslationBehavior maps onto CreateOrUpdateTranslationBehavior
            // with the same id and behavior.
            CreateOrUpdateTranslationBehavior(id, behavior);
        }

        public sealed override AbstractReferenceWebWidgetKind AbstractReferenceWebWidgetKind
        {
            // Sealed so that no subclass can report a web-widget kind that differs from its NR
            // kind.
            get { return this.AbstractReferenceNRWebWidgetKind; }
        }

        protected AbstractReferenceNRWebWidget(AbstractObject parent) : base(parent)
        {
            // ExitWriteLock sits in finally, so the lock taken here is released even when the try
            // block throws.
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
        /// Key-only construction does not take the write lock.
        /// </summary>
        protected AbstractReferenceNRWebWidget(BridaNia.ObjectKeys.ObjectKey key) : base(key) { }

        protected internal AbstractReferenceNRWebWidget(AbstractObject parent, BridaNia.ObjectKeys.ObjectKey key) : base(parent, key)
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

        protected AbstractReferenceNRWebWidget(ServiceStudio.Undo.IUndoDeserializer reader) : base(reader) { }
    }

    partial class AbstractReferenceNRWebWidget
    {
        protected class AbstractReferenceNRWebWidgetScopeCache : AbstractReferenceWebWidgetScopeCache
        {
            /// <summary>
            /// Typed view of the owner held by the base cache, cast to this class.
            /// </summary>
            AbstractReferenceNRWebWidget Owner => (AbstractReferenceNRWebWidget)owner;

            public AbstractReferenceNRWebWidgetScopeCache(AbstractReferenceNRWebWidget owner) : base(owner) { }

            /// <summary>
            /// Adds no entries of its own, so the scope holds exactly what the base cache adds.
            /// </summary>
            protected override void AddEntries() { base.AddEntries(); }
        }

        protected class AbstractReferenceNRWebWidgetScopeEntry : AbstractReferenceWebWidgetScopeEntry
        {
            AbstractReferenceNRWebWidget Owner => (AbstractReferenceNRWebWidget)OwnerObject;

            /// <summary>
            /// Hands the parent entry, the context object and the owner to the base entry
            /// unchanged.
            /// </summary>
            public AbstractReferenceNRWebWidgetScopeEntry(ServiceStudio.Scope.ScopeEntry parent, AbstractObject context, AbstractReferenceNRWebWidget owner) : base(parent, context, owner) { }
        }
    }
}
