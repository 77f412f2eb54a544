/*
 * Holds the model object for a Button Group widget, reached through the IButtonGroup and
 * IButtonGroupSignature interfaces. Each interface member reads or writes through the static
 * property and event definitions on ButtonGroupDescriptor, passing this instance, so the widget
 * keeps no fields of its own. Child widgets live in the content of the widget's single
 * placeholder. The nested Kind builds instances for loading, merging and creation in a parent, and
 * links the class to its descriptor, interface and reference kind. OnPropertyChanged keeps
 * Mandatory matched to the structure field that Variable is bound to.
 */
using BridaNia.Model;
using BridaNia.Model.Plugins;
using BridaNia.Model.UI.Mobile;
using BridaNia.Model.UI.Mobile.Events;
using BridaNia.Model.UI.Mobile.Widgets;
using BridaNia.ObjectKeys;
using ServiceStudio.Model;
using static ServiceStudio.Model.NRWebWidgets;
using ServiceStudio.PluginAPI;
using ServiceStudio.PluginAPI.Descriptors;
using ServiceStudio.PluginAPI.Descriptors.Properties;
using static ServiceStudio.PluginAPI.Extensions;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.PluginAPI.Model.UI;
using System;
using System.Collections.Generic;
using System.Linq;
using UI = ServiceStudio.PluginAPI.Model.UI;
using Property = ServiceStudio.PluginAPI.Descriptors.Properties.Property;
using IExpression = BridaNia.Model.IExpression;

namespace ServiceStudio.Plugin.NRWidgets
{
    internal sealed class ButtonGroup : CustomWidget, IButtonGroup, IButtonGroupSignature
    {
        /// <summary>
        /// This is currently the only way to update the Mandatoryness on the fly.
        /// </summary>
        public override void OnPropertyChanged(BridaNia.Model.IProperty changedProperty)
        {
            // Base handling runs first, so the Mandatory sync below sees the property change
            // already applied.
            base.OnPropertyChanged(changedProperty);

            // The cast to object makes this a reference check against the single Variable
            // definition, so a change to any other property returns here.
            if ((object)changedProperty != ButtonGroupDescriptor.VariableProperty)
            {
                return;
            }
            // This is null when Mandatory has no expression, and also when the expression gives no
            // boolean.
            var valueOfMandatory = ButtonGroupDescriptor.MandatoryProperty.GetExpression(this)?.AsBoolean();
            var variable = ButtonGroupDescriptor.VariableProperty.GetExpression(this);
            // The pattern needs a non-null variable with a non-null Type, so an unset or untyped
            // Variable leaves Mandatory untouched.
            if (!(variable is { Type: { } })) return;

            // Example: Variable is bound to a structure field with IsMandatory true while
            // Mandatory reads false, so Mandatory is set to true. When the two already agree, or
            // Mandatory came back null, nothing is written.
            if (variable.GetAssociatedObject() is IStructureField structureField && valueOfMandatory != null && structureField.IsMandatory != valueOfMandatory)
            {
                ButtonGroupDescriptor.MandatoryProperty.SetValue(this, structureField.IsMandatory);
            }
        }

        /// <summary>
        /// Has only a key, with null for the second base argument. Kind's loader and merge paths
        /// use it.
        /// </summary>
        private ButtonGroup(BridaNia.ObjectKeys.ObjectKey key) : base(key, null) { }

        public ButtonGroup(AbstractObject parent, string name) : this(parent, null, name) { }

        /// <summary>
        /// The constructor used for new widgets, tied to the ButtonGroupDescriptor singleton. The
        /// public two-argument constructor forwards here with a null key.
        /// </summary>
        [ModelAPIConstructor]
        internal ButtonGroup(AbstractObject parent, BridaNia.ObjectKeys.ObjectKey key, string name) : base(parent, key, name, CustomObjectDescriptor<ButtonGroupDescriptor>.Instance) { }

        /// <summary>
        /// Rebuilds the widget from undo data.
        /// </summary>
        public ButtonGroup(Undo.IUndoDeserializer reader) : base(reader) { }

        /// <summary>
        /// Both interfaces return the same Variable expression, cast to the BridaNia expression
        /// type.
        /// </summary>
        BridaNia.Model.IExpression IButtonGroupSignature.Variable => (BridaNia.Model.IExpression)ButtonGroupDescriptor.VariableProperty.GetExpression(this);
        BridaNia.Model.IExpression IButtonGroup.Variable => (BridaNia.Model.IExpression)ButtonGroupDescriptor.VariableProperty.GetExpression(this);
        void IButtonGroup.SetVariable(string value) => ButtonGroupDescriptor.VariableProperty.SetValue(this, value);

        BridaNia.Model.IExpression IButtonGroupSignature.Mandatory => (BridaNia.Model.IExpression)ButtonGroupDescriptor.MandatoryProperty.GetExpression(this);
        BridaNia.Model.IExpression IButtonGroup.Mandatory => (BridaNia.Model.IExpression)ButtonGroupDescriptor.MandatoryProperty.GetExpression(this);
        void IButtonGroup.SetMandatory(string value) => ButtonGroupDescriptor.MandatoryProperty.SetValue(this, value);
        /// <summary>
        /// The bool overload sets a literal value, while the string overload above takes expression
        /// text.
        /// </summary>
        void IButtonGroup.SetMandatory(bool value) => ButtonGroupDescriptor.MandatoryProperty.SetValue(this, value);

        BridaNia.Model.IExpression IButtonGroupSignature.Enabled => (BridaNia.Model.IExpression)ButtonGroupDescriptor.EnabledProperty.GetExpression(this);
        BridaNia.Model.IExpression IButtonGroup.Enabled => (BridaNia.Model.IExpression)ButtonGroupDescriptor.EnabledProperty.GetExpression(this);
        void IButtonGroup.SetEnabled(string value) => ButtonGroupDescriptor.EnabledProperty.SetValue(this, value);
        void IButtonGroup.SetEnabled(bool value) => ButtonGroupDescriptor.EnabledProperty.SetValue(this, value);

        BridaNia.Model.IExpression IButtonGroupSignature.Style => (BridaNia.Model.IExpression)ButtonGroupDescriptor.StyleProperty.GetExpression(this);
        BridaNia.Model.IExpression IButtonGroup.Style => (BridaNia.Model.IExpression)ButtonGroupDescriptor.StyleProperty.GetExpression(this);
        void IButtonGroup.SetStyle(string value) => ButtonGroupDescriptor.StyleProperty.SetValue(this, value);

        string IButtonGroup.Name
        {
            get => ((IModelObjectWithName)this).Name;
            set => ((IModelObjectWithName)this).Name = value;
        }

        /// <summary>
        /// Single() throws unless the widget has exactly one placeholder, and that placeholder is
        /// cast to IContent.
        /// </summary>
        private BridaNia.Model.UI.Mobile.IContent GetContent() => (BridaNia.Model.UI.Mobile.IContent)((ICustomWidget)this).Placeholders.Single();

        IEnumerable<IMobileWidgetSignature> IButtonGroupSignature.Widgets => GetContent().Widgets;
        IEnumerable<IMobileWidget> IButtonGroup.Widgets => GetContent().Widgets;
        /// <summary>
        /// New child widgets are created inside the placeholder content, the same collection that
        /// Widgets returns.
        /// </summary>
        T IButtonGroup.CreateWidget<T>(string name, BridaNia.Model.IKey key) => GetContent().CreateWidget<T>(name, key);

        /// <summary>
        /// The OnChange handler stored by the descriptor's event definition is cast to
        /// IBuiltinEvent.
        /// </summary>
        IBuiltinEvent IButtonGroup.OnChange => (IBuiltinEvent)ButtonGroupDescriptor.OnChangeEvent.GetEventHandler(this);

        /// <summary>
        /// Both views return the base class's extended-properties sequence.
        /// </summary>
        IEnumerable<BridaNia.Model.IExtendedPropertySignature> IButtonGroupSignature.ExtendedProperties => base.ExtendedPropertiesSequence;
        BridaNia.Model.ISequence<BridaNia.Model.IExtendedProperty> IButtonGroup.ExtendedProperties => base.ExtendedPropertiesSequence;
        BridaNia.Model.IExtendedProperty IButtonGroup.CreateExtendedProperty() => new ServiceStudio.Model.ExtendedProperty(this);

        BridaNia.Model.ISequence<BridaNia.Model.UI.Mobile.Events.IEvent> IButtonGroup.Events => this.ExtendedEventsSequence;
        BridaNia.Model.UI.Mobile.Events.IEvent IButtonGroup.CreateEvent() => new ServiceStudio.Model.ExtendedEvent(this);

        protected override AbstractObjectKind ConcreteKind => Kind.Instance;

        public class Kind : CustomWidget.Kind
        {
            /// <summary>
            /// A single shared kind, also returned by ConcreteKind above.
            /// </summary>
            public static readonly ButtonGroup.Kind Instance = new ButtonGroup.Kind();

            protected override AbstractObject CreateInstanceFromLoader(BridaNia.ObjectKeys.ObjectKey key) => new ButtonGroup(key);
            protected override AbstractObject CreateInstanceOnMerge(BridaNia.ObjectKeys.ObjectKey key) => new ButtonGroup(key);

            public override AbstractObject CreateInstanceInParent(AbstractObject parent, string name, CustomObjectDescriptor customObjectDescriptor)
            {
                // Throws unless it is given the ButtonGroupDescriptor singleton, so this kind
                // never builds a widget for another descriptor.
                if (customObjectDescriptor != CustomObjectDescriptor<ButtonGroupDescriptor>.Instance) throw new InvalidOperationException("Object descriptor is not of the correct type");
                return new ButtonGroup(parent, null, name);
            }

            /// <summary>
            /// The class tag string written for this kind.
            /// </summary>
            protected override string ConcreteClassTagName => "BridaNia.Plugin.NRWidgets.ButtonGroup";
            public override CustomObjectDescriptor Descriptor => CustomObjectDescriptor<ButtonGroupDescriptor>.Instance;
            public override Type ConcreteInterfaceType => typeof(IButtonGroup);
            /// <summary>
            /// References to a Button Group use the ReferenceButtonGroup kind.
            /// </summary>
            public override AbstractObjectKind ReferenceObjectKind => ReferenceButtonGroup.Kind.Instance;
        }
    }
}
