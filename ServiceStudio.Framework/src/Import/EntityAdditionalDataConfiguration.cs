/*
 * Maps the Entity tag to EntityAdditionalData, built from the element's attributes.
 */
using System.Xml.Linq;

namespace ServiceStudio.Import;

internal sealed class EntityAdditionalDataConfiguration : AutoRegistryImportAdditionalDataConfiguration<EntityAdditionalDataConfiguration>
{
    public override IImportAdditionalData CreateAdditionalData(XElement element)
    {
        return new EntityAdditionalData(element);
    }

    public override string TagName => "Entity";
}
