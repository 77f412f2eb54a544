/*
 * Maps the ESpace tag to ESpaceAdditionalData, built from the element's attributes.
 */
using System.Xml.Linq;

namespace ServiceStudio.Import;

internal sealed class ESpaceAdditionalDataConfiguration : AutoRegistryImportAdditionalDataConfiguration<ESpaceAdditionalDataConfiguration>
{
    public override IImportAdditionalData CreateAdditionalData(XElement element)
    {
        return new ESpaceAdditionalData(element);
    }

    public override string TagName => "ESpace";
}
