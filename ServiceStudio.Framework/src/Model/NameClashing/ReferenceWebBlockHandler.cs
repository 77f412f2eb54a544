
namespace ServiceStudio.Model.NameClashing
{
    /// <summary>
    /// Handles name clash of Reference Web Block objects
    /// </summary>
    public sealed class ReferenceWebBlockHandler : UniqueObjectNameOfSameTypeInParentAbstractHandler<ReferenceWebBlockHandler, ReferenceWebBlock>
    {}
}
