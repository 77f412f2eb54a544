/*
 * Copies the style of a traditional Placeholder onto its reactive Placeholder counterpart. Unlike
 * the widget converters, Convert casts obj itself to the reactive Placeholder. It fetches the
 * traditional source through the ObjectOriginAdditionalData read from sourceAdditionalData.
 */
using ServiceStudio.Import;
using ServiceStudio.Model;
using static ServiceStudio.Model.NRWebWidgets;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;


namespace ServiceStudio.Conversions
{

    internal sealed class ConvertPlaceholder : CustomAutoRegistryKindConversion<ConvertPlaceholder>
    {
        
        public override AbstractObjectKind SourceKind
        {
            get { return ServiceStudio.Model.WebWidgets.AbstractTopLevelWidgetKind<ServiceStudio.Model.WebWidgets.Placeholder.Kind>.Instance; }
        }

        public override AbstractObjectKind TargetKind
        {
            get { return ServiceStudio.Model.NRWebWidgets.AbstractTopLevelWidgetKind<ServiceStudio.Model.NRWebWidgets.Placeholder.Kind>.Instance; }
        }

        public override void Convert(AbstractObject obj, IObjectConverter converter, Func<string, IImportAdditionalData> sourceAdditionalData, ICollection<string> warnings)
        {
            base.Convert(obj, converter, sourceAdditionalData, warnings);
            var webPlaceholder = obj as ServiceStudio.Model.NRWebWidgets.Placeholder;
            ServiceStudio.Model.WebWidgets.Placeholder originalPlaceholder = ObjectOriginAdditionalData.Get(sourceAdditionalData).GetSourceObject() as ServiceStudio.Model.WebWidgets.Placeholder;
            // Only a non-empty source style is copied, wrapped in quotes; otherwise the reactive
            // placeholder keeps its current style.
            if (!originalPlaceholder.Style.IsNullOrEmpty())
            {
                webPlaceholder.SetStyle(originalPlaceholder.Style.SurroundedInQuotes());
            }
        }
    }
}
