
namespace ServiceStudio.Model.NameClashing
{
    /// <summary>
    /// Handles name clash of Reference Web Screen objects
    /// </summary>
    public sealed class ReferenceWebScreenHandler : UniqueObjectNameOfSameTypeInParentAbstractHandler<ReferenceWebScreenHandler, ReferenceWebScreen>
    {}
}
