/*
 * Models an input widget on top of the custom widget framework. The nested Kind singleton is the
 * factory used on load, on merge and when creating the widget under a parent. Every property
 * accessor reads or writes through the static properties of InputDescriptor, and the class itself
 * declares no fields. The read-only IInputSignature and the editable IInput are implemented
 * explicitly, and both call the same descriptor property, so the two views report the same value.
 * Children come from sequences inherited from the base class, and new children are created with
 * this widget as their parent.
 */
using ServiceStudio.Model;
using static ServiceStudio.Model.NRWebWidgets;
using ServiceStudio.PluginAPI.Descriptors;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.Plugin.NRWidgets.Enumerations;
using BridaNia.Model;
using BridaNia.Model.UI;
using BridaNia.Model.UI.Mobile;
using BridaNia.Model.UI.Mobile.Events;
using BridaNia.Model.UI.Mobile.Widgets;
using ServiceStudio.Undo;
using BridaNia.ObjectKeys;
using System.Collections.Generic;
using IExtendedProperty = BridaNia.Model.IExtendedProperty;

namespace ServiceStudio.Plugin.NRWidgets
{
    #region interfaces

    /// <summary>
    /// Read-only abstraction of an input widget.
    /// </summary>
    /// <remarks>The signature types define subsets of the object's API (i.e., a read-only view).
    /// They make it possible to return the input widget from a method without exposing the writing methods.
    /// </remarks>
    public partial interface IInputSignature : IMobileWidgetSignature
    {
    }

    /// <summary>
    /// Editable abstraction of an input widget.
    /// </summary>
    public partial interface IInput : IInputSignature, IMobileWidget
    {
    }

    #endregion

    /// <summary>
    /// Implementation of the IInput interface.
    /// It extends the Custom Widget API.
    /// </summary>
    /// <remarks>The concrete type is sealed to prevent clients from directly using it.
    /// Clients must use the interface (e.g., to enforce a more limited API).</remarks>
    internal sealed class Input : CustomWidget, IInput
    {
        #region constructors

        /// <summary>
        /// Creates a single instance of a kind of Input.
        /// </summary>
        public class Kind : CustomWidget.Kind
        {
            /// <summary>
            /// The one shared kind object; ConcreteKind returns it for every Input instance.
            /// </summary>
            public static readonly Kind Instance = new Kind();

            /// <summary>
            /// Factory for the load path; the private key constructor gives the base constructor
            /// null as its second argument.
            /// </summary>
            protected override AbstractObject CreateInstanceFromLoader(ObjectKey key)
            {
                return new Input(key);
            }

            /// <summary>
            /// The merge path builds the object exactly as the loader path does.
            /// </summary>
            protected override AbstractObject CreateInstanceOnMerge(ObjectKey key)
            {
                return new Input(key);
            }

            /// <summary>
            /// The descriptor is compared by reference against the InputDescriptor singleton, so
            /// any other descriptor throws InvalidOperationException before anything is built. On
            /// success the widget is created with a null key.
            /// </summary>
            public override AbstractObject CreateInstanceInParent(AbstractObject parent, string name, CustomObjectDescriptor customObjectDescriptor)
            {
                if (customObjectDescriptor != CustomObjectDescriptor<InputDescriptor>.Instance)
                {
                    throw new System.InvalidOperationException("Object descriptor is not of the correct type");
                }
                return new Input(parent, null, name);
            }

            /// <summary>
            /// Tag string for this concrete class; ReferenceInput.Kind returns a different tag for
            /// its own class.
            /// </summary>
            protected override string ConcreteClassTagName
            {
                get
                {
                    return "BridaNia.Plugin.NRWidgets.Input";
                }
            }

            /// <summary>
            /// The same descriptor singleton that CreateInstanceInParent checks against and that
            /// the three-argument constructor passes to the base.
            /// </summary>
            public override CustomObjectDescriptor Descriptor
            {
                get { return CustomObjectDescriptor<InputDescriptor>.Instance; }
            }

            /// <summary>
            /// Reports the editable interface rather than the sealed class, which clients are meant
            /// to use.
            /// </summary>
            public override System.Type ConcreteInterfaceType
            {
                get { return typeof(IInput); }
            }
            
			/// <summary>
			/// Pairs this kind with ReferenceInput's kind, which implements only the read-only
			/// signature.
			/// </summary>
			public override AbstractObjectKind ReferenceObjectKind
            {
                get { return ReferenceInput.Kind.Instance; }
            }

            /// <summary>
            /// Comma-separated search keywords.
            /// </summary>
            public override string Keywords => "textarea, text area";
        }

        /// <summary>
        /// Shared by both the loader and merge factory methods.
        /// </summary>
        private Input(ObjectKey key)
            : base(key, null) { }

        /// <summary>
        /// Creates a new concrete instance of this kind, as a child node of a given parent.
        /// 
        /// The new instance uses the custom widget descriptor associated with this class automatically.
        /// </summary>
        /// <param name="parent">The parent node.</param>
        /// <param name="name">The name of the widget.</param>
        public Input(AbstractObject parent, string name)
            : this(parent, null, name)
        {
        }

        /// <summary>
        /// The public two-argument constructor chains here with a null key. Every path through this
        /// constructor binds the InputDescriptor singleton.
        /// </summary>
        [ModelAPIConstructor]
        internal Input(AbstractObject parent, ObjectKey key, string name)
            : base(parent, key, name, CustomObjectDescriptor<InputDescriptor>.Instance)
        {
        }

        /// <summary>
        /// Creates a new instance of the concrete kind that needs to be deserialized from the
        /// undo deserializer.
        /// </summary>
        public Input(IUndoDeserializer reader)
            : base(reader)
        {
        }

        #endregion

        #region API

        #region properties

        /// <summary>
        /// Both the read-only and editable Variable getters read the same descriptor property and
        /// cast the result to IExpression.
        /// </summary>
        BridaNia.Model.IExpression IInputSignature.Variable
        {
            get { return (BridaNia.Model.IExpression)InputDescriptor.VariableProperty.GetExpression(this); }
        }

        BridaNia.Model.IExpression IInput.Variable
        {
            get { return (BridaNia.Model.IExpression)InputDescriptor.VariableProperty.GetExpression(this); }
        }

        /// <summary>
        /// Writes a string through the descriptor property that both Variable getters read.
        /// </summary>
        void IInput.SetVariable(string value)
        {
            InputDescriptor.VariableProperty.SetValue(this, value);
        }

        BridaNia.Model.IExpression IInputSignature.Prompt
        {
            get { return (BridaNia.Model.IExpression)InputDescriptor.PromptProperty.GetExpression(this); }
        }

        BridaNia.Model.IExpression IInput.Prompt
        {
            get { return (BridaNia.Model.IExpression)InputDescriptor.PromptProperty.GetExpression(this); }
        }

        void IInput.SetPrompt(string value)
        {
            InputDescriptor.PromptProperty.SetValue(this, value);
        }

        /// <summary>
        /// Read-only view of the enum value; the editable view below also has a setter.
        /// </summary>
        InputType IInputSignature.InputType
        {
            get { return InputDescriptor.InputTypeProperty.GetValue(this); }
        }

        /// <summary>
        /// Unlike the expression-valued members, InputType is a plain enum with an ordinary setter
        /// instead of a SetX method.
        /// </summary>
        InputType IInput.InputType
        {
            get { return InputDescriptor.InputTypeProperty.GetValue(this); }
            set { InputDescriptor.InputTypeProperty.SetValue(this, value); }
        }

        int? IInputSignature.MaxLength
        {
            get { return InputDescriptor.MaxLengthProperty.GetValue(this); }
        }

        /// <summary>
        /// Nullable: a null value is handed to the descriptor as is, the same as any number.
        /// </summary>
        int? IInput.MaxLength
        {
            get { return InputDescriptor.MaxLengthProperty.GetValue(this); }
            set { InputDescriptor.MaxLengthProperty.SetValue(this, value); }
        }

        BridaNia.Model.IExpression IInputSignature.Mandatory
        {
            get { return (BridaNia.Model.IExpression)InputDescriptor.MandatoryProperty.GetExpression(this); }
        }

        BridaNia.Model.IExpression IInput.Mandatory
        {
            get { return (BridaNia.Model.IExpression)InputDescriptor.MandatoryProperty.GetExpression(this); }
        }

        /// <summary>
        /// String overload; the bool overload below writes the same descriptor property.
        /// </summary>
        void IInput.SetMandatory(string value)
        {
            InputDescriptor.MandatoryProperty.SetValue(this, value);
        }

        /// <summary>
        /// Bool form of SetMandatory, writing the same property the Mandatory getters read.
        /// </summary>
        void IInput.SetMandatory(bool value)
        {
            InputDescriptor.MandatoryProperty.SetValue(this, value);
        }

        BridaNia.Model.IExpression IInputSignature.Enabled
        {
            get { return (BridaNia.Model.IExpression)InputDescriptor.EnabledProperty.GetExpression(this); }
        }

        BridaNia.Model.IExpression IInput.Enabled
        {
            get { return (BridaNia.Model.IExpression)InputDescriptor.EnabledProperty.GetExpression(this); }
        }

        void IInput.SetEnabled(string value)
        {
            InputDescriptor.EnabledProperty.SetValue(this, value);
        }

        /// <summary>
        /// Bool form of SetEnabled, writing the same property the Enabled getters read.
        /// </summary>
        void IInput.SetEnabled(bool value)
        {
            InputDescriptor.EnabledProperty.SetValue(this, value);
        }

        BridaNia.Model.IExpression IInputSignature.Style
        {
            get { return (BridaNia.Model.IExpression)InputDescriptor.StyleProperty.GetExpression(this); }
        }

        BridaNia.Model.IExpression IInput.Style
        {
            get { return (BridaNia.Model.IExpression)InputDescriptor.StyleProperty.GetExpression(this); }
        }

        /// <summary>
        /// Style has only a string setter and no bool overload.
        /// </summary>
        void IInput.SetStyle(string value)
        {
            InputDescriptor.StyleProperty.SetValue(this, value);
        }

        /// <summary>
        /// Casts to IModelObjectWithName, so IInput.Name and the model object's name are the same
        /// value.
        /// </summary>
        string IInput.Name
        {
            get { return ((IModelObjectWithName)this).Name; }
            set { ((IModelObjectWithName)this).Name = value; }
        }

        /// <summary>
        /// Returns the handler the descriptor's OnChange event holds for this widget, cast to
        /// IBuiltinEvent.
        /// </summary>
        IBuiltinEvent IInput.OnChange
        {
            get { return (IBuiltinEvent)InputDescriptor.OnChangeEvent.GetEventHandler(this); }
        }

        #endregion

        #region children

        /// <summary>
        /// The same inherited sequence is exposed here as a plain IEnumerable and below as an
        /// ISequence.
        /// </summary>
        IEnumerable<IExtendedPropertySignature> IInputSignature.ExtendedProperties
        {
            get { return this.ExtendedPropertiesSequence; }
        }

        ISequence<IExtendedProperty> IInput.ExtendedProperties
        {
            get { return this.ExtendedPropertiesSequence; }
        }

        /// <summary>
        /// Builds the new extended property with this widget as its parent.
        /// </summary>
        IExtendedProperty IInput.CreateExtendedProperty()
        {
            return new ExtendedProperty(this);
        }

        ISequence<IEvent> IInput.Events
        {
            get { return this.ExtendedEventsSequence; }
        }

        /// <summary>
        /// Builds the new event with this widget as its parent. Events exposes the extended events
        /// sequence.
        /// </summary>
        IEvent IInput.CreateEvent()
        {
            return new ExtendedEvent(this);
        }

        #endregion

        #endregion

        /// <summary>
        /// Binds each instance to the shared Kind singleton.
        /// </summary>
        protected override AbstractObjectKind ConcreteKind
        {
            get { return Kind.Instance; }
        }
    }
}
