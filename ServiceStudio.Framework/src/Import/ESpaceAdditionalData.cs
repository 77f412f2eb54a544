/*
 * Carries an eSpace's segmentation kind through import. Unlike the boolean additional data, the
 * value is written every time. On reading, a missing attribute, or text that Enum.TryParse
 * rejects, leaves ESpaceType at the enum's default.
 */
using BridaNia.FrameworkExtensions;
using BridaNia.MetaModel.Enumerations;
using ServiceStudio.Model;
using System;
using System.Xml.Linq;

namespace ServiceStudio.Import;

public class ESpaceAdditionalData : IImportAdditionalData
{
    public readonly SegmentationKind ESpaceType;

    public ESpaceAdditionalData(ESpace eSpace)
    {
        ESpaceType = eSpace.ESpaceType;
    }

    public ESpaceAdditionalData(XElement element)
    {
        var eSpaceType = element.GetAttribute(nameof(ESpaceType));
        // Parsing is attempted only when the attribute exists; on failure, TryParse sets the
        // default value.
        if (eSpaceType != null)            
            Enum.TryParse<SegmentationKind>(eSpaceType, out ESpaceType);
    }

    public void Serialize(XStreamingElement element)
    {
        // Written even for the default kind, so every serialized element carries the attribute.
        element.AddAttribute(nameof(ESpaceType), ESpaceType);
    }

    public IImportAdditionalDataConfiguration Configuration => ESpaceAdditionalDataConfiguration.Instance;

    public static ESpaceAdditionalData Get(Func<string, IImportAdditionalData> additionalDataGetter)
    {
        // The cast throws if the getter returns a different data type for the ESpace tag.
        return (ESpaceAdditionalData)additionalDataGetter("ESpace");
    }
}
