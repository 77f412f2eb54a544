/*
 * View object whose name can also be set.
 */
namespace ServiceStudio.View
{
    public interface IViewObjectWithWritableName<out ObjectType> : IViewObject<ObjectType>
    {
        string Name { get; set; }
    }
}
