using static ServiceStudio.Model.Flows;

namespace ServiceStudio.Model.NameClashing
{
    /// <summary>
    /// Handles name clash of Reference Web Flow objects
    /// </summary>
    public sealed class ReferenceWebFlowHandler : ScreenFlowAbstractHandler<ReferenceWebFlowHandler, ReferenceWebFlow>
    {}
}
