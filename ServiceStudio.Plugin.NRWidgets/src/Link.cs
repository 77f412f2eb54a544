/*
 * Implements a link widget as a custom widget whose attributes live in the shared LinkDescriptor
 * properties rather than in fields: each getter fetches the stored expression through a descriptor
 * property and casts it, and each setter writes back through that same property. The
 * ILinkSignature and ILink members are explicit interface implementations that return the same
 * data, with ILink adding setters and creation methods. Child widgets are kept in the widget's
 * single placeholder. The nested Kind singleton creates instances for loading, merging and
 * in-parent creation, and ties the type to its descriptor, interface and reference counterpart.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ServiceStudio.Model;
using static ServiceStudio.Model.NRWebWidgets;
using ServiceStudio.PluginAPI.Descriptors;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.PluginAPI.Model.UI;
using ServiceStudio.Undo;
using BridaNia.Model;
using BridaNia.Model.UI;
using BridaNia.Model.UI.Mobile;
using BridaNia.Model.UI.Mobile.Widgets;
using BridaNia.Model.UI.Mobile.Events;
using BridaNia.ObjectKeys;
using IMobileWidget = BridaNia.Model.UI.Mobile.Widgets.IMobileWidget;
using IMobileWidgetSignature = BridaNia.Model.UI.Mobile.Widgets.IMobileWidgetSignature;
using IExtendedProperty = BridaNia.Model.IExtendedProperty;

namespace ServiceStudio.Plugin.NRWidgets
{
    internal sealed class Link : CustomWidget, ILink
    {
        /// <summary>
        /// Key-only constructor with no parent or name, reachable only through Kind when an object
        /// is loaded or merged.
        /// </summary>
        private Link(ObjectKey key) : base(key, null) { }
        public Link(AbstractObject parent, String name) : this(parent, null, name) { }

        /// <summary>
        /// Full constructor that binds the link to the LinkDescriptor instance; the public
        /// name-only constructor and Kind.CreateInstanceInParent both pass a null key here.
        /// </summary>
        [ModelAPIConstructor]
        internal Link(AbstractObject parent, ObjectKey key, String name) : base(parent, key, name, CustomObjectDescriptor<LinkDescriptor>.Instance) { }
        public Link(IUndoDeserializer reader) : base(reader) { }

        /// <summary>
        /// The signature getter and the ILink getter read the same descriptor property, so both
        /// views always agree; the cast assumes the stored value is an expression.
        /// </summary>
        BridaNia.Model.IExpression ILinkSignature.ConfirmationMessage { get { return (BridaNia.Model.IExpression)LinkDescriptor.ConfirmationMessageProperty.GetExpression(this); } }
        BridaNia.Model.IExpression ILink.ConfirmationMessage { get { return (BridaNia.Model.IExpression)LinkDescriptor.ConfirmationMessageProperty.GetExpression(this); } }
        void ILink.SetConfirmationMessage(String value) { LinkDescriptor.ConfirmationMessageProperty.SetValue(this, value); }
        BridaNia.Model.IExpression ILinkSignature.Enabled { get { return (BridaNia.Model.IExpression)LinkDescriptor.EnabledProperty.GetExpression(this); } }
        BridaNia.Model.IExpression ILink.Enabled { get { return (BridaNia.Model.IExpression)LinkDescriptor.EnabledProperty.GetExpression(this); } }
        void ILink.SetEnabled(String value) { LinkDescriptor.EnabledProperty.SetValue(this, value); }
        /// <summary>
        /// Boolean overload of SetEnabled, so callers can pass a literal flag as well as expression
        /// text; both go through EnabledProperty.
        /// </summary>
        void ILink.SetEnabled(Boolean value) { LinkDescriptor.EnabledProperty.SetValue(this, value); }
        BridaNia.Model.IExpression ILinkSignature.Style { get { return (BridaNia.Model.IExpression)LinkDescriptor.StyleProperty.GetExpression(this); } }
        BridaNia.Model.IExpression ILink.Style { get { return (BridaNia.Model.IExpression)LinkDescriptor.StyleProperty.GetExpression(this); } }
        void ILink.SetStyle(String value) { LinkDescriptor.StyleProperty.SetValue(this, value); }
        String ILink.Name { get { return ((IModelObjectWithName)this).Name; } set { ((IModelObjectWithName)this).Name = value; } }

        /// <summary>
        /// Single() throws unless the widget has exactly one placeholder, so every Widgets or
        /// CreateWidget call depends on that one content area existing.
        /// </summary>
        private BridaNia.Model.UI.Mobile.IContent GetContent() { return ((BridaNia.Model.UI.Mobile.IContent)((ICustomWidget)this).Placeholders.Single()); }
        IEnumerable<IMobileWidgetSignature> ILinkSignature.Widgets { get { return GetContent().Widgets; } }
        IEnumerable<IMobileWidget> ILink.Widgets { get { return GetContent().Widgets; } }
        /// <summary>
        /// New child widgets are created inside the single placeholder's content, not directly
        /// under the link.
        /// </summary>
        T ILink.CreateWidget<T>(String name, IKey key) { return GetContent().CreateWidget<T>(name, key); }

        IBuiltinEvent ILink.OnClick { get { return (BridaNia.Model.UI.Mobile.Events.IBuiltinEvent)LinkDescriptor.OnClickEvent.GetEventHandler(this); } }
        /// <summary>
        /// Visible is taken from the base widget rather than from LinkDescriptor, and SetVisible
        /// below writes through the base as well.
        /// </summary>
        BridaNia.Model.IExpression ILink.Visible { get { return (BridaNia.Model.IExpression)base.Visible; } }
        IEnumerable<IExtendedPropertySignature> ILinkSignature.ExtendedProperties { get { return ExtendedPropertiesSequence; } }
        ISequence<IExtendedProperty> ILink.ExtendedProperties { get { return ExtendedPropertiesSequence; } }
        /// <summary>
        /// The new extended property or event is built with this link as its owner.
        /// </summary>
        IExtendedProperty ILink.CreateExtendedProperty() { return new ExtendedProperty(this); }
        ISequence<IEvent> ILink.Events { get { return ExtendedEventsSequence; } }
        IEvent ILink.CreateEvent() { return new ExtendedEvent(this); }

        protected override AbstractObjectKind ConcreteKind { get { return Kind.Instance; } }
        void ILink.SetVisible(String text) { base.SetVisible(text); }

        #region Link.Kind

        public class Kind : CustomWidget.Kind
        {
            protected override AbstractObject CreateInstanceFromLoader(ObjectKey key) { return new Link(key); }
            protected override AbstractObject CreateInstanceOnMerge(ObjectKey key) { return new Link(key); }

            public override AbstractObject CreateInstanceInParent(AbstractObject parent, String name, CustomObjectDescriptor customObjectDescriptor)
            {
                // Guards against building a Link for any other descriptor: if descriptor is not
                // LinkDescriptor's instance, the call throws before anything is created.
                if (customObjectDescriptor != CustomObjectDescriptor<LinkDescriptor>.Instance)
                    throw new System.InvalidOperationException("Object descriptor is not of the correct type");
                return new Link(parent, null, name);
            }

            protected override String ConcreteClassTagName { get { return "BridaNia.Plugin.NRWidgets.Link"; } }
            public override CustomObjectDescriptor Descriptor { get { return CustomObjectDescriptor<LinkDescriptor>.Instance; } }
            public override Type ConcreteInterfaceType { get { return typeof(ILink); } }
            /// <summary>
            /// Links the editable kind to ReferenceLink's kind, the read-only view of the same
            /// descriptor.
            /// </summary>
            public override AbstractObjectKind ReferenceObjectKind { get { return ReferenceLink.Kind.Instance; } }

            public static readonly Kind Instance = new Kind();
        }

        #endregion Link.Kind
    }
}
