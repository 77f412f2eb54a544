/*
 * ShowHighlight returns a flag for a widget's permanent highlight.
 */
namespace ServiceStudio.PluginAPI.Model.UI
{
    public interface IWidgetWithPermanentHighlight
    {
        bool ShowHighlight();
    }
}
