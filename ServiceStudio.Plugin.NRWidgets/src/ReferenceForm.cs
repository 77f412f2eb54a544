/*
 * Exposes a read-only view of a form widget through IFormSignature alone: Style is read from
 * FormDescriptor's StyleProperty on this instance and the child widgets from its one content
 * placeholder. Its Kind creates instances only from a key, for loading or merging, and reports the
 * FormDescriptor singleton.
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
    internal sealed class ReferenceForm: ReferenceCustomWidget, IFormSignature
    {
        /// <summary>
        /// Private; only Kind's loader and merge factories call it, passing a null descriptor.
        /// </summary>
        private ReferenceForm(ObjectKey key): base(key, (CustomObjectDescriptor) null)
        {
        }

        public ReferenceForm(IUndoDeserializer reader): base(reader)
        {
        }

        BridaNia.Model.IExpression IFormSignature.Style
            => (BridaNia.Model.IExpression) FormDescriptor.StyleProperty.GetExpression(this);

        /// <summary>
        /// Single() throws unless exactly one placeholder exists, and the cast requires it to be an
        /// IContent, so Widgets depends on both.
        /// </summary>
        IContentSignature GetContent() => (IContent) ((ICustomWidget) this).Placeholders.Single();

        IEnumerable<IMobileWidgetSignature> IFormSignature.Widgets => GetContent().Widgets;

        IEnumerable<IExtendedPropertySignature> IFormSignature.ExtendedProperties => ExtendedPropertiesSequence;

        /// <summary>
        /// Set once from Kind.Instance, so every ReferenceForm shares one kind object.
        /// </summary>
        protected override AbstractObjectKind ConcreteKind { get; } = Kind.Instance;

        public new class Kind: ReferenceCustomWidget.Kind
        {
            public static readonly Kind Instance = new Kind();

            protected override AbstractObject CreateInstanceFromLoader(ObjectKey key)
            {
                return new ReferenceForm(key);
            }

            protected override AbstractObject CreateInstanceOnMerge(ObjectKey key)
            {
                return new ReferenceForm(key);
            }

            protected override string ConcreteClassTagName => "BridaNia.Plugin.NRWidgets.ReferenceForm";

            public override CustomObjectDescriptor Descriptor => CustomObjectDescriptor<FormDescriptor>.Instance;
        }
    }
}
