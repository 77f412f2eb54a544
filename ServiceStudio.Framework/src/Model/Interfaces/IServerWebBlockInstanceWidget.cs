/*
 * Server web block instance widget that names its source server web block.
 */
namespace ServiceStudio.Model.Interfaces
{
    public interface IServerWebBlockInstanceWidget : IServerWidget, IWebBlockInstanceWidget, IServerPlaceholdersConsumer
    {
        IServerWebBlock SourceWebBlock { get; }
    }
}
