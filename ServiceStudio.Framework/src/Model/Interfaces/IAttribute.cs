/*
 * Declares a typed attribute, through IObjectWithTypeProperty, with a name and a mandatory flag.
 */
#region

using ServiceStudio.DragDrop;
using ServiceStudio.Model.PropertyDescriptors;

#endregion

namespace ServiceStudio.Model.Interfaces
{

    public interface IAttribute : IObjectWithTypeProperty 
    {
        string Name { get; }
        bool IsMandatory { get; }
    }
}
