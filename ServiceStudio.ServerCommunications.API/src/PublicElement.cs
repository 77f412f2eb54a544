/*
 * Describes an element that a module exposes for reference. It records the element's key, name,
 * kind and extension flag, along with the key, name and segmentation kind of its owning
 * application.
 */
using BridaNia.ObjectKeys;
using BridaNia.MetaModel.Enumerations;

namespace ServiceStudio.ServerCommunications.API
{
    public class PublicElement
    {
        public ObjectKey Key { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public ReferenceElementKind Type { get; set; }
        public bool IsExtension { get; set; }
        public ObjectKey ApplicationKey { get; set; }
        public string ApplicationName { get; set; }
        public SegmentationKind ApplicationType { get; set; }
    }
}
