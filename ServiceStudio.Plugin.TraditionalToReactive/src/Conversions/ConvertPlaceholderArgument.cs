/*
 * Maps traditional placeholder arguments onto the reactive placeholder argument kind and leaves
 * the conversion itself to the base class.
 */
using ServiceStudio.Import;
using ServiceStudio.Model;
using static ServiceStudio.Model.NRWebWidgets;
using PlaceholderArgument = ServiceStudio.Model.NRWebWidgets.PlaceholderArgument;


namespace ServiceStudio.Conversions
{

    internal sealed class ConvertPlaceholderArgument : CustomAutoRegistryKindConversion<ConvertPlaceholderArgument>
    {
        
        public override AbstractObjectKind SourceKind
        {
            get { return ServiceStudio.Model.AbstractServerWebWidgetKind<ServiceStudio.Model.WebWidgets.PlaceholderArgument.Kind>.Instance; }
        }

        /// <summary>
        /// The target kind is resolved through the PlaceholderArgument alias, which points at the
        /// reactive model rather than at the WebWidgets type named in SourceKind.
        /// </summary>
        public override ServiceStudio.Model.AbstractObjectKind TargetKind
        {
            get { return ServiceStudio.Model.AbstractNRWebWidgetKind<PlaceholderArgument.Kind>.Instance; }
        }

        public override void Convert(AbstractObject obj, IObjectConverter converter, Func<string, IImportAdditionalData> sourceAdditionalData, ICollection<string> warnings)
        {
            base.Convert(obj, converter, sourceAdditionalData, warnings);
            
            ObjectOriginAdditionalData.Get(sourceAdditionalData).GetSourceObject();
        }
    }
}
