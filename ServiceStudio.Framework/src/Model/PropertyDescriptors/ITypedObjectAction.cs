/*
 * Callback given a concrete IObject type, as IModelObjectPropertyDescriptor.Execute receives it.
 */
using ServiceStudio.Model.Interfaces;

namespace ServiceStudio.Model.PropertyDescriptors
{
    public interface ITypedObjectAction
    {
        void Execute<PropType>() where PropType : class,IObject;
    }
}
