using BridaNia.MetaModel.Enumerations;
using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.ModelFeatures;
using System;

namespace ServiceStudio.Model.PropertyDescriptors
{
    /// <summary>
    /// Specific property descriptor for the ESpaceConfigurations that adapts the GetDescription according
    /// to the features available in the module
    /// </summary>
    public class ESpaceConfigurationsPropertyDescriptor: StringPropertyDescriptor<EspaceConfigurations>
    {
        public ESpaceConfigurationsPropertyDescriptor(PropertyDescriptorInfo info, Func<EspaceConfigurations, PropertyMetadata> metadataGetter, Func<EspaceConfigurations, string> propertyGetter, Action<EspaceConfigurations, string> propertySetter, bool translateByDefault = false): base(info, metadataGetter, propertyGetter, propertySetter, translateByDefault) { }
        
        /// <summary>
        /// Checks if progressive web apps are supported for the module provided
        /// </summary>
        public static bool IsPWASupportedInESpace(ESpace eSpace)
        {
            // Only action libraries and mobile modules qualify, and only when the PWA feature is
            // usable in both the server and the tool.
            return (eSpace.ESpaceType == SegmentationKind.ActionsLibraries ||
                eSpace.ESpaceType == SegmentationKind.Mobile) && ModelFeatures.ModelFeatures.CanBeUsedInServerAndServiceStudio(ModelFeatures.ModelFeatures.PWAMobile, eSpace);
        }

        public override string GetDescriptionOverride(IObject obj, string original)
        {
            // Modules without PWA support get a fixed description in place of the configured one.
            return IsPWASupportedInESpace(obj.OwnerESpace) ? original : "JSON configuration data used for integrating functionality such as Cordova plug-ins.";
        }
    }
}
