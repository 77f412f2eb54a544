/*
 * Exposes a text area's settings as read-only values through ITextAreaSignature. Each getter reads
 * its value from the matching static property on TextAreaDescriptor, with this object passed as
 * the owner. The nested Kind is a singleton that builds instances from an ObjectKey, both when
 * loading and when merging. It also supplies the class tag and the shared TextAreaDescriptor
 * instance. No setters exist, so callers of this type can read but not change the values.
 */
using System.Collections.Generic;
using BridaNia.ObjectKeys;
using BridaNia.Model;
using BridaNia.Model.UI.Mobile.Events;
using ServiceStudio.Model;
using static ServiceStudio.Model.NRWebWidgets;
using ServiceStudio.PluginAPI.Descriptors;
using ServiceStudio.PluginAPI.Descriptors.Properties;
using ServiceStudio.PluginAPI.Model;

namespace ServiceStudio.Plugin.NRWidgets
{
    internal sealed class ReferenceTextArea : ReferenceCustomWidget, ITextAreaSignature
    {
        /// <summary>
        /// Only the Kind factories below call this key-only constructor. It passes null as the
        /// base's second argument.
        /// </summary>
        private ReferenceTextArea(ObjectKey key) : base(key, null)
        {
        }

        public ReferenceTextArea(ServiceStudio.Undo.IUndoDeserializer reader) : base(reader)
        {
        }

        BridaNia.Model.IExpression ITextAreaSignature.Variable
        {
            // This is a direct cast, so a stored value that is not an IExpression throws
            // InvalidCastException instead of yielding null.
            get { return (BridaNia.Model.IExpression)TextAreaDescriptor.VariableProperty.GetExpression(this); }
        }

        BridaNia.Model.IExpression ITextAreaSignature.Prompt
        {
            get { return (BridaNia.Model.IExpression)TextAreaDescriptor.PromptProperty.GetExpression(this); }
        }

        int? ITextAreaSignature.MaxLength
        {
            // Numeric settings come back as int? straight from the descriptor, with no cast,
            // unlike the expression-valued ones.
            get { return TextAreaDescriptor.MaxLengthProperty.GetValue(this); }
        }

        int? ITextAreaSignature.TextLines
        {
            get { return TextAreaDescriptor.TextLinesProperty.GetValue(this); }
        }

        BridaNia.Model.IExpression ITextAreaSignature.Mandatory
        {
            get { return (BridaNia.Model.IExpression)TextAreaDescriptor.MandatoryProperty.GetExpression(this); }
        }

        BridaNia.Model.IExpression ITextAreaSignature.Enabled
        {
            get { return (BridaNia.Model.IExpression)TextAreaDescriptor.EnabledProperty.GetExpression(this); }
        }

        BridaNia.Model.IExpression ITextAreaSignature.Style
        {
            get { return (BridaNia.Model.IExpression)TextAreaDescriptor.StyleProperty.GetExpression(this); }
        }

        IEnumerable<IExtendedPropertySignature> ITextAreaSignature.ExtendedProperties
        {
            // The base's ExtendedPropertiesSequence is handed out typed as IEnumerable, so
            // signature callers can only enumerate it.
            get { return ExtendedPropertiesSequence; }
        }

        protected override AbstractObjectKind ConcreteKind
        {
            get { return Kind.Instance; }
        }

        /// <summary>
        /// Instance is the single kind object. Both factory paths build the same object from the
        /// key alone.
        /// </summary>
        public class Kind : ReferenceCustomWidget.Kind
        {
            public static readonly Kind Instance = new Kind();

            protected override AbstractObject CreateInstanceFromLoader(ObjectKey key)
            {
                return new ReferenceTextArea(key);
            }

            protected override AbstractObject CreateInstanceOnMerge(ObjectKey key)
            {
                return new ReferenceTextArea(key);
            }

            protected override string ConcreteClassTagName
            {
                get { return "BridaNia.Plugin.NRWidgets.ReferenceTextArea"; }
            }

            public override CustomObjectDescriptor Descriptor
            {
                // This is the same TextAreaDescriptor singleton that TextArea's kind returns, so
                // both kinds read one set of property definitions.
                get { return CustomObjectDescriptor<TextAreaDescriptor>.Instance; }
            }
        }
    }
}
