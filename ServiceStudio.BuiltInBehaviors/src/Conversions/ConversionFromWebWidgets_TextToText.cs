/*
 * Produces a string from a text widget by returning its Value. It derives from
 * AutoRegistryConversionToText with Text as the typed source, and overrides SourceKind and Convert
 * but not TargetKind or Order.
 */
using ServiceStudio.Import;
using ServiceStudio.Model;
using static ServiceStudio.Model.WebWidgets;

namespace ServiceStudio.Conversions
{
    public sealed class ConversionFromWebWidgets_TextToText : AutoRegistryConversionToText<ConversionFromWebWidgets_TextToText, Text>
    {
        public override AbstractObjectKind SourceKind
        {
            get { return AbstractTopLevelWidgetKind<Text.Kind>.Instance; }
        }

        protected override string Convert(Text obj)
        {
            // obj must be non-null, since the property access would throw on null.
            return obj.Value;
        }
    }
}
