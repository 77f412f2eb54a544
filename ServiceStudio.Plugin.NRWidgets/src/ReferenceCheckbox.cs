/*
 * Presents a referenced checkbox as a read-only ICheckboxSignature, reading its variable, enabled
 * and style expressions from CheckboxDescriptor and its extended properties from the base
 * sequence. It exposes no placeholder content and no events. Checkbox's Kind names this Kind as
 * its reference kind, and both share the CheckboxDescriptor singleton. Instances come only from
 * this Kind on load or merge, or from undo data.
 */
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
    internal sealed class ReferenceCheckbox: ReferenceCustomWidget, ICheckboxSignature
    {
        private ReferenceCheckbox(ObjectKey key) : base(key, null)
        {
        }

        public ReferenceCheckbox(IUndoDeserializer reader) : base(reader)
        {
        }

        /// <summary>
        /// Reads the same VariableProperty that Checkbox writes through SetVariable.
        /// </summary>
        BridaNia.Model.IExpression ICheckboxSignature.Variable => (BridaNia.Model.IExpression)CheckboxDescriptor.VariableProperty.GetExpression(this);

        BridaNia.Model.IExpression ICheckboxSignature.Enabled => (BridaNia.Model.IExpression)CheckboxDescriptor.EnabledProperty.GetExpression(this);

        BridaNia.Model.IExpression ICheckboxSignature.Style => (BridaNia.Model.IExpression)CheckboxDescriptor.StyleProperty.GetExpression(this);

        System.Collections.Generic.IEnumerable<IExtendedPropertySignature> ICheckboxSignature.ExtendedProperties =>
            ExtendedPropertiesSequence;

        protected override AbstractObjectKind ConcreteKind => Kind.Instance;

        #region Kind

        /// <summary>
        /// Kind for the reference checkbox; load and merge both build through the private key-only
        /// constructor, and no CreateInstanceInParent is overridden here.
        /// </summary>
        public new class Kind: ReferenceCustomWidget.Kind
        {
            protected override AbstractObject CreateInstanceFromLoader(ObjectKey key)
            {
                return new ReferenceCheckbox(key);
            }

            protected override AbstractObject CreateInstanceOnMerge(ObjectKey key)
            {
                return new ReferenceCheckbox(key);
            }

            protected override string ConcreteClassTagName => "BridaNia.Plugin.NRWidgets.ReferenceCheckbox";

            public override CustomObjectDescriptor Descriptor =>
                CustomObjectDescriptor<CheckboxDescriptor>.Instance;

            public static readonly Kind Instance = new Kind();
        }

        #endregion
    }
}
