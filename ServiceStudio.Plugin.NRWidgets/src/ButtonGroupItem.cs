/*
 * Wraps a custom widget model object as a button group item, exposing its value, enabled, style
 * and visible expressions, its name, child widgets, extended properties and events through
 * IButtonGroupItem and the read-only IButtonGroupItemSignature. Each descriptor-backed getter and
 * setter goes through the static properties of ButtonGroupItemDescriptor, so both interfaces read
 * the same stored value. Child widgets live in the widget's single placeholder, which GetContent
 * reaches. The nested Kind is the factory the model uses to build instances on load, merge or
 * insertion into a parent. It also links this type to its ReferenceButtonGroupItem counterpart.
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
    using System.Linq;
    using BridaNia.Model;
    using BridaNia.Model.UI;
    using BridaNia.Model.UI.Mobile.Events;
    using BridaNia.Model.UI.Mobile.Widgets;
    using IExtendedProperty = BridaNia.Model.IExtendedProperty;

    internal sealed class ButtonGroupItem: CustomWidget, IButtonGroupItem
    {
        /// <summary>
        /// Only the Kind factory calls this, to rebuild an item from its key during load or merge;
        /// it passes null as the second base argument.
        /// </summary>
        private ButtonGroupItem(ObjectKey key) : base(key, null)
        {
        }

        /// <summary>
        /// Public creation path without a key; it forwards null as the key to the
        /// descriptor-binding constructor below.
        /// </summary>
        public ButtonGroupItem(AbstractObject parent, string name) : this(parent, null, name)
        {
        }

        /// <summary>
        /// Binds the new widget to the ButtonGroupItemDescriptor singleton, which defines the
        /// properties every accessor below reads and writes.
        /// </summary>
        [ModelAPIConstructor]
        internal ButtonGroupItem(AbstractObject parent, ObjectKey key, string name) : base(parent, key, name,
            CustomObjectDescriptor<ButtonGroupItemDescriptor>.Instance)
        {
        }

        /// <summary>
        /// Restores the item from undo data by handing the reader to the base class.
        /// </summary>
        public ButtonGroupItem(IUndoDeserializer reader) : base(reader)
        {
        }

        /// <summary>
        /// The signature and full-interface Value getters read the same descriptor property, so
        /// both views return the same stored expression, cast to the model expression type.
        /// </summary>
        BridaNia.Model.IExpression IButtonGroupItemSignature.Value => (BridaNia.Model.IExpression)ButtonGroupItemDescriptor.ValueProperty.GetExpression(this);
        BridaNia.Model.IExpression IButtonGroupItem.Value => (BridaNia.Model.IExpression)ButtonGroupItemDescriptor.ValueProperty.GetExpression(this);

        /// <summary>
        /// Both SetValue overloads store through ValueProperty; the parameter's static type, string
        /// or object, picks which descriptor SetValue overload runs.
        /// </summary>
        void IButtonGroupItem.SetValue(string value)
        {
            ButtonGroupItemDescriptor.ValueProperty.SetValue(this, value);
        }

        void IButtonGroupItem.SetValue(object value)
        {
            ButtonGroupItemDescriptor.ValueProperty.SetValue(this, value);
        }

        BridaNia.Model.IExpression IButtonGroupItemSignature.Enabled => (BridaNia.Model.IExpression)ButtonGroupItemDescriptor.EnabledProperty
            .GetExpression(this);

        BridaNia.Model.IExpression IButtonGroupItem.Enabled => (BridaNia.Model.IExpression)ButtonGroupItemDescriptor.EnabledProperty
            .GetExpression(this);

        /// <summary>
        /// Both overloads target EnabledProperty; the compiler picks the descriptor's SetValue
        /// overload from the parameter type, string or bool.
        /// </summary>
        void IButtonGroupItem.SetEnabled(string value)
        {
            ButtonGroupItemDescriptor.EnabledProperty.SetValue(this, value);
        }

        void IButtonGroupItem.SetEnabled(bool value)
        {
            ButtonGroupItemDescriptor.EnabledProperty.SetValue(this, value);
        }

        BridaNia.Model.IExpression IButtonGroupItemSignature.Style => (BridaNia.Model.IExpression)ButtonGroupItemDescriptor.StyleProperty.GetExpression(this);

        BridaNia.Model.IExpression IButtonGroupItem.Style => (BridaNia.Model.IExpression)ButtonGroupItemDescriptor.StyleProperty.GetExpression(this);

        void IButtonGroupItem.SetStyle(string value)
        {
            ButtonGroupItemDescriptor.StyleProperty.SetValue(this, value);
        }

        /// <summary>
        /// Name is forwarded to the IModelObjectWithName implementation, so renaming through this
        /// interface renames the model object itself.
        /// </summary>
        string IButtonGroupItem.Name
        {
            get => ((IModelObjectWithName)this).Name;
            set => ((IModelObjectWithName)this).Name = value;
        }

        /// <summary>
        /// Single throws InvalidOperationException if the widget has no placeholder or more than
        /// one, and the cast throws if that placeholder is not an IContent; Widgets and
        /// CreateWidget both depend on exactly one content placeholder.
        /// </summary>
        private BridaNia.Model.UI.Mobile.IContent GetContent()
        {
            return (BridaNia.Model.UI.Mobile.IContent)((ICustomWidget)this).Placeholders.Single();
        }

        System.Collections.Generic.IEnumerable<BridaNia.Model.UI.Mobile.Widgets.IMobileWidgetSignature> IButtonGroupItemSignature.Widgets => GetContent().Widgets;
        System.Collections.Generic.IEnumerable<BridaNia.Model.UI.Mobile.Widgets.IMobileWidget> IButtonGroupItem.Widgets => GetContent().Widgets;

        /// <summary>
        /// New child widgets are created inside the single content placeholder rather than on the
        /// item itself; name and key pass through unchanged.
        /// </summary>
        T IButtonGroupItem.CreateWidget<T>(string name, IKey key)
        {
            return GetContent().CreateWidget<T>(name, key);
        }

        /// <summary>
        /// Visible does not come from ButtonGroupItemDescriptor; it is the base widget's expression
        /// cast to the model expression type.
        /// </summary>
        BridaNia.Model.IExpression IButtonGroupItem.Visible => (BridaNia.Model.IExpression)base.Visible;

        /// <summary>
        /// Both interfaces expose the same ExtendedPropertiesSequence, the signature view only as
        /// an enumerable and the full view as an ISequence.
        /// </summary>
        System.Collections.Generic.IEnumerable<IExtendedPropertySignature> IButtonGroupItemSignature.ExtendedProperties => ExtendedPropertiesSequence;
        ISequence<IExtendedProperty> IButtonGroupItem.ExtendedProperties => ExtendedPropertiesSequence;

        /// <summary>
        /// Builds a new ExtendedProperty tied to this widget, passed as its CustomWidget base type.
        /// </summary>
        IExtendedProperty IButtonGroupItem.CreateExtendedProperty()
        {
            return new ExtendedProperty((CustomWidget)this);
        }

        /// <summary>
        /// Events map to the base ExtendedEventsSequence, and CreateEvent builds an ExtendedEvent
        /// for this widget the same way CreateExtendedProperty does.
        /// </summary>
        ISequence<IEvent> IButtonGroupItem.Events => ExtendedEventsSequence;

        IEvent IButtonGroupItem.CreateEvent()
        {
            return new ExtendedEvent((CustomWidget)this);
        }


        /// <summary>
        /// Returns the shared Kind singleton, tying every instance to the factory below.
        /// </summary>
        protected override AbstractObjectKind ConcreteKind => Kind.Instance;

        /// <summary>
        /// Forwards the visibility text to the base widget's SetVisible.
        /// </summary>
        void IButtonGroupItem.SetVisible(string text)
        {
            base.SetVisible(text);
        }

        #region Kind

        /// <summary>
        /// Factory and type metadata for ButtonGroupItem; it hides CustomWidget.Kind with new, and
        /// its Instance singleton is what ConcreteKind returns.
        /// </summary>
        public new class Kind: CustomWidget.Kind
        {
            /// <summary>
            /// Load and merge both build through the private key-only constructor.
            /// </summary>
            protected override AbstractObject CreateInstanceFromLoader(ObjectKey key)
            {
                return new ButtonGroupItem(key);
            }

            protected override AbstractObject CreateInstanceOnMerge(ObjectKey key)
            {
                return new ButtonGroupItem(key);
            }

            /// <summary>
            /// Any descriptor other than the ButtonGroupItemDescriptor singleton is rejected before
            /// anything is created; on a match the item is created under the parent with a null
            /// key.
            /// </summary>
            public override AbstractObject CreateInstanceInParent(AbstractObject parent, string name,
                CustomObjectDescriptor customObjectDescriptor)
            {
                if (customObjectDescriptor != CustomObjectDescriptor<ButtonGroupItemDescriptor>.Instance)
                {
                    throw new System.InvalidOperationException("Object descriptor is not of the correct type");
                }

                return new ButtonGroupItem(parent, null, name);
            }

            protected override string ConcreteClassTagName => "BridaNia.Plugin.NRWidgets.ButtonGroupItem";

            public override CustomObjectDescriptor Descriptor =>
                CustomObjectDescriptor<ButtonGroupItemDescriptor>.Instance;
            public override System.Type ConcreteInterfaceType => typeof(IButtonGroupItem);

            /// <summary>
            /// Links this kind to ReferenceButtonGroupItem's kind, the read-only signature
            /// counterpart.
            /// </summary>
            public override AbstractObjectKind ReferenceObjectKind => ReferenceButtonGroupItem.Kind.Instance;

            public static readonly Kind Instance = new Kind();
        }

        #endregion
    }
}
