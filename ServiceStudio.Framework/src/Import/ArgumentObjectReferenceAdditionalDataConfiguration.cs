/*
 * Registers the ArgumentObjectReference tag and builds the matching additional data from an
 * element carrying that tag.
 */
using System.Xml.Linq;

namespace ServiceStudio.Import;

internal sealed class ArgumentObjectReferenceAdditionalDataConfiguration : AutoRegistryImportAdditionalDataConfiguration<ArgumentObjectReferenceAdditionalDataConfiguration>
{
    public override IImportAdditionalData CreateAdditionalData(XElement element)
    {
        return new ArgumentObjectReferenceAdditionalData(element);
    }

    public override string TagName => "ArgumentObjectReference";
}
