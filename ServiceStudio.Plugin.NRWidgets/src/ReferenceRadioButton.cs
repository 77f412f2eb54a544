/*
 * Provides a read-only radio button that exposes only IRadioButtonSignature. Value, Enabled and
 * Style are read through the same RadioButtonDescriptor property objects that RadioButton uses, so
 * both types share one property definition. Child widgets come from the single placeholder, and
 * extended properties come from the base sequence. Its Kind builds instances from a key during
 * load and merge.
 */
using System.Linq;
using System.Collections.Generic;

using BridaNia.Model;
using BridaNia.Model.UI.Mobile;
using BridaNia.Model.UI.Mobile.Widgets;
using BridaNia.ObjectKeys;

using ServiceStudio.Model;
using static ServiceStudio.Model.NRWebWidgets;
using ServiceStudio.PluginAPI.Model.UI;


namespace ServiceStudio.Plugin.NRWidgets
{
    sealed class ReferenceRadioButton : ReferenceCustomWidget,
                                        IRadioButtonSignature
    {
        private ReferenceRadioButton(ObjectKey key)
            : base(key, null)
        {
        }

        public ReferenceRadioButton(Undo.IUndoDeserializer reader)
            : base(reader)
        {
        }


        // *** IRadioButtonSignature INTERFACE ***
        BridaNia.Model.IExpression IRadioButtonSignature.Value => (BridaNia.Model.IExpression)RadioButtonDescriptor.ValueProperty.GetExpression(this);

        /// <summary>
        /// Same lookup as Value, through EnabledProperty; the cast throws if the stored value is
        /// not a BridaNia expression.
        /// </summary>
        BridaNia.Model.IExpression IRadioButtonSignature.Enabled => (BridaNia.Model.IExpression)RadioButtonDescriptor.EnabledProperty.GetExpression(this);

        BridaNia.Model.IExpression IRadioButtonSignature.Style => (BridaNia.Model.IExpression)RadioButtonDescriptor.StyleProperty.GetExpression(this);

        /// <summary>
        /// Single() throws unless there is exactly one placeholder. The result is cast to IContent
        /// and then returned as IContentSignature.
        /// </summary>
        private IContentSignature GetContent()
        {
          return (IContent)((ICustomWidget)this).Placeholders.Single();
        }

        IEnumerable<IMobileWidgetSignature> IRadioButtonSignature.Widgets
        {
          get { return GetContent().Widgets; }  
        }

        /// <summary>
        /// Exposes the base extended property sequence directly.
        /// </summary>
        IEnumerable<IExtendedPropertySignature> IRadioButtonSignature.ExtendedProperties => ExtendedPropertiesSequence;

        protected override AbstractObjectKind ConcreteKind => Kind.Instance;

        public class Kind : ReferenceCustomWidget.Kind
        {
            public static readonly Kind Instance = new Kind();

            public override BridaNia.MetaModel.ModelFeatures.ModelFeature ModelFeature =>
                ModelFeatures.RadioButtonWidget;

            /// <summary>
            /// Loading and merging both go through the private key constructor.
            /// </summary>
            protected override AbstractObject CreateInstanceFromLoader(ObjectKey key)
            {
                return new ReferenceRadioButton(key);
            }

            protected override AbstractObject CreateInstanceOnMerge(ObjectKey key)
            {
                return new ReferenceRadioButton(key);
            }

            protected override string ConcreteClassTagName
            {
                get { return "BridaNia.Plugin.NRWidgets.ReferenceRadioButton"; }
            }

            public override ServiceStudio.PluginAPI.Descriptors.CustomObjectDescriptor Descriptor
            {
                // Shares the radio button descriptor, so reference and concrete objects report the
                // same property definitions.
                get { return ServiceStudio.PluginAPI.Descriptors.CustomObjectDescriptor<RadioButtonDescriptor>.Instance; }
            }
        }
    }
}
