/*
 * New-runtime web blocks use the content node check against screens and scope folders.
 */
using NRNodes = ServiceStudio.Model.NRNodes;

namespace ServiceStudio.Model.NameClashing.NewRuntime {
    public sealed class WebBlockHandler : AbstractContentNodeAbstractHandler<WebBlockHandler, NRNodes.WebBlock> { }
}
