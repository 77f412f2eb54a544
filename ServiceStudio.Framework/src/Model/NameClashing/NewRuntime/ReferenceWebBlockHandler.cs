
/*
 * Reference web block names must be unique among objects of the same type under their parent.
 */
namespace ServiceStudio.Model.NameClashing.NewRuntime {
    using ServiceStudio.Model.NewRuntime;

    public sealed class ReferenceWebBlockHandler : UniqueObjectNameOfSameTypeInParentAbstractHandler<ReferenceWebBlockHandler, ReferenceWebBlock> {
    }
}
