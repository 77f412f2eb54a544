/*
 * Forms the web level between the reference widget base and its server and NR subclasses. It takes
 * its own abstract kind and reports it as the reference-widget kind through a sealed override, and
 * each subclass seals the next link down. The widget-signature interface is forwarded to the
 * object's own translation members, with a null text-resource holder reported as an empty
 * sequence. Constructors follow the pattern of the other levels: parent-based ones lock and unlock
 * after the base runs, while key-only and undo-reader ones do not.
 */
using System.Collections.Generic;
using System.Linq;
using ServiceStudio.Model.Interfaces;
using BridaNia.RuntimeCommon;
using BridaNia.Model.Enumerations;


namespace ServiceStudio.Model
{
    /* AbstractReferenceWebWidget ------------------------------------------------- */
    public abstract partial class AbstractReferenceWebWidget : AbstractReferenceWidget, BridaNia.Model.UI.IWidgetSignature, BridaNia.Model.IObjectSignature, ServiceStudio.Model.Interfaces.IAbstractWebWidget, ServiceStudio.Model.Interfaces.IWidget, ServiceStudio.Model.Interfaces.IContentObject, ServiceStudio.Model.Interfaces.IObject, ServiceStudio.Undo.ITrackableObject, ServiceStudio.Serialization.ISSSerializable, ServiceStudio.WeakReferences.IObjectWithIdentifier, ServiceStudio.Serialization.IXmlSerializable, ServiceStudio.Commands.ICommandTarget, ServiceStudio.Import.IImportTarget, ServiceStudio.CopyPaste.IPasteTarget, ServiceStudio.DragDrop.IDropTarget, ServiceStudio.DragDrop.IDraggableObject, ServiceStudio.PluginAPI.DragDrop.IDraggableType, ServiceStudio.PluginAPI.Commands.ICustomCommandTarget
    {
        /// <summary>
        /// Both subclasses seal an override of this property that returns their own, more specific
        /// kind.
        /// </summary>
        public abstract global::ServiceStudio.Model.AbstractReferenceWebWidgetKind AbstractReferenceWebWidgetKind { get; }
        /* IWidgetSignature ----------------------------------------------------------------- */

        // Proxied explicitly due to covariance issue
        IEnumerable<BridaNia.Model.ITextResource> BridaNia.Model.UI.IWidgetSignature.TextResources
        {
            // Returns an empty sequence rather than null when either TextResources or its
            // Resources is missing.
            get { return this.TextResources?.Resources ?? Enumerable.Empty<BridaNia.Model.ITextResource>(); }
        }

        void BridaNia.Model.UI.IWidgetSignature.CreateOrUpdateTranslation(Culture culture, string id, string value)
        {
            // ToCultureInfo converts the model Culture so that the CultureInfo-based
            // CreateOrUpdateTranslation can take the id and value.
            CreateOrUpdateTranslation(culture.ToCultureInfo(), id, value);
        }

        void BridaNia.Model.UI.IWidgetSignature.SetTranslationBehavior(string id, TranslationBehavior behavior)
        {
            // Forwards to CreateOrUpdateTranslationBehavior, the object's name for this operation.
            CreateOrUpdateTranslationBehavior(id, behavior);
        }

        public sealed override AbstractReferenceWidgetKind AbstractReferenceWidgetKind
        {
            // Sealing keeps AbstractReferenceWidgetKind tied to AbstractReferenceWebWidgetKind for
            // every subclass.
            get { return this.AbstractReferenceWebWidgetKind; }
        }

        protected AbstractReferenceWebWidget(AbstractObject parent) : base(parent)
        {
            // Releasing in finally guarantees the write lock is freed even when the try block
            // fails.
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
        /// Key-based construction skips the write lock and relies on the base.
        /// </summary>
        protected AbstractReferenceWebWidget(BridaNia.ObjectKeys.ObjectKey key) : base(key) { }

        protected internal AbstractReferenceWebWidget(AbstractObject parent, BridaNia.ObjectKeys.ObjectKey key) : base(parent, key)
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
        /// Undo deserialization passes the reader to the base with no locking at this level.
        /// </summary>
        protected AbstractReferenceWebWidget(ServiceStudio.Undo.IUndoDeserializer reader) : base(reader) { }
    }

    partial class AbstractReferenceWebWidget
    {
        protected class AbstractReferenceWebWidgetScopeCache : AbstractReferenceWidgetScopeCache
        {
            /// <summary>
            /// Owner held by the base cache, cast to this class.
            /// </summary>
            AbstractReferenceWebWidget Owner => (AbstractReferenceWebWidget)owner;

            public AbstractReferenceWebWidgetScopeCache(AbstractReferenceWebWidget owner) : base(owner) { }

            /// <summary>
            /// Only the base entries are added; this level contributes none.
            /// </summary>
            protected override void AddEntries() { base.AddEntries(); }
        }

        protected class AbstractReferenceWebWidgetScopeEntry : AbstractReferenceWidgetScopeEntry
        {
            AbstractReferenceWebWidget Owner => (AbstractReferenceWebWidget)OwnerObject;

            /// <summary>
            /// Passes parent entry, context and owner through to the base entry.
            /// </summary>
            public AbstractReferenceWebWidgetScopeEntry(ServiceStudio.Scope.ScopeEntry parent, AbstractObject context, AbstractReferenceWebWidget owner) : base(parent, context, owner) { }
        }
    }
}
