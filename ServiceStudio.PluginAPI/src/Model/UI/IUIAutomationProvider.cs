using BridaNia.Model.UI;
using ServiceStudio.PluginAPI.DragDrop;

namespace ServiceStudio.PluginAPI.Model.UI
{
    /// <summary>
    /// Turns what is dropped on a screen (data, screens, actions, images, files) into widgets.
    /// A widgets plugin supplies it through <see cref="UIProviders.RegisterUIAutomationProvider"/>;
    /// the host hands drops to it as to any other drop handler.
    /// </summary>
    public interface IUIAutomationProvider : IUIDropHandler<IScreenDataElement>, IUIDropHandler<IContentNode>,
        IUIDropHandler<IExternalURL>, IUIDropHandler<IScreenClientSideAction>, IUIDropHandler<IGlobalClientSideAction>,
        IUIDropHandler<IImageSignature>, IUIDropHandler<IStructureType>, IUIDropHandler<IReferenceAction>,
        IUIDropHandler<IStructureField>, IUIDropHandler<IDraggedFiles>
    {
    }
}
