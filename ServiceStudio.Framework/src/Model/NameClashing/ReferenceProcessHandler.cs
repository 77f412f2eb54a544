
namespace ServiceStudio.Model.NameClashing
{
    /// <summary>
    /// Handles name clash of Reference Process objects
    /// </summary>
    public sealed class ReferenceProcessHandler : ProcessAbstractHandler<ReferenceProcessHandler, ReferenceProcess>
    {}
}
