/*
 * Describes a referenced element for adding and removing references. It carries its reference and
 * application keys and can act as a command target. It is loaded on demand through EnsureIsLoaded
 * and may hold a cached decoration.
 */
using BridaNia.MetaModel.Enumerations;
using BridaNia.ObjectKeys;
using ServiceStudio.Commands;
using ServiceStudio.Merge;
using ServiceStudio.View;

namespace ServiceStudio.Presenter.AddRemoveReferences;

public interface IReferenceWrapper : ICommandTarget
{
    string Name { get; }
    string Description { get; }
    Match GetMatch();
    ReferenceKind Kind { get; }
    bool IsLoaded { get; }
    bool IsRefreshed { get; set; }
    bool IsLink { get; }
    ObjectKey ReferenceKey { get; }
    ObjectKey ApplicationKey { get; }
    bool TryGetDecorationCache(out Decoration decoration);
    void EnsureIsLoaded();
    SegmentationKind ReferenceType { get; }
}
