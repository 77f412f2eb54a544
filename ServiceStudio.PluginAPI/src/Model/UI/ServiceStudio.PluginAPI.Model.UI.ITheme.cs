/*
 * Theme exposing a mobile flag and its layout web block.
 */
namespace ServiceStudio.PluginAPI.Model.UI
{
    public interface ITheme : IModelObject
    {
        bool IsMobile { get; }

        IWebBlock LayoutBlock { get; }
    }
}
