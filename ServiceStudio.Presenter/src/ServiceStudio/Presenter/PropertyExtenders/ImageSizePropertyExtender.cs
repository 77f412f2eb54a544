using ServiceStudio.Properties;
namespace ServiceStudio.Presenter.PropertyExtenders
{
    using System.Collections.Generic;

    using BridaNia.RuntimeCommon;

    using ServiceStudio.Common;
    using ServiceStudio.Model;
    using ServiceStudio.Model.PropertyDescriptors;

    /// <summary>
    ///     Extender responsible for the Image Size property extention
    /// </summary>
    public sealed class ImageSizePropertyExtender : AutoRegistryPropertyExtender<ImageSizePropertyExtender, AbstractImage>
    {
        /// <summary>
        ///     Image Size property descriptor
        /// </summary>
        private static PropertyDescriptor imageSizePropertyDescr = new StringPropertyDescriptor<AbstractImage>(
            new ReadOnlyPropertyDescriptorInfo(
                    BridaNia.MetaModel.Enumerations.PropertyType.String,
                    Resources.General_Size,
                    Resources.General_ImageSizeThisImageResource,
                    true),
                null,
                image => Storage.GetFormatedBinaryLength(image.Binary.Length),
                null /* Readonly */,
                false);

        /// <summary>
        ///     Returns the Image Size property descriptor
        /// </summary>
        /// <param name="image">The model object with the properties defined by this extender.</param>
        /// <param name="mergeContext">Context shared across several extenders for the same object.</param>
        /// <returns>List of property descriptors to display in the Property Pane</returns>
        protected override IEnumerable<PropertyDescriptor> GetProperties(AbstractImage image, MergeContext mergeContext, bool forFindText)
        {
            // Every image gets the same shared static descriptor, so the value shown always comes
            // from the getter lambda, which reads image.Binary.Length. Unlike the resource
            // extender, it has no null check on Binary.
            yield return imageSizePropertyDescr;
        }

        /// <summary>
        ///     Places the Image Size property before the Binary property in the Property Panel
        /// </summary>
        /// <param name="obj">The model object with the properties defined by this extender.</param>
        /// <param name="properties">List of property descriptors to be displayed in the Property Panel</param>
        protected override IEnumerable<IPropertyDescriptor> CustomizePropertiesOrder(AbstractImage obj, List<IPropertyDescriptor> properties)
        {
            // Only the order is changed here. The list is rearranged in place and the same
            // instance is returned. The size row ends up directly above the Binary row, so the
            // panel reads size first and then content.
            properties.MoveBefore(imageSizePropertyDescr, AbstractImage.BinaryPropertyDescriptor);
            return properties;
        }
    }
}
