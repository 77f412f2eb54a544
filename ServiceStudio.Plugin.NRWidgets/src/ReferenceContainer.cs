/*
 * Exposes a read-only view of a container widget through IContainerSignature alone, reading Align,
 * VisibleWasExpression, Animate and Style from ContainerDescriptor properties on this instance and
 * its child widgets from a single content placeholder. With no setters and no parent-based
 * constructor, its Kind only creates instances from a key during loading or merging, and it
 * reports the ContainerDescriptor singleton as its descriptor.
 */
using ServiceStudio.Model;
using ServiceStudio.PluginAPI.Descriptors;
using BridaNia.Model.UI.Mobile;
using System;
using System.Collections.Generic;
using ServiceStudio.Undo;
using static ServiceStudio.Model.NRWebWidgets;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.PluginAPI.Model.UI;
using System.Linq;
using Plugins = BridaNia.Model.Plugins;
using MetaModel = BridaNia.MetaModel;
using BridaNia.Model.UI.Mobile.Widgets;
using BridaNia.ObjectKeys;
using BridaNia.Model;
using BridaNia.Model.UI;

namespace ServiceStudio.Plugin.NRWidgets
{
    internal sealed class ReferenceContainer : ReferenceCustomWidget, IContainerSignature
    {
        private ReferenceContainer(ObjectKey key): base(key, (CustomObjectDescriptor) null)
        {
        }

        public ReferenceContainer(IUndoDeserializer reader): base(reader)
        {
        }

         /// <summary>
         /// Align, VisibleWasExpression and Animate come back as typed values from GetValue with no
         /// cast, while Style is read through GetExpression and cast to the model's expression
         /// type.
         /// </summary>
         Enumerations.Align IContainerSignature.Align
            => ContainerDescriptor.AlignProperty.GetValue(this);

            bool IContainerSignature.VisibleWasExpression
            => ContainerDescriptor.VisibleWasExpressionProperty.GetValue(this);

            bool IContainerSignature.Animate
            => ContainerDescriptor.AnimateProperty.GetValue(this);

            BridaNia.Model.IExpression IContainerSignature.Style
            => (BridaNia.Model.IExpression) ContainerDescriptor.StyleProperty.GetExpression(this);

        /// <summary>
        /// Single() throws unless there is exactly one placeholder; the result is cast to IContent
        /// and returned as its read-only signature.
        /// </summary>
        IContentSignature GetContent() => (IContent) ((ICustomWidget) this).Placeholders.Single();

        IEnumerable<IMobileWidgetSignature> IContainerSignature.Widgets => GetContent().Widgets;

        IEnumerable<IExtendedPropertySignature> IContainerSignature.ExtendedProperties
            => ExtendedPropertiesSequence;

        protected override AbstractObjectKind ConcreteKind { get; } = Kind.Instance;

        public new class Kind: ReferenceCustomWidget.Kind
        {
            public static readonly Kind Instance = new Kind();

            protected override AbstractObject CreateInstanceFromLoader(ObjectKey key)
            {
                return new ReferenceContainer(key);
            }

            protected override AbstractObject CreateInstanceOnMerge(ObjectKey key)
            {
                return new ReferenceContainer(key);
            }

            protected override string ConcreteClassTagName => "BridaNia.Plugin.NRWidgets.ReferenceContainer";

            public override CustomObjectDescriptor Descriptor => CustomObjectDescriptor<ContainerDescriptor>.Instance;
        }
    }
}
