/*
 * Web external site nodes get the flow-wide node name check.
 */
namespace ServiceStudio.Model.NameClashing {
    public sealed class WebExternalSiteHandler : UniqueNodeNameAbstractHandler<WebExternalSiteHandler, Nodes.WebExternalSite> {
    }
}
