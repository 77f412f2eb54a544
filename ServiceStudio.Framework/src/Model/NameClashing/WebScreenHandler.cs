/*
 * Old-runtime web screens use the content node check with no additions.
 */
namespace ServiceStudio.Model.NameClashing {
    public sealed class WebScreenHandler : AbstractContentNodeAbstractHandler<WebScreenHandler, Nodes.WebScreen> {

    }
}
