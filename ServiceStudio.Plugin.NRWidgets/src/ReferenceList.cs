/*
 * Provides the read-only counterpart of List, implementing only IListSignature over the same
 * ListDescriptor properties. There are no setters, events, child creation or extended-property
 * creation here. Instances are built only from an object key or an undo deserializer, and its Kind
 * is the one that List.Kind returns as its ReferenceObjectKind.
 */
using System.Collections.Generic;
using System.Linq;
using BridaNia.MetaModel.ModelFeatures;
using BridaNia.Model;
using BridaNia.Model.UI.Mobile.Widgets;
using BridaNia.ObjectKeys;
using ServiceStudio.Model;
using static ServiceStudio.Model.NRWebWidgets;
using ServiceStudio.Plugin.NRWidgets.Enumerations;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.PluginAPI.Model.UI;
using ServiceStudio.PluginAPI.Descriptors;
using ServiceStudio.PluginAPI.Descriptors.Properties;
using ServiceStudio.Undo;
using BridaNia.Model.UI;

namespace ServiceStudio.Plugin.NRWidgets
{
    sealed class ReferenceList :
        ReferenceCustomWidget,
        IListSignature
    {
        #region Properties

        BridaNia.Model.IExpression IListSignature.Source => (BridaNia.Model.IExpression)ListDescriptor.SourceProperty.GetValue(this);

        bool IListSignature.AnimateItems => ListDescriptor.AnimateItemsProperty.GetValue(this);

        Mode IListSignature.Mode => ListDescriptor.ModeProperty.GetValue(this);

        string IListSignature.Tag => ListDescriptor.TagProperty.GetValue(this);

        /// <summary>
        /// As in List, Style is read with GetExpression, while Source above is read with GetValue
        /// and cast.
        /// </summary>
        BridaNia.Model.IExpression IListSignature.Style => (BridaNia.Model.IExpression)ListDescriptor.StyleProperty.GetExpression(this);

        bool IListSignature.ExpandedInWebEditor => ListDescriptor.ExpandedInWebEditorProperty.GetValue(this);

        #endregion

        /// <summary>
        /// Single() throws unless there is exactly one placeholder. The result is cast to IContent
        /// and then returned through the narrower IContentSignature type.
        /// </summary>
        BridaNia.Model.UI.Mobile.IContentSignature GetContent() => (BridaNia.Model.UI.Mobile.IContent)((ICustomWidget)this).Placeholders.Single();

        IEnumerable<IMobileWidgetSignature> IListSignature.Widgets => GetContent().Widgets;
        
        #region Extended properties and custom events

        /// <summary>
        /// Only the enumerable signature view is offered, and there is no events sequence.
        /// </summary>
        IEnumerable<IExtendedPropertySignature> IListSignature.ExtendedProperties => this.ExtendedPropertiesSequence;
        #endregion

        #region Constructors

        private ReferenceList(BridaNia.ObjectKeys.ObjectKey key) : base(key)
        {
        }

        public ReferenceList(IUndoDeserializer reader) : base(reader)
        {
        }

        #endregion

        #region Kind
        /// <summary>
        /// Unlike List.Kind, this Kind does not override CreateInstanceInParent, so new reference
        /// lists are made only through the loader or merge paths.
        /// </summary>
        public class Kind : ReferenceCustomWidget.Kind
        {
            public static readonly Kind Instance = new();

            protected override AbstractObject CreateInstanceFromLoader(BridaNia.ObjectKeys.ObjectKey key)
            {
                return new ReferenceList(key);
            }

            protected override AbstractObject CreateInstanceOnMerge(BridaNia.ObjectKeys.ObjectKey key)
            {
                return new ReferenceList(key);
            }

            protected override string ConcreteClassTagName => "BridaNia.Plugin.NRWidgets.ReferenceList";

            /// <summary>
            /// Shares ListDescriptor with List, so both kinds read the same property definitions.
            /// </summary>
            public override CustomObjectDescriptor Descriptor => CustomObjectDescriptor<ListDescriptor>.Instance;
        }
        #endregion

        #region Overrides

        protected override AbstractObjectKind ConcreteKind => Kind.Instance;

        #endregion
    }
}
