/*
 * New-runtime web flows share the eSpace-wide screen flow uniqueness check.
 */
using NRFlows = ServiceStudio.Model.NRFlows;

namespace ServiceStudio.Model.NameClashing.NewRuntime {
    public sealed class WebFlowHandler : ScreenFlowAbstractHandler<WebFlowHandler, NRFlows.WebFlow> { }
}
