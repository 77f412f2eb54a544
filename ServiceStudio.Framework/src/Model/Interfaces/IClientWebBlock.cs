/*
 * Joins the web block, placeholder, custom event and JavaScript controller, module and model
 * contracts into one, and adds a screen-data flag.
 */
namespace ServiceStudio.Model.Interfaces
{
    public interface IClientWebBlock : IWebBlock, IClientPlaceholdersProvider, ICustomEventsProvider, IObjectWithJsController, IObjectWithJsModule, IObjectWithJsModel
    {
        public bool HasScreenData { get; }
    }
}
