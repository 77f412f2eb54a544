
/*
 * New-runtime web screens use the content node check against screens and scope folders.
 */
using NRNodes = ServiceStudio.Model.NRNodes;

namespace ServiceStudio.Model.NameClashing.NewRuntime {
    public sealed class WebScreenHandler : AbstractContentNodeAbstractHandler<WebScreenHandler, NRNodes.WebScreen> { }
}
