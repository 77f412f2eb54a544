/*
 * Read-only counterpart of Popup, serving as Popup's ReferenceObjectKind. It implements only
 * IPopupSignature and reads the same PopupDescriptor properties and single content placeholder as
 * Popup. It has no setters and no factory for creating a new instance in a parent; its Kind
 * creates instances only when loading or merging.
 */
using System.Collections.Generic;
using System.Linq;

using ServiceStudio.Undo;
using ServiceStudio.Model;
using ServiceStudio.PluginAPI;
using ServiceStudio.PluginAPI.Descriptors;
using ServiceStudio.PluginAPI.Descriptors.Properties;
using ServiceStudio.PluginAPI.Model.UI;
using static ServiceStudio.Model.NRWebWidgets;

using BridaNia.Model;
using BridaNia.Model.UI.Mobile.Widgets;
using BridaNia.Model.UI.Mobile;
using BridaNia.ObjectKeys;

namespace ServiceStudio.Plugin.NRWidgets
{
    internal sealed class ReferencePopup :
        ReferenceCustomWidget,
        IPopupSignature
    {
        // ReSharper disable once UnusedMember.Local - Used through reflection
        private ReferencePopup(ObjectKey key) : base (key, null) { }

        /// <summary>
        /// Rebuilds the object from an undo stream.
        /// </summary>
        public ReferencePopup(IUndoDeserializer reader) : base (reader) { }

        #region IPopupSignature members

        BridaNia.Model.IExpression IPopupSignature.ShowPopup
        {
            get
            {
                return (BridaNia.Model.IExpression)PopupDescriptor.ShowPopupProperty.GetExpression(this);
            }
        }

        // Style is the override on the default style of a widget
        BridaNia.Model.IExpression IPopupSignature.Style
        {
            get
            {
                return (BridaNia.Model.IExpression)PopupDescriptor.StyleProperty.GetExpression(this);
            }
        }

        bool IPopupSignature.ExpandedInWebEditor
        {
            get
            {
                return PopupDescriptor.ExpandedInWebEditorProperty.GetValue(this);
            }
        }

        #endregion

        #region IPopupSignature - Delegates to content members

        /// <summary>
        /// Casts the single placeholder to IContent and returns it as IContentSignature; Single
        /// throws unless exactly one placeholder exists.
        /// </summary>
        private IContentSignature GetContent()
        {
            return (IContent) ((ICustomWidget)this).Placeholders.Single();
        }

        IEnumerable<IMobileWidgetSignature> IPopupSignature.Widgets
        {
            get { return GetContent().Widgets; }
        }

        #endregion

        /// <summary>
        /// Returns the inherited ExtendedPropertiesSequence, exposed here only as read-only
        /// signatures.
        /// </summary>
        IEnumerable<IExtendedPropertySignature> IPopupSignature.ExtendedProperties
        {
            get { return ExtendedPropertiesSequence; }
        }
        
        protected override AbstractObjectKind ConcreteKind
        {
            get { return Kind.Instance; }
        }

        /// <summary>
        /// Hides the base Kind so that Instance is typed as this Kind; unlike Popup.Kind, it
        /// defines no CreateInstanceInParent.
        /// </summary>
        public new class Kind : ReferenceCustomWidget.Kind
        {
            // ReSharper disable once MemberHidesStaticFromOuterClass - We want a specialized type
            public new static readonly Kind Instance = new Kind();

            /// <summary>
            /// Loading and merging both build the object through the private key constructor.
            /// </summary>
            protected override AbstractObject CreateInstanceFromLoader(ObjectKey key)
            {
                return new ReferencePopup(key);
            }
    
            protected override AbstractObject CreateInstanceOnMerge(ObjectKey key)
            {
                return new ReferencePopup(key);
            }

            protected override string ConcreteClassTagName
            {
                get { return "BridaNia.Plugin.NRWidgets.ReferencePopup"; }
            }

            /// <summary>
            /// Returns the same PopupDescriptor instance that Popup.Kind uses, so both kinds share
            /// one descriptor.
            /// </summary>
            public override CustomObjectDescriptor Descriptor
            {
                get { return CustomObjectDescriptor<PopupDescriptor>.Instance; }
            }
        }
    }
}
