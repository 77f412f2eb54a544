/*
 * Maps the inline expression kind to the text kind, both under AbstractTopLevelWidgetKind. It
 * derives from ConversionFromExpressionWidgetToTextWidget rather than AutoRegistryKindConversion,
 * and overrides only the two kinds and Order.
 */
using ServiceStudio.Import;
using ServiceStudio.Model;
using static ServiceStudio.Model.WebWidgets;

namespace ServiceStudio.Conversions
{
    public sealed class ConversionFromWebWidgets_InlineExpressionToWebWidgets_Text : ConversionFromExpressionWidgetToTextWidget<ConversionFromWebWidgets_InlineExpressionToWebWidgets_Text>
    {
        public override AbstractObjectKind SourceKind
        {
            get { return AbstractTopLevelWidgetKind<InlineExpression.Kind>.Instance; }
        }

        public override AbstractObjectKind TargetKind
        {
            get { return AbstractTopLevelWidgetKind<Text.Kind>.Instance; }
        }

        public override int Order
        {
            // 825, just below the on-click event conversions that start at 826.
            get { return 825; }
        }
    }
}
