/*
 * Named, typed argument parameter contract with a mandatory flag, a read-only IsInput direction, a
 * display name, and renaming through SetName.
 */
using ServiceStudio.Model.PropertyDescriptors;

namespace ServiceStudio.Model.Interfaces
{
    public interface IInputOrOutputParameter : IArgumentParameter, IReferedByName, IObjectWithTypeProperty
    {
        bool IsMandatory { get; set; }
        bool IsInput { get; }
        void SetName(string value);
        string DisplayName { get; }
    }
    
}
