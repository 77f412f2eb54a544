/*
 * Extends IObject with no members of its own; it acts purely as a tag.
 */
namespace ServiceStudio.Model.Interfaces
{
    public interface INodeWithFlowInNameUsedInReference : IObject
    {
    }
}
