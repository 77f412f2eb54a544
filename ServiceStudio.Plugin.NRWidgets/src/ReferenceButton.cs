/*
 * Presents a referenced button widget as a read-only IButtonSignature, whose confirmation message,
 * enabled, default flag and style are read through ButtonDescriptor's static properties. Child
 * widgets come from the widget's single content placeholder and extended properties from the base
 * sequence. There are no setters and no public parent constructor, so instances come only from the
 * nested Kind during load or merge, or from undo data.
 */
using System.Linq;
using BridaNia.ObjectKeys;
using ServiceStudio.Model;
using static ServiceStudio.Model.NRWebWidgets;
using ServiceStudio.PluginAPI.Descriptors;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.PluginAPI.Model.UI;
using ServiceStudio.Undo;
using BridaNia.Model;
using BridaNia.Model.UI;

namespace ServiceStudio.Plugin.NRWidgets
{
    internal sealed class ReferenceButton: ReferenceCustomWidget, IButtonSignature
    {
        /// <summary>
        /// Key-only constructor reserved for the Kind factory; it passes null as the second base
        /// argument.
        /// </summary>
        private ReferenceButton(ObjectKey key) : base(key, null)
        {
        }

        public ReferenceButton(IUndoDeserializer reader) : base(reader)
        {
        }

        BridaNia.Model.IExpression IButtonSignature.ConfirmationMessage => (BridaNia.Model.IExpression)ButtonDescriptor.ConfirmationMessageProperty
            .GetExpression(this);

        BridaNia.Model.IExpression IButtonSignature.Enabled => (BridaNia.Model.IExpression)ButtonDescriptor.EnabledProperty.GetExpression(this);

        /// <summary>
        /// IsDefault is read as a plain bool value rather than as an expression like the other
        /// properties.
        /// </summary>
        bool IButtonSignature.IsDefault => ButtonDescriptor.IsDefaultProperty.GetValue(this);

        BridaNia.Model.IExpression IButtonSignature.Style => (BridaNia.Model.IExpression)ButtonDescriptor.StyleProperty.GetExpression(this);

        /// <summary>
        /// Single throws unless exactly one placeholder exists, and the cast throws if it is not an
        /// IContent; Widgets depends on both.
        /// </summary>
        private BridaNia.Model.UI.Mobile.IContentSignature GetContent()
        {
            return (BridaNia.Model.UI.Mobile.IContent)((ICustomWidget)this).Placeholders.Single();
        }

        System.Collections.Generic.IEnumerable<BridaNia.Model.UI.Mobile.Widgets.IMobileWidgetSignature>
            IButtonSignature.Widgets => GetContent().Widgets;

        System.Collections.Generic.IEnumerable<IExtendedPropertySignature> IButtonSignature.ExtendedProperties =>
            ExtendedPropertiesSequence;

        protected override AbstractObjectKind ConcreteKind => Kind.Instance;

        #region Kind

        /// <summary>
        /// Kind for the reference button, bound to the ButtonDescriptor singleton; it overrides no
        /// CreateInstanceInParent here.
        /// </summary>
        public new class Kind: ReferenceCustomWidget.Kind
        {
            /// <summary>
            /// Load and merge both rebuild through the private key-only constructor.
            /// </summary>
            protected override AbstractObject CreateInstanceFromLoader(ObjectKey key)
            {
                return new ReferenceButton(key);
            }

            protected override AbstractObject CreateInstanceOnMerge(ObjectKey key)
            {
                return new ReferenceButton(key);
            }

            protected override string ConcreteClassTagName => "BridaNia.Plugin.NRWidgets.ReferenceButton";

            public override CustomObjectDescriptor Descriptor =>
                CustomObjectDescriptor<ButtonDescriptor>.Instance;

            public static readonly Kind Instance = new Kind();
        }

        #endregion
    }
}
