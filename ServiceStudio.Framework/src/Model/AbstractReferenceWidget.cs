/*
 * Holds the behaviour shared by reference widgets. Every instance reports itself as read-only,
 * skipped by validation and hidden from the user. It also computes the merge id from the parent's
 * merge id plus the widget's position, except for placeholder kinds, which use the base
 * computation. ExcludeFromSignature decides whether the widget stays out of the signature: block
 * instances and placeholders always stay in, and a widget inside an if branch that design mode
 * does not show is dropped unless block instances or placeholders sit beneath it. The remaining
 * members forward interface calls, map the kind, lock during parent-based construction and supply
 * typed scope types.
 */
using ServiceStudio.Model.Interfaces;
using System.Collections.Generic;
using System.Linq;
using BridaNia.Model.UI;
using BridaNia.Model.Enumerations;

namespace ServiceStudio.Model
{
    /* AbstractReferenceWidget ------------------------------------------------- */
    public abstract partial class AbstractReferenceWidget : AbstractWidget, BridaNia.Model.UI.IWidgetSignature, BridaNia.Model.IObjectSignature, ServiceStudio.Model.Interfaces.IReferenceElement, ServiceStudio.Model.Interfaces.IObject, ServiceStudio.Undo.ITrackableObject, ServiceStudio.Serialization.ISSSerializable, ServiceStudio.WeakReferences.IObjectWithIdentifier, ServiceStudio.Serialization.IXmlSerializable, ServiceStudio.Commands.ICommandTarget, ServiceStudio.Import.IImportTarget, ServiceStudio.CopyPaste.IPasteTarget, ServiceStudio.DragDrop.IDropTarget, ServiceStudio.DragDrop.IDraggableObject, ServiceStudio.PluginAPI.DragDrop.IDraggableType, ServiceStudio.PluginAPI.Commands.ICustomCommandTarget
    {
        public abstract global::ServiceStudio.Model.AbstractReferenceWidgetKind AbstractReferenceWidgetKind { get; }
        /* IWidgetSignature ----------------------------------------------------------------- */

        // Proxied explicitly due to covariance issue
        IEnumerable<BridaNia.Model.ITextResource> IWidgetSignature.TextResources
        {
            // An absent TextResources or Resources produces an empty sequence, never null.
            get { return this.TextResources?.Resources ?? Enumerable.Empty<BridaNia.Model.ITextResource>(); }
        }

        void IWidgetSignature.CreateOrUpdateTranslation(Culture culture, string id, string value)
        {
            // The model Culture becomes a CultureInfo through ToCultureInfo before the id and
            // value are forwarded.
            CreateOrUpdateTranslation(culture.ToCultureInfo(), id, value);
        }

        void IWidgetSignature.SetTranslationBehavior(string id, TranslationBehavior behavior)
        {
            // Routes the interface call to CreateOrUpdateTranslationBehavior with the same
            // arguments.
            CreateOrUpdateTranslationBehavior(id, behavior);
        }

        protected sealed override ServiceStudio.Hashes.MergeId InnerGetMergeId()
        {
            // A kind implementing IReferencePlaceholderKind takes the base merge id and does not
            // use the position-based scheme below.
            if (this.AbstractObjectKind is IReferencePlaceholderKind)
            {
                return base.InnerGetMergeId();
            }
            // Singleton slots always append 0, and sequence members append their position. For
            // example, with a parent merge id P and a widget whose GetIndexInParentSequence is 2,
            // the result is P with 2 appended, so siblings get distinct ids.
            return GetParent().GetMergeId().Append(this.CollectionMetadata.IsSingleton ? 0 : OrderingExtensions.GetIndexInParentSequence(this));
        }

        public override bool ExcludeFromSignature
        {
            get
            {
                // Block instances and placeholders are always kept in the signature, whatever
                // branch they sit in.
                if (this is IReferenceWebBlockInstance || this is IReferencePlaceholder)
                {
                    return false;
                }
                // Finds the nearest IIfBranchWidget among this widget and its ancestors; null
                // means the widget is not inside an if branch.
                IIfBranchWidget ifBranch = ModelExtensions.FindParentOrSelf<IIfBranchWidget>(this);
                if (ifBranch != null)
                {
                    // The branch's parent must implement IWidgetWithDesignMode or the cast throws.
                    // shownBranch is true for any DesignMode other than False.
                    bool shownBranch = ((IWidgetWithDesignMode)ifBranch.Parent).DesignMode != BridaNia.Model.Implementation.Enumerations.DesignMode.False;
                    // The branch is hidden when its Branch value differs from shownBranch. For
                    // example, DesignMode False gives shownBranch false, so a branch with Branch
                    // true is hidden and goes through the check below.
                    if (ifBranch.Branch != shownBranch)
                    {
                        // A hidden widget is excluded only when no block instance lies under it
                        // and no placeholder lies anywhere under the enclosing branch.
                        return BridaNia.RuntimeCommon.CollectionsExtensions.IsEmpty(ModelExtensions.GetAllChildrenOfType<Interfaces.IWidget>(this).OfType<IReferenceWebBlockInstance>())
                            && BridaNia.RuntimeCommon.CollectionsExtensions.IsEmpty(ModelExtensions.GetAllChildrenOfType<Interfaces.IWidget>(ifBranch.AsAbstractObject).OfType<IReferencePlaceholder>());
                    }
                }
                // Widgets outside an if branch, or in the shown branch, defer to the base rule.
                return base.ExcludeFromSignature;
            }
        }

        public sealed override AbstractWidgetKind AbstractWidgetKind
        {
            // Sealed, so the widget kind is always the reference-widget kind that concrete
            // subclasses supply.
            get { return this.AbstractReferenceWidgetKind; }
        }

        public override bool IsReadOnly
        {
            // Every reference widget reports itself as read-only; subclasses may override again
            // because this is not sealed.
            get { return true; }
        }

        public override bool SkipValidation
        {
            // Validation is skipped for all reference widgets unless a subclass overrides this.
            get { return true; }
        }

        public override bool IsUserVisible
        {
            // Reference widgets report themselves as not visible to the user.
            get { return false; }
        }

        protected AbstractReferenceWidget(AbstractObject parent) : base(parent)
        {
            // The finally block makes sure the write lock taken here is released even on an
            // exception.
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
        /// Construction from a key alone takes no lock.
        /// </summary>
        protected AbstractReferenceWidget(BridaNia.ObjectKeys.ObjectKey key) : base(key) { }

        protected internal AbstractReferenceWidget(AbstractObject parent, BridaNia.ObjectKeys.ObjectKey key) : base(parent, key)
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

        protected AbstractReferenceWidget(ServiceStudio.Undo.IUndoDeserializer reader) : base(reader) { }
    }

    partial class AbstractReferenceWidget
    {
        protected class AbstractReferenceWidgetScopeCache : AbstractWidgetScopeCache
        {
            /// <summary>
            /// Casts the base cache's owner to this class.
            /// </summary>
            AbstractReferenceWidget Owner => (AbstractReferenceWidget)owner;

            public AbstractReferenceWidgetScopeCache(AbstractReferenceWidget owner) : base(owner) { }

            /// <summary>
            /// Adds nothing beyond the base cache's entries.
            /// </summary>
            protected override void AddEntries() { base.AddEntries(); }
        }

        protected class AbstractReferenceWidgetScopeEntry : AbstractWidgetScopeEntry
        {
            AbstractReferenceWidget Owner => (AbstractReferenceWidget)OwnerObject;

            /// <summary>
            /// Parent entry, context and owner go to the base entry as given.
            /// </summary>
            public AbstractReferenceWidgetScopeEntry(ServiceStudio.Scope.ScopeEntry parent, AbstractObject context, AbstractReferenceWidget owner) : base(parent, context, owner) { }
        }
    }
}
