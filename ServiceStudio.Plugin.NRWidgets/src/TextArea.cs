/*
 * Models an editable text-area widget whose values are stored through TextAreaDescriptor's static
 * property and event objects. It implements the read-only ITextAreaSignature and the editable
 * ITextArea explicitly. Both interfaces call the same descriptor property with this as owner, so
 * they always report the same value. Expression-valued properties are read as IExpression but
 * written as a string, and Mandatory and Enabled also accept a bool. The nested Kind creates
 * instances during loading, merging or inside a parent, and only for the TextAreaDescriptor
 * singleton. It links to ReferenceTextArea.Kind as the matching reference kind.
 */
using System;
using System.Collections.Generic;
using BridaNia.ObjectKeys;
using BridaNia.Model;
using BridaNia.Model.UI.Mobile.Events;
using ServiceStudio.Model;
using static ServiceStudio.Model.NRWebWidgets;
using ServiceStudio.PluginAPI.Descriptors;
using ServiceStudio.PluginAPI.Descriptors.Properties;
using ServiceStudio.PluginAPI.Model;
using IExtendedProperty = BridaNia.Model.IExtendedProperty;

namespace ServiceStudio.Plugin.NRWidgets
{
    internal sealed class TextArea : CustomWidget, ITextArea
    {
        /// <summary>
        /// Used only by the loader and merge factories. It has no parent or name and passes null
        /// where the other constructors pass a descriptor.
        /// </summary>
        private TextArea(ObjectKey key) : base(key, null)
        {
        }

        /// <summary>
        /// Chains to the attributed constructor with a null key.
        /// </summary>
        public TextArea(AbstractObject parent, string name) : this(parent, null, name)
        {
        }

        /// <summary>
        /// This is the only constructor here that hands the TextAreaDescriptor singleton to the
        /// base. CreateInstanceInParent reaches it with a null key.
        /// </summary>
        [ModelAPIConstructor]
        internal TextArea(AbstractObject parent, ObjectKey key, string name) : base(parent, key, name,
            CustomObjectDescriptor<TextAreaDescriptor>.Instance)
        {
        }

        public TextArea(ServiceStudio.Undo.IUndoDeserializer reader) : base(reader)
        {
        }

        #region interface ITextArea accessors generated code

        BridaNia.Model.IExpression ITextAreaSignature.Variable
        {
            // This getter and the ITextArea one below read the same descriptor property, so both
            // interfaces report one stored value.
            get { return (BridaNia.Model.IExpression)TextAreaDescriptor.VariableProperty.GetExpression(this); }
        }

        BridaNia.Model.IExpression ITextArea.Variable
        {
            get { return (BridaNia.Model.IExpression)TextAreaDescriptor.VariableProperty.GetExpression(this); }
        }

        void ITextArea.SetVariable(string value)
        {
            // The setter takes a raw string while the getter returns an IExpression. Any
            // translation between the two happens inside the property's SetValue, not in this
            // class.
            TextAreaDescriptor.VariableProperty.SetValue(this, value);
        }

        BridaNia.Model.IExpression ITextAreaSignature.Prompt
        {
            get { return (BridaNia.Model.IExpression)TextAreaDescriptor.PromptProperty.GetExpression(this); }
        }

        BridaNia.Model.IExpression ITextArea.Prompt
        {
            get { return (BridaNia.Model.IExpression)TextAreaDescriptor.PromptProperty.GetExpression(this); }
        }

        void ITextArea.SetPrompt(string value)
        {
            TextAreaDescriptor.PromptProperty.SetValue(this, value);
        }

        int? ITextAreaSignature.MaxLength
        {
            get { return TextAreaDescriptor.MaxLengthProperty.GetValue(this); }
        }

        int? ITextArea.MaxLength
        {
            get { return TextAreaDescriptor.MaxLengthProperty.GetValue(this); }
            // The int? is passed through unchanged, null included.
            set { TextAreaDescriptor.MaxLengthProperty.SetValue(this, value); }
        }

        int? ITextAreaSignature.TextLines
        {
            get { return TextAreaDescriptor.TextLinesProperty.GetValue(this); }
        }

        int? ITextArea.TextLines
        {
            get { return TextAreaDescriptor.TextLinesProperty.GetValue(this); }
            set { TextAreaDescriptor.TextLinesProperty.SetValue(this, value); }
        }

        BridaNia.Model.IExpression ITextAreaSignature.Mandatory
        {
            get { return (BridaNia.Model.IExpression)TextAreaDescriptor.MandatoryProperty.GetExpression(this); }
        }

        BridaNia.Model.IExpression ITextArea.Mandatory
        {
            get { return (BridaNia.Model.IExpression)TextAreaDescriptor.MandatoryProperty.GetExpression(this); }
        }

        void ITextArea.SetMandatory(string value)
        {
            TextAreaDescriptor.MandatoryProperty.SetValue(this, value);
        }

        /// <summary>
        /// This overload writes to the same MandatoryProperty as the string overload above. Only
        /// the SetValue overload chosen differs.
        /// </summary>
        void ITextArea.SetMandatory(bool value)
        {
            TextAreaDescriptor.MandatoryProperty.SetValue(this, value);
        }

        BridaNia.Model.IExpression ITextAreaSignature.Enabled
        {
            get { return (BridaNia.Model.IExpression)TextAreaDescriptor.EnabledProperty.GetExpression(this); }
        }

        BridaNia.Model.IExpression ITextArea.Enabled
        {
            get { return (BridaNia.Model.IExpression)TextAreaDescriptor.EnabledProperty.GetExpression(this); }
        }

        void ITextArea.SetEnabled(string value)
        {
            TextAreaDescriptor.EnabledProperty.SetValue(this, value);
        }

        void ITextArea.SetEnabled(bool value)
        {
            TextAreaDescriptor.EnabledProperty.SetValue(this, value);
        }

        BridaNia.Model.IExpression ITextAreaSignature.Style
        {
            get { return (BridaNia.Model.IExpression)TextAreaDescriptor.StyleProperty.GetExpression(this); }
        }

        BridaNia.Model.IExpression ITextArea.Style
        {
            get { return (BridaNia.Model.IExpression)TextAreaDescriptor.StyleProperty.GetExpression(this); }
        }

        void ITextArea.SetStyle(string value)
        {
            TextAreaDescriptor.StyleProperty.SetValue(this, value);
        }

        string ITextArea.Name
        {
            // Casting to IModelObjectWithName routes the call to that interface's implementation.
            // Calling ITextArea.Name here instead would recurse into this same property.
            get { return ((IModelObjectWithName)this).Name; }
            set { ((IModelObjectWithName)this).Name = value; }
        }

        IBuiltinEvent ITextArea.OnChange
        {
            // A direct cast: a handler that is not an IBuiltinEvent throws InvalidCastException.
            get { return (BridaNia.Model.UI.Mobile.Events.IBuiltinEvent)TextAreaDescriptor.OnChangeEvent.GetEventHandler(this); }
        }

        IEnumerable<IExtendedPropertySignature> ITextAreaSignature.ExtendedProperties
        {
            get { return ExtendedPropertiesSequence; }
        }

        ISequence<IExtendedProperty> ITextArea.ExtendedProperties
        {
            // The same base sequence that the signature exposes as IEnumerable is exposed here as
            // ISequence.
            get { return ExtendedPropertiesSequence; }
        }

        IExtendedProperty ITextArea.CreateExtendedProperty()
        {
            // Builds a new ExtendedProperty with this widget as its constructor argument.
            return new ExtendedProperty(this);
        }

        ISequence<BridaNia.Model.UI.Mobile.Events.IEvent> ITextArea.Events
        {
            // Events is backed by the base's ExtendedEventsSequence. CreateEvent below builds a
            // matching ExtendedEvent for this widget.
            get { return ExtendedEventsSequence; }
        }

        BridaNia.Model.UI.Mobile.Events.IEvent ITextArea.CreateEvent()
        {
            return new ExtendedEvent(this);
        }
        #endregion

        protected override AbstractObjectKind ConcreteKind
        {
            get { return Kind.Instance; }
        }

        public class Kind : CustomWidget.Kind
        {
            public static readonly Kind Instance = new Kind();

            protected override AbstractObject CreateInstanceFromLoader(ObjectKey key)
            {
                return new TextArea(key);
            }

            protected override AbstractObject CreateInstanceOnMerge(ObjectKey key)
            {
                return new TextArea(key);
            }

            public override AbstractObject CreateInstanceInParent(AbstractObject parent, string name, CustomObjectDescriptor customObjectDescriptor)
            {
                // The check compares identity, not content. Only the shared TextAreaDescriptor
                // singleton passes, and any other descriptor object throws
                // InvalidOperationException.
                if (!ReferenceEquals(customObjectDescriptor, CustomObjectDescriptor<TextAreaDescriptor>.Instance))
                {
                    throw new InvalidOperationException("Object descriptor is not of the correct type");
                }

                // A null key goes through the attributed constructor, as the public name-only
                // constructor also does.
                return new TextArea(parent, null, name);
            }

            protected override string ConcreteClassTagName
            {
                get { return "BridaNia.Plugin.NRWidgets.TextArea"; }
            }

            public override CustomObjectDescriptor Descriptor
            {
                get { return CustomObjectDescriptor<TextAreaDescriptor>.Instance; }
            }

            public override Type ConcreteInterfaceType
            {
                // Reports the editable ITextArea interface, not the read-only signature.
                get { return typeof(ITextArea); }
            }

            public override AbstractObjectKind ReferenceObjectKind
            {
                // Ties this kind to ReferenceTextArea's singleton kind, which uses the same
                // descriptor and a different tag.
                get { return ReferenceTextArea.Kind.Instance; }
            }

            /// <summary>
            /// A single comma-separated string holding two spellings of the widget name.
            /// </summary>
            public override string Keywords => "textarea, text area";
        }
    }
}
