
/*
 * Reference web flows share the eSpace-wide screen flow uniqueness check.
 */
namespace ServiceStudio.Model.NameClashing.NewRuntime {
    using ServiceStudio.Model.NewRuntime;

    public sealed class ReferenceWebFlowHandler : ScreenFlowAbstractHandler<ReferenceWebFlowHandler, ReferenceWebFlow> {
    }
}
