/*
 * Wraps a custom widget model object as a checkbox, exposing its bound variable, enabled and style
 * expressions, its name, the OnChange handler, extended properties and events through ICheckbox
 * and the read-only ICheckboxSignature. Descriptor-backed accessors read and write through
 * CheckboxDescriptor's static properties, so both interfaces share one stored value per property.
 * It has no placeholder content. The nested Kind builds instances for load, merge and insertion
 * and names ReferenceCheckbox as its reference kind.
 */
namespace ServiceStudio.Plugin.NRWidgets
{
    using BridaNia.ObjectKeys;
    using ServiceStudio.Model;
    using static ServiceStudio.Model.NRWebWidgets;
    using ServiceStudio.PluginAPI.Descriptors;
    using ServiceStudio.PluginAPI.Model;
    using ServiceStudio.PluginAPI.Model.UI;
    using ServiceStudio.Undo;
    using System.Collections.Generic;
    using BridaNia.Model;
    using BridaNia.Model.UI;
    using BridaNia.Model.UI.Mobile.Events;
    using BridaNia.Model.UI.Mobile.Widgets;
    using IExtendedProperty = BridaNia.Model.IExtendedProperty;

    internal sealed class Checkbox: CustomWidget, ICheckbox
    {
        /// <summary>
        /// Only the Kind factory calls this, to rebuild a checkbox from its key during load or
        /// merge.
        /// </summary>
        private Checkbox(ObjectKey key) : base(key, null)
        {
        }

        public Checkbox(AbstractObject parent, string name) : this(parent, null, name)
        {
        }

        /// <summary>
        /// Binds the checkbox to the CheckboxDescriptor singleton, which defines Variable, Enabled,
        /// Style and OnChange.
        /// </summary>
        [ModelAPIConstructor]
        internal Checkbox(AbstractObject parent, ObjectKey key, string name) : base(parent, key, name,
            CustomObjectDescriptor<CheckboxDescriptor>.Instance)
        {
        }

        /// <summary>
        /// Restores the checkbox from undo data through the base reader constructor.
        /// </summary>
        public Checkbox(IUndoDeserializer reader) : base(reader)
        {
        }

        /// <summary>
        /// Both interfaces read VariableProperty, so the signature and full views see the same
        /// expression.
        /// </summary>
        BridaNia.Model.IExpression ICheckboxSignature.Variable => (BridaNia.Model.IExpression)CheckboxDescriptor.VariableProperty.GetExpression(this);
        BridaNia.Model.IExpression ICheckbox.Variable => (BridaNia.Model.IExpression)CheckboxDescriptor.VariableProperty.GetExpression(this);

        /// <summary>
        /// Variable has only a string setter, while Enabled also accepts a bool.
        /// </summary>
        void ICheckbox.SetVariable(string value)
        {
            CheckboxDescriptor.VariableProperty.SetValue(this, value);
        }

        BridaNia.Model.IExpression ICheckboxSignature.Enabled => (BridaNia.Model.IExpression)CheckboxDescriptor.EnabledProperty
            .GetExpression(this);

        BridaNia.Model.IExpression ICheckbox.Enabled => (BridaNia.Model.IExpression)CheckboxDescriptor.EnabledProperty.GetExpression(this);

        void ICheckbox.SetEnabled(string value)
        {
            CheckboxDescriptor.EnabledProperty.SetValue(this, value);
        }

        /// <summary>
        /// The bool overload stores through the same EnabledProperty as the string overload; the
        /// argument type picks the descriptor's SetValue overload.
        /// </summary>
        void ICheckbox.SetEnabled(bool value)
        {
            CheckboxDescriptor.EnabledProperty.SetValue(this, value);
        }

        BridaNia.Model.IExpression ICheckboxSignature.Style => (BridaNia.Model.IExpression)CheckboxDescriptor.StyleProperty.GetExpression(this);
        BridaNia.Model.IExpression ICheckbox.Style => (BridaNia.Model.IExpression)CheckboxDescriptor.StyleProperty.GetExpression(this);

        void ICheckbox.SetStyle(string value)
        {
            CheckboxDescriptor.StyleProperty.SetValue(this, value);
        }

        /// <summary>
        /// Forwards to the IModelObjectWithName implementation, so the interface name and the model
        /// name are one value.
        /// </summary>
        string ICheckbox.Name
        {
            get => ((IModelObjectWithName)this).Name;
            set => ((IModelObjectWithName)this).Name = value;
        }

        /// <summary>
        /// The handler comes from CheckboxDescriptor.OnChangeEvent and is cast to IBuiltinEvent;
        /// the cast throws if the descriptor returns any other event type.
        /// </summary>
        IBuiltinEvent ICheckbox.OnChange => (BridaNia.Model.UI.Mobile.Events.IBuiltinEvent)CheckboxDescriptor.OnChangeEvent.GetEventHandler(this);

        IEnumerable<IExtendedPropertySignature> ICheckboxSignature.ExtendedProperties => ExtendedPropertiesSequence;
        /// <summary>
        /// The full interface exposes the base ExtendedPropertiesSequence as an ISequence, the
        /// signature only as an enumerable.
        /// </summary>
        ISequence<IExtendedProperty> ICheckbox.ExtendedProperties => ExtendedPropertiesSequence;

        /// <summary>
        /// Creates an ExtendedProperty tied to this widget, passed as its CustomWidget base type;
        /// CreateEvent below does the same for ExtendedEvent.
        /// </summary>
        IExtendedProperty ICheckbox.CreateExtendedProperty()
        {
            return new ExtendedProperty((CustomWidget)this);
        }

        ISequence<IEvent> ICheckbox.Events => ExtendedEventsSequence;

        IEvent ICheckbox.CreateEvent()
        {
            return new ExtendedEvent((CustomWidget)this);
        }

        /// <summary>
        /// Returns the Kind singleton used as this checkbox's factory.
        /// </summary>
        protected override AbstractObjectKind ConcreteKind => Kind.Instance;

        #region Kind

        public new class Kind: CustomWidget.Kind
        {
            /// <summary>
            /// Load and merge both use the private key-only constructor.
            /// </summary>
            protected override AbstractObject CreateInstanceFromLoader(ObjectKey key)
            {
                return new Checkbox(key);
            }

            protected override AbstractObject CreateInstanceOnMerge(ObjectKey key)
            {
                return new Checkbox(key);
            }

            public override AbstractObject CreateInstanceInParent(AbstractObject parent, string name,
                CustomObjectDescriptor customObjectDescriptor)
            {
                // Only the CheckboxDescriptor singleton is accepted; any other descriptor throws
                // before anything is created.
                if (customObjectDescriptor != CustomObjectDescriptor<CheckboxDescriptor>.Instance)
                {
                    throw new System.InvalidOperationException("Object descriptor is not of the correct type");
                }

                return new Checkbox(parent, null, name);
            }

            protected override string ConcreteClassTagName => "BridaNia.Plugin.NRWidgets.Checkbox";

            public override CustomObjectDescriptor Descriptor => CustomObjectDescriptor<CheckboxDescriptor>.Instance;
            public override System.Type ConcreteInterfaceType => typeof(ICheckbox);

            /// <summary>
            /// Links this kind to ReferenceCheckbox's kind, the read-only counterpart.
            /// </summary>
            public override AbstractObjectKind ReferenceObjectKind => ReferenceCheckbox.Kind.Instance;

            public static readonly Kind Instance = new Kind();
        }

        #endregion
    }
}
