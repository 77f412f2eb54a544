/*
 * Builds an NRWebWidgets Text widget from a piece of text. The generic arguments bind the
 * conversion to that widget type, and InnerConvert fills the widget in. There is no SourceKind
 * override, unlike the kind-to-kind conversions.
 */
using ServiceStudio.Model;
using static ServiceStudio.Model.NRWebWidgets;

namespace ServiceStudio.Conversions
{
    public sealed class ConversionFromTextToNRWebWidgets_Text : ServiceStudio.Import.AutoRegistryConversionFromText<ConversionFromTextToNRWebWidgets_Text, ServiceStudio.Model.NRWebWidgets.Text>
    {
        public override IDraggableKind TargetKind
        {
            get
            {
                return ServiceStudio.Model.NRWebWidgets.AbstractTopLevelWidgetKind<ServiceStudio.Model.NRWebWidgets.Text.Kind>.Instance;
            }
        }
        public override int Order
        {
            get
            {
                // 1 is one below the 2 of the WebWidgets Text conversion.
                return 1;
            }
        }
        protected override void InnerConvert(ServiceStudio.Model.NRWebWidgets.Text obj, string text)
        {
            // The incoming text is copied into Value unchanged, with no trimming or escaping.
            obj.Value = text;
        }
    }
}
