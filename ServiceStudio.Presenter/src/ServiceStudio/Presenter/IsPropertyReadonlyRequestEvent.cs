/*
 * Read-only check delegate; ICompoundDataTypeTreeService.IsPropertyReadonly has the same
 * signature, so it can be passed directly.
 */
using ServiceStudio.Model;
using ServiceStudio.Model.PropertyDescriptors;

namespace ServiceStudio.Presenter
{
    public delegate bool IsPropertyReadonlyRequestedHandler(AbstractObject obj, PropertyDescriptor prop);
}
