/*
 * Old-runtime web flows share the eSpace-wide screen flow uniqueness check.
 */
namespace ServiceStudio.Model.NameClashing {
    public sealed class WebFlowHandler : ScreenFlowAbstractHandler<WebFlowHandler, Flows.WebFlow> {
    }
}
