/*
 * Exposes a read-only view of the expression widget through IExpressionSignature alone, reading
 * Value, Example and Style from ExpressionDescriptor properties on this instance and offering its
 * extended properties as an enumerable. Its Kind creates instances only from a key, for loading or
 * merging, and reports the ExpressionDescriptor singleton as its descriptor.
 */
using ServiceStudio.Model;
using ServiceStudio.PluginAPI.Descriptors;
using BridaNia.Model.UI.Mobile;
using System.Collections.Generic;
using ServiceStudio.Undo;
using static ServiceStudio.Model.NRWebWidgets;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.PluginAPI.Model.UI;
using Plugins = BridaNia.Model.Plugins;
using MetaModel = BridaNia.MetaModel;
using BridaNia.Model.UI.Mobile.Widgets;
using BridaNia.ObjectKeys;
using BridaNia.Model;
using BridaNia.Model.UI;
using BridaNia.Model.UI.Mobile.Events;

namespace ServiceStudio.Plugin.NRWidgets
{
    internal sealed class ReferenceExpression: ReferenceCustomWidget, IExpressionSignature
    {
        /// <summary>
        /// Private and used only by Kind's factories; it passes a null descriptor.
        /// </summary>
        private ReferenceExpression(ObjectKey key): base(key, (CustomObjectDescriptor) null)
        {
        }

        public ReferenceExpression(IUndoDeserializer reader): base(reader)
        {
        }

        /// <summary>
        /// Value and Style are read through GetExpression and cast to the model's expression type,
        /// while Example comes back as a string from GetValue.
        /// </summary>
        BridaNia.Model.IExpression IExpressionSignature.Value
            => (BridaNia.Model.IExpression) ExpressionDescriptor.ValueProperty.GetExpression(this);

        string IExpressionSignature.Example {
            get => ExpressionDescriptor.ExampleProperty.GetValue(this);
        }

        BridaNia.Model.IExpression IExpressionSignature.Style
            => (BridaNia.Model.IExpression) ExpressionDescriptor.StyleProperty.GetExpression(this);

        /// <summary>
        /// ExtendedPropertiesSequence is typed here only as an enumerable of signatures.
        /// </summary>
        IEnumerable<IExtendedPropertySignature> IExpressionSignature.ExtendedProperties => ExtendedPropertiesSequence;

        protected override AbstractObjectKind ConcreteKind { get; } = Kind.Instance;

        public new class Kind: ReferenceCustomWidget.Kind
        {
            public static readonly Kind Instance = new Kind();

            protected override AbstractObject CreateInstanceFromLoader(ObjectKey key)
            {
                return new ReferenceExpression(key);
            }

            protected override AbstractObject CreateInstanceOnMerge(ObjectKey key)
            {
                return new ReferenceExpression(key);
            }

            protected override string ConcreteClassTagName => "BridaNia.Plugin.NRWidgets.ReferenceExpression";

            public override CustomObjectDescriptor Descriptor => CustomObjectDescriptor<ExpressionDescriptor>.Instance;
        }
    }
}
