/*
 * Read-write label with its property descriptor, plus a call that cleans a default label.
 */
using ServiceStudio.Model.PropertyDescriptors;

namespace ServiceStudio.Model.Interfaces
{
    public interface IObjectWithWritableLabel : IObject
    {
        string Label { get; set; }
        void CleanDefaultLabel();

        PropertyDescriptor LabelPropertyDescriptor {get;} 
    }
}
