/*
 * Wraps every property of a ListLiteralItem, whichever descriptor is asked for, in one
 * ListLiteralItemWrapperPropertyDescriptor built from the item alone; the descriptor, merge
 * context and find-text flag are ignored.
 */
using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Presenter.PropertyExtenders.PropertyDescriptors;

namespace ServiceStudio.Presenter.PropertyTransformers
{
    public class ListLiteralItemTransformer
        : AutoRegistryPropertyTransformer<ListLiteralItemTransformer, ListLiteralItem>
    {
        protected override IPropertyDescriptor TransformProperty(ListLiteralItem item, IPropertyDescriptor originalProperty, MergeContext mergeContext, bool forFindText)
            => new ListLiteralItemWrapperPropertyDescriptor(item);
    }
}
