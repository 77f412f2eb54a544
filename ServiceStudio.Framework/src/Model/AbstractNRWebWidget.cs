/*
 * Adapts web widgets that sit on the NR base class to the external IWidget and IWidgetSignature
 * interfaces by forwarding each explicit interface member to the class's own metadata, translation
 * and text-resource members. Subclasses supply their kind through AbstractNRWebWidgetKind, which
 * the sealed AbstractWebWidgetKind override returns. The nested scope cache and scope entry add
 * nothing to their base classes beyond an owner typed as this class.
 */
using System.Collections.Generic;
using System.Linq;
using ServiceStudio.Commands;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.Model.API;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Undo;
using BridaNia.Internal.Db;
using ServiceStudio.Verify;
using BridaNia.Model;
using BridaNia.Model.Enumerations;
using BridaNia.Model.Types;
using BridaNia.Model.UI;
using BridaNia.Model.UI.Mobile;
using BridaNia.Model.UI.Mobile.Widgets;
using BridaNia.ObjectKeys;
using ServiceStudio.Serialization;
using ServiceStudio.WeakReferences;
using BridaNia.RuntimeCommon;

namespace ServiceStudio.Model
{
    /// <summary>
    /// This is the abstract class for widgets defined in the NR base class
    /// For widgets defined in HWF use AbstractWebWidget directly.
    /// </summary>
    public abstract partial class AbstractNRWebWidget : AbstractWebWidget, global::BridaNia.Model.UI.IWidget
    {
        #region IWidget Implementations

        /// <summary>
        /// Each read of this property builds a new sequence wrapper over a delegate, so callers see
        /// the current Metadata collection, with each item passed through unchanged by the identity
        /// conversion.
        /// </summary>
        ISequence<IMetadata> global::BridaNia.Model.UI.IWidget.Metadata => new SequenceOfModelObjects<IMetadata, AbstractMetadata>(() => Metadata, c => c);
    
        T global::BridaNia.Model.UI.IWidget.CreateMetadata<T>(string name, string managedBy)
        {
            // The new metadata object is created with this widget as the first argument to the
            // factory, together with the caller's name and managedBy values.
            return ModelFactory.Create<T>(this, null, name, managedBy);
        }
        
        /// <summary>
        /// When no text resources exist, this yields an empty sequence, so interface callers can
        /// enumerate the result without a null check.
        /// </summary>
        IEnumerable<ITextResource> IWidgetSignature.TextResources => TextResources?.Resources ?? Enumerable.Empty<ITextResource>();

        void IWidgetSignature.CreateOrUpdateTranslation(Culture culture, string id, string value)
        {
            // The interface's Culture value is converted to a CultureInfo before it reaches the
            // class's own translation method.
            CreateOrUpdateTranslation(culture.ToCultureInfo(), id, value);
        }
        void IWidgetSignature.SetTranslationBehavior(string id, TranslationBehavior behavior)
        {
            CreateOrUpdateTranslationBehavior(id, behavior);
        }
        #endregion

        public abstract AbstractNRWebWidgetKind AbstractNRWebWidgetKind { get; }

        /// <summary>
        /// Sealed so that subclasses can only supply their kind through AbstractNRWebWidgetKind,
        /// and both properties always return the same object.
        /// </summary>
        public sealed override AbstractWebWidgetKind AbstractWebWidgetKind
        {
            get { return AbstractNRWebWidgetKind; }
        }

#region Constructors
        protected AbstractNRWebWidget(AbstractObject parent) : 
            base(parent)
        {
            // The write lock is released in the finally block even if the body throws.
            EnterWriteLock();
            try 
			{
                
			}
            finally
            {
                ExitWriteLock();
            }
        }

        protected AbstractNRWebWidget(ObjectKey key) :
            base(key)
        {
        }

        internal protected AbstractNRWebWidget(AbstractObject parent, ObjectKey key) :
            base(parent, key) 
        {
            EnterWriteLock();
            try {
            
            }
            finally
            {
                ExitWriteLock();
            }

        }
#endregion

#region Serialization
        protected AbstractNRWebWidget(IUndoDeserializer reader) :
            base(reader)
        {
        }
#endregion

#region Scope Cache classes
        protected class AbstractNRWebWidgetScopeCache : AbstractWebWidgetScopeCache
        {
            private AbstractNRWebWidget Owner
            {
                // The cast matches the constructor, which only accepts an AbstractNRWebWidget as
                // owner.
                get { return (AbstractNRWebWidget)owner; }
            }

            public AbstractNRWebWidgetScopeCache(AbstractNRWebWidget owner) : base(owner)
            {
            }

            protected override void AddEntries()
            {
                // Contributes no scope entries beyond those the base cache adds.
                base.AddEntries();
            }
        }

        protected class AbstractNRWebWidgetScopeEntry : AbstractWebWidgetScopeEntry
        {
            private AbstractNRWebWidget Owner
            {
                get { return (AbstractNRWebWidget)OwnerObject; }
            }

            public AbstractNRWebWidgetScopeEntry(global::ServiceStudio.Scope.ScopeEntry parent, AbstractObject context, AbstractNRWebWidget owner)
                : base(parent, context, owner)
            {
            }
        }
#endregion        
    }
}
