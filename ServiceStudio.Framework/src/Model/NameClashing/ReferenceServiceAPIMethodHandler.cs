
namespace ServiceStudio.Model.NameClashing
{
    /// <summary>
    /// Handles name clash of Reference Service API Methods objects
    /// </summary>
    public sealed class ReferenceServiceAPIMethodHandler : ExecuteActionTargetAbstractHandler<ReferenceServiceAPIMethodHandler, ReferenceServiceAPIMethod>
    {
    }
}
