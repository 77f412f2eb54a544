/*
 * Decides where a web widget may be placed, once against a candidate parent kind
 * (BaseIsAllowedInKind) and once against a concrete parent object (IsAllowedIn). Both checks apply
 * the same order: the block-only rule, then reactive email, then traditional email, then the
 * email-only rule. The four virtual flags at the end drive every decision and default to false, so
 * unmodified widgets are allowed anywhere the base rules permit.
 */
using BridaNia.Model.Implementation.Enumerations;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using ServiceStudio.Common.FeatureManagement;
using ServiceStudio.Import;
using ServiceStudio.Model.Interfaces;
using System;

namespace ServiceStudio.Model
{
    /// <summary>
    /// Kind for web widgets
    /// </summary>
    public abstract class AbstractWebWidgetKind : AbstractReferenceableWidgetKind
    {
        /// <summary>
        /// Empty by default; subclasses override this to offer kind conversions.
        /// </summary>
        public virtual global::System.Collections.Generic.IEnumerable<global::ServiceStudio.Import.IKindConversion> Conversions => global::System.Linq.Enumerable.Empty<global::ServiceStudio.Import.IKindConversion>();
        public override bool IsAllowedInKind(AbstractObjectKind parentKind)
        {
            return BaseIsAllowedInKind(parentKind);
        }

        protected sealed override bool BaseIsAllowedInKind(AbstractObjectKind parentKind)
        {
            var isInContent = parentKind is ICommonContentNodeKind;

            // Parents that are not content nodes are not restricted by the web widget flags, so
            // any such kind is accepted.
            if (!isInContent)
            {
                return true;
            }

            var isInvalidDestination = OnlyAllowedInBlocks && !(parentKind is IWebBlockKind);

            if (isInvalidDestination)
            {
                return false;
            }

            // Reactive email screens are checked before traditional ones and use only
            // AllowedInReactiveEmails. For example, a widget with OnlyAllowedInEmail true under
            // any other content node falls through to the final line and is rejected.
            if (parentKind == NRNodes.AbstractWebContentNodeKind<NRNodes.EmailScreen.Kind>.Instance)
            {
                return (AllowedInReactiveEmails);
            }

            if (parentKind == Nodes.AbstractWebContentNodeKind<Nodes.EmailScreen.Kind>.Instance)
            {
                return (!NotAllowedInEmail);
            }

            return (!OnlyAllowedInEmail);
        }

        public override bool IsAllowedIn(AbstractObject parent)
        {
            // A rejection by the base rules ends the check before any web widget rule is applied.
            if (!base.IsAllowedIn(parent))
            {
                return false;
            }

            var webWidget = parent as AbstractWebWidget;

            if (webWidget != null && !webWidget.AllowsChildKind(this))
            {
                return false;
            }

            // When the parent is a widget, that widget must accept this kind, and block or email
            // membership is read from its Owner rather than from the widget itself.
            var isInBlock = webWidget == null ? parent is IWebBlock : webWidget.Owner is IWebBlock;

            if (OnlyAllowedInBlocks && !isInBlock)
            {
                return false;
            }

            var isInReactiveEmail = webWidget == null ? parent is NRNodes.EmailScreen : webWidget.Owner is NRNodes.EmailScreen;

            if (isInReactiveEmail)
            {
                return AllowedInReactiveEmails;
            }

            var isInEmail = webWidget == null ? parent is Nodes.EmailScreen : webWidget.Owner is Nodes.EmailScreen;

            if (isInEmail)
            {
                return !NotAllowedInEmail;
            }

            return !OnlyAllowedInEmail;
        }

        protected override void SetAdditionalData
        (
            AbstractObject self,
            Action<IImportAdditionalData> additionalDataSetter,
            bool forReference
        )
        {
            base.SetAdditionalData(self, additionalDataSetter, forReference);

            // Origin data is added after the base data, and only when the traditional-to-reactive
            // migration feature is enabled.
            if (FeaturesProvider.Values.EnableTraditionalToReactiveMigration)
            {
                additionalDataSetter(new ObjectOriginAdditionalData(self));
            }
        }

        /// <summary>
        /// When defined to true, the widget is not allowed in a email.
        /// </summary>
        public virtual bool NotAllowedInEmail => false;

        /// <summary>
        /// When defined to true, the widget is ONLY allowed in a email.
        /// </summary>
        public virtual bool OnlyAllowedInEmail => false;

        /// <summary>
        /// When defined to true, the widget is ONLY allowed in widget blocks.
        /// </summary>
        public virtual bool OnlyAllowedInBlocks => false;

        /// <summary>
        /// When defined to true, allows the widget to work in reactive emails.
        /// </summary>
        public virtual bool AllowedInReactiveEmails => false;
    }
}
