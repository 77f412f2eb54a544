/*
 * Models the reference counterpart of AdvancedHtml. It implements only the read-only signature
 * interface, reading the tag, content and extended properties through the same
 * AdvancedHtmlDescriptor members. Its nested Kind builds instances from a key on load and on
 * merge. The Kind also reports the AdvancedHtml descriptor, which ties both kinds to one set of
 * properties.
 */
using System.Collections.Generic;
using ServiceStudio.Model;
using static ServiceStudio.Model.NRWebWidgets;
using ServiceStudio.PluginAPI.Descriptors;
using ServiceStudio.PluginAPI.Descriptors.Properties;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.Undo;
using BridaNia.Model;
using BridaNia.Model.UI.Mobile;
using BridaNia.ObjectKeys;
using AbstractObject = ServiceStudio.Model.AbstractObject;

namespace ServiceStudio.Plugin.NRWidgets
{
    internal sealed class ReferenceAdvancedHtml : ReferenceCustomWidget, IAdvancedHtmlSignature
    {
        /// <summary>
        /// Only the nested Kind calls this. Unlike AdvancedHtml, there is no constructor taking a
        /// parent and a name.
        /// </summary>
        private ReferenceAdvancedHtml(ObjectKey key)
            : base(key)
        {
        }

        public ReferenceAdvancedHtml(IUndoDeserializer reader) : base(reader)
        {
        }

        #region IAdvancedHtmlSignature

        string IAdvancedHtmlSignature.Tag
            => AdvancedHtmlDescriptor.TagProperty.GetValue(this);

        /// <summary>
        /// Exposes the placeholder only as a content signature, matching the read-only interface.
        /// </summary>
        IContentSignature IAdvancedHtmlSignature.Content
            => (IContentSignature)AdvancedHtmlDescriptor.ContentPlaceholder.Get(this);

        #endregion

        IEnumerable<IExtendedPropertySignature> IAdvancedHtmlSignature.ExtendedProperties
            => ExtendedPropertiesSequence;

        #region Model API

        protected override AbstractObjectKind ConcreteKind => Kind.Instance;

        public class Kind : ReferenceCustomWidget.Kind
        {
            public static readonly ReferenceAdvancedHtml.Kind Instance = new ReferenceAdvancedHtml.Kind();

            protected override AbstractObject CreateInstanceFromLoader(ObjectKey key)
                => new ReferenceAdvancedHtml(key);

            protected override AbstractObject CreateInstanceOnMerge(ObjectKey key)
                => new ReferenceAdvancedHtml(key);

            protected override string ConcreteClassTagName 
                => "BridaNia.Plugin.NRWidgets.ReferenceAdvancedHtml";

            /// <summary>
            /// Returns the AdvancedHtml descriptor, so the descriptor reads above resolve against
            /// the same property definitions as the editable widget.
            /// </summary>
            public override CustomObjectDescriptor Descriptor 
                => CustomObjectDescriptor<AdvancedHtmlDescriptor>.Instance;
        }

        #endregion
    }
}
