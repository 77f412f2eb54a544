/*
 * Partial contract: the name is set through a method, with its property descriptor and a flag for
 * whether the name is optional.
 */
using ServiceStudio.Model.PropertyDescriptors;

namespace ServiceStudio.Model.Interfaces
{
    public partial interface IObjectWithWritableName : IObject
    {
        void SetName(string value);
        bool NameIsOptional { get; }
        PropertyDescriptor NamePropertyDescriptor { get; }
    }
}
