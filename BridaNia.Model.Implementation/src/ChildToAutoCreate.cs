/*
 * Holds the collection index and tag name of a child to create, plus the segmentation kinds it
 * offers, which alone stay settable after construction.
 */
using BridaNia.MetaModel.Enumerations;

namespace BridaNia.Model.Implementation {
public class ChildToAutoCreate {
    public CollectionIndex CollectionIndex { get; private set; }

    public string OmlTagName { get; private set; }

    public SegmentationKind[] SegmentationKindsAvailable { get; set; }

    public ChildToAutoCreate(CollectionIndex collectionIndex,	string omlTagName, SegmentationKind[]	segmentationKind) {
        this.CollectionIndex = collectionIndex;
        this.OmlTagName = omlTagName;
        this.SegmentationKindsAvailable = segmentationKind;    
    }
}
}
