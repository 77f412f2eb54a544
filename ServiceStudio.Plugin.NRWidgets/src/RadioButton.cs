/*
 * Holds the model object for a radio button widget bound to RadioButtonDescriptor.Instance. Every
 * typed accessor reads or writes through the descriptor's static Value, Enabled and Style property
 * objects, so the values sit in storage managed by those property objects. Child widgets are read
 * and created through the widget's single placeholder. The nested Kind acts as the factory and
 * metadata for the type: it builds instances during load and merge and checks the descriptor when
 * creating under a parent. It also points reference lookups to ReferenceRadioButton.
 */
using System.Collections.Generic;
using System.Linq;

using BridaNia.Model;
using BridaNia.Model.UI.Mobile;
using BridaNia.Model.UI.Mobile.Events;
using BridaNia.Model.UI.Mobile.Widgets;
using BridaNia.ObjectKeys;

using ServiceStudio.Model;
using static ServiceStudio.Model.NRWebWidgets;
using ServiceStudio.PluginAPI.Model.UI;

namespace ServiceStudio.Plugin.NRWidgets
{
    sealed class RadioButton : CustomWidget,
                               IRadioButton
    {
        /// <summary>
        /// Key-only constructor with a null second argument, used by Kind when loading or merging.
        /// </summary>
        private RadioButton(ObjectKey key)
            : base(key, null)
        {
        }

        /// <summary>
        /// Delegates with a null key, leaving key assignment to the base class.
        /// </summary>
        public RadioButton(AbstractObject parent, string name)
            : this(parent, null, name)
        {
        }

        /// <summary>
        /// Always pairs the object with RadioButtonDescriptor.Instance.
        /// </summary>
        [ModelAPIConstructor]
        internal RadioButton(AbstractObject parent, ObjectKey key, string name)
            : base(parent, key, name, RadioButtonDescriptor.Instance)
        {
        }

        public RadioButton(Undo.IUndoDeserializer reader)
            : base(reader)
        {
        }
        

        // *** IRadioButtonSignature INTERFACE ***
        BridaNia.Model.IExpression IRadioButtonSignature.Value => (BridaNia.Model.IExpression)RadioButtonDescriptor.ValueProperty.GetExpression(this);
        /// <summary>
        /// Both interfaces return the same stored expression. The explicit cast throws if the
        /// stored value is not a BridaNia expression.
        /// </summary>
        BridaNia.Model.IExpression IRadioButton.Value => (BridaNia.Model.IExpression)RadioButtonDescriptor.ValueProperty.GetExpression(this);
        /// <summary>
        /// The string overload and the object overload below both write the Value property; which
        /// one runs depends on the argument's static type.
        /// </summary>
        void IRadioButton.SetValue(string value)
        {
          RadioButtonDescriptor.ValueProperty.SetValue(this,value);
        }

        void IRadioButton.SetValue(object value)
        {
          RadioButtonDescriptor.ValueProperty.SetValue(this, value);
        }

        BridaNia.Model.IExpression IRadioButtonSignature.Enabled => (BridaNia.Model.IExpression)RadioButtonDescriptor.EnabledProperty.GetExpression(this);
        BridaNia.Model.IExpression IRadioButton.Enabled => (BridaNia.Model.IExpression)RadioButtonDescriptor.EnabledProperty.GetExpression(this);
        void IRadioButton.SetEnabled(string value)
        {
          RadioButtonDescriptor.EnabledProperty.SetValue(this,value);
        }

        /// <summary>
        /// A bool argument lands here, while a string goes to the overload above; both write
        /// through EnabledProperty.
        /// </summary>
        void IRadioButton.SetEnabled(bool value)
        {
          RadioButtonDescriptor.EnabledProperty.SetValue(this, value);
        }

        BridaNia.Model.IExpression IRadioButtonSignature.Style => (BridaNia.Model.IExpression)RadioButtonDescriptor.StyleProperty.GetExpression(this);
        BridaNia.Model.IExpression IRadioButton.Style => (BridaNia.Model.IExpression)RadioButtonDescriptor.StyleProperty.GetExpression(this);
        void IRadioButton.SetStyle(string value)
        {
          RadioButtonDescriptor.StyleProperty.SetValue(this,value);
        }

        string IRadioButton.Name
        {
          get { return this.Name; }
          // The setter goes through the IModelObjectWithName implementation instead of assigning
          // Name directly.
          set { ((ServiceStudio.PluginAPI.Model.IModelObjectWithName)this).Name = value; }
        }


        /// <summary>
        /// Single() throws InvalidOperationException if the widget has zero placeholders or more
        /// than one, and the cast throws if that placeholder is not an IContent.
        /// </summary>
        private IContent GetContent()
        {
            return (IContent)((ICustomWidget)this).Placeholders.Single();
        }

        IEnumerable<IMobileWidgetSignature> IRadioButtonSignature.Widgets
        {
          get { return GetContent().Widgets; }
        }

        IEnumerable<IMobileWidget> IRadioButton.Widgets
        {
          get { return GetContent().Widgets; }  
        }
        /// <summary>
        /// New widgets are created inside the content placeholder, not on the radio button itself.
        /// </summary>
        T IRadioButton.CreateWidget<T>(string name, IKey key)
        {
            return GetContent().CreateWidget<T>(name, key);
        }

        /// <summary>
        /// Builds a new ExtendedProperty with this widget as its owner.
        /// </summary>
        IExtendedProperty IRadioButton.CreateExtendedProperty()
        {
            return new ExtendedProperty(this);
        }

        /// <summary>
        /// Builds a new ExtendedEvent with this widget as its owner.
        /// </summary>
        IEvent IRadioButton.CreateEvent()
        {
            return new ExtendedEvent(this);
        }

        void IRadioButton.SetVisible(string text)
        {
            base.SetVisible(text);
        }

        BridaNia.Model.IExpression IRadioButton.Visible => (BridaNia.Model.IExpression)Visible;

        /// <summary>
        /// Events and extended properties expose the base class sequences rather than copies built
        /// here.
        /// </summary>
        ISequence<IEvent> IRadioButton.Events => base.ExtendedEventsSequence;
        IEnumerable<IExtendedPropertySignature> IRadioButtonSignature.ExtendedProperties => base.ExtendedPropertiesSequence;
        ISequence<IExtendedProperty> IRadioButton.ExtendedProperties => base.ExtendedPropertiesSequence;


        protected override AbstractObjectKind ConcreteKind => Kind.Instance;

        public class Kind : CustomWidget.Kind
        {
            public static readonly Kind Instance = new Kind();

            /// <summary> Returns the model feature </summary>
            public override BridaNia.MetaModel.ModelFeatures.ModelFeature ModelFeature =>
                ModelFeatures.RadioButtonWidget;

            /// <summary>
            /// Loading and merging both use the private key constructor.
            /// </summary>
            protected override AbstractObject CreateInstanceFromLoader(ObjectKey key)
            {
                return new RadioButton(key);
            }

            protected override AbstractObject CreateInstanceOnMerge(ObjectKey key)
            {
                return new RadioButton(key);
            }

            /// <summary>
            /// Compares by reference with RadioButtonDescriptor.Instance and throws for any other
            /// descriptor. On success the object gets a null key and the given parent and name.
            /// </summary>
            public override AbstractObject CreateInstanceInParent(AbstractObject parent, string name, ServiceStudio.PluginAPI.Descriptors.CustomObjectDescriptor customObjectDescriptor)
            {
              if (customObjectDescriptor != RadioButtonDescriptor.Instance)
              {
                throw new System.InvalidOperationException("Object descriptor is not of the correct type");
              }
              return new RadioButton(parent, null, name);
            }

            protected override string ConcreteClassTagName
            {
                get { return "BridaNia.Plugin.NRWidgets.RadioButton"; }
            }

            public override ServiceStudio.PluginAPI.Descriptors.CustomObjectDescriptor Descriptor
            {
              get { return ServiceStudio.PluginAPI.Descriptors.CustomObjectDescriptor<RadioButtonDescriptor>.Instance; }
            }

            public override System.Type ConcreteInterfaceType
            {
                get { return typeof(IRadioButton); }
            }

            /// <summary>
            /// Links this kind to the read-only ReferenceRadioButton kind.
            /// </summary>
            public override AbstractObjectKind ReferenceObjectKind => ReferenceRadioButton.Kind.Instance;
        }
    }
}
