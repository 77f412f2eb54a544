/*
 * Presents a referenced button group item as a read-only IButtonGroupItemSignature: value, enabled
 * and style expressions read from ButtonGroupItemDescriptor, child widgets from the single content
 * placeholder, and extended properties from the base sequence. ButtonGroupItem's Kind names this
 * type's Kind as its reference kind, and both kinds share the ButtonGroupItemDescriptor singleton.
 * Instances come only from the nested Kind on load or merge, or from undo data.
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
    internal sealed class ReferenceButtonGroupItem: ReferenceCustomWidget, IButtonGroupItemSignature
    {
        private ReferenceButtonGroupItem(ObjectKey key) : base(key, null)
        {
        }

        /// <summary>
        /// Restores the reference item from undo data through the base reader constructor.
        /// </summary>
        public ReferenceButtonGroupItem(IUndoDeserializer reader) : base(reader)
        {
        }

        /// <summary>
        /// Reads the same ValueProperty that ButtonGroupItem writes, cast to the model expression
        /// type.
        /// </summary>
        BridaNia.Model.IExpression IButtonGroupItemSignature.Value => (BridaNia.Model.IExpression)ButtonGroupItemDescriptor.ValueProperty.GetExpression(this);

        BridaNia.Model.IExpression IButtonGroupItemSignature.Enabled => (BridaNia.Model.IExpression)ButtonGroupItemDescriptor.EnabledProperty.GetExpression(this);

        BridaNia.Model.IExpression IButtonGroupItemSignature.Style => (BridaNia.Model.IExpression)ButtonGroupItemDescriptor.StyleProperty.GetExpression(this);

        /// <summary>
        /// Single throws unless there is exactly one placeholder, and the cast throws if it is not
        /// an IContent.
        /// </summary>
        private BridaNia.Model.UI.Mobile.IContentSignature GetContent()
        {
            return (BridaNia.Model.UI.Mobile.IContent)((ICustomWidget)this).Placeholders.Single();
        }

        System.Collections.Generic.IEnumerable<BridaNia.Model.UI.Mobile.Widgets.IMobileWidgetSignature>
            IButtonGroupItemSignature.Widgets => GetContent().Widgets;

        System.Collections.Generic.IEnumerable<IExtendedPropertySignature>
            IButtonGroupItemSignature.ExtendedProperties =>
            ExtendedPropertiesSequence;

        protected override AbstractObjectKind ConcreteKind => Kind.Instance;

        #region Kind

        /// <summary>
        /// Kind bound to the ButtonGroupItemDescriptor singleton; load and merge both use the
        /// private key-only constructor.
        /// </summary>
        public new class Kind: ReferenceCustomWidget.Kind
        {
            protected override AbstractObject CreateInstanceFromLoader(ObjectKey key)
            {
                return new ReferenceButtonGroupItem(key);
            }

            protected override AbstractObject CreateInstanceOnMerge(ObjectKey key)
            {
                return new ReferenceButtonGroupItem(key);
            }

            protected override string ConcreteClassTagName => "BridaNia.Plugin.NRWidgets.ReferenceButtonGroupItem";

            public override CustomObjectDescriptor Descriptor =>
                CustomObjectDescriptor<ButtonGroupItemDescriptor>.Instance;

            public static readonly Kind Instance = new Kind();
        }

        #endregion
    }
}
