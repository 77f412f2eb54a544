/*
 * Content node exposing its kind as a server content node kind.
 */
namespace ServiceStudio.Model.Interfaces
{
    public interface IServerContentNode : IContentNode
    {
        IServerContentNodeKind ServerContentNodeKind { get; }
    }
}
