/*
 * Models a button widget. Its confirmation message, enabled state, default flag, style and click
 * handler are stored on the custom-widget base and reached through static members of
 * ButtonDescriptor. Expression-valued properties are read as expressions and set from strings.
 * Enabled also accepts a bool, and IsDefault is a plain bool property. Child widgets are not held
 * directly: reads and creations go through the button's single content placeholder. The nested
 * Kind supplies the factories used on load, on merge and on creation in a parent, and names
 * ReferenceButton as the reference kind.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ServiceStudio.Model;
using static ServiceStudio.Model.NRWebWidgets;
using ServiceStudio.PluginAPI.Descriptors;
using ServiceStudio.PluginAPI.Descriptors.Properties;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.PluginAPI.Model.UI;
using ServiceStudio.Undo;
using BridaNia.Model;
using BridaNia.Model.UI.Mobile;
using BridaNia.Model.UI.Mobile.Events;
using BridaNia.Model.UI.Mobile.Widgets;
using BridaNia.ObjectKeys;
using AbstractObject = ServiceStudio.Model.AbstractObject;
using IExtendedProperty = BridaNia.Model.IExtendedProperty;

namespace ServiceStudio.Plugin.NRWidgets
{
    internal sealed class Button : CustomWidget, IButton
    {
        /// <summary>
        /// Only the nested Kind calls this, for loading and merging where the key already exists.
        /// </summary>
        private Button(ObjectKey key)
            : base(key)
        {
        }

        public Button(AbstractObject parent, string name) : this(parent, null, name)
        {
        }

        [ModelAPIConstructor]
        internal Button(AbstractObject parent, ObjectKey key, string name) :
            base(parent, key, name, CustomObjectDescriptor<ButtonDescriptor>.Instance)
        {
        }

        public Button(IUndoDeserializer reader) : base(reader)
        {
        }

        #region IButtonSignature

        /// <summary>
        /// The signature and editable views cast the same descriptor expression, so both see one
        /// underlying value. Writes go through SetConfirmationMessage because there is no setter.
        /// </summary>
        BridaNia.Model.IExpression IButtonSignature.ConfirmationMessage
            => (BridaNia.Model.IExpression)ButtonDescriptor.ConfirmationMessageProperty.GetExpression(this);

        BridaNia.Model.IExpression IButton.ConfirmationMessage
            => (BridaNia.Model.IExpression)ButtonDescriptor.ConfirmationMessageProperty.GetExpression(this);

        void IButton.SetConfirmationMessage(string value)
            => ButtonDescriptor.ConfirmationMessageProperty.SetValue(this, value);

        BridaNia.Model.IExpression IButtonSignature.Enabled
            => (BridaNia.Model.IExpression)ButtonDescriptor.EnabledProperty.GetExpression(this);

        BridaNia.Model.IExpression IButton.Enabled
            => (BridaNia.Model.IExpression)ButtonDescriptor.EnabledProperty.GetExpression(this);

        /// <summary>
        /// There are two setters for one property: the string overload stores expression text and
        /// the bool overload a literal. The compiler picks the overload from the argument type.
        /// </summary>
        void IButton.SetEnabled(string value)
            => ButtonDescriptor.EnabledProperty.SetValue(this, value);

        void IButton.SetEnabled(bool value)
            => ButtonDescriptor.EnabledProperty.SetValue(this, value);

        bool IButtonSignature.IsDefault
            => ButtonDescriptor.IsDefaultProperty.GetValue(this);

        /// <summary>
        /// Unlike the expression-valued properties, IsDefault is a plain bool read and written
        /// directly through the descriptor.
        /// </summary>
        bool IButton.IsDefault
        {
            get => ButtonDescriptor.IsDefaultProperty.GetValue(this);
            set => ButtonDescriptor.IsDefaultProperty.SetValue(this, value);
        }

        BridaNia.Model.IExpression IButtonSignature.Style
            => (BridaNia.Model.IExpression)ButtonDescriptor.StyleProperty.GetExpression(this);

        BridaNia.Model.IExpression IButton.Style
            => (BridaNia.Model.IExpression)ButtonDescriptor.StyleProperty.GetExpression(this);

        void IButton.SetStyle(string value)
            => ButtonDescriptor.StyleProperty.SetValue(this, value);

        string IButton.Name
        {
            get => Name;
            set => ((IModelObjectWithName)this).Name = value;
        }

        /// <summary>
        /// Requires exactly one placeholder. Single throws if the widget has none or more than one,
        /// so Widgets and CreateWidget fail until that placeholder exists.
        /// </summary>
        private IContent GetContent()
            => (IContent)((ICustomWidget)this).Placeholders.Single();

        IEnumerable<IMobileWidgetSignature> IButtonSignature.Widgets
            => GetContent().Widgets;

        IEnumerable<IMobileWidget> IButton.Widgets
            => GetContent().Widgets;

        /// <summary>
        /// Creation is delegated to the content placeholder, so the new widget is made by the
        /// placeholder and not by the button.
        /// </summary>
        T IButton.CreateWidget<T>(string name, IKey key)
            => GetContent().CreateWidget<T>(name, key);

        /// <summary>
        /// The click handler comes from the descriptor's event and is cast to the built-in event
        /// type.
        /// </summary>
        IBuiltinEvent IButton.OnClick
            => (BridaNia.Model.UI.Mobile.Events.IBuiltinEvent)ButtonDescriptor.OnClickEvent.GetEventHandler(this);

        /// <summary>
        /// Visible comes from the base widget rather than from the descriptor and is recast to the
        /// model expression type. SetVisible below also writes through the base.
        /// </summary>
        BridaNia.Model.IExpression IButton.Visible
            => (BridaNia.Model.IExpression)base.Visible;

        #endregion

        IEnumerable<IExtendedPropertySignature> IButtonSignature.ExtendedProperties
            => ExtendedPropertiesSequence;

        ISequence<IExtendedProperty> IButton.ExtendedProperties
            => ExtendedPropertiesSequence;

        IExtendedProperty IButton.CreateExtendedProperty()
            => new ExtendedProperty(this);

        ISequence<IEvent> IButton.Events
            => ExtendedEventsSequence;

        IEvent IButton.CreateEvent()
            => new ExtendedEvent(this);

        #region Model API

        protected override AbstractObjectKind ConcreteKind => Kind.Instance;

        void IButton.SetVisible(string text) => base.SetVisible(text);

        public class Kind : CustomWidget.Kind
        {
            public static readonly Button.Kind Instance = new Button.Kind();

            protected override AbstractObject CreateInstanceFromLoader(ObjectKey key)
                => new Button(key);

            protected override AbstractObject CreateInstanceOnMerge(ObjectKey key)
                => new Button(key);

            public override AbstractObject CreateInstanceInParent(AbstractObject parent, string name,
                CustomObjectDescriptor customObjectDescriptor)
            {
                // Every accessor here reads through ButtonDescriptor, so any other descriptor is
                // refused with an exception instead of producing a mismatched button.
                if (customObjectDescriptor != CustomObjectDescriptor<ButtonDescriptor>.Instance)
                    throw new InvalidOperationException("Object descriptor is not of the correct type");

                return new Button(parent, null, name);
            }

            protected override string ConcreteClassTagName => "BridaNia.Plugin.NRWidgets.Button";

            public override CustomObjectDescriptor Descriptor
                => CustomObjectDescriptor<ButtonDescriptor>.Instance;

            public override Type ConcreteInterfaceType
                => typeof(IButton);

            /// <summary>
            /// Links to ReferenceButton as the reference kind for this widget.
            /// </summary>
            public override AbstractObjectKind ReferenceObjectKind
                => ReferenceButton.Kind.Instance;
        }

        #endregion
    }
}
