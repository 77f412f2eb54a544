using ServiceStudio.Properties;
namespace ServiceStudio.Presenter.PropertyExtenders
{
    using System.Collections.Generic;

    using BridaNia.RuntimeCommon;

    using ServiceStudio.Common;
    using ServiceStudio.Model;
    using ServiceStudio.Model.PropertyDescriptors;

    /// <summary>
    ///     Extender responsible for the Resource Size property extention
    /// </summary>
    public sealed class ResourceSizePropertyExtender : AutoRegistryPropertyExtender<ResourceSizePropertyExtender, AbstractResource>
    {
        // Resource size property descriptor
        private static PropertyDescriptor resourceSizeDescriptor = new StringPropertyDescriptor<AbstractResource>(
            new ReadOnlyPropertyDescriptorInfo(
                    BridaNia.MetaModel.Enumerations.PropertyType.String,
                    Resources.General_Size,
                    Resources.General_ResourceSizeSizeResource,
                    true),
                null,
                resource => Storage.GetFormatedBinaryLength(resource.Binary?.Length ?? 0),
                null /* Readonly */,
                false);

        /// <summary>
        ///     Returns the resource size property descriptor
        /// </summary>
        /// <param name="resource">Object to retrieve the properties from</param>
        /// <param name="mergeContext"></param>
        /// <returns>List of property descriptors representing the ResourceSize</returns>
        protected override IEnumerable<PropertyDescriptor> GetProperties(AbstractResource resource, MergeContext mergeContext, bool forFindText)
        {
            // The getter handles a missing binary: `Binary?.Length ?? 0` formats a null Binary as
            // zero length. This means a resource with no content shows the formatted size of 0 and
            // doesn't throw.
            yield return resourceSizeDescriptor;
        }

        /// <summary>
        ///     Places the Resource Size property before the Binary property in the Property Panel
        /// </summary>
        /// <param name="obj">The model object with the properties defined by this extender.</param>
        /// <param name="properties">List of property descriptors to be displayed in the Property Panel</param>
        protected override IEnumerable<IPropertyDescriptor> CustomizePropertiesOrder(AbstractResource obj, List<IPropertyDescriptor> properties)
        {
            // The list is rearranged in place and then returned, with the size row placed just
            // before the Binary row. This mirrors the image extender, so both kinds of object show
            // their size above their content.
            properties.MoveBefore(resourceSizeDescriptor, AbstractResource.BinaryPropertyDescriptor);
            return properties;
        }
    }
}
