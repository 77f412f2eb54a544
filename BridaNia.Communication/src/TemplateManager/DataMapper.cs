using System;
using BridaNia.MetaModel.Enumerations;
using BridaNia.ObjectKeys;

namespace BridaNia.Communication.TemplateManager
{
    /// <summary>
    /// Maps the Template Manager's public records to the ServiceCenter ones the IDE works with, the
    /// way ServiceCenterClientExtensions maps the SOAP template record (the icon travels as base64).
    /// </summary>
    internal static class DataMapper
    {
        internal static ServiceCenter.ApplicationTemplateInfo MapPublicTemplateManagerApplicationTemplateInfoToServiceCenterApplicationTemplateInfo(ApplicationTemplateInfo template)
        {
            return new ServiceCenter.ApplicationTemplateInfo
            {
                Key = ObjectKey.Parse(template.Key),
                Label = template.Label,
                Icon = string.IsNullOrEmpty(template.Icon) ? null : Convert.FromBase64String(template.Icon),
                Description = template.Description,
                IsMobile = template.DefaultThemeIsMobile,
                ApplicationKind = SegmentationUtil.ParseSegmentationKindWithLegacyCompatibility(template.ApplicationKind),
            };
        }
    }
}
