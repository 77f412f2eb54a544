/*
 * Provides a generic base for converting a text widget into an inline expression widget. Before
 * the inherited conversion runs, it maps the text's Value property onto the expression's Example
 * property. Afterwards it strips newlines from the resulting Example.
 */
using ServiceStudio.Import;
using ServiceStudio.Model;
using BridaNia.RuntimeCommon;

namespace ServiceStudio.Conversions
{
    public abstract class ConversionFromTextWidgetToExpressionWidget<ConcreteConversionType> : AutoRegistryKindConversion<ConcreteConversionType>
        where ConcreteConversionType : ConversionFromTextWidgetToExpressionWidget<ConcreteConversionType>, new()
    {
        public override void Convert(AbstractObject obj, IObjectConverter converter, System.Func<string, IImportAdditionalData> sourceAdditionalData, System.Collections.Generic.ICollection<string> warnings)
        {
            // The mapping is registered before base.Convert runs, so the inherited conversion
            // already has it.
            converter.MapProperty(ServiceStudio.Model.WebWidgets.InlineExpression.ExamplePropertyMetadata, ServiceStudio.Model.WebWidgets.Text.ValuePropertyMetadata);
            base.Convert(obj, converter, sourceAdditionalData, warnings);

            // The hard cast throws InvalidCastException if the converted object does not implement
            // IInlineExpressionWidget.
            var exampleableWidget = (ServiceStudio.Model.Interfaces.IInlineExpressionWidget)obj;
            // A null Example stays null, and any other value passes through
            // StringUtils.RemoveNewLines.
            exampleableWidget.Example = exampleableWidget?.Example == null ? null : StringUtils.RemoveNewLines(exampleableWidget.Example);
        }
    }
}
