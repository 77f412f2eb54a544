/*
 * Gives binary metadata two panel properties over the same MetadataValue: an image editor that can
 * load content from a file, and a read-only text view of the value. Both descriptors are static
 * and shared by every BinaryMetadata, and they read and write through lambdas, so changing the
 * image also changes what the text property shows. GetProperties yields them image first, location
 * second.
 */
using MetaModel = BridaNia.MetaModel;
using System.Collections.Generic;

using ServiceStudio.Model;
using ServiceStudio.Model.PropertyDescriptors;

namespace ServiceStudio.Presenter.PropertyExtenders
{
    public sealed class ImageBinaryMetadataPropertyExtender : AutoRegistryPropertyExtender<ImageBinaryMetadataPropertyExtender, BinaryMetadata>
    {
        /// <summary>
        /// Fills in the fixed PropertyDescriptorInfo arguments for image properties; only the type,
        /// name, description and hideOnEmpty vary.
        /// </summary>
        private class ImagePropertyInfo : PropertyDescriptorInfo {

            /// <summary>
            /// A null description falls back to the name, and hideOnEmpty is passed into two of the
            /// base constructor's flags.
            /// </summary>
            public ImagePropertyInfo(MetaModel.Enumerations.PropertyType type, string name, string description = null, bool hideOnEmpty = true) : base(
                type,
                name,
                description ?? name,
                null,
                null,
                false,
                false,
                true,
                hideOnEmpty,
                hideOnEmpty,
                false,
                false,
                null)
            {

            }
        }

        /// <summary>
        /// The last two arguments are the resource strings for the load-from-file action and its
        /// file dialog filter.
        /// </summary>
        static PropertyDescriptor ImageBinaryMetadataPropertyDescriptor = new IconPropertyDescriptor<BinaryMetadata>(
            new ImagePropertyInfo(MetaModel.Enumerations.PropertyType.Image,
                BinaryMetadataResources.ImagePropertyDescriptor_DisplayName, BinaryMetadataResources.ImagePropertyDescriptor_DisplayName, true),
            null,
            metadata => metadata.MetadataValue,
            (metadata, content) => metadata.MetadataValue = content,
            ClientsDesktopResources.PropertyPanel_LoadImageFromFile,
            ClientsDesktopResources.PropertyPanel_LoadImageFileFilter
        );

        /// <summary>
        /// Shows the same MetadataValue as text, under the image-location name and description.
        /// </summary>
        static PropertyDescriptor ExternalUrlBinaryMetadataPropertyDescriptor = new BinaryPropertyDescriptor<BinaryMetadata>(
            new ReadOnlyPropertyDescriptorInfo(MetaModel.Enumerations.PropertyType.Text,
                BinaryMetadataResources.ImageLocationPropertyDescriptor_DisplayName,
                BinaryMetadataResources.ImageLocationPropertyDescriptor_Description, true),
            null,
            metadata => metadata.MetadataValue,
            (metadata, content) => metadata.MetadataValue = content);

        protected override IEnumerable<PropertyDescriptor> GetProperties(BinaryMetadata binaryMetadata, MergeContext mergeContext, bool forFindText)
        {
            yield return ImageBinaryMetadataPropertyDescriptor;
            yield return ExternalUrlBinaryMetadataPropertyDescriptor;
        }
    }
}
