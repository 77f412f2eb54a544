/*
 * Decides how an AttributeMapping appears. It is hidden when it has no parent type conversion or
 * when that conversion is not user-visible. Otherwise it is wrapped in a descriptor grouped under
 * the conversion and bound to the owner's mapping property.
 */
using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Presenter.PropertyExtenders.PropertyDescriptors;

namespace ServiceStudio.Presenter.PropertyTransformers
{
    public class AttributeMappingPropertyTransformer : AutoRegistryPropertyTransformer<AttributeMappingPropertyTransformer, AttributeMapping>
    {
        protected override IPropertyDescriptor TransformProperty(AttributeMapping mapping, IPropertyDescriptor p, MergeContext mergeContext, bool forFindText)
        {
            TypeConversion o = mapping.Parent;
            if (o != null)
            {
                // Returning null hides the property instead of showing the original descriptor.
                if(!o.IsUserVisible)
                    return null;
                
                var groupName = AttributeMappingWrapperPropertyDescriptor.GetGroupName(o);
                // The cast uses as, so an owner that does not expose type conversions yields null
                // and the next line dereferences it.
                var parent = (o.Parent as IObjectWithTypeConversions);
                return new ServiceStudio.Presenter.PropertyExtenders.PropertyDescriptors.AttributeMappingWrapperPropertyDescriptor(mapping, parent.PropertyForMapping.AsPropertyDescriptor, groupName);
            }

            return null;
        }
    }
}
