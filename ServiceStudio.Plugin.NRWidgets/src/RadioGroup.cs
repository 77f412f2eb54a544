/*
 * Model object for a Radio Group widget that exposes its descriptor-defined properties through
 * typed interfaces. Each getter and setter is an explicit interface member. It forwards to a
 * static property or event on RadioGroupDescriptor, so the signature view and the model view read
 * the same stored expression. Child widgets live in the group's single placeholder. A nested Kind
 * builds instances for loading, merging and creation under a parent. When the Variable property
 * changes, OnPropertyChanged copies the mandatory flag of a bound structure field into the group's
 * Mandatory property.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BridaNia.MetaModel.ModelFeatures;
using BridaNia.Model;
using BridaNia.Model.UI.Mobile.Events;
using BridaNia.ObjectKeys;
using ServiceStudio.Model;
using static ServiceStudio.Model.NRWebWidgets;
using IMobileWidget = BridaNia.Model.UI.Mobile.Widgets.IMobileWidget;
using IMobileWidgetSignature = BridaNia.Model.UI.Mobile.Widgets.IMobileWidgetSignature;
using IContent = BridaNia.Model.UI.Mobile.IContent;

namespace ServiceStudio.Plugin.NRWidgets {

    /// <summary>
    /// RadioGroup object (IRadioGroup) representing a RadioGroup.
    /// </summary>
    internal sealed class RadioGroup : ServiceStudio.Model.NRWebWidgets.CustomWidget, IRadioGroup, IRadioGroupSignature {

        #region Properties

        /// <summary>
        /// Signature and model views return the same expression, cast to the model's expression
        /// interface.
        /// </summary>
        BridaNia.Model.IExpression IRadioGroupSignature.Variable {
            get {
                return (BridaNia.Model.IExpression)RadioGroupDescriptor.VariableProperty.GetExpression(this);
            }
        }

        BridaNia.Model.IExpression IRadioGroup.Variable {
            get {
                return (BridaNia.Model.IExpression)RadioGroupDescriptor.VariableProperty.GetExpression(this);
            }
        }

        /// <summary>
        /// The cast to Property&lt;string&gt; stores the text as the variable expression.
        /// </summary>
        void IRadioGroup.SetVariable(string value) {
            ((ServiceStudio.PluginAPI.Descriptors.Properties.Property<string>)RadioGroupDescriptor.VariableProperty).SetValue(this, value);
        }

        BridaNia.Model.IExpression IRadioGroupSignature.Mandatory {
            get {
                return (BridaNia.Model.IExpression)RadioGroupDescriptor.MandatoryProperty.GetExpression(this);
            }
        }

        BridaNia.Model.IExpression IRadioGroup.Mandatory {
            get {
                return (BridaNia.Model.IExpression)RadioGroupDescriptor.MandatoryProperty.GetExpression(this);
            }
        }

        /// <summary>
        /// The string overload stores an expression, while the bool overload below stores a literal
        /// through Property&lt;bool&gt;.
        /// </summary>
        void IRadioGroup.SetMandatory(string value) {
            RadioGroupDescriptor.MandatoryProperty.SetValue(this, value);
        }

        void IRadioGroup.SetMandatory(bool value) {
            ((ServiceStudio.PluginAPI.Descriptors.Properties.Property<bool>)RadioGroupDescriptor.MandatoryProperty).SetValue(this, value);
        }

        BridaNia.Model.IExpression IRadioGroupSignature.Enabled {
            get {
                return (BridaNia.Model.IExpression)RadioGroupDescriptor.EnabledProperty.GetExpression(this);
            }
        }

        BridaNia.Model.IExpression IRadioGroup.Enabled {
            get {
                return (BridaNia.Model.IExpression)RadioGroupDescriptor.EnabledProperty.GetExpression(this);
            }
        }

        void IRadioGroup.SetEnabled(string value) {
            RadioGroupDescriptor.EnabledProperty.SetValue(this, value);
        }

        void IRadioGroup.SetEnabled(bool value) {
            ((ServiceStudio.PluginAPI.Descriptors.Properties.Property<bool>)RadioGroupDescriptor.EnabledProperty).SetValue(this, value);
        }

        /// <summary>
        /// StyleProperty is cast to its expression form before reading or writing it.
        /// </summary>
        BridaNia.Model.IExpression IRadioGroupSignature.Style {
            get {
                return (BridaNia.Model.IExpression)((ServiceStudio.PluginAPI.Descriptors.Properties.ExpressionProperty<string>)RadioGroupDescriptor.StyleProperty).GetExpression(this);
            }
        }

        BridaNia.Model.IExpression IRadioGroup.Style {
            get {
                return (BridaNia.Model.IExpression)((ServiceStudio.PluginAPI.Descriptors.Properties.ExpressionProperty<string>)RadioGroupDescriptor.StyleProperty).GetExpression(this);
            }
        }

        void IRadioGroup.SetStyle(string value) {
            ((ServiceStudio.PluginAPI.Descriptors.Properties.ExpressionProperty<string>)RadioGroupDescriptor.StyleProperty).SetValue(this, value);
        }

        /// <summary>
        /// Name reads and writes through the plugin name interface, so both views share one name.
        /// </summary>
        string IRadioGroup.Name {
            get {
                return ((ServiceStudio.PluginAPI.Model.IModelObjectWithName)this).Name;
            }
            set {
                ((ServiceStudio.PluginAPI.Model.IModelObjectWithName)this).Name = value;
            }
        }

        #endregion Properties

        #region Children

        /// <summary>
        /// Single throws unless the group has exactly one placeholder, so every child access
        /// assumes that layout.
        /// </summary>
        private IContent GetContent() {
            return (BridaNia.Model.UI.Mobile.IContent)((ServiceStudio.PluginAPI.Model.UI.ICustomWidget)this).Placeholders.Single<ServiceStudio.PluginAPI.Model.UI.IPlaceholderWidget>();
        }

        IEnumerable<IMobileWidgetSignature> IRadioGroupSignature.Widgets {
            get {
                return GetContent().Widgets;
            }
        }

        IEnumerable<IMobileWidget> IRadioGroup.Widgets {
            get {
                return GetContent().Widgets;
            }
        }

        /// <summary>
        /// New children are always created inside the single content placeholder.
        /// </summary>
        T IRadioGroup.CreateWidget<T>(string name, IKey key) {
            return GetContent().CreateWidget<T>(name, key);
        }

        #endregion Children

        #region Events

        /// <summary>
        /// Looks up the handler for the descriptor's OnChange event on this object and exposes it
        /// as a built-in event.
        /// </summary>
        IBuiltinEvent IRadioGroup.OnChange {
            get {
                return (IBuiltinEvent)RadioGroupDescriptor.OnChangeEvent.GetEventHandler((ServiceStudio.PluginAPI.Model.ICustomObjectWithEventHandlers)this);
            }
        }

        #endregion

        #region Predefined Custom Properties

        /// <summary>
        /// Both views return the same extended property sequence kept by the base class.
        /// </summary>
        IEnumerable<IExtendedPropertySignature> IRadioGroupSignature.ExtendedProperties {
            get {
                return base.ExtendedPropertiesSequence;
            }
        }

        ISequence<IExtendedProperty> IRadioGroup.ExtendedProperties {
            get {
                return base.ExtendedPropertiesSequence;
            }
        }

        /// <summary>
        /// Builds an extended property owned by this group; adding it to the sequence is left to
        /// the caller.
        /// </summary>
        IExtendedProperty IRadioGroup.CreateExtendedProperty() {
            return new ServiceStudio.Model.ExtendedProperty(this);
        }

        ISequence<IEvent> IRadioGroup.Events {
            get {
                return base.ExtendedEventsSequence;
            }
        }

        IEvent IRadioGroup.CreateEvent() {
            return new ServiceStudio.Model.ExtendedEvent(this);
        }


        #endregion


        #region Private Constructors

        /// <summary>
        /// Key-only constructor with no parent, used by Kind when loading or merging.
        /// </summary>
        private RadioGroup(ObjectKey key)
            : base(key, null) {
        }

        /// <summary>
        /// A null key is passed through, and the three-argument constructor binds the object to
        /// RadioGroupDescriptor.Instance.
        /// </summary>
        public RadioGroup(AbstractObject parent, string name)
            : this(parent, null, name) {
        }

        [ModelAPIConstructor]
        internal RadioGroup(AbstractObject parent, ObjectKey key, string name)
            : base(parent, key, name, RadioGroupDescriptor.Instance) {
        }

        /// <summary>
        /// Rebuilds the object from undo data through the base class.
        /// </summary>
        public RadioGroup(ServiceStudio.Undo.IUndoDeserializer reader)
            : base(reader) {
        }

        #endregion Private Constructors

        protected override AbstractObjectKind ConcreteKind {
            get {
                return RadioGroup.Kind.Instance;
            }
        }

        /// <summary>
        /// RadioGroup object Kind.
        /// </summary>
        public class Kind : CustomWidget.Kind {
            /// <summary>
            /// Groups share the radio button model feature.
            /// </summary>
            public override ModelFeature ModelFeature {
                get {
                    return ModelFeatures.RadioButtonWidget;
                }
            }

            /// <summary>
            /// Loading and merging both build an empty instance from the key, through the private
            /// constructor.
            /// </summary>
            protected override ServiceStudio.Model.AbstractObject CreateInstanceFromLoader(ObjectKey key) {
                return new RadioGroup(key);
            }

            protected override ServiceStudio.Model.AbstractObject CreateInstanceOnMerge(ObjectKey key) {
                return new RadioGroup(key);
            }

            /// <summary>
            /// Refuses any descriptor other than the Radio Group one, throwing
            /// InvalidOperationException, so a group is never created with a foreign descriptor.
            /// </summary>
            public override ServiceStudio.Model.AbstractObject CreateInstanceInParent(ServiceStudio.Model.AbstractObject parent, string name, ServiceStudio.PluginAPI.Descriptors.CustomObjectDescriptor customObjectDescriptor) {
                if (customObjectDescriptor != RadioGroupDescriptor.Instance) {
                    throw new InvalidOperationException("Object descriptor is not of the correct type");
                }

                return new RadioGroup(parent, null, name);
            }


            /// <summary>
            /// Tag name for this class. It keeps the BridaNia.Plugin prefix, which differs from
            /// this namespace.
            /// </summary>
            protected override string ConcreteClassTagName {
                get {
                    return "BridaNia.Plugin.NRWidgets.RadioGroup";
                }
            }
            public override ServiceStudio.PluginAPI.Descriptors.CustomObjectDescriptor Descriptor {
                get { return RadioGroupDescriptor.Instance; }
            }

            public override Type ConcreteInterfaceType {
                get {
                    return typeof(IRadioGroup);
                }
            }

            /// <summary>
            /// References to a group use the ReferenceRadioGroup kind.
            /// </summary>
            public override AbstractObjectKind ReferenceObjectKind {
                get {
                    return ReferenceRadioGroup.Kind.Instance;
                }
            }

            /// <summary>
            /// Shared kind instance returned by ConcreteKind.
            /// </summary>
            public static readonly RadioGroup.Kind Instance = new Kind();
        }

        /// <summary>
        /// Only a Variable change is handled here. Syncing needs a typed variable bound to a
        /// structure field, plus a Mandatory value that reads as a boolean. If Mandatory gives no
        /// boolean, it is left as is.
        /// </summary>
        public override void OnPropertyChanged(IProperty changedProperty) {
            base.OnPropertyChanged(changedProperty);

            if (changedProperty == RadioGroupDescriptor.VariableProperty) {
                ServiceStudio.PluginAPI.Model.IExpression mandatory = RadioGroupDescriptor.MandatoryProperty.GetExpression(this);
                ServiceStudio.PluginAPI.Model.IExpression variable = RadioGroupDescriptor.VariableProperty.GetExpression(this);
                bool? newMandatory = mandatory?.AsBoolean();
                //Update the Widget Mandatory Property when the Variable changes
                if (variable != null && variable.Type != null) {
                    // Example: if Mandatory is False and the new variable points to a field marked
                    // mandatory, Mandatory is set to True. If the two already agree, nothing is
                    // written.
                    if (variable.GetAssociatedObject() is ServiceStudio.PluginAPI.Model.IStructureField structureField && newMandatory.HasValue) {
                        if (structureField.IsMandatory != newMandatory.Value) {
                            ((ServiceStudio.PluginAPI.Descriptors.Properties.Property<bool>)RadioGroupDescriptor.MandatoryProperty).SetValue(this, structureField.IsMandatory);
                        }
                    }
                }
            }
        }
    }
}
