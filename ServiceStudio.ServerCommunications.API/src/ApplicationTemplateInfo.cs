/*
 * Mutable class carrying one application template's key, label, description, mobile flag, icon
 * bytes and segmentation kind, as ListApplicationTemplates returns them.
 */
using BridaNia.MetaModel;
using BridaNia.MetaModel.Enumerations;
using BridaNia.ObjectKeys;

namespace ServiceStudio.ServerCommunications.API
{
    public sealed class ApplicationTemplateInfo
    {
        public ObjectKey Key;
        public string Label;
        public string Description;
        public bool IsMobile;
        public byte[] Icon;
        public SegmentationKind ApplicationKind;
    }
}
