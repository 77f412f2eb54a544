/*
 * Exposes a widget's runtime name and its validation parent widget.
 */
namespace BridaNia.Model.Plugins.ViewFramework
{
    public interface IViewFrameworkWidget
    {
        string RuntimeName { get; }

        IViewFrameworkWidget ValidationParent { get; }
    }
}
