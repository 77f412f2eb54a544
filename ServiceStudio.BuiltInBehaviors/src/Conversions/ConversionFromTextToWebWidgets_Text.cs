/*
 * Text counterpart for WebWidgets: the generic arguments tie it to the WebWidgets Text widget, and
 * InnerConvert writes the text into that widget. Only a target kind is given, with no source kind.
 */
using ServiceStudio.Model;
using static ServiceStudio.Model.WebWidgets;

namespace ServiceStudio.Conversions
{
    public sealed class ConversionFromTextToWebWidgets_Text : ServiceStudio.Import.AutoRegistryConversionFromText<ConversionFromTextToWebWidgets_Text, ServiceStudio.Model.WebWidgets.Text>
    {
        public override IDraggableKind TargetKind
        {
            get
            {
                return ServiceStudio.Model.WebWidgets.AbstractTopLevelWidgetKind<ServiceStudio.Model.WebWidgets.Text.Kind>.Instance;
            }
        }
        public override int Order
        {
            get
            {
                // 2 is one above the NRWebWidgets Text conversion.
                return 2;
            }
        }
        protected override void InnerConvert(ServiceStudio.Model.WebWidgets.Text obj, string text)
        {
            // The text is stored as given, without trimming or escaping.
            obj.Value = text;
        }
    }
}
