/*
 * Covariant view wrapper over an object, with a generation number and a decoration.
 */
using ServiceStudio.Model;

namespace ServiceStudio.View
{
    public interface IViewObject<out ObjectType>
    {
        long Generation { set; get; }
        Decoration Decoration { set; get; }
        ObjectType Object { get; }
    }
}
