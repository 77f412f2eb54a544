/*
 * Transformer that reports through AppliesTo which objects it covers and replaces one property
 * descriptor of an owner object, given a merge context and a find-text flag.
 */
using ServiceStudio.Model;
using ServiceStudio.Model.PropertyDescriptors;

namespace ServiceStudio.Presenter
{
    public interface IPropertyTransformer
    {
        bool AppliesTo(AbstractObject obj);

        IPropertyDescriptor TransformProperty(AbstractObject ownerObject, IPropertyDescriptor originalProperty, MergeContext mergeContext, bool forFindText);
    }
}
