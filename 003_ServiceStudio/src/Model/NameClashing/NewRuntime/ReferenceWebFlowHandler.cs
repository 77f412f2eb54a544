using ServiceStudio.Model.NewRuntime;

namespace ServiceStudio.Model.NameClashing.NewRuntime {
    /// <summary>
    /// Reference web flows follow the module-wide screen flow rule.
    /// </summary>
    public sealed class ReferenceWebFlowHandler : ScreenFlowAbstractHandler<ReferenceWebFlowHandler, ReferenceWebFlow> {
    }
}
