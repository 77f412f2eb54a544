/*
 * Extender that reports through AppliesTo which objects it covers. It supplies extra property
 * descriptors for an object in a merge or find-text context and can reorder a property list.
 */
using ServiceStudio.Model;
using ServiceStudio.Model.PropertyDescriptors;

namespace ServiceStudio.Presenter
{
    public interface IPropertyExtender
    {
        bool AppliesTo(AbstractObject obj);

        IEnumerable<PropertyDescriptor> GetProperties(AbstractObject obj, MergeContext mergeContext, bool forFindText);

        IEnumerable<IPropertyDescriptor> CustomizePropertiesOrder(AbstractObject obj, List<IPropertyDescriptor> properties);
    }
}
