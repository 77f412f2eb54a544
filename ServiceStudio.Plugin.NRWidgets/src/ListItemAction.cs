/*
 * Models a list item action widget and exposes its style, visibility, click handler, extended
 * properties and events, and child widgets through the IListItemAction and
 * IListItemActionSignature interfaces. Property values and events are stored and read through the
 * static members of ListItemActionDescriptor, and child widgets through the widget's single
 * placeholder. Each nested Kind singleton builds instances when loading or merging by key or when
 * creating in a parent, and supplies the tag name, descriptor and interface type.
 * ReferenceListItemAction is the signature-only counterpart that ListItemAction.Kind names as its
 * reference kind.
 */
using static ServiceStudio.Model.NRWebWidgets;
using ServiceStudio.Model;
using ServiceStudio.PluginAPI.Descriptors;
using System.Collections.Generic;
using System.Linq;
using ServiceStudio.Undo;
using ServiceStudio.PluginAPI.Model;
using BridaNia.Model.UI.Mobile;
using BridaNia.Model.UI.Mobile.Events;
using ServiceStudio.PluginAPI.Descriptors.Properties;
using System;
using ServiceStudio.PluginAPI.Model.UI;
using BridaNia.Model.UI.Mobile.Widgets;
using BridaNia.Model;
using IExtendedProperty = BridaNia.Model.IExtendedProperty;

namespace ServiceStudio.Plugin.NRWidgets
{
    /// <summary>
    /// Where both interfaces declare a member (Style, Widgets, ExtendedProperties), the explicit
    /// implementations read the same descriptor property, placeholder or sequence, so both views
    /// always agree.
    /// </summary>
    internal sealed class ListItemAction : CustomWidget, IListItemAction
    {
        /// <summary>
        /// Only Kind's loader and merge factories call this key-only constructor; it does not
        /// attach the descriptor.
        /// </summary>
        private ListItemAction(BridaNia.ObjectKeys.ObjectKey key) : base(key)
        {
        }

        /// <summary>
        /// Passes a null key to the ModelAPIConstructor overload, which is the same path
        /// Kind.CreateInstanceInParent takes.
        /// </summary>
        public ListItemAction(AbstractObject parent, string name) : this(parent, null, name)
        {
        }

        /// <summary>
        /// Binds the object to the ListItemActionDescriptor singleton, which is the only descriptor
        /// CreateInstanceInParent accepts.
        /// </summary>
        [ModelAPIConstructor]
        internal ListItemAction(AbstractObject parent, BridaNia.ObjectKeys.ObjectKey key, string name)
            : base(parent, key, name, CustomObjectDescriptor<ListItemActionDescriptor>.Instance)
        {
        }

        public ListItemAction(IUndoDeserializer reader) : base(reader) { }

        /// <summary>
        /// The cast to BridaNia.Model.IExpression throws InvalidCastException if the descriptor
        /// returns some other expression type.
        /// </summary>
        BridaNia.Model.IExpression IListItemActionSignature.Style => (BridaNia.Model.IExpression)ListItemActionDescriptor.StyleProperty.GetExpression(this);

        BridaNia.Model.IExpression IListItemAction.Style => (BridaNia.Model.IExpression)ListItemActionDescriptor.StyleProperty.GetExpression(this);

        void IListItemAction.SetStyle(string value)
        {
            // Stores the raw string through the descriptor; reading Style afterwards returns it as
            // an expression.
            ListItemActionDescriptor.StyleProperty.SetValue(this, value);
        }

        string IListItemAction.Name
        {
            get => Name;
            // The setter goes through the IModelObjectWithName implementation, while the getter
            // reads the class's own Name.
            set => ((IModelObjectWithName)this).Name = value;
        }

        /// <summary>
        /// Single() throws InvalidOperationException unless there is exactly one placeholder, and
        /// the cast throws if that placeholder is not an IContent. Widgets and CreateWidget both
        /// depend on this.
        /// </summary>
        private IContent GetContent()
        {
            return (IContent)((ICustomWidget)this).Placeholders.Single();
        }

        IEnumerable<IMobileWidgetSignature> IListItemActionSignature.Widgets => GetContent().Widgets;
        IEnumerable<IMobileWidget> IListItemAction.Widgets => GetContent().Widgets;
        /// <summary>
        /// New child widgets are created inside the content placeholder, so they show up in the
        /// Widgets enumerations above.
        /// </summary>
        T IListItemAction.CreateWidget<T>(string name, IKey key) => GetContent().CreateWidget<T>(name, key);

        /// <summary>
        /// The click handler is looked up on this object through the descriptor's OnClickEvent
        /// definition.
        /// </summary>
        IBuiltinEvent IListItemAction.OnClick => (IBuiltinEvent)ListItemActionDescriptor.OnClickEvent.GetEventHandler(this);

        BridaNia.Model.IExpression IListItemAction.Visible => (BridaNia.Model.IExpression)Visible;

        IEnumerable<IExtendedPropertySignature> IListItemActionSignature.ExtendedProperties => this.ExtendedPropertiesSequence;
        ISequence<IExtendedProperty> IListItemAction.ExtendedProperties => this.ExtendedPropertiesSequence;

        IExtendedProperty IListItemAction.CreateExtendedProperty()
        {
            // The new ExtendedProperty is built with this widget as its constructor argument;
            // CreateEvent below does the same for ExtendedEvent.
            return new ExtendedProperty(this);
        }

        ISequence<IEvent> IListItemAction.Events => ExtendedEventsSequence;

        IEvent IListItemAction.CreateEvent()
        {
            return new ExtendedEvent(this);
        }

        /// <summary>
        /// Every ListItemAction reports the one shared Kind instance.
        /// </summary>
        protected sealed override AbstractObjectKind ConcreteKind
        {
            get { return Kind.Instance; }
        }

        void IListItemAction.SetVisible(string text)
        {
            SetVisible(text);
        }

        /// <summary>
        /// Kind is the singleton factory and metadata source the model uses to create and identify
        /// ListItemAction objects.
        /// </summary>
        public sealed class Kind : CustomWidget.Kind
        {
            public static readonly Kind Instance = new Kind();

            protected override AbstractObject CreateInstanceFromLoader(BridaNia.ObjectKeys.ObjectKey key)
            {
                return new ListItemAction(key);
            }

            protected override AbstractObject CreateInstanceOnMerge(BridaNia.ObjectKeys.ObjectKey key)
            {
                return new ListItemAction(key);
            }

            public override AbstractObject CreateInstanceInParent(
                AbstractObject parent,
                string name,
                CustomObjectDescriptor customObjectDescriptor)
            {
                // This is a reference comparison with the singleton, so any other descriptor
                // instance is rejected with an exception.
                if (customObjectDescriptor != CustomObjectDescriptor<ListItemActionDescriptor>.Instance)
                {
                    throw new InvalidOperationException("Object descriptor is not of the correct type");
                }

                return new ListItemAction(parent, null, name);
            }

            protected override string ConcreteClassTagName
            {
                get
                {
                    return "BridaNia.Plugin.NRWidgets.ListItemAction";
                }
            }

            public override CustomObjectDescriptor Descriptor
            {
                get { return CustomObjectDescriptor<ListItemActionDescriptor>.Instance; }
            }

            public override Type ConcreteInterfaceType
            {
                get { return typeof(IListItemAction); }
            }

            /// <summary>
            /// Links this kind to ReferenceListItemAction.Kind, the kind used for the reference
            /// form of the widget.
            /// </summary>
            public override AbstractObjectKind ReferenceObjectKind
            {
                get { return ReferenceListItemAction.Kind.Instance; }
            }
        }
    }
    /// <summary>
    /// Implements only the signature interface and shares ListItemActionDescriptor through its
    /// Kind, so Style is read through the same StyleProperty as on ListItemAction.
    /// </summary>
    internal sealed class ReferenceListItemAction : ReferenceCustomWidget, IListItemActionSignature
    {
        private ReferenceListItemAction(BridaNia.ObjectKeys.ObjectKey key) : base(key)
        {
        }

        public ReferenceListItemAction(IUndoDeserializer reader) : base(reader)
        {
        }

        BridaNia.Model.IExpression IListItemActionSignature.Style => (BridaNia.Model.IExpression)ListItemActionDescriptor.StyleProperty.GetExpression(this);

        /// <summary>
        /// Like ListItemAction.GetContent, this requires exactly one placeholder that is an
        /// IContent, or Single() or the cast throws.
        /// </summary>
        private IContentSignature GetContent()
        {
            return (IContent)((ICustomWidget)this).Placeholders.Single();
        }
        IEnumerable<IMobileWidgetSignature> IListItemActionSignature.Widgets => GetContent().Widgets;
        IEnumerable<IExtendedPropertySignature> IListItemActionSignature.ExtendedProperties => this.ExtendedPropertiesSequence;

        protected sealed override AbstractObjectKind ConcreteKind
        {
            get { return Kind.Instance; }
        }

        public sealed class Kind : ReferenceCustomWidget.Kind
        {
            public static readonly Kind Instance = new Kind();

            protected override AbstractObject CreateInstanceFromLoader(BridaNia.ObjectKeys.ObjectKey key)
            {
                return new ReferenceListItemAction(key);
            }

            protected override AbstractObject CreateInstanceOnMerge(
                BridaNia.ObjectKeys.ObjectKey key)
            {
                return new ReferenceListItemAction(key);
            }

            protected override string ConcreteClassTagName
            {
                get { return "BridaNia.Plugin.NRWidgets.ReferenceListItemAction"; }
            }

            public override CustomObjectDescriptor Descriptor
            {
                get { return CustomObjectDescriptor<ListItemActionDescriptor>.Instance; }
            }
        }
    }
}
