using ServiceStudio.Model.NewRuntime.Nodes;

using NRNodes = ServiceStudio.Model.NewRuntime.Nodes;

namespace ServiceStudio.Model.NameClashing.NewRuntime {
    /// <summary>
    /// Uses the new-runtime content node rule for screens.
    /// </summary>
    public sealed class WebScreenHandler : AbstractContentNodeAbstractHandler<WebScreenHandler, NRNodes.WebScreen> { }
}
