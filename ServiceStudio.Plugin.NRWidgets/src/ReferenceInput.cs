/*
 * Read-only reference counterpart of Input; Input.Kind names this kind as its ReferenceObjectKind.
 * It implements only IInputSignature, with no setters, no events and no child creation. Each
 * getter reads the same InputDescriptor property as the matching Input getter. Its Kind overrides
 * only the loader and merge factories, not CreateInstanceInParent.
 */
using System.Collections.Generic;
using ServiceStudio.Model;
using static ServiceStudio.Model.NRWebWidgets;
using ServiceStudio.Plugin.NRWidgets.Enumerations;
using ServiceStudio.PluginAPI.Descriptors;
using ServiceStudio.Undo;
using BridaNia.Model;
using BridaNia.Model.UI.Mobile.Widgets;
using BridaNia.ObjectKeys;

namespace ServiceStudio.Plugin.NRWidgets
{
    /// <summary>
    /// Implementation of the IInputSignature interface.
    /// It extends the Custom Widget API.
    /// </summary>
    /// <remarks>The concrete type is sealed to prevent clients from directly using it.
    /// Clients must use the interface (e.g., to enforce a more limited API).</remarks>
    internal sealed class ReferenceInput : ReferenceCustomWidget, IInputSignature
    {
        #region constructors

        /// <summary>
        /// Creates a single instance of a kind of Input.
        /// </summary>
        public class Kind : ReferenceCustomWidget.Kind
        {
            /// <summary>
            /// The one shared kind object, returned by ConcreteKind and by
            /// Input.Kind.ReferenceObjectKind.
            /// </summary>
            public static readonly Kind Instance = new Kind();

            /// <summary>
            /// Load path; the object is built from its key alone.
            /// </summary>
            protected override AbstractObject CreateInstanceFromLoader(ObjectKey key)
            {
                return new ReferenceInput(key);
            }

            /// <summary>
            /// The merge path builds the object exactly as the load path does.
            /// </summary>
            protected override AbstractObject CreateInstanceOnMerge(ObjectKey key)
            {
                return new ReferenceInput(key);
            }

            /// <summary>
            /// Tag string for this class, separate from the one Input.Kind returns.
            /// </summary>
            protected override string ConcreteClassTagName
            {
                get
                {
                    return "BridaNia.Plugin.NRWidgets.ReferenceInput";
                }
            }

            /// <summary>
            /// Shares InputDescriptor's singleton with Input.Kind, so both kinds describe the same
            /// property set.
            /// </summary>
            public override CustomObjectDescriptor Descriptor
            {
                get { return CustomObjectDescriptor<InputDescriptor>.Instance; }
            }
        }

        /// <summary>
        /// Used by both factory methods; it gives the base constructor null as its second argument,
        /// as Input's key constructor does.
        /// </summary>
        private ReferenceInput(ObjectKey key)
            : base(key, null) { }

        /// <summary>
        /// Path through which the undo deserializer rebuilds the object.
        /// </summary>
        public ReferenceInput(IUndoDeserializer reader)
            : base(reader)
        {
        }

        #endregion

        #region API

        #region properties

        /// <summary>
        /// Reads the same descriptor property as Input's Variable getters and casts the result to
        /// IExpression.
        /// </summary>
        BridaNia.Model.IExpression IInputSignature.Variable
        {
            get { return (BridaNia.Model.IExpression)InputDescriptor.VariableProperty.GetExpression(this); }
        }

        BridaNia.Model.IExpression IInputSignature.Prompt
        {
            get { return (BridaNia.Model.IExpression)InputDescriptor.PromptProperty.GetExpression(this); }
        }

        /// <summary>
        /// Plain enum value read straight from the descriptor, with no cast.
        /// </summary>
        InputType IInputSignature.InputType
        {
            get { return InputDescriptor.InputTypeProperty.GetValue(this); }
        }

        /// <summary>
        /// Nullable value read from the descriptor.
        /// </summary>
        int? IInputSignature.MaxLength
        {
            get { return InputDescriptor.MaxLengthProperty.GetValue(this); }
        }

        BridaNia.Model.IExpression IInputSignature.Mandatory
        {
            get { return (BridaNia.Model.IExpression)InputDescriptor.MandatoryProperty.GetExpression(this); }
        }

        BridaNia.Model.IExpression IInputSignature.Enabled
        {
            get { return (BridaNia.Model.IExpression)InputDescriptor.EnabledProperty.GetExpression(this); }
        }

        BridaNia.Model.IExpression IInputSignature.Style
        {
            get { return (BridaNia.Model.IExpression)InputDescriptor.StyleProperty.GetExpression(this); }
        }

        #endregion

        /// <summary>
        /// The inherited sequence is exposed only as an IEnumerable; this type has no way to create
        /// properties.
        /// </summary>
        IEnumerable<IExtendedPropertySignature> IInputSignature.ExtendedProperties
        {
            get { return this.ExtendedPropertiesSequence; }
        }
        #endregion

        /// <summary>
        /// Binds each instance to this class's own Kind singleton rather than Input's.
        /// </summary>
        protected override AbstractObjectKind ConcreteKind
        {
            get { return Kind.Instance; }
        }
    }
}
