/*
 * Registry of object-to-text conversions keyed by source kind. It is filled by the
 * AutoRegistryConversionToText constructor and queried under the same lock.
 */
using ServiceStudio.Model;
using BridaNia.RuntimeCommon;
using System.Collections.Generic;

namespace ServiceStudio.Import;

public static class ConversionToText
{
    static readonly IDictionary<AbstractObjectKind, IConversionToText> conversions = new Dictionary<AbstractObjectKind, IConversionToText>();

    internal static void Register(IConversionToText conversion)
    {      
        conversion.MustBe<AutoRegistryType>();
        // Add throws if a second conversion uses the same source kind.
        lock (typeof(ConversionToText))
            conversions.Add(conversion.SourceKind, conversion);
    }

    public static IConversionToText GetConversionFrom(AbstractObjectKind sourceKind)
    {
        // A kind with no registered conversion yields the default value.
        lock (typeof(ConversionToText))
            return conversions.GetValueOrDefault(sourceKind);
    }
}
