/*
 * Web content node exposing a server web content node kind.
 */
namespace ServiceStudio.Model.Interfaces
{
    public interface IServerWebContentNode : IWebContentNode
    {
        IServerWebContentNodeKind ServerWebContentNodeKind { get; }
    }
}
