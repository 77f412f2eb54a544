/*
 * Maps the CustomObject tag to CustomObjectAdditionalData, which reads the plugin implementation
 * key from the element.
 */
using System.Xml.Linq;

namespace ServiceStudio.Import;

internal sealed class CustomObjectAdditionalDataConfiguration : AutoRegistryImportAdditionalDataConfiguration<CustomObjectAdditionalDataConfiguration>
{
    public override IImportAdditionalData CreateAdditionalData(XElement element)
    {
        return new CustomObjectAdditionalData(element);
    }

    public override string TagName => "CustomObject";
}
