/*
 * Describes a JavaScript expression property of a JavascriptNode, tied to a collection index whose
 * text must equal the descriptor name. Every value is convertible. Setting goes through
 * JavascriptExpression.SetJavascriptExpression instead of the base setter: null becomes empty
 * text, expressions pass as-is, and other values pass their ToString text. The text form comes
 * from GetText, diffing uses parsed elements, and validation is delegated to the stored
 * expression.
 */
using BridaNia.Model.Implementation;
using BridaNia.RuntimeCommon;
using ServiceStudio.Commands;
using ServiceStudio.JavascriptExpressions;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Presenter;
using ServiceStudio.Verify;
using System;

namespace ServiceStudio.Model.PropertyDescriptors
{
    public class JavascriptExpressionPropertyDescriptor : PropertyDescriptor<NRNodes.JavascriptNode, JavascriptExpression>, IPropertyModelObjectPropertyDescriptor
    {
        private readonly CollectionIndex collectionIndex;
        private readonly PropertyMetadata propertyMetadata;

        public JavascriptExpressionPropertyDescriptor(PropertyDescriptorInfo info, Func<NRNodes.JavascriptNode, PropertyMetadata> metadataGetter,
            Func<NRNodes.JavascriptNode, JavascriptExpression> propertyGetter,
            Action<NRNodes.JavascriptNode, JavascriptExpression> propertySetter,
            Func<NRNodes.JavascriptNode, TypeConversion> typeConversionGetter,
            CollectionIndex collectionIndex,
            PropertyMetadata propertyMetadata)
            : base(info, metadataGetter, propertyGetter, propertySetter)
        {
            // Enforces the name/index match before any field is set.
            info.Name.MustBeEqualTo(collectionIndex.ToString());
            this.collectionIndex = collectionIndex;
            this.propertyMetadata = propertyMetadata;
        }

        public CollectionIndex CollectionIndex => collectionIndex;
        public PropertyMetadata PropertyMetadata => propertyMetadata;

        protected override ILCSAtomSequence GetLCSAtomSequence(NRNodes.JavascriptNode obj, string value)
        {
            // Empty text skips parsing and yields an empty element sequence.
            var value2 = StringUtils.IsEmpty(value)
                            ? EmptyArray<JavascriptElement>.Instance
                            : JavascriptExpressionParser.ParseElements(obj, value);
            return new JavascriptExpressionLCSAtomSequence(value2);
        }

        protected override bool CanConvertToModel(NRNodes.JavascriptNode obj, object propValue)
        {
            return true;
        }

        protected override CommandResult SetValue(NRNodes.JavascriptNode obj, object value)
        {
            if (value == null)
            {
                JavascriptExpression.SetJavascriptExpression(obj, this, string.Empty);
            }
            else if (value is JavascriptExpression expression)
            {
                // Referenced objects are mapped to themselves.
                JavascriptExpression.SetJavascriptExpression(obj, this, expression, referedObj => referedObj);
            }
            else
            {
                JavascriptExpression.SetJavascriptExpression(obj, this, value.ToString());
            }
            // Always returns null whichever branch ran.
            return null;
        }

        protected override string GetStringRepresentation(IObject obj, object propValue, global::ServiceStudio.PluginAPI.Model.IContext context, bool forPredefinedValue, bool withExtraInfo)
        {
            if (propValue == null)
            {
                return null;
            }
            if (propValue is JavascriptExpression valueAsExpression)
            {
                return valueAsExpression.GetText();
            }

            return propValue.ToString();
        }

        public void Validate(NRNodes.JavascriptNode owner, Action<VerifyMessage> addMessage)
        {
            JavascriptExpression valueAsExpression = this.GetValue(owner);
            // A node without an expression produces no messages.
            if (valueAsExpression != null)
            {
                valueAsExpression.Validate(addMessage);
            }
        }

        public override bool HasInlineEditing => false;

        public PropertyDescriptor AsPropertyDescriptor => this;
    }
}
