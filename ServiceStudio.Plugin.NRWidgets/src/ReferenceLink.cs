/*
 * Provides the read-only counterpart of the link widget: it implements only ILinkSignature, so it
 * exposes the confirmation message, enabled and style expressions, child widgets and extended
 * properties, but no setters or creation methods. Its values are read from the same LinkDescriptor
 * properties the editable Link uses, so both expose identical data. The nested Kind singleton
 * creates instances during loading and merging.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ServiceStudio.Model;
using static ServiceStudio.Model.NRWebWidgets;
using ServiceStudio.PluginAPI.Descriptors;
using ServiceStudio.PluginAPI.Model.UI;
using ServiceStudio.Undo;
using BridaNia.Model;
using BridaNia.Model.UI;
using BridaNia.Model.UI.Mobile;
using BridaNia.Model.UI.Mobile.Widgets;
using BridaNia.ObjectKeys;

namespace ServiceStudio.Plugin.NRWidgets
{
    internal sealed class ReferenceLink : ReferenceCustomWidget, ILinkSignature
    {
        /// <summary>
        /// Key-only constructor used by Kind; unlike Link there is no public constructor taking a
        /// parent and name.
        /// </summary>
        private ReferenceLink(ObjectKey key) : base(key, null) { }
        public ReferenceLink(IUndoDeserializer reader) : base(reader) { }

        BridaNia.Model.IExpression ILinkSignature.ConfirmationMessage { get { return (BridaNia.Model.IExpression)LinkDescriptor.ConfirmationMessageProperty.GetExpression(this); } }
        BridaNia.Model.IExpression ILinkSignature.Enabled { get { return (BridaNia.Model.IExpression)LinkDescriptor.EnabledProperty.GetExpression(this); } }
        BridaNia.Model.IExpression ILinkSignature.Style { get { return (BridaNia.Model.IExpression)LinkDescriptor.StyleProperty.GetExpression(this); } }

        /// <summary>
        /// Casts the single placeholder to IContent but returns it as IContentSignature, exposing
        /// only its read side; Single() throws unless exactly one placeholder exists.
        /// </summary>
        private BridaNia.Model.UI.Mobile.IContentSignature GetContent() { return ((BridaNia.Model.UI.Mobile.IContent)((ICustomWidget)this).Placeholders.Single()); }
        IEnumerable<IMobileWidgetSignature> ILinkSignature.Widgets { get { return GetContent().Widgets; } }
        IEnumerable<IExtendedPropertySignature> ILinkSignature.ExtendedProperties { get { return ExtendedPropertiesSequence; } }

        protected override AbstractObjectKind ConcreteKind { get { return Kind.Instance; } }

        #region ReferenceLink.Kind

        public class Kind : ReferenceCustomWidget.Kind
        {
            protected override AbstractObject CreateInstanceFromLoader(ObjectKey key) { return new ReferenceLink(key); }
            protected override AbstractObject CreateInstanceOnMerge(ObjectKey key) { return new ReferenceLink(key); }

            protected override String ConcreteClassTagName { get { return "BridaNia.Plugin.NRWidgets.ReferenceLink"; } }
            /// <summary>
            /// Reports the same LinkDescriptor as Link's kind, which is why the getters above read
            /// the same properties.
            /// </summary>
            public override CustomObjectDescriptor Descriptor { get { return CustomObjectDescriptor<LinkDescriptor>.Instance; } }

            public static readonly Kind Instance = new Kind();
        }

        #endregion ReferenceLink.Kind
    }
}
