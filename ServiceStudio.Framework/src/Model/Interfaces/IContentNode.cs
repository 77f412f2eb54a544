/*
 * Gives a model object access to the shared kind description for its content node.
 */
namespace ServiceStudio.Model.Interfaces
{
    public interface IContentNode : IObject
    {
        ICommonContentNodeKind CommonContentNodeKind { get; }
    }
}
