/*
 * Object command target for ad hoc tree nodes that adds a read-only flag.
 */
using ServiceStudio.Framework.Commands;

namespace ServiceStudio.Presenter
{
    public interface IObjectInAdhocTreeNode : IObjectCommandTarget
    {
        bool IsReadOnly { get; }
    }
}
