/*
 * Presents a referenced button group as a read-only IButtonGroupSignature, reading its variable,
 * mandatory, enabled and style expressions from ButtonGroupDescriptor's static properties. Child
 * widgets come from the widget's single content placeholder and extended properties from the base
 * sequence. Instances are made only by the nested Kind on load or merge, or from undo data, and no
 * member here writes a value.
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
    internal sealed class ReferenceButtonGroup: ReferenceCustomWidget, IButtonGroupSignature
    {
        /// <summary>
        /// Key-only constructor reserved for the Kind factory; it passes null as the second base
        /// argument.
        /// </summary>
        private ReferenceButtonGroup(ObjectKey key) : base(key, null)
        {
        }

        public ReferenceButtonGroup(IUndoDeserializer reader) : base(reader)
        {
        }

        BridaNia.Model.IExpression IButtonGroupSignature.Variable => (BridaNia.Model.IExpression)ButtonGroupDescriptor.VariableProperty.GetExpression(this);

        /// <summary>
        /// Mandatory is read as an expression, the same way as Variable, Enabled and Style.
        /// </summary>
        BridaNia.Model.IExpression IButtonGroupSignature.Mandatory => (BridaNia.Model.IExpression)ButtonGroupDescriptor.MandatoryProperty.GetExpression(this);

        BridaNia.Model.IExpression IButtonGroupSignature.Enabled => (BridaNia.Model.IExpression)ButtonGroupDescriptor.EnabledProperty.GetExpression(this);

        BridaNia.Model.IExpression IButtonGroupSignature.Style => (BridaNia.Model.IExpression)ButtonGroupDescriptor.StyleProperty.GetExpression(this);

        /// <summary>
        /// Throws if the widget does not have exactly one placeholder, or if that placeholder is
        /// not an IContent.
        /// </summary>
        private BridaNia.Model.UI.Mobile.IContentSignature GetContent()
        {
            return (BridaNia.Model.UI.Mobile.IContent)((ICustomWidget)this).Placeholders.Single();
        }

        System.Collections.Generic.IEnumerable<BridaNia.Model.UI.Mobile.Widgets.IMobileWidgetSignature>
            IButtonGroupSignature.Widgets => GetContent().Widgets;

        System.Collections.Generic.IEnumerable<IExtendedPropertySignature> IButtonGroupSignature.ExtendedProperties =>
            ExtendedPropertiesSequence;

        protected override AbstractObjectKind ConcreteKind => Kind.Instance;

        #region Kind

        /// <summary>
        /// Kind for the reference button group, bound to ButtonGroupDescriptor; load and merge both
        /// use the key-only constructor.
        /// </summary>
        public new class Kind: ReferenceCustomWidget.Kind
        {
            protected override AbstractObject CreateInstanceFromLoader(ObjectKey key)
            {
                return new ReferenceButtonGroup(key);
            }

            protected override AbstractObject CreateInstanceOnMerge(ObjectKey key)
            {
                return new ReferenceButtonGroup(key);
            }

            /// <summary>
            /// Tag name identifying this concrete reference class.
            /// </summary>
            protected override string ConcreteClassTagName => "BridaNia.Plugin.NRWidgets.ReferenceButtonGroup";

            public override CustomObjectDescriptor Descriptor =>
                CustomObjectDescriptor<ButtonGroupDescriptor>.Instance;

            public static readonly Kind Instance = new Kind();
        }

        #endregion
    }
}
