/*
 * Presenter exposing its IRightPaneView through a get-only property.
 */
namespace ServiceStudio.Presenter
{
    public interface IRightPanePresenter : IPresenter
    {
        ServiceStudio.View.IRightPaneView View
        {
            get;
        }
    }
}
