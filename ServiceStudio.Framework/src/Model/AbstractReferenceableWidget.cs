/*
 * Forms the level of the non-reference widget hierarchy that can be referenced. It adapts the
 * object to the platform's IWidget and IWidgetSignature interfaces. Metadata is exposed as a
 * sequence of IMetadata built over the object's AbstractMetadata collection, with each element
 * passed through unchanged. Each read of that property creates a new wrapper whose delegate reads
 * Metadata only when invoked. New metadata is created through the model factory with this widget
 * as the first argument. As at the other levels, the abstract kind feeds a sealed kind override,
 * and parent-based construction locks after the base runs.
 */
using BridaNia.Model;
using BridaNia.Model.Enumerations;
using BridaNia.Model.UI;

namespace ServiceStudio.Model
{
    /* AbstractReferenceableWidget ------------------------------------------------- */
    public abstract partial class AbstractReferenceableWidget : AbstractNonReferenceWidget, BridaNia.Model.UI.IWidget, BridaNia.Model.IObject, BridaNia.Model.IObjectSignature, BridaNia.Model.UI.IWidgetSignature, ServiceStudio.Model.Interfaces.IReferenceableElement, ServiceStudio.Model.Interfaces.IObject, ServiceStudio.Undo.ITrackableObject, ServiceStudio.Serialization.ISSSerializable, ServiceStudio.WeakReferences.IObjectWithIdentifier, ServiceStudio.Serialization.IXmlSerializable, ServiceStudio.Commands.ICommandTarget, ServiceStudio.Import.IImportTarget, ServiceStudio.CopyPaste.IPasteTarget, ServiceStudio.DragDrop.IDropTarget, ServiceStudio.DragDrop.IDraggableObject, ServiceStudio.PluginAPI.DragDrop.IDraggableType, ServiceStudio.PluginAPI.Commands.ICustomCommandTarget
    {
        /// <summary>
        /// Subclasses implement this kind, and the sealed AbstractNonReferenceWidgetKind returns
        /// it.
        /// </summary>
        public abstract global::ServiceStudio.Model.AbstractReferenceableWidgetKind AbstractReferenceableWidgetKind { get; }
        /* IWidget ----------------------------------------------------------------- */

        // Proxied explicitly due to covariance issue
        ISequence<IMetadata> IWidget.Metadata => new API.SequenceOfModelObjects<IMetadata, AbstractMetadata>(() => Metadata, c => c);

        T IWidget.CreateMetadata<T>(string name, string managedBy)
        {
            // Passes this widget first, null second, then the name and managedBy to
            // ModelFactory.Create, which builds the metadata of type T.
            return API.ModelFactory.Create<T>(this, null, name, managedBy);
        }

        /* IWidgetSignature ----------------------------------------------------------------- */

        // Proxied explicitly due to covariance issue
        System.Collections.Generic.IEnumerable<ITextResource> IWidgetSignature.TextResources
        {
            // A null TextResources or Resources becomes an empty sequence for interface callers.
            get { return this.TextResources?.Resources ?? System.Linq.Enumerable.Empty<ITextResource>(); }
        }

        void IWidgetSignature.CreateOrUpdateTranslation(Culture culture, string id, string value)
        {
            // ToCultureInfo bridges the model Culture to the CultureInfo overload, and the id and
            // value pass through unchanged.
            CreateOrUpdateTranslation(culture.ToCultureInfo(), id, value);
        }

        void IWidgetSignature.SetTranslationBehavior(string id, TranslationBehavior behavior)
        {
            // The interface name maps onto CreateOrUpdateTranslationBehavior with the same id and
            // behavior.
            CreateOrUpdateTranslationBehavior(id, behavior);
        }

        public sealed override AbstractNonReferenceWidgetKind AbstractNonReferenceWidgetKind
        {
            // Sealing ties the non-reference widget kind to AbstractReferenceableWidgetKind for
            // every subclass.
            get { return this.AbstractReferenceableWidgetKind; }
        }

        protected AbstractReferenceableWidget(AbstractObject parent) : base(parent)
        {
            // Lock and unlock are paired through finally, so the write lock cannot stay held if
            // the try block throws.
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
        /// Key-only construction relies on the base and takes no write lock here.
        /// </summary>
        protected AbstractReferenceableWidget(BridaNia.ObjectKeys.ObjectKey key) : base(key) { }

        protected internal AbstractReferenceableWidget(AbstractObject parent, BridaNia.ObjectKeys.ObjectKey key) : base(parent, key)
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
        /// Undo deserialization goes through the base reader constructor with no locking at this
        /// level.
        /// </summary>
        protected AbstractReferenceableWidget(ServiceStudio.Undo.IUndoDeserializer reader) : base(reader) { }
    }

    partial class AbstractReferenceableWidget
    {
        protected class AbstractReferenceableWidgetScopeCache : AbstractNonReferenceWidgetScopeCache
        {
            /// <summary>
            /// Base cache owner, cast to this class.
            /// </summary>
            AbstractReferenceableWidget Owner => (AbstractReferenceableWidget)owner;

            public AbstractReferenceableWidgetScopeCache(AbstractReferenceableWidget owner) : base(owner) { }

            /// <summary>
            /// Only the base cache's entries are added.
            /// </summary>
            protected override void AddEntries() { base.AddEntries(); }
        }

        protected class AbstractReferenceableWidgetScopeEntry : AbstractNonReferenceWidgetScopeEntry
        {
            AbstractReferenceableWidget Owner => (AbstractReferenceableWidget)OwnerObject;

            /// <summary>
            /// The parent entry, context and owner are handed to the base entry as given.
            /// </summary>
            public AbstractReferenceableWidgetScopeEntry(ServiceStudio.Scope.ScopeEntry parent, AbstractObject context, AbstractReferenceableWidget owner) : base(parent, context, owner) { }
        }
    }
}
