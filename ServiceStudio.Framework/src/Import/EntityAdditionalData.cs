/*
 * Records whether an entity is static during import. The flag is written only when true and read
 * back with bool.TryParse. Get fetches the data by the Entity tag.
 */
using ServiceStudio.Model;
using BridaNia.FrameworkExtensions;
using System;
using System.Xml.Linq;

namespace ServiceStudio.Import;

internal sealed class EntityAdditionalData : IImportAdditionalData
{
    public readonly bool IsStaticEntity;

    public EntityAdditionalData(AbstractEntity entity)
    {
        IsStaticEntity = entity.IsStaticEntity;
    }

    public EntityAdditionalData(XElement element)
    {
        // If parsing fails, the out value is false. For example, "True" gives true and "yes" gives
        // false.
        bool.TryParse(element.GetAttribute(nameof(IsStaticEntity)), out var isStaticEntity);
        IsStaticEntity = isStaticEntity;
    }

    public void Serialize(XStreamingElement element)
    {
        // A false flag adds no attribute.
        if (IsStaticEntity)
            element.AddAttribute(nameof(IsStaticEntity), IsStaticEntity.ToString());
    }

    public IImportAdditionalDataConfiguration Configuration => EntityAdditionalDataConfiguration.Instance;

    public static EntityAdditionalData Get(Func<string, IImportAdditionalData> additionalDataGetter)
    {
        return (EntityAdditionalData)additionalDataGetter("Entity");
    }
}
