/*
 * Gives a reference radio group read-only access to radio group data by implementing
 * IRadioGroupSignature on top of ReferenceCustomWidget. Each getter reads the matching static
 * property definition from RadioGroupDescriptor, and the children come from the single content
 * placeholder. The nested Kind singleton creates instances by key when loading or merging, and
 * links this class to that descriptor.
 */
using System.Collections.Generic;
using System.Linq;
using ServiceStudio.Model;
using static ServiceStudio.Model.NRWebWidgets;
using ServiceStudio.PluginAPI.Descriptors;
using ServiceStudio.PluginAPI.Model.UI;
using ServiceStudio.Undo;
using BridaNia.MetaModel.ModelFeatures;
using BridaNia.ObjectKeys;
using BridaNia.Model;
using BridaNia.Model.UI;
using BridaNia.Model.UI.Mobile;
using BridaNia.Model.UI.Mobile.Widgets;

namespace ServiceStudio.Plugin.NRWidgets
{
    internal sealed class ReferenceRadioGroup : ReferenceCustomWidget,
        IRadioGroupSignature
    {
        /// <summary>
        /// Used only by Kind for loading and merging; it passes a null second argument to the base.
        /// </summary>
        private ReferenceRadioGroup(ObjectKey key): base(key, null) {}

        public ReferenceRadioGroup(IUndoDeserializer reader) : base(reader)
        {
        }

        BridaNia.Model.IExpression IRadioGroupSignature.Variable
        {
            get { return (BridaNia.Model.IExpression)RadioGroupDescriptor.VariableProperty.GetExpression(this); }
        }

        BridaNia.Model.IExpression IRadioGroupSignature.Mandatory
        {
            get { return (BridaNia.Model.IExpression)RadioGroupDescriptor.MandatoryProperty.GetExpression(this); }
        }

        BridaNia.Model.IExpression IRadioGroupSignature.Enabled
        {
            get { return (BridaNia.Model.IExpression)RadioGroupDescriptor.EnabledProperty.GetExpression(this); }
        }

        BridaNia.Model.IExpression IRadioGroupSignature.Style
        {
            get { return (BridaNia.Model.IExpression)RadioGroupDescriptor.StyleProperty.GetExpression(this); }
        }

        /// <summary>
        /// Single() throws unless exactly one placeholder exists; RadioGroupDescriptor declares
        /// only the content placeholder.
        /// </summary>
        private IContentSignature GetContent()
        {
            return (IContent)((ICustomWidget)this).Placeholders.Single();
        }

        IEnumerable<IMobileWidgetSignature> IRadioGroupSignature.Widgets
        {
            get { return GetContent().Widgets; }
        }

        IEnumerable<IExtendedPropertySignature> IRadioGroupSignature.ExtendedProperties
        {
            get { return ExtendedPropertiesSequence; }
        }

        protected override AbstractObjectKind ConcreteKind
        {
            get { return Kind.Instance; }
        }

        public new class Kind : ReferenceCustomWidget.Kind
        {
            public static readonly Kind Instance = new Kind();

            public Kind()
            {
            }

            /// <summary>
            /// Reports the radio button model feature; no separate radio group feature is used.
            /// </summary>
            public override ModelFeature ModelFeature
            {
                get { return ModelFeatures.RadioButtonWidget; }
            }

            protected override AbstractObject CreateInstanceFromLoader(ObjectKey key)
            {
                return new ReferenceRadioGroup(key);
            }

            protected override AbstractObject CreateInstanceOnMerge(ObjectKey key)
            {
                return new ReferenceRadioGroup(key);
            }

            protected override string ConcreteClassTagName
            {
                get { return "BridaNia.Plugin.NRWidgets.ReferenceRadioGroup"; }
            }

            public override CustomObjectDescriptor Descriptor
            {
                // Links this kind to the shared RadioGroupDescriptor instance, whose static
                // properties the getters above read.
                get { return CustomObjectDescriptor<RadioGroupDescriptor>.Instance; }
            }
        }
    }
}
