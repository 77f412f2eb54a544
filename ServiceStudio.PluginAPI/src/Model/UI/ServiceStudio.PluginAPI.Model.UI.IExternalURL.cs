using ServiceStudio.PluginAPI.DragDrop;

namespace ServiceStudio.PluginAPI.Model.UI
{
    /// <summary>
    /// Interface for External URLs
    /// </summary>
    public interface IExternalURL : IModelObjectWithName, IEventHandlerTarget, IDraggableModelObject<IExternalURL>
    {
        /// <summary>
        /// True when the external URL takes a URL parameter, so callers know whether a value must
        /// be supplied when linking to it.
        /// </summary>
        bool HasURLParameter { get;}
    }
}
