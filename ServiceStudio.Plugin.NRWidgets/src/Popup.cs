/*
 * Model object for a Popup widget whose values live in properties declared on PopupDescriptor.
 * Each member is implemented explicitly twice, once for the read-only IPopupSignature view and
 * once for the editable IPopup view. Both implementations read the same descriptor property, so
 * the two views agree. Child widgets are reached through the widget's single placeholder. The
 * nested Kind builds instances when loading, merging or adding to a parent, and names
 * ReferencePopup as the reference kind.
 */
using System.Linq;
using System.Collections.Generic;

using ServiceStudio.Undo;
using ServiceStudio.Model;
using ServiceStudio.PluginAPI;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.PluginAPI.Model.UI;
using ServiceStudio.PluginAPI.Descriptors;
using ServiceStudio.PluginAPI.Descriptors.Properties;
using static ServiceStudio.Model.NRWebWidgets;

using BridaNia.Model;
using BridaNia.Model.UI.Mobile.Widgets;
using BridaNia.Model.UI.Mobile.Events;
using BridaNia.Model.UI.Mobile;
using BridaNia.ObjectKeys;
using IExtendedProperty = BridaNia.Model.IExtendedProperty;

namespace ServiceStudio.Plugin.NRWidgets
{
    internal sealed class Popup :
        CustomWidget,
        IPopup
    {
        // ReSharper disable once UnusedMember.Local - Used through reflection
        private Popup(ObjectKey key) : base(key, null)
        { }

        /// <summary>
        /// Creates a popup under a parent with no key, passing null to the keyed constructor.
        /// </summary>
        public Popup(AbstractObject parent, string name) : this(parent, null, name)
        { }

        /// <summary>
        /// Binds the new object to the shared PopupDescriptor instance, the same instance that
        /// Kind.CreateInstanceInParent checks for.
        /// </summary>
        [ModelAPIConstructor]
        internal Popup(AbstractObject parent, ObjectKey key, string name) : base(parent, key, name, CustomObjectDescriptor<PopupDescriptor>.Instance)
        { }

        /// <summary>
        /// Rebuilds the popup from an undo stream.
        /// </summary>
        public Popup(IUndoDeserializer reader) : base(reader)
        { }

        #region IPopupSignature members

        BridaNia.Model.IExpression IPopupSignature.ShowPopup
        {
            get
            {
                return (BridaNia.Model.IExpression)PopupDescriptor.ShowPopupProperty.GetExpression(this);
            }
        }

        #endregion

        #region IPopup members

        /// <summary>
        /// Returns the same expression as the signature view; the editable view adds the two
        /// setters below.
        /// </summary>
        BridaNia.Model.IExpression IPopup.ShowPopup
        {
            get
            {
                return (BridaNia.Model.IExpression)PopupDescriptor.ShowPopupProperty.GetExpression(this);
            }
        }

        /// <summary>
        /// Both overloads write the same ShowPopup property, one from text and one from a boolean.
        /// </summary>
        void IPopup.SetShowPopup(string value)
        {
            PopupDescriptor.ShowPopupProperty.SetValue(this, value);
        }

        void IPopup.SetShowPopup(bool value)
        {
            PopupDescriptor.ShowPopupProperty.SetValue(this, value);
        }

        #endregion

        #region IPopupSignature members

        // override of the default style of a widget
        BridaNia.Model.IExpression IPopupSignature.Style
        {
            get
            {
                return (BridaNia.Model.IExpression)PopupDescriptor.StyleProperty.GetExpression(this);
            }
        }

        #endregion

        #region IPopup members

        // override of the default style of a widget
        BridaNia.Model.IExpression IPopup.Style
        {
            get
            {
                return (BridaNia.Model.IExpression)PopupDescriptor.StyleProperty.GetExpression(this);
            }
        }

        void IPopup.SetStyle(string value)
        {
            PopupDescriptor.StyleProperty.SetValue(this, value);
        }

        #endregion

        #region IPopupSignature members

        bool IPopupSignature.ExpandedInWebEditor
        {
            get
            {
                return PopupDescriptor.ExpandedInWebEditorProperty.GetValue(this);
            }
        }
        #endregion

        #region IPopup members

        /// <summary>
        /// Read-write counterpart of the signature flag, backed by the same descriptor property.
        /// </summary>
        bool IPopup.ExpandedInWebEditor
        {
            get
            {
                return PopupDescriptor.ExpandedInWebEditorProperty.GetValue(this);
            }
            set
            {
                PopupDescriptor.ExpandedInWebEditorProperty.SetValue(this, value);
            }
        }

        #endregion  

        #region IPopup members

        /// <summary>
        /// Goes through IModelObjectWithName so that the call reaches the base name member rather
        /// than this explicit IPopup.Name again.
        /// </summary>
        string IPopup.Name
        {
            get { return ((IModelObjectWithName)this).Name; }
            set { ((IModelObjectWithName)this).Name = value; }
        }

        #endregion

        #region IPopupSignature - Delegates to content members

        /// <summary>
        /// Requires exactly one placeholder: Single throws if there are none or more than one, and
        /// the cast fails if that placeholder is not an IContent.
        /// </summary>
        private IContent GetContent()
        {
            return (IContent) ((ICustomWidget)this).Placeholders.Single();
        }

        IEnumerable<IMobileWidgetSignature> IPopupSignature.Widgets
        {
            get { return GetContent().Widgets; }
        }

        #endregion

        #region IPopup - Delegates to content members

        IEnumerable<IMobileWidget> IPopup.Widgets
        {
            get { return GetContent().Widgets; }
        }

        /// <summary>
        /// New widgets are created inside the content placeholder with the given name and key.
        /// </summary>
        T IPopup.CreateWidget<T>(string name, IKey key)
        {
            return GetContent().CreateWidget<T>(name, key);
        }

        #endregion

        /// <summary>
        /// Both views return the inherited ExtendedPropertiesSequence.
        /// </summary>
        IEnumerable<IExtendedPropertySignature> IPopupSignature.ExtendedProperties
        {
            get { return ExtendedPropertiesSequence; }
        }

        ISequence<IExtendedProperty> IPopup.ExtendedProperties
        {
            get { return ExtendedPropertiesSequence; }
        }

        /// <summary>
        /// Returns a new ExtendedProperty owned by this popup.
        /// </summary>
        IExtendedProperty IPopup.CreateExtendedProperty()
        {
            return new ExtendedProperty(this);
        }

        /// <summary>
        /// Events come from the inherited ExtendedEventsSequence.
        /// </summary>
        ISequence<IEvent> IPopup.Events
        {
            get { return ExtendedEventsSequence; }
        }

        IEvent IPopup.CreateEvent()
        {
            return new ExtendedEvent(this);
        }

        protected override AbstractObjectKind ConcreteKind
        {
            get { return Kind.Instance; }
        }

        /// <summary>
        /// Factory and metadata for Popup objects; its Instance hides the base Kind.Instance so
        /// that it is typed as this Kind.
        /// </summary>
        public class Kind : CustomWidget.Kind
        {
            // ReSharper disable once MemberHidesStaticFromOuterClass - We want a specialized type
            public new static readonly Kind Instance = new Kind();

            /// <summary>
            /// Loading and merging both build the object through the private key-only constructor.
            /// </summary>
            protected override AbstractObject CreateInstanceFromLoader(ObjectKey key)
            {
                return new Popup(key);
            }

            protected override AbstractObject CreateInstanceOnMerge(ObjectKey key)
            {
                return new Popup(key);
            }

            /// <summary>
            /// Accepts only the PopupDescriptor singleton, compared by reference, and throws
            /// InvalidOperationException for any other descriptor before creating anything.
            /// </summary>
            public override AbstractObject CreateInstanceInParent(AbstractObject parent, string name, CustomObjectDescriptor customObjectDescriptor)
            {
                if (customObjectDescriptor != CustomObjectDescriptor<PopupDescriptor>.Instance)
                {
                    throw new System.InvalidOperationException("Object descriptor is not of the correct type");
                }

                return new Popup(parent, null, name);
            }

            /// <summary>
            /// Tag name for this class; it differs from the tag that ReferencePopup uses.
            /// </summary>
            protected override string ConcreteClassTagName
            {
                get { return "BridaNia.Plugin.NRWidgets.Popup"; }
            }

            public override CustomObjectDescriptor Descriptor
            {
                get { return CustomObjectDescriptor<PopupDescriptor>.Instance; }
            }

            public override System.Type ConcreteInterfaceType
            {
                get { return typeof(IPopup); }
            }

            /// <summary>
            /// Points to ReferencePopup's kind as the reference counterpart of this object kind.
            /// </summary>
            public override AbstractObjectKind ReferenceObjectKind
            {
                get { return ReferencePopup.Kind.Instance; }
            }
        }
    }
}
